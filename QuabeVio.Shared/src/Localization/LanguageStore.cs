namespace QuabeVio.Shared.Localization;

using System;
using System.Globalization;
using System.IO;
using System.Threading;

/// <summary>
/// The player's last explicit language choice, kept in AppData.
///
/// Shape: <c>code|unixMs</c>. A bare-code file reads back with time 0,
/// so an existing choice is never lost.
/// </summary>
public static class LanguageStore
{
    private const string FolderName = "QuabeVio";
    private const string FileName = "language.txt";

    private static readonly object _watchLock = new();
    private static FileSystemWatcher _watcher;
    /// <summary>Debounce: one write fires several file events; they are coalesced
    /// into a single notification.</summary>
    private static System.Threading.Timer _settle;

    public static string DirectoryPath =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), FolderName);

    public static string FilePath => Path.Combine(DirectoryPath, FileName);

    /// <summary>
    /// The stored explicit choice, normalised to a code we actually have,
    /// or null when there is none or it names a language we no longer carry.
    /// </summary>
    public static string ReadExplicitChoice() => ReadExplicitChoiceWithTime().Code;

    /// <summary>
    /// Code plus the unix-ms of that choice (0 for a bare code).
    /// An unknown code comes back null but keeps its time.
    /// </summary>
    public static (string Code, long SetAtMs) ReadExplicitChoiceWithTime()
    {
        try
        {
            string path = FilePath;
            if (!File.Exists(path))
                return (null, 0);

            string raw = File.ReadAllText(path).Trim();
            string code = raw;
            long time = 0;
            int bar = raw.IndexOf('|');
            // bar > 0 rejects a leading "|", so "|123" is taken whole as the code and does not
            // resolve.
            if (bar > 0)
            {
                code = raw.Substring(0, bar);
                // An unparseable time leaves 0, the same as a bare code.
                long.TryParse(raw.Substring(bar + 1).Trim(), out time);
            }
            // A stored code no longer in the list reads as null, but its time is still returned.
            return (Languages.ByCode(code)?.Code, time);
        }
        catch (Exception)
        {
            // Any IO or access error reads as "no choice", never as an exception.
            return (null, 0);
        }
    }

    /// <summary>Records an explicit choice, at "now". Unknown codes are refused.</summary>
    public static bool WriteExplicitChoice(string code) => WriteExplicitChoice(code, NowMs());

    public static long NowMs() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

    /// <summary>
    /// Records a choice made at <paramref name="setAtMs"/>. Written to a temp file
    /// first and then moved over the old one.
    /// </summary>
    public static bool WriteExplicitChoice(string code, long setAtMs)
    {
        // Only the normalized canonical code is stored, so "de-AT" is written as "de".
        Language language = Languages.ByCode(code);
        if (language == null)
            return false;

        try
        {
            Directory.CreateDirectory(DirectoryPath);

            string path = FilePath;
            string temp = path + ".tmp";
            File.WriteAllText(temp, language.Code + "|" + setAtMs.ToString(CultureInfo.InvariantCulture));
            // Writing to a temp file and then moving it means readers never see a half-written
            // file.
            File.Move(temp, path, overwrite: true);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// The stored file changed. Raised at most once per settled burst of file events;
    /// no payload, because the file is the whole truth.
    /// </summary>
    public static event Action ExternalChange;

    /// <summary>
    /// Watches the directory for the language file. Idempotent.
    /// </summary>
    public static void StartWatching()
    {
        lock (_watchLock)
        {
            // A second call is a no-op while a watcher exists. A failed start leaves null, so a
            // later call retries.
            if (_watcher != null)
                return;
            try
            {
                Directory.CreateDirectory(DirectoryPath);
                _watcher = new FileSystemWatcher(DirectoryPath, FileName)
                {
                    NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite,
                    EnableRaisingEvents = true
                };
                void fire(object sender, FileSystemEventArgs e)
                {
                    // The same lock as StartWatching guards lazy creation of the timer across
                    // watcher threads.
                    lock (_watchLock)
                    {
                        // Re-arm the debounce timer on each event.
                        _settle ??= new System.Threading.Timer(_ => Fire(), null, Timeout.Infinite, Timeout.Infinite);
                        // Each event pushes the single notification 250 ms further out.
                        try { _settle.Change(250, Timeout.Infinite); }
                        catch (ObjectDisposedException) { }
                    }
                }
                _watcher.Changed += fire;
                _watcher.Created += fire;
                // Renamed has a different delegate type, so it is adapted to fire.
                _watcher.Renamed += (_, e) => fire(null, e);
                _watcher.Deleted += fire;
            }
            catch (Exception)
            {
                _watcher = null;
            }
        }
    }

    private static void Fire()
    {
        // A failing subscriber must not crash the timer thread.
        try { ExternalChange?.Invoke(); }
        catch (Exception) { /* watchers are best-effort */ }
    }

    /// <summary>
    /// Back to "no choice". A missing or unreadable file means no choice.
    /// </summary>
    public static bool ClearExplicitChoice()
    {
        try
        {
            string path = FilePath;
            if (File.Exists(path))
                File.Delete(path);
            // Returns true when the file was already absent.
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
