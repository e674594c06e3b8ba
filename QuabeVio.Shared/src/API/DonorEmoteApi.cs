using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Donations;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

/// <summary>Client wrapper for the /donor-subscription/emotes endpoints (T2 emote upload + admin review queue).</summary>
public static class DonorEmoteApi
{
    /// <summary>The caller's own Tier 2 emotes.</summary>
    public static async Task<List<DonorEmote>> GetMine(PlayerAuthenticationInfo authInfo)
        => await HttpUtils.GetJson<List<DonorEmote>>(authInfo, "donor-subscription/emotes") ?? new();

    /// <summary>Upload a PNG emote. Returns the queue row plus a status: "ok" on success, otherwise the server's reply.</summary>
    public static async Task<(DonorEmote? emote, string status)> Upload(PlayerAuthenticationInfo authInfo, string shortcode, byte[] pngBytes)
    {
        // A null shortcode becomes an empty string and null bytes become an empty base64 payload,
        // so the request is always well formed.
        var body = new Dictionary<string, string>
        {
            ["shortcode"] = shortcode ?? "",
            ["pngBase64"] = Convert.ToBase64String(pngBytes ?? Array.Empty<byte>()),
        };
        string txt = await HttpUtils.SetString(authInfo, "donor-subscription/emotes", JsonConvert.SerializeObject(body)) ?? "";
        // A JSON object means the upload was queued; anything else is passed back as the status
        // text.
        if (txt.StartsWith("{"))
        {
            // This can yield a null emote paired with "ok" if the object doesn't deserialize.
            var emote = JsonConvert.DeserializeObject<DonorEmote>(txt);
            return (emote, "ok");
        }
        return (null, txt);
    }

    /// <summary>Self-delete own Tier 2 emote.</summary>
    public static async Task<string> DeleteOwn(PlayerAuthenticationInfo authInfo, string emoteId)
        => await HttpUtils.Delete(authInfo, "donor-subscription/emotes", emoteId);

    /// <summary>Admin review queue. Auth enforced server-side.</summary>
    public static async Task<List<DonorEmote>> GetPendingQueue(PlayerAuthenticationInfo authInfo)
        => await HttpUtils.GetJson<List<DonorEmote>>(authInfo, "donations/emotes") ?? new();

    /// <summary>Approved emotes for the chat parser.</summary>
    public static async Task<List<DonorEmote>> GetApproved(PlayerAuthenticationInfo authInfo)
        => await HttpUtils.GetJson<List<DonorEmote>>(authInfo, "donations/emotes_approved") ?? new();

    /// <summary>
    /// The note is optional and sent empty by default, unlike Reject where it is required.
    /// </summary>
    public static async Task<string> Approve(PlayerAuthenticationInfo authInfo, string emoteId, string note = "")
        => await HttpUtils.SetString(authInfo, "donations/approve", JsonConvert.SerializeObject(
            new Dictionary<string, string?> { ["emoteId"] = emoteId, ["note"] = note ?? "" }));

    /// <summary>
    /// The note is the rejection reason; null is sent as an empty string.
    /// </summary>
    public static async Task<string> Reject(PlayerAuthenticationInfo authInfo, string emoteId, string note)
        => await HttpUtils.SetString(authInfo, "donations/reject", JsonConvert.SerializeObject(
            new Dictionary<string, string?> { ["emoteId"] = emoteId, ["note"] = note ?? "" }));

    /// <summary>
    /// The ban is by user uuid, not by emote, so it covers the uploader rather than a single
    /// upload.
    /// </summary>
    public static async Task<string> BanUploader(PlayerAuthenticationInfo authInfo, string userUuid)
        => await HttpUtils.SetString(authInfo, "donations/ban", JsonConvert.SerializeObject(
            new Dictionary<string, string?> { ["userUuid"] = userUuid }));

    /// <summary>Tier-shared emote catalog, so any client can render them. Empty when nothing comes back.</summary>
    public static async Task<List<DonorEmote>> GetCatalog(PlayerAuthenticationInfo authInfo)
        => await HttpUtils.GetJson<List<DonorEmote>>(authInfo, "donations/emotes_catalog") ?? new();

    /// <summary>T2 clan rosters, for the alliance-chat banner coloring. Empty on failure.</summary>
    public static async Task<Dictionary<string, List<string>>> GetClanMembers(PlayerAuthenticationInfo authInfo)
    {
        // Any exception is swallowed here so a failed roster fetch leaves banner coloring plain
        // instead of breaking chat.
        try { return await HttpUtils.GetJson<Dictionary<string, List<string>>>(authInfo, "donations/emotes_clans") ?? new(); }
        catch { return new Dictionary<string, List<string>>(); }
    }
}
