using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QuabeVio.BfmeKit.Hotkeys;

/// <summary>
/// Collects the hotkey tables of an install from its archives.
/// </summary>
public static class HotkeyLayoutReader
{
    private const string CompanionPrefix = "zzz-companion-";

    /// <summary>
    /// Reads the archives of the game directory, then those of the companion directory,
    /// then those of the active mod, which load in a later tier.
    /// </summary>
    public static PatchLibrary.PatchExtraction Read(int game, string gameDirectory, string companionDirectory, string modDirectory, string languagePrefix)
    {
        // The game directory is not checked, so Directory.GetFiles throws if it is missing.
        var sources = new List<PatchLibrary.BigSource>();
        Add(sources, gameDirectory, "", languagePrefix, tier: 0);
        if (!string.IsNullOrWhiteSpace(companionDirectory) && Directory.Exists(companionDirectory))
        {
            // Companion archives share tier 0 with the game, and the prefix sets their source
            // names apart from game archives with the same file name.
            Add(sources, companionDirectory, CompanionPrefix, languagePrefix, tier: 0);
        }

        if (!string.IsNullOrWhiteSpace(modDirectory) && Directory.Exists(modDirectory))
        {
            // Mod archives alone go in tier 1.
            Add(sources, modDirectory, "", languagePrefix, tier: 1);
        }

        return PatchLibrary.PatchExtractor.Extract(sources, "", "", "", game, true);
    }

    /// <summary>
    /// Only the top level of the folder and of its lang subfolder are searched.
    /// </summary>
    private static void Add(List<PatchLibrary.BigSource> sources, string folder, string prefix, string languagePrefix, int tier)
    {
        foreach (string big in Directory.GetFiles(folder, "*.big"))
        {
            // Archives reported as generated are left out of the sources.
            if (HotkeyTableLocator.IsGenerated(big))
            {
                continue;
            }

            sources.Add(new PatchLibrary.LocalBigSource(prefix + Path.GetFileName(big), big) { LoadTier = tier });
        }

        string langDir = Path.Combine(folder, "lang");
        if (!Directory.Exists(langDir))
        {
            return;
        }

        // Localized archives of the chosen language, leaving out the audio ones.
        foreach (string big in Directory.GetFiles(langDir, "*.big"))
        {
            string name = Path.GetFileName(big);
            // The prefix match ignores case, and an empty languagePrefix admits every lang archive
            // apart from the audio ones.
            if (HotkeyTableLocator.IsGenerated(big) || !name.StartsWith(languagePrefix, StringComparison.OrdinalIgnoreCase) || name.Contains("audio", StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            // The "lang\" part keeps these names apart from root archives with the same file name.
            sources.Add(new PatchLibrary.LocalBigSource("lang\\" + prefix + name, big) { LoadTier = tier });
        }
    }
}
