/*
 * Lists admin messages keyed by string and posts a single message as JSON to create or update it.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.AdminMessages;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API
{
    public static class AdminMessagesApi
    {
        public static async Task<Dictionary<string, AdminMessage>> GetMessages(PlayerAuthenticationInfo authInfo) =>
            await HttpUtils.GetJson<Dictionary<string, AdminMessage>>(authInfo, "admin-messages") ?? new();

        public static async Task<AdminMessage?> SendOrUpdate(PlayerAuthenticationInfo authInfo, AdminMessage message)
        {
            var response = await HttpUtils.SetString(authInfo, "admin-messages", JsonConvert.SerializeObject(message)) ?? "";
            // A reply starting with { is read as the saved message. Any other text, including a
            // null reply mapped to empty, returns null.
            return response.StartsWith("{") ? JsonConvert.DeserializeObject<AdminMessage>(response) : null;
        }
    }
}
