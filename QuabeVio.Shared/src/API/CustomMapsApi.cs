using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.CustomMaps;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

/// <summary>
/// Custom maps: the leaderboards, their requests, and the account's maps, over the custom maps web API.
/// </summary>
public static partial class CustomMapsApi
{
    /// <summary>The custom maps list.</summary>
    public static async Task<List<CustomMap>> GetList(PlayerAuthenticationInfo authInfo)
    {
        // Every read in this class turns a failed call into an empty list or default object
        // instead of null, except the dashboard.
        List<CustomMap>? list = await HttpUtils.GetJson<List<CustomMap>>(authInfo, "custommaps/list");
        return list ?? new List<CustomMap>();
    }

    /// <summary>The custom maps overview.</summary>
    public static async Task<CustomMapsOverview> GetOverview(PlayerAuthenticationInfo authInfo)
    {
        CustomMapsOverview? overview = await HttpUtils.GetJson<CustomMapsOverview>(authInfo, "custommaps/overview");
        return overview ?? new CustomMapsOverview();
    }

    /// <summary>The leaderboard entries for one board.</summary>
    public static async Task<List<CustomMapLeaderboardEntry>> GetLeaderboard(PlayerAuthenticationInfo authInfo, string mapId)
    {
        List<CustomMapLeaderboardEntry>? list = await HttpUtils.GetJson<List<CustomMapLeaderboardEntry>>(authInfo, "custommaps/leaderboard", new Dictionary<string, string> { { "id", mapId } });
        return list ?? new List<CustomMapLeaderboardEntry>();
    }

    /// <summary>Versus records for one map.</summary>
    public static async Task<List<CustomMapVersusRecord>> GetVersusRecord(PlayerAuthenticationInfo authInfo, string mapId)
    {
        // The leaderboard endpoint holds best times only; the per-player records are the Players of the map's board.
        List<CustomMapVersusRecord>? list = (await GetBoard(authInfo, mapId))?.Players;
        return list ?? new List<CustomMapVersusRecord>();
    }

    /// <summary>The custom games dashboard, or null when the call fails.</summary>
    public static async Task<CustomGamesDashboard?> GetDashboard(PlayerAuthenticationInfo authInfo)
    {
        return await HttpUtils.GetJson<CustomGamesDashboard>(authInfo, "custommaps/dashboard");
    }
}
