/*
 * Reads and writes ladder data keyed by arena and game mode, player uuid, season id or replay id.
 * Every call is a single HttpUtils request whose parameters go in a string dictionary; only
 * SetSeasonConfig also sends a JSON body. The reads add no fallback for a null reply, so lists and
 * dictionaries come back exactly as GetJson returns them, null included.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Ladders;
using QuabeVio.Shared.Data.Replays;
using QuabeVio.Shared.Data.Statistics;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuabeVio.Shared.API;

public static class LaddersApi
{
    public static async Task<string> WipeLadder(PlayerAuthenticationInfo authInfo, string arenaId, string gamemodeName = "")
    {
        // gamemodeName defaults to an empty string but is always sent as a key. The call uses
        // GetString and returns the reply text.
        return await HttpUtils.GetString(authInfo, "ladders/wipe", new Dictionary<string, string>() { { "arenaId", arenaId }, { "gamemodeName", gamemodeName } });
    }
    public static async Task<LadderSeasonConfig?> GetSeasonConfig(PlayerAuthenticationInfo authInfo, string arenaId, string gamemodeName)
    {
        var config = await HttpUtils.GetJson<LadderSeasonConfig>(authInfo, "ladders/seasonConfig", new Dictionary<string, string>() { { "arenaId", arenaId }, { "gamemodeName", gamemodeName } });
        
        return config;
    }
    public static async Task<string> SetSeasonConfig(PlayerAuthenticationInfo authInfo, string arenaId, string gamemodeName, LadderSeasonConfig config)
    {
        // The config goes as the JSON body, while arenaId and gamemodeName go in the parameters
        // dictionary, the same pair GetSeasonConfig sends.
        return await HttpUtils.SetString(authInfo, "ladders/seasonConfig", JsonConvert.SerializeObject(config), new Dictionary<string, string >() { { "arenaId", arenaId }, { "gamemodeName", gamemodeName } });
    }
    public static async Task<List<LadderHistorySnapshot>> GetSeasons(PlayerAuthenticationInfo authInfo, string arenaId, string gamemodeName)
    {
        var result = await HttpUtils.GetJson<List<LadderHistorySnapshot>>(authInfo, "ladders/seasons", new Dictionary<string, string>() { { "arenaId", arenaId }, { "gamemodeName", gamemodeName } });

        return result;
    }
    public static async Task<LadderHistorySnapshot?> GetSeason(PlayerAuthenticationInfo authInfo, long id)
    {
        // The long id is sent as its decimal text, because parameter values are strings.
        var result = await HttpUtils.GetJson<LadderHistorySnapshot>(authInfo, "ladders/season", new Dictionary<string, string>() { { "id", id.ToString() } });
        return result;
    }
    public static async Task<List<LadderSnapshotPlayerRow>> GetPlayerHistory(PlayerAuthenticationInfo authInfo, string uuid)
    {
        // This call and the unranked, medal, decay and summary reads each send the uuid as their
        // only parameter.
        var result = await HttpUtils.GetJson<List<LadderSnapshotPlayerRow>>(authInfo, "ladders/player_history", new Dictionary<string, string>() { { "uuid", uuid } });

        return result;
    }
    public static async Task<List<UnrankedRecord>> GetPlayerUnranked(PlayerAuthenticationInfo authInfo, string uuid)
    {
        var result = await HttpUtils.GetJson<List<UnrankedRecord>>(authInfo, "ladders/player_unranked", new Dictionary<string, string>() { { "uuid", uuid } });

        return result;
    }
    public static async Task<Dictionary<int, int>> GetPlayerMedals(PlayerAuthenticationInfo authInfo, string uuid)
    {
        // Json.NET parses the reply object's property names into int keys.
        var result = await HttpUtils.GetJson<Dictionary<int, int>>(authInfo, "ladders/player_medals", new Dictionary<string, string>() { { "uuid", uuid } });

        return result;
    }
    public static async Task<List<DecayEventWithLadder>> GetPlayerDecay(PlayerAuthenticationInfo authInfo, string uuid)
    {
        var result = await HttpUtils.GetJson<List<DecayEventWithLadder>>(authInfo, "ladders/player_decay", new Dictionary<string, string>() { { "uuid", uuid } });

        return result;
    }
    public static async Task<PlayerStatsSummary?> GetPlayerSummary(PlayerAuthenticationInfo authInfo, string uuid)
    {
        var summary = await HttpUtils.GetJson<PlayerStatsSummary>(authInfo, "ladders/player_summary", new Dictionary<string, string>() { { "uuid", uuid } });
        return summary;
    }

    public static async Task<MatchXpResult?> GetMatchXp(PlayerAuthenticationInfo authInfo, string replayId)
    {
        // Looked up by replay id rather than by player uuid.
        var result = await HttpUtils.GetJson<MatchXpResult>(authInfo, "ladders/match_xp", new Dictionary<string, string>() { { "replayId", replayId } });
        return result;
    }

    // Arena-scoped summary: just this player in this arena.
    public static async Task<PlayerStatsSummary?> GetPlayerSummaryForArena(PlayerAuthenticationInfo authInfo, string uuid, string arenaId)
    {
        // Sends both uuid and arenaId, whereas GetPlayerSummary sends only uuid.
        var summary = await HttpUtils.GetJson<PlayerStatsSummary>(authInfo, "ladders/player_summary_for_arena", new Dictionary<string, string>() { { "uuid", uuid }, { "arenaId", arenaId } });
        return summary;
    }
}
