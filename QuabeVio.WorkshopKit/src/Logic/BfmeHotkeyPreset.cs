namespace QuabeVio.WorkshopKit.Logic;

/// <summary>
/// A named set of remapped keys.
/// </summary>
public sealed class BfmeHotkeyPreset
{
    public string Name { get; set; } = "";

    /// <summary>
    /// Key names match without regard to case, so "Attack" and "attack" are one entry.
    /// </summary>
    public Dictionary<string, string> Keys { get; set; }
        = new(StringComparer.OrdinalIgnoreCase);
}
