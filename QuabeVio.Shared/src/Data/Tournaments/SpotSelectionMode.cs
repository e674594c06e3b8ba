namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.SpotSelectionMode: who picks which corner/side a single game is played
// from. Independent of Tournaments.ArmyMode (who picks the faction). The constants are the
// stored column values.
public static class SpotSelectionMode
{
    /// <summary>
    /// The strings are stored, so renaming a member is safe but changing its string is not.
    /// </summary>
    public const string Random = "random";
    /// <summary>
    /// HostPicks is stored as "host" and OffHostPicks as "offhost".
    /// </summary>
    public const string HostPicks = "host";
    public const string OffHostPicks = "offhost";
}
