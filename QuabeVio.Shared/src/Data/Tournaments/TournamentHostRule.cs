namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.HostRule: how hosting rotates across a match's games, used with
// <see cref="SpotSelectionMode"/>. The constants are the stored column values.
public static class TournamentHostRule
{
    /// <summary>
    /// The strings are stored, so renaming a member is safe but changing its string is not.
    /// </summary>
    public const string Alternate = "alternate";
    /// <summary>
    /// BehindHosts is stored as "behind" and AlternateFair as "fair".
    /// </summary>
    public const string BehindHosts = "behind";
    public const string AlternateFair = "fair";
}
