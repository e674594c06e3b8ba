namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.TournamentMatches.Bracket: a match's role in the bracket. The constants are the
// stored column values.
public static class MatchBracket
{
    /// <summary>
    /// Winners, Losers and GrandFinal apply to elimination brackets. The other values match
    /// TournamentFormat names.
    /// </summary>
    public const string Winners = "winners";
    public const string Losers = "losers";
    public const string GrandFinal = "grand_final";
    public const string Group = "group";
    /// <summary>
    /// "swiss", "ffa" and "rotation" are the same strings as the TournamentFormat values.
    /// </summary>
    public const string Swiss = "swiss";
    public const string Ffa = "ffa";
    public const string Rotation = "rotation";
}
