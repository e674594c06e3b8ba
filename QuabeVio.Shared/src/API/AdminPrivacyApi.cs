/*
 * Handles admin privacy actions on a target account: reading its deletion status, and requesting
 * or cancelling its deletion. Both deletion calls follow the same path. Post sends the target id
 * as the raw body and turns any exception into an empty string. Parse then maps the reply to a
 * success flag and a message.
 */
using System;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    /// Admin privacy endpoints.
    public static class AdminPrivacyApi
    {
        /// The target's deletion status, or null when it can't be read.
        public static async Task<PrivacyStatus> GetStatusFor(PlayerAuthenticationInfo authInfo, string targetUuid)
        {
            // Any exception from the request, including a failed JSON read, is swallowed, so
            // callers see null instead of an exception.
            try
            {
                return await HttpUtils.GetJson<PrivacyStatus>(authInfo, "privacy/admin_status",
                    new System.Collections.Generic.Dictionary<string, string> { { "id", targetUuid } });
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async Task<(bool, string)> RequestDeletionFor(PlayerAuthenticationInfo authInfo, string targetUuid)
        {
            return Parse(await Post(authInfo, "privacy/admin_request_deletion", targetUuid));
        }

        public static async Task<(bool, string)> CancelDeletionFor(PlayerAuthenticationInfo authInfo, string targetUuid)
        {
            return Parse(await Post(authInfo, "privacy/admin_cancel_deletion", targetUuid));
        }

        private static async Task<string> Post(PlayerAuthenticationInfo authInfo, string path, string body)
        {
            try
            {
                // A null target id is sent as an empty body.
                return await HttpUtils.SetString(authInfo, path, body ?? "");
            }
            catch (Exception)
            {
                return "";
            }
        }

        private static (bool, string) Parse(string response)
        {
            if (response == null)
            {
                return (false, "Couldn't reach the server. Try again in a moment.");
            }
            // The prefix is stripped from the message: "ok:done" gives (true, "done") and
            // "error:denied" gives (false, "denied").
            if (response.StartsWith("ok:"))
            {
                return (true, response.Substring(3));
            }
            if (response.StartsWith("error:"))
            {
                return (false, response.Substring(6));
            }
            // Any other reply gets the generic unreachable-server message, including the empty
            // string that Post returns after an exception.
            return (false, "Couldn't reach the server. Try again in a moment.");
        }
    }
}
