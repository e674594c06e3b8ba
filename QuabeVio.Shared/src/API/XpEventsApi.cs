/*
 * Reads the active or the full list of XP events, and saves or ends one, through HttpUtils with
 * the caller's credentials. Both reads replace a null Events list with an empty one, so callers
 * can loop over it directly. No method here catches exceptions.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.XpEvents;
using QuabeVio.Shared.Utils;

namespace QuabeVio.Shared.API;

public static class XpEventsApi
{
    public static async Task<XpEventsSnapshot> GetActive(PlayerAuthenticationInfo authInfo)
    {
        var snapshot = await HttpUtils.GetJson<XpEventsSnapshot>(authInfo, "xp-events/active");
        snapshot.Events ??= new List<XpEvent>();
        return snapshot;
    }

    public static async Task<XpEventsSnapshot> GetAll(PlayerAuthenticationInfo authInfo)
    {
        var snapshot = await HttpUtils.GetJson<XpEventsSnapshot>(authInfo, "xp-events/all");
        snapshot.Events ??= new List<XpEvent>();
        return snapshot;
    }

    public static async Task<string?> Save(PlayerAuthenticationInfo authInfo, XpEvent xpEvent)
    {
        // The whole event is serialized as the body, and the reply text is returned as it is.
        return await HttpUtils.SetString(authInfo, "xp-events/save",
            Newtonsoft.Json.JsonConvert.SerializeObject(xpEvent));
    }

    public static async Task<string?> End(PlayerAuthenticationInfo authInfo, string id)
    {
        // Only the event's id is sent.
        return await HttpUtils.SetString(authInfo, "xp-events/end",
            Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string> { ["id"] = id }));
    }
}
