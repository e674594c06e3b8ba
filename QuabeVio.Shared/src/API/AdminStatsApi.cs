/*
 * Fetches admin statistics snapshots, one method per dashboard area. Each method makes a single
 * authenticated JSON GET to its own admin-stats path and returns the deserialized object. Nothing
 * here defaults or catches results, so whatever HttpUtils.GetJson returns or throws reaches the
 * caller unchanged. The methods share no state and can be called in any order.
 */
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Statistics;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    /// Admin game-statistics endpoints (/admin-stats/*).
    public static class AdminStatsApi
    {
        public static async Task<AdminStatsNow> GetNow(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<AdminStatsNow>(authInfo, "admin-stats/now", null);
        }

        public static async Task<AdminStatsPopulation> GetPopulation(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<AdminStatsPopulation>(authInfo, "admin-stats/population", null);
        }

        public static async Task<AdminStatsEngagement> GetEngagement(PlayerAuthenticationInfo authInfo)
        {
            // Delegates with an empty game filter, which the overload treats as all titles.
            return await GetEngagement(authInfo, "");
        }

        /// game "" = all titles.
        public static async Task<AdminStatsEngagement> GetEngagement(PlayerAuthenticationInfo authInfo, string game)
        {
            // The game name is escaped into the path's query string, with null treated as empty;
            // for example "Two Words" becomes game=Two%20Words. The parameter dictionary is left
            // null because the query is already in the path.
            return await HttpUtils.GetJson<AdminStatsEngagement>(
                authInfo, "admin-stats/engagement?game=" + System.Uri.EscapeDataString(game ?? ""), null);
        }

        /// compare = true adds the previous period.
        public static async Task<AdminStatsConcurrency> GetConcurrency(PlayerAuthenticationInfo authInfo,
            string range, string granularity, bool compare)
        {
            // Range and granularity go into the query as given, and the compare flag is sent as 1
            // or 0. For example, range "week", granularity "day" and compare true give
            // range=week&granularity=day&compare=1.
            return await HttpUtils.GetJson<AdminStatsConcurrency>(authInfo,
                $"admin-stats/concurrency?range={range}&granularity={granularity}&compare={(compare ? "1" : "0")}", null);
        }

        public static async Task<AdminStatsFreeplay> GetFreeplay(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<AdminStatsFreeplay>(authInfo, "admin-stats/freeplay", null);
        }

        public static async Task<AdminStatsQuickmatch> GetQuickmatch(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<AdminStatsQuickmatch>(authInfo, "admin-stats/quickmatch", null);
        }

        public static async Task<AdminStatsContent> GetContent(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<AdminStatsContent>(authInfo, "admin-stats/content", null);
        }

        public static async Task<AdminStatsModeration> GetModeration(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<AdminStatsModeration>(authInfo, "admin-stats/moderation", null);
        }

        public static async Task<AdminStatsRevenue> GetRevenue(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<AdminStatsRevenue>(authInfo, "admin-stats/revenue", null);
        }

        public static async Task<AdminStatsServerHealth> GetServerHealth(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<AdminStatsServerHealth>(authInfo, "admin-stats/serverhealth", null);
        }
    }
}
