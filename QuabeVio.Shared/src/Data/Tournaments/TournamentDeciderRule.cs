namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.DeciderRule: how an organizer prefers a deciding game be set up. The constants are
// the stored column values.
public static class TournamentDeciderRule
{
    /// <summary>
    /// Stored values. This is an organizer preference, separate from the DeciderMapMode and
    /// DeciderSpotMode settings.
    /// </summary>
    public const string Random = "random";
    public const string Neutral = "neutral";
}
