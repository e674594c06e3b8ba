/*
 * Fetches match lists for a player, report, replay or recent window, and posts rulings on matches.
 * The four list calls differ only in route and query entries and all funnel through GetView, which
 * yields null for any reply that is not a parseable JSON object. Rule sends a JSON body of strings
 * and reads back an ok flag and a message.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Matches;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

public static class MatchesApi
{
    /// <summary>
    /// The all flag is sent as "1" or "0", not as "True" or "False".
    /// </summary>
    public static async Task<MatchListView> GetForPlayer(PlayerAuthenticationInfo authInfo, string uuid, bool all) =>
        await GetView(authInfo, "matches/player", new Dictionary<string, string> { { "uuid", uuid }, { "all", all ? "1" : "0" } });

    public static async Task<MatchListView> GetForReport(PlayerAuthenticationInfo authInfo, string reportId) =>
        await GetView(authInfo, "matches/report", new Dictionary<string, string> { { "reportId", reportId } });

    public static async Task<MatchListView> GetForReplay(PlayerAuthenticationInfo authInfo, string replayId) =>
        await GetView(authInfo, "matches/replay", new Dictionary<string, string> { { "replayId", replayId } });

    public static async Task<MatchListView> GetRecent(PlayerAuthenticationInfo authInfo, string view, string mode, int days) =>
        await GetView(authInfo, "matches/recent",
            new Dictionary<string, string> { { "view", view }, { "mode", mode }, { "days", days.ToString() } });

    static async Task<MatchListView> GetView(PlayerAuthenticationInfo authInfo, string path, Dictionary<string, string> query)
    {
        string body = await HttpUtils.GetString(authInfo, path, query);
        // Empty text, or text not starting with "{", returns null before parsing, and malformed
        // JSON is swallowed into null as well.
        if (string.IsNullOrEmpty(body) || !body.StartsWith("{"))
            return null;
        try { return JsonConvert.DeserializeObject<MatchListView>(body); }
        catch { return null; }
    }

    public static async Task<(bool ok, string message)> Rule(PlayerAuthenticationInfo authInfo, string kind, string id, string ruling, string note)
    {
        string body = await HttpUtils.SetString(authInfo, "matches/rule", JsonConvert.SerializeObject(
            new Dictionary<string, string> { { "kind", kind ?? "" }, { "id", id ?? "" }, { "ruling", ruling ?? "" }, { "note", note ?? "" } }));
        try
        {
            var answer = JsonConvert.DeserializeObject<Dictionary<string, object>>(body ?? "");
            // ok is true only when the reply holds a JSON boolean true; a string "true" or a
            // missing key gives false.
            bool ok = answer != null && answer.TryGetValue("ok", out object okVal) && okVal is bool okb && okb;
            string message = answer != null && answer.TryGetValue("message", out object messageVal) ? messageVal?.ToString() ?? "" : "";
            return (ok, message);
        }
        catch { return (false, string.IsNullOrEmpty(body) ? "The server did not answer." : body); }
    }
}
