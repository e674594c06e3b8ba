using System;
using System.IO;

namespace QuabeVio.Shared.Utils;

/// <summary>
/// The files a self-updating program juggles, shared by the portal and the studio updaters. The
/// installed build sits on the canonical path ("App.exe"); a verified download that could not
/// replace it yet waits beside it as the .new image ("App.new.exe"), which the program may also
/// run from; downloads are staged in a scratch folder per app label, never in the exe folder.
/// </summary>
public static class SelfUpdateFiles
{
    private const string NewMark = ".new";

    /// <summary>The installed build's path, also when <paramref name="exePath"/> is the .new image.</summary>
    public static string CanonicalPathFor(string exePath)
    {
        var (folder, stem, extension) = Split(exePath);
        return Path.Combine(folder, stem + extension);
    }

    public static string NewPathFor(string exePath)
    {
        var (folder, stem, extension) = Split(exePath);
        return Path.Combine(folder, stem + NewMark + extension);
    }

    public static string StagingDirectoryFor(string appLabel) => Path.Combine(Path.GetTempPath(), appLabel);

    /// <summary>
    /// True when <paramref name="exePath"/> is the .new image itself, so restarting onto the .new
    /// image would only start this same file again.
    /// </summary>
    public static bool IsStagedImage(string exePath) =>
        string.Equals(exePath, NewPathFor(exePath), StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Best effort, called when the installed build is current: the .new image (unless it is the
    /// running file) and the staging folder are no longer needed.
    /// </summary>
    public static void CleanUpLeftovers(string currentExePath, string appLabel)
    {
        try
        {
            if (!IsStagedImage(currentExePath))
                File.Delete(NewPathFor(currentExePath));
        }
        catch (Exception) { }
        try { Directory.Delete(StagingDirectoryFor(appLabel), true); } catch (Exception) { }
    }

    // "C:\a\App.new.exe" -> ("C:\a", "App", ".exe"): the stem loses its .new mark.
    private static (string Folder, string Stem, string Extension) Split(string exePath)
    {
        string file = Path.GetFileName(exePath);
        string extension = Path.GetExtension(file);
        string stem = file[..^extension.Length];
        if (stem.EndsWith(NewMark, StringComparison.OrdinalIgnoreCase))
            stem = stem[..^NewMark.Length];
        return (Path.GetDirectoryName(exePath) ?? "", stem, extension);
    }
}
