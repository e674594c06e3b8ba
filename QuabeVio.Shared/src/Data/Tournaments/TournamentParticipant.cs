namespace QuabeVio.Shared.Data.Tournaments;

/// <summary>Where a seeded entrant stands.</summary>
public static class ParticipantStatus
{
    public const string Invited = "invited", Pending = "pending", Confirmed = "confirmed",
                        Replaced = "replaced", Eliminated = "eliminated", Withdrawn = "withdrawn",
                        Removed = "removed", Reserve = "reserve";

    /// Taken out by the organizer rather than by their own exit.
    public static bool IsTakenOutByOrganizer(string status) =>
        status == Removed || status == Replaced;
}

public class TournamentParticipant
{
    public string TournamentId = "", AccountUuid = "", TeamId = "";
    /// <summary>
    /// -1 means no group assigned.
    /// </summary>
    public int GroupIndex = -1;        // 0 = Group A, 1 = Group B
    /// <summary>
    /// Seeds start at 1.
    /// </summary>
    public int Seed;                   // draw position, 1-based
    public bool IsCaptain;             // team tournaments only
    public string Source = "signup";
    public string Status = "confirmed";
    /// <summary>
    /// Wins, losses and points count group-stage play only.
    /// </summary>
    public int Wins, Losses, Points; // group-stage record
    public string Country = "";        // ISO country
    /// Faction locked for this entrant, else -1.
    public int LockedFaction = -1;
    public long AddedAtMs;
}
