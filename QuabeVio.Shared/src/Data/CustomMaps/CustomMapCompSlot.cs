namespace QuabeVio.Shared.Data.CustomMaps;

// One scenario slot of a custom map composition.
public class CustomMapCompSlot
{
    /// <summary>
    /// -1 here means unassigned, and on Spot it means a random spot.
    /// </summary>
    public int FactionId = -1; // -1 = unassigned
    public int Spot = -1;      // -1 random spot
    public int Team = 1;
    public string Difficulty = "hard";
}
