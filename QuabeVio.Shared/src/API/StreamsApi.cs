/*
 * Loads the live and featured stream lists in a single call, and returns an empty StreamsResponse
 * when GetJson yields null.
 */
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Streamers;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    public static class StreamsApi
    {
        public class StreamsResponse
        {
            /// <summary>
            /// Both lists start empty, so a default response has no null members.
            /// </summary>
            public List<LiveStream> Live = new List<LiveStream>();
            public List<FeaturedStreamer> Featured = new List<FeaturedStreamer>();
        }

        public static async Task<StreamsResponse> Get(PlayerAuthenticationInfo? authInfo)
        {
            return await HttpUtils.GetJson<StreamsResponse>(authInfo, "streams") ?? new StreamsResponse();
        }
    }
}
