/*
 * Reads the "statistics" endpoints through HttpUtils.GetJson and substitutes an empty collection
 * whenever the call yields null, so callers always receive a usable object.
 */
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Statistics;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    public static class StatisticsApi
    {
        /// <summary>
        /// This call returns every series at once, keyed by string. GetStatisticsList and
        /// GetStatisticsSeries load the list and a single category separately.
        /// </summary>
        public static async Task<Dictionary<string, List<DataPoint>>> GetStatistics(PlayerAuthenticationInfo? authInfo)
        {
            return await HttpUtils.GetJson<Dictionary<string, List<DataPoint>>>(authInfo, "statistics")
                ?? new Dictionary<string, List<DataPoint>>();
        }

        public static async Task<List<StatisticListItem>> GetStatisticsList(PlayerAuthenticationInfo? authInfo)
        {
            return await HttpUtils.GetJson<List<StatisticListItem>>(authInfo, "statistics/list")
                ?? new List<StatisticListItem>();
        }

        public static async Task<List<DataPoint>> GetStatisticsSeries(PlayerAuthenticationInfo? authInfo, string category)
        {
            // The category is passed in the query string.
            return await HttpUtils.GetJson<List<DataPoint>>(authInfo, "statistics/series", new Dictionary<string, string>
            {
                ["category"] = category
            }) ?? new List<DataPoint>();
        }
    }
}
