namespace QuabeVio.Shared.Data.Seasons;

// Admins pick the holiday dates here. A theme is only ever on inside its own
// window, and every entry is on or off.
public class SeasonalThemeEntry
{
    public string Id = "";
    public bool Enabled = true;
    public int StartMonth;
    public int StartDay;
    public int EndMonth;
    public int EndDay;
    // The theme also plays its music and UI sounds.
    public bool Sounds = true;

    /// <summary>
    /// A shallow copy is enough, since every field is a value or an immutable string.
    /// </summary>
    public SeasonalThemeEntry Clone() => (SeasonalThemeEntry)MemberwiseClone();
}

public class SeasonalThemeSchedule
{
    // Nothing is on, even in a window.
    public const string OverrideNone = "none";

    /// <summary>
    /// Normalize keeps exactly one entry per known theme, in catalog order.
    /// </summary>
    public List<SeasonalThemeEntry> Entries = new();

    // What admins tick. A theme id, "none", or empty for automatic.
    public string Override = "";
}
