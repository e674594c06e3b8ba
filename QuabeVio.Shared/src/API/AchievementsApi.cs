/*
 * Wraps the server's achievements routes: the catalogue of definitions, one player's earned set,
 * the caller's own progress and name-row options, and an admin view with grant and revoke. Reads
 * go through HttpUtils.GetJson and fall back to empty collections when nothing comes back. Grant
 * and revoke share one helper that posts a JSON body and checks for a literal ok reply.
 * PlayerAchievements carries the per-player result and builds the ladders to show from either the
 * server's ladders or the earned list.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Achievements;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API
{
    // Achievement client wire. Earned entries arrive denormalised (name +
    // icon + holders) so profiles render without any catalogue join.
    public static class AchievementsApi
    {
        public static async Task<List<AchievementDefinition>> GetDefinitions(PlayerAuthenticationInfo authInfo) =>
            await HttpUtils.GetJson<List<AchievementDefinition>>(authInfo, "achievements/definitions") ?? new();

        // Defensive: an unexpectedly-shaped server response leaves Earned null;
        // fall back to Empty so a caller reading .Earned/.Ladders can never null-crash.
        public static async Task<PlayerAchievements> GetForPlayer(PlayerAuthenticationInfo authInfo, string uuid)
        {
            // An empty uuid returns Empty without any request, and LoadFailed stays false.
            if (string.IsNullOrEmpty(uuid))
                return PlayerAchievements.Empty;

            var data = await HttpUtils.GetJson<PlayerAchievements>(authInfo, "achievements/forPlayer", new Dictionary<string, string> { ["id"] = uuid });
            // Setting LoadFailed on the Empty copy lets callers tell an unusable response apart
            // from a player who has no achievements.
            return data.Earned == null ? PlayerAchievements.Empty with { LoadFailed = true } : data;
        }

        public static async Task<List<AchievementProgress>> GetMyProgress(PlayerAuthenticationInfo authInfo) =>
            await HttpUtils.GetJson<List<AchievementProgress>>(authInfo, "achievements/myProgress") ?? new();

        public static async Task<List<NameRowOption>> GetNameRowOptions(PlayerAuthenticationInfo authInfo) =>
            await HttpUtils.GetJson<List<NameRowOption>>(authInfo, "achievements/nameRowOptions") ?? new();

        // Admin manage view for one player — the full achievement list, each
        // flagged earned or not, for the grant/revoke panel.
        public struct AdminAchievementRow
        {
            public string Id, Family;
            public int Tier;
            public string Name, Description, IconKey;
            public bool IsActive, IsHidden, Earned;
        }

        /// <summary>
        /// An empty uuid returns an empty list without contacting the server.
        /// </summary>
        public static async Task<List<AdminAchievementRow>> GetAdminForPlayer(PlayerAuthenticationInfo authInfo, string uuid) =>
            string.IsNullOrEmpty(uuid)
                ? new()
                : await HttpUtils.GetJson<List<AdminAchievementRow>>(authInfo, "achievements/adminForPlayer", new Dictionary<string, string> { ["id"] = uuid }) ?? new();

        public static async Task<bool> Grant(PlayerAuthenticationInfo authInfo, string userUuid, string achievementId) =>
            await Change(authInfo, "achievements/grant", userUuid, achievementId);

        public static async Task<bool> Revoke(PlayerAuthenticationInfo authInfo, string userUuid, string achievementId) =>
            await Change(authInfo, "achievements/revoke", userUuid, achievementId);

        static async Task<bool> Change(PlayerAuthenticationInfo authInfo, string path, string userUuid, string achievementId)
        {
            // The anonymous object's members, userUuid and achievementId, become the JSON keys.
            var body = JsonConvert.SerializeObject(new { userUuid, achievementId });
            // Only the exact text ok counts as success, so any other reply, including an error
            // message, gives false.
            return await HttpUtils.SetString(authInfo, path, body) == "ok";
        }

        // One player's achievements as returned by the server.
        public struct PlayerAchievements
        {
            public int ActivePlayers;
            public List<PlayerAchievement> Earned;
            public List<AchievementLadder> Ladders;
            public List<string> WearableIds;
            // Set locally when the server response was unusable.
            [JsonIgnore]
            public bool LoadFailed;

            /// <summary>
            /// False when WearableIds is null or the ladder has no TopId, so Empty, which leaves
            /// WearableIds null, marks nothing wearable.
            /// </summary>
            public bool IsWearable(AchievementLadder ladder) =>
                WearableIds != null && !string.IsNullOrEmpty(ladder.TopId) && WearableIds.Contains(ladder.TopId);

            // The ladders to show; without server ladders, one single-rung
            // ladder per earned achievement.
            public List<AchievementLadder> Board
            {
                get
                {
                    // A non-empty server list is returned as the same list instance, not a copy.
                    if (Ladders != null && Ladders.Count > 0)
                        return Ladders;

                    var board = new List<AchievementLadder>();
                    // A null Earned gives an empty board. For example, two earned achievements and
                    // no ladders give two ladders, each counting 1 of 1 with an empty Rungs list.
                    foreach (var earned in Earned ?? new List<PlayerAchievement>())
                    {
                        board.Add(new AchievementLadder
                        {
                            Family = earned.Family,
                            TopId = earned.AchievementId,
                            TopTier = earned.Tier,
                            Name = earned.Name,
                            Description = earned.Description,
                            IconKey = earned.IconKey,
                            EarnedAtMs = earned.EarnedAtMs,
                            HolderCount = earned.HolderCount,
                            EarnedCount = 1,
                            TotalCount = 1,
                            Rungs = new List<AchievementRung>()
                        });
                    }
                    return board;
                }
            }

            /// <summary>
            /// Builds new lists on every read, so two results never share a mutable list.
            /// WearableIds is left null and LoadFailed false.
            /// </summary>
            public static PlayerAchievements Empty => new()
            {
                ActivePlayers = 0,
                Earned = new List<PlayerAchievement>(),
                Ladders = new List<AchievementLadder>()
            };
        }
    }
}
