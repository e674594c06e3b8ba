/*
 * Client for the player statistics endpoints under "stats". StatsClientFilters holds the filter
 * values a page has chosen and turns them into query dictionaries. StatsApi merges those
 * dictionaries with per-call keys such as player uuids, calls HttpUtils.GetJson, and replaces a
 * null reply with a new empty response object. TrySearchPlayers is the one method that keeps a
 * failure distinguishable from an empty result.
 */
using Newtonsoft.Json;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Statistics;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    /// <summary>
    /// Shared filter snapshot handed to the API functions.
    /// </summary>
    public class StatsClientFilters
    {
        public string ArenaId = "";
        public List<string> PatchIds = new List<string>();
        public string GamemodeName = "";
        /// <summary>
        /// FromMs and ToMs values of zero or below are treated as unset by both query builders.
        /// </summary>
        public long FromMs = 0;
        public long ToMs = 0;

        /// <summary>Builds the query string (arenaId + comma patchIds + gamemodeName + fromMs/toMs).</summary>
        public Dictionary<string, string> ToQuery()
        {
            // Every key is always present, and unset values are sent as empty strings rather than
            // omitted. For example, PatchIds ["a","b"] with FromMs 0 gives patchIds "a,b" and
            // fromMs "".
            return new Dictionary<string, string>
            {
                ["arenaId"] = ArenaId ?? "",
                ["patchIds"] = (PatchIds != null && PatchIds.Count > 0) ? string.Join(",", PatchIds) : "",
                ["gamemodeName"] = GamemodeName ?? "",
                ["fromMs"] = FromMs > 0 ? FromMs.ToString() : "",
                ["toMs"] = ToMs > 0 ? ToMs.ToString() : ""
            };
        }

        /// <summary>Co-op query (patchIds + fromMs/toMs only).</summary>
        public Dictionary<string, string> ToCoopQuery()
        {
            // This query leaves out arenaId and gamemodeName. The patch and time rules are the
            // same as in ToQuery.
            return new Dictionary<string, string>
            {
                ["patchIds"] = (PatchIds != null && PatchIds.Count > 0) ? string.Join(",", PatchIds) : "",
                ["fromMs"] = FromMs > 0 ? FromMs.ToString() : "",
                ["toMs"] = ToMs > 0 ? ToMs.ToString() : ""
            };
        }
    }

    /// <summary>
    /// Player statistics API. Everything degrades to empty-on-miss so a backend hiccup never crashes a page render.
    /// </summary>
    public static class StatsApi
    {
        public static async Task<StatsOptionsResponse> GetOptions(PlayerAuthenticationInfo? authInfo)
        {
            // The options call takes no filters.
            return await HttpUtils.GetJson<StatsOptionsResponse>(authInfo, "stats/options") ?? new StatsOptionsResponse();
        }

        public static async Task<StatsGeneralResponse> GetGeneral(PlayerAuthenticationInfo? authInfo, StatsClientFilters filters)
        {
            return await HttpUtils.GetJson<StatsGeneralResponse>(authInfo, "stats/general", filters.ToQuery()) ?? new StatsGeneralResponse();
        }

        public static async Task<StatsArmiesResponse> GetArmies(PlayerAuthenticationInfo? authInfo, StatsClientFilters filters)
        {
            return await HttpUtils.GetJson<StatsArmiesResponse>(authInfo, "stats/armies", filters.ToQuery()) ?? new StatsArmiesResponse();
        }

        public static async Task<StatsMapsResponse> GetMaps(PlayerAuthenticationInfo? authInfo, StatsClientFilters filters)
        {
            return await HttpUtils.GetJson<StatsMapsResponse>(authInfo, "stats/maps", filters.ToQuery()) ?? new StatsMapsResponse();
        }

        public static async Task<StatsPersonalResponse> GetPersonal(PlayerAuthenticationInfo? authInfo, string playerUuid, StatsClientFilters filters)
        {
            // The uuid is set first and the filter keys are copied over it. ToQuery never produces
            // a uuid key, so the player id is never overwritten.
            Dictionary<string, string> q = new Dictionary<string, string> { ["uuid"] = playerUuid };
            foreach (KeyValuePair<string, string> kv in filters.ToQuery())
            {
                q[kv.Key] = kv.Value;
            }
            return await HttpUtils.GetJson<StatsPersonalResponse>(authInfo, "stats/personal", q) ?? new StatsPersonalResponse();
        }

        public static async Task<StatsTeamSearchResponse> SearchTeams(PlayerAuthenticationInfo? authInfo, string playerUuid, StatsClientFilters filters, string names)
        {
            Dictionary<string, string> q = new Dictionary<string, string> { ["uuid"] = playerUuid };
            foreach (KeyValuePair<string, string> kv in filters.ToQuery())
            {
                q[kv.Key] = kv.Value;
            }
            // names is added after the filters, and a null value is sent as an empty string.
            q["names"] = names ?? "";
            return await HttpUtils.GetJson<StatsTeamSearchResponse>(authInfo, "stats/teamsearch", q) ?? new StatsTeamSearchResponse();
        }

        public static async Task<StatsClanWarsResponse> GetClanWars(PlayerAuthenticationInfo? authInfo, string arenaId)
        {
            // Clan wars takes only an arena id, not the filter snapshot.
            return await HttpUtils.GetJson<StatsClanWarsResponse>(authInfo, "stats/clanwars", new Dictionary<string, string>
            {
                ["arenaId"] = arenaId ?? ""
            }) ?? new StatsClanWarsResponse();
        }

        public static async Task<List<Dictionary<string, string>>> SearchPlayers(PlayerAuthenticationInfo? authInfo, string query)
        {
            Dictionary<string, string> q = new Dictionary<string, string> { ["q"] = query ?? "" };
            // A failure and a search with no matches both come back as an empty list here. Use
            // TrySearchPlayers to tell them apart.
            return await HttpUtils.GetJson<List<Dictionary<string, string>>>(authInfo, "stats/search_players", q)
                ?? new List<Dictionary<string, string>>();
        }

        /// <summary>Transport-aware sibling: a 200 + [] still means "no matches", while null signals an API/query failure.</summary>
        public static async Task<List<Dictionary<string, string>>?> TrySearchPlayers(PlayerAuthenticationInfo? authInfo, string query)
        {
            Dictionary<string, string> q = new Dictionary<string, string> { ["q"] = query ?? "" };
            string json = await HttpUtils.GetString(authInfo, "stats/search_players", q);
            // Leading whitespace is allowed before the array check. An empty reply or one that is
            // not an array means failure and returns null.
            if (string.IsNullOrEmpty(json) || !json.TrimStart().StartsWith("[")) return null;
            // A parse error also yields null. Each match is a map from string to string.
            try { return JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(json); } catch { return null; }
        }

        public static async Task<StatsCoopResponse> GetCoop(PlayerAuthenticationInfo? authInfo, StatsClientFilters filters)
        {
            // Co-op uses the reduced query, without arena or gamemode.
            return await HttpUtils.GetJson<StatsCoopResponse>(authInfo, "stats/coop", filters.ToCoopQuery()) ?? new StatsCoopResponse();
        }

        /// <summary>Personal co-op statistics of one player.</summary>
        public static async Task<StatsCoopPersonalResponse> GetCoopPersonal(PlayerAuthenticationInfo? authInfo, string playerUuid, StatsClientFilters filters)
        {
            Dictionary<string, string> q = new Dictionary<string, string> { ["uuid"] = playerUuid };
            // This uses the same merge as GetPersonal, but with the co-op keys only.
            foreach (KeyValuePair<string, string> kv in filters.ToCoopQuery()) q[kv.Key] = kv.Value;
            return await HttpUtils.GetJson<StatsCoopPersonalResponse>(authInfo, "stats/coop_personal", q) ?? new StatsCoopPersonalResponse();
        }

        public static async Task<StatsCompareResponse> GetCompare(PlayerAuthenticationInfo? authInfo, string uuidA, string uuidB, StatsClientFilters filters)
        {
            // Both player ids go in the query alongside the full filter set. ToQuery never sets
            // uuidA or uuidB, so the merge cannot overwrite them.
            Dictionary<string, string> q = new Dictionary<string, string> { ["uuidA"] = uuidA, ["uuidB"] = uuidB };
            foreach (KeyValuePair<string, string> kv in filters.ToQuery())
            {
                q[kv.Key] = kv.Value;
            }
            return await HttpUtils.GetJson<StatsCompareResponse>(authInfo, "stats/compare", q) ?? new StatsCompareResponse();
        }
    }
}
