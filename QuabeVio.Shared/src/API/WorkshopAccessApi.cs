/*
 * Sends a player's request for Workshop upload access, replies on that request, and reads back the
 * caller's own request state, all through HttpUtils with the player's credentials. Submit and
 * Reply turn any exception into an empty string, so a thrown failure looks the same to the caller
 * as an empty server answer. GetMyStatus returns null on any failure, and that null is what lets a
 * client keep the state it already had.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Reports;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

// Asking to upload to the Workshop.
public static class WorkshopAccessApi
{
    public static async Task<string> Submit(PlayerAuthenticationInfo authInfo, WorkshopAccessRequest request)
    {
        try
        {
            // The whole request object is serialized with Newtonsoft, and the reply text comes
            // back unchanged.
            return await HttpUtils.SetString(authInfo, "workshop-access/request", JsonConvert.SerializeObject(request));
        }
        catch (Exception)
        {
            return "";
        }
    }

    public static async Task<string> Reply(PlayerAuthenticationInfo authInfo, string requestId, string text)
    {
        try
        {
            // Null arguments become empty strings, so the JSON body has both keys even when the
            // caller passed none.
            var body = new Dictionary<string, string>
            {
                ["requestId"] = requestId ?? "",
                ["text"] = text ?? ""
            };

            return await HttpUtils.SetString(authInfo, "workshop-access/reply", JsonConvert.SerializeObject(body));
        }
        catch (Exception)
        {
            return "";
        }
    }

    // The caller's own request state. A network or server hiccup returns null so the client can
    // keep what it already knew.
    public static async Task<WorkshopAccessRequestStatus?> GetMyStatus(PlayerAuthenticationInfo authInfo)
    {
        try
        {
            var text = await HttpUtils.GetString(authInfo, "workshop-access/myStatus");
            // The first character of the reply must be '{'. An empty body or a plain-text reply
            // such as "error" yields null instead of reaching the deserializer.
            if (string.IsNullOrEmpty(text) || text[0] != '{') return null;
            return JsonConvert.DeserializeObject<WorkshopAccessRequestStatus>(text);
        }
        catch (Exception)
        {
            return null;
        }
    }
}
