using Newtonsoft.Json;

namespace QuabeVio.WorkshopKit.Utils;

/// <summary>
/// Remembers md5 hashes of files that were already hashed, keyed by
/// path + size + last-write time. A changed file gets no hit, so it is always
/// rehashed. The index is read on first use and Save writes it back if
/// anything changed.
/// </summary>
internal static class VerifiedHashIndex
{
    private sealed class Record
    {
        public long Size;
        public long WriteTicks;
        public string Md5 = "";
    }

    private static readonly object Gate = new();
    private static Dictionary<string, Record>? records;
    private static bool dirty;

    private static string IndexPath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        "BFME Workshop",
        "verified_hashes.json");

    private static Dictionary<string, Record> Records()
    {
        records ??= FileUtils.ReadJson(IndexPath, new Dictionary<string, Record>());
        return records;
    }

    /// <summary>
    /// Full path, lower-cased, so relative and differently cased spellings of one file share a
    /// record.
    /// </summary>
    private static string Key(string path)
        => Path.GetFullPath(path).ToLowerInvariant();

    internal static async Task<string> Md5(string path)
    {
        if (!File.Exists(path))
        {
            // "-1" is the same marker FileUtils.Hash gives on failure, so callers see one value
            // for a file they cannot hash.
            return "-1";
        }

        var info = new FileInfo(path);
        var key = Key(path);

        lock (Gate)
        {
            // A hit needs size, write time and a stored hash to all match; any change to the file
            // misses and falls through to a fresh hash.
            if (Records().TryGetValue(key, out var rec)
                && rec is not null
                && rec.Size == info.Length
                && rec.WriteTicks == info.LastWriteTimeUtc.Ticks
                && !string.IsNullOrEmpty(rec.Md5))
            {
                return rec.Md5;
            }
        }

        // Hashing runs outside the lock so other files can be looked up meanwhile; two callers may
        // hash the same file and the last write wins.
        return await HashAndRemember(path);
    }

    internal static async Task<string> HashAndRemember(string path)
    {
        // Size and write time are read before hashing, so a file that changes while it is hashed
        // no longer matches its record and gets rehashed next time.
        var info = new FileInfo(path);
        info.Refresh();
        var md5 = await FileUtils.Hash(path);
        if (md5 != "-1" && info.Exists)
        {
            lock (Gate)
            {
                Records()[Key(path)] = new Record
                {
                    Size = info.Length,
                    WriteTicks = info.LastWriteTimeUtc.Ticks,
                    Md5 = md5,
                };

                dirty = true;
            }
        }

        return md5;
    }

    internal static void Forget(string path)
    {
        lock (Gate)
        {
            if (Records().Remove(Key(path)))
            {
                dirty = true;
            }
        }
    }

    internal static void Save()
    {
        lock (Gate)
        {
            if (!dirty || records is null)
            {
                return;
            }

            // Entries for deleted files are dropped only when saving, and only if something else
            // changed.
            foreach (var gone in records.Keys.Where(k => !File.Exists(k)).ToList())
            {
                records.Remove(gone);
            }

            try
            {
                var folder = Path.GetDirectoryName(IndexPath);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                // Writing a temp file then moving it over the index means a failed write leaves
                // the old index whole.
                var tmp = IndexPath + ".tmp";
                File.WriteAllText(tmp, JsonConvert.SerializeObject(records));
                File.Move(tmp, IndexPath, true);

                dirty = false;
            }
            catch
            {
                // An unwritable cache only costs a re-hash on the next run.
            }
        }
    }
}
