namespace QuabeVio.Shared.Data.Tournaments;

/// <summary>A tournament team. <see cref="TournamentId"/> ties the team to a single
/// tournament.</summary>
public class TournamentTeam
{
    public string Id = "";
    public string TournamentId = "";
    public string Name = "";
    /// <summary>Team status; a new team starts as "forming".</summary>
    public string Status = "forming";
    /// <summary>User uuid of the captain.</summary>
    public string CaptainUuid = "";
    /// <summary>User uuid of the host ("" = the captain).</summary>
    public string HostUuid = "";
    /// <summary>When true, the stored name is shown instead of the roster-derived one.</summary>
    public bool NameLocked;
    public int Seed;
    public int Wins;
    public int Losses;
    public int Points;
    /// <summary>The producing clan, when known. Stored "" = solo team.</summary>
    public string ClanId = "";
    /// <summary>
    /// Milliseconds since the Unix epoch, like the other Ms fields.
    /// </summary>
    public long CreatedAtMs;
}
