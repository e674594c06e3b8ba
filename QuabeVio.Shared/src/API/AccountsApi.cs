using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Moderation;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API
{
    // Client-side wire for the server's /accounts routes.
    public static class AccountsApi
    {
        // Full (non-private) account data.
        public static async Task<Dictionary<string, PlayerAccount>> GetAccounts(PlayerAuthenticationInfo authInfo) =>
            await HttpUtils.GetJson<Dictionary<string, PlayerAccount>>(authInfo, "accounts") ?? new();

        // Lightweight list rows keyed by uuid.
        public static async Task<Dictionary<string, AccountListItem>> GetAccountsList(PlayerAuthenticationInfo authInfo) =>
            await HttpUtils.GetJson<Dictionary<string, AccountListItem>>(authInfo, "accounts/list") ?? new();

        // Single full account; null if the uuid isn't known.
        public static async Task<PlayerAccount?> GetAccountByUuid(PlayerAuthenticationInfo authInfo, string uuid)
        {
            // A missing account is recognised by an empty Uuid on the returned value rather than a
            // null result, so this call is read as always giving a PlayerAccount.
            var acc = await HttpUtils.GetJson<PlayerAccount>(authInfo, "accounts/byUuid", new Dictionary<string, string> { ["id"] = uuid });
            return string.IsNullOrEmpty(acc.Uuid) ? null : acc;
        }

        // The account's login email; empty if the request fails.
        public static async Task<string> RevealEmail(PlayerAuthenticationInfo authInfo, string uuid)
        {
            // Any failure, whether network, auth or server, is swallowed into an empty string, so
            // callers can't tell "no email" from "request failed".
            try { return await HttpUtils.GetString(authInfo, "accounts/revealEmail", new Dictionary<string, string> { ["id"] = uuid }); }
            catch { return ""; }
        }

        // Target's public identity card. Null if the uuid isn't known.
        public static async Task<PlayerAccountPublicInfo?> GetPublicInfoByUuid(PlayerAuthenticationInfo authInfo, string uuid)
        {
            // Same convention as GetAccountByUuid: an unknown uuid comes back as an object with an
            // empty Uuid, which is mapped to null here.
            var pub = await HttpUtils.GetJson<PlayerAccountPublicInfo>(authInfo, "accounts/public", new Dictionary<string, string> { ["id"] = uuid });
            return string.IsNullOrEmpty(pub.Uuid) ? null : pub;
        }

        // The account's medal awards.
        public static async Task<List<MedalAward>> GetMedalAwards(PlayerAuthenticationInfo authInfo, string uuid) =>
            string.IsNullOrEmpty(uuid)
                ? new List<MedalAward>()
                : await HttpUtils.GetJson<List<MedalAward>>(authInfo, "accounts/medals", new Dictionary<string, string> { ["id"] = uuid }) ?? new();

        // Display-name history of the account.
        public static async Task<List<UserNameHistoryEntry>> GetNameHistory(PlayerAuthenticationInfo authInfo, string uuid) =>
            string.IsNullOrEmpty(uuid)
                ? new List<UserNameHistoryEntry>()
                : await HttpUtils.GetJson<List<UserNameHistoryEntry>>(authInfo, "accounts/nameHistory", new Dictionary<string, string> { ["id"] = uuid }) ?? new();

        // Save an account's profile. Returns the authoritative account on success;
        // null (plus a message via the detailed variant) on failure/rejection.
        public static async Task<PlayerAccount?> UpdateAccount(PlayerAuthenticationInfo authInfo, PlayerAccount account) =>
            (await UpdateAccountDetailed(authInfo, account)).Item1;

        /// <summary>
        /// Item2 is empty on success and holds the server's plain-text reason on rejection;
        /// UpdateAccount drops it.
        /// </summary>
        public static async Task<(PlayerAccount?, string)> UpdateAccountDetailed(PlayerAuthenticationInfo authInfo, PlayerAccount account)
        {
            // The whole account is serialized as the body, so every field on the local copy is
            // sent, not only the edited ones.
            var response = await HttpUtils.SetString(authInfo, "accounts", JsonConvert.SerializeObject(account)) ?? "";
            // Server returns the saved account JSON on success, a plain error message otherwise.
            return response.StartsWith("{") ? (JsonConvert.DeserializeObject<PlayerAccount>(response), "") : ((PlayerAccount?)null, response);
        }

        // Upload a profile avatar, stored under the account's uuid.
        public static async Task UploadAccountAvatar(PlayerAuthenticationInfo authInfo, string source, Action<int> OnProgressUpdate) =>
            await HttpUtils.Upload("avatars", source, authInfo.AccountUuid + ".png", OnProgressUpdate);

        // A target account's admin note.
        public static async Task<string> GetAdminNote(PlayerAuthenticationInfo authInfo, string userUuid) =>
            await HttpUtils.GetString(authInfo, "accounts/adminNote", new Dictionary<string, string> { ["id"] = userUuid }) ?? "";

        // Replace a target account's admin note.
        public static Task SetAdminNote(PlayerAuthenticationInfo authInfo, string userUuid, string note) =>
            HttpUtils.SetString(authInfo, "accounts/adminNote",
                JsonConvert.SerializeObject(new Dictionary<string, string> { ["userUuid"] = userUuid, ["note"] = note ?? "" }));

        /// <summary>
        /// Unlike the other getters there is no fallback here, so whatever GetJson yields on
        /// failure reaches the caller unchanged.
        /// </summary>
        public static async Task<AdminPlayerExtras> GetAdminExtras(PlayerAuthenticationInfo authInfo, string userUuid) =>
            await HttpUtils.GetJson<AdminPlayerExtras>(authInfo, "accounts/adminExtras", new Dictionary<string, string> { ["id"] = userUuid });

        /// <summary>
        /// An absent body becomes an empty list rather than null.
        /// </summary>
        public static async Task<List<AdminDodgerRow>> GetTopDodgers(PlayerAuthenticationInfo authInfo) =>
            await HttpUtils.GetJson<List<AdminDodgerRow>>(authInfo, "accounts/topDodgers") ?? new();

        // Set/clear a player's Discord handle. Returns the server's text response.
        public static Task<string> SetDiscordHandle(PlayerAuthenticationInfo authInfo, string userUuid, string handle) =>
            HttpUtils.SetString(authInfo, "accounts/discordHandle",
                JsonConvert.SerializeObject(new Dictionary<string, string> { ["userUuid"] = userUuid, ["handle"] = handle ?? "" }));

        // Enforcement history for a target account.
        public static async Task<List<ModerationAction>> GetModerationHistory(PlayerAuthenticationInfo authInfo, string userUuid) =>
            await HttpUtils.GetJson<List<ModerationAction>>(authInfo, "accounts/moderationHistory", new Dictionary<string, string> { ["id"] = userUuid }) ?? new();
    }
}
