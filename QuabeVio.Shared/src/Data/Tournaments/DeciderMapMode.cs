namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.DeciderMapMode: which map a decider game is played on. The constants are the
// stored column values.
public static class DeciderMapMode
{
    /// <summary>
    /// Stored column values; a decider on Fixed needs a map to be chosen ahead of time.
    /// </summary>
    public const string Random = "random";
    public const string Fixed = "fixed";
    public const string Same = "same";
}
