namespace QuabeVio.Shared.Data.Statistics;

// Player search row used by the Statistics page.
public struct StatsSearchSubject
{
    /// <summary>
    /// Uuid is the search key; DisplayName is only for showing the match.
    /// </summary>
    public string Uuid;
    public string DisplayName;
}
