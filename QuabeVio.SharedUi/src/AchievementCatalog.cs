using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuabeVio.Shared.API;
using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.SharedUi.Elements
{
    // Display-definition catalog for achievement medals: maps a DB achievementId to its
    // {iconKey, tier, name, description} so an AchievementBadge can be tiered and an
    // awards row can carry the achievement name + description as its tooltip.
    // Swappable resolver: nothing wired until Load(authInfo) runs.
    public static class AchievementCatalog
    {
        /// <summary>
        /// Public and replaceable; Lookup treats a null resolver as "no catalog".
        /// </summary>
        public static Func<string, AchievementDisplay?>? Resolve;
        public static Action? RequestRefresh;

        private static bool _refreshAsked;
        private static bool _loading;
        private static Dictionary<string, AchievementDisplay> _byId = new();

        // Resolve + request-once-if-miss (one re-fetch latch per resolver installation).
        public static AchievementDisplay? Lookup(string achievementId)
        {
            if (string.IsNullOrEmpty(achievementId)) return null;
            var resolve = Resolve;
            // Without a resolver no refresh is requested, so an unwired catalog makes no calls to
            // the service.
            if (resolve == null) return null;   // unwired -> plain row, no refresh storm
            AchievementDisplay? display;
            try { display = resolve(achievementId); }
            catch { return null; }              // resolvers outlive their view; defend
            if (display != null) return display;
            if (!_refreshAsked)
            {
                // The latch allows one refresh per miss streak; later misses return null without
                // fetching until it is reset.
                _refreshAsked = true;
                try { RequestRefresh?.Invoke(); } catch { }
            }
            return null;
        }

        // Re-arm the miss-latch (settings page calls this before an explicit refresh).
        public static void ResetRefreshLatch() => _refreshAsked = false;

        // Fetch the achievement definitions and install the resolver/refresh hooks.
        // Call once per authenticated session.
        public static void Load(PlayerAuthenticationInfo authInfo)
        {
            Resolve = id => _byId.TryGetValue(id, out var d) ? d : null;
            RequestRefresh = () => _ = FetchAsync(authInfo);
            _ = FetchAsync(authInfo);
        }

        private static async Task FetchAsync(PlayerAuthenticationInfo authInfo)
        {
            // Plain fields without locks; these guards assume calls arrive on one thread.
            if (_loading) return;   // un-awaited overlaps are plausible (Load + a miss)
            _loading = true;
            try
            {
                var defs = await AchievementsApi.GetDefinitions(authInfo);
                // An empty result keeps the previous map and leaves the latch set.
                if (defs.Count == 0) return;  // nothing fetched: keep the current map
                var map = new Dictionary<string, AchievementDisplay>();
                foreach (var d in defs)
                    map[d.Id] = new AchievementDisplay {
                        IconKey = d.IconKey ?? "", Tier = d.Tier, Name = d.Name ?? "", Description = d.Description ?? ""
                    };
                // The map is filled completely before it replaces _byId, so a concurrent resolve
                // sees either the old map or the new one, never half of one. A duplicate Id keeps
                // the last definition.
                _byId = map;              // ATOMIC final-map swap (phantom-resolve guard)
                ResetRefreshLatch();      // allow a later refresh once new ids arrive
            }
            catch { }
            finally { _loading = false; }
        }
    }

    // A catalog entry: glyph key + tier + display name/description.
    public class AchievementDisplay
    {
        public string IconKey = "";
        /// <summary>
        /// Defaults to tier 1 when the catalog sets no tier.
        /// </summary>
        public int Tier = 1;
        public string Name = "";
        public string Description = "";
    }
}
