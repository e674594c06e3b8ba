/*
 * Submits player appeals, either against a sanction id or against a clan-war ban tied to an arena
 * id. Each appeal is a JSON object of two string fields posted through HttpUtils.SetString. Both
 * methods normalise the reply the same way and return it as text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    /// Appeals against a sanction or a clan-war ban.
    public static class AppealsApi
    {
        /// Returns the server's trimmed answer ("" when there was none).
        public static async Task<string> SubmitForSanction(PlayerAuthenticationInfo authInfo, string sanctionId, string body)
        {
            // Null ids or bodies are sent as empty strings, so the JSON always carries both keys.
            string raw = await HttpUtils.SetString(authInfo, "appeals/sanction", Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                {
                    "sanctionId",
                    sanctionId ?? ""
                },
                {
                    "body",
                    body ?? ""
                }
            }));
            if (raw == null)
            {
                raw = "";
            }
            // Trimming lets callers compare the reply without stray whitespace or newlines.
            return raw.Trim();
        }

        public static async Task<string> SubmitForClanWarBan(PlayerAuthenticationInfo authInfo, string arenaId, string body)
        {
            // The id goes under the key "arena" here, not "sanctionId", with the same null
            // handling.
            string raw = await HttpUtils.SetString(authInfo, "appeals/cwban", Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string> { 
            {
                "arena",
                arenaId ?? ""
            },
            {
                "body",
                body ?? ""
            } }));
            if (raw == null)
            {
                raw = "";
            }
            return raw.Trim();
        }
    }
}
