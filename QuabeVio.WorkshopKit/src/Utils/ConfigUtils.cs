namespace QuabeVio.WorkshopKit.Utils;

public static class ConfigUtils
{
    /// <summary>The workshop's own folder in AppData, beside its Keybinds folder and hash index.</summary>
    public static string ConfigDirectory =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BFME Workshop");
}
