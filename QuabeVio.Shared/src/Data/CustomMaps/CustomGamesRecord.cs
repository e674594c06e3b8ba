namespace QuabeVio.Shared.Data.CustomMaps;

// One record holder; Metric tells the UI how to phrase TimeMs.
public class CustomGamesRecord
{
    public string Kind = "";
    public string Title = "";
    public string Subtitle = "";
    public long TimeMs;
    public List<string> Names = new();
    public long AchievedAtMs;
    /// <summary>
    /// Metric tells the UI how to phrase TimeMs; "completion" is the default.
    /// </summary>
    public string Metric = "completion";
}
