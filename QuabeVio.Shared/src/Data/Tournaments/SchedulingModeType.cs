namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.SchedulingMode: who decides what time a match goes live. The constants are the
// stored column values.
public static class SchedulingModeType
{
    /// <summary>
    /// Off means no scheduling step. Players or Organizer name who decides when a match goes live.
    /// </summary>
    public const string Off = "off";
    public const string Players = "players";
    public const string Organizer = "organizer";
}
