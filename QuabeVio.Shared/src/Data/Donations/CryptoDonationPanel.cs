namespace QuabeVio.Shared.Data.Donations;

// The donate panel payload: the player-safe view of the crypto section.
public struct CryptoDonationPanel
{
    /// <summary>
    /// When Enabled is false, Problem carries the reason shown to the player.
    /// </summary>
    public bool Enabled { get; set; }
    public string Problem { get; set; }        // why the crypto block is hidden, "" when enabled
    public List<CryptoNetworkInfo> Networks { get; set; }
    public bool TestKeys { get; set; }          // keys are testnet keys
    public bool ShowOnSupporters { get; set; }
    /// <summary>
    /// The player's own past crypto deposits.
    /// </summary>
    public List<CryptoDepositInfo> History { get; set; }
}
