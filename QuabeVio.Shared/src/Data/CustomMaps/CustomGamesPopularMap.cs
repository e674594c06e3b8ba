namespace QuabeVio.Shared.Data.CustomMaps;

// Demand rank of a custom map.
public class CustomGamesPopularMap
{
    public string MapId = "";
    public string Name = "";
    public string Game = "";     // "BFME1" | "BFME2"
    public string Mode = "";
    public string ImageUrl = ""; // "" when absent
    public int Games;
    /// <summary>
    /// Searching is live demand, Games a count of games played.
    /// </summary>
    public int Searching;        // live queue entries naming the map
}
