using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    // Self-serve account security actions. Both post an empty body and both
    // speak the same tiny "ok:..." / "error:..." result protocol.
    public static class AccountSecurityApi
    {
        // Asks the server to email the caller a password reset.
        public static async Task<(bool ok, string message)> SendPasswordResetEmail(PlayerAuthenticationInfo authInfo) =>
            Parse(await Post(authInfo, "account-security/reset_password_email"));

        // Logs the caller out of every session.
        public static async Task<(bool ok, string message)> LogOutEverywhere(PlayerAuthenticationInfo authInfo) =>
            Parse(await Post(authInfo, "account-security/logout_everywhere"));

        /// <summary>
        /// An empty body is still posted; the route alone selects the action. Exceptions become "",
        /// which Parse turns into the retry message.
        /// </summary>
        static async Task<string> Post(PlayerAuthenticationInfo authInfo, string path)
        {
            try { return await HttpUtils.SetString(authInfo, path, ""); }
            catch { return ""; }
        }

        // An empty/unreachable response stays a friendly retry message rather
        // than leaking the "error:" transport prefix to users.
        static (bool, string) Parse(string response)
        {
            // The prefixes are matched case-sensitively and stripped, so "ok:" alone yields (true,
            // "").
            if (response != null && response.StartsWith("ok:"))
                return (true, response.Substring("ok:".Length));
            if (response != null && response.StartsWith("error:"))
                return (false, response.Substring("error:".Length));
            // Also covers a response with any other shape, not just an empty one.
            return (false, "Couldn't reach the server. Try again in a moment.");
        }
    }
}
