/*
 * Sends gift requests as JSON string dictionaries through HttpUtils.SetString and reads gift lists
 * with GetJson. The write calls classify each reply by its first character: text starting with "{"
 * or "[" is parsed as data, and anything else is a problem. StartKofi collapses every failure to
 * null. TransferDays and Crypto return a pair whose problem is "ok", "no_response", "bad_json" or
 * the server's raw text.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Donations;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuabeVio.Shared.API;

// Client calls for the gift system: start a Ko-fi gift, transfer days, start a crypto donation,
// and list gifts either received or sent.
public static class GiftsApi
{
    // Returns the just-created pending gift, or null on any error.
    public static async Task<Gift?> StartKofi(PlayerAuthenticationInfo authInfo, string recipientUuid, int amountCents, bool anonymous, string message)
    {
        // All values are sent as strings: the amount as its decimal text, the flag as "true" or
        // "false", and a null message as an empty string.
        var request = JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            { "recipientUuid", recipientUuid },
            { "amountCents", amountCents.ToString() },
            { "anonymous", anonymous ? "true" : "false" },
            { "message", message ?? "" },
        });
        var response = await HttpUtils.SetString(authInfo, "gifts/start_kofi", request);
        // Known error replies are recognised by prefix or exact match; an unrecognised error text
        // falls through to the parse below, and a parse failure there also yields null.
        if (string.IsNullOrEmpty(response) || response.StartsWith("missing_") || response.StartsWith("invalid_")
            || response.StartsWith("self_") || response.StartsWith("unknown_") || response == "unauthorized")
        {
            return null;
        }
        try { return JsonConvert.DeserializeObject<Gift>(response); } catch { return null; }
    }

    public static async Task<List<Gift>> GetReceived(PlayerAuthenticationInfo authInfo)
    {
        // Both list reads replace a null reply with an empty list.
        return await HttpUtils.GetJson<List<Gift>>(authInfo, "gifts/received") ?? new List<Gift>();
    }

    public static async Task<List<Gift>> GetSent(PlayerAuthenticationInfo authInfo)
    {
        return await HttpUtils.GetJson<List<Gift>>(authInfo, "gifts/sent") ?? new List<Gift>();
    }

    // Gift confirmations returned by the server for the recipient.
    public static async Task<List<Gift>> Ack(PlayerAuthenticationInfo authInfo)
    {
        // Posts an empty body. Only a reply starting with "[" is parsed. A null, non-array or
        // unparsable reply gives an empty list, so an error looks the same as having nothing to
        // acknowledge.
        var response = await HttpUtils.SetString(authInfo, "gifts/ack", "");
        if (string.IsNullOrEmpty(response) || !response.StartsWith("["))
        {
            return new List<Gift>();
        }
        try { return JsonConvert.DeserializeObject<List<Gift>>(response) ?? new List<Gift>(); }
        catch { return new List<Gift>(); }
    }

    // Returns (gift, problem) - gift is set only when problem is "ok".
    public static async Task<(Gift? gift, string problem)> TransferDays(PlayerAuthenticationInfo authInfo, string recipientUuid, int days, bool anonymous, string message)
    {
        var request = JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            { "recipientUuid", recipientUuid },
            { "days", days.ToString() },
            { "anonymous", anonymous ? "true" : "false" },
            { "message", message ?? "" },
        });
        var response = await HttpUtils.SetString(authInfo, "gifts/transfer", request);
        // The checks run in order: an empty reply gives "no_response", a JSON object is the gift,
        // and any other text is passed back verbatim as the problem. For example, a reply starting
        // with "{" that fails to parse returns (null, "bad_json").
        if (string.IsNullOrEmpty(response)) return (null, "no_response");
        if (response.StartsWith("{"))
        {
            try { return (JsonConvert.DeserializeObject<Gift>(response), "ok"); }
            catch { return (null, "bad_json"); }
        }
        return (null, response);
    }

    // Returns (panel, problem) - panel is set only when problem is "ok".
    public static async Task<(CryptoDonationPanel? panel, string problem)> Crypto(PlayerAuthenticationInfo authInfo, string recipientUuid, bool anonymous, string message)
    {
        var request = JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            { "recipientUuid", recipientUuid },
            { "anonymous", anonymous ? "true" : "false" },
            { "message", message ?? "" },
        });
        var response = await HttpUtils.SetString(authInfo, "gifts/crypto", request);
        if (string.IsNullOrEmpty(response)) return (null, "no_response");
        // Same order as TransferDays, but non-object text is returned as the problem before any
        // parse is tried.
        if (!response.StartsWith("{")) return (null, response);
        try { return (JsonConvert.DeserializeObject<CryptoDonationPanel>(response), "ok"); }
        catch { return (null, "bad_json"); }
    }
}
