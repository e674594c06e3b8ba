namespace QuabeVio.Shared.Data.CustomMaps;

// One forming lobby.
public class CustomGamesForming
{
    public bool Random;          // random-lobby room
    public string Game = "";
    public string MapId = "";        // "" for random lobbies
    public string MapName = "";
    public string ImageUrl = "";     // "" when absent
    /// <summary>
    /// Have is players joined so far; Min and Max bound the lobby size.
    /// </summary>
    public int Have;
    public int Min;
    public int Max;
    public List<string> Names = new(); // player names
    public long StartsAtMs;      // unix ms
}
