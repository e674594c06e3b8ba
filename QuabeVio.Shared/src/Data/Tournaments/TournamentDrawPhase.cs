namespace QuabeVio.Shared.Data.Tournaments;

// Progress of a tournament's draw: teams are drawn first, then competitors. The constants are
// the stored column values.
public static class TournamentDrawPhase
{
    /// <summary>
    /// Phases advance in the order they are declared: NotStarted, Teams, Competitors, Complete.
    /// </summary>
    public const string NotStarted = "not_started";
    public const string Teams = "teams";
    public const string Competitors = "competitors";
    public const string Complete = "complete";
}
