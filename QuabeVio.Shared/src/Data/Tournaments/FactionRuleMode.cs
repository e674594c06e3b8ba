namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.FactionRuleMode: independent of Tournaments.ArmyMode, which governs who
// picks. The constants are the stored column values.
public static class FactionRuleMode
{
    /// <summary>
    /// Off stores "off". Every other value limits the factions that may be played against each
    /// other.
    /// </summary>
    public const string Off = "off";
    public const string AllRandom = "all_random";
    public const string NoMirror = "no_mirror";
    /// <summary>
    /// The strings are stored, so renaming a member is safe but changing its string is not.
    /// </summary>
    public const string TeamCombos = "team_combos";
    public const string FullMatchups = "full_matchups";
    public const string Draft = "draft";
}
