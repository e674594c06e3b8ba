namespace QuabeVio.Shared.Data.CustomMaps;

// Aggregate returned by the custom games dashboard read path.
public class CustomGamesDashboard
{
    /// <summary>
    /// Server clock sent with the data, so the client can work out countdowns without trusting its
    /// own clock.
    /// </summary>
    public long ServerNowMs;
    public CustomGamesCoopLive Coop = new();
    public CustomGamesMapsLive Maps = new();
    public List<CustomGamesRecord> RecentRecords = new();   // activity feed
    public List<CustomGamesPopularMap> PopularMaps = new();
    public List<CustomGamesDuo> TopDuos = new();
    // Record per profile mission id; absent = no record.
    public Dictionary<string, CustomGamesRecord> CoopMissionRecords = new();
    // Headline row: this week's game and player counts.
    public int GamesThisWeek;
    public int PlayersThisWeek;
    public CustomGamesMe? Me;
    // The active xp event, if any.
    public int EventPct;
    public long EventEndsAtMs;
    public string EventName = "";
    // Today line: XP per win and loss, the daily game count and the minimum game length.
    public int WinXp;
    public int LossXp;
    public int DailyGames;
    public int MinMinutes;
    /// <summary>
    /// Totals across both the coop and maps lanes.
    /// </summary>
    public int PlayersNow;
    public int SearchingNow;
    public int GamesNow;
}
