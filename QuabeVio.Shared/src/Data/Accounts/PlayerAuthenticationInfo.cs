/*
 * Pairs an account uuid with its password for authentication. Unauthenticated builds a new
 * placeholder pair on each read, with uuid "unauthenticated".
 */
namespace QuabeVio.Shared.Data.Accounts;

public struct PlayerAuthenticationInfo
{
    public string AccountUuid;
    public string AccountPassword;
    public static PlayerAuthenticationInfo Unauthenticated => new("unauthenticated", "");

    public PlayerAuthenticationInfo(string accountUuid, string accountPassword)
    {
        AccountUuid = "";
        AccountPassword = "";
        AccountUuid = accountUuid;
        AccountPassword = accountPassword;
    }
}
