/*
 * Static wrappers that search chat logs and fetch one game's chat through HttpUtils.GetJson,
 * building the query strings by hand.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Chat;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    // Client wrappers for the chat log viewer endpoints.
    public static class ChatApi
    {
        public static async Task<ChatSearchResult> Search(PlayerAuthenticationInfo authInfo, ChatSearchQuery query)
        {
            // Text filters are URL-escaped, with null sent as an empty value. The millisecond
            // bounds go in as raw numbers, FlaggedOnly becomes 1 or 0, and Page is clamped, so a
            // Page of -3 is sent as page=0.
            string qs = "chat/search?q=" + Uri.EscapeDataString(query.Text ?? "")
                + "&player=" + Uri.EscapeDataString(query.Player ?? "")
                + "&surface=" + Uri.EscapeDataString(query.Surface ?? "")
                + "&arena=" + Uri.EscapeDataString(query.ArenaId ?? "")
                + "&from=" + query.FromMs
                + "&to=" + query.ToMs
                + "&flagged=" + (query.FlaggedOnly ? "1" : "0")
                + "&page=" + Math.Max(0, query.Page);
            return await HttpUtils.GetJson<ChatSearchResult>(authInfo, qs) ?? new ChatSearchResult();
        }

        // null when the game log could not be fetched.
        public static async Task<GameChatView?> GetGame(PlayerAuthenticationInfo authInfo, string sessionId)
        {
            try
            {
                return await HttpUtils.GetJson<GameChatView>(authInfo, "chat/game?session=" + Uri.EscapeDataString(sessionId ?? ""));
            }
            catch
            {
                // Any exception from the request or parsing is swallowed here.
                return null;
            }
        }
    }
}
