/*
 * Fetches the Studio's rows and one Workshop item's ownership, and changes ownership by adding a
 * co-owner, removing one, or transferring the item. None of these methods catch exceptions, so a
 * thrown HTTP failure reaches the caller. The three methods that change ownership post small JSON
 * objects keyed by the item's guid. They pass the reply through Word, where a null or empty reply
 * becomes "network".
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Workshop;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API;

// The Studio's row list, and Workshop ownership: add a co-owner, remove one, hand the whole thing on.
public static class WorkshopOwnershipApi
{
    public static async Task<List<WorkshopStudioRow>?> StudioRows(PlayerAuthenticationInfo authInfo)
    {
        return await HttpUtils.GetJson<List<WorkshopStudioRow>>(authInfo, "workshop/studio");
    }

    public static async Task<WorkshopOwnership?> Get(PlayerAuthenticationInfo authInfo, string guid)
    {
        // The guid goes in the query-parameter dictionary rather than being built into the path
        // string.
        return await HttpUtils.GetJson<WorkshopOwnership>(authInfo, "workshop/ownership",
            new Dictionary<string, string> { ["guid"] = guid });
    }

    public static async Task<string?> AddCoOwner(PlayerAuthenticationInfo authInfo, string guid, string uuid)
    {
        var json = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            ["guid"] = guid, ["uuid"] = uuid
        });

        return Word(await HttpUtils.SetString(authInfo, "workshop/coowneradd", json));
    }

    public static async Task<string?> RemoveCoOwner(PlayerAuthenticationInfo authInfo, string guid, string uuid)
    {
        var json = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            ["guid"] = guid, ["uuid"] = uuid
        });

        return Word(await HttpUtils.SetString(authInfo, "workshop/coownerremove", json));
    }

    public static async Task<string?> Transfer(PlayerAuthenticationInfo authInfo, string guid,
        string newOwner, bool keepAsCoOwner, string? note)
    {
        // The dictionary holds strings only, so the flag is written as the text "true" or "false".
        var json = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string?>
        {
            ["guid"]          = guid,
            ["newOwner"]      = newOwner,
            ["keepAsCoOwner"] = keepAsCoOwner ? "true" : "false",
            ["note"]          = note ?? ""
        });

        // A null reply is made empty here, so the StartsWith check below works on a string.
        var body = await HttpUtils.SetString(authInfo, "workshop/transferto", json) ?? "";

        // A reply whose first non-blank character is a double quote, such as a JSON string, counts
        // as success and becomes "ok". Any other reply goes through Word: an empty body gives
        // "network", and " denied " gives "denied".
        return body.TrimStart().StartsWith("\"") ? "ok" : Word(body);
    }

    /// <summary>
    /// Gives callers a status word instead of null: "network" for no reply, otherwise the trimmed
    /// text.
    /// </summary>
    private static string Word(string? text)
        => string.IsNullOrEmpty(text) ? "network" : text.Trim();
}
