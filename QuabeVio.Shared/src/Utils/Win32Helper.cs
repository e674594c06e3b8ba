using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace QuabeVio.Shared.Utils;

/// <summary>
/// P/Invoke declarations for the Win32 Restart Manager API (<c>rstrtmgr.dll</c>), used to find
/// the processes locking a file.
/// </summary>
#if WINDOWS
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
#endif
internal static class Win32Helper
{
    /// <summary>
    /// Reboot reason: no reboot required.
    /// </summary>
    public const int RmRebootReasonNone = 0;

    /// <summary>
    /// RmGetList's answer when the process array was too small for every locking process.
    /// </summary>
    public const int ERROR_MORE_DATA = 234;

    public const int CCH_RM_MAX_APP_NAME = 255;
    public const int CCH_RM_MAX_SVC_NAME = 63;

    /// <summary>
    /// Process type classifications used by the Restart Manager.
    /// </summary>
    public enum RM_APP_TYPE
    {
        RmUnknownApp = 0,
        RmMainWindow = 1,
        RmOtherWindow = 2,
        RmService = 3,
        RmExplorer = 4,
        RmConsole = 5,
        RmCritical = 1000
    }

    /// <summary>
    /// Identifies a unique process by its PID and start time.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RM_UNIQUE_PROCESS
    {
        public int dwProcessId;
        public FILETIME ProcessStartTime;
    }

    /// <summary>
    /// Contains information about an application using one of the registered resources.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct RM_PROCESS_INFO
    {
        public RM_UNIQUE_PROCESS Process;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_APP_NAME + 1)]
        public string strAppName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_SVC_NAME + 1)]
        public string strServiceShortName;

        public RM_APP_TYPE ApplicationType;
        public uint AppStatus;
        public uint TSSessionId;

        [MarshalAs(UnmanagedType.Bool)]
        public bool bRestartable;
    }

    /// <summary>
    /// Registers a list of files as a resource for an active Restart Manager session.
    /// </summary>
    [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
    public static extern int RmRegisterResources(
        uint pSessionHandle,
        uint nFiles,
        string[] rgsFilenames,
        uint nApplications,
        [In] RM_UNIQUE_PROCESS[] rgApplications,
        uint nServices,
        string[] rgsServiceNames);

    /// <summary>
    /// Initialization and teardown for Restart Manager sessions.
    /// </summary>
    [DllImport("rstrtmgr.dll", CharSet = CharSet.Auto)]
    public static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);

    [DllImport("rstrtmgr.dll")]
    public static extern int RmEndSession(uint pSessionHandle);

    /// <summary>
    /// Retrieves a list of all processes currently locking the specified resources.
    /// </summary>
    [DllImport("rstrtmgr.dll")]
    public static extern int RmGetList(
        uint dwSessionHandle,
        out uint pnProcInfoNeeded,
        ref uint pnProcInfo,
        [In, Out] RM_PROCESS_INFO[] rgAffectedApps,
        ref uint lpdwRebootReasons);
}
