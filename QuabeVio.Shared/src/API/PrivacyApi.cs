/*
 * Reads and changes account-deletion and terms-acceptance state. GetStatus and GetExportJson
 * return null on any exception. The three POST actions share Post, which sends an empty body and
 * turns an exception into "", and Parse, which maps the reply to (ok, message). PrivacyStatus
 * holds millisecond timestamps, where DeletionPending reads 0 as "not yet".
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json.Linq;

namespace QuabeVio.Shared.API;

// Deletion and terms status shape.
public class PrivacyStatus
{
    public long deletionRequestedAtMs { get; set; }
    public long deletionDueAtMs { get; set; }
    public long anonymisedAtMs { get; set; }
    public int graceDays { get; set; }
    public string termsVersionAccepted { get; set; } = "";
    public string currentTermsVersion { get; set; } = "";
    public bool needsTermsAcceptance { get; set; }

    /// <summary>
    /// True only between request and anonymisation. For example, requested 1000 and anonymised 0
    /// gives true; once anonymisedAtMs is set, it gives false.
    /// </summary>
    public bool DeletionPending => deletionRequestedAtMs > 0 && anonymisedAtMs == 0;
}

public static class PrivacyApi
{
    public static async Task<PrivacyStatus?> GetStatus(PlayerAuthenticationInfo authInfo)
    {
        try
        {
            // Any exception from the request is swallowed, so an unreachable server and a missing
            // status both come back as null.
            return await HttpUtils.GetJson<PrivacyStatus>(authInfo, "privacy/status");
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static async Task<(bool ok, string message)> RequestDeletion(PlayerAuthenticationInfo authInfo)
    {
        return Parse(await Post(authInfo, "privacy/request_deletion"));
    }

    public static async Task<(bool ok, string message)> CancelDeletion(PlayerAuthenticationInfo authInfo)
    {
        return Parse(await Post(authInfo, "privacy/cancel_deletion"));
    }

    public static async Task<(bool ok, string message)> AcceptTerms(PlayerAuthenticationInfo authInfo)
    {
        return Parse(await Post(authInfo, "privacy/accept_terms"));
    }

    // Pretty-printed JSON of the full export, or null on failure.
    public static async Task<string?> GetExportJson(PlayerAuthenticationInfo authInfo)
    {
        try
        {
            var obj = await HttpUtils.GetJson<JObject>(authInfo, "privacy/export");
            // The parsed object is re-serialized with indentation, and a null result stays null.
            return obj?.ToString(Newtonsoft.Json.Formatting.Indented);
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static async Task<string> Post(PlayerAuthenticationInfo authInfo, string path)
    {
        try
        {
            return await HttpUtils.SetString(authInfo, path, "");
        }
        catch (Exception)
        {
            // An exception becomes "", which Parse rejects with the same generic message it uses
            // for a null reply.
            return "";
        }
    }

    private static (bool ok, string message) Parse(string response)
    {
        if (response == null)
            return (false, "Couldn't reach the server. Try again in a moment.");
        // The prefix is cut off to leave the server's text. For example, "ok:Done" gives (true,
        // "Done") and "error:Too soon" gives (false, "Too soon"); any other reply gets the generic
        // message.
        if (response.StartsWith("ok:"))
            return (true, response.Substring(3));
        if (response.StartsWith("error:"))
            return (false, response.Substring(6));
        return (false, "Couldn't reach the server. Try again in a moment.");
    }
}
