/*
 * Data shapes for the statistics panels: one match's effect on XP and levels, a player's row in a
 * replay, and the rows, points and cells the panels draw. These run from Elo history and faction
 * matchups to co-op mission, duo and partner tables. They hold data only. Two static classes hold
 * fixed values: the match kinds clanwar and tournament, and a teaser row count of 2.
 */
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Statistics
{
    // What one finished match did to a player's XP and levels.
    public struct MatchXpResult
    {
        public bool Ready;
        public string ReplayId;
        public bool Counted;
        public bool TooShort;
        public bool Bonus;
        public bool Won;
        public int Xp;
        public bool Custom;
        public bool Capped;
        public int EventPct;
        public string EventName;
        public string Game;
        public string FactionName;
        public string FactionIconSource;
        public long XpBefore;
        public long XpAfter;
        public int LevelBefore;
        public int LevelAfter;
        /// <summary>
        /// LevelXp and NextLevelXp are the XP totals that reach the current level and the next one,
        /// captured before and after the match. With LevelXp 1000 and NextLevelXp 1500, an Xp of
        /// 1200 fills 200 of 500, which is 40% of the bar.
        /// </summary>
        public long LevelXpBefore;
        public long NextLevelXpBefore;
        public long LevelXpAfter;
        public long NextLevelXpAfter;
        public long FactionXpBefore;
        public long FactionXpAfter;
        public int FactionLevelBefore;
        public int FactionLevelAfter;
        /// <summary>
        /// For the faction, only the after values of the level bounds are carried, while the
        /// player's own level bounds are kept both before and after.
        /// </summary>
        public long FactionLevelXpAfter;
        public long FactionNextLevelXpAfter;
    }

    // One player in one replay.
    public struct ReplayParticipant
    {
        public string ReplayId;
        public string PlayerUuid;
        public int FactionIndex;
        public int Team;
        public bool IsWinner;
        public string ArenaId;
        public string GamemodeName;
        public string PatchId;
        public string MapId;
        public long DateMs;
        public int DurationSeconds;
        public int EloDelta;
        public bool IsValid;
        public int OldRank;
        public int NewRank;
        public string FactionName;
        public string FactionIconSource;
        public string MapName;
    }

    public struct StatsActivityPoint
    {
        public long DateMs;
        public int Games;
        public int DistinctPlayers;
    }

    public struct StatsAllyRecord
    {
        public string Uuid;
        public string DisplayName;
        public int Games;
        public int Wins;
        public int Losses;
        public double Rating;
    }

    public struct StatsArenaOption
    {
        public string ArenaId;
        public string Name;
        public string Game;
    }

    public struct StatsCoopCampaignProgress
    {
        public string CampaignId;
        public string CampaignName;
        public int MissionsCleared;
        public int MissionsTotal;
        public int UnlockedMapIndex;
    }

    public struct StatsCoopDuoRow
    {
        public string PlayerAUuid;
        public string PlayerAName;
        public string PlayerBUuid;
        public string PlayerBName;
        public int Sessions;
        public int Completions;
        public double CompletionRate;
        public int MissionsCleared;
        public long TotalTimeSeconds;
    }

    public struct StatsCoopFunnelStep
    {
        public int OrderIndex;
        public string MissionName;
        public int PlayersReached;
        public int PlayersCleared;
    }

    public struct StatsCoopMissionRow
    {
        public string CampaignId;
        public string CampaignName;
        public string MapId;
        public string MissionName;
        public int OrderIndex;
        public int Sessions;
        public int Completions;
        public double CompletionRate;
        public int MedianClearSeconds;
        public int FastestClearSeconds;
        public string FastestDuoNames;
        public long FastestAchievedAtMs;
    }

    public struct StatsCoopPartnerRow
    {
        public string Uuid;
        public string DisplayName;
        public int Sessions;
        public int Completions;
        public double CompletionRate;
        public long TotalTimeSeconds;
    }

    public struct StatsCoopPersonalMissionRow
    {
        public string CampaignId;
        public string CampaignName;
        public string MapId;
        public string MissionName;
        public int OrderIndex;
        public bool Completed;
        public int BestTimeSeconds;
        /// <summary>
        /// This sits beside BestTimeSeconds so a player's time can be set against the median: 540
        /// against 600 is a minute faster.
        /// </summary>
        public int CommunityMedianSeconds;
        /// <summary>
        /// Rank reads together with RankedOutOf, for example 3 of 40.
        /// </summary>
        public int Rank;
        public int RankedOutOf;
    }

    public struct StatsEloPoint
    {
        public long DateMs;
        public int Score;
    }

    public struct StatsFactionPickrate
    {
        public int FactionIndex;
        public string FactionName;
        public int Games;
        public int Wins;
        public double Winrate;
        public double Pickrate;
    }

    public struct StatsFactionRecord
    {
        public int Games;
        public int Wins;
    }

    public struct StatsHeadline
    {
        public int Rank;
        public int Score;
        public int CurrentStreak;
        public int TotalGames;
        public int Wins;
        public int Losses;
        public int WeeklyEloDelta;
        public int PeakScore;
    }

    public struct StatsHistogramBucket
    {
        public string Label;
        public int Count;
    }

    public struct StatsMapRow
    {
        public string MapId;
        public string MapName;
        public int Games;
        public int AvgDurationSeconds;
    }

    public struct StatsMapWinratesPerFaction
    {
        public string MapId;
        public string MapName;
        /// <summary>
        /// Keyed by an int for each faction, each value holds that faction's games and wins on this
        /// map. Win rate follows as Wins over Games: 12 of 20 is 60%.
        /// </summary>
        public Dictionary<int, StatsFactionRecord> ByFaction;
    }

    public static class StatsMatchKind
    {
        public const string ClanWar = "clanwar";
        public const string Tournament = "tournament";
    }

    public struct StatsMatchupCell
    {
        public int FactionA;
        public int FactionB;
        public int Games;
        /// <summary>
        /// Only A's wins are stored. With 10 games and 6 won by A, at most 4 went to B.
        /// </summary>
        public int WinsForA;
    }

    public struct StatsMilestone
    {
        public string Label;
        public int Current;
        public int Target;
        public bool Achieved;
    }

    public struct StatsPatchOption
    {
        public string PatchId;
        public string Name;
        public string Game;
        public long LatestUseMs;
        public long FirstUseMs;
    }

    public struct StatsRecentGame
    {
        public string ReplayId;
        public long DateMs;
        public bool IsWin;
        public int FactionIndex;
        public string FactionName;
        public string MapId;
        public string MapName;
        public string GamemodeName;
        public int EloDelta;
        public int DurationSeconds;
        /// <summary>
        /// OpponentUuids lists ids only, while Players carries each participant with name, team,
        /// faction and result.
        /// </summary>
        public List<string> OpponentUuids;
        public string MapPreviewSource;
        public List<StatsRecentGamePlayer> Players;
        public string Kind;
    }

    public struct StatsRecentGamePlayer
    {
        public string Uuid;
        public string DisplayName;
        public int Team;
        public string FactionName;
        public string FactionIconSource;
        public bool IsWinner;
    }

    public static class StatsRelationalTeaser
    {
        public const int VisibleRows = 2;
    }
}
