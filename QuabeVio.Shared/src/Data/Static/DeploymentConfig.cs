/*
 * Compile-time constants for the deployment: the API, admin and file hosts, a server address,
 * app-data and launcher names, download links for four programs, a community link, ad switches and
 * a donation link. Being const, these values are copied into each assembly that uses them, so
 * changing one means rebuilding those assemblies too.
 */
namespace QuabeVio.Shared.Data.Static;

// Build-time branding and deployment constants.
public static class DeploymentConfig
{
    // Arena API and download host.
    public const string ArenaServerHost = "https://arena.example";
    public const string AdminWebHost = "https://admin.arena.example";

    public const string ArenaServerAddress = "203.0.113.10";

    public const string AppDataFolderSuffix = "";
    public const string LauncherAppDataFolder = "BFME All In One Launcher";

    public const string LauncherMutexName = "";
    public const string LauncherPipeName = "";

    /// <summary>
    /// All four download links sit under the same host as ArenaFilesHost, so moving that host means
    /// editing each link as well.
    /// </summary>
    public const string DownloadAllInOneLauncherUrl = "https://files.arena.example/downloads/AllInOneLauncherSetup.exe";
    public const string DownloadOnlinePortalUrl = "https://files.arena.example/downloads/OnlinePortal.exe";
    public const string DownloadWorkshopStudioUrl = "https://files.arena.example/downloads/WorkshopStudio.exe";
    public const string DownloadMissionControlUrl = "https://files.arena.example/downloads/MissionControl.exe";

    public const string DiscordCommunityUrl = "https://arena.example/discord";

    public const string ArenaFilesHost = "https://files.arena.example";

    // Monetisation kill-switches.
    public const bool ShowAdsInApp = false;
    /// <summary>
    /// As const bools these settle their branches at compile time. Both are false here, so ads stay
    /// off in the app and on the site.
    /// </summary>
    public const bool ShowAdsOnSite = false;

    // Ko-fi donation page, opened in the player's own browser.
    public const string KoFiDonateUrl = "https://ko-fi.com/example-donations";
}
