/*
 * Two records for a replay watch list: a full entry with note, time added, group and rating, and a
 * public entry with only replay and group.
 */
namespace QuabeVio.Shared.Data.Replays;

public struct ReplayWatchListEntry
{
    public string ReplayId { get; set; }

    public string Note { get; set; }

    public long AddedAtMs { get; set; }

    // Empty for an ungrouped entry.
    public string GroupId { get; set; }

    public int Rating { get; set; }
}

public struct ReplayWatchPublicEntry
{
    public string ReplayId { get; set; }

    public string GroupId { get; set; }
}
