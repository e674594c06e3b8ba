/*
 * One deposit row for the admin crypto console, carried as display-ready strings under a numeric
 * deposit set id.
 */
namespace QuabeVio.Shared.Data.Donations;

public class AdminCryptoDeposit
{
    public long Id;                          // deposit set id
    public string Amount = "", Eur = "", Status = "";
    public string ChainName = "";
    public string Owner = "", OwnerUuid = "";
    public string ExplorerUrl = "", Detail = "";
}
