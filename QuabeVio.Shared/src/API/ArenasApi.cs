/*
 * Reads and replaces the arena list and the arena categories, and uploads the two thumbnail images
 * for an arena. Both collections are exchanged as dictionaries keyed by id. Reads fall back to an
 * empty dictionary on a null result, and writes turn the caller's list into that shape. The update
 * calls discard the server's reply, so they report nothing back unless the request itself throws.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Arenas;
using QuabeVio.Shared.Data.Games;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API
{
    public static class ArenasApi
    {
        public static async Task<Dictionary<string, ArenaInfo>> GetArenas(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<Dictionary<string, ArenaInfo>>(authInfo, "arenas", null) ?? new Dictionary<string, ArenaInfo>();
        }

        public static async Task<Dictionary<string, ArenaCategory>> GetArenaCategories(PlayerAuthenticationInfo authInfo)
        {
            return await HttpUtils.GetJson<Dictionary<string, ArenaCategory>>(authInfo, "arenas/categories", null) ?? new Dictionary<string, ArenaCategory>();
        }

        public static async Task UpdateArenas(PlayerAuthenticationInfo authInfo, List<ArenaInfo> newArenas)
        {
            // ToDictionary throws on a duplicate arena id, so the whole list is rejected before
            // any request is made.
            await HttpUtils.SetString(authInfo, "arenas", Newtonsoft.Json.JsonConvert.SerializeObject(newArenas.ToDictionary((ArenaInfo x) => x.Id, (ArenaInfo x) => x)));
        }

        public static async Task UpdateArenaCategories(PlayerAuthenticationInfo authInfo, List<ArenaCategory> newArenaCategories)
        {
            // Categories follow the same rule: a duplicate category id throws before anything is
            // sent.
            await HttpUtils.SetString(authInfo, "arenas/categories", Newtonsoft.Json.JsonConvert.SerializeObject(newArenaCategories.ToDictionary((ArenaCategory x) => x.Id, (ArenaCategory x) => x)));
        }

        /// <summary>
        /// Uploads the arena's thumbnail image to the
        /// <c>arena-thumbnails</c> bucket, named by the arena's id.
        /// </summary>
        public static async Task UploadThumbnailImage(PlayerAuthenticationInfo authInfo, string arenaId, string source, System.Action<int> OnProgressUpdate)
        {
            // The file name is always the arena id plus .png, whatever the source file's format,
            // so every upload for one arena uses the same name.
            await HttpUtils.Upload("arena-thumbnails", source, arenaId + ".png", OnProgressUpdate);
        }

        /// <summary>
        /// Uploads the arena's horizontal thumbnail image to the
        /// <c>horizontal-arena-thumbnails</c> bucket, named by the arena's id.
        /// </summary>
        public static async Task UploadHorizontalThumbnailImage(PlayerAuthenticationInfo authInfo, string arenaId, string source, System.Action<int> OnProgressUpdate)
        {
            await HttpUtils.Upload("horizontal-arena-thumbnails", source, arenaId + ".png", OnProgressUpdate);
        }
    }
}
