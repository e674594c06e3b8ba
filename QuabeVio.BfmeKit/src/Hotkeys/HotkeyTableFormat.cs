namespace QuabeVio.BfmeKit.Hotkeys;

/// <summary>The two string table formats: the plain .str text and the binary .csf.</summary>
public enum HotkeyTableFormat
{
    Str,
    Csf
}
