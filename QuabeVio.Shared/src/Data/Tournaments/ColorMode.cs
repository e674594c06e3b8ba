namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.ColorMode: how player colors are chosen. The constants are the stored column values.
public static class ColorMode
{
    /// <summary>
    /// The strings are stored, so change a constant only together with a data migration.
    /// </summary>
    public const string PlayerPick = "player_pick";
    public const string Random = "random";
    public const string Auto = "auto";
}
