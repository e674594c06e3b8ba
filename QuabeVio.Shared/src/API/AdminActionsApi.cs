/*
 * Reads the admin action summary, either unfiltered or narrowed by game and arena, and lists the
 * available filter choices. It also posts a filter choice, sending the values as query parameters
 * with an empty body. Null game or arena values go out as empty strings.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Statistics;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    public static class AdminActionsApi
    {
        public static async Task<AdminActionSummary> Get(PlayerAuthenticationInfo authInfo) =>
            await HttpUtils.GetJson<AdminActionSummary>(authInfo, "admin-actions");

        /// <summary>
        /// Uses the same game and arena query keys as SetFilter.
        /// </summary>
        public static async Task<AdminActionSummary> GetFiltered(PlayerAuthenticationInfo authInfo, string game, string arenaId) =>
            await HttpUtils.GetJson<AdminActionSummary>(authInfo, "admin-actions/filtered", new Dictionary<string, string>
            {
                ["game"] = game ?? "",
                ["arena"] = arenaId ?? ""
            });

        public static async Task<AdminFilterOptions> GetFilterOptions(PlayerAuthenticationInfo authInfo) =>
            await HttpUtils.GetJson<AdminFilterOptions>(authInfo, "admin-actions/filterOptions");

        /// <summary>
        /// Returns the server's reply text without parsing it.
        /// </summary>
        public static async Task<string> SetFilter(PlayerAuthenticationInfo authInfo, string game, string arenaId) =>
            await HttpUtils.SetString(authInfo, "admin-actions/filter", "", new Dictionary<string, string>
            {
                ["game"] = game ?? "",
                ["arena"] = arenaId ?? ""
            });
    }
}
