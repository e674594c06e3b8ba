using System;
using System.IO;

namespace QuabeVio.Shared.Data.Static;

/// <summary>
/// Bool settings stored in the settings directory, one JSON file per
/// setting under %APPDATA%\BFME Competetive Arena\Settings.
/// </summary>
public static class ArenaSharedSettings
{
    /// <summary>Key of the single-core setting.</summary>
    public const string SingleCoreKey = "game_singleCore";

    /// <summary>Key of the windowed setting of one game.</summary>
    public static string WindowedKeyFor(string gameId) => "game_windowed_" + gameId;

    /// <summary>
    /// Resolved again on every access, with nothing cached.
    /// </summary>
    public static string SettingsPath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        "BFME Competetive Arena", "Settings");

    private static string PathFor(string settingName) => Path.Combine(SettingsPath, settingName + ".json");

    /// <summary>The stored value, or the default when unset or unparseable.</summary>
    public static bool GetBool(string settingName, bool defaultValue)
    {
        try
        {
            var path = PathFor(settingName);
            if (!File.Exists(path)) return defaultValue;
            // Quotes are trimmed so both a bare true and the JSON string form "true" are accepted.
            return bool.TryParse(File.ReadAllText(path).Trim().Trim('"'), out var value) ? value : defaultValue;
        }
        catch
        {
            return defaultValue;
        }
    }

    /// <summary>Stores the value; failures are ignored.</summary>
    public static void SetBool(string settingName, bool value)
    {
        try
        {
            // Creates the folder first because the write would fail on a first run without it.
            Directory.CreateDirectory(SettingsPath);
            // Writes a bare JSON boolean, which GetBool parses back directly.
            File.WriteAllText(PathFor(settingName), value ? "true" : "false");
        }
        catch
        {
            // shared settings are preferences, not saved progress
        }
    }
}
