using QuabeVio.WorkshopKit.Data;

namespace QuabeVio.WorkshopKit.Logic;

public static class BfmeWorkshopDownloadManager
{
    /// <summary>
    /// The full entry of a package: "guid" for its latest version, "guid:version" for that one.
    /// Throws when the server has no such entry.
    /// </summary>
    public static async Task<BfmeWorkshopEntry> Download(string package)
    {
        int colon = package.IndexOf(':');
        var query = colon < 0
            ? new[] { ("guid", package) }
            : new[] { ("guid", package[..colon]), ("version", package[(colon + 1)..]) };
        var entry = await BfmeWorkshopQueryManager.GetJson<BfmeWorkshopEntry?>(null, "download", query);
        return entry ?? throw new InvalidDataException("Package " + package + " was not found.");
    }
}
