/*
 * Holds the web calls of CustomMapsApi for catalogs, boards, map requests and their review, saving
 * maps, setup options and image upload. Reads go through HttpUtils.GetJson with query parameters,
 * and most of them put an empty object or list in place of a null reply, so callers rarely get
 * null even where the signature allows it. Writes serialize a JSON body for HttpUtils.SetString
 * and read a plain-text reply. Some map "ok" to "" for success, while others hand back the raw
 * reply. Null string arguments are sent as "".
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.CustomMaps;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

public static partial class CustomMapsApi
{
    /// <summary>The full catalog for a game.</summary>
    public static async Task<CustomMapsCatalog?> GetCatalog(PlayerAuthenticationInfo authInfo, string game)
    {
        // The fallback catalog keeps the requested game name, so the caller can still tell which
        // game an empty result belongs to.
        CustomMapsCatalog? catalog = await HttpUtils.GetJson<CustomMapsCatalog>(authInfo, "custommaps/catalog", new Dictionary<string, string> { { "game", game ?? "" } });
        return catalog ?? new CustomMapsCatalog { Game = game ?? "" };
    }

    /// <summary>One leaderboard board.</summary>
    public static async Task<CustomMapBoard?> GetBoard(PlayerAuthenticationInfo authInfo, string mapId)
    {
        CustomMapBoard? board = await HttpUtils.GetJson<CustomMapBoard>(authInfo, "custommaps/board", new Dictionary<string, string> { { "id", mapId ?? "" } });
        // As with the catalog, an empty board still carries the requested map id.
        return board ?? new CustomMapBoard { MapId = mapId ?? "" };
    }

    public static async Task<List<CustomMapPatchChoice>> GetRequestPatches(PlayerAuthenticationInfo authInfo, string game)
    {
        List<CustomMapPatchChoice>? l = await HttpUtils.GetJson<List<CustomMapPatchChoice>>(authInfo, "custommaps/requestPatches", new Dictionary<string, string> { { "game", game ?? "" } });
        return l ?? new List<CustomMapPatchChoice>();
    }

    public static async Task<List<CustomMapRequest>> GetMyRequests(PlayerAuthenticationInfo authInfo)
    {
        List<CustomMapRequest>? l = await HttpUtils.GetJson<List<CustomMapRequest>>(authInfo, "custommaps/myRequests");
        return l ?? new List<CustomMapRequest>();
    }

    /// <summary>Submit a request with its .zip in one go, returns "" if created, else the error.</summary>
    public static async Task<string> SubmitRequest(PlayerAuthenticationInfo authInfo, CustomMapRequest request, string fileName, byte[] zipBytes)
    {
        // The object-valued dictionary lets the request serialize as a nested object next to the
        // string fields. The zip goes inline as base64, about 4/3 of its size (3 bytes become 4
        // characters), and a null array is sent as an empty string.
        string r = await HttpUtils.SetString(authInfo, "custommaps/request", JsonConvert.SerializeObject(new Dictionary<string, object?>
        {
            ["request"] = request,
            ["fileName"] = fileName ?? "",
            ["zipBase64"] = Convert.ToBase64String(zipBytes ?? Array.Empty<byte>()),
        }));
        string s = r ?? "";
        // "ok" means created and maps to "". A null or empty reply becomes "upload_failed". Any
        // other text is passed back as the error.
        return s == "ok" ? "" : (string.IsNullOrEmpty(s) ? "upload_failed" : s);
    }

    public static async Task<string> WithdrawRequest(PlayerAuthenticationInfo authInfo, long id)
    {
        // The anonymous object serializes as {"id":n}. The reply is returned as is, with no "ok"
        // mapping.
        string r = await HttpUtils.SetString(authInfo, "custommaps/withdrawRequest", JsonConvert.SerializeObject(new { id }));
        return r ?? "";
    }

    public static async Task<List<CustomMapRequest>> GetRequests(PlayerAuthenticationInfo authInfo, string status = "")
    {
        List<CustomMapRequest>? l = await HttpUtils.GetJson<List<CustomMapRequest>>(authInfo, "custommaps/requests", new Dictionary<string, string> { { "status", status ?? "" } });
        return l ?? new List<CustomMapRequest>();
    }

    /// <summary>"" if the status changed, else the error.</summary>
    public static async Task<string> ReviewRequest(PlayerAuthenticationInfo authInfo, long id, string status, string note)
    {
        string r = await HttpUtils.SetString(authInfo, "custommaps/reviewRequest", JsonConvert.SerializeObject(new { id, status, note = note ?? "" }));
        string s = r ?? "";
        // The same mapping as SubmitRequest, except that an empty reply reads as "no_response".
        return s == "ok" ? "" : (s == "" ? "no_response" : s);
    }

    /// <summary>The stored .zip of a request, or null. First bytes are checked for the zip signature, this is
    /// only ever zip files.</summary>
    public static async Task<byte[]?> DownloadRequestFile(PlayerAuthenticationInfo authInfo, long id)
    {
        byte[]? bytes = await HttpUtils.GetBytes(authInfo, "custommaps/requestFile", new Dictionary<string, string> { { "id", id.ToString() } });
        // At least four bytes are required, but only the first two are compared against the zip
        // signature letters 'P' and 'K'. Anything else gives null.
        if (bytes == null || bytes.Length < 4) return null;
        if (bytes[0] != (byte)'P' || bytes[1] != (byte)'K') return null;
        return bytes;
    }

    /// <summary>The maps, keyed by id.</summary>
    public static async Task<Dictionary<string, CustomMap>> GetMaps(PlayerAuthenticationInfo authInfo)
    {
        Dictionary<string, CustomMap>? maps = await HttpUtils.GetJson<Dictionary<string, CustomMap>>(authInfo, "custommaps");
        return maps ?? new Dictionary<string, CustomMap>();
    }

    /// <summary>Removes a team from a leaderboard, returns the server's answer.</summary>
    public static async Task<string> DeleteLeaderboardTeam(PlayerAuthenticationInfo authInfo, string mapId, List<string> members)
    {
        string r = await HttpUtils.SetString(authInfo, "custommaps/lbDeleteTeam", JsonConvert.SerializeObject(new { mapId, members }));
        return r ?? "";
    }

    /// <summary>
    /// Discards the reply that SaveMaps returns.
    /// </summary>
    public static async Task UpdateMaps(PlayerAuthenticationInfo authInfo, List<CustomMap> maps)
    {
        await SaveMaps(authInfo, maps);
    }

    public static async Task<string> SaveMaps(PlayerAuthenticationInfo authInfo, List<CustomMap> maps)
    {
        // The maps are sent keyed by Id, the same shape that GetMaps reads back. Two maps with the
        // same Id, or a null Id, make ToDictionary throw before any request is sent.
        string r = await HttpUtils.SetString(authInfo, "custommaps", JsonConvert.SerializeObject(maps.ToDictionary(m => m.Id, m => m)));
        return r ?? "";
    }

    /// <param name="patchKey">The patch to get the setup options for.</param>
    public static async Task<CustomMapSetupOptions?> GetSetupOptions(PlayerAuthenticationInfo authInfo, string patchKey)
    {
        CustomMapSetupOptions? o = await HttpUtils.GetJson<CustomMapSetupOptions>(authInfo, "custommaps/setupOptions", new Dictionary<string, string> { { "patch", patchKey ?? "" } });
        return o ?? new CustomMapSetupOptions();
    }

    /// <summary>Uploads a .jpg/.png, returns (url, error).</summary>
    public static async Task<(string? Url, string Error)> UploadImage(PlayerAuthenticationInfo authInfo, string extension, byte[] imageBytes)
    {
        // Neither argument is guarded, and Convert.ToBase64String throws on a null array.
        string r = await HttpUtils.SetString(authInfo, "custommaps/upload_image", JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            ["extension"] = extension,
            ["imageBase64"] = Convert.ToBase64String(imageBytes),
        })) ?? "";
        // Success requires an object reply with a non-empty "url". Malformed JSON that starts with
        // "{" throws from DeserializeObject, and that exception is not caught here.
        if (r.StartsWith("{"))
        {
            Dictionary<string, string>? resp = JsonConvert.DeserializeObject<Dictionary<string, string>>(r);
            if (resp != null && resp.TryGetValue("url", out string? u) && !string.IsNullOrEmpty(u)) return (u, "");
        }

        // Any other reply, including an object without a url, becomes the error text, with a null
        // Url.
        return (null, r);
    }
}
