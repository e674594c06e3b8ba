using System.Runtime.Versioning;
using Microsoft.Win32;

namespace QuabeVio.BfmeKit.Data;

/// <summary>Reads the values the game's installer keeps in the Windows registry.</summary>
[SupportedOSPlatform("windows")]
public static class BfmeRegistryManager
{
    // The installers are 32-bit, so their keys sit in the 32-bit view. Indexed by game: 0, 1, 2.
    private static readonly string[] GameKeys =
    {
        @"SOFTWARE\Electronic Arts\EA Games\The Battle for Middle-earth",
        @"SOFTWARE\Electronic Arts\Electronic Arts\The Battle for Middle-earth II",
        @"SOFTWARE\Electronic Arts\Electronic Arts\The Lord of the Rings, The Rise of the Witch-king",
    };

    /// <summary>The value as text, "" when the game, its key or the value is missing.</summary>
    public static string GetKeyValue(object game, BfmeRegistryKey key)
    {
        int index = Convert.ToInt32(game);
        if (index < 0 || index >= GameKeys.Length)
            return "";
        using var root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
        using var gameKey = root.OpenSubKey(GameKeys[index]);
        return gameKey?.GetValue(key.ToString())?.ToString() ?? "";
    }

    public static bool IsInstalled(object game) => GetKeyValue(game, BfmeRegistryKey.InstallPath) != "";
}
