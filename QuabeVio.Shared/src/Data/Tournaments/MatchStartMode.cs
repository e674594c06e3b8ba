namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.MatchStartMode: what has to happen before a match can start. The constants are
// the stored column values.
public static class MatchStartMode
{
    /// <summary>
    /// Open needs nothing before a match starts; the other two values block the start until their
    /// condition is met.
    /// </summary>
    public const string Open = "open";
    public const string StreamerRequired = "streamer_required";
    public const string OrganizerApproval = "organizer_approval";
}
