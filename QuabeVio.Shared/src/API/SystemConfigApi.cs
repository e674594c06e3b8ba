/*
 * Reads and writes system configuration entries through the "system-config" endpoint, passing the
 * caller's authentication info to HttpUtils.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API
{
	public static class SystemConfigApi
	{
		public static async Task<Dictionary<string, string>> GetAll(PlayerAuthenticationInfo authInfo)
		{
			// A null response becomes an empty dictionary, so callers never receive null.
			return await HttpUtils.GetJson<Dictionary<string, string>>(authInfo, "system-config", null) ?? new Dictionary<string, string>();
		}
		public static async Task<string> Set(PlayerAuthenticationInfo authInfo, string key, string value)
		{
			// Sends a JSON object with "key" and "value" fields, and a null value is sent as an
			// empty string.
			return await HttpUtils.SetString(authInfo, "system-config", JsonConvert.SerializeObject(new Dictionary<string, string>()
			{
				{ "key", key },
				{ "value", value ?? "" }
			}));
		}
	}
}
