namespace QuabeVio.Shared.Data.Donations;

// One network block of the panel: everything a player needs to send.
public struct CryptoNetworkInfo
{
    /// <summary>
    /// Id pairs with the Network field of deposit history rows.
    /// </summary>
    public string Id { get; set; }
    public string Name { get; set; }
    public string Address { get; set; }
    public string Memo { get; set; }
    public string Tokens { get; set; }
    public string Fee { get; set; }
    public bool SharedEvmAddress { get; set; } // one address shared across EVM networks
    /// <summary>
    /// Nullable: networks without QR data leave it null.
    /// </summary>
    public List<string>? Qr { get; set; }       // lines for the deposit QR
}
