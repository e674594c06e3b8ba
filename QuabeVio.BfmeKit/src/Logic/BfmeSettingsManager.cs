/*
 * Reads and writes single options in the game's Options.ini, a file of "key = value" lines in the
 * registry-named user-data folder under roaming application data. Each call parses the whole file
 * into a dictionary, and Set rewrites the file from that dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using QuabeVio.BfmeKit.Data;

namespace QuabeVio.BfmeKit.Logic;

[SupportedOSPlatform("windows")]
public static class BfmeSettingsManager
{
    public static string? Get(object game, string optionName)
    {
        string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), BfmeRegistryManager.GetKeyValue(game, BfmeRegistryKey.UserDataLeafName), "Options.ini");

        string optionsINI = File.Exists(path) ? File.ReadAllText(path) : "";

        // Only lines containing " = " count, with the key and value taken either side of the
        // separator and carriage returns trimmed, so CRLF and LF files both parse. A key appearing
        // twice makes ToDictionary throw.
        var optionsDictionary = optionsINI.Split('\n').Where(x => x.Contains(" = ")).ToDictionary(x => x.Split(" = ")[0].Trim('\r'), x => x.Split(" = ")[1].Trim('\r'));

        if (optionsDictionary.TryGetValue(optionName, out var value))
        {
            return value;
        }

        return null;
    }

    public static void Set(object game, string optionName, string value)
    {
        string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), BfmeRegistryManager.GetKeyValue(game, BfmeRegistryKey.UserDataLeafName), "Options.ini");

        // A missing file is seeded from the built-in defaults, so the first write keeps them
        // alongside the new option.
        string optionsINI = File.Exists(path) ? File.ReadAllText(path) : BfmeDefaults.DefaultOptions;

        var optionsDictionary = optionsINI.Split('\n').Where(x => x.Contains(" = ")).ToDictionary(x => x.Split(" = ")[0].Trim('\r'), x => x.Split(" = ")[1].Trim('\r'));

        if (!optionsDictionary.TryAdd(optionName, value))
        {
            optionsDictionary[optionName] = value;
        }

        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        // Lines are joined with a bare \n and no trailing newline, and any line without " = " is
        // not written back.
        File.WriteAllText(path, string.Join('\n', optionsDictionary.Select(x => x.Key + " = " + x.Value)));
    }
}
