using QuabeVio.HttpInstruments;
using QuabeVio.WorkshopKit.Data;

namespace QuabeVio.WorkshopKit.Logic;

/// <summary>
/// Lists and looks up workshop packages on the backend (/api/workshop/...). A failed list reads as
/// empty; a lookup that finds nothing throws, so the page shows why.
/// </summary>
public static class BfmeWorkshopQueryManager
{
    /// <summary>The backend, as for the rest of the program: QUABEVIO_SERVER_URL when set.</summary>
    internal static string ServerUrl => Environment.GetEnvironmentVariable("QUABEVIO_SERVER_URL") ?? "https://site.example";

    internal static Dictionary<string, string> Headers(BfmeWorkshopAuthInfo? auth) => new()
    {
        { "AuthAccountUuid", auth?.Uuid ?? "unauthenticated" },
        { "AuthAccountPassword", auth?.Password ?? "" },
    };

    internal static string Url(string path, params (string Key, string Value)[] query) =>
        ServerUrl + "/api/workshop/" + path
        + (query.Length == 0 ? "" : "?" + string.Join("&", query.Select(q => q.Key + "=" + Uri.EscapeDataString(q.Value))));

    internal static async Task<T?> GetJson<T>(BfmeWorkshopAuthInfo? auth, string path, params (string Key, string Value)[] query)
    {
        var headers = Headers(auth);
        headers.Add("CompressResponse", "true");
        return await HttpMarshal.GetJson<T>(Url(path, query), headers);
    }

    /// <summary>Every package, listed or not; the server answers it only for workshop admins.</summary>
    public static async Task<List<BfmeWorkshopEntryPreview>> QueryAll(BfmeWorkshopAuthInfo auth)
        => await GetJson<List<BfmeWorkshopEntryPreview>>(auth, "packages") ?? new();

    /// <summary>The packages an account owns.</summary>
    public static async Task<List<BfmeWorkshopEntryPreview>> Query(string ownerUuid)
        => await GetJson<List<BfmeWorkshopEntryPreview>>(null, "packages", ("owner", ownerUuid)) ?? new();

    /// <summary>One package with its version list.</summary>
    public static async Task<BfmeWorkshopEntryPreview> Get(string guid)
    {
        var preview = await GetJson<BfmeWorkshopEntryPreview?>(null, "package", ("guid", guid));
        return preview ?? throw new InvalidDataException("Package " + guid + " was not found.");
    }
}
