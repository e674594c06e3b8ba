namespace QuabeVio.Shared.Data.Statistics;

// One season of the active battle arena, for the Statistics season filter.
public struct StatsSeasonOption
{
    /// <summary>
    /// Seasons are grouped by ArenaId, and Number counts within that arena.
    /// </summary>
    public string ArenaId;
    public int Number;
    /// <summary>
    /// StartMs and EndMs are the bounds of the season, used to filter games by time.
    /// </summary>
    public long StartMs;
    public long EndMs;
    public bool IsCurrent;
}
