/*
 * Configures clan wars inside a quickmatch arena: team sizes, map pools, army limits, phase timers
 * in seconds, and season and ranking thresholds. IsOn treats a missing config like a disabled one,
 * and PoolFor turns the pools into the map ids playable at a given team size.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using QuabeVio.Shared.Data.Ladders;
using QuabeVio.Shared.Data.Maps;


namespace QuabeVio.Shared.Data.Arenas.Quickmatch;

public class ClanWarsArenaConfig
{
    public bool Enabled;
    public int MaxRatingGap;
    public bool RandomArmiesOnly;
    /// <summary>
    /// Each Replace makes Json.NET swap in the deserialized collection instead of adding to the
    /// field's default, so TeamSizes does not end up holding 1 to 4 twice.
    /// </summary>
    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public List<int> AllowedArmies;
    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public List<MapReference> MapPool = new();
    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public Dictionary<int, List<MapReference>> MapPoolBySize = new();
    [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
    public List<int> TeamSizes = new() { 1, 2, 3, 4 };
    public bool OfferInQuickmatch = true;
    public bool ReduceRepeats = true;
    public int VetoSeconds = 20;
    public int SpotSeconds = 20;
    public int ArmySeconds = 45;
    public int GraceSeconds = 120;
    public int PauseSeconds = 180;
    public LadderSeasonConfig Season = LadderSeasonConfig.None;
    public int PreseasonDays = 7;
    public int MinSeriesRanked = 15;
    public int MedalMinSeries = 5;
    public int MinUniquePlayers = 4;

    public static bool IsOn(ClanWarsArenaConfig? c) => c != null && c.Enabled;

    /// <summary>
    /// Uses the per-size pool whenever any per-size pool exists, with no fallback to MapPool. It
    /// keeps distinct, non-empty ids. If spots has any positive count, a map must also appear in
    /// spots with at least teamSize*2 spots for per-size pools, or exactly that many for MapPool.
    /// For teamSize 2, a 6-spot map passes a per-size pool but not MapPool.
    /// </summary>
    public List<string> PoolFor(int teamSize, IReadOnlyDictionary<string, int>? spots)
    {
        int players = teamSize * 2;
        bool known = spots != null && spots.Values.Any(n => n > 0);
        bool perSize = MapPoolBySize != null && MapPoolBySize.Count > 0;
        var pool = perSize
            ? (MapPoolBySize.TryGetValue(teamSize, out var sizePool) ? (sizePool ?? new()) : new())
            : (MapPool ?? new());
        return pool.Select(m => m.MapId).Where(id => !string.IsNullOrEmpty(id)).Distinct().Where(id =>
            !known || (spots!.TryGetValue(id, out var n) && (perSize ? n >= players : n == players))).ToList();
    }
}
