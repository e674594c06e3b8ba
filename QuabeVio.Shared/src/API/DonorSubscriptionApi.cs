/*
 * Calls the donor-subscription routes for the signed-in player's own record, cosmetic picks,
 * YouTube channel, one donor's profile stats and the supporters roster. It also defines the DTOs
 * those GETs deserialize into. Reads go through HttpUtils.GetJson and can come back null. The two
 * writes post a flat JSON object of strings. When the reply begins with '{', they parse it as the
 * updated DonorSubscription; otherwise they return null.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Donations;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

public static class DonorSubscriptionApi
{
    public static async Task<DonorSubscription?> GetOwn(PlayerAuthenticationInfo authInfo)
    {
        // There is no fallback, so a null from GetJson is passed straight to the caller.
        var d = await HttpUtils.GetJson<DonorSubscription>(authInfo, "donor-subscription");
        return d;
    }

    public static async Task<DonorSubscription?> SetPicks(PlayerAuthenticationInfo authInfo, string colorHex, string accentHex, string backgroundHex, string? backgroundId = null)
    {
        // Hexes alone (no backgroundId) means "don't change my background pick" — lets the color-only swatch widgets save without clobbering the background.
        var body = new Dictionary<string, string>
        {
            ["colorHex"] = colorHex ?? "",
            ["accentHex"] = accentHex ?? "",
            ["backgroundHex"] = backgroundHex ?? ""
        };
        // Only null leaves the key out, so passing "" still sends backgroundId and differs from
        // passing nothing.
        if (backgroundId != null)
            body["backgroundId"] = backgroundId;
        var json = JsonConvert.SerializeObject(body);
        // A null reply becomes "", so the StartsWith check below cannot throw.
        var r = await HttpUtils.SetString(authInfo, "donor-subscription/picks", json) ?? "";
        // Server's /picks response echoes the DonorSubscription row so clients don't have to
        // round-trip another GET after a save.
        if (r.StartsWith("{"))
            return JsonConvert.DeserializeObject<DonorSubscription>(r);
        // Any reply that is not JSON, whether error text or empty, collapses to null, and the
        // server's message is not kept.
        return null;
    }

    public static async Task<DonorSubscription?> SetYouTubeChannel(PlayerAuthenticationInfo authInfo, string channelId)
    {
        var json = JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            ["channelId"] = channelId ?? ""
        });
        // The reply is handled exactly as in SetPicks, with the same null-to-empty guard.
        var r = await HttpUtils.SetString(authInfo, "donor-subscription/youtube", json) ?? "";
        // Unlike Act in DonationLinksApi, no try/catch wraps this parse, so a malformed body that
        // starts with '{' throws to the caller.
        if (r.StartsWith("{"))
            return JsonConvert.DeserializeObject<DonorSubscription>(r);
        return null;
    }

    /// <summary>One donor's cosmetic loadout by uuid.</summary>
    public static async Task<ProfileDonorStats?> GetProfileStats(PlayerAuthenticationInfo authInfo, string uuid)
        => await HttpUtils.GetJson<ProfileDonorStats>(authInfo, "donor-subscription/profile_stats",
            new Dictionary<string, string?> { ["uuid"] = uuid ?? "" });

    /// <summary>Supporters roster.</summary>
    public static async Task<SupportersView?> GetSupportersView(PlayerAuthenticationInfo authInfo)
        => await HttpUtils.GetJson<SupportersView>(authInfo, "donor-subscription/supporters");
}

/// <summary>One donor's profile stats.</summary>
public class ProfileDonorStats
{
    public string Uuid { get; set; }
    public int Tier { get; set; }
    public bool IsActiveTier2 { get; set; }
    public int DaysLeftTier2 { get; set; }
    /// <summary>
    /// Stored as whole cents, so 1250 means 12.50 in the currency unit.
    /// </summary>
    public int CumulativeAmountCents { get; set; }
    public int MonthsGifted { get; set; }
    public int MonthsReceived { get; set; }
}

/// <summary>Supporters page payload.</summary>
public class SupportersView
{
    public int TotalSupporters { get; set; }
    public int ActiveTier2Count { get; set; }
    /// <summary>
    /// Neither list has an initializer, so each stays null when the JSON omits it.
    /// </summary>
    public List<SupportersViewSupporter> Supporters { get; set; }
    public List<SupportersViewGifter> TopGifters { get; set; }
}

public class SupportersViewSupporter
{
    public string Uuid { get; set; }
    public string DisplayName { get; set; }
    public bool HasAvatar { get; set; }
    public string ColorHex { get; set; }
    public bool IsActiveTier2 { get; set; }
}

public class SupportersViewGifter
{
    public string Uuid { get; set; }
    public string DisplayName { get; set; }
    public string ColorHex { get; set; }
    public int TotalMonths { get; set; }
    public int KofiMonths { get; set; }
    public int TransferMonths { get; set; }
}
