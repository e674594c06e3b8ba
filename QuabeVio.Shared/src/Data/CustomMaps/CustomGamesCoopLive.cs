namespace QuabeVio.Shared.Data.CustomMaps;

// Coop lane: who is waiting right now, and the profile campaigns.
public class CustomGamesCoopLive
{
    public int Players;
    public int Searching;
    public int Games;
    public int Missions;
    /// <summary>
    /// Coop live counts cover this arena.
    /// </summary>
    public string ArenaId = "";
    public List<CustomGamesCoopWaiting> Waiting = new();
    public List<CustomGamesCampaign> Campaigns = new();
}
