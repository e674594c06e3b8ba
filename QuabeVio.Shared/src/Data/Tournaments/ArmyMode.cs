namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.ArmyMode: how match players choose their army/faction. Independent of
// <see cref="FactionRuleMode"/>, which governs what opponents may play against — this governs who
// picks. The constants are the stored column values.
public static class ArmyMode
{
    /// <summary>
    /// These strings are stored in the database, so renaming a value breaks rows that are already
    /// saved.
    /// </summary>
    public const string PlayerPick = "player_pick";
    public const string Random = "random";
    /// <summary>
    /// The member is named FactionLocked but it is stored as "faction".
    /// </summary>
    public const string FactionLocked = "faction";
    public const string TurnPick = "turn_pick";
}
