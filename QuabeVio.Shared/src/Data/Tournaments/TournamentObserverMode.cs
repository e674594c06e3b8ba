namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.ObserverMode: whether observers may (or must) watch a match. The constants are the
// stored column values.
public static class TournamentObserverMode
{
    /// <summary>
    /// Required means a match needs an observer; Allowed only permits one.
    /// </summary>
    public const string Off = "off";
    public const string Allowed = "allowed";
    public const string Required = "required";
}
