/*
 * Static client wrappers that map each campaign operation to one HttpUtils call against a
 * "campaigns" endpoint, passing the caller's PlayerAuthenticationInfo through unchanged. Reads go
 * through GetJson, sometimes with a single query parameter, and replace a null result with an
 * empty dictionary, an empty list or a new object, so a returned value is never null. Writes go
 * through SetString with a JSON body built by Newtonsoft from either a data object or an anonymous
 * object whose property names become the JSON keys. The class holds no state, so the calls have no
 * required order.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Campaigns;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API
{
    public static class CampaignsApi
    {
        public static async Task<Dictionary<string, CampaignInfo>> GetCampaigns(PlayerAuthenticationInfo authInfo)
        {
            // A null response becomes an empty dictionary rather than null.
            return await HttpUtils.GetJson<Dictionary<string, CampaignInfo>>(authInfo, "campaigns") ?? new Dictionary<string, CampaignInfo>();
        }

        public static async Task<string> SaveCampaign(PlayerAuthenticationInfo authInfo, CampaignInfo campaign)
        {
            // A null campaign is sent as the empty JSON object "{}" instead of "null". A null
            // reply becomes "", so the caller gets the server's text or an empty string.
            return await HttpUtils.SetString(authInfo, "campaigns/save", campaign == null ? "{}" : JsonConvert.SerializeObject(campaign)) ?? "";
        }

        public static async Task<string> DeleteCampaign(PlayerAuthenticationInfo authInfo, string campaignId)
        {
            // The id is wrapped in a one-key object, so campaignId "abc" is sent as {"id":"abc"}.
            return await HttpUtils.SetString(authInfo, "campaigns/delete", JsonConvert.SerializeObject(new Dictionary<string, string> { { "id", campaignId } })) ?? "";
        }

        public static async Task UpdateCampaigns(PlayerAuthenticationInfo authInfo, List<CampaignInfo> campaigns)
        {
            // The list is posted as one object keyed by each campaign's Id. ToDictionary throws if
            // two campaigns share an Id or an Id is null, and then nothing is sent. The reply is
            // discarded.
            await HttpUtils.SetString(authInfo, "campaigns", JsonConvert.SerializeObject(campaigns.ToDictionary(c => c.Id, c => c)));
        }

        public static async Task SetEnabled(PlayerAuthenticationInfo authInfo, string campaignId, bool enabled)
        {
            // The anonymous property names are the JSON keys, e.g. {"Id":"abc","State":true} when
            // enabling "abc", so renaming them changes the request body.
            await HttpUtils.SetString(authInfo, "campaigns/enabled", JsonConvert.SerializeObject(new { Id = campaignId, State = enabled }));
        }

        public static async Task<List<CampaignAdminPlayerHit>> SearchPlayers(PlayerAuthenticationInfo authInfo, string query)
        {
            return await HttpUtils.GetJson<List<CampaignAdminPlayerHit>>(authInfo, "campaigns/searchplayers",
                new Dictionary<string, string> { { "query", query } }) ?? new List<CampaignAdminPlayerHit>();
        }

        public static async Task<CampaignAdminPlayerProgress> GetPlayerProgress(PlayerAuthenticationInfo authInfo, string uuid)
        {
            // The uuid goes under the "id" query key. A null reply becomes a new
            // CampaignAdminPlayerProgress with default fields.
            return await HttpUtils.GetJson<CampaignAdminPlayerProgress>(authInfo, "campaigns/playerprogress",
                new Dictionary<string, string> { { "id", uuid } }) ?? new CampaignAdminPlayerProgress();
        }

        public static async Task AwardCompletion(PlayerAuthenticationInfo authInfo, string uuid, string campaignId, string mapId, bool completed, long timeMs = 0)
        {
            // timeMs defaults to 0, so a completion awarded without a time sends TimeMs 0.
            await HttpUtils.SetString(authInfo, "campaigns/awardcompletion", JsonConvert.SerializeObject(new
            {
                PlayerUUID = uuid, CampaignId = campaignId, MapId = mapId, Completed = completed, TimeMs = timeMs
            }));
        }

        public static async Task SetUnlockIndex(PlayerAuthenticationInfo authInfo, string uuid, string campaignId, int index)
        {
            await HttpUtils.SetString(authInfo, "campaigns/unlockindex", JsonConvert.SerializeObject(new
            {
                PlayerUUID = uuid, CampaignId = campaignId, Index = index
            }));
        }

        public static async Task ResetProgress(PlayerAuthenticationInfo authInfo, string uuid, string campaignId)
        {
            await HttpUtils.SetString(authInfo, "campaigns/resetprogress", JsonConvert.SerializeObject(new
            {
                PlayerUUID = uuid, CampaignId = campaignId
            }));
        }

        public static async Task SetLeaderboardTime(PlayerAuthenticationInfo authInfo, string campaignId, string mapId, string p1Uuid, string p2Uuid, long timeMs, long achievedAtMs)
        {
            await HttpUtils.SetString(authInfo, "campaigns/leaderboardtime", JsonConvert.SerializeObject(new
            {
                CampaignId = campaignId, MapId = mapId, P1Uuid = p1Uuid, P2Uuid = p2Uuid, TimeMs = timeMs, AchievedAtMs = achievedAtMs
            }));
        }

        public static async Task DeleteLeaderboardEntry(PlayerAuthenticationInfo authInfo, string campaignId, string mapId, string p1Uuid, string p2Uuid)
        {
            // Uses the same four identifying keys as SetLeaderboardTime, without the two time
            // values.
            await HttpUtils.SetString(authInfo, "campaigns/deleteleaderboardentry", JsonConvert.SerializeObject(new
            {
                CampaignId = campaignId, MapId = mapId, P1Uuid = p1Uuid, P2Uuid = p2Uuid
            }));
        }

        public static async Task<List<CampaignInfo>> GetList(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<List<CampaignInfo>>(authInfo, "campaigns/list") ?? new List<CampaignInfo>();
        }

        public static async Task<List<CampaignProgress>> GetMyProgress(PlayerAuthenticationInfo authInfo)
        {
            // No player id is passed, so authInfo alone identifies whose progress is requested.
            return await HttpUtils.GetJson<List<CampaignProgress>>(authInfo, "campaigns/progress") ?? new List<CampaignProgress>();
        }

        // All leaderboard entries for one map.
        public static async Task<List<CampaignLeaderboardEntry>> GetLeaderboard(PlayerAuthenticationInfo authInfo, string campaignId, string mapId)
        {
            // Campaign and map are joined with a colon into one id parameter, so campaign "c1" and
            // map "m2" are requested as id "c1:m2".
            return await HttpUtils.GetJson<List<CampaignLeaderboardEntry>>(authInfo, "campaigns/leaderboard",
                new Dictionary<string, string> { { "id", campaignId + ":" + mapId } }) ?? new List<CampaignLeaderboardEntry>();
        }

        public static async Task<CampaignQueueStatus> GetQueues(PlayerAuthenticationInfo authInfo, string arenaId)
        {
            return await HttpUtils.GetJson<CampaignQueueStatus>(authInfo, "campaigns/queues",
                new Dictionary<string, string> { { "id", arenaId } }) ?? new CampaignQueueStatus();
        }

        public static async Task<List<CampaignRecordEntry>> GetCampaignRecords(PlayerAuthenticationInfo authInfo, string campaignId)
        {
            return await HttpUtils.GetJson<List<CampaignRecordEntry>>(authInfo, "campaigns/campaignrecords",
                new Dictionary<string, string> { { "id", campaignId } }) ?? new List<CampaignRecordEntry>();
        }
    }
}
