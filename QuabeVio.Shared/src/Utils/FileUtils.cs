using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace QuabeVio.Shared.Utils
{
    public static class FileUtils
    {
        public static string GetFileMd5Hash(string path)
        {
            using var md5 = MD5.Create();
            // FileShare.Read lets other readers stay open, but the open fails if another handle is
            // writing.
            using var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            // The result is 32 lowercase hex characters with no separators.
            return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
        }

        public static long GetFileSize(string path)
        {
            return new FileInfo(path).Length;
        }

        public static bool IsFileInUse(string path)
        {
            try
            {
                // FileShare.None fails if any other handle is open. A missing file also counts as
                // in use, since FileNotFoundException is an IOException. Access-denied errors are
                // not caught.
                using var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.None);
                stream.Close();
            }
            catch (IOException)
            {
                // The file is unavailable because it is:
                // still being written to
                // or being processed by another thread
                // or does not exist (has already been processed)
                return true;
            }

            //file is not locked
            return false;
        }

        public static List<Process> GetProcessesUsingFile(string path)
        {
            // Each call uses a fresh session key so concurrent callers get separate Restart
            // Manager sessions.
            var sessionKey = Guid.NewGuid().ToString();
            var processList = new List<Process>();

            var result = Win32Helper.RmStartSession(out uint sessionHandle, 0, sessionKey);
            if (result != 0)
                throw new Exception("Could not begin restart session. Unable to determine file locker.");

            try
            {
                uint pnProcInfoNeeded = 0,
                pnProcInfo = 0,
                lpdwRebootReasons = 0;

                string[] resources = [path]; // Just checking on one resource.
                result = Win32Helper.RmRegisterResources(sessionHandle, (uint)resources.Length, resources, 0, null, 0, null);

                if (result != 0)
                    throw new Exception("Could not register resource.");

                //Note: there's a race condition here -- the first call to RmGetList() returns
                //      the total number of process. However, when we call RmGetList() again to get
                //      the actual processes this number may have increased.
                result = Win32Helper.RmGetList(sessionHandle, out pnProcInfoNeeded, ref pnProcInfo, null, ref lpdwRebootReasons);

                // This first call passes no buffer. Zero means no process holds the file, and the
                // empty list is returned.
                if (result == Win32Helper.ERROR_MORE_DATA)
                {
                    // Create an array to store the process results
                    var processInfo = new Win32Helper.RM_PROCESS_INFO[pnProcInfoNeeded];
                    // On input this tells RmGetList how many slots the array has. On return it
                    // holds how many were filled.
                    pnProcInfo = pnProcInfoNeeded;

                    // Get the list
                    result = Win32Helper.RmGetList(sessionHandle, out pnProcInfoNeeded, ref pnProcInfo, processInfo, ref lpdwRebootReasons);
                    // If the lockers grew between the two calls, this returns ERROR_MORE_DATA and
                    // ends in the throw below.
                    if (result == 0)
                    {
                        processList = new List<Process>((int)pnProcInfo);

                        // Enumerate all of the results and add them to the
                        // list to be returned
                        for (int i = 0; i < pnProcInfo; i++)
                        {
                            try
                            {
                                // GetProcessById throws ArgumentException for a process that has
                                // exited, and such entries are skipped.
                                processList.Add(Process.GetProcessById(processInfo[i].Process.dwProcessId));
                            }
                            // catch the error -- in case the process is no longer running
                            catch (ArgumentException) { }
                        }
                    }
                    else
                        throw new Exception("Could not list processes locking resource.");
                }
                else if (result != 0)
                    throw new Exception("Could not list processes locking resource. Failed to get size of result.");
            }
            finally
            {
                // The session is ended on every path, including when registration or listing
                // throws.
                Win32Helper.RmEndSession(sessionHandle);
            }

            return processList;
        }
    }
}
