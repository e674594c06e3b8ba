namespace QuabeVio.Shared.Data.CustomMaps;

// One waiting chip: who wants this mission, on which campaign/map.
public class CustomGamesCoopWaiting
{
    public int OrderIndex;
    /// <summary>
    /// Counts queue entries, not distinct players.
    /// </summary>
    public int Searching; // coop queue entries on this mission
    public string CampaignId = "";
    public string CampaignName = "";
    public string MapId = "";
    public string MissionName = "";
}
