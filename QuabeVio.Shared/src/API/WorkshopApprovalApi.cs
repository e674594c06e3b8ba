/*
 * Reads Workshop approval lists and posts approve or reject decisions through HttpUtils. List and
 * Mine return null on any exception. Approve and Reject share the private Post, which sends the
 * entry's id and a note as a two-key JSON object. Post returns the reply text, or an empty string
 * when the call throws or the reply is null, so callers of Approve and Reject always get a string.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Workshop;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API;

// The Studio's Uploads tab: the approval list and the approve/reject verbs on it.
public static class WorkshopApprovalApi
{
    public static async Task<WorkshopApprovalList?> List(PlayerAuthenticationInfo authInfo, string? view)
    {
        try
        {
            // A null view asks for "pending". The value is URL-escaped, so a view of "a b" is sent
            // as a%20b.
            return await HttpUtils.GetJson<WorkshopApprovalList>(authInfo,
                "workshop-approvals/list?view=" + Uri.EscapeDataString(view ?? "pending"));
        }
        catch (Exception)
        {
            return null;
        }
    }

    // The uploader's own page.
    public static async Task<WorkshopApprovalList?> Mine(PlayerAuthenticationInfo authInfo)
    {
        try
        {
            return await HttpUtils.GetJson<WorkshopApprovalList>(authInfo, "workshop-approvals/mine");
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static Task<string> Approve(PlayerAuthenticationInfo authInfo, long id, string? note)
        => Post(authInfo, "workshop-approvals/approve", id, note);

    public static Task<string> Reject(PlayerAuthenticationInfo authInfo, long id, string? note)
        => Post(authInfo, "workshop-approvals/reject",  id, note);

    private static async Task<string> Post(PlayerAuthenticationInfo authInfo, string path, long id, string? note)
    {
        try
        {
            var body = new Dictionary<string, string>
            {
                ["id"]   = id.ToString(),
                ["note"] = note ?? ""
            };

            // The ?? turns a null reply into an empty string, matching what the catch returns on
            // failure.
            return await HttpUtils.SetString(authInfo, path, Newtonsoft.Json.JsonConvert.SerializeObject(body)) ?? "";
        }
        catch (Exception)
        {
            return "";
        }
    }
}
