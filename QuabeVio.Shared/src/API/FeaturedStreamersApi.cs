using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Streamers;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuabeVio.Shared.API;

/// <summary>
/// Featured-streamer calls; Get returns them keyed by id.
/// </summary>
public static class FeaturedStreamersApi
{
	public static async Task<Dictionary<string, FeaturedStreamer>> Get(PlayerAuthenticationInfo authInfo)
	{
		// An empty dictionary stands in for a missing reply.
		return await HttpUtils.GetJson<Dictionary<string, FeaturedStreamer>>(authInfo, "featured-streamers") ?? new Dictionary<string, FeaturedStreamer>();
    }
    public static async Task<FeaturedStreamer?> Set(PlayerAuthenticationInfo authInfo, FeaturedStreamer streamer)
    {
        string response = await HttpUtils.SetString(authInfo, "featured-streamers", JsonConvert.SerializeObject(streamer)) ?? "";
        // A missing reply counts as empty, as in the other APIs; a JSON object is the saved
        // streamer, any other text yields null.
        if (response.StartsWith("{"))
        {
            return JsonConvert.DeserializeObject<FeaturedStreamer>(response);
        }
        return null;
    }
    public static async Task Delete(PlayerAuthenticationInfo authInfo, string id)
    {
        await HttpUtils.Delete(authInfo, "featured-streamers", id);
    }
}
