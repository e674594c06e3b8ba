/*
 * Defines the response shapes for the statistics views: general, armies, maps, personal, team
 * search, comparison, filter options and clan wars, plus the clan-war row types. Every member is a
 * public field and none of the classes has logic. Most collections and arrays start empty or
 * zeroed, so readers can iterate them without null checks. The fields without initialisers, noted
 * below, start at their type's default.
 */
namespace QuabeVio.Shared.Data.Statistics;

using System.Collections.Generic;

public class StatsGeneralResponse
{
    public int TotalGames;
    public int TotalDistinctPlayers;
    public int AvgDurationSeconds;
    public int MedianDurationSeconds;
    public int P95DurationSeconds;
    public List<StatsActivityPoint> ActivityDaily = new();
    /// <summary>
    /// Holds 24 × 7 = 168 counters, all zero at start. Nothing here fixes which index maps to which
    /// hour and weekday, so the producer and the reader must agree on that.
    /// </summary>
    public int[] HoursOfDayHeatmap = new int[24 * 7];
    public List<StatsHistogramBucket> DurationDistribution = new();
    public List<StatsHistogramBucket> EloDistribution = new();
    public List<StatsHistogramBucket> EloDeltaDistribution = new();
    public List<StatsTopPlayer> TopPlayers = new();
    public List<StatsTrendPoint> FactionPopularityOverTime = new();
    public Dictionary<string, int> AvgDurationByGamemode = new();
}

public class StatsArmiesResponse
{
    public double MirrorMatchRate;
    public List<StatsFactionPickrate> Factions = new();
    public List<StatsMatchupCell> Matchup = new();
    /// <summary>
    /// The bracket and game-length maps key each faction list by a string label, while
    /// MostImprovedDelta below is keyed by int.
    /// </summary>
    public Dictionary<string, List<StatsFactionPickrate>> WinrateByEloBracket = new();
    public List<StatsMapWinratesPerFaction> WinrateByMap = new();
    public Dictionary<string, List<StatsFactionPickrate>> WinrateByGameLength = new();
    public Dictionary<int, double> MostImprovedDelta = new();
    public List<StatsTrendPoint> FactionTrendOverTime = new();
}

public class StatsMapsResponse
{
    public List<StatsMapRow> MostPlayed = new();
    public List<StatsMapWinratesPerFaction> WinrateByFaction = new();
    public Dictionary<string, Dictionary<string, int>> PlayRateByGamemode = new();
    public List<StatsTrendingMap> RecentlyTrending = new();
}

public class StatsPersonalResponse
{
    /// <summary>
    /// Headline and Overall have no initialiser, unlike the collections below, so they keep their
    /// type's default until set.
    /// </summary>
    public StatsHeadline Headline;
    public StatsRecord Overall;
    public Dictionary<string, StatsRecord> ByGamemode = new();
    public List<StatsFactionPickrate> ByFaction = new();
    public List<StatsMapRow> ByMap = new();
    public Dictionary<int, StatsRecord> VsOpponentFaction = new();
    public List<StatsRecentGame> RecentGames = new();
    /// <summary>
    /// Unlike RecentGames just above, RecentMatches has no initialiser and is null until assigned.
    /// </summary>
    public List<StatsRecentGame> RecentMatches;
    public List<StatsEloPoint> EloHistory = new();
    /// <summary>
    /// The win and loss arrays both have 24 slots, so the same index in each refers to the same
    /// slot.
    /// </summary>
    public int[] TimeOfDayWins = new int[24];
    public int[] TimeOfDayLosses = new int[24];
    public int[] ActivityHeatmap = new int[24 * 7];
    public int AvgWinDurationSeconds;
    public int AvgLossDurationSeconds;
    public List<StatsTopOpponent> TopOpponents = new();
    public List<StatsTeamRecord> TopTeams = new();
    public List<StatsTeamRecord> TopVersusTeams = new();
    public List<StatsAllyRecord> TopAllies = new();
    /// <summary>
    /// These totals are stored apart from the lists above, so a list can hold fewer entries than
    /// its total; for example, TopOpponents could have 10 rows while TopOpponentsTotal is 42.
    /// </summary>
    public int TopOpponentsTotal;
    public int TopTeamsTotal;
    public int TopVersusTeamsTotal;
    public int TopAlliesTotal;
    public List<StatsMilestone> Milestones = new();
    public bool RelationalLocked;
    /// <summary>
    /// This is the only field declared nullable, and it defaults to null.
    /// </summary>
    public StatsAllyRecord? LockedBestAlly;
    public Dictionary<string, double> ArenaAverages = new();
}

public class StatsTeamSearchResponse
{
    public bool Locked;
    /// <summary>
    /// With and Against have no initialiser, so they hold their type's default until filled.
    /// </summary>
    public StatsRecord With;
    public StatsRecord Against;
    public bool Truncated;
    public List<StatsSearchSubject> Subjects = new();
    public List<string> Unmatched = new();
    public List<StatsTeamRecord> WithLineups = new();
    public List<StatsTeamRecord> AgainstLineups = new();
}

public class StatsCompareResponse
{
    public bool Locked;
    /// <summary>
    /// Self and Other nest full personal responses and are null until assigned, since that class is
    /// a reference type and these fields have no initialiser.
    /// </summary>
    public StatsPersonalResponse Self;
    public StatsPersonalResponse Other;
    public int HeadToHeadGames;
    public int HeadToHeadSelfWins;
    public List<StatsRecentGame> HeadToHeadRecent = new();
    public Dictionary<int, double> SelfFactionPickrate = new();
    public Dictionary<int, double> OtherFactionPickrate = new();
    public Dictionary<int, double> SelfFactionWinrate = new();
    public Dictionary<int, double> OtherFactionWinrate = new();
    public List<StatsTopOpponent> CommonOpponentsForSelf = new();
    public List<StatsTopOpponent> CommonOpponentsForOther = new();
    /// <summary>
    /// This is another 168-slot (24 × 7) grid, zeroed at start.
    /// </summary>
    public int[] ActivityOverlap = new int[24 * 7];
}

public class StatsOptionsResponse
{
    public List<StatsArenaOption> Arenas = new();
    public List<StatsPatchOption> Patches = new();
    public List<StatsSeasonOption> Seasons = new();
}

// ---- Clan Wars ------------------------------------------------------------
public class StatsClanWarsResponse
{
    public bool Enabled;
    /// <summary>
    /// Every string field in the clan-war classes starts as an empty string, so none is null unless
    /// a null is assigned.
    /// </summary>
    public string ArenaId = "";
    public string ArenaName = "";
    public List<string> OtherArenas = new();
    public int SeasonNo;
    /// <summary>
    /// The season times are long millisecond values, and an unset one stays 0.
    /// </summary>
    public long SeasonStartsAtMs;
    public long SeasonEndsAtMs;
    public long SeasonEndedAtMs;
    public int Wars;
    public int Games;
    public int Draws;
    public int Forfeits;
    public int ClansEntered;
    public int Players;
    public int MinSeriesRanked;
    public int PlayerMinSeriesRanked;
    public List<StatsClanWarsSizeRow> BySize = new();
    public List<StatsClanWarsClanRow> TopClans = new();
    public List<StatsClanWarsPlayerRow> TopPlayers = new();
    public List<StatsClanWarsClanRow> MostActive = new();
    public List<StatsClanWarsFactionRow> Factions = new();
    public List<StatsClanWarsMapRow> Maps = new();
    public List<StatsClanWarsWarRow> Recent = new();
}

public class StatsClanWarsSizeRow
{
    public int TeamSize;
    public int Wars;
}

public class StatsClanWarsClanRow
{
    public string Tag = "";
    public string Name = "";
    public int Rating;
    public int Wars;
    public int Wins;
    public int Draws;
    public int Losses;
    public bool Ranked;
}

public class StatsClanWarsPlayerRow
{
    public string Name = "";
    public string ClanTag = "";
    public int Rating;
    public int Wars;
    public int Wins;
    public int Draws;
    public int Losses;
    public bool Ranked;
}

public class StatsClanWarsFactionRow
{
    /// <summary>
    /// The faction is carried both as an index and as a display name.
    /// </summary>
    public int FactionIndex;
    public string FactionName = "";
    public int Picks;
    public int Wins;
}

public class StatsClanWarsMapRow
{
    public string MapId = "";
    public string MapName = "";
    public int Games;
    public int HostedGames;
    public int HostWins;
}

/// <summary>
/// One war and the two teams with their clan tags.
/// </summary>
public class StatsClanWarsWarRow
{
    public string TagA = "";
    public string TagB = "";
    public int ScoreA;
    public int ScoreB;
    public int TeamSize;
    public long EndedAtMs;
    public bool Forfeit;
    /// <summary>
    /// Each team's players are a single string rather than a list, so any separator between names
    /// is up to the producer.
    /// </summary>
    public string PlayersA = "";
    public string PlayersB = "";
}
