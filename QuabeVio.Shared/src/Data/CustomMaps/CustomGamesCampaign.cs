namespace QuabeVio.Shared.Data.CustomMaps;

// A campaign is an ordered slice of profile custom maps.
public class CustomGamesCampaign
{
    public string Id = "";
    public string Name = "";
    public string Game = "";
    public string Side = "";
    public string ImageUrl = "";
    public int Missions;
    public int ClearsThisWeek;
    /// <summary>
    /// MyCleared is only meaningful for the logged-in player.
    /// </summary>
    public int MyCleared;          // missions cleared by the logged-in player

    // Next mission for the logged-in player; empty when not logged in or when the
    // campaign is fully cleared.
    public string MyNextMapId = "";
    public string MyNextMissionName = "";
    public string MyNextImageUrl = "";
    /// <summary>
    /// -1 together with the empty next-mission fields means nothing is left or the viewer is logged
    /// out.
    /// </summary>
    public int MyNextOrderIndex = -1;
}
