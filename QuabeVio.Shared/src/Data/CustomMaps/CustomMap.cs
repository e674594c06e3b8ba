/*
 * Holds one custom map catalog entry as plain public fields with defaults, so a new entry starts
 * as a disabled, two-player coop BFME2 map with free faction choice, an empty composition and
 * completion as its win metric.
 */
namespace QuabeVio.Shared.Data.CustomMaps;

// One custom map catalog entry.
public class CustomMap
{
    /// <summary>
    /// Each construction draws a new random GUID string, so two fresh instances never share an id
    /// unless one is overwritten.
    /// </summary>
    public string Id = Guid.NewGuid().ToString();
    public string EngineMapId = "";
    public string DisplayName = "New custom map";
    public string Description = "";
    public string Author = "";
    public string SourceUrl = "";
    public string Game = "BFME2";      // "BFME1" | "BFME2"
    public string Kind = "";
    public string HowToPlay = "";      // public description of how the map plays
    public string Mode = "coop";
    public int Players = 2;
    public int MinPlayers = 2;
    public int MaxPlayers = 2;
    public string PatchGuid = "";
    public string PatchVersion = "";
    public string AddonGuid = "";
    public string ImageUrl = "";
    public string PicUrl = "";
    public string FactionRule = "free";
    public List<int> FixedFactionByPlayerIndex = new();
    public List<int> SideFactionIds = new();
    public List<int> FixedSpots = new();
    public List<int> TeamByPlayerIndex = new();
    public List<CustomMapCompSlot> CompSlots = new(); // ordered scenario slots
    public bool AllowUnevenTeams = false;
    public bool HasScoring;
    public int MinClearSeconds = 0;    // games shorter than this are not credited
    public int StartingMoney = 0;
    public int CommandPoints = 0;
    public bool RingHeroes = false;
    public bool NeedsCreateAHero = false;
    /// <summary>
    /// Defaults to false, so a freshly constructed map starts disabled.
    /// </summary>
    public bool Enabled;
    public int SortIndex;
    public int SeedRevision;
    public bool InRandomPool = true;
    public string WinMetric = "completion";
}
