/*
 * Looks up localized text for a set of labels by scanning a game install's string tables in
 * priority order, keeping the first value found for each label. LoadStrings resolves the install,
 * language and active mod folders. It then pulls text sources lazily from the local iterator
 * Sources, and each source goes through ParseWantedLabels, which fills the shared result
 * dictionary. Scanning stops as soon as every wanted label has a value. Labels are matched without
 * regard to case by lower-casing them.
 */
using QuabeVio.BfmeKit.Data;
using QuabeVio.BfmeKit.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;

namespace QuabeVio.BfmeKit.Logic;

public static class BfmeStringImporter
{
    [SupportedOSPlatform("windows")]
    public static Dictionary<string, string> LoadStrings(object game, params string[] labels)
    {

        // Labels are lower-cased here and again in ParseWantedLabels, so "Foo" and "FOO" request
        // the same entry and collapse into one.
        HashSet<string> want = new HashSet<string>(labels.Select(l => l.ToLower()));
        Dictionary<string, string> result = new Dictionary<string, string>();
        if (want.Count == 0)
        {
            return result;
        }

        string installDir = "";
        string modPath = "";
        string langDir = "";

        // Any failure during the lookup returns an empty dictionary rather than a partial result.
        // This includes failures inside the lazily run Sources iterator.
        try
        {
            if (!BfmeRegistryManager.IsInstalled(game))
            {
                return result;
            }

            installDir = BfmeRegistryManager.GetKeyValue(game, BfmeRegistryKey.InstallPath) ?? "";
            if (string.IsNullOrEmpty(installDir) || !Directory.Exists(installDir))
            {
                return result;
            }

            modPath = WorkshopUtils.GetActiveModPath(Convert.ToInt32(game));
            langDir = Path.Combine(installDir, "lang");

            foreach (string content in Sources())
            {
                ParseWantedLabels(content, want, result);
                // Earlier sources win and the iterator is lazy, so breaking here means later
                // archives are never opened once every label is found.
                if (want.All(result.ContainsKey))
                {
                    break;
                }
            }
        }
        catch
        {
            return new Dictionary<string, string>();
        }

        return result;

        // Order sets precedence: loose .str files of the mod, then .str entries in the language
        // archives, then .csf entries of the same archives converted to .str text, then .str
        // entries in the install's own archives.
        IEnumerable<string> Sources()
        {
            if (!string.IsNullOrEmpty(modPath) && Directory.Exists(modPath))
            {
                // The mod folder is searched recursively, and the order of files within each group
                // comes from FilenameUtils.OrderFiles.
                foreach (string f in FilenameUtils.OrderFiles(Directory.GetFiles(modPath, "*.str", SearchOption.AllDirectories), game))
                {
                    yield return File.ReadAllText(f);
                }
            }

            if (Directory.Exists(langDir))
            {
                foreach (string big in FilenameUtils.OrderFiles(Directory.GetFiles(langDir, "*.big"), game))
                {
                    // Unpack returns no entries for an archive it cannot read, so a damaged
                    // archive is skipped rather than ending the scan.
                    foreach (var e in BigArchiveReader.Unpack(big))
                    {
                        if (Path.GetExtension(e.Value.Name) == ".str")
                        {
                            yield return e.Value.GetText();
                        }
                    }
                }
            }

            if (Directory.Exists(langDir))
            {
                foreach (string big in FilenameUtils.OrderFiles(Directory.GetFiles(langDir, "*.big"), game))
                {
                    foreach (var e in BigArchiveReader.Unpack(big))
                    {
                        if (Path.GetExtension(e.Value.Name) == ".csf")
                        {
                            yield return CsfConverter.ConvertToStr(e.Value.GetData());
                        }
                    }
                }
            }

            foreach (string big in FilenameUtils.OrderFiles(Directory.GetFiles(installDir, "*.big"), game))
            {
                foreach (var e in BigArchiveReader.Unpack(big))
                {
                    if (Path.GetExtension(e.Value.Name) == ".str")
                    {
                        yield return e.Value.GetText();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads a .str text as blocks made of a label line, value lines and an END line, skipping
    /// blank lines and lines starting with // or ;. Only the last value line before END is kept,
    /// with surrounding double quotes trimmed. For example, the lines LBL, "Hi", END with "lbl"
    /// wanted give result["lbl"] = Hi. An existing entry is never overwritten, which is how earlier
    /// sources keep priority.
    /// </summary>
    private static void ParseWantedLabels(string str, HashSet<string> want, Dictionary<string, string> result)
    {
        string currentLabel = "";
        string currentValue = "";

        foreach (var rawline in str.Split('\n'))
        {
            string line = rawline.Trim('\n').Trim('\r').Trim().Trim('\t').Trim();
            if (string.IsNullOrWhiteSpace(line) || line.StartsWith("//") || line.StartsWith(";"))
            {
                continue;
            }

            if (currentLabel == "")
            {
                currentLabel = line;
                currentValue = "";
            }
            else if (line.ToLower().StartsWith("end"))
            {
                string key = currentLabel.ToLower();
                if (want.Contains(key) && !result.ContainsKey(key))
                {
                    result[key] = currentValue.Trim('"');
                }

                currentLabel = "";
                currentValue = "";
            }
            else
            {
                // Each value line replaces the one before it, so a value spread over several lines
                // keeps only its last line.
                currentValue = line;
            }
        }
    }
}
