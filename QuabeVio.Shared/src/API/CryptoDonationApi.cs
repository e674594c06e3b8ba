/*
 * Wraps the crypto donation endpoints: a GET for the panel, and JSON posts through
 * HttpUtils.SetString for visibility, claim and lookup. Only a reply that starts with "{" is read
 * as a result. Any other reply gives null from the visibility call, and a failed
 * CryptoActionResult with an empty message from claim and lookup, via Parse.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Donations;
using QuabeVio.Shared.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

/// <summary>
/// Crypto donations: the panel, the claim by confirmation code, and the lookup by network and transaction.
/// </summary>
public static class CryptoDonationApi
{
    /// <summary>The donation panel for this account.</summary>
    public static async Task<CryptoDonationPanel?> GetPanel(PlayerAuthenticationInfo authInfo)
    {
        return await HttpUtils.GetJson<CryptoDonationPanel>(authInfo, "crypto-donations");
    }

    public static async Task<CryptoDonationPanel?> SetShowOnSupporters(PlayerAuthenticationInfo authInfo, bool show)
    {
        // The dictionary is string-valued, so the flag goes out as the text "true" or "false", not
        // a JSON boolean. A null reply becomes "" so the StartsWith check below cannot throw.
        string r = await HttpUtils.SetString(authInfo, "crypto-donations/visibility", JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            ["show"] = show ? "true" : "false",
        })) ?? "";
        // Only an object-shaped reply is deserialized into the refreshed panel; a plain-text reply
        // such as an error word gives null.
        return r.StartsWith("{") ? JsonConvert.DeserializeObject<CryptoDonationPanel>(r) : null;
    }

    /// <summary>Claim a donation by its confirmation code.</summary>
    public static async Task<CryptoActionResult> Claim(PlayerAuthenticationInfo authInfo, string code)
    {
        return Parse(await HttpUtils.SetString(authInfo, "crypto-donations/claim", JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            ["code"] = code ?? "",
        })));
    }

    /// <summary>Look a donation up by its network and transaction.</summary>
    public static async Task<CryptoActionResult> Lookup(PlayerAuthenticationInfo authInfo, string network, string tx)
    {
        return Parse(await HttpUtils.SetString(authInfo, "crypto-donations/lookup", JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            ["network"] = network ?? "",
            ["tx"] = tx ?? "",
        })));
    }

    /// <summary>
    /// Shared by Claim and Lookup. A null reply, a reply that does not start with "{", or JSON that
    /// throws while deserializing all fall through to the same failed result, so callers never see
    /// an exception from parsing.
    /// </summary>
    private static CryptoActionResult Parse(string text)
    {
        if (text != null && text.StartsWith("{"))
        {
            try { return JsonConvert.DeserializeObject<CryptoActionResult>(text)!; }
            catch { }
        }

        return new CryptoActionResult { Ok = false, Message = "" };
    }
}
