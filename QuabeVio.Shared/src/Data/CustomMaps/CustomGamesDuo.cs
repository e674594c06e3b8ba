namespace QuabeVio.Shared.Data.CustomMaps;

// Coop teammate duo with its completion counts.
public class CustomGamesDuo
{
    public string NameA = "";
    public string NameB = "";
    public int Completions;
    public int MissionsCleared;
}
