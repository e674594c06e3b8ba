namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.DeciderSpotMode: who starts on which side of a decider game's map. The
// constants are the stored column values.
public static class DeciderSpotMode
{
    /// <summary>
    /// DeciderSpotMode.Same is a different constant from DeciderMapMode.Same, even though both are
    /// stored as "same".
    /// </summary>
    public const string Same = "same";
    public const string Random = "random";
    public const string Host = "host";
    /// <summary>
    /// Stored as "offhost", the same string used for the offhost choice in MapSelectionMode and
    /// SpotSelectionMode.
    /// </summary>
    public const string OffHost = "offhost";
    public const string Coin = "coin";
}
