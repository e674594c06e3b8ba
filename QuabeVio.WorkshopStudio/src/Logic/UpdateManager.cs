using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using QuabeVio.HttpInstruments;
using QuabeVio.Shared.API;
using QuabeVio.Shared.Utils;

namespace QuabeVio.WorkshopStudio.Logic;

/// <summary>
/// Updates the workshop-studio EXE in place using the shared <see cref="SelfUpdateFiles"/> helper.
/// A running or previously downloaded build that is not on the canonical path is moved onto it.
/// Otherwise the latest build is downloaded into a staging directory, copied into place and
/// the app restarts on it.
/// </summary>
public static class UpdateManager
{
    /// <summary>
    /// Label for this app's staging directory and leftover cleanup. The platform identifies the app
    /// by AppName.
    /// </summary>
    private const string AppName = "workshop-studio";
    private const string AppLabel = "BFME Workshop Studio Update";

    /// <summary>
    /// Falls back to the main module's file when ProcessPath is null, and to "" when neither is
    /// known.
    /// </summary>
    private static string CurrentExePath =>
        Environment.ProcessPath ?? Process.GetCurrentProcess().MainModule?.FileName ?? "";

    private static string CurrentExeDirectory =>
        Path.GetDirectoryName(CurrentExePath) ?? "";

    private static string CanonicalExePath => SelfUpdateFiles.CanonicalPathFor(CurrentExePath);

    private static string NewExePath => SelfUpdateFiles.NewPathFor(CurrentExePath);

    private static string StagingDirectory => SelfUpdateFiles.StagingDirectoryFor(AppLabel);

    private static string StagedExePath =>
        Path.Combine(StagingDirectory, Path.GetFileName(NewExePath));

    /// <summary>
    /// Best-effort cleanup of update leftovers.
    /// </summary>
    public static void CleanUpLeftovers()
    {
        SelfUpdateFiles.CleanUpLeftovers(CurrentExePath, AppLabel);
    }

    /// <summary>
    /// Compares the canonical file's hash with the platform's latest hash for this app.
    /// </summary>
    public static async Task<bool> CheckForUpdates()
    {
        var canonical = CanonicalExePath;
        // With no canonical file the current hash is "", so any non-empty latest hash counts as an
        // update.
        var currentHash = File.Exists(canonical)
            ? await Task.Run(() => FileUtils.GetFileMd5Hash(canonical))
            : "";
        string latestHash;
        try
        {
            latestHash = await ApplicationsApi.GetAppVersionHash(AppName, "main");
        }
        catch { return false; }

        if (string.IsNullOrEmpty(latestHash)) return false;

        return currentHash != latestHash;
    }

    /// <summary>
    /// Update to the latest build for <paramref name="branch"/>.
    /// </summary>
    public static async Task Update(string branch, Action<double> progressChanged)
    {
        var currentRunningHash = await Task.Run(() => FileUtils.GetFileMd5Hash(CurrentExePath));
        var latestHash = await ApplicationsApi.GetAppVersionHash(AppName, branch);

        if (currentRunningHash == latestHash)
        {
            // The running file is already the latest build: put it on the canonical path and restart onto it.
            if (!string.Equals(CurrentExePath, CanonicalExePath, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    File.Move(CurrentExePath, CanonicalExePath, true);
                    Restart(CanonicalExePath);
                }
                catch { }
            }
            return;
        }

        // An outdated copy running off the canonical path is only moved and restarted here. The
        // download is left to a run from the canonical path.
        if (!string.Equals(CurrentExePath, CanonicalExePath, StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                File.Move(CurrentExePath, CanonicalExePath, true);
                Restart(CanonicalExePath);
            }
            catch { }
            return;
        }

        if (File.Exists(NewExePath))
        {
            // A downloaded build is only put live when its hash matches the latest one.
            var expectedHash = await ApplicationsApi.GetAppVersionHash(AppName, branch);
            if (await Task.Run(() => FileUtils.GetFileMd5Hash(NewExePath)) == expectedHash)
            {
                try
                {
                    File.Move(NewExePath, CanonicalExePath, true);
                    Restart(CanonicalExePath);
                }
                catch
                {
                    // If the move fails, restart on the new file directly, unless this process
                    // already runs from a staged image.
                    if (SelfUpdateFiles.IsStagedImage(CurrentExePath))
                        return;
                    Restart(NewExePath);
                }
                return;
            }

            // A leftover with the wrong hash is removed so the download below replaces it. A
            // failed delete is ignored.
            try { File.Delete(NewExePath); } catch { }
        }

        try
        {
            Directory.CreateDirectory(StagingDirectory);
            await HttpMarshal.GetFile($"https://files.example/application-builds/{AppName}-{branch}", StagedExePath, new Dictionary<string, string>(), new Action<int>(
                (downloadProgress) =>
                {
                    progressChanged?.Invoke(downloadProgress);
                }));
            // A downloaded build is only put live when its hash matches the latest one.
            if (await Task.Run(() => FileUtils.GetFileMd5Hash(StagedExePath)) != latestHash)
            {
                try { File.Delete(StagedExePath); } catch { }
                throw new InvalidDataException("Downloaded build does not match the expected hash.");
            }
            // If the running process holds the canonical EXE, do not overwrite it.
            var destination = string.Equals(
                CurrentExePath,
                NewExePath,
                StringComparison.OrdinalIgnoreCase)
                ? CanonicalExePath
                : NewExePath;
            // Copied rather than moved, so the staged file is removed separately and a failed
            // delete does not block the restart.
            File.Copy(StagedExePath, destination, true);
            try
            {
                File.Delete(StagedExePath);
            }
            catch { }
            Restart(destination);
        }
        catch (Exception ex)
        {
            Console.WriteLine("UpdateManager.Update download/restart failed: " + ex.Message);
        }
    }

    private static void Restart(string exePath)
    {
        ProcessStartInfo startInfo = new ProcessStartInfo
        {
            UseShellExecute = true,
            WorkingDirectory = Path.GetDirectoryName(exePath) ?? CurrentExeDirectory,
            FileName = exePath
        };
        // The new process must start before this one exits. If Start throws, Exit is not reached
        // and the exception goes to the caller.
        Process.Start(startInfo);
        Environment.Exit(0);
    }
}
