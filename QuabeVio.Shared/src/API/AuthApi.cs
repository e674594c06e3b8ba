/*
 * Performs the account calls that need no session: logging in, checking a banned account's appeal
 * status and submitting a ban appeal. Each one posts the email and password as JSON with an
 * unauthenticated context. Authenticate returns a pair of an error text and an account. On success
 * the error is empty and the account is set. Otherwise the error holds the server's own message
 * when it sends one, or "error" for replies that cannot be used.
 */
using System;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    /// <summary>
    /// Authentication calls (no session yet - these build the session).
    /// </summary>
    public static class AuthApi
    {
        public static async Task<Tuple<string, QuabeVio.Shared.Data.Accounts.PlayerAccount?>> Authenticate(string email, string password)
        {
            string raw = await HttpUtils.SetString(PlayerAuthenticationInfo.Unauthenticated, "auth/login", Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                email = email,
                password = password
            }));
            string[] parts;
            try
            {
                // The reply is expected to be a JSON array of strings, where the first entry is an
                // error message and the third is the account as serialized JSON.
                parts = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(raw);
            }
            catch (Exception e)
            {
                // Writing the dump is best effort, and any failure is ignored so the caller still
                // gets the error result.
                try
                {
                    // Keep the undeserializable answer on disk for diagnosis.
                    string diagDir = System.IO.Path.Combine(
                        System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                        "BFME Competetive Arena");
                    System.IO.Directory.CreateDirectory(diagDir);
                    System.IO.File.WriteAllText(
                        System.IO.Path.Combine(diagDir, "auth_response_dump.txt"),
                        $"At {DateTime.Now:O}\nException: {e.Message}\n\n--- raw body ---\n{raw}");
                }
                catch
                {
                }
                return new Tuple<string, QuabeVio.Shared.Data.Accounts.PlayerAccount?>("error", default);
            }

            // Guard against a malformed answer with fewer than three parts.
            if (parts == null || parts.Length < 3)
            {
                // Short or null arrays are padded to three entries so the index checks below stay
                // in range; for example ["denied"] becomes ["denied", "", ""].
                var padded = new string[] { "", "", "" };
                if (parts != null)
                {
                    for (int i = 0; i < parts.Length && i < 3; i++)
                        padded[i] = parts[i] ?? "";
                }
                parts = padded;
            }
            // Null entries in an array that already has three or more entries are also replaced
            // with empty strings.
            for (int i = 0; i < 3; i++)
            {
                if (parts[i] == null)
                {
                    parts[i] = "";
                }
            }

            // A non-empty first entry is returned as the error text before the account entry is
            // looked at.
            if (parts[0] != "")
            {
                return new Tuple<string, QuabeVio.Shared.Data.Accounts.PlayerAccount?>(parts[0], default);
            }
            // An empty error with no account text is still reported as a failure.
            if (string.IsNullOrEmpty(parts[2]))
            {
                return new Tuple<string, QuabeVio.Shared.Data.Accounts.PlayerAccount?>("error", default);
            }
            try
            {
                return new Tuple<string, QuabeVio.Shared.Data.Accounts.PlayerAccount?>("", Newtonsoft.Json.JsonConvert.DeserializeObject<QuabeVio.Shared.Data.Accounts.PlayerAccount>(parts[2]));
            }
            catch
            {
                return new Tuple<string, QuabeVio.Shared.Data.Accounts.PlayerAccount?>("error", default);
            }
        }
        public static async Task<QuabeVio.Shared.Data.Accounts.BanAppealStatus?> GetAppealStatus(string email, string password)
        {
            string raw = await HttpUtils.SetString(PlayerAuthenticationInfo.Unauthenticated, "auth/appeal_status", Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                email = email,
                password = password
            }));
            // An empty reply or the not_authorized marker gives null, the same result as a parse
            // failure below.
            if (string.IsNullOrEmpty(raw) || raw == "not_authorized")
            {
                return default;
            }
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<QuabeVio.Shared.Data.Accounts.BanAppealStatus>(raw);
            }
            catch
            {
                return default;
            }
        }

        public static async Task<string> SubmitBanAppeal(string email, string password, string body)
        {
            // The server's reply is returned as it arrives, with no parsing.
            return await HttpUtils.SetString(PlayerAuthenticationInfo.Unauthenticated, "auth/submit_appeal", Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                email = email,
                password = password,
                body = body
            }));
        }
    }
}
