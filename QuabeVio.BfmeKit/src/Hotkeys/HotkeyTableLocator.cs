using QuabeVio.BfmeKit.Data;
using QuabeVio.BfmeKit.Logic;
using QuabeVio.BfmeKit.Utils;

namespace QuabeVio.BfmeKit.Hotkeys;

/// <summary>
/// Result of Locate: where the table was found and where the edited copy goes. For a loose table
/// only Unsupported is set.
/// </summary>
public sealed class HotkeyTableLocation
{
    public string ArchivePath { get; init; } = "";
    public string InternalPath { get; init; } = "";

    /// <summary>Archive the patched table is written into.</summary>
    public string OutputPath { get; init; } = "";

    /// <summary>
    /// <c>"loose"</c> when the mod folder holds the string table as plain files
    /// instead of inside a <c>.big</c> archive; empty otherwise.
    /// </summary>
    public string Unsupported { get; init; } = "";
}

/// <summary>
/// Finds the shipped localisation string table in the mod and game archives
/// and works out where an edited copy should go. Every archive this tool
/// writes carries the Stem at the end of its name, so it can be told apart
/// from the game's own archives.
/// </summary>
public static class HotkeyTableLocator
{
    public const string Stem = "zzzzarenahotkeys";

    // Path of the .str table inside an archive.
    const string StrPath = "data\\lotr.str";

    /// <summary>
    /// Only the name without extension is tested, so "!zzzzarenahotkeys.big" and
    /// "englishzzzzarenahotkeys.big" both count.
    /// </summary>
    public static bool IsGenerated(string fileName)
        => Path.GetFileNameWithoutExtension(fileName).EndsWith(Stem, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Looks in the folder and its lang subfolder, the places OutputPath can name.
    /// </summary>
    public static IEnumerable<string> GeneratedArchives(string folder)
    {
        if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            yield break;
        foreach (var f in Directory.GetFiles(folder, "*.big").Where(IsGenerated))
            yield return f;
        var lang = Path.Combine(folder, "lang");
        if (Directory.Exists(lang))
            foreach (var f in Directory.GetFiles(lang, "*.big").Where(IsGenerated))
                yield return f;
    }

    /// <summary>
    /// The language archives' prefix, e.g. "english" for english.big. The
    /// registry value wins when a language archive starts with it; otherwise
    /// the shortest archive name that is neither an audio nor a patch archive
    /// is used.
    /// </summary>
    public static string LanguagePrefix(string gameDirectory, string registryLanguage)
    {
        var lang = Path.Combine(gameDirectory, "lang");
        var eligible = Directory.Exists(lang)
            ? Directory.GetFiles(lang, "*.big").Select(Path.GetFileNameWithoutExtension)
                .Where(n => n != null && !IsGenerated(n!)).ToList()
            : [];
        var reg = registryLanguage.Trim().ToLowerInvariant();
        if (reg.Length > 0 && eligible.Any(n => n!.StartsWith(reg, StringComparison.OrdinalIgnoreCase)))
            return reg;
        // With english.big, englishaudio.big and englishpatch.big and no matching registry value,
        // "english" is chosen.
        var guess = (eligible
                .Where(n => !n!.Contains("audio", StringComparison.OrdinalIgnoreCase)
                            && !n.Contains("patch", StringComparison.OrdinalIgnoreCase))
                .OrderBy(n => n!.Length).FirstOrDefault()
            // no archive qualifies: the registry value, then "english"
            ?? (reg.Length > 0 ? reg : "english"));
        return guess!.ToLowerInvariant();
    }

    public static HotkeyTableLocation? Locate(int game, string gameDirectory, string modDirectory,
        string languagePrefix, Func<string, bool>? skip = null)
    {
        var folders = new List<string>();
        // The mod folder is searched before the game folder, so a mod's table wins.
        var useMod = !string.IsNullOrWhiteSpace(modDirectory) && Directory.Exists(modDirectory);
        if (useMod) folders.Add(modDirectory);
        folders.Add(gameDirectory);
        var modRoot = useMod ? modDirectory : "";

        // A mod that keeps its string table as plain files has no archive to
        // rewrite; such a table is reported as Unsupported = "loose".
        if (useMod)
        {
            var strPath = Path.Combine(modRoot, StrPath);
            var lang = Path.Combine(modRoot, "lang");
            // Any lotr.csf anywhere under the mod's lang folder counts as loose.
            var csfExists = Directory.Exists(lang)
                && Directory.GetFiles(lang, "lotr.csf", SearchOption.AllDirectories).Length > 0;
            if (File.Exists(strPath) || csfExists)
                return new HotkeyTableLocation { Unsupported = "loose" };
        }

        // The skip filter also narrows the list OutputPath ranks against.
        var archives = folders.SelectMany(f => OrderedArchives(game, f, languagePrefix))
            .Where(a => skip == null || !skip(a))
            .ToList();

        // With a mod, the edited copy goes into the mod folder even when the table was found in a
        // game archive.
        var outputFolder = useMod ? modDirectory : gameDirectory;
        // The .str table first, then any .csf table.
        foreach (var lookForStr in new[] { true, false })
        {
            foreach (var a in archives)
            {
                var toc = Toc(a);
                var match = lookForStr
                    ? toc.FirstOrDefault(e => e.Equals(StrPath, StringComparison.OrdinalIgnoreCase))
                    : toc.FirstOrDefault(e => e.EndsWith("lotr.csf", StringComparison.OrdinalIgnoreCase));
                if (match != null)
                {
                    return new HotkeyTableLocation
                    {
                        ArchivePath = a,
                        InternalPath = match,
                        OutputPath = OutputPath(game, outputFolder, languagePrefix, match, archives)
                    };
                }
            }
        }
        return null;
    }

    public static HotkeyStringTable Load(HotkeyTableLocation location, System.Text.Encoding? displayFallback = null)
    {
        if (!BigArchiveReader.Unpack(location.ArchivePath, true)
                .TryGetValue(location.InternalPath.ToLowerInvariant(), out var file))
        {
            throw new FileNotFoundException(location.InternalPath, location.ArchivePath);
        }
        // The original InternalPath is passed on, so Parse's extension test sees it unchanged.
        return HotkeyStringTable.Parse(file.GetData(), location.InternalPath, displayFallback);
    }

    public static void Write(HotkeyTableLocation location, HotkeyStringTable table)
    {
        // The output archive holds only this one table.
        BigArchiveWriter.Write(location.OutputPath, new[] { (location.InternalPath, table.Serialize()) });
    }

    static readonly System.Collections.Generic.Dictionary<
            string,
            (DateTime Written, System.Collections.Generic.List<string> Entries)>
        TocCache = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Entries are reused until the archive's last-write time changes. An archive that fails to
    /// unpack is cached as empty. The returned list is shared with the cache and must not be
    /// modified.
    /// </summary>
    static System.Collections.Generic.List<string> Toc(string archive)
    {
        var lastWritten = File.GetLastWriteTimeUtc(archive);
        lock (TocCache)
        {
            if (TocCache.TryGetValue(archive, out var cached) && cached.Written == lastWritten)
                return cached.Entries;
        }

        // The archive is read outside the lock. Two threads may both read it, and the later store
        // wins with the same entries.
        var entries = BigArchiveReader.TryUnpack(archive, out var files, out _)
            ? files.Keys.ToList()
            : new System.Collections.Generic.List<string>();
        lock (TocCache)
            TocCache[archive] = (lastWritten, entries);
        return entries;
    }

    static IEnumerable<string> OrderedArchives(int game, string folder, string languagePrefix)
    {
        // Archives this tool wrote are never searched, so an earlier output is not read back as
        // the source table.
        var allArchives = Directory.Exists(folder)
            ? Directory.GetFiles(folder, "*.big").Where(f => !IsGenerated(f)).ToList()
            : [];
        var langDirectory = Path.Combine(folder, "lang");
        var langArchives = Directory.Exists(langDirectory)
            ? Directory.GetFiles(langDirectory, "*.big")
                .Where(f => !IsGenerated(f)
                            && Path.GetFileName(f).StartsWith(languagePrefix, StringComparison.OrdinalIgnoreCase))
                .ToList()
            : [];

        var mainNames = allArchives.Select(Path.GetFileName).Select(n => n!).ToArray();
        var orderedMain = FilenameUtils.OrderFiles(mainNames, game)
            .Select(n => Path.Combine(folder, n));
        var orderedLang = langArchives.OrderByDescending(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase);

        // game 0 puts the main archives first, the others the language archives
        return game == 0
            ? orderedMain.Concat(orderedLang)
            : orderedLang.Concat(orderedMain);
    }

    static string OutputPath(int game, string folder, string languagePrefix, string internalPath,
        List<string> ordered)
    {
        // e.g. prefix "english" gives lang\englishzzzzarenahotkeys.big.
        if (game != 0)
        {
            return Path.Combine(folder, "lang", languagePrefix + Stem + ".big");
        }

        // take the first prefix whose name sorts ahead of this folder's
        // archives that hold the table
        var mainNames = ordered.Where(a => string.Equals(Path.GetDirectoryName(a), folder,
                StringComparison.OrdinalIgnoreCase)
            && Toc(a).Any(e => e.Equals(internalPath, StringComparison.OrdinalIgnoreCase)))
            .Select(Path.GetFileName).Select(n => n!).ToList();
        // Candidates are tried in this order. "!" is also the fallback when OrderFiles ranks none
        // of them first.
        foreach (var prefix in new[] { "_", "#", "!" })
        {
            var name = prefix + Stem + ".big";
            var sorted = FilenameUtils.OrderFiles(mainNames.Append(name).ToArray(), game);
            if (sorted.Count > 0 && sorted[0] == name)
            {
                return Path.Combine(folder, name);
            }
        }

        return Path.Combine(folder, "!" + Stem + ".big");
    }
}
