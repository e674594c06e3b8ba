using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Statistics;

// One stacked-bar column: a week (bucket start) and the per-faction win/loss
// counts for that week.
public struct StatsTrendPoint
{
    /// <summary>
    /// Each WeekStartMs is a bucket start, so points can be sorted by it.
    /// </summary>
    public long WeekStartMs;
    /// <summary>
    /// Keys are faction numbers; a faction that had no games that week may be missing.
    /// </summary>
    public Dictionary<int, StatsFactionRecord> ByFaction;
}
