using System.Net.Http;
using System.Text.Json;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

/// <summary>Client wrapper for the verified email-change endpoints (the in-CLI Account → Email UI, and admin review).</summary>
public static class EmailChangeApi
{
    public static async Task<EmailChangeStatus?> GetMyStatus(PlayerAuthenticationInfo authInfo)
    {
        // Null covers both "no request" and a failed fetch, since exceptions are swallowed.
        try { return await HttpUtils.GetJson<EmailChangeStatus>(authInfo, "email-change/myStatus"); }
        catch (Exception) { return null; }
    }

    /// <summary>Start (or restart) a request. `hasOldAddress`: true when the user can still read mail at the old address. Returns the status string.</summary>
    public static Task<string> Request(PlayerAuthenticationInfo authInfo, string newEmail, bool hasOldAddress)
        => Post(authInfo, "email-change/request", new Dictionary<string, string>
        {
            ["newEmail"] = newEmail ?? "",
            ["oldAccess"] = hasOldAddress ? "yes" : "no"
        });

    /// <summary>
    /// Re-sends the verification for the current pending request; the empty body still posts as
    /// "{}".
    /// </summary>
    public static Task<string> Resend(PlayerAuthenticationInfo authInfo)
        => Post(authInfo, "email-change/resend", new Dictionary<string, string>());

    public static Task<string> Cancel(PlayerAuthenticationInfo authInfo)
        => Post(authInfo, "email-change/cancel", new Dictionary<string, string>());

    public static async Task<EmailChangeAdminList?> AdminList(PlayerAuthenticationInfo authInfo, string view)
    {
        // A null view falls back to "waiting"; the value is escaped because it goes into the query
        // string.
        try { return await HttpUtils.GetJson<EmailChangeAdminList>(authInfo, "email-change/adminList?view=" + Uri.EscapeDataString(view ?? "waiting")); }
        catch (Exception) { return null; }
    }

    /// <summary>Inspect ("reveal") — fetch old/new emails on demand. Nulls on any failure.</summary>
    public static async Task<(string oldEmail, string newEmail)?> AdminReveal(PlayerAuthenticationInfo authInfo, string requestId)
    {
        // Any exception comes back as null, so callers cannot tell a network failure from a
        // missing request.
        try
        {
            var d = await HttpUtils.GetJson<Dictionary<string, string>>(authInfo, "email-change/adminReveal?id=" + Uri.EscapeDataString(requestId ?? ""));
            // Explicit branch — getting null/missing emails for a request should look like an error to the caller, not silently
            // return empty strings.
            if (d == null || !d.TryGetValue("oldEmail", out var o) || !d.TryGetValue("newEmail", out var n)) return null;
            // Keys present with null values are turned into empty strings; only missing keys
            // return null.
            return (o ?? "", n ?? "");
        }
        catch (Exception) { return null; }
    }

    /// <summary>
    /// The note goes with the decision; a null note is sent as an empty string.
    /// </summary>
    public static Task<string> AdminApprove(PlayerAuthenticationInfo authInfo, string requestId, string note)
        => Post(authInfo, "email-change/adminApprove", new Dictionary<string, string> { ["requestId"] = requestId ?? "", ["note"] = note ?? "" });

    public static Task<string> AdminDeny(PlayerAuthenticationInfo authInfo, string requestId, string note)
        => Post(authInfo, "email-change/adminDeny", new Dictionary<string, string> { ["requestId"] = requestId ?? "", ["note"] = note ?? "" });

    /// <summary>
    /// Every post returns a string: a thrown error or a null reply both become "", which never
    /// equals a success status.
    /// </summary>
    private static async Task<string> Post(PlayerAuthenticationInfo authInfo, string path, Dictionary<string, string> body)
    {
        try { return await HttpUtils.SetString(authInfo, path, JsonConvert.SerializeObject(body)) ?? ""; }
        catch (Exception) { return ""; }
    }
}
