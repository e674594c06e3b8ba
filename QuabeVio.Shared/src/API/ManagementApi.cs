/*
 * Wraps the server's management routes as static calls, each taking the caller's
 * PlayerAuthenticationInfo and passing it with a "management/..." route to HttpUtils. Reads go
 * through GetString or GetJson, and most JSON reads substitute an empty collection or new object
 * when GetJson yields null. Writes go through SetString with either a bare string or a
 * JSON-serialized body, and the appeal and workshop calls then parse the returned text into
 * outcome objects. The methods share no state and need no call order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Matches;
using QuabeVio.Shared.Data.Moderation;
using QuabeVio.Shared.Data.Servers;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

public static class ManagementApi
{
    /// <summary>
    /// Returns -1 when the fetched text is not a plain integer, which covers a null or empty reply
    /// as well as text like "12 players"; a reply of "37" gives 37.
    /// </summary>
    public static async Task<int> GetPlayersOnline(PlayerAuthenticationInfo authInfo)
    {
        string s = await HttpUtils.GetString(authInfo, "management/playersOnline");
        int n;
        return int.TryParse(s, out n) ? n : -1;
    }

    public static async Task<UnifiedServerInfo> GetServerDiagnosticsInfo(PlayerAuthenticationInfo authInfo) =>
        await HttpUtils.GetJson<UnifiedServerInfo>(authInfo, "management");

    /// <summary>
    /// The flag goes out as bool.ToString(), i.e. "True" or "False" rather than JSON true/false,
    /// and the same holds for the other flag setters here.
    /// </summary>
    public static async Task SetNewSessionsEnabled(PlayerAuthenticationInfo authInfo, bool isEnabled) =>
        await HttpUtils.SetString(authInfo, "management/newSessionsEnabled", isEnabled.ToString());

    public static async Task SetMaintenanceceModeEnabled(PlayerAuthenticationInfo authInfo, bool isEnabled) =>
        await HttpUtils.SetString(authInfo, "management/maintenanceModeEnabled", isEnabled.ToString());

    public static async Task SetShowLiveReplaysOnSite(PlayerAuthenticationInfo authInfo, bool isEnabled) =>
        await HttpUtils.SetString(authInfo, "management/showLiveReplaysOnSite", isEnabled.ToString());

    /// <summary>
    /// The message is sent as the raw body, not wrapped in JSON as KickPlayer does.
    /// </summary>
    public static async Task KickAllPlayers(PlayerAuthenticationInfo authInfo, string message) =>
        await HttpUtils.SetString(authInfo, "management/kickAllPlayers", message);

    /// <summary>
    /// Both values travel as JSON strings, e.g. {"playerAccountUuid":"a1","message":"bye"}.
    /// </summary>
    public static async Task KickPlayer(PlayerAuthenticationInfo authInfo, string playerAccountUuid, string message) =>
        await HttpUtils.SetString(authInfo, "management/kickPlayer", JsonConvert.SerializeObject(
            new Dictionary<string, string> { { "playerAccountUuid", playerAccountUuid }, { "message", message } }));

    public static async Task SendBroadcastMessage(PlayerAuthenticationInfo authInfo, string message) =>
        await HttpUtils.SetString(authInfo, "management/sendBroadcastMessage", message);

    public static async Task RestartArena(PlayerAuthenticationInfo authInfo, string arenaId) =>
        await HttpUtils.SetString(authInfo, "management/restartArena", arenaId);

    /// <summary>
    /// A null result from GetJson becomes an empty list, so callers can iterate without a null
    /// check.
    /// </summary>
    public static async Task<List<LiveGameInfo>> GetLiveGames(PlayerAuthenticationInfo authInfo) =>
        await HttpUtils.GetJson<List<LiveGameInfo>>(authInfo, "management/liveGames") ?? [];

    public static async Task EndStuckSession(PlayerAuthenticationInfo authInfo, string sessionId) =>
        await HttpUtils.SetString(authInfo, "management/endStuckSession", sessionId);

    /// <summary>
    /// arenaId travels as a query entry for HttpUtils.GetString rather than being spliced into the
    /// route, and the reply text is returned unparsed.
    /// </summary>
    public static async Task<string> InspectQueue(PlayerAuthenticationInfo authInfo, string arenaId) =>
        await HttpUtils.GetString(authInfo, "management/inspectQueue", new Dictionary<string, string> { { "arenaId", arenaId } });

    /// <summary>
    /// Null from GetJson becomes an empty outer dictionary.
    /// </summary>
    public static async Task<Dictionary<string, Dictionary<string, BanEntry>>> GetBans(PlayerAuthenticationInfo authInfo) =>
        await HttpUtils.GetJson<Dictionary<string, Dictionary<string, BanEntry>>>(authInfo, "management/bans") ??
        new Dictionary<string, Dictionary<string, BanEntry>>();

    /// <summary>
    /// bannedUntil is sent as its decimal string inside the JSON, so 1700 becomes "1700"; IP and
    /// device bans share the "value" key and differ only in route.
    /// </summary>
    public static async Task BanIp(PlayerAuthenticationInfo authInfo, string ipAddress, long bannedUntil, string reason) =>
        await HttpUtils.SetString(authInfo, "management/banIp", JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            { "value", ipAddress }, { "bannedUntil", bannedUntil.ToString() }, { "reason", reason }
        }));

    public static async Task BanDevice(PlayerAuthenticationInfo authInfo, string deviceId, long bannedUntil, string reason) =>
        await HttpUtils.SetString(authInfo, "management/banDevice", JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            { "value", deviceId }, { "bannedUntil", bannedUntil.ToString() }, { "reason", reason }
        }));

    public static async Task UnbanIp(PlayerAuthenticationInfo authInfo, string ipAddress) =>
        await HttpUtils.SetString(authInfo, "management/unbanIp", ipAddress);

    public static async Task UnbanDevice(PlayerAuthenticationInfo authInfo, string deviceId) =>
        await HttpUtils.SetString(authInfo, "management/unbanDevice", deviceId);

    public static async Task ClearLoginRecords(PlayerAuthenticationInfo authInfo, string accountUuid, bool alsoFromRelated) =>
        await HttpUtils.SetString(authInfo, "management/clearLoginRecords", JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            { "accountUuid", accountUuid }, { "alsoFromRelated", alsoFromRelated.ToString() }
        }));

    public static async Task SetAltImmune(PlayerAuthenticationInfo authInfo, string accountUuid, bool isImmune) =>
        await HttpUtils.SetString(authInfo, "management/altImmune", JsonConvert.SerializeObject(new Dictionary<string, string>
        {
            { "accountUuid", accountUuid }, { "isImmune", isImmune.ToString() }
        }));

    /// <summary>
    /// Serializes an anonymous object whose property names are the parameter names, so renaming a
    /// parameter changes the JSON key the server receives. durationHours is written as a JSON
    /// number, and the reply text is returned as is.
    /// </summary>
    public static async Task<string> IssueModerationAction(PlayerAuthenticationInfo authInfo, string targetAccountUuid, List<string> subjects,
        string scope, List<string> arenaIds, string reasonCode, string reasonText, string adminComment, string kind, long durationHours,
        List<string> pickedAccounts = null, List<string> pickedIps = null, List<string> pickedDevices = null, List<string> sourceReportIds = null) =>
        await HttpUtils.SetString(authInfo, "management/issueModerationAction", JsonConvert.SerializeObject(
            new
            {
                targetAccountUuid,
                subjects,
                scope,
                arenaIds,
                reasonCode,
                reasonText,
                adminComment,
                kind,
                durationHours,
                pickedAccounts,
                pickedIps,
                pickedDevices,
                sourceReportIds
            }));

    public static async Task LiftModerationAction(PlayerAuthenticationInfo authInfo, string groupId) =>
        await HttpUtils.SetString(authInfo, "management/liftModerationAction", JsonConvert.SerializeObject(
            new Dictionary<string, string> { { "groupId", groupId } }));

    /// <summary>
    /// A null appealId is sent as an empty string. A reply that is empty or does not start with '{'
    /// yields AccountFound false and an empty ResidualBlock; text that starts with '{' but is not
    /// valid JSON is not caught here, so the deserializer's exception reaches the caller.
    /// </summary>
    public static async Task<BanAppealAcceptOutcome> AcceptBanAppeal(PlayerAuthenticationInfo authInfo, string targetAccountUuid, string appealId = "")
    {
        string body = await HttpUtils.SetString(authInfo, "management/acceptBanAppeal", JsonConvert.SerializeObject(
            new Dictionary<string, string> { { "targetAccountUuid", targetAccountUuid }, { "appealId", appealId ?? "" } }));
        if (string.IsNullOrEmpty(body) || body[0] != '{')
            return new() { AccountFound = false, ResidualBlock = "" };
        return JsonConvert.DeserializeObject<BanAppealAcceptOutcome>(body) ?? new() { ResidualBlock = "" };
    }

    /// <summary>
    /// Reply handling matches AcceptBanAppeal, but the non-JSON case carries a FailureReason for
    /// display; null reportId and comment become empty strings.
    /// </summary>
    public static async Task<WorkshopAccessGrantOutcome> AcceptWorkshopRequest(PlayerAuthenticationInfo authInfo, string targetAccountUuid,
        string reportId = "", string comment = "")
    {
        string body = await HttpUtils.SetString(authInfo, "management/acceptWorkshopRequest", JsonConvert.SerializeObject(
            new Dictionary<string, string> { { "targetAccountUuid", targetAccountUuid }, { "reportId", reportId ?? "" }, { "comment", comment ?? "" } }));
        if (string.IsNullOrEmpty(body) || body[0] != '{')
            return new() { AccountFound = false, Granted = false, FailureReason = "Couldn't reach the server, so nothing was granted." };
        return JsonConvert.DeserializeObject<WorkshopAccessGrantOutcome>(body) ?? new() { FailureReason = "The server's answer could not be read." };
    }

    /// <summary>
    /// Unlike IssueModerationAction this sends groupId and removeUnlistedSubjects (true by default)
    /// and no kind; JSON keys are again tied to parameter names.
    /// </summary>
    public static async Task<string> EditModerationAction(PlayerAuthenticationInfo authInfo, string groupId, string targetAccountUuid,
        List<string> subjects, string scope, List<string> arenaIds, string reasonCode, string reasonText, string adminComment,
        long durationHours, bool removeUnlistedSubjects = true, List<string> pickedAccounts = null, List<string> pickedIps = null,
        List<string> pickedDevices = null) => await HttpUtils.SetString(authInfo, "management/editModerationAction", JsonConvert.SerializeObject(
        new
        {
            groupId,
            targetAccountUuid,
            subjects,
            scope,
            arenaIds,
            reasonCode,
            reasonText,
            adminComment,
            durationHours,
            removeUnlistedSubjects,
            pickedAccounts,
            pickedIps,
            pickedDevices
        }));

    /// <summary>
    /// The query is built by hand. With scope All the excludeGroup key is always present, even when
    /// empty, plus linkScope=all: uuid "u1" and a null group give
    /// "management/banTargets?uuid=u1&amp;excludeGroup=&amp;linkScope=all". Otherwise excludeGroup
    /// appears only when non-empty, escaped with Uri.EscapeDataString, so "g 1" becomes "g%201".
    /// </summary>
    public static async Task<BanTargetOptions> GetBanTargets(PlayerAuthenticationInfo authInfo, string uuid,
        string excludeGroupId = "", IdentityLinkScope scope = IdentityLinkScope.Recent)
    {
        string route = "management/banTargets?uuid=" + uuid;
        if (scope == IdentityLinkScope.All)
            route += "&excludeGroup=" + System.Uri.EscapeDataString(excludeGroupId ?? "") + "&linkScope=all";
        else if (!string.IsNullOrEmpty(excludeGroupId))
            route += "&excludeGroup=" + System.Uri.EscapeDataString(excludeGroupId);
        return await HttpUtils.GetJson<BanTargetOptions>(authInfo, route) ?? new BanTargetOptions();
    }

    /// <summary>
    /// No default is substituted here, so whatever GetJson yields, null included, reaches the
    /// caller.
    /// </summary>
    public static async Task<PlayLocations> GetPlayLocations(PlayerAuthenticationInfo authInfo, string uuid) =>
        await HttpUtils.GetJson<PlayLocations>(authInfo, "management/playLocations?uuid=" + uuid);

    /// <summary>
    /// Null from GetJson becomes an empty ModerationGroupSubjects.
    /// </summary>
    public static async Task<ModerationGroupSubjects> GetModerationGroup(PlayerAuthenticationInfo authInfo, string groupId) =>
        await HttpUtils.GetJson<ModerationGroupSubjects>(authInfo, "management/moderationGroup?groupId=" + groupId) ??
        new ModerationGroupSubjects();
}
