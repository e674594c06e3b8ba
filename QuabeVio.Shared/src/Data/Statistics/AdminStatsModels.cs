using System;
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Statistics;

/// <summary>Action Center summary: the lightweight counts the action badges and the
/// quick-action strip read, one row per work type.</summary>
public class AdminActionSummary
{
    public List<AdminActionItem> Items { get; set; } = new();
    public bool FilterFromScope { get; set; }
    public bool ScopedAdmin { get; set; }
    public string FilterGame { get; set; } = "";
    public string FilterArenaId { get; set; } = "";
    public long GeneratedAtMs { get; set; }
    /// <summary>Open work across the permitted items.</summary>
    public int TotalOpen
    {
        get
        {
            int t = 0;
            // Items not permitted, and zero or negative counts, add nothing to the total.
            foreach (var i in Items) if (i.Permitted && i.Count > 0) t += i.Count;
            return t;
        }
    }
}

/// <summary>One work type for the Action Center rows.</summary>
public class AdminActionItem
{
    public string Key { get; set; } = "";
    public string Label { get; set; } = "";
    public int Count { get; set; }
    public bool Permitted { get; set; }
    public bool Filterable { get; set; }
    public int Urgency { get; set; }
    public long OldestAgeMs { get; set; }
    public string Hint { get; set; } = "";
    public string WebHref { get; set; } = "";
    public string McNavKey { get; set; } = "";
}

/// <summary>Action Center filter sources: the arenas visible to the caller, each with
/// the game it's filed under, plus the game list.</summary>
public class AdminFilterOptions
{
    public List<AdminFilterArena> Arenas { get; set; } = new();
    public List<string> Games { get; set; } = new();
    public bool ScopedAdmin { get; set; }
    // The caller's last selection, carried back.
    public string SelectedGame { get; set; } = "";
    public string SelectedArenaId { get; set; } = "";
}

public class AdminFilterArena
{
    public string ArenaId { get; set; } = "";
    public string Name { get; set; } = "";
    public string Game { get; set; } = "";
    public string PatchId { get; set; } = "";
    // Display label for the arena.
    public string Label() => Name;
}

/// <summary>Per-arena tallies for the comparison lenses.</summary>
public class AdminStatsArenaTallies
{
    public string ArenaId = "";
    public string ArenaName = "";
    public string Game = "";
    public int QmLobby;
    public int QmInGame;
    public int QmPlayersInGame;
    public int FpLobby;
    public int FpInGame;
    public int FpPlayersInGame;
}

/// <summary>A live lobby/room for the admin lists.</summary>
public class AdminStatsLiveGame
{
    public string Type = "";
    public string SessionId = "";
    public string ArenaId = "";
    public string ArenaName = "";
    public string Gamemode = "";
    public string MapName = "";
    public int PlayersCount;
    public int DurationSeconds;
}

/// <summary>A live relay endpoint.</summary>
public class AdminStatsRelay
{
    public string Address = "";
    public string Name = "";
    public int Players;
}

/// <summary>Now snapshot: live values for the current status panels.</summary>
public class AdminStatsNow
{
    public long ServerTimeMs;
    public int PlayersOnline;
    public int QmLobbyTotal;
    public int QmInGameTotal;
    public int QmPlayersInGame;
    public int FreeplayLobbyTotal;
    public int FreeplayInGameTotal;
    public int FreeplayPlayersInGame;
    public int Idle;
    /// <summary>Players online per game.</summary>
    public Dictionary<string, int> PlayersByGame = new();
    /// <summary>Per-arena rows (comparison lenses).</summary>
    public List<AdminStatsArenaTallies> PerArena = new();
    /// <summary>Per-lobby rows.</summary>
    public List<AdminStatsLiveGame> LiveGames = new();
    /// <summary>Live relay endpoints.</summary>
    public List<AdminStatsRelay> Relays = new();
}

/// <summary>Population snapshot: totals, registration shape, and current user classes.</summary>
public class AdminStatsPopulation
{
    public int TotalRegistered;
    public int NewToday;
    public int NewWeek;
    public int NewMonth;
    public int ActiveDonors;
    public int Testers;
    public int SuspendedNow;
    public int Admins;
    public List<AdminStatsDayCount> DailyRegistrations90d = new();
    public long GeneratedAtMs;
}

public class AdminStatsDayCount
{
    public string Day = "";
    public int Count;
}

/// <summary>Engagement snapshot: DAU/WAU/MAU, the country chart, peaks, and the
/// concurrency series. Countries30d is filtered to CountriesGameFilter.</summary>
public class AdminStatsEngagement
{
    public int Dau;
    public int Wau;
    public int Mau;
    public double StickinessPct;
    public int CurrentConcurrent;
    public int PeakConcurrentToday;
    public int PeakConcurrentWeek;
    public int PeakConcurrentAllTime;
    public double AvgConcurrentToday;
    public double AvgConcurrentWeek;
    public List<AdminStatsHeatmapCell> HourOfWeekHeatmap = new();
    public List<AdminStatsHourlyPoint> HourlyAvgPlayersOnline30d = new();
    public AdminStatsCountryBreakdown Countries30d = new();
    public long GeneratedAtMs;
    public string CountriesGameFilter = "";
}

public class AdminStatsCountryRow
{
    public string Country = "";
    public string Iso = "";
    public int Players;
}

/// <summary>The country card: per-country rows plus the totals behind them.</summary>
public class AdminStatsCountryBreakdown
{
    public int TotalPlayers;
    /// <summary>Players whose country resolved.</summary>
    public int PlacedPlayers;
    /// <summary>Distinct countries present in Rows.</summary>
    public int DistinctCountries;
    public List<AdminStatsCountryRow> Rows = new();
}

/// <summary>One hour-of-week cell of the heatmap.</summary>
public class AdminStatsHeatmapCell
{
    public int DayOfWeek;
    public int Hour;
    public double AvgPlayers;
}

public class AdminStatsHourlyPoint
{
    public long HourBucketStartMs;
    public double AvgPlayers;
}

/// <summary>Counted arena row used by the ranked lists.</summary>
public class AdminStatsArenaCount
{
    public string ArenaId = "";
    public int Count;
}

/// <summary>Freeplay snapshot.</summary>
public class AdminStatsFreeplay
{
    public int RoomsCreatedToday;
    public int RoomsCreatedWeek;
    public int RoomsCreatedMonth;
    public int RoomsReachedGameToday;
    public int RoomsReachedGameWeek;
    public double PctReachedGameWeek;
    public int MedianLobbyToGameSec;
    public int MedianRoomLifetimeSec;
    public int MedianInGameDurationSec;
    public List<AdminStatsArenaCount> TopArenasByVolume30d = new();
    public int CurrentOpenRooms;
    public int CurrentInGameRooms;
    public int CurrentPlayersInGame;
    public List<AdminStatsHourlyPoint> ConcurrentInGame30d = new();
    public long GeneratedAtMs;
}

/// <summary>Quickmatch snapshot.</summary>
public class AdminStatsQuickmatch
{
    public int MatchesToday;
    public int MatchesWeek;
    public int MatchesMonth;
    public int CurrentInLobby;
    public int CurrentInGame;
    public int CurrentPlayersInGame;
    public double DodgeRatePctWeek;
    public int MedianQueueToGameSec;
    public int MedianMatchDurationSec;
    public List<AdminStatsArenaCount> TopArenasByMatches30d = new();
    public List<AdminStatsGamemodeRow> Gamemodes30d = new();
    public List<AdminStatsHourlyPoint> MatchesPerHour7d = new();
    public List<AdminStatsFactionStat> Factions30d = new();
    public List<AdminStatsArenaCount> TopMaps30d = new();
    public long GeneratedAtMs;
}

public class AdminStatsGamemodeRow
{
    public string Gamemode = "";
    public int Matches;
    public int AvgDurationSec;
}

public class AdminStatsFactionStat
{
    public string Faction = "";
    public int Picks;
    public int Wins;
    public double WinRatePct;
}

/// <summary>Content & archives panel.</summary>
public class AdminStatsContent
{
    public int WorkshopEntriesTotal;
    public int WorkshopArchiveVersionsTotal;
    public int ReplaysTotal;
    public int ReplaysToday;
    public int ReplaysWeek;
    public int FeaturedStreamersTotal;
    public List<AdminStatsArenaCount> TopWorkshopGuidsByArchiveCount = new();
    public List<AdminStatsArenaCount> TopReplayArenas30d = new();
    public long GeneratedAtMs;
}

/// <summary>Moderation snapshot.</summary>
public class AdminStatsModeration
{
    public int OpenPlayerReports;
    public int OpenReplayReports;
    public int OpenAppeals;
    public int OpenFeedback;
    public int ReportsFiledToday;
    public int ReportsFiledWeek;
    public int SuspendedNow;
    public int NewSuspensionsWeek;
    public int BlockEventsWeek;
    public List<AdminStatsDayCount> ReportsPerDay30d = new();
    public List<AdminStatsArenaCount> ReportsByType = new();
    public List<AdminStatsArenaCount> TopReporters30d = new();
    public List<AdminStatsArenaCount> TopReportedPlayers30d = new();
    public long GeneratedAtMs;
}

/// <summary>Revenue snapshot. Amounts are in cents.</summary>
public class AdminStatsRevenue
{
    /// <summary>
    /// Cent amounts in int cap near 21 million in whole currency units per field.
    /// </summary>
    public int ActiveDonors;
    public int NewDonorsThisMonth;
    public int DonationsCountMtd;
    public int DonationsTotalCentsMtd;
    public int AvgDonationCents;
    public int RecurringDonorsActive;
    public List<AdminStatsMonthRevenue> MonthlyRevenue12m = new();
    public long GeneratedAtMs;
}

public class AdminStatsMonthRevenue
{
    public string Month = "";
    public int TotalCents;
    public int Count;
}

/// <summary>Server Health panel: process, database and relay numbers.</summary>
public class AdminStatsServerHealth
{
    public int ProcessMemoryMb;
    public int GcTotalMemoryMb;
    public int ProcessThreads;
    public int PgClientBackends;
    public int RelaysActive;
    public int RelayLoadTotal;
    public List<AdminStatsEndpointStat> TopEndpointsByTotalTime = new();
    public List<AdminStatsEndpointStat> TopEndpointsByCount = new();
    public List<AdminStatsHourlyPoint> ProcessMemoryMbTrend24h = new();
    public List<AdminStatsHourlyPoint> PlayersOnlineTrend24h = new();
    public int LockSlowEventsLastHour;
    public long GeneratedAtMs;
}

public class AdminStatsEndpointStat
{
    public string Endpoint = "";
    public int CallCount;
    public int TotalMs;
    public int AvgMs;
    public int MaxMs;
}

/// <summary>One bucket of the peak-players-online chart. NoData marks buckets without
/// samples.</summary>
public class AdminStatsConcurrencyBucket
{
    public long StartMs;
    public int Peak;
    public long PeakAtMs;
    /// <summary>
    /// Zero samples in a bucket pairs with NoData being set.
    /// </summary>
    public int SampleCount;
    public bool NoData;
    public string Label = "";
}

/// <summary>The concurrency chart window, with an optional comparison window.</summary>
public class AdminStatsConcurrency
{
    public string Range = "";
    public string Granularity = "";
    public string RangeLabel = "";
    /// <summary>
    /// Empty when no comparison window is requested.
    /// </summary>
    public List<AdminStatsConcurrencyBucket> CompareBuckets = new();
    public string CompareLabel = "";
    public List<AdminStatsConcurrencyBucket> Buckets = new();
    public int RangePeak;
    public int AllTimePeak;
    public string AllTimePeakDay = "";
    public string HistoryStartsDay = "";
    public long GeneratedAtMs;
}

/// <summary>A dated measurement with an optional comment.</summary>
public struct DataPoint
{
    /// <summary>
    /// Field initialisers in a struct need C# 10 or later; -1 marks an unset date when the
    /// parameterless constructor is used.
    /// </summary>
    public long Date = -1;
    public int Measurement = 0;
    public string Comment = "";

    public DataPoint(long date, int measurement, string comment)
    {
        Date = date;
        Measurement = measurement;
        Comment = comment;
    }

    /// <summary>Leaves an empty comment out of the serialized JSON.</summary>
    public bool ShouldSerializeComment() => !string.IsNullOrEmpty(Comment);
}

/// <summary>Most-played aggregation over per-arena game counts.</summary>
public static class MostPlayed
{
    public const string None = "";

    /// <summary>The arena with the most games; ties go to the ordinally smallest id.</summary>
    public static string TopArena(IReadOnlyDictionary<string, int> arenaCounts)
    {
        if (arenaCounts == null || arenaCounts.Count == 0) return None;
        string best = None;
        int bestCount = 0;
        foreach (var entry in arenaCounts)
        {
            // Empty ids and non-positive counts are skipped, so all-zero input returns None.
            if (string.IsNullOrEmpty(entry.Key) || entry.Value <= 0) continue;
            // The tie check only matters once a positive count is held; the first positive entry
            // beats the starting count of 0 outright.
            if (entry.Value > bestCount || (entry.Value == bestCount && string.CompareOrdinal(entry.Key, best) < 0))
            {
                best = entry.Key;
                bestCount = entry.Value;
            }
        }
        return best;
    }

    /// <summary>The game with the most games, summing its arenas' counts.</summary>
    public static string TopGame(IReadOnlyDictionary<string, int> arenaCounts, Func<string, string> gameOfArena)
    {
        if (arenaCounts == null || arenaCounts.Count == 0 || gameOfArena == null) return None;
        // Game names are merged case-insensitively, so "Chess" and "chess" sum together.
        var perGame = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        foreach (var entry in arenaCounts)
        {
            if (string.IsNullOrEmpty(entry.Key) || entry.Value <= 0) continue;
            // A null game from the mapper is treated as unmapped and its arena is skipped.
            string game = gameOfArena(entry.Key) ?? "";
            if (string.IsNullOrEmpty(game)) continue;
            perGame.TryGetValue(game, out int sum);
            perGame[game] = sum + entry.Value;
        }
        // Reuses the arena ranking on per-game sums, so ties go to the ordinally smallest game
        // name.
        return TopArena(perGame);
    }

    /// <summary>Total games across all arenas (non-positive counts ignored).</summary>
    public static int TotalGames(IReadOnlyDictionary<string, int> arenaCounts)
    {
        if (arenaCounts == null) return 0;
        int total = 0;
        foreach (var entry in arenaCounts)
            if (entry.Value > 0) total += entry.Value;
        return total;
    }
}
