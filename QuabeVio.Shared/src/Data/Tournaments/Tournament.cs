/*
 * Shared data shapes for tournaments: status string constants with a review-queue check, per-round
 * rule settings, the tournament record with defaults for a new draft, and the clan-entry view with
 * its rosters and members. The types are plain public fields with initializers and a few derived
 * flags, so a freshly built instance already has non-null strings and lists, except
 * GroupStageRules.
 */
namespace QuabeVio.Shared.Data.Tournaments;

public static class TournamentStatus
{
    public const string Draft = "draft";
    public const string Pending = "pending";
    public const string InfoRequested = "info_requested";
    public const string Denied = "denied";
    public const string Approved = "approved";
    public const string Recruiting = "recruiting";
    public const string Seeding = "seeding";
    public const string Live = "live";
    public const string Complete = "complete";
    public const string Cancelled = "cancelled";

    /// <summary>Statuses shown in the review queue.</summary>
    public static readonly string[] Review = { Pending, InfoRequested, Denied };

    /// <summary>
    /// Denied is listed in Review but is false here, so denied rows show in the queue without
    /// counting as awaiting review; the comparison is ordinal and case-sensitive, so "Pending" or
    /// null returns false.
    /// </summary>
    public static bool IsAwaitingReview(string status)
        => status == Pending || status == InfoRequested;
}

/// <summary>
/// A new instance means a best-of-one with zero DeadlineDays and the listed string defaults.
/// </summary>
public class TournamentRoundRules
{
    public int DeadlineDays;
    public int BoX = 1;
    public string HostRule = "alternate";
    public string DeciderRule = "random";
    public string Observers = "allowed";
    public string StartMode = "open";
}

public class Tournament
{
    public string Id = "";
    public string Slug = "";
    public string Name = "";
    public string ArenaId = "";
    public string Game = "";
    public string OrganizerUuid = "";
    public string Format = "single_elim";
    public string SeedingMode = "random";
    public string RecruitmentMode = "open";
    public string SignupApproval = "organizer";
    public int TeamSize = 1;
    public string TeamFormation = "preformed";
    public int ParticipantCap;
    /// <summary>
    /// Defaults to the same text as TournamentStatus.Draft; it is a plain string, so any value is
    /// stored as given.
    /// </summary>
    public string Status = "draft";
    public string Description = "";
    public string PrizeNotes = "";
    public TournamentRoundRules DefaultRules = new();
    public List<TournamentRoundRules> PerRoundRules = new();
    /// <summary>
    /// No initializer, so this stays null until set, unlike DefaultRules and PerRoundRules.
    /// </summary>
    public TournamentRoundRules GroupStageRules;
    public TournamentMatchSettings MatchSettings = new();
    public string ApprovedBy = "";
    /// <summary>
    /// Starts at -1 rather than 0.
    /// </summary>
    public long ApprovedAtMs = -1;
    public string DeniedReason = "";
    public string IconUrl = "";
    public string ImageUrl = "";
    public long CreatedAtMs;

    /// <summary>
    /// TeamSize 1 with formation "clan" gives true, and TeamSize 2 with "preformed" also gives
    /// true.
    /// </summary>
    public bool HasTeams => TeamSize > 1 || TeamFormation == "clan";
    public bool IsClanEvent => TeamFormation == "clan";
    /// <summary>
    /// Constant true whatever the fields hold.
    /// </summary>
    public bool IsLadderNeutral => true;
}

public class TournamentClanEntry
{
    public bool CanEnter;
    public bool CanManage;
    public bool OnRoster;
    public bool Open;
    public int RosterCap;
    public int TeamSize;
    public string MyClanId = "";
    public string MyClanTag = "";
    public string MyClanName = "";
    public string MyTeamId = "";
    public string Title = "";
    public List<int> GameSizes = new();
    public string LineupLockedReason = "";
    public List<TournamentClanRoster> Clans = new();
}

public class TournamentClanRoster
{
    public bool CanManage;
    public string TeamId = "";
    public string ClanId = "";
    public string Tag = "";
    public string Name = "";
    public string Status = "";
    public string LineupLockedReason = "";
    /// <summary>
    /// Starts at 1 for a new roster.
    /// </summary>
    public int NextGameSize = 1;
    public List<TournamentClanRosterMember> Playing = new();
    public List<TournamentClanRosterMember> Bench = new();
}

public class TournamentClanRosterMember
{
    public bool Captain;
    public string Uuid = "";
    public string Name = "";
}
