/*
 * The current status of a ban appeal and the reply text given on it.
 */
namespace QuabeVio.Shared.Data.Accounts;

public struct BanAppealStatus
{
    public string Status;
    public string Reply;
}
