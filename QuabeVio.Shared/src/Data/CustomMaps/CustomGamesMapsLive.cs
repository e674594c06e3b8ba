namespace QuabeVio.Shared.Data.CustomMaps;

// Maps lane: forming lobbies plus per-game live-map counts.
public class CustomGamesMapsLive
{
    public int Players;
    public int Searching;
    public int Games;
    public int LiveMaps;
    /// <summary>
    /// Keys are game codes; a missing game means no live map games.
    /// </summary>
    public Dictionary<string, int> LiveMapsByGame = new(); // "BFME1"|"BFME2" -> live map games
    public List<CustomGamesForming> Forming = new();
}
