/*
 * A player's account-history row for one crypto deposit; as a struct without initializers, its
 * strings are null on a default value.
 */
namespace QuabeVio.Shared.Data.Donations;

// Account-history row of a crypto deposit.
public struct CryptoDepositInfo
{
    public string Network { get; set; }
    public string Amount { get; set; }
    public string Asset { get; set; }
    public int EurCents { get; set; }
    public string Status { get; set; }
    public string ExplorerUrl { get; set; }
    public long AtMs { get; set; }
}
