/*
 * Wraps the donation-link HTTP routes for both the donor side and the admin queue. Reads go
 * through HttpUtils.GetJson. Writes post a flat JSON object of strings through
 * HttpUtils.SetString. Donor actions (request, remove, ask, withdraw) share Act, which turns the
 * reply into a DonationLinkResult. Admin actions hand back the raw reply string. Each null string
 * argument is sent as empty text, so every key is always present in the body.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Donations;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

/// <summary>Donor-side (and admin queue) of the donation links feature.</summary>
public static class DonationLinksApi
{
    /// <summary>
    /// There is no ?? fallback here, unlike AdminClaims, so whatever GetJson yields, null included,
    /// reaches the caller.
    /// </summary>
    public static async Task<DonationLinkPanel> Get(PlayerAuthenticationInfo authInfo)
        => await HttpUtils.GetJson<DonationLinkPanel>(authInfo, "donation-links");

    public static Task<DonationLinkResult> RequestLink(PlayerAuthenticationInfo authInfo, string email)
        => Act(authInfo, "donation-links/request", new() { ["email"] = email ?? "" });

    public static Task<DonationLinkResult> Remove(PlayerAuthenticationInfo authInfo, string email)
        => Act(authInfo, "donation-links/remove", new() { ["email"] = email ?? "" });

    /// <summary>
    /// Amount and paidOn are passed through as the caller typed them, with no parsing or checks
    /// here.
    /// </summary>
    public static Task<DonationLinkResult> Ask(PlayerAuthenticationInfo authInfo, string email, string amount, string paidOn, string note)
        => Act(authInfo, "donation-links/ask", new()
        {
            ["email"] = email ?? "",
            ["amount"] = amount ?? "",
            ["paidOn"] = paidOn ?? "",
            ["note"] = note ?? "",
        });

    public static Task<DonationLinkResult> Withdraw(PlayerAuthenticationInfo authInfo, string id)
        => Act(authInfo, "donation-links/withdraw", new() { ["id"] = id ?? "" });

    /// <summary>
    /// An empty list replaces a null reply, so callers can enumerate the result without a null
    /// check.
    /// </summary>
    public static async Task<List<AdminDonationClaim>> AdminClaims(PlayerAuthenticationInfo authInfo)
        => await HttpUtils.GetJson<List<AdminDonationClaim>>(authInfo, "donation-links/adminClaims") ?? [];

    /// <summary>Returns "ok" or "invalid" (already decided / bad ids).</summary>
    public static async Task<string> AdminLink(PlayerAuthenticationInfo authInfo, string requestId, string donationId)
        => await HttpUtils.SetString(authInfo, "donation-links/adminLink",
            JsonConvert.SerializeObject(new Dictionary<string, string> { ["requestId"] = requestId ?? "", ["donationId"] = donationId ?? "" }));

    /// <summary>
    /// The reply string is passed through unchanged, as in AdminLink.
    /// </summary>
    public static async Task<string> AdminDecline(PlayerAuthenticationInfo authInfo, string requestId, string note)
        => await HttpUtils.SetString(authInfo, "donation-links/adminDecline",
            JsonConvert.SerializeObject(new Dictionary<string, string> { ["requestId"] = requestId ?? "", ["note"] = note ?? "" }));

    /// <summary>Owner-only: email the donor an "is this really you?" confirmation. Returns "ok" or an error.</summary>
    public static async Task<string> AdminMailDonor(PlayerAuthenticationInfo authInfo, string donationId)
        => await HttpUtils.SetString(authInfo, "donation-links/adminMailDonor",
            JsonConvert.SerializeObject(new Dictionary<string, string> { ["donationId"] = donationId ?? "" }));

    /// <summary>Run a donor POST action; soft failure (body wasn't the result JSON) yields { Ok = false }.</summary>
    private static async Task<DonationLinkResult> Act(PlayerAuthenticationInfo authInfo, string route, Dictionary<string, string> body)
    {
        // SetString may return null, which the check below handles. The body is one JSON object,
        // for example {"id":"42"} for Withdraw.
        string r = await HttpUtils.SetString(authInfo, route, JsonConvert.SerializeObject(body));
        // Only text beginning with '{' is treated as a result object, so a plain reply such as
        // "invalid" goes straight to the failure result.
        if (r != null && r.StartsWith("{"))
        {
            // A malformed body throws inside DeserializeObject and the exception is swallowed, so
            // it falls through to the failure result. A literal JSON null becomes a default
            // DonationLinkResult instead.
            try { return JsonConvert.DeserializeObject<DonationLinkResult>(r) ?? new(); } catch { }
        }
        // The raw reply is dropped and Message is left blank, so callers cannot show the server's
        // text for this case.
        return new DonationLinkResult { Ok = false, Message = "" };
    }
}
