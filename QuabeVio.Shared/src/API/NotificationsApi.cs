/*
 * Reads and updates the caller's notifications through one endpoint path. A GET returns the items
 * together with the unread count, and both writes POST to that same path with an action field
 * naming the operation. Replies to the writes are discarded.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Notifications;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

public static class NotificationsApi
{
    public class Result
    {
        public int Unread;
        /// <summary>
        /// Initialised so that the fallback new Result() in Get gives an empty list and Unread 0.
        /// </summary>
        public List<Notification> Items = new();
    }

    // GET /notifications: the caller's notifications + unread count.
    public static async Task<Result> Get(PlayerAuthenticationInfo authInfo)
    {
        return await HttpUtils.GetJson<Result>(authInfo, "notifications") ?? new Result();
    }

    // POST /notifications: mark everything read.
    public static async Task MarkAllRead(PlayerAuthenticationInfo authInfo)
    {
        await HttpUtils.SetString(authInfo, "notifications",
            JsonConvert.SerializeObject(new { action = "markAllRead" }));
    }

    // POST /notifications: mark the given ids read.
    public static async Task MarkRead(PlayerAuthenticationInfo authInfo, List<string> ids)
    {
        await HttpUtils.SetString(authInfo, "notifications",
            JsonConvert.SerializeObject(new { action = "markRead", ids }));
    }
}
