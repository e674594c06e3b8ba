/*
 * Three calls on the "issues" endpoints through HttpUtils: a keyed read, a single delete by id
 * posted as JSON, and a bare Delete request whose outcome is not returned.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Issues;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuabeVio.Shared.API;

public static class IssuesApi
{
	// Returns every reported issue, keyed by id.
	public static async Task<Dictionary<string, IssueInfo>> GetIssues(PlayerAuthenticationInfo authInfo)
	{
		return await HttpUtils.GetJson<Dictionary<string, IssueInfo>>(authInfo, "issues") ?? new Dictionary<string, IssueInfo>();
    }
	// Returns the server response string.
	public static async Task<string> DeleteIssue(PlayerAuthenticationInfo authInfo, string issueId)
	{
		// The id travels in a one-key JSON body, and the reply text is passed back unchanged.
		return await HttpUtils.SetString(authInfo, "issues/deleteOne", JsonConvert.SerializeObject(new Dictionary<string, string>() { { "id", issueId } }));
	}

    public static async Task ClearIssues(PlayerAuthenticationInfo authInfo)
    {
        // Returns nothing, so the caller learns neither whether it succeeded nor what the server
        // replied.
        await HttpUtils.Delete(authInfo, "issues", "");
    }
}
