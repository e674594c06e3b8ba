namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.Seeding: how participants are placed into the bracket. The constants are the
// stored column values.
public static class TournamentSeeding
{
    /// <summary>
    /// LiveDraw seeding goes through the draw phases in TournamentDrawPhase.
    /// </summary>
    public const string Random = "random";
    public const string Manual = "manual";
    public const string LiveDraw = "live_draw";
}
