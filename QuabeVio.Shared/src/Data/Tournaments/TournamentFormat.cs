/*
 * Values for a tournament's overall format.
 */
namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.Format. The constants are the stored column values.
public static class TournamentFormat
{
    public const string SingleElim = "single_elim";
    public const string DoubleElim = "double_elim";
    public const string RoundRobin = "round_robin";
    /// <summary>
    /// Uses the plural "groups", while the matching MatchBracket value is the singular "group", so
    /// the two strings differ.
    /// </summary>
    public const string Groups = "groups";
    public const string Swiss = "swiss";
    public const string Ffa = "ffa";
    public const string Rotation = "rotation";
}
