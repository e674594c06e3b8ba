using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.Shared.Data.Clans
{
    #region Clan-vs-clan head-to-head
    /// <summary>The record between two clans, overall and per mode.</summary>
    public class ClanHeadToHead
    {
        public int Games;
        public int WinsA;
        public int WinsB;
        public int PointsA;
        public int PointsB;
        public int ClanWarGames;
        public long FirstAtMs;
        public long LastAtMs;
        public ClanSummary ClanA = new ClanSummary();
        public ClanSummary ClanB = new ClanSummary();
        public string ArenaId = "";
        public string LadderKey = "";
        public List<ClanHeadToHeadMode> ByMode = new List<ClanHeadToHeadMode>();
        public List<ClanHeadToHeadGame> Recent = new List<ClanHeadToHeadGame>();
    }

    /// <summary>One per-mode cell of the head-to-head record.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanHeadToHeadMode
    {
        public int Games;
        public int WinsA;
        public int WinsB;
        /// <summary>Arena both clans hold a chapter in for this mode; empty for cross-arena.</summary>
        public string ArenaId = "";
        /// <summary>Denormalised arena name; lets the calc link straight to the clan's leaderboard.</summary>
        public string ArenaName = "";
        /// <summary>ASP = Annual season points, Open = All-time.</summary>
        public string LadderKey = "";
        /// <summary>Exact game-mode name (eg "4v4 SUI").</summary>
        public string ModeName = "";
    }
    public class ClanHeadToHeadGame
    {
        public long DateMs;
        public bool WonByA;
        public int PointsA;
        /// <summary>Replay id; lets the optional linked game list open the replay.</summary>
        public string ReplayId = "";
        public string ArenaId = "";
        public string ModeName = "";
        /// <summary>"war" (official, ladder-affecting) or "clan" (clan-game / community upload).</summary>
        public string Source = "";
        public List<string> PlayersA = new List<string>();
        public List<string> PlayersB = new List<string>();
    }
    #endregion

    #region Clan Wars — seasons, ladder, bans, invites, medals
    /// <summary>One clan-wars season for the announcement strip.</summary>
    public class ClanWarSeasonInfo
    {
        public int SeasonNo;
        /// <summary>The arena this season runs on.</summary>
        public string ArenaId = "";
        public long StartsAtMs;
        public long EndsAtMs;
        /// <summary>0 while live/queued; set when the season archives.</summary>
        public long EndedAtMs;
        public bool IsPreseason;
        /// <summary>False for the "no season yet" placeholder the endpoint returns when none exists.</summary>
        public bool Exists;
    }

    /// <summary>One row of a clan leaderboard (a chapter's rating).</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanLadderRow
    {
        public int Rank;
        public ClanSummary Clan = new ClanSummary();
        /// <summary>
        /// 1000 is the starting rating for a row built without one.
        /// </summary>
        public int Rating = 1000;
        public int SeriesPlayed;
        public int Wins;
        public int Draws;
        public int Losses;
        /// <summary>Games inside counted series.</summary>
        public int GamesWon;
        public int GamesLost;
        public string Form = ""; // e.g. "WWLWD"
        public long LastSeriesAtMs;
        public bool Ranked;
        public bool Provisional;
    }

    /// <summary>One row of the player ladder.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarPlayerLadderRow
    {
        public int Rank;
        public PlayerAccountPublicInfo Player = PlayerAccountPublicInfo.Empty;
        /// <summary>Clan at the newest series — display only, not scoring.</summary>
        public string ClanId = "";
        public string ClanTag = "";
        /// <summary>
        /// This uses the same 1000 starting rating as clan rows.
        /// </summary>
        public int Rating = 1000;
        public int SeriesPlayed;
        public int Wins;
        public int Draws;
        public int Losses;
        public string Form = "";
        public long LastSeriesAtMs;
        public bool Ranked;
    }

    /// <summary>The full ladder payload — active season, past seasons, eligibility bar.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarLadder
    {
        public string ArenaId = "";
        public ClanWarSeasonInfo Season = new ClanWarSeasonInfo();
        public List<ClanWarSeasonInfo> PastSeasons = new List<ClanWarSeasonInfo>();
        public List<ClanLadderRow> Clans = new List<ClanLadderRow>();
        public List<ClanWarPlayerLadderRow> Players = new List<ClanWarPlayerLadderRow>();
        /// <summary>
        /// This starts at the fixed constant, not a tunable rule value.
        /// </summary>
        public int MinSeriesRanked = ClanLimits.DefaultMinSeriesRanked;
        public int PlayerMinSeriesRanked;
    }

    /// <summary>A roster player's standing in one series.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarSeriesPlayerInfo
    {
        public PlayerAccountPublicInfo Player = PlayerAccountPublicInfo.Empty;
        public string ClanId = "";
        public string Side = "";
        public int RatingBefore;
        public int Delta;
        public int Placement;
    }

    /// <summary>One game inside a clan-war series.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarGameInfo
    {
        public int GameIndex;
        public String MapId = "";
        public String MapName = "";
        /// <summary>Attempt number for this map; retries add one.</summary>
        public int Attempt;
        public List<string> DrawnMaps = new List<string>();
        public string ReplayId = "";
        public String HostSide = "";
        public String WinnerSide = "";
        public string Status = "";
        public long StartedAtMs;
        public long EndedAtMs;
    }

    /// <summary>One clan-wars series / challenge row, for the UI.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarSeriesInfo
    {
        public string Id = "";
        public ClanSummary ClanA = new ClanSummary();
        public ClanSummary ClanB = new ClanSummary();
        /// <summary>Arena the series was played on.</summary>
        public string ArenaId = "";
        public string ArenaName = "";
        public int SeasonNo;
        public int TeamSize;
        public string Status = "";
        public int ScoreA;
        public int ScoreB;
        public string Result = "";
        public string ForfeitSide = "";
        public string EndReason = "";
        public long StartedAtMs;
        public long EndedAtMs;
        // Ladder deltas
        public int ClanARatingBefore;
        public int ClanADelta;
        public int ClanBRatingBefore;
        public int ClanBDelta;
        /// <summary>
        /// A weight of 1 means the series counts in full. RepeatWeight can lower it to 0.75 or 0.5.
        /// </summary>
        public double Weight = 1;
        public double PlayerWeight = 1;
        public string AdminNote = "";
        public string Source = "";
        public List<ClanWarSeriesPlayerInfo> Players = new List<ClanWarSeriesPlayerInfo>();
        public List<ClanWarGameInfo> Games = new List<ClanWarGameInfo>();
        /// <summary>Live-state overlay for running series.</summary>
        public int LiveGameIndex = -1;
        public string LiveState = "";
        public string LiveMapId = "";
        public string LiveMapName = "";
    }

    /// <summary>Payload for the admin list: paginated history + the arena filter.</summary>
    public class ClanWarAdminList
    {
        /// <summary>
        /// Total covers every page, so the page count is Total divided by PageSize, rounded up.
        /// </summary>
        public int Total;      // matching rows across all pages
        public int Page;
        public int PageSize;
        public List<ClanWarSeriesInfo> Rows = new List<ClanWarSeriesInfo>();
        public List<ClanWarAdminArena> Arenas = new List<ClanWarAdminArena>();
    }
    public class ClanWarAdminArena { public string Id = ""; public string Name = ""; }

    /// <summary>Everything one player needs to render the Clan Wars tab.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarArenaStatus
    {
        public bool Enabled;
        public string ArenaId = "";
        public ClanWarSeasonInfo Season = new ClanWarSeasonInfo();
        public ClanSummary MyClan;
        public string MyRole = "";
        public bool ChapterExists;
        public bool Entered;
        public bool CanEnter;
        public bool CanCreateChapter;
        /// <summary>The gate numbers, so the panel tells the player what they're short of — never just "not eligible".</summary>
        public int UniquePlayersNeeded;
        /// <summary>
        /// Starts at -1, which keeps "not set" apart from a real count of zero.
        /// </summary>
        public int UniquePlayers = -1;
        /// <summary>Machine codes naming why Enter is refused.</summary>
        public List<String> Problems = new List<String>();
        /// <summary>A detail for <see cref="Problems"/>.</summary>
        public string ProblemArg = "";
        public string BanReason = "";
        public string BanAppealState = "";
        /// <summary>The clan's own format menu.</summary>
        public List<int> TeamSizes = new List<int>();
        public bool Searching;
        public int SearchingSize;
        public int SearchingWith;
        public long SearchStartedMs;
        public Dictionary<int, int> SearchingBySize = new Dictionary<int, int>();
        public Dictionary<int, int> ClansSearchingBySize = new Dictionary<int, int>();
        public Dictionary<int, int> MyClanSearchingBySize = new Dictionary<int, int>();
        public int MapPoolCount;
        public int PartySize;
        public bool IsPartyLeader;
        public List<ClanLadderRow> Top = new List<ClanLadderRow>();
        public ClanLadderRow MyClanRow;
        public ClanWarPlayerLadderRow MyRow;
        public List<ClanWarSeriesInfo> Live = new List<ClanWarSeriesInfo>();
        public List<ClanWarSeriesInfo> Recent = new List<ClanWarSeriesInfo>();
        public List<PlayerAccountPublicInfo> ClanmatesHere = new List<PlayerAccountPublicInfo>();
        public List<ClanWarSearcher> MyClanSearching = new List<ClanWarSearcher>();
        /// <summary>
        /// -1 is outside any colour index.
        /// </summary>
        public int MyColor = -1;
        public string Rules = "";
        public List<ClanModeStanding> MyClanModes = new List<ClanModeStanding>();
        public ClanModeBonusState ModeBonus = new ClanModeBonusState();
        /// <summary>
        /// The multiplier is read from ClanRuleValues.Current when the instance is created, not
        /// when it is sent.
        /// </summary>
        public int ClanWarMultiplier = ClanLimits.ClanWarMultiplier;
    }

    /// <summary>One searcher in the "who's in the pool" list.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarSearcher
    {
        public PlayerAccountPublicInfo Player = PlayerAccountPublicInfo.Empty;
        public int Size;
        public long SinceMs;
    }

    /// <summary>Clanmates + rival-clan members for the manual-invite picker.</summary>
    public class ClanWarInvitees
    {
        public List<ClanWarInvitee> Clanmates = new List<ClanWarInvitee>();
        public List<ClanWarInvitee> Opponents = new List<ClanWarInvitee>();
    }

    /// <summary>One invitable player row.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarInvitee
    {
        public PlayerAccountPublicInfo Player = PlayerAccountPublicInfo.Empty;
        public ClanSummary Clan;
        public string State = ""; // e.g. "idle"
        public bool Invitable;
        public long InvitedAtMs;
    }

    /// <summary>One queued-up clan-wars offer.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarOffer
    {
        public int TeamSize;
        public ClanSummary ClanA = new ClanSummary();
        public ClanSummary ClanB = new ClanSummary();
    }

    /// <summary>What one series would move, before confirming.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarRatingPreview
    {
        public int Win;
        public int Draw;
        public int Loss;
        public int ClanWin;
        public int ClanDraw;
        public int ClanLoss;
        public int Placement;
        public int PlacementWars;
        public double Weight = 1;
    }

    /// <summary>An admin's view of one player's wars + strike record.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarPlayerRecord
    {
        public ClanSummary Clan;
        public string Role = "";
        public long JoinedAtMs;
        public bool CreateWaived;
        public int StrikesInWindow;
        public int StrikeWindowDays;
        public int StrikesForBan;
        public List<ClanWarRecordEntry> ActiveBans = new List<ClanWarRecordEntry>();
        public List<ClanWarRecordEntry> Medals = new List<ClanWarRecordEntry>();
        public List<ClanWarRecordEntry> Entries = new List<ClanWarRecordEntry>();
    }
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarRecordEntry
    {
        public long AtMs;
        public long UntilMs;
        public string Kind = "";
        public string Text = "";
        public string ArenaId = "";
        public string ArenaName = "";
        public string SeriesId = "";
        public string ClanId = "";
        public string ActorName = "";
        public string Badge = "";
        public string Source = "";
    }

    /// <summary>One moderation action on a clan.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanAdminAuditRow
    {
        public long Id;
        public string ActorName = "";
        public string Action = "";
        public string Detail = "";
        public long CreatedAtMs;
    }

    /// <summary>One past season's winners — the podium and every medal.</summary>
    public class ClanWarPastSeasonAdmin
    {
        public int SeasonNo;
        public long StartsAtMs;
        public long EndedAtMs;
        public List<ClanWarMedalHolder> Podium = new List<ClanWarMedalHolder>();
        public List<ClanWarMedalHolder> Medals = new List<ClanWarMedalHolder>();
    }

    /// <summary>One season medal holder.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarMedalHolder
    {
        public int Place;
        public string UserUuid = "";
        public string Name = "";
        public string ClanId = "";
        public string ClanTag = "";
        public int Rating;
        public string Badge = "";
        public string Source = "";
    }

    /// <summary>Current season plus past podiums, for the admin Clan Wars tab.</summary>
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "API contract")]
    public class ClanWarSeasonAdminView
    {
        public string ArenaId = "";
        public string ArenaName = "";
        /// <summary>
        /// The view starts as "none" until a season mode is set.
        /// </summary>
        public string SeasonMode = "none";
        public ClanWarSeasonInfo Current = new ClanWarSeasonInfo();
        public long PlannedEndMs;
        public int PreseasonDays;
        public int MinSeriesRanked;
        public int MedalMinSeries;
        public int EnteredClans;
        public int LiveSeries;
        public int Queued;
        public string Rules = ""; // the raw free-text the editor writes back
        public List<ClanWarPastSeasonAdmin> Past = new List<ClanWarPastSeasonAdmin>();
    }
    #endregion

    #region Game settings / limits

    /// <summary>
    /// The tunable clan rule values. Admins edit them; the unset ones fall back to the
    /// defaults here.
    /// </summary>
    [SuppressMessage("Design", "CA1051:Do not declare visible instance fields", Justification = "Mirrors the game's serialized setting IDs.")]
    [SuppressMessage("Design", "CA1056:URI-like properties should not be strings", Justification = "Game settings are opaque string IDs.")]
    public class ClanRuleValues
    {
        public int GamesToCreate = 500;
        public int GamesToJoin = 100;
        public int MaxMembers = 30;
        public int MaxOfficers = 5;
        public int LeaveCooldownDays = 7;
        public int ClanWarMultiplier = 5;
        public int MedalMinGames = 5;
        public int ModeBonusMaxPercent = 50;
        public int ModeBonusWindowDays = 14;
        public int ModeBonusMinGames = 6;

        /// <summary>
        /// This must match the GamesToCreate field initialiser. It is also referenced as a bound
        /// inside Sanitised.
        /// </summary>
        public const int DefaultGamesToCreate = 500;

        public ClanRuleValues Copy()
        {
            // Every field is an int, so the shallow MemberwiseClone already gives an independent
            // copy. A reference-typed field added later would be shared between the copies.
            return (ClanRuleValues)MemberwiseClone();
        }

        /// <summary>
        /// Checked against fixed bounds, so a typed value never stores a nonsense number.
        /// An out-of-range number is replaced by its default rather than silently pinned.
        /// 0 GTC / 0 GTJ stay legal.
        /// </summary>
        public ClanRuleValues Sanitised()
        {
            // A value outside [lo, hi] is swapped for the default, not clamped to the nearest
            // bound. For example, LeaveCooldownDays = 120 against 0..90 becomes 7, not 90. Both
            // bounds are inclusive.
            int In(int v, int lo, int hi, int dflt)
            {
                if (v < lo || v > hi) return dflt;
                return v;
            }
            // A fresh instance supplies the field initialisers as the fallback values, so the
            // defaults live in one place only.
            ClanRuleValues d = new ClanRuleValues();
            // Builds a new instance and leaves this one untouched, so a caller can compare the
            // typed values with the sanitised ones.
            ClanRuleValues o = new ClanRuleValues
            {
                GamesToCreate = In(GamesToCreate, 0, 100000, d.GamesToCreate),
                GamesToJoin = In(GamesToJoin, 0, 100000, d.GamesToJoin),
                MaxMembers = In(MaxMembers, 2, ClanRuleValues.DefaultGamesToCreate, d.MaxMembers),
                MaxOfficers = In(MaxOfficers, 0, 100, d.MaxOfficers),
                LeaveCooldownDays = In(LeaveCooldownDays, 0, 90, d.LeaveCooldownDays),
                ClanWarMultiplier = In(ClanWarMultiplier, 1, 10, d.ClanWarMultiplier),
                MedalMinGames = In(MedalMinGames, 0, 1000, d.MedalMinGames),
                ModeBonusMaxPercent = In(ModeBonusMaxPercent, 0, 200, d.ModeBonusMaxPercent),
                ModeBonusWindowDays = In(ModeBonusWindowDays, 1, 90, d.ModeBonusWindowDays),
                ModeBonusMinGames = In(ModeBonusMinGames, 1, 1000, d.ModeBonusMinGames)
            };
            return o;
        }

        /// <summary>
        /// The runtime copy of the current rule values, read by the static accessors in
        /// <see cref="ClanLimits"/> so the values need not be threaded through every call.
        /// </summary>
        public static volatile ClanRuleValues Current = new ClanRuleValues();
    }

    /// <summary>
    /// The constants here are fixed at build time. The properties forward to the admin-editable
    /// ClanRuleValues.Current.
    /// </summary>
    public static class ClanLimits
    {
        public const int TagReserveDays = 90;
        public const int TagChangeDays = 30;
        public const int RosterLockDays = 14;
        public const int LeaderInactiveDays = 30;
        /// <summary>
        /// Each accessor reads Current on every call. Assigning a new instance to Current takes
        /// effect on the next read, and nothing caches the old value.
        /// </summary>
        public static int GamesToCreate { get { return ClanRuleValues.Current.GamesToCreate; } }
        public static int GamesToJoin { get { return ClanRuleValues.Current.GamesToJoin; } }
        public static int MaxMembers { get { return ClanRuleValues.Current.MaxMembers; } }
        public static int MaxOfficers { get { return ClanRuleValues.Current.MaxOfficers; } }
        public static int LeaveCooldownDays { get { return ClanRuleValues.Current.LeaveCooldownDays; } }
        public static int ClanWarMultiplier { get { return ClanRuleValues.Current.ClanWarMultiplier; } }
        public static int MedalMinGames { get { return ClanRuleValues.Current.MedalMinGames; } }
        public static int ModeBonusMaxPercent { get { return ClanRuleValues.Current.ModeBonusMaxPercent; } }
        public static int ModeBonusWindowDays { get { return ClanRuleValues.Current.ModeBonusWindowDays; } }
        public static int ModeBonusMinGames { get { return ClanRuleValues.Current.ModeBonusMinGames; } }

        // clan-wars rules
        public const int DefaultMinSeriesRanked = 15; // clan ladder placement matches
        public const int ActivityDays = 14;
        public const int DefaultMedalMinSeries = 5;
        public const int DefaultMinUniquePlayers = 4; // distinct eligible players per series
        public const int UniquePlayerMinGames = 5;
        public const int UniquePlayerActivityDays = 60;
        public const int RepeatWindowDays = 7;  // rematch-farming weighting
        public const int MaxTeamSize = 5;
        public const int ProvisionalSeries = 10; // thin-sample flag on clan rows
        public const int ClanK = 32;
        public const int PlacementSeries = 5;
        public const int PlayerK = 40;
        public const int RatingFormula = 2;
        public const int ChatMaxLength = 500;
        public const int ChatRenderedCap = 250;
        public const int MottoMaxLength = 80;
        public const int DescriptionMaxLength = 1000;
        public const int PinnedMaxLength = 300;
        public const int NameMinLength = 3;
        public const int NameMaxLength = 32;
        public const int TagMinLength = 2;
        public const int TagMaxLength = 5;
        public const int DefaultVetoSeconds = 20;
        public const int DefaultSpotSeconds = 20;
        public const int DefaultArmySeconds = 45;
        public const int DefaultGraceSeconds = 120;
        public const int IntermissionSeconds = 12;
        public const int DefaultPauseSeconds = 180;
        public const int PauseVoteSeconds = 30;
        public const int StrikeWindowDays = 7;
        public const int StrikesForBan = 3;
        public const int StrikeBanHours = 24;
        public const int DeclineTimeoutSeconds = 30;

        /// <summary>Weight for a repeat opponent, by earlier meetings inside the window.</summary>
        public static double RepeatWeight(int previousInWindow)
        {
            // Earlier meetings inside the window map to a weight: 0–2 gives 1.0, 3–4 gives 0.75,
            // and 5 or more gives 0.5. A negative count also gives 1.0.
            if (previousInWindow >= 5) return 0.5;
            if (previousInWindow >= 3) return 0.75;
            return 1.0;
        }
    }
    #endregion

    #region Mode bonus sizing

    /// <summary>
    /// The same-mode-spam damper: maps each mode's game count, relative to the clan's most
    /// played mode, to a percent extra — none for the dominant modes, the full bonus for
    /// the rarely played ones.
    /// </summary>
    public static class ClanModeBonus
    {
        /// <summary>
        /// The result is a whole percent from 0 to ModeBonusMaxPercent, and it is 0 whenever the
        /// inputs are degenerate.
        /// </summary>
        public static int PercentFor(int games, int topGames, ClanRuleValues rules)
        {
            // A null rules object or a zero or negative max means no bonus for any mode.
            if (rules == null || rules.ModeBonusMaxPercent <= 0) return 0;
            // No bonus is given until the clan's top mode has at least ModeBonusMinGames games.
            // This also keeps topGames from being zero in the division below.
            if (topGames <= 0 || topGames < rules.ModeBonusMinGames) return 0;
            // Negative counts are treated as 0, so such a mode lands in the rarest band and gets
            // the full bonus.
            double r = (double)Math.Max(0, games) / topGames;
            // The bands are inclusive at their lower edge. With a max of 50 and a top mode of 20
            // games: 15 or more games gives 0, 10–14 gives round(15) = 15, 5–9 gives round(30) =
            // 30, and 0–4 gives 50.
            if (r >= 0.75) return 0;
            // Math.Round uses the default midpoint rule, rounding halves to the even neighbour, so
            // a half-way product can round down.
            if (r >= 0.50) return (int)Math.Round(rules.ModeBonusMaxPercent * 0.3);
            if (r >= 0.25) return (int)Math.Round(rules.ModeBonusMaxPercent * 0.6);
            return rules.ModeBonusMaxPercent;
        }

        public static Dictionary<string, int> PercentsFor(IDictionary<string, int> games, ClanRuleValues rules)
        {
            // With an empty map, top stays 0 and the result is an empty dictionary. The map itself
            // must not be null.
            int top = games.Count == 0 ? 0 : System.Linq.Enumerable.Max(games.Values);
            // Keys come straight from the source dictionary, so they are already unique and
            // ToDictionary cannot hit a duplicate.
            return System.Linq.Enumerable.ToDictionary(games, kv => kv.Key, kv => PercentFor(kv.Value, top, rules));
        }

        // A multiplier ("x1.5"); percents would sound like a cut off the result when this is
        // extra weight on the same result.
        public static string Label(int percent)
        {
            // Invariant culture keeps the decimal point a dot in every locale. For example, 50
            // gives "x1.5", 0 gives "x1" and 33 gives "x1.33". More than two decimals is rounded
            // away.
            return "x" + (1.0 + percent / 100.0).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
    #endregion

    #region Roles

    /// <summary>Roles ranked by their place in this order.</summary>
    public static class ClanRoles
    {
        public const string Leader = "leader";
        public const string Officer = "officer";
        public const string Member = "member";

        /// <summary>
        /// The comparison is exact and case-sensitive. Null or any unknown string ranks 0, below a
        /// plain member.
        /// </summary>
        public static int Rank(string role)
        {
            switch (role)
            {
                case Leader: return 3;
                case Officer: return 2;
                case Member: return 1;
                default: return 0;
            }
        }

        /// <summary>
        /// Only the three exact lowercase strings are accepted; null is rejected.
        /// </summary>
        public static bool IsValid(string role)
        {
            return role == Leader || role == Officer || role == Member;
        }
    }

    /// <summary>
    /// How a clan takes members — the leader's switch: open, by request, or by invite only.
    /// </summary>
    public static class ClanJoinModes
    {
        public const string Open = "open";
        public const string Request = "request";
        public const string Invite = "invite";

        /// <summary>
        /// The comparison is exact and case-sensitive; null is not a valid mode.
        /// </summary>
        public static bool IsValid(string mode)
        {
            return mode == Open || mode == Request || mode == Invite;
        }
    }
    #endregion

    #region Validation

    /// <summary>
    /// Replay-section filter ids shared by the replay listing and the UI chips.
    /// </summary>
    public static class ClanReplayFilters
    {
        /// <summary>
        /// An empty string means no filter and counts as valid, but null does not equal it and
        /// fails IsValid.
        /// </summary>
        public const string Any = "";
        public const string ClanGame = "clan";
        public const string ClanVsClan = "vs";
        public const string ClanWar = "cw";

        /// <summary>
        /// Clan replay filter ids are validated by exact string match.
        /// </summary>
        public static bool IsValid(string f)
        {
            return f == Any || f == ClanGame || f == ClanVsClan || f == ClanWar;
        }
    }

    /// <summary>
    /// Error keys are returned as strings, with "" meaning the value passed.
    /// </summary>
    public static class ClanText
    {
        /// <summary>
        /// The short form of a comma-joined list — eg "alice, bob +3". The full list stays on
        /// the data for tooltips.
        /// </summary>
        public static string ShortList(string commaSeparated, int max = 2)
        {
            // Null becomes an empty string. Entries are trimmed, and blank or whitespace-only
            // pieces are dropped before counting.
            string[] all = (commaSeparated ?? "").Split(
                new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            // For example, "a, b, c, d, e" with max 2 gives "a, b +3", and "a,,b" gives "a, b".
            if (all.Length <= max) return string.Join(", ", all);
            return string.Join(", ", all, 0, max) + " +" + (all.Length - max);
        }

        public static string NormaliseTag(string tag)
        {
            // Null becomes "". Trimming and upper-casing happen before any check, so " abc " is
            // validated and stored as "ABC".
            return (tag ?? "").Trim().ToUpperInvariant();
        }

        /// <summary>Returns an error key or "" when the tag is acceptable.</summary>
        public static string ValidateTag(string tag)
        {
            string t = NormaliseTag(tag);
            // The length check comes before the pattern so that a wrong length reports its own
            // error key, even though the pattern would also reject it.
            if (t.Length < ClanLimits.TagMinLength || t.Length > ClanLimits.TagMaxLength)
            {
                return "clans.errTagLength";
            }
            // After upper-casing, the tag may contain only ASCII letters and digits.
            if (!TagPattern.IsMatch(t))
            {
                return "clans.errTagChars";
            }
            // A reserved word is matched against the whole tag, not as a substring.
            if (Reserved.Contains(t))
            {
                return "clans.errTagReserved";
            }
            return "";
        }

        public static string ValidateName(string name)
        {
            // The length is measured after trimming, so leading and trailing spaces do not count
            // toward the 3–32 range.
            string n = (name ?? "").Trim();
            if (n.Length < ClanLimits.NameMinLength || n.Length > ClanLimits.NameMaxLength)
            {
                return "clans.errNameLength";
            }
            foreach (char c in n)
            {
                // Control characters are rejected anywhere in the name, including tabs and
                // newlines.
                if (char.IsControl(c)) return "clans.errNameChars";
            }
            // Reserved words match on word boundaries, not substrings, so a clan named "Administrators" is fine while "the admin team" is not.
            string upper = n.ToUpperInvariant();
            foreach (string word in Reserved)
            {
                // Only ASCII letters and digits count as word characters. Punctuation, spaces and
                // accented letters all act as boundaries, so "MOD-SQUAD" is rejected.
                if (System.Text.RegularExpressions.Regex.IsMatch(upper, "(^|[^A-Z0-9])" + System.Text.RegularExpressions.Regex.Escape(word) + "([^A-Z0-9]|$)"))
                {
                    return "clans.errNameReserved";
                }
            }
            return "";
        }

        public static string Clean(string text, int maxLength)
        {
            // CRLF becomes LF before measuring, so a Windows line break counts as one character.
            // Trimming also happens before the cut.
            string t = (text ?? "").Replace("\r\n", "\n").Trim();
            if (t.Length > maxLength)
            {
                // The cut is in UTF-16 units, not visible characters.
                t = t.Substring(0, maxLength);
            }
            return t;
        }

        public static bool IsHexColor(string c)
        {
            // The value must be exactly '#' followed by six hex digits. Three-digit or alpha forms
            // are refused.
            return !string.IsNullOrEmpty(c) && System.Text.RegularExpressions.Regex.IsMatch(c, "^#[0-9A-Fa-f]{6}$");
        }

        /// <summary>
        /// This mirrors TagMinLength and TagMaxLength. Changing those constants also needs this
        /// pattern updated.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex TagPattern =
            new System.Text.RegularExpressions.Regex("^[A-Z0-9]{2,5}$", System.Text.RegularExpressions.RegexOptions.Compiled);

        private static readonly string[] Reserved = new string[]
        {
            "ADMIN", "ADMINS", "MOD", "MODS", "STAFF", "BFME", "ARENA", "OWNER", "SYSTEM", "GM", "DEV",
            "NAZI", "NIGGA", "NIGGER", "FAG", "FAGS", "KKK", "SS", "HITLER", "RAPE", "CUNT"
        };
    }
    #endregion

    #region Emblem and colors
    /// <summary>
    /// Clan emblems are chosen from this fixed set rather than uploaded images, so no user file is ever
    /// downloaded or served and no image moderation is needed.
    /// </summary>
    public static class ClanEmblems
    {
        public const string Default = "swords";

        /// <summary>A key missing from this set falls back to the default emblem.</summary>
        public static string NormaliseEmblem(string key)
        {
            // The lookup is case-sensitive. Null or an unknown key returns Default, and a known
            // key is returned as given.
            return Keys.Contains(key ?? "") ? key : Default;
        }

        public static readonly List<string> Keys = new List<string>
        {
            "sword", "swords", "axe", "bow", "scimitar", "helm", "crown", "banner",
            "standard", "tower", "keep", "spire", "gate", "tree", "leaf", "eye",
            "horse", "flame", "star", "moon", "sunrise", "mountains", "ring", "anvil",
            "shields2", "hand", "compass"
        };

        /// <summary>
        /// Each entry is a #RRGGBB string, so every entry passes IsHexColor.
        /// </summary>
        public static readonly List<string> Colors = new List<string>
        {
            "#7A1F1F", "#D4A574", "#1F3A7A", "#2F6B3A", "#5B2A86", "#1E1E24",
            "#B8862B", "#8C3A1C", "#2A6F7A", "#6E6E78", "#E8E2D0", "#C0392B",
            "#3E7CB1", "#5FA35A", "#9B6FCF", "#F2C14E"
        };
    }
    #endregion

    #region Supporters
    /// <summary>The clan supporter tier — supporters buy clan-days; these are its bounds and limits.</summary>
    public static class ClanSupportRules
    {
        public const int MinGiftDays = 5;
        /// <summary>
        /// 3650 days is about ten years.
        /// </summary>
        public const int MaxGiftDays = 3650;

        /// <summary>The tag-colour presets. Any #RRGGBB is accepted all the same.</summary>
        public static readonly List<string> TagColors = new List<string>
        {
            "#D4A574", "#F2C14E", "#E8E2D0", "#FF8C6B", "#E05A5A", "#FF6FAE", "#C792EA", "#9B6FCF",
            "#7FB2FF", "#3E9BE0", "#5FD3C8", "#6FD49D", "#A6D96A", "#C8C8C8"
        };

        /// <summary>Days left, rounded up.</summary>
        public static int DaysLeft(long untilMs, long nowMs)
        {
            // Partial days round up, so 1.2 days left shows as 2. An expiry at or before now gives
            // 0, never a negative number.
            return untilMs > nowMs ? (int)Math.Ceiling((untilMs - nowMs) / (double)DayMs) : 0;
        }

        // emblem art
        public const int EmblemSize = 128;
        /// <summary>
        /// 96 × 1024.
        /// </summary>
        public const int EmblemMaxBytes = 98304; // 96 KB
        /// <summary>
        /// 512 × 1024.
        /// </summary>
        public const int EmblemGifMaxBytes = 524288; // 512 KB: an animated GIF carries all its frames
        public const int EmblemGifMaxFrames = 150; // decode bomb guard
        public const int BannerWidth = 1200;
        public const int BannerHeight = 300;
        /// <summary>
        /// 600 × 1024.
        /// </summary>
        public const int BannerMaxBytes = 614400; // 600 KB
        public const int MobileBannerWidth = 1000;
        public const int MobileBannerHeight = 500;
        public const string MobileBannerKind = "banner_mobile";
        public const int MotdMaxLength = 200;
        public const int EmoteSlots = 5;
        public const int AnnouncementsPerWeek = 2;
        public const int AnnouncementMaxLength = 300;
        public const int PinSlots = 3; // extra pins beside the MOTD
        public const int TagChangeDays = 7;
        public const int WarnWeekDays = 7;
        public const int WarnDayDays = 1;
        /// <summary>
        /// Milliseconds in one day, used by DaysLeft and the other unix-millisecond fields.
        /// </summary>
        public const long DayMs = 86400000L;
    }

    /// <summary>The paid styles on the tag: colour, bold, italic, glow.</summary>
    public sealed class ClanTagStyle
    {
        public static readonly ClanTagStyle None = new ClanTagStyle();

        public bool Supporter;
        public string Color = "";
        public bool Bold;
        public bool Italic;
        public bool Glow;

        // The wire value: "S", then an optional #RRGGBB, then any of b, i, g.
        public string Encode()
        {
            // A non-supporter always encodes to "". An invalid colour is dropped silently, while
            // the flags are still written.
            if (!Supporter) return "";
            // For example, a supporter with colour "#d4a574", bold and glow encodes to
            // "S#D4A574bg".
            return "S" + (IsHex(Color) ? Color.ToUpperInvariant() : "")
                + (Bold ? "b" : "") + (Italic ? "i" : "") + (Glow ? "g" : "");
        }

        public static ClanTagStyle Parse(string s)
        {
            // Anything not starting with 'S' parses to the shared None instance. The same object
            // is returned to every such caller.
            if (string.IsNullOrEmpty(s) || s[0] != 'S') return None;
            var o = new ClanTagStyle { Supporter = true };
            int i = 1;
            // The colour is taken only when a full valid #RRGGBB follows the 'S'. Otherwise the
            // flag scan starts at index 1 and a malformed colour is ignored.
            if (s.Length >= 8 && s[1] == '#' && IsHex(s.Substring(1, 7)))
            {
                o.Color = s.Substring(1, 7);
                i = 8;
            }
            // Unknown characters are skipped and repeated flags are harmless, so Parse accepts
            // more than Encode produces.
            for (; i < s.Length; i++)
            {
                if (s[i] == 'b') o.Bold = true;
                else if (s[i] == 'i') o.Italic = true;
                else if (s[i] == 'g') o.Glow = true;
            }
            return o;
        }

        public static bool IsHex(string c)
        {
            if (string.IsNullOrEmpty(c) || c.Length != 7 || c[0] != '#') return false;
            // Uri.IsHexDigit accepts both upper- and lower-case digits, so Parse keeps the case it
            // was given.
            for (int i = 1; i < 7; i++) if (!Uri.IsHexDigit(c[i])) return false;
            return true;
        }

        /// <summary>WCAG 4.5:1 contrast against the tag pill (#16181C), using relative
        /// luminance, the standard formula.</summary>
        public static bool IsReadable(string hex)
        {
            if (!IsHex(hex)) return false;
            double l = Luminance(hex), l2 = Luminance("#16181C");
            // The contrast ratio is (lighter + 0.05) / (darker + 0.05). The Max/Min ordering also
            // makes colours darker than the pill work, although a near-black colour will fail the
            // 4.5 bar.
            return (Math.Max(l, l2) + 0.05) / (Math.Min(l, l2) + 0.05) >= 4.5;
        }

        private static double Luminance(string hex)
        {
            double Channel(int i)
            {
                // The offset i is 1, 3 or 5, which points at the RR, GG or BB pair after the '#'.
                // This is valid only because IsReadable has already checked the string with IsHex.
                double v = int.Parse(hex.Substring(i, 2), System.Globalization.NumberStyles.HexNumber) / 255.0;
                // This converts an sRGB channel to linear light before weighting: a linear segment
                // below 0.03928 and a power curve above it.
                return v <= 0.03928 ? v / 12.92 : Math.Pow((v + 0.055) / 1.055, 2.4);
            }

            // The red, green and blue weights sum to 1, so the result runs from 0 for black to 1
            // for white.
            return 0.2126 * Channel(1) + 0.7152 * Channel(3) + 0.0722 * Channel(5);
        }
    }

    /// <summary>What supporter-only panels render from.</summary>
    public class ClanSupportInfo
    {
        public bool Active;
        public long UntilMs;
        public int DaysLeft;
        public int TotalDays;
        public int Contributors;
        public string TagColor = "";
        public string AccentColor = "";
        public bool TagBold;
        public bool TagItalic;
        public bool TagGlow;
        public string Motd = "";
        public long MotdAtMs;
        public string MotdByName = "";
        public int MyDaysLeft; // the caller's own contribution on this clan
        public List<ClanPinInfo> ExtraPins = new List<ClanPinInfo>();
        public string EmblemPath = "";
        public string BannerPath = "";
        public string MobileBannerPath = "";
        public List<ClanContributorInfo> Board = new List<ClanContributorInfo>();
        public bool HasDiscordWebhook; // the secret itself is never returned — only whether one is configured
        public string DiscordWebhookHint = "";
        public string DiscordEvents = ""; // comma-separated event ids
        public int AnnouncementsLeft;
        public long NextAnnouncementAtMs;
        public List<ClanSupportEntryInfo> Recent = new List<ClanSupportEntryInfo>();
        public List<ClanEmoteInfo> Emotes = new List<ClanEmoteInfo>();
        public List<ClanMediaInfo> Media = new List<ClanMediaInfo>();
        public List<ClanDuoInfo> Duos = new List<ClanDuoInfo>();
    }

    public class ClanPinInfo
    {
        public string Text = "";
        public string ByName = "";
        public long AtMs;
    }

    public class ClanContributorInfo
    {
        public string Uuid = "";
        public string Name = "";
        public int Days;
        public bool HasAvatar;
        public string Role = "";
        public int Rank;
        public long LastAtMs; // most recent gift, unix ms
    }

    /// <summary>A clan emote with its moderation state.</summary>
    public class ClanEmoteInfo
    {
        public string Id = "";
        public string Shortcode = "";
        public string R2Path = "";
        public string Status = ""; // pending | approved | declined
        public string ModerationNote = "";
        public string UploaderName = "";
    }

    /// <summary>One supporter-only media file with its moderation state.</summary>
    public class ClanMediaInfo
    {
        public string Id = "";
        public string Kind = "";
        public string R2Path = "";
        public string Status = ""; // pending | approved | declined
        public string ModerationNote = "";
        public long UploadedAtMs;
    }

    /// <summary>One row of the two-player miniboard: two players of the clan and their record
    /// together.</summary>
    public class ClanDuoInfo
    {
        public PlayerAccountPublicInfo A = PlayerAccountPublicInfo.Empty;
        public PlayerAccountPublicInfo B = PlayerAccountPublicInfo.Empty;
        public int Played;
        public int Won;
        public int Drawn;
        public int Lost;
    }

    /// <summary>One uploaded file in the media-review queue, with the clan it belongs to.</summary>
    public class ClanMediaReview
    {
        public string Id = "";
        public string ClanId = "";
        public string ClanTag = "";
        public string ClanName = "";
        public string Kind = "";
        public string R2Path = "";
        public long UploadedAtMs;
        public string UploaderName = "";
        public int FileSizeBytes;
    }

    public class ClanSupportEntryInfo
    {
        public string Name = "";
        public string Uuid = "";
        public int Days;
        public string Kind = "";
        public long AtMs;
    }
    #endregion
}
