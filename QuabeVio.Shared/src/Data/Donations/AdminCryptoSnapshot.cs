namespace QuabeVio.Shared.Data.Donations;

// Admin console snapshot - one GET, everything the panel needs.
public class AdminCryptoSnapshot
{
    /// <summary>
    /// Filled from one request so the panel needs no follow-up calls.
    /// </summary>
    public List<AdminCryptoNetwork> Networks = new();
    public List<AdminCryptoDeposit> Deposits = new(); // live depositing sets
    public int DepositSets;
    public Dictionary<string, int> Counts = new();    // per-status counts
    /// <summary>
    /// Counts are per status; WaitingOnAdmin is a separate figure taken alongside them.
    /// </summary>
    public int WaitingOnAdmin;
    public List<AdminCryptoWatcher> Watchers = new(); // per-chain watcher health
    public string KeysValue = "", KeysNote = "", SetsNote = "";
    public List<AdminCryptoGap> Gaps = new();
    public string SanctionsValue = "", SanctionsNote = "";
}
