using System;
using System.Collections.Generic;
using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.Shared.Data.Clans;

public class ClanSummary
{
    public string Id = "";
    public string Tag = "";
    public string Name = "";
    public string Emblem = "swords"; // emblem key
    public string TagStyle = "";
    public string EmblemPath = "";
    public string Motto = "";
    public string ColorPrimary = "";
    public string ColorSecondary = "";
    /// <summary>
    /// One of open, request or invite. Defaults to request.
    /// </summary>
    public string JoinMode = "request";   // open | request | invite
    public string Language = "";
    public string Region = "";
    public int MemberCount = 0;
    public List<string> ArenaIds = new List<string>();
    public long CreatedAtMs = 0;
    /// <summary>
    /// 0 means the clan has not been disbanded.
    /// </summary>
    public long DisbandedAtMs = 0;
    public bool Frozen = false;
    public bool Supporter = false;
    public List<string> ActiveArenaIds = new List<string>();

    // Current season rating per arena id.
    public Dictionary<string, int> ArenaRatings = new Dictionary<string, int>();

    // The clan's own members seen in game right now; -1 when unknown.
    public int OnlineCount = -1;

}

/// <summary>One person in a clan's roster, plus the per-clan season numbers.</summary>
public class ClanMemberInfo
{
    public QuabeVio.Shared.Data.Accounts.PlayerAccountPublicInfo Player =
        QuabeVio.Shared.Data.Accounts.PlayerAccountPublicInfo.Empty;
    public string Role = "member";
    public long JoinedAtMs = 0;
    /// <summary>
    /// Arena ids where this member holds the head rank.
    /// </summary>
    public List<string> HeadOfArenas = new List<string>();
    public bool Online = false;   // in game right now

    // This clan, current season
    public int SeriesThisSeason = 0;
    public int WarsForClan = 0;
    public int ClanPoints = 0;
    public int DaysGiven = 0;
    public bool TopPatron = false;

    public int SeasonPoints = 0;

    /// <summary>
    /// "" means this account is not marked as an alt.
    /// </summary>
    public string AltOf = "";
    public List<string> Arenas = new List<string>();
    /// <summary>
    /// Per arena id, the tag of another clan this member represents there.
    /// </summary>
    public Dictionary<string, string> ElsewhereTag = new Dictionary<string, string>();
}

/// <summary>One chapter (arena the clan enters): its own season, the
/// clan's standing inside it, and its per-mode standings.</summary>
public class ClanChapterInfo
{
    public string ArenaId = "";
    public string ArenaName = "";
    public string Game = "";
    public string AccentColor = "";
    /// <summary>
    /// A chapter can be listed after the clan stopped entering it. Check Entered before treating it
    /// as active.
    /// </summary>
    public bool Entered = false;        // this clan currently enters it
    public ClanWarSeasonInfo Season = new ClanWarSeasonInfo();
    public ClanLadderRow Rating = new ClanLadderRow();
    /// <summary>
    /// -1 means not counted. Compare with UniquePlayersNeeded only when it is 0 or more.
    /// </summary>
    public int UniquePlayers = -1;
    public int UniquePlayersNeeded = 0;
    public List<ClanModeStanding> Modes = new List<ClanModeStanding>(); // standings per qualifying mode
    public int RankedClans = 0;

    public bool ClanWarsEnabled = false;
    public string HeadUuid = "";           // who holds this chapter's head rank
    public string HeadName = "";
    public int Representatives = 0;
    public int MaxRepresentatives = 0;
    public string Rules = "";
}

/// <summary>A mode's standing inside a chapter.</summary>
public class ClanModeStanding
{
    public string ArenaId = "";
    public string LadderKey = "";
    public string ModeName = "";
    public int Rank = 0;
    public int RankedClans = 0;
    public int Points = 0;
    public int Games = 0;
    public long SeasonStartMs = 0;
    public bool InClanWars = false;

    public int WindowGames = 0;       // qualifying games in the current window
    public int TopWindowGames = 0;    // the window leader in this mode
    public int WindowDays = 0;        // window length (days)
    public int BonusPct = 0;          // bonus applying now (%)
}

/// <summary>Current per-mode clan bonus standings for an arena a clan enters.</summary>
public class ClanModeBonusState
{
    public string ArenaId = "";
    /// <summary>
    /// Null unless set by whoever builds the state.
    /// </summary>
    public ClanSummary Clan;
    public List<ClanModeBonusMode> Modes = new List<ClanModeBonusMode>();
    public int WindowDays = 0;
    public int MinGames = 0;
    public int MaxPercent = 0;
    public int TopWindowGames = 0;

    /// <summary>
    /// Returns the first mode with this ladder key, or null when none matches. Callers must handle
    /// null.
    /// </summary>
    public ClanModeBonusMode Mode(string ladderKey)
    {
        return Modes.Find(m => m.LadderKey == ladderKey);
    }

    /// <summary>
    /// Same as Mode, matched by team size. With duplicate sizes, only the first mode is ever
    /// returned.
    /// </summary>
    public ClanModeBonusMode Size(int teamSize)
    {
        return Modes.Find(m => m.TeamSize == teamSize);
    }
}

/// <summary>One mode's current bonus: the clan's window games and the percent
/// that applies.</summary>
public class ClanModeBonusMode
{
    public string LadderKey = "";
    public string ModeName = "";
    public int TeamSize = 0;
    public int WindowGames = 0;
    public int BonusPct = 0;
}

/// <summary>What the viewer's session holds on one clan: the membership
/// permissions and the joinability state. Empty when the visitor is not a
/// member of this clan (signed-out visitors included).</summary>
public class ClanPermissions
{
    public string Role = "";
    public List<string> HeadOfArenas = new List<string>();
    public bool IsMember;
    public bool CanInvite;
    public bool CanKick;
    public bool CanEditProfile;
    public bool CanManageRoles;
    public bool CanManageChapters;
    public bool CanTransfer;
    public bool CanDisband;
    public bool CanModerateChat;
    public bool CanPin;
    public bool CanLeave;

    public bool CanManageSupport;

    public bool CanGiveDays;

    public bool CanRequestJoin;
    public bool CanJoinDirectly;     // open clans only
    public bool IsAdmin;
    public bool IsGeneralAdmin;
    public bool HasPendingRequest;   // a pending request of the viewer's is on this clan
    public bool HasPendingInvite;
    /// <summary>
    /// "" means no invite. When set, it is the id to accept or decline.
    /// </summary>
    public string PendingInviteId = "";  // the viewer's pending invite to this clan ("" = none)
    /// <summary>
    /// A non-empty key means joining is blocked. JoinBlockedArg fills that message's placeholder.
    /// </summary>
    public string JoinBlockedKey = "";
    public string JoinBlockedArg = "";
    public List<ClanJoinSwitch> JoinSwitches = new List<ClanJoinSwitch>();
    /// <summary>
    /// Tags of clans the player would leave by joining.
    /// </summary>
    public List<string> JoinLeavesTags = new List<string>();
}

/// <summary>Joining this clan also switches the player out of FromTag in ArenaName.</summary>
public class ClanJoinSwitch
{
    public string ArenaId = "";
    public string ArenaName = "";
    public string FromTag = "";
}

/// <summary>One clan history row.</summary>
public class ClanEventInfo
{
    public string Kind = "";
    public long AtMs = 0;
    public int SeasonNo = 0;
    public string UserName = "";
    public string ActorName = "";
    public string Detail = "";
}

/// <summary>One of a clan's awards: its place in an arena's season.</summary>
public class ClanAwardInfo
{
    public string ArenaId = "";
    public string ArenaName = "";
    public int SeasonNo = 0;
    public int Place = 0;
    public int Rating = 0;
    public long AwardedAtMs = 0;
}

/// <summary>One achievement the clan earned, with its progress.</summary>
public class ClanAchievementInfo
{
    public string Key = "";
    public string NameKey = "";
    public string DescriptionKey = "";
    public string Icon = "";
    public long EarnedAtMs = 0;
    public int Progress = 0;
    public int Goal = 0;
}

/// <summary>A clan's win/loss/draw record against one opponent clan.</summary>
public class ClanRivalry
{
    public ClanSummary Opponent = new ClanSummary();
    public int Played = 0;
    public int Won = 0;
    public int Drawn = 0;
    public int Lost = 0;
    public long LastAtMs = 0;

    // Oldest→newest: "W"/"L"/"D" from this clan's seat
    public List<string> LastFive = new List<string>();
}

/// <summary>Lifetime series totals.</summary>
public class ClanTotals
{
    public int SeriesPlayed = 0;
    public int Won = 0;
    public int Drawn = 0;
    public int Lost = 0;
    public int GamesWon = 0;
    public int GamesLost = 0;
    public int Medals = 0;
}

/// <summary>A clan's full public page payload: the header, the roster, the
/// chapters, recent series and rivals, history, awards, and the viewer's
/// permission block (empty for signed-out visitors).</summary>
public class ClanProfile
{
    /// <summary>
    /// Never null. An empty default header means no clan was loaded.
    /// </summary>
    public ClanSummary Clan = new ClanSummary();
    public string Description = "";
    public string DiscordUrl = "";
    public string FounderUuid = "";
    public string FounderName = "";
    public string LeaderUuid = "";
    public string LeaderName = "";
    public string PinnedMessage = "";
    public string PinnedByName = "";
    public long PinnedAtMs = 0;
    public long NameChangedAtMs = 0;
    public long TagChangedAtMs = 0;
    public long BetweenSeasonsUntilMs = 0;
    public string FrozenReason = "";         // shown when Frozen

    public List<ClanMemberInfo> Members = new List<ClanMemberInfo>();
    public List<ClanChapterInfo> Chapters = new List<ClanChapterInfo>();
    public List<ClanWarSeriesInfo> RecentSeries = new List<ClanWarSeriesInfo>();
    public List<ClanRivalry> Rivalries = new List<ClanRivalry>();
    public List<ClanEventInfo> History = new List<ClanEventInfo>();
    public List<ClanAwardInfo> Awards = new List<ClanAwardInfo>();

    public List<ClanWarSeasonResult> PastSeasons = new List<ClanWarSeasonResult>();
    public List<ClanAchievementInfo> Achievements = new List<ClanAchievementInfo>();
    public ClanTotals Totals = new ClanTotals();
    /// <summary>
    /// Never null. Signed-out and non-member viewers get the all-false block.
    /// </summary>
    public ClanPermissions Viewer = new ClanPermissions();

    public List<ClanModeSeasonResult> ModeSeasons = new List<ClanModeSeasonResult>();

    public List<ClanTitleInfo> Titles = new List<ClanTitleInfo>();

    // Inbound join requests + the clan's own outgoing invites.
    public List<ClanInviteInfo> PendingRequests = new List<ClanInviteInfo>();
    public List<ClanInviteInfo> PendingInvites = new List<ClanInviteInfo>();

    public ClanSupportInfo Support = new ClanSupportInfo();
}

/// <summary>One tournament title this clan earned.</summary>
public class ClanTitleInfo
{
    public string TournamentId = "";
    public string TournamentName = "";
    public string Title = "";
    public int Place = 0;
    public string ArenaId = "";
    public string ArenaName = "";
    public long AwardedAtMs = 0;
}

/// <summary>One per-season result of a clan mode ladder.</summary>
public class ClanModeSeasonResult
{
    public string ArenaId = "";
    public string ArenaName = "";
    public string LadderKey = "";
    public string ModeName = "";
    public long SeasonStartMs = 0;
    public long SeasonEndMs = 0;
    public int Rank = 0;
    public int RankedClans = 0;
    public int Points = 0;
    public bool Champion = false;

    public int TopPlayerPoints = 0;
    public string TopPlayerName = "";
}

/// <summary>A pending invite or join request between a clan and a player.</summary>
public class ClanInviteInfo
{
    public string Id = "";
    public ClanSummary Clan = new ClanSummary();
    public QuabeVio.Shared.Data.Accounts.PlayerAccountPublicInfo Player =
        QuabeVio.Shared.Data.Accounts.PlayerAccountPublicInfo.Empty;
    public string Kind = "";
    public string Message = "";
    public string ActorName = "";
    public long CreatedAtMs = 0;
}

/// <summary>One past season of a chapter the clan competed in.</summary>
public class ClanWarSeasonResult
{
    public string ArenaId = "";
    public string ArenaName = "";
    public string Game = "";
    public int SeasonNo = 0;
    public long StartsAtMs = 0;
    public long EndedAtMs = 0;

    public string ClanId = "";
    public string ClanTag = "";
    public int Rank = 0;
    public int RankedCount = 0;
    public int Place = 0;
    public int Rating = 0;
    public int SeriesPlayed = 0;
    public int Wins = 0;
    public int Draws = 0;
    public int Losses = 0;
}

/// <summary>One member's clan-wars standing in an arena's season.</summary>
public class ClanWarPlayerStanding
{
    public int SeasonNo = 0;
    public bool SeasonEnded = false;
    public int Rating = 0;
    /// <summary>
    /// 0 means unranked. Check Ranked and Provisional rather than comparing Rank alone.
    /// </summary>
    public int Rank = 0;          // 0 = unranked
    public int RankedCount = 0;
    public bool Ranked = false;
    public bool Provisional = false;
    public int MinSeries = 0;
    public int SeriesPlayed = 0;
    public int Wins = 0;
    public int Draws = 0;
    public int Losses = 0;
    public long LastSeriesAtMs = 0;
    public string ArenaId = "";
    public string ArenaName = "";
    public string ClanTag = "";
    /// <summary>
    /// One letter per series, oldest on the left.
    /// </summary>
    public string Form = "";        // "W"/"L"/"D" dots, oldest left
}

/// <summary>One searchable invite-panel candidate, with the status that says
/// whether and why they can't receive an invite.</summary>
public class ClanInviteCandidate
{
    public string Uuid = "";
    public string Name = "";
    /// <summary>
    /// An empty Status means the candidate can be invited. Otherwise Status says why not, with Arg
    /// as its placeholder.
    /// </summary>
    public string Status = "";
    public string Arg = "";
}

/// <summary>One clan chat message, resolved to its author's account profile.
/// Kind: chat, join, leave or report.</summary>
public class ClanMessageInfo
{
    public long Id = 0;
    public long CreatedAtMs = 0;
    public bool Deleted = false;
    public string ClanId = "";
    public QuabeVio.Shared.Data.Accounts.PlayerAccountPublicInfo Author =
        QuabeVio.Shared.Data.Accounts.PlayerAccountPublicInfo.Empty;
    public string Kind = "chat";  // chat|join|leave|report
    public string Body = "";
}

/// <summary>The signed-in viewer's own clan state: their clan, invites and
/// requests, whether they can create or join a clan, their memberships and
/// their place in each arena.</summary>
public class MyClanState
{
    /// <summary>
    /// Null when the viewer has no clan. Check it before use.
    /// </summary>
    public ClanProfile Clan;
    /// <summary>
    /// Null unless the builder fills it in.
    /// </summary>
    public ClanRuleValues Rules;
    public int ValidGames;
    public bool CanCreate;
    public bool CreateWaived;
    public bool CanJoin;
    /// <summary>
    /// Millisecond time. While in the future, joining or creating is on cooldown.
    /// </summary>
    public long CooldownUntilMs;
    public long UnreadChat;
    public long LastChatId;
    public List<ClanInviteInfo> Invites = new List<ClanInviteInfo>();
    public List<ClanInviteInfo> Requests = new List<ClanInviteInfo>();
    public string CreateBlockedKey = "";
    public string CreateBlockedArg = "";
    public string JoinBlockedKey = "";
    public string JoinBlockedArg = "";
    public bool QuickmatchOffer = true;
    public List<MyClanMembership> Clans = new List<MyClanMembership>();
    /// <summary>
    /// Should match the IsMain entry in Clans. "" means no main clan.
    /// </summary>
    public string MainClanId = "";
    public List<MyArenaPlace> Places = new List<MyArenaPlace>();
}

/// <summary>One clan the viewer belongs to.</summary>
public class MyClanMembership
{
    public bool IsMain;
    public long JoinedAtMs;
    public long LastChatId;
    public ClanSummary Clan = new ClanSummary();
    public string Role = "member";
    public List<string> Arenas = new List<string>();
}

/// <summary>The viewer's place in one arena: the clan they represent there
/// and the clans they could switch to.</summary>
public class MyArenaPlace
{
    public string ArenaId = "";
    public string ArenaName = "";
    public string Game = "";
    public string ClanId = "";
    public string ClanTag = "";
    public long CooldownUntilMs;
    /// <summary>
    /// Time until which a switch here is free of the cooldown.
    /// </summary>
    public long FreeUntilMs;
    public List<ClanSummary> Options = new List<ClanSummary>();
    public List<string> FullClanIds = new List<string>();
    public List<string> CooldownClanIds = new List<string>();
    /// <summary>
    /// The tag the viewer would leave by switching in this arena. "" means none.
    /// </summary>
    public string SwitchLeavesTag = "";
}

/// <summary>A clan's standing in one ladder.</summary>
public class ClanModeLadderRow
{
    public int Rank = 0;
    public int Points = 0;
    public int QmPoints = 0;
    public int CwPoints = 0;
    public int Games = 0;
    public int Wins = 0;
    public int Losses = 0;
    public int QmWins = 0;
    public int QmLosses = 0;
    public int CwWins = 0;
    public int CwLosses = 0;
    public int Players = 0;
    public long LastAtMs = 0;
    public ClanSummary Clan = new ClanSummary();

    public string Form = "";
    public string TopPlayerName = "";
    /// <summary>
    /// Rows default to ranked. Unranked rows must set this to false.
    /// </summary>
    public bool Ranked = true;
}

/// <summary>One player's row in a ladder's top contributors.</summary>
public class ClanContributorRow
{
    public int Rank = 0;
    public int Points = 0;
    public int QmPoints = 0;
    public int CwPoints = 0;
    public int Games = 0;
    public int Wins = 0;
    public int Losses = 0;
    public int QmWins = 0;
    public int QmLosses = 0;
    public int CwWins = 0;
    public int CwLosses = 0;
    public long LastAtMs = 0;
    public QuabeVio.Shared.Data.Accounts.PlayerAccountPublicInfo Player =
        QuabeVio.Shared.Data.Accounts.PlayerAccountPublicInfo.Empty;

    public string ClanId = "";
    public string ClanTag = "";
}

/// <summary>One mode in a ladder's mode picker.</summary>
public class ClanModeOption
{
    public string LadderKey = "";
    public string ModeName = "";
    public int Clans = 0;   // competing clans
}

/// <summary>One season entry in a mode's picker.</summary>
public class ClanModeSeasonRef
{
    public long SeasonStartMs = 0;
    public long SeasonEndMs = 0;
    public bool Current = false;
    public string ChampionTag = "";
    public string TopPlayerName = "";
}

/// <summary>One ladder view: a season's per-clan standings, its top players
/// by contribution, the mode and season pickers, and the season's end.</summary>
public class ClanModeLadder
{
    public string ArenaId = "";
    public string ArenaName = "";
    public string LadderKey = "";
    public string ModeName = "";
    /// <summary>
    /// Either "contrib" or "soft".
    /// </summary>
    public string Rules = "contrib";     // contrib | soft
    public long SeasonStartMs = 0;
    public long SeasonEndsAtMs = 0;
    public long CountsFromMs = 0;
    public int PlayersNeeded = 0;
    public long EndedAtMs = 0;
    public bool Closed = false;
    public int TotalGames = 0;
    public List<ClanModeOption> Modes = new List<ClanModeOption>();
    public List<ClanModeSeasonRef> Seasons = new List<ClanModeSeasonRef>();
    public List<ClanModeLadderRow> Clans = new List<ClanModeLadderRow>();
    public List<ClanContributorRow> Players = new List<ClanContributorRow>();
    /// <summary>
    /// Starts from the shared ClanLimits value unless the builder overrides it.
    /// </summary>
    public int ClanWarMultiplier = ClanLimits.ClanWarMultiplier;
}

/// <summary>One player's line in a clan game.</summary>
public class ClanGamePlayer
{
    public string Uuid = "";
    /// <summary>
    /// "" means the name could not be resolved. Fall back to the Uuid.
    /// </summary>
    public string Name = "";   // "" = unresolved
    public int Delta = 0;
    public int Points = 0;
}

/// <summary>One clan game line: its result, points, opponents and mode.</summary>
public class ClanGameEntry
{
    public long DateMs = 0;
    public int Points = 0;
    public bool Won = false;
    public int ModeBonusPct = 0;
    /// <summary>
    /// Null means the opponents had no clan. Check it before reading fields.
    /// </summary>
    public ClanSummary OpponentClan;        // null = unclanned opponent
    public List<ClanGamePlayer> Players = new List<ClanGamePlayer>();
    public List<string> Opponents = new List<string>();
    public string ReplayId = "";
    public string Source = "";
    public string ArenaId = "";
    public string ArenaName = "";
    public string LadderKey = "";
    public string ModeName = "";
    public string MapName = "";
    /// <summary>
    /// The neutral defaults are a multiplier of 1 and a weight of 1.0.
    /// </summary>
    public int Multiplier = 1;
    public double Weight = 1.0;
    public string SeriesId = "";
}

/// <summary>One entry of a clan games page's filter list: points and games per
/// arena and ladder key.</summary>
public class ClanGamesFilter
{
    public string ArenaId = "";
    public string ArenaName = "";
    public string LadderKey = "";
    public string ModeName = "";
    public int Points = 0;
    public int Games = 0;
}

/// <summary>A clan's games page: points/wins/losses in the filter's
/// mode, the mode list, and the games one page at a time.</summary>
public class ClanGamesPage
{
    public ClanSummary Clan = new ClanSummary();
    public string ArenaId = "";
    public string LadderKey = "";
    public int Points = 0;
    public int Games = 0;
    public int Wins = 0;
    public int Losses = 0;
    /// <summary>
    /// Page and PageSize have no defaults and start at 0 until set.
    /// </summary>
    public int Page;
    public int PageSize;
    public List<ClanGameEntry> Rows = new List<ClanGameEntry>();
    public List<ClanGamesFilter> Filters = new List<ClanGamesFilter>();
    public int QmPoints = 0;
    public int CwPoints = 0;
}

/// <summary>One series in a player's contribution ledger.</summary>
public class ClanContributionEntry
{
    public long DateMs = 0;
    public int Delta = 0;
    public int Points = 0;
    public bool Won = false;
    public int ModeBonusPct = 0;
    /// <summary>
    /// Null means the opponent had no clan.
    /// </summary>
    public ClanSummary OpponentClan;   // null = unclanned opponent
    public List<string> Teammates = new List<string>();
    public List<string> Opponents = new List<string>();
    public string ReplayId = "";
    public string Source = "";
    public string LadderKey = "";
    public string ModeName = "";
    public int Multiplier = 1;
    public double Weight = 1.0;
    public string SeriesId = "";
}

/// <summary>One page of a player's contribution ledger: the totals, the chosen
/// arena and mode, and this page's entries.</summary>
public class ClanContributionPage
{
    public QuabeVio.Shared.Data.Accounts.PlayerAccountPublicInfo Player =
        QuabeVio.Shared.Data.Accounts.PlayerAccountPublicInfo.Empty;
    public long SeasonStartMs = 0;
    public ClanSummary Clan = new ClanSummary();
    public string ArenaId = "";
    public string ArenaName = "";
    public string LadderKey = "";
    public string ModeName = "";
    public int Points = 0;
    public int QmPoints = 0;
    public int CwPoints = 0;
    public int Games = 0;
    public int Wins = 0;
    public int Losses = 0;
    /// <summary>
    /// Entry count across all pages, not just this page's Rows.
    /// </summary>
    public int Total = 0;
    public int Page;
    public int PageSize;
    public List<ClanContributionEntry> Rows = new List<ClanContributionEntry>();
}
