namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.MapSelectionMode: how the map for each game of a match is chosen. The
// constants are the stored column values.
public static class MapSelectionMode
{
    /// <summary>
    /// The strings are stored, so renaming a member is safe but changing its string is not.
    /// </summary>
    public const string Random = "random";
    /// <summary>
    /// The member is named OffHostPick but it is stored as "offhost".
    /// </summary>
    public const string OffHostPick = "offhost";
    public const string HostPick = "host";
    public const string Fixed = "fixed";
    public const string Veto = "veto";
}
