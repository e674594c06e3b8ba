/*
 * Static wrappers that list, save and delete changelog entries through HttpUtils, with Save
 * parsing the server's reply back into an entry.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Changelog;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API
{
    public static class ChangelogApi
    {
        public static async Task<List<ChangelogEntry>> GetEntries(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<List<ChangelogEntry>>(authInfo, "changelog") ?? new List<ChangelogEntry>();
        }

        public static async Task<ChangelogEntry?> Save(PlayerAuthenticationInfo authInfo, ChangelogEntry entry)
        {
            string res = await HttpUtils.SetString(authInfo, "changelog", JsonConvert.SerializeObject(entry)) ?? "";
            // Only a reply that starts with "{" is parsed as the saved entry. Any other text,
            // including the "" used for a null reply, returns null.
            if (res.StartsWith("{"))
            {
                return JsonConvert.DeserializeObject<ChangelogEntry>(res);
            }
            return null;
        }

        public static async Task Delete(PlayerAuthenticationInfo authInfo, string id)
        {
            await HttpUtils.Delete(authInfo, "changelog", id);
        }
    }
}
