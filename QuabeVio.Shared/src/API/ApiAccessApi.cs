/*
 * Client for API access administration: listing, creating, updating and revoking API tokens and
 * OAuth clients, and reading the endpoint and scope catalogues. List reads go through
 * HttpUtils.GetJson and replace a null result with an empty list, so callers can iterate without a
 * null check. Writes post a JSON body through HttpUtils.SetString. The creation calls deserialize
 * the reply themselves, while the revoke and update calls return the raw reply string for the
 * caller to interpret.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Api;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    /// Backend calls for the API-Access admin area.
    public static class ApiAccessApi
    {
        public static async Task<List<ApiTokenInfo>> GetTokens(PlayerAuthenticationInfo authInfo, bool includeRevoked = true)
        {
            // includeRevoked is sent as lowercase true or false, not as the "True"/"False" that a
            // C# bool formats to.
            return await HttpUtils.GetJson<List<ApiTokenInfo>>(authInfo, "api-access/tokens",
                new Dictionary<string, string> { { "includeRevoked", includeRevoked ? "true" : "false" } })
                ?? new List<ApiTokenInfo>();
        }

        /// Mints a token. Null = backend refused.
        public static async Task<ApiTokenCreated> CreateToken(PlayerAuthenticationInfo authInfo, string name,
            List<string> scopes, int rateLimitPerMin, long expiresAtMs)
        {
            // The description is always sent empty, and a null scope list is sent as an empty JSON
            // array.
            var json = await HttpUtils.SetString(authInfo, "api-access/tokens",
                Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    name = name,
                    description = "",
                    scopes = scopes ?? new List<string>(),
                    rateLimitPerMin = rateLimitPerMin,
                    expiresAtMs = expiresAtMs
                }));
            // If the reply is empty, or does not start with an opening brace after leading
            // whitespace (a plain text message, for instance), the method returns null without
            // trying to parse it.
            if (string.IsNullOrEmpty(json) || !json.TrimStart().StartsWith("{"))
                return null;
            try { return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiTokenCreated>(json); }
            catch { return null; }
        }

        public static async Task<List<AdminOAuthClient>> GetOAuthClients(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<List<AdminOAuthClient>>(authInfo, "api-access/oauthClients", null)
                ?? new List<AdminOAuthClient>();
        }

        /// Creates an OAuth application.
        public static async Task<AdminOAuthClientCreated> CreateOAuthClient(PlayerAuthenticationInfo authInfo,
            string name, List<string> redirectUris, bool isPublic)
        {
            // redirectUris is passed through unchanged, so a null list is serialized as JSON null.
            var json = await HttpUtils.SetString(authInfo, "api-access/oauthCreate",
                Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    name = name,
                    redirectUris = redirectUris,
                    isPublic = isPublic
                }));
            // Unlike CreateToken, failure never yields null here. An empty or null reply
            // deserializes to null and becomes an object with a no-answer Error. Unparsable text
            // becomes an object whose Error quotes the raw reply.
            try { return Newtonsoft.Json.JsonConvert.DeserializeObject<AdminOAuthClientCreated>(json ?? "") ?? new AdminOAuthClientCreated { Error = "No answer from the server." }; }
            catch { return new AdminOAuthClientCreated { Error = "The server refused it (" + (json ?? "no answer") + ")." }; }
        }

        public static async Task<string> RevokeOAuthClient(PlayerAuthenticationInfo authInfo, string clientId)
        {
            // The client id is serialized as a bare JSON string, so abc is sent as "abc" with
            // quotes.
            return await HttpUtils.SetString(authInfo, "api-access/oauthRevoke",
                Newtonsoft.Json.JsonConvert.SerializeObject(clientId));
        }

        public static async Task<string> RevokeToken(PlayerAuthenticationInfo authInfo, string id)
        {
            return await HttpUtils.SetString(authInfo, "api-access/tokenRevoke",
                Newtonsoft.Json.JsonConvert.SerializeObject(id));
        }

        public static async Task<string> UpdateToken(PlayerAuthenticationInfo authInfo, string id,
            string name, List<string> scopes, int rateLimitPerMin, long expiresAtMs)
        {
            // Sends the full set of editable fields; as in CreateToken, a null scope list becomes
            // an empty array.
            return await HttpUtils.SetString(authInfo, "api-access/tokenUpdate",
                Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    id = id,
                    name = name,
                    scopes = scopes ?? new List<string>(),
                    rateLimitPerMin = rateLimitPerMin,
                    expiresAtMs = expiresAtMs
                }));
        }

        public static async Task<List<ApiEndpointInfo>> GetEndpoints(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<List<ApiEndpointInfo>>(authInfo, "api-access/endpoints", null)
                ?? new List<ApiEndpointInfo>();
        }

        public static async Task<List<string>> GetScopes(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<List<string>>(authInfo, "api-access/scopes", null)
                ?? new List<string>();
        }
    }
}
