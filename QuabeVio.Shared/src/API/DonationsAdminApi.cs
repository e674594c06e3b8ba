using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Donations;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

/// <summary>
/// Staff-side donation tools; every call carries the caller's auth and the server decides who may
/// use it.
/// </summary>
public static class DonationsAdminApi
{
    /// <summary>
    /// A null status is sent as an empty string, so the query key is always present.
    /// </summary>
    public static async Task<AdminCryptoSnapshot> GetCrypto(PlayerAuthenticationInfo authInfo, string status)
        => await HttpUtils.GetJson<AdminCryptoSnapshot>(
            authInfo,
            "donations/crypto",
            new Dictionary<string, string?> { ["status"] = status ?? "" });

    /// <summary>
    /// The request object is serialized as is, so its property names must match what the server
    /// expects.
    /// </summary>
    public static async Task<string> CryptoAction(PlayerAuthenticationInfo authInfo, object request)
        => await HttpUtils.SetString(authInfo, "donations/cryptoAction", JsonConvert.SerializeObject(request)) ?? "";

    /// <summary>
    /// A null reply becomes an empty string, so callers can test the result without a null check.
    /// </summary>
    public static async Task<string> AssignDonation(PlayerAuthenticationInfo authInfo, string donationId, string userUuid)
        => await HttpUtils.SetString(
            authInfo,
            "donations/assign",
            JsonConvert.SerializeObject(new Dictionary<string, string?>
            {
                ["donationId"] = donationId,
                ["userUuid"] = userUuid
            }))
            ?? "";

    /// <summary>Recent donations (any status), for the admin Crypto page tables.</summary>
    public static async Task<List<Donation>> GetRecent(PlayerAuthenticationInfo authInfo)
        => await HttpUtils.GetJson<List<Donation>>(authInfo, "donations") ?? [];

    /// <summary>Look up the subscription record for ANY user (admin tool).</summary>
    public static async Task<DonorSubscription?> GetSubscription(PlayerAuthenticationInfo authInfo, string userUuid)
    {
        // Null when the user has no record or the fetch fails; the two cases look the same here.
        var d = await HttpUtils.GetJson<DonorSubscription>(
            authInfo,
            "donations/subscription",
            new Dictionary<string, string?> { ["userUuid"] = userUuid });
        return d;
    }

    /// <summary>Grant (or extend) a donor subscription manually. <paramref name="isAnonymous"/> defaults to TRUE —
    /// admin grants are usually gifts given without the recipient asking for attention. Returns true on success.</summary>
    public static async Task<bool> Grant(PlayerAuthenticationInfo authInfo, string userUuid, int months, int noteCents = 0, bool isAnonymous = true)
    {
        // Numbers and the flag travel as strings; for example, months 3 and isAnonymous true
        // become "3" and "true".
        var r = await HttpUtils.SetString(authInfo, "donations/grant", JsonConvert.SerializeObject(new Dictionary<string, string?>
        {
            ["userUuid"] = userUuid,
            ["months"] = months.ToString(),
            ["noteCents"] = noteCents.ToString(),
            ["isAnonymous"] = isAnonymous ? "true" : "false"
        }));
        // Only the exact reply "ok" counts as success; any other text, including null, returns
        // false.
        return r == "ok";
    }

    /// <summary>Flip the anonymous flag on an existing donation row (audit correction).</summary>
    public static async Task<string> SetAnonymous(PlayerAuthenticationInfo authInfo, string donationId, bool isAnonymous)
        => await HttpUtils.SetString(authInfo, "donations/anonymous", JsonConvert.SerializeObject(new Dictionary<string, string?>
        {
            ["donationId"] = donationId,
            ["isAnonymous"] = isAnonymous ? "true" : "false"
        }));

    /// <summary>Refund a confirmed donation. Returns "ok" or an error string.</summary>
    public static async Task<string> Refund(PlayerAuthenticationInfo authInfo, string donationId)
        => await HttpUtils.SetString(authInfo, "donations/refund",
            JsonConvert.SerializeObject(new Dictionary<string, string?> { ["donationId"] = donationId }));

    /// <summary>Owner-only: clear a user's T2 cosmetic customizations back to defaults. Returns true on success.</summary>
    public static async Task<bool> ResetPicks(PlayerAuthenticationInfo authInfo, string userUuid)
    {
        // Same contract as Grant: only an exact "ok" reply is success.
        var r = await HttpUtils.SetString(authInfo, "donations/reset_picks", JsonConvert.SerializeObject(
            new Dictionary<string, string?> { ["userUuid"] = userUuid }));
        return r == "ok";
    }
}
