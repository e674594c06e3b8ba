namespace QuabeVio.Shared.Data.Tournaments;

// Lifecycle of a tournament team. The constants are the stored column values.
public static class TournamentTeamStatus
{
    /// <summary>
    /// Replaced, Eliminated and Withdrawn are end states; Forming moves to Complete.
    /// </summary>
    public const string Forming = "forming";
    public const string Complete = "complete";
    public const string Replaced = "replaced";
    public const string Eliminated = "eliminated";
    public const string Withdrawn = "withdrawn";
}
