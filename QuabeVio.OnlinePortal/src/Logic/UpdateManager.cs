/*
 * Self-updates the running executable by comparing MD5 hashes of local files with a version hash
 * from the applications API. CheckForUpdates only compares hashes. Update either promotes an
 * existing side-by-side new file that already matches, or downloads into a staging directory,
 * verifies the hash, copies the build into place and restarts into it. Whether the process runs
 * from the canonical path or the new path decides where a fresh build is copied. Restart ends the
 * current process, so no code after it runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

using QuabeVio.HttpInstruments;
using QuabeVio.Shared.API;
using QuabeVio.Shared.Utils;

namespace QuabeVio.OnlinePortal.Logic
{
    public static class UpdateManager
    {
        private const string AppName = "online-portal";
        private const string AppLabel = "BFME Online Portal Update";

        private static string CurrentExePath => Environment.ProcessPath ?? Process.GetCurrentProcess().MainModule?.FileName ?? "";
        private static string CurrentExeDirectory => Path.GetDirectoryName(CurrentExePath) ?? "";
        private static string CanonicalExePath => SelfUpdateFiles.CanonicalPathFor(CurrentExePath);
        private static string NewExePath => SelfUpdateFiles.NewPathFor(CurrentExePath);
        private static string StagingDirectory => SelfUpdateFiles.StagingDirectoryFor(AppLabel);
        private static string StagedExePath => Path.Combine(StagingDirectory, Path.GetFileName(NewExePath));

        /// <summary>
        /// Cleans up leftovers from a self-update.
        /// </summary>
        public static void CleanUpLeftovers() => SelfUpdateFiles.CleanUpLeftovers(CurrentExePath, AppLabel);

        public static async Task<bool> CheckForUpdates()
        {
            // A missing canonical exe gives an empty hash, so any non-empty server hash reports an
            // update.
            var currentHash = File.Exists(CanonicalExePath)
                ? await Task.Run(() => FileUtils.GetFileMd5Hash(CanonicalExePath))
                : "";

            string latestHash;

            try
            {
                latestHash = await ApplicationsApi.GetAppVersionHash(AppName, "main");
            }
            catch
            {
                // API failures and an empty hash both report no update instead of throwing.
                return false;
            }

            if (string.IsNullOrEmpty(latestHash)) return false;

            return currentHash != latestHash;
        }

        public static async Task Update(string branch, Action<double> progressChanged)
        {
            string latestHash = await ApplicationsApi.GetAppVersionHash(AppName, branch);

            if (File.Exists(NewExePath))
            {
                string currentHashNew = await Task.Run(() => FileUtils.GetFileMd5Hash(NewExePath));

                // A previously downloaded new file already matches the wanted build, so it is
                // promoted without downloading again.
                if (currentHashNew == latestHash)
                {
                    try
                    {
                        File.Move(NewExePath, CanonicalExePath, true);

                        Restart(CanonicalExePath);
                    }
                    catch
                    {
                        // If the move or restart throws, a staged image returns without
                        // restarting; otherwise the new file is started directly.
                        if (SelfUpdateFiles.IsStagedImage(CurrentExePath))
                        {
                            return;
                        }
                        else
                        {
                            Restart(NewExePath);
                        }
                    }

                    return;
                }
                else if (!RunningAsNewExe) // if latest hash different and not running as new: it is safe to delete the .new
                {
                    try { File.Delete(NewExePath); } catch { }
                }
            }

            // stage the download in a scratch subfolder, not the exe directory
            Directory.CreateDirectory(StagingDirectory);

            // Download progress arrives as an int and is passed unchanged to the caller's double
            // callback.
            await HttpMarshal.GetFile($"https://files.example/application-builds/{AppName}-{branch}", StagedExePath,
                new System.Collections.Generic.Dictionary<string, string>(),
                (int downloadProgress) =>
                {
                    progressChanged?.Invoke(downloadProgress);
                });

            string downloadedHash = await Task.Run(() => FileUtils.GetFileMd5Hash(StagedExePath));

            // An empty expected hash also counts as a mismatch, so a download that cannot be
            // verified is discarded.
            if (string.IsNullOrEmpty(latestHash) || downloadedHash != latestHash)
            {
                try { File.Delete(StagedExePath); } catch { }

                throw new InvalidDataException("Downloaded build does not match the expected version hash.");
            }

            // already running as new, replace old exe directly
            var restartPath = RunningAsNewExe ? CanonicalExePath : NewExePath;

            // When the process already runs as the new file, the canonical path can be
            // overwritten; otherwise the build goes to the new path, which a later Update call can
            // move over the canonical exe.
            File.Copy(StagedExePath, restartPath, true);

            try { File.Delete(StagedExePath); } catch { }

            Restart(restartPath);
        }

        private static bool RunningAsNewExe => string.Equals(NewExePath, CurrentExePath, StringComparison.OrdinalIgnoreCase);

        private static void Restart(string exePath)
        {
            Process.Start(new ProcessStartInfo
            {
                UseShellExecute = true,
                WorkingDirectory = Path.GetDirectoryName(exePath) ?? CurrentExeDirectory,
                FileName = exePath
            });

            // Exits right after launching, so callers never resume past a successful Restart.
            Environment.Exit(0);
        }
    }
}
