/*
 * Keeps per-game and per-mod hotkey choices in a JSON settings file and applies them to installed
 * games. Every read goes through Load, and every change goes through Update, which re-reads the
 * file under a lock, runs a caller's delegate and writes the result back through a per-process
 * temporary file. The source chosen for each entry decides how Apply works: the file method copies
 * the user's stored keybind archives into the game, and the table method writes the chosen keys
 * into the located string table after the file-method copies are removed. Presets are named
 * snapshots of a key set, and the sync hooks BeforeFileSync and AfterSync feed into the same
 * cleanup and Apply path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;
using QuabeVio.BfmeKit;
using QuabeVio.BfmeKit.Hotkeys;
using QuabeVio.BfmeKit.Logic;
using QuabeVio.BfmeKit.Data;
using QuabeVio.WorkshopKit.Data;
using QuabeVio.WorkshopKit.Utils;
using Newtonsoft.Json;

// settings live in hotkeys.json, keybind packs under %AppData%\BFME Workshop\Keybinds
namespace QuabeVio.WorkshopKit.Logic
{
    [SupportedOSPlatform("windows")]
    public static class BfmeHotkeyManager
    {
        /// <summary>
        /// Serializes Load and Update inside this process; between separate processes only the
        /// per-process temporary name and the move retries in Update keep writes apart.
        /// </summary>
        private static readonly object Gate = new();

        /// <summary>
        /// Registers the code-page provider once so that the Encoding.GetEncoding calls in
        /// DisplayEncodingFor can resolve legacy code pages; without it those calls throw on .NET
        /// Core.
        /// </summary>
        static BfmeHotkeyManager()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
        /// <summary>
        /// Checked only when SavePreset adds a new name; overwriting an existing preset still works
        /// when the list is full.
        /// </summary>
        public const int MaxPresets = 5;

        /// <summary>
        /// Sits in the shared config directory, which Update creates before its first write.
        /// </summary>
        public static string SettingsPath =>
            Path.Combine(ConfigUtils.ConfigDirectory, "hotkeys.json");

        /// <summary>
        /// Roaming AppData root; each entry gets its own subfolder named by KeybindsFolderName.
        /// </summary>
        public static string KeybindsRoot =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "BFME Workshop", "Keybinds");

        // ---------- identity ----------

        public static string KeySetId(BfmeWorkshopEntry entry) =>
            entry.Type == (int)BfmeWorkshopType.Mod ? "mod:" + entry.Guid : $"game:{entry.Game}";

        /// <summary>
        /// Yields the same id that KeySetId gives a non-mod entry, e.g. game 1 gives "game:1", so
        /// all plain game entries of one game share a key set while each mod keys its set by Guid.
        /// </summary>
        public static string GameKeySetId(int game) => $"game:{game}";

        /// <summary>
        /// Keys the Sources map, so the binding source is chosen per entry name rather than per key
        /// set, e.g. "GameName-EntryName".
        /// </summary>
        public static string SlotId(BfmeWorkshopEntry entry) => entry.GameName() + "-" + entry.Name;

        public static string KeybindsDirectory(BfmeWorkshopEntry entry) =>
            Path.Combine(KeybindsRoot, entry.KeybindsFolderName());

        public static List<string> KeybindFiles(BfmeWorkshopEntry entry)
        {
            // A missing folder yields an empty list, which makes GetSource default to Arena.
            var dir = KeybindsDirectory(entry);
            if (!Directory.Exists(dir))
                return new List<string>();
            // Sorting with a case-insensitive ordinal comparer gives a stable copy order; the
            // stored _zzlotr.big also matches this pattern.
            return Directory.GetFiles(dir, "*.big").OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList();
        }

        // ---------- settings file ----------

        public static BfmeHotkeySettings Load()
        {
            // Any failure to read or parse falls back to defaults; this suits display reads, while
            // writes use LoadForUpdate.
            lock (Gate)
            {
                try
                {
                    if (File.Exists(SettingsPath))
                        return JsonConvert.DeserializeObject<BfmeHotkeySettings>(File.ReadAllText(SettingsPath)) ?? new BfmeHotkeySettings();
                }
                catch
                {
                }

                return new BfmeHotkeySettings();
            }
        }

        // Like Load, but a file that exists and cannot be read is retried and then throws, so
        // Update never saves defaults over stored settings. Malformed JSON still gives defaults.
        private static BfmeHotkeySettings LoadForUpdate()
        {
            // Attempts 0 to 4 catch an IOException and sleep 50 ms; on attempt 5 the filter is
            // false, so the sixth failure propagates. Other exception types propagate at once.
            for (var attempt = 0;; attempt++)
            {
                string text;
                try
                {
                    if (!File.Exists(SettingsPath))
                        return new BfmeHotkeySettings();
                    text = File.ReadAllText(SettingsPath);
                }
                catch (IOException) when (attempt < 5)
                {
                    System.Threading.Thread.Sleep(50);
                    continue;
                }

                // Parsing is kept apart from reading so that only bad content, and not a locked
                // file, turns into defaults.
                try
                {
                    return JsonConvert.DeserializeObject<BfmeHotkeySettings>(text) ?? new BfmeHotkeySettings();
                }
                catch
                {
                    return new BfmeHotkeySettings();
                }
            }
        }

        /// <summary>
        /// The delegate runs with Gate held on a fresh copy, and whatever it leaves in the settings
        /// is written back, even when it returns early without changing anything.
        /// </summary>
        public static void Update(Action<BfmeHotkeySettings> change)
        {
            lock (Gate)
            {
                // The settings are read again inside the same lock. The
                // change then always applies to what is on disk, not to a stale copy held by the
                // caller.
                var settings = LoadForUpdate();
                change(settings);
                // Creates the config directory first, since it may not exist before the first
                // save.
                Directory.CreateDirectory(ConfigUtils.ConfigDirectory);
                // A per-process name stops two running instances from writing the same temporary
                // file.
                var temporary = SettingsPath + "." + Environment.ProcessId + ".tmp"; // unique per process
                // The full content goes to the temporary file first and is then moved over
                // SettingsPath with overwrite, so the live file is never written in place.
                File.WriteAllText(temporary, JsonConvert.SerializeObject(settings, Formatting.Indented));
                // Uses the same retry scheme as LoadForUpdate: five caught IOExceptions 50 ms
                // apart, after which the exception propagates to the caller.
                for (var attempt = 0;; attempt++) // retry briefly in case another instance is writing at the same moment
                {
                    try
                    {
                        File.Move(temporary, SettingsPath, true);
                        return;
                    }
                    catch (IOException) when (attempt < 5)
                    {
                        System.Threading.Thread.Sleep(50);
                    }
                }
            }
        }

        // ---------- binding source ----------

        public static BfmeHotkeySource GetSource(BfmeWorkshopEntry entry, BfmeHotkeySettings? settings = null)
        {
            // Passing a settings snapshot lets a caller make several reads without reloading the
            // file each time.
            settings ??= Load();
            if (settings.Sources.TryGetValue(SlotId(entry), out var value))
            {
                // Any unrecognised stored value maps to Arena.
                return value switch { "file" => BfmeHotkeySource.File, "none" => BfmeHotkeySource.None, _ => BfmeHotkeySource.Arena };
            }

            // With no stored choice, the presence of any .big in the keybinds folder selects File.
            return KeybindFiles(entry).Count > 0 ? BfmeHotkeySource.File : BfmeHotkeySource.Arena;
        }

        public static void SetSource(BfmeWorkshopEntry entry, BfmeHotkeySource source)
        {
            // Stores the lowercase strings that GetSource maps back.
            Update(s => s.Sources[SlotId(entry)] = source switch
            {
                BfmeHotkeySource.File => "file", BfmeHotkeySource.None => "none", _ => "arena",
            });
        }

        // ---------- keys ----------

        // empty dictionary = follow the arena (vanilla)
        public static Dictionary<string, string> GetKeys(string keySetId, BfmeHotkeySettings? settings = null)
        {
            settings ??= Load();
            // Returns a copy with a case-insensitive comparer whatever comparer the deserialized
            // dictionary has, so callers can edit it without touching the settings.
            return settings.KeySets.TryGetValue(keySetId, out var keys)
                ? new Dictionary<string, string>(keys, StringComparer.OrdinalIgnoreCase)
                : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A null key removes the label so it follows the arena again, '\0' stores "" as an
        /// explicit "no hotkey", and any other char is upper-cased, e.g. 'q' becomes "Q".
        /// </summary>
        public static void SetKey(string keySetId, string label, char? key)
        {
            Update(s =>
            {
                if (!s.KeySets.TryGetValue(keySetId, out var keys))
                    s.KeySets[keySetId] = keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (key is null)
                    keys.Remove(label);
                else
                    keys[label] = key == '\0' ? "" : char.ToUpperInvariant(key.Value).ToString();
                // Drops the set once it is empty, so an empty set and a missing set both mean
                // arena.
                if (keys.Count == 0)
                    s.KeySets.Remove(keySetId);
            });
        }

        /// <summary>
        /// With replace the set starts empty; otherwise the incoming labels are merged over the
        /// existing ones and win. Values are stored exactly as given, with no upper-casing.
        /// </summary>
        public static void SetKeys(string keySetId, IReadOnlyDictionary<string, string> keys, bool replace)
        {
            Update(s =>
            {
                if (replace || !s.KeySets.TryGetValue(keySetId, out var current))
                    s.KeySets[keySetId] = current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var (label, key) in keys)
                    current[label] = key;
                if (current.Count == 0)
                    s.KeySets.Remove(keySetId);
            });
        }

        /// <summary>
        /// Returns the set to the arena; the presets and the active preset name are left as they
        /// are.
        /// </summary>
        public static void ResetKeys(string keySetId)
        {
            Update(s => s.KeySets.Remove(keySetId));
        }

        // ---------- presets ----------
        // a set carries its own list

        public static List<BfmeHotkeyPreset> GetPresets(string keySetId, BfmeHotkeySettings? settings = null)
        {
            settings ??= Load();
            // The list is a new list, but it holds the same preset objects as the settings
            // snapshot.
            return settings.Presets.TryGetValue(keySetId, out var list) ? new List<BfmeHotkeyPreset>(list) : new List<BfmeHotkeyPreset>();
        }

        public static string GetActivePreset(string keySetId, BfmeHotkeySettings? settings = null)
        {
            settings ??= Load();
            // Gives "" when no preset is active.
            return settings.ActivePreset.TryGetValue(keySetId, out var name) ? name : "";
        }

        // saves (or overwrites) with the set's current keys, up to MaxPresets; false when the list is full
        public static bool SavePreset(string keySetId, string name)
        {
            // A blank name returns false before Update, so nothing is written.
            name = name.Trim();
            if (name.Length == 0)
                return false;
            var ok = true;
            Update(s =>
            {
                if (!s.Presets.TryGetValue(keySetId, out var list))
                    s.Presets[keySetId] = list = new List<BfmeHotkeyPreset>();
                // The preset gets a copy of the set's keys as they are now, or an empty dictionary
                // when the set follows the arena.
                var keys = s.KeySets.TryGetValue(keySetId, out var current)
                    ? new Dictionary<string, string>(current, StringComparer.OrdinalIgnoreCase)
                    : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // Names match case-insensitively under the current culture, so saving "pvp" over
                // "PvP" overwrites it and keeps the stored casing "PvP" as the active name.
                var existing = list.FirstOrDefault(x => x.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
                if (existing != null)
                    existing.Keys = keys;
                else if (list.Count >= MaxPresets)
                {
                    // ok is a captured flag that is read after Update returns; Update still
                    // rewrites the unchanged settings.
                    ok = false;
                    return;
                }
                else
                    list.Add(new BfmeHotkeyPreset { Name = name, Keys = keys });
                s.ActivePreset[keySetId] = existing?.Name ?? name;
            });
            return ok;
        }

        // applies the preset to the key set and makes it the active one; false when it no longer exists
        public static bool LoadPreset(string keySetId, string name)
        {
            var ok = false;
            Update(s =>
            {
                var preset = s.Presets.TryGetValue(keySetId, out var list)
                    ? list.FirstOrDefault(x => x.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)) : null;
                if (preset == null)
                    return;
                // An empty preset removes the key set, which puts it back on the arena.
                if (preset.Keys.Count == 0)
                    s.KeySets.Remove(keySetId);
                else
                    s.KeySets[keySetId] = new Dictionary<string, string>(preset.Keys, StringComparer.OrdinalIgnoreCase);
                s.ActivePreset[keySetId] = preset.Name;
                ok = true;
            });
            return ok;
        }

        /// <summary>
        /// Fails on a blank new name, an unknown preset, or a clash with another preset's name;
        /// changing only the casing of the same preset is allowed because the preset itself is
        /// excluded from the clash check.
        /// </summary>
        public static bool RenamePreset(string keySetId, string name, string newName)
        {
            newName = newName.Trim();
            var ok = false;
            Update(s =>
            {
                if (newName.Length == 0 || !s.Presets.TryGetValue(keySetId, out var list))
                    return;
                var preset = list.FirstOrDefault(x => x.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
                if (preset == null || list.Any(x => x != preset && x.Name.Equals(newName, StringComparison.CurrentCultureIgnoreCase)))
                    return;
                preset.Name = newName;
                // The active name follows the rename so the preset stays marked as loaded.
                if (s.ActivePreset.TryGetValue(keySetId, out var active) && active.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                    s.ActivePreset[keySetId] = newName;
                ok = true;
            });
            return ok;
        }

        public static void DeletePreset(string keySetId, string name)
        {
            Update(s =>
            {
                if (s.Presets.TryGetValue(keySetId, out var list))
                {
                    // Removes every case-insensitive match, then drops the list once it is empty.
                    list.RemoveAll(x => x.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
                    if (list.Count == 0)
                        s.Presets.Remove(keySetId);
                }

                if (s.ActivePreset.TryGetValue(keySetId, out var active) && active.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                    s.ActivePreset.Remove(keySetId); // nothing loaded; the keys themselves stay exactly as they are
            });
        }

        // ---------- files ----------

        public sealed class GameFolders
        {
            public string GameDirectory = "";
            /// <summary>
            /// Set only for the second game, and only when the first game's install path exists on
            /// disk.
            /// </summary>
            public string? CompanionDirectory;
            public string? ModDirectory;           // mods only
            /// <summary>
            /// Both defaults are always replaced by Folders.
            /// </summary>
            public string LanguagePrefix = "english";
            public Encoding DisplayEncoding = Encoding.UTF8;
        }

        public static GameFolders? Folders(BfmeWorkshopEntry entry)
        {
            // Trailing separators are trimmed; an empty or missing install path returns null,
            // which Apply reports as NoTable.
            var gameDirectory = BfmeRegistryManager.GetKeyValue(entry.Game, BfmeRegistryKey.InstallPath).TrimEnd('\\', '/');
            if (gameDirectory.Length == 0 || !Directory.Exists(gameDirectory))
                return null;
            var folders = new GameFolders { GameDirectory = gameDirectory };
            if (entry.Game == (int)BfmeGame.BfmeTwo)
            {
                var companion = BfmeRegistryManager.GetKeyValue((int)BfmeGame.Bfme, BfmeRegistryKey.InstallPath).TrimEnd('\\', '/');
                if (companion.Length > 0 && Directory.Exists(companion))
                    folders.CompanionDirectory = companion;
            }

            if (entry.Type == (int)BfmeWorkshopType.Mod)
            {
                // Prefers the active mod path when it exists, and otherwise uses the entry's own
                // mod folder under the game directory.
                var active = BfmeKit.Utils.WorkshopUtils.GetActiveModPath(entry.Game).Trim();
                folders.ModDirectory = active.Length > 0 && Directory.Exists(active) ? active : ModDirectory(entry, gameDirectory);
            }

            var language = BfmeRegistryManager.GetKeyValue(entry.Game, BfmeRegistryKey.Language);
            // Both the table language prefix and the display encoding come from the same registry
            // language value.
            folders.LanguagePrefix = HotkeyTableLocator.LanguagePrefix(gameDirectory, language);
            folders.DisplayEncoding = DisplayEncodingFor(language);
            return folders;
        }

        internal static string ModDirectory(BfmeWorkshopEntry entry, string gameDirectory) =>
            BfmeWorkshopEntry.ModDirectory(gameDirectory, entry);

        private static Encoding DisplayEncodingFor(string registryLanguage)
        {
            // Matches on the prefix of the trimmed lower-case value, e.g. "Russian " picks 1251;
            // anything unmatched, including "", gets 1252.
            var language = registryLanguage.Trim().ToLowerInvariant();
            if (language.StartsWith("russian")) return Encoding.GetEncoding(1251);
            if (language.StartsWith("polish") || language.StartsWith("czech")) return Encoding.GetEncoding(1250);
            if (language.StartsWith("turkish")) return Encoding.GetEncoding(1254);
            return Encoding.GetEncoding(1252);
        }

        // copies of the stored keybind files still present in the game folder: the loose _zzlotr.big
        // in the game root and the archives in its lang folder
        private static List<string> FileMethodResidue(BfmeWorkshopEntry entry, string gameDirectory)
        {
            // Copies are found by content, so a lang file with the same name but different bytes
            // does not count. A missing stored file makes SameBytes return false.
            var residue = new List<string>();
            var loose = Path.Combine(gameDirectory, "_zzlotr.big");
            if (File.Exists(loose) && SameBytes(Path.Combine(KeybindsDirectory(entry), "_zzlotr.big"), loose))
                residue.Add(loose);
            foreach (var source in KeybindFiles(entry))
            {
                var copy = Path.Combine(gameDirectory, "lang", Path.GetFileName(source));
                if (File.Exists(copy) && SameBytes(source, copy))
                    residue.Add(copy);
            }

            return residue;
        }

        private static bool SameBytes(string first, string second)
        {
            try
            {
                // Different lengths return false without hashing; otherwise both files are
                // compared by their MD5 hashes.
                if (new FileInfo(first).Length != new FileInfo(second).Length)
                    return false;
                using var md5 = MD5.Create();
                using var fa = File.OpenRead(first);
                var hashA = md5.ComputeHash(fa);
                using var fb = File.OpenRead(second);
                return hashA.AsSpan().SequenceEqual(md5.ComputeHash(fb));
            }
            catch
            {
                // Any error, such as a missing or locked file, counts as "different".
                return false;
            }
        }

        // a loose keybind file that isn't stored yet is kept as the user's own, so the file method
        // can bring it back later
        private static void AdoptLooseZzlotr(BfmeWorkshopEntry entry, string gameDirectory)
        {
            try
            {
                var loose = Path.Combine(gameDirectory, "_zzlotr.big");
                var stored = Path.Combine(KeybindsDirectory(entry), "_zzlotr.big");
                // Copies only when no stored copy exists, so a stored file is never overwritten;
                // errors are ignored.
                if (File.Exists(loose) && !File.Exists(stored))
                {
                    Directory.CreateDirectory(KeybindsDirectory(entry));
                    File.Copy(loose, stored);
                }
            }
            catch
            {
            }
        }

        // called before a sync removes or replaces changed files
        internal static void BeforeFileSync(BfmeWorkshopEntry entry, string gameDirectory)
        {
            try
            {
                // Adopting comes first so that a loose file is kept before the sync can remove it.
                AdoptLooseZzlotr(entry, gameDirectory);
                // Under the file method the copies are wanted, so they stay.
                if (GetSource(entry) == BfmeHotkeySource.File)
                    return;
                foreach (var file in FileMethodResidue(entry, gameDirectory))
                    try
                    {
                        // Each delete is tried on its own, so one locked file does not stop the
                        // others.
                        File.Delete(file);
                    }
                    catch
                    {
                    }
            }
            catch
            {
            }
        }

        // residue other than the loose _zzlotr.big is still in the game folder
        public static bool PendingRestore(BfmeWorkshopEntry entry)
        {
            try
            {
                var folders = Folders(entry);
                // Under the file method the copies are expected, so nothing counts as pending.
                if (folders == null || GetSource(entry) == BfmeHotkeySource.File)
                    return false;
                // The loose _zzlotr.big is left out because Apply removes it separately; a true
                // result means lang copies remain that block the table method.
                return FileMethodResidue(entry, folders.GameDirectory).Any(
                    f => !Path.GetFileName(f).Equals("_zzlotr.big", StringComparison.OrdinalIgnoreCase));
            }
            catch
            {
                return false;
            }
        }

        // called by the workshop after every full sync
        internal static void AfterSync(BfmeWorkshopEntry entry, string gameDirectory)
        {
            // Created before Apply so the folder exists even when Apply throws.
            Directory.CreateDirectory(KeybindsDirectory(entry)); // always available for dropping files into
            try
            {
                // Skips the running-game check, since the sync itself is doing the writing.
                Apply(entry, checkRunning: false);
            }
            catch
            {
                // never break a sync over a hotkey problem
            }
        }

        public static bool GameRunning()
        {
            // Any running process with one of these names makes Apply return PendingSync.
            return new[] { "game.dat", "lotrbfme", "lotrbfme2", "lotrbfme2ep1" }
                .Any(name => System.Diagnostics.Process.GetProcessesByName(name).Length > 0);
        }

        // Removes generated archives, then either copies the keybind files into the game or writes the
        // chosen keys into the live table. Returns PendingSync when residue couldn't be removed right now.
        public static BfmeHotkeyApplyResult Apply(BfmeWorkshopEntry entry, bool checkRunning = true)
        {
            var folders = Folders(entry);
            if (folders == null)
                return BfmeHotkeyApplyResult.NoTable;
            if (checkRunning && GameRunning())
                return BfmeHotkeyApplyResult.PendingSync;

            // Adopts the loose file before anything can delete it, then reads the source, which
            // may now be File because of the adopted file.
            AdoptLooseZzlotr(entry, folders.GameDirectory);
            var source = GetSource(entry);

            // generated archives of the game and the mod leave together
            foreach (var path in HotkeyTableLocator.GeneratedArchives(folders.GameDirectory)
                         .Concat(HotkeyTableLocator.GeneratedArchives(folders.ModDirectory ?? "")))
                try
                {
                    // Generated archives are removed for every source, so a table written earlier
                    // never outlives a change of source.
                    File.Delete(path);
                }
                catch
                {
                }

            if (source == BfmeHotkeySource.File)
            {
                foreach (var file in KeybindFiles(entry))
                {
                    try
                    {
                        // Copies every stored .big into lang with overwrite, the stored
                        // _zzlotr.big included; failed copies are ignored and the result is still
                        // Applied.
                        File.Copy(file, Path.Combine(folders.GameDirectory, "lang", Path.GetFileName(file)), true);
                    }
                    catch
                    {
                    }
                }

                var donor = Path.Combine(KeybindsDirectory(entry), "_zzlotr.big");
                if (File.Exists(donor))
                    try
                    {
                        // Also places the stored _zzlotr.big loose in the game root.
                        File.Copy(donor, Path.Combine(folders.GameDirectory, "_zzlotr.big"), true);
                    }
                    catch
                    {
                    }
                return BfmeHotkeyApplyResult.Applied;
            }

            // Arena (vanilla) or None, via the table method — the copied files must be gone first
            var residue = FileMethodResidue(entry, folders.GameDirectory);
            // The loose copy is deleted under both Arena and None; if the delete fails it stays in
            // residue and leads to PendingSync.
            var passenger = residue.FirstOrDefault(r => Path.GetFileName(r).Equals("_zzlotr.big", StringComparison.OrdinalIgnoreCase));
            if (passenger != null)
            {
                // removed for every source, including None
                try
                {
                    File.Delete(passenger);
                    residue.Remove(passenger);
                }
                catch
                {
                }
            }

            // Any remaining lang copy would shadow the table, so the table is not written while
            // one remains.
            if (residue.Count > 0)
                return BfmeHotkeyApplyResult.PendingSync; // still locked

            // None writes nothing: once the generated archives are gone, the game's own files take
            // effect.
            if (source == BfmeHotkeySource.None)
                return BfmeHotkeyApplyResult.Applied;

            // Arena: explicit keys on top of the arena table (empty dictionary = arena for every label)
            var keys = GetKeys(KeySetId(entry));
            // NoTable and Unsupported are checked before the empty-keys case, so they are reported
            // even when there is nothing to write.
            var location = HotkeyTableLocator.Locate(entry.Game, folders.GameDirectory, folders.ModDirectory, folders.LanguagePrefix);
            if (location == null)
                return BfmeHotkeyApplyResult.NoTable;
            if (location.Unsupported.Length > 0)
                return BfmeHotkeyApplyResult.Unsupported;
            // An empty set needs no write, because removing the generated archives has already
            // restored the arena.
            if (keys.Count == 0)
                return BfmeHotkeyApplyResult.Applied;
            var table = HotkeyTableLocator.Load(location, folders.DisplayEncoding);
            var changed = 0;
            foreach (var (label, value) in keys)
            {
                // Labels that the located table lacks are skipped, and "" clears the hotkey.
                if (!table.Contains(label))
                    continue;
                if (value.Length == 0)
                    table.SetKey(label, null);
                else
                {
                    // Only the first char is used, and it is skipped when the table can't express
                    // it; e.g. {"A":"Q","Missing":"W"} counts one change and writes once.
                    if (!HotkeyStringTable.IsValidKey(value[0]))
                        continue;
                    table.SetKey(label, value[0]);
                }
                changed++;
            }

            // Nothing is written unless at least one label changed.
            if (changed > 0)
                HotkeyTableLocator.Write(location, table);
            return BfmeHotkeyApplyResult.Applied;
        }

        // the arena table of the game or the active mod
        public static (HotkeyStringTable? table, HotkeyTableLocation? location) ReadBaseTable(BfmeWorkshopEntry entry)
        {
            var folders = Folders(entry);
            if (folders == null)
                return (null, null);
            // The file-method copies, matched case-insensitively, are passed to Locate as an
            // exclusion predicate.
            var fileResidue = new HashSet<string>(FileMethodResidue(entry, folders.GameDirectory), StringComparer.OrdinalIgnoreCase);
            var location = HotkeyTableLocator.Locate(entry.Game, folders.GameDirectory, folders.ModDirectory, folders.LanguagePrefix,
                fileResidue.Contains); // never treat file-method leftovers as the base arena
            // An unsupported location comes back with a null table, so the caller can still
            // inspect the location.
            if (location == null || location.Unsupported.Length > 0)
                return (null, location);
            return (HotkeyTableLocator.Load(location, folders.DisplayEncoding), location);
        }

        // labels a single file overrides versus the live table; empty value = explicit "no hotkey".
        // keys are only imported when they're actually expressible in the table
        public static Dictionary<string, string> ReadFileDifferences(string bigPath, HotkeyStringTable baseTable)
        {
            var differences = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Picks the first lotr.str entry, or else the first lotr.csf entry, and throws
            // InvalidDataException when the archive has neither.
            var entries = BigArchiveReader.Unpack(bigPath, true);
            var table = entries.Keys.FirstOrDefault(k => k.EndsWith("lotr.str", StringComparison.OrdinalIgnoreCase))
                        ?? entries.Keys.FirstOrDefault(k => k.EndsWith("lotr.csf", StringComparison.OrdinalIgnoreCase))
                        ?? throw new InvalidDataException("no string table in this file");
            var parsed = HotkeyStringTable.Parse(entries[table].GetData(), table);
            foreach (var label in parsed.Labels)
            {
                // Only labels present in the base table are compared, and equal defaults are
                // skipped.
                if (!baseTable.Contains(label))
                    continue;
                char? fileKey = parsed.DefaultKey(label);
                if (fileKey == baseTable.DefaultKey(label))
                    continue;
                if (fileKey != null && !HotkeyStringTable.IsValidKey(fileKey.Value))
                    continue; // not expressible in this table — leave the base value untouched
                // Base 'A' against file 'S' gives "S", and no file key gives "", matching the
                // value format that SetKeys and Apply expect.
                differences[label] = fileKey?.ToString() ?? "";
            }

            return differences;
        }
    }

    /// <summary>
    /// Carries only the fixed message "pending_approval" and no other data.
    /// </summary>
    public class BfmeWorkshopHeldForApprovalException : Exception
    {
        public BfmeWorkshopHeldForApprovalException() : base("pending_approval")
        {
        }
    }
}
