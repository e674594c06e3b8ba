/*
 * Fetches admin audit rows filtered by action and subject, sending null filters as empty strings
 * and turning a null reply into an empty list.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    public static class AdminAuditApi
    {
        public static async Task<List<AdminAuditRow>> Get(PlayerAuthenticationInfo authInfo,
            string action, string subject)
        {
            var rows = await HttpUtils.GetJson<List<AdminAuditRow>>(authInfo, "audit", new Dictionary<string, string>
            {
                ["action"] = action ?? "",
                ["subject"] = subject ?? ""
            });
            return rows ?? new List<AdminAuditRow>();
        }
    }
}
