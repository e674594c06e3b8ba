namespace QuabeVio.Shared.Data.CustomMaps;

// The logged-in player's block. LoadFailed = the query failed, so the page shows the failure
// text rather than defaults that read as real.
public class CustomGamesMe
{
    /// <summary>
    /// When LoadFailed is set, the other fields are defaults and must not be shown as stats.
    /// </summary>
    public bool LoadFailed;
    public int PaidGamesToday;
    public int XpToday;
    public long CustomXpTotal;
    public long AccountXp;
    public long AccountLevelXp;
    public long AccountNextLevelXp;
    public int CoopCleared;
    public int CoopMissions;
    public int CoopWins;
    public int MapGames;
    public int MapsPlayed;
    public int AchievementsEarned;
    public int AchievementsTotal;
    /// <summary>
    /// Level starts at 1, not 0, so a fresh player still shows a valid level.
    /// </summary>
    public int AccountLevel = 1;
    public List<CustomGamesGoal> Goals = new();
}

// One achievement goal with its progress.
public class CustomGamesGoal
{
    public string Id = "";
    public string Name = "";
    public string Description = "";
    public string IconKey = "";
    public int Tier = 1;
    public long Current;
    /// <summary>
    /// Progress is Current out of Target; Target can be 0.
    /// </summary>
    public long Target;
}
