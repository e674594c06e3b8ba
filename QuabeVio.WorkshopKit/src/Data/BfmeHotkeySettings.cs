using System.Runtime.Serialization;
using QuabeVio.WorkshopKit.Logic;

namespace QuabeVio.WorkshopKit.Data;

/// <summary>
/// The contents of hotkeys.json. Every dictionary matches its keys ignoring case, also after the
/// file is read back, so label spellings never pile up as separate entries.
/// </summary>
public sealed class BfmeHotkeySettings
{
    /// <summary>Slot id to "arena", "file" or "none".</summary>
    public Dictionary<string, string> Sources { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Key set id to label to key ("" = explicitly no key).</summary>
    public Dictionary<string, Dictionary<string, string>> KeySets { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    public Dictionary<string, List<BfmeHotkeyPreset>> Presets { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Key set id to the name of the preset last saved or loaded.</summary>
    public Dictionary<string, string> ActivePreset { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    // Newtonsoft fills the outer dictionaries in place but makes the inner key sets anew, with
    // the default comparer.
    [OnDeserialized]
    private void KeepKeySetsIgnoringCase(StreamingContext context)
    {
        foreach (var id in KeySets.Keys.ToList())
        {
            var keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var (label, key) in KeySets[id])
                keys[label] = key;
            KeySets[id] = keys;
        }
    }
}
