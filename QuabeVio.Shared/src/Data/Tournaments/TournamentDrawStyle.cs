namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.TournamentDraws.Style: what the draw produced — pairs, groups, or a ranked
// order. The constants are the stored column values.
public static class TournamentDrawStyle
{
    /// <summary>
    /// Pairs, Groups and Order describe the shape of a draw's result, not the tournament format.
    /// </summary>
    public const string Pairs = "pairs";
    public const string Groups = "groups";
    public const string Order = "order";
}
