namespace QuabeVio.Shared.Data.Replays;

/// <summary>Local watch list groups. A replay may be in zero groups, one group, or several groups.</summary>
public struct ReplayWatchGroup
{
    /// <summary>
    /// A watch list entry refers to its group through this id.
    /// </summary>
    public string GroupId { get; set; }

    public string Name { get; set; }

    public int SortOrder { get; set; }

    public long CreatedMs { get; set; }
}
