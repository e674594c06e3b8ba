/*
 * Calls the Discord endpoints and defines the small result types they deserialize into. The
 * voice-channel and tournament-chat requests post JSON and accept a reply only when it starts with
 * "{" after leading whitespace; a deserialization error is caught and treated as a failure.
 * Occupancy, link status and the community invite go through GetJson and fall back to default
 * values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

public static class DiscordApi
{
    /// <summary>Finds or creates this match's Discord voice channel.</summary>
    public static async Task<MatchVoiceResult?> RequestMatchVoice(PlayerAuthenticationInfo authInfo, string kind, string matchKey, string name, string arenaGame, List<string> participantUuids)
    {
        // The match key goes out under "key". A null arenaGame becomes "" and null participants
        // become an empty array, while kind and name are sent as given.
        string r = await HttpUtils.SetString(authInfo, "discord/matchVoice", JsonConvert.SerializeObject(new { kind, key = matchKey, name, arenaGame = arenaGame ?? "", participants = participantUuids ?? new() }));
        // A null, empty or non-object reply means no channel and gives null.
        if (string.IsNullOrEmpty(r) || !r.TrimStart().StartsWith("{")) return null;
        try { return JsonConvert.DeserializeObject<MatchVoiceResult>(r); }
        catch { return null; }
    }

    /// <summary>How many people are in the voice channel right now.</summary>
    public static async Task<MatchVoiceOccupancy?> GetMatchVoiceOccupancy(PlayerAuthenticationInfo authInfo, string kind, string key)
    {
        // The query string is built into the path by hand. Escaping keeps separators in the values
        // from splitting it, so the key "a b&c" is sent as "a%20b%26c".
        string q = "discord/matchVoiceOccupancy?kind=" + Uri.EscapeDataString(kind ?? "") + "&key=" + Uri.EscapeDataString(key ?? "");
        // On a failed call the caller gets Exists false, Count 0, no members and an empty JoinUrl.
        return await HttpUtils.GetJson<MatchVoiceOccupancy>(authInfo, q) ?? new MatchVoiceOccupancy();
    }

    /// <summary>Whether this account is linked to a Discord account. False on a failed call too.</summary>
    public static async Task<bool> GetDiscordLinkStatus(PlayerAuthenticationInfo authInfo)
    {
        DiscordLinkStatus? r = await HttpUtils.GetJson<DiscordLinkStatus>(authInfo, "discord/linkStatus");
        return r?.Linked == true;
    }

    public static async Task<DiscordLinkStatus?> GetDiscordLinkInfo(PlayerAuthenticationInfo authInfo)
    {
        // Uses the same endpoint as GetDiscordLinkStatus but returns the whole object. On failure
        // it returns a default with Linked false and InGuild true.
        return await HttpUtils.GetJson<DiscordLinkStatus>(authInfo, "discord/linkStatus") ?? new DiscordLinkStatus();
    }

    /// <summary>Removes the link. True on a confirmed unlink.</summary>
    public static async Task<bool> UnlinkDiscord(PlayerAuthenticationInfo authInfo)
    {
        string r = await HttpUtils.SetString(authInfo, "discord/unlink", "");
        // Any non-empty reply that contains the text "ok" is taken as confirmed. The comparison is
        // ordinal and case-sensitive.
        return !string.IsNullOrEmpty(r) && r.Contains("ok", StringComparison.Ordinal);
    }

    /// <summary>The invite URL of the tournament's Discord text channel, or "" when the call fails.</summary>
    public static async Task<string> GetTournamentChatLink(PlayerAuthenticationInfo authInfo, string tournamentId, string scope, string key)
    {
        string r = await HttpUtils.SetString(authInfo, "discord/tournamentChat", JsonConvert.SerializeObject(new { tournamentId, scope, key = key ?? "" }));
        if (string.IsNullOrEmpty(r) || !r.TrimStart().StartsWith("{")) return "";
        // A missing JoinUrl and a throwing deserialization both give "".
        try { return JsonConvert.DeserializeObject<TournamentChatResult>(r)?.JoinUrl ?? ""; }
        catch { return ""; }
    }

    /// <summary>The community Discord invite URL, or "" when there is none.</summary>
    public static async Task<string> GetCommunityInviteUrl(PlayerAuthenticationInfo authInfo)
    {
        CommunityInvite? r = await HttpUtils.GetJson<CommunityInvite>(authInfo, "discord/communityInvite");
        return r?.Url ?? "";
    }
}

public class CommunityInvite
{
    public string Url = "";
}

public class TournamentChatResult
{
    public string JoinUrl = "";
}

public class DiscordLinkStatus
{
    public bool Linked;
    public string Name = "";
    /// <summary>
    /// Defaults to true, so a reply that omits the field reads as already in the guild.
    /// </summary>
    public bool InGuild = true;
    public string InviteUrl = "";
}

public class MatchVoiceResult
{
    public string ChannelId = "";
    public string JoinUrl = "";
}

public class MatchVoiceOccupancy
{
    public bool Exists;
    public int Count;
    public List<string> Members = new();
    public string JoinUrl = "";
}
