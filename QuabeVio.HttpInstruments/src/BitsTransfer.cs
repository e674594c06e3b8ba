/*
 * Wraps one Windows Background Intelligent Transfer Service (BITS) download job behind a small
 * managed API, talking to the service through hand-declared COM interfaces. The constructor
 * obtains the manager and creates the job, AddFiles queues URL-to-path pairs, and RunAsync resumes
 * the job and polls its state and progress until the files arrive, an error appears, the caller
 * cancels or transfer stalls. Every public instance method except Cancel and Dispose first checks
 * the disposed flag. The manager and job references are owned by the instance and released in
 * Dispose. The static CancelOwnedJobs enumerates existing jobs independently of any instance and
 * cancels those whose display name starts with a given prefix.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace QuabeVio.HttpInstruments
{
    /// <summary>
    /// The platform attribute makes the platform compatibility analyzer warn about callers built
    /// for other operating systems, since the COM class exists only on Windows.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public sealed class BitsTransfer : IDisposable
    {
        /// <summary>
        /// Caller-facing description of one file: Url becomes the job's remote name and LocalPath
        /// its local name when AddFiles builds the native array.
        /// </summary>
        public struct Item
        {
            public string Url;
            public string LocalPath;
        }

        /// <summary>
        /// GetState casts the job's raw state number straight to this enum, so each value must keep
        /// the number the job reports for that state.
        /// </summary>
        public enum State : uint
        {
            Queued = 0,
            Connecting = 1,
            Transferring = 2,
            Suspended = 3,
            Error = 4,
            TransientError = 5,
            Transferred = 6,
            Acknowledged = 7,
            Cancelled = 8
        }

        /// <summary>
        /// Public copy of the job's counters, filled field by field from the native struct, whose
        /// fields come in a different order.
        /// </summary>
        public struct Progress
        {
            public ulong BytesTransferred;
            public ulong BytesTotal;
            public uint FilesTransferred;
            public uint FilesTotal;
        }

        /// <summary>
        /// Sequential layout with Unicode strings marshaled as wide-string pointers, so an array of
        /// these can be handed directly to AddFileSet.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct BG_FILE_INFO
        {
            [MarshalAs(UnmanagedType.LPWStr)] public string RemoteName;
            [MarshalAs(UnmanagedType.LPWStr)] public string LocalName;
        }

        /// <summary>
        /// Field order here must match the native progress struct exactly, because GetProgress
        /// receives it by layout, not by name.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BG_JOB_PROGRESS
        {
            public ulong BytesTotal;
            public ulong BytesTransferred;
            public uint FilesTotal;
            public uint FilesTransferred;
        }

        /// <summary>
        /// Interfaces declared as IUnknown-based are called by slot position, so members must stay
        /// in exactly this order; removing or reordering one, even an unused one, makes later calls
        /// hit the wrong native method.
        /// </summary>
        [ComImport]
        [Guid("37668D37-507E-4160-9316-26306D150B12")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IBackgroundCopyJob
        {
            [PreserveSig] int AddFileSet(uint count,
                [MarshalAs(UnmanagedType.LPArray)] BG_FILE_INFO[] files);

            [PreserveSig] int AddFile([MarshalAs(UnmanagedType.LPWStr)] string remoteUrl,
                [MarshalAs(UnmanagedType.LPWStr)] string localName);

            [PreserveSig] int EnumFiles(out IntPtr enumerator);
            [PreserveSig] int Suspend();
            [PreserveSig] int Resume();
            [PreserveSig] int Cancel();
            [PreserveSig] int Complete();
            [PreserveSig] int GetId(out Guid jobId);
            [PreserveSig] int GetType(out uint type);

            [PreserveSig]
            int GetProgress(out BG_JOB_PROGRESS progress);

            [PreserveSig] int GetTimes(out IntPtr times);
            [PreserveSig] int GetState(out uint state);
            /// <summary>
            /// Returns the job's error object, read by GetError to produce a description string.
            /// </summary>
            [PreserveSig] int GetError(out IBackgroundCopyError error);

            [PreserveSig]
            int GetOwner([MarshalAs(UnmanagedType.LPWStr)] out string owner);

            [PreserveSig]
            int SetDisplayName([MarshalAs(UnmanagedType.LPWStr)] string displayName);

            [PreserveSig]
            int GetDisplayName([MarshalAs(UnmanagedType.LPWStr)] out string displayName);

            [PreserveSig]
            int SetDescription([MarshalAs(UnmanagedType.LPWStr)] string description);

            [PreserveSig]
            int GetDescription([MarshalAs(UnmanagedType.LPWStr)] out string description);

            [PreserveSig]
            int SetPriority(uint priority);

            [PreserveSig]
            int GetPriority(out uint priority);

            [PreserveSig]
            int SetNotifyFlags(uint notifyFlags);

            [PreserveSig]
            int GetNotifyFlags(out uint notifyFlags);

            [PreserveSig]
            int SetNotifyInterface([MarshalAs(UnmanagedType.IUnknown)] object notifyInterface);

            [PreserveSig]
            int GetNotifyInterface(
                [MarshalAs(UnmanagedType.IUnknown)] out object notifyInterface);

            [PreserveSig]
            int SetMinimumRetryDelay(uint seconds);

            [PreserveSig]
            int GetMinimumRetryDelay(out uint seconds);

            [PreserveSig]
            int SetNoProgressTimeout(uint seconds);

            [PreserveSig]
            int GetNoProgressTimeout(out uint seconds);

            [PreserveSig]
            int GetErrorCount(out uint errors);

            [PreserveSig]
            int SetProxySettings(uint proxyUsage,
                [MarshalAs(UnmanagedType.LPWStr)] string proxyList,
                [MarshalAs(UnmanagedType.LPWStr)]
                string proxyBypassList);

            [PreserveSig]
            int GetProxySettings(out uint proxyUsage,
                [MarshalAs(UnmanagedType.LPWStr)] out string proxyList,
                [MarshalAs(UnmanagedType.LPWStr)]
                out string proxyBypassList);

            [PreserveSig] int TakeOwnership();
        }

        /// <summary>
        /// Only GetErrorDescription is used; the other members hold their slots so it lands on the
        /// right vtable position.
        /// </summary>
        [ComImport]
        [Guid("19C613A0-FCB8-4F28-81AE-897C3D078F81")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IBackgroundCopyError
        {
            [PreserveSig]
            int GetError(out uint context, out int code);

            [PreserveSig] int GetFile(out IntPtr file);

            [PreserveSig]
            int GetErrorDescription(uint languageId,
                [MarshalAs(UnmanagedType.LPWStr)] out string description);

            [PreserveSig]
            int GetErrorContextDescription(uint languageId,
                [MarshalAs(UnmanagedType.LPWStr)] out string description);

            [PreserveSig]
            int GetProtocol([MarshalAs(UnmanagedType.LPWStr)] out string protocol);
        }

        /// <summary>
        /// Entry point to the service: CreateJob is used by the constructor, EnumJobs by
        /// CancelOwnedJobs.
        /// </summary>
        [ComImport]
        [Guid("5CE34C0D-0DC9-4C1F-897C-DAA1B78CEE7C")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IBackgroundCopyManager
        {
            [PreserveSig]
            int CreateJob([MarshalAs(UnmanagedType.LPWStr)] string displayName,
                uint type,
                out Guid jobId,
                out IBackgroundCopyJob job);

            [PreserveSig]
            int GetJob(ref Guid jobId, out IBackgroundCopyJob job);

            [PreserveSig]
            int EnumJobs(uint flags, out IEnumBackgroundCopyJobs enumerator);

            [PreserveSig]
            int GetErrorDescription(int hResult, uint languageId,
                [MarshalAs(UnmanagedType.LPWStr)] out string errorDescription);
        }

        /// <summary>
        /// Enumerator over jobs; CancelOwnedJobs pulls one job per Next call.
        /// </summary>
        [ComImport]
        [Guid("1AF4F612-3B71-466F-8F58-7B6F73AC57AD")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IEnumBackgroundCopyJobs
        {
            [PreserveSig]
            int Next(uint celt,
                out IBackgroundCopyJob rgelt, out uint celtFetched);

            [PreserveSig] int Skip(uint celt);
            [PreserveSig] int Reset();

            [PreserveSig]
            int Clone(out IEnumBackgroundCopyJobs ppEnum);

            [PreserveSig] int GetCount(out uint puCount);
        }

        /// <summary>
        /// Passed to CreateJob as the job type, so every job made here downloads from the remote
        /// names to the local names.
        /// </summary>
        private const uint BG_JOB_TYPE_DOWNLOAD = 0;
        private const uint BG_JOB_PRIORITY_FOREGROUND = 0;

        /// <summary>
        /// Both references are set in the constructor and cleared only by Dispose, after which
        /// ThrowIfDisposed blocks further use.
        /// </summary>
        private IBackgroundCopyManager _manager;
        private IBackgroundCopyJob _job;
        private bool _disposed;

        /// <summary>
        /// The constructor has no disposed guard to worry about; it throws if the COM class cannot
        /// be found or CreateJob returns a failure code, and the job's own GUID is discarded
        /// because only the job reference is kept.
        /// </summary>
        public BitsTransfer(string displayName)
        {
            var managerType = Type.GetTypeFromCLSID(
                new Guid("4991D34B-80A1-4291-83B6-3328366B9097"));
            if (managerType is null)
                throw new InvalidOperationException("BITS COM class not registered");

            _manager = (IBackgroundCopyManager)Activator.CreateInstance(managerType)!;
            ThrowIfFailed(_manager.CreateJob(displayName,
                    BG_JOB_TYPE_DOWNLOAD,
                    out _,
                    out _job),
                "CreateJob");

            // Applies foreground priority, a 5-second minimum retry delay and a 60-second
            // no-progress timeout; their result codes are not inspected.
            _job.SetPriority(BG_JOB_PRIORITY_FOREGROUND);
            _job.SetMinimumRetryDelay(5);
            _job.SetNoProgressTimeout(60);
        }

        /// <summary>
        /// Materializes the whole sequence first so the job receives all files in one AddFileSet
        /// call.
        /// </summary>
        public void AddFiles(IEnumerable<Item> items)
        {
            ThrowIfDisposed();
            var files = new List<BG_FILE_INFO>();
            foreach (var it in items)
            {
                files.Add(new BG_FILE_INFO
                {
                    RemoteName = it.Url,
                    LocalName = it.LocalPath
                });
            }

            // An empty sequence leaves the job untouched rather than sending a zero-length array.
            if (files.Count == 0)
                return;

            var arr = files.ToArray();
            ThrowIfFailed(_job.AddFileSet((uint)arr.Length, arr), "AddFileSet");
        }

        public void Resume()
        {
            ThrowIfDisposed();
            ThrowIfFailed(_job.Resume(), "Resume");
        }

        public State GetState()
        {
            ThrowIfDisposed();
            ThrowIfFailed(_job.GetState(out var s), "GetState");
            return (State)s;
        }

        public Progress GetProgress()
        {
            ThrowIfDisposed();
            ThrowIfFailed(_job.GetProgress(out var p), "GetProgress");
            return new Progress
            {
                BytesTransferred = p.BytesTransferred,
                BytesTotal = p.BytesTotal,
                FilesTransferred = p.FilesTransferred,
                FilesTotal = p.FilesTotal
            };
        }

        /// <summary>
        /// Yields null rather than throwing when the job reports no error object, returns any
        /// nonzero code, or any call throws; language ID 0 leaves the description language to the
        /// service.
        /// </summary>
        public string? GetError()
        {
            ThrowIfDisposed();
            try
            {
                if (_job.GetError(out var err) != 0 || err is null)
                    return null;
                err.GetErrorDescription(0, out var desc);
                return desc;
            }
            catch
            {
                return null;
            }
        }

        public void Complete()
        {
            ThrowIfDisposed();
            ThrowIfFailed(_job.Complete(), "Complete");
        }

        /// <summary>
        /// Best-effort and silent: a no-op after disposal, and both exceptions and the returned
        /// code are ignored, so it is safe to call from catch blocks in RunAsync.
        /// </summary>
        public void Cancel()
        {
            if (_disposed || _job is null)
                return;
            try
            {
                _job.Cancel();
            }
            catch
            {
            }
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static void CancelOwnedJobs(string displayNamePrefix)
        {
            // A null or empty prefix would match every job name, so the method refuses it up
            // front.
            if (string.IsNullOrEmpty(displayNamePrefix))
                return;
            IBackgroundCopyManager? manager = null;
            try
            {
                var managerType = Type.GetTypeFromCLSID(
                    new Guid("4991D34B-80A1-4291-83B6-3328366B9097"));
                if (managerType == null) return;
                manager = (IBackgroundCopyManager)Activator.CreateInstance(managerType)!;
                // All-users enumeration may be refused, for example without administrative rights,
                // so on failure or a null enumerator it retries with flags 0, which lists only the
                // caller's jobs.
                if (manager.EnumJobs(BG_JOB_ENUM_ALL_USERS, out var enumerator) < 0 || enumerator is null)
                {
                    if (manager.EnumJobs(0, out enumerator) < 0 || enumerator is null) return;
                }

                try
                {
                    while (true)
                    {
                        IBackgroundCopyJob? job;
                        uint fetched;
                        // Next returns a nonzero success code when the list is exhausted, so any
                        // nonzero result, a count other than one, or a null job ends the loop.
                        if (enumerator.Next(1, out job, out fetched) != 0 || fetched != 1 || job == null)
                            break;
                        try
                        {
                            string? name;
                            // Matching is ordinal and case-sensitive; jobs whose name cannot be
                            // read or is empty are skipped.
                            if (job.GetDisplayName(out name) == 0 && !string.IsNullOrEmpty(name) &&
                                name.StartsWith(displayNamePrefix, StringComparison.Ordinal))
                            {
                                try
                                {
                                    job.Cancel();
                                }
                                catch
                                {
                                }
                            }
                        }
                        finally
                        {
                            try
                            {
                                // Each fetched job is released in finally, whether it matched or
                                // not, so the loop holds at most one job reference at a time.
                                Marshal.ReleaseComObject(job);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                finally
                {
                    try
                    {
                        Marshal.ReleaseComObject(enumerator);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (manager != null)
                {
                    try
                    {
                        Marshal.ReleaseComObject(manager);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only after the job reaches Transferred and Complete succeeds; every other
        /// exit cancels the job or observes it already in Error or Cancelled, and returns false.
        /// </summary>
        public async Task<bool> RunAsync(
            Action<Progress>? onProgress = null,
            CancellationToken ct = default,
            int pollIntervalMs = 250,
            int stallTimeoutMs = 120_000)
        {
            // Resume runs outside the try, so a disposed instance or a failed Resume throws to the
            // caller instead of returning false.
            Resume();
            ulong lastBytes = 0;
            var sinceProgressMs = 0;
            try
            {
                while (true)
                {
                    if (ct.IsCancellationRequested)
                    {
                        Cancel();
                        return false;
                    }

                    var state = GetState();
                    var progress = GetProgress();
                    // The callback sees each poll's counters before the state is judged, so it
                    // also receives the final snapshot; an exception from it falls to the outer
                    // catch and cancels the job.
                    onProgress?.Invoke(progress);

                    if (state == State.Transferred)
                    {
                        Complete();
                        return true;
                    }

                    // TransientError, Suspended, Queued and Connecting keep the loop polling, so
                    // the stall timer is what eventually ends a job stuck in them.
                    if (state == State.Error || state == State.Cancelled)
                        return false;
                    if (progress.BytesTransferred > lastBytes)
                    {
                        lastBytes = progress.BytesTransferred;
                        sinceProgressMs = 0;
                    }
                    else if (stallTimeoutMs > 0)
                    {
                        // Stall time is estimated by adding one poll interval per poll with no new
                        // bytes, ignoring time spent in the COM calls; with 250 ms polls and a
                        // 120000 ms limit, 480 consecutive polls without growth cancel the job,
                        // and any increase resets the count to zero.
                        sinceProgressMs += pollIntervalMs;
                        if (sinceProgressMs >= stallTimeoutMs)
                        {
                            Cancel();
                            return false;
                        }
                    }

                    try
                    {
                        // Passing the token lets cancellation end the wait at once instead of
                        // after a full interval.
                        await Task.Delay(pollIntervalMs, ct);
                    }
                    catch (TaskCanceledException)
                    {
                        Cancel();
                        return false;
                    }
                }
            }
            catch
            {
                Cancel();
                return false;
            }
        }

        /// <summary>
        /// Disposal always cancels the job, so a download still in progress is abandoned; the flag
        /// is set first so a second Dispose or a later Cancel does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            if (_job is not null)
            {
                try
                {
                    _job.Cancel();
                }
                catch
                {
                }

                try
                {
                    Marshal.ReleaseComObject(_job);
                }
                catch
                {
                }

                // Fields are nulled after release so a repeated path cannot touch a released COM
                // object.
                _job = null!;
            }

            if (_manager is not null)
            {
                try
                {
                    Marshal.ReleaseComObject(_manager);
                }
                catch
                {
                }

                _manager = null!;
            }
        }

        private void ThrowIfDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(BitsTransfer));
        }

        private const uint BG_JOB_ENUM_ALL_USERS = 1; // BG_JOB_ENUM_ALL_USERS flag for EnumJobs

        /// <summary>
        /// Only negative codes count as failures, so success codes such as 1 pass; the message
        /// shows the code as eight hex digits of its 32-bit pattern, for example -1 prints as
        /// 0xFFFFFFFF.
        /// </summary>
        private static void ThrowIfFailed(int hr, string op)
        {
            if (hr < 0)
                throw new System.ComponentModel.Win32Exception(hr,
                    $"BITS {op} failed (HRESULT 0x{hr:X8})");
        }
    }
}
