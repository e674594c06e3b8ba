/*
 * Client calls for seasonal themes: reading the active theme and the schedule, saving a schedule,
 * previewing a theme action, listing egg numbers and sending one egg number. Reads go through
 * HttpUtils.GetJson. Writes serialize a JSON body and return the raw reply text for the caller to
 * interpret.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Seasons;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API
{
    public static class SeasonalThemesApi
    {
        public static async Task<ActiveSeasonalTheme> GetActive(PlayerAuthenticationInfo? authInfo)
        {
            ActiveSeasonalTheme result = await HttpUtils.GetJson<ActiveSeasonalTheme>(authInfo, "seasonal-themes/active");
            // A missing ThemeId is replaced with an empty string, so callers can compare it
            // without null checks.
            result.ThemeId ??= "";
            return result;
        }

        public static async Task<SeasonalThemeSchedule> GetSchedule(PlayerAuthenticationInfo? authInfo)
        {
            SeasonalThemeSchedule? schedule = await HttpUtils.GetJson<SeasonalThemeSchedule>(authInfo, "seasonal-themes/schedule");
            // The possibly null schedule is passed through SeasonalThemeCatalog.Normalize, and its
            // result is what callers receive.
            return SeasonalThemeCatalog.Normalize(schedule);
        }

        public static async Task<string> Save(PlayerAuthenticationInfo? authInfo, SeasonalThemeSchedule schedule)
        {
            return await HttpUtils.SetString(authInfo, "seasonal-themes/save", JsonConvert.SerializeObject(schedule));
        }

        public static async Task<string> Preview(PlayerAuthenticationInfo? authInfo, string? themeId, string action)
        {
            // The theme and action are serialized into the JSON body rather than the query string.
            // A null theme is serialized as a JSON null.
            Dictionary<string, string?> query = new Dictionary<string, string?>
            {
                ["theme"] = themeId,
                ["action"] = action
            };
            return await HttpUtils.SetString(authInfo, "seasonal-themes/preview", JsonConvert.SerializeObject(query));
        }

        public static async Task<List<int>> GetEggs(PlayerAuthenticationInfo? authInfo)
        {
            // Egg numbers come back as ints, and a null reply becomes an empty list.
            return await HttpUtils.GetJson<List<int>>(authInfo, "seasonal-themes/eggs") ?? new List<int>();
        }

        public static async Task<string> FindEgg(PlayerAuthenticationInfo? authInfo, int egg)
        {
            // The egg number is sent as a string field inside a JSON object.
            Dictionary<string, string> body = new Dictionary<string, string> { ["egg"] = egg.ToString() };
            return await HttpUtils.SetString(authInfo, "seasonal-themes/egg", JsonConvert.SerializeObject(body));
        }
    }
}
