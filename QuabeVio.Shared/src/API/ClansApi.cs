/*
 * Wraps the clans HTTP endpoints for the client, pairing each call with one relative path under
 * "clans/". Reads call HttpUtils.GetJson with a query dictionary and turn any exception into null
 * or, for most list results, an empty list. Mutations serialize an anonymous object or request
 * class to JSON, send it with HttpUtils.SetString, and pass the text reply through Parse, which
 * turns it into a ClanResult. Most mutations go through Post; Create and Update call SetString
 * themselves so they can use SkipNulls. The only shared state is the read-only serializer
 * settings, so calls need no particular order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Clans;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuabeVio.Shared.API;

/// <summary>
/// Client for the /clans/* endpoints. Mutations send JSON bodies. Failures come back as a translation key
/// so the caller can show a translated message.
/// </summary>
public static class ClansApi
{
    /// <summary>
    /// Used only by Create and Update. With it, ClanEditRequest fields left null are left out of
    /// the JSON body rather than written as null; Post uses default settings, so nulls inside its
    /// anonymous objects are still written.
    /// </summary>
    static readonly JsonSerializerSettings SkipNulls = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

    /// <summary>Outcome of a mutation. Error is a translation key (or "key|arg" when a detail is attached).</summary>
    public class ClanResult
    {
        /// <summary>
        /// Parse sets this true only for the reply texts it treats as success; the catch blocks
        /// leave it at its default of false.
        /// </summary>
        public bool Ok;
        /// <summary>
        /// Empty on success. On failure it holds a translation key or, when the reply was neither a
        /// success word nor "unauthorized", the trimmed reply text unchanged.
        /// </summary>
        public string Error = "";
        /// <summary>
        /// The trimmed reply text. PostChat deserializes it on success; after an exception it stays
        /// empty.
        /// </summary>
        public string Body = "";
        /// <summary>The translation key without any "|arg" suffix.</summary>
        public string ErrorKey => Error.Contains("|") ? Error.Substring(0, Error.IndexOf('|')) : Error;
        /// <summary>The "|arg" part; empty when there is none.</summary>
        public string ErrorArg => Error.Contains("|") ? Error.Substring(Error.IndexOf('|') + 1) : "";
    }

    /// <summary>
    /// Deserialized by GetPlayerClan from the clans/player reply. Clans starts as an empty list, so
    /// a reply that omits the field still leaves a usable list.
    /// </summary>
    public class PlayerClan
    {
        public ClanSummary Clan;
        public long JoinedAtMs;
        public string Role = "";
        public List<PlayerClanEntry> Clans = new();
    }

    /// <summary>
    /// One element of PlayerClan.Clans. Arenas starts empty for the same reason as
    /// PlayerClan.Clans.
    /// </summary>
    public class PlayerClanEntry
    {
        public ClanSummary Clan;
        public bool IsMain;
        public string Role = "";
        public List<PlayerClanArena> Arenas = new();
    }

    public class PlayerClanArena
    {
        public string Id = "";
        public string Name = "";
    }

    /// <summary>
    /// No field has an initializer, so every field starts null. Combined with SkipNulls, only the
    /// assigned fields go into the body. For example, setting only Motto serializes to a body
    /// holding just the Motto key.
    /// </summary>
    public class ClanEditRequest
    {
        public string Tag;
        public string Name;
        public string Motto;
        public string Description;
        public string Emblem;
        public string ColorPrimary;
        public string ColorSecondary;
        public string JoinMode;
        public string Language;
        public string Region;
        public string DiscordUrl;
    }

    /// <summary>
    /// Maps a raw reply to a ClanResult. The exact words "ok", "joined" and "requested", and any
    /// text starting with "{" or "[", count as success. "unauthorized" becomes the
    /// clans.errNoPermission key, and an empty reply becomes clans.errNetwork. Any other text is
    /// used as the error itself; for example, a reply " some.key|5\n" gives Error "some.key|5",
    /// ErrorKey "some.key" and ErrorArg "5".
    /// </summary>
    static ClanResult Parse(string body)
    {
        // A null reply is handled like an empty one, so it ends up as clans.errNetwork instead of
        // throwing.
        body ??= "";
        // Trimming lets a reply with surrounding whitespace or a trailing newline still match the
        // exact success words.
        var s = body.Trim();
        // The word comparisons are exact and case-sensitive, so "OK" would be treated as an error
        // text.
        if (s == "ok" || s.StartsWith("{") || s.StartsWith("[") || s == "joined" || s == "requested")
            return new ClanResult { Ok = true, Body = s };
        if (s == "unauthorized") return new ClanResult { Ok = false, Error = "clans.errNoPermission", Body = s };
        // An empty reply carries no key of its own, so it is reported as a network error.
        return new ClanResult { Ok = false, Error = s.Length == 0 ? "clans.errNetwork" : s, Body = s };
    }

    /// <summary>
    /// Shared path for most mutations. The body is the JSON of form, or "{}" when form is null. The
    /// path gets the "clans/" prefix, and a non-null id is sent as the "id" query parameter rather
    /// than inside the body. Any exception, including a serialization failure, yields a failed
    /// result with clans.errNetwork.
    /// </summary>
    static async Task<ClanResult> Post(PlayerAuthenticationInfo auth, string path, object? form = null, string? id = null)
    {
        try
        {
            // An empty anonymous object serializes to "{}", so the endpoint always receives a JSON
            // object.
            var body = JsonConvert.SerializeObject(form ?? new { });
            // Without an id the query dictionary is left out entirely rather than sent empty.
            var resp = id == null
                ? await HttpUtils.SetString(auth, "clans/" + path, body)
                : await HttpUtils.SetString(auth, "clans/" + path, body, new Dictionary<string, string> { ["id"] = id });
            return Parse(resp);
        }
        catch
        {
            // Body stays empty here, so PostChat will not try to deserialize it.
            return new ClanResult { Ok = false, Error = "clans.errNetwork" };
        }
    }

    // ---------------------------------------------------------------------------
    // Reads.
    // ---------------------------------------------------------------------------

    public static async Task<MyClanState> GetMine(PlayerAuthenticationInfo auth)
    {
        // No query parameters are passed. Any exception returns null, so callers must handle a
        // null state.
        try { return await HttpUtils.GetJson<MyClanState>(auth, "clans/mine", null); } catch { return null; }
    }

    /// <summary>
    /// Looks a clan up by id; returns null when it is not found or the request fails.
    /// </summary>
    public static async Task<ClanProfile> GetProfile(PlayerAuthenticationInfo auth, string clanId)
    {
        try
        {
            var p = await HttpUtils.GetJson<ClanProfile>(auth, "clans", new Dictionary<string, string> { ["id"] = clanId });
            // The property pattern accepts the profile only when it, its Clan and Clan.Id are all
            // non-null and the id is non-empty. A reply such as "{}" therefore counts as not found
            // and returns null.
            return p is { Clan.Id: { Length: > 0 } } ? p : null;
        }
        catch { return null; }
    }

    public static async Task<ClanProfile> GetProfileByTag(PlayerAuthenticationInfo auth, string tag)
    {
        try
        {
            var p = await HttpUtils.GetJson<ClanProfile>(auth, "clans/tag", new Dictionary<string, string> { ["tag"] = tag });
            // Same acceptance rule as GetProfile, applied to a lookup by tag instead of id.
            return p is { Clan.Id: { Length: > 0 } } ? p : null;
        }
        catch { return null; }
    }

    /// <summary>
    /// Every filter key is always sent. Null strings become "", and each flag becomes "1" when set
    /// or "" when not. An exception returns null rather than an empty list, so a caller can tell a
    /// failed request apart from an empty result.
    /// </summary>
    public static async Task<List<ClanSummary>> Browse(PlayerAuthenticationInfo auth, string query, string arenaId, string joinMode, string language, bool active = false, bool room = false, bool online = false, string sort = "", bool supporter = false)
    {
        try
        {
            return await HttpUtils.GetJson<List<ClanSummary>>(auth, "clans/browse", new Dictionary<string, string>
            {
                ["q"] = query ?? "", ["arena"] = arenaId ?? "", ["mode"] = joinMode ?? "", ["lang"] = language ?? "",
                ["active"] = active ? "1" : "", ["room"] = room ? "1" : "", ["online"] = online ? "1" : "", ["sort"] = sort ?? "", ["supporter"] = supporter ? "1" : ""
            });
        }
        catch { return null; }
    }

    /// <summary>
    /// playerUuid goes into the query unchanged, with no null fallback, unlike the string
    /// parameters of Browse.
    /// </summary>
    public static async Task<PlayerClan> GetPlayerClan(PlayerAuthenticationInfo auth, string playerUuid)
    {
        try { return await HttpUtils.GetJson<PlayerClan>(auth, "clans/player", new Dictionary<string, string> { ["id"] = playerUuid }); }
        catch { return null; }
    }

    /// <summary>Clan ladder rows for one mode of an arena's season. seasonStartMs ≥ 0 views that past
    /// season; negative is the current season.</summary>
    public static async Task<ClanModeLadder> GetModeLadder(PlayerAuthenticationInfo auth, string arenaId, string mode, long seasonStartMs = -1)
    {
        try
        {
            // A negative seasonStartMs becomes an empty "season" value; any other value is sent as
            // its decimal text. For example, -1 gives "" and 5000 gives "5000".
            return await HttpUtils.GetJson<ClanModeLadder>(auth, "clans/modeladder", new Dictionary<string, string>
            {
                ["arena"] = arenaId ?? "", ["mode"] = mode ?? "",
                ["season"] = seasonStartMs < 0 ? "" : seasonStartMs.ToString()
            });
        }
        catch { return null; }
    }

    /// <summary>One page of a clan's contributing players; a negative seasonStartMs is the current season.</summary>
    public static async Task<ClanContributionPage> GetContributions(PlayerAuthenticationInfo auth, string clanId, string playerUuid, string arenaId, string mode, long seasonStartMs, int page)
    {
        try
        {
            // Season follows the same negative-to-empty rule as GetModeLadder. The page number is
            // always sent, even when it is 0 or negative.
            return await HttpUtils.GetJson<ClanContributionPage>(auth, "clans/contributions", new Dictionary<string, string>
            {
                ["id"] = clanId ?? "", ["player"] = playerUuid ?? "", ["arena"] = arenaId ?? "", ["mode"] = mode ?? "",
                ["season"] = seasonStartMs < 0 ? "" : seasonStartMs.ToString(), ["page"] = page.ToString()
            });
        }
        catch { return null; }
    }

    /// <summary>One page of clan games, optionally one arena and mode.</summary>
    public static async Task<ClanGamesPage> GetClanGames(PlayerAuthenticationInfo auth, string clanId, string arenaId, string mode, int page)
    {
        try
        {
            // Null ids and filters become empty strings, so every key is present on each request.
            return await HttpUtils.GetJson<ClanGamesPage>(auth, "clans/games", new Dictionary<string, string>
            {
                ["id"] = clanId ?? "", ["arena"] = arenaId ?? "", ["mode"] = mode ?? "", ["page"] = page.ToString()
            });
        }
        catch { return null; }
    }

    public static async Task<ClanHeadToHead> GetHeadToHead(PlayerAuthenticationInfo auth, string clanA, string clanB, string arenaId = "")
    {
        try
        {
            // arenaId defaults to an empty string, which is sent as an empty "arena" value.
            return await HttpUtils.GetJson<ClanHeadToHead>(auth, "clans/h2h", new Dictionary<string, string>
            {
                ["a"] = clanA ?? "", ["b"] = clanB ?? "", ["arena"] = arenaId ?? ""
            });
        }
        catch { return null; }
    }

    /// <summary>The same lookup, filtered to one arena.</summary>
    public static async Task<PlayerClan> GetPlayerClan(PlayerAuthenticationInfo auth, string playerUuid, string arenaId)
    {
        // Differs from the other overload only by the extra "arena" key, with null sent as "".
        try { return await HttpUtils.GetJson<PlayerClan>(auth, "clans/player", new Dictionary<string, string> { ["id"] = playerUuid, ["arena"] = arenaId ?? "" }); }
        catch { return null; }
    }

    public static async Task<List<ClanMessageInfo>> GetChat(PlayerAuthenticationInfo auth, string clanId, long beforeId = 0)
    {
        try
        {
            // A beforeId of 0 or less sends an empty "before" value. Both a null reply and an
            // exception give an empty list, so this never returns null.
            return await HttpUtils.GetJson<List<ClanMessageInfo>>(auth, "clans/chat", new Dictionary<string, string>
            {
                ["id"] = clanId, ["before"] = beforeId > 0 ? beforeId.ToString() : ""
            }) ?? new List<ClanMessageInfo>();
        }
        catch { return new List<ClanMessageInfo>(); }
    }

    /// <summary>Messages after afterId (live tail).</summary>
    public static async Task<List<ClanMessageInfo>> GetChatAfter(PlayerAuthenticationInfo auth, string clanId, long afterId)
    {
        try
        {
            // afterId is always sent as a number, even 0. This also returns an empty list, never
            // null.
            return await HttpUtils.GetJson<List<ClanMessageInfo>>(auth, "clans/chatafter", new Dictionary<string, string>
            {
                ["id"] = clanId, ["after"] = afterId.ToString()
            }) ?? new List<ClanMessageInfo>();
        }
        catch { return new List<ClanMessageInfo>(); }
    }

    public static async Task<ClanWarArenaStatus> GetArenaStatus(PlayerAuthenticationInfo auth, string arenaId)
    {
        // Returns null both on failure and when GetJson yields no object.
        try { return await HttpUtils.GetJson<ClanWarArenaStatus>(auth, "clans/cwstatus", new Dictionary<string, string> { ["arena"] = arenaId }); }
        catch { return null; }
    }

    public static async Task<ClanWarLadder> GetLadder(PlayerAuthenticationInfo auth, string arenaId, int seasonNo)
    {
        try
        {
            // seasonNo is sent as its decimal text with no special case for 0 or negative values.
            return await HttpUtils.GetJson<ClanWarLadder>(auth, "clans/ladder", new Dictionary<string, string>
            {
                ["arena"] = arenaId, ["season"] = seasonNo.ToString()
            });
        }
        catch { return null; }
    }

    public static async Task<ClanWarSeriesInfo> GetSeries(PlayerAuthenticationInfo auth, string seriesId)
    {
        // Returns null on failure.
        try { return await HttpUtils.GetJson<ClanWarSeriesInfo>(auth, "clans/series", new Dictionary<string, string> { ["id"] = seriesId }); }
        catch { return null; }
    }

    /// <summary>A clan's war record.</summary>
    public static async Task<List<ClanWarSeriesInfo>> GetWars(PlayerAuthenticationInfo auth, string clanId)
    {
        // From here on the list reads return an empty list in place of null or an exception, so
        // callers cannot tell a failure from an empty record.
        try { return await HttpUtils.GetJson<List<ClanWarSeriesInfo>>(auth, "clans/wars", new Dictionary<string, string> { ["id"] = clanId }) ?? new List<ClanWarSeriesInfo>(); }
        catch { return new List<ClanWarSeriesInfo>(); }
    }

    /// <summary>A player's war record.</summary>
    public static async Task<List<ClanWarSeriesInfo>> GetPlayerWars(PlayerAuthenticationInfo auth, string playerUuid)
    {
        // Same empty-list fallback as GetWars, keyed by player instead of clan.
        try { return await HttpUtils.GetJson<List<ClanWarSeriesInfo>>(auth, "clans/playerwars", new Dictionary<string, string> { ["id"] = playerUuid }) ?? new List<ClanWarSeriesInfo>(); }
        catch { return new List<ClanWarSeriesInfo>(); }
    }

    /// <summary>A player's standing in the live clan-war seasons.</summary>
    public static async Task<List<ClanWarPlayerStanding>> GetPlayerStanding(PlayerAuthenticationInfo auth, string playerUuid)
    {
        // Same empty-list fallback, returning standings.
        try { return await HttpUtils.GetJson<List<ClanWarPlayerStanding>>(auth, "clans/playerstanding", new Dictionary<string, string> { ["id"] = playerUuid }) ?? new List<ClanWarPlayerStanding>(); }
        catch { return new List<ClanWarPlayerStanding>(); }
    }

    /// <summary>A player's results in past seasons.</summary>
    public static async Task<List<ClanWarSeasonResult>> GetPlayerSeasons(PlayerAuthenticationInfo auth, string playerUuid)
    {
        // Same empty-list fallback, returning past season results.
        try { return await HttpUtils.GetJson<List<ClanWarSeasonResult>>(auth, "clans/playerseasons", new Dictionary<string, string> { ["id"] = playerUuid }) ?? new List<ClanWarSeasonResult>(); }
        catch { return new List<ClanWarSeasonResult>(); }
    }

    /// <summary>An arena with a clans season.</summary>
    public class ClanWarsArena
    {
        public string Id = "";
        public string Name = "";

        public int Clans;
        public int Games;
        /// <summary>
        /// Starts as a new object, so a reply without a season still leaves Season non-null.
        /// </summary>
        public ClanWarSeasonInfo Season = new();
    }
    public static async Task<List<ClanWarsArena>> GetArenas(PlayerAuthenticationInfo auth)
    {
        // Takes no query parameters and falls back to an empty list.
        try { return await HttpUtils.GetJson<List<ClanWarsArena>>(auth, "clans/arenas", null) ?? new List<ClanWarsArena>(); }
        catch { return new List<ClanWarsArena>(); }
    }

    // ---------------------------------------------------------------------------
    // Mutations.
    // ---------------------------------------------------------------------------

    public static async Task<ClanResult> Create(PlayerAuthenticationInfo auth, ClanEditRequest e)
    {
        // Calls SetString directly, not Post, so SkipNulls can apply. The catch sets only Error,
        // and Ok keeps its false default.
        try { return Parse(await HttpUtils.SetString(auth, "clans/create", JsonConvert.SerializeObject(e, SkipNulls))); }
        catch { return new ClanResult { Error = "clans.errNetwork" }; }
    }

    public static async Task<ClanResult> Update(PlayerAuthenticationInfo auth, string clanId, ClanEditRequest e)
    {
        // Like Create, but the clan id travels as the "id" query parameter while only the non-null
        // edit fields go in the body.
        try { return Parse(await HttpUtils.SetString(auth, "clans/update", JsonConvert.SerializeObject(e, SkipNulls), new Dictionary<string, string> { ["id"] = clanId })); }
        catch { return new ClanResult { Error = "clans.errNetwork" }; }
    }

    /// <summary>
    /// Parse accepts both "joined" and "requested" as success, and the trimmed word stays in Body,
    /// so a caller can tell an immediate join from a pending request. A null message is sent as "".
    /// </summary>
    public static Task<ClanResult> Join(PlayerAuthenticationInfo auth, string clanId, string message)
        => Post(auth, "join", new { Message = message ?? "" }, clanId);

    /// <summary>Players a leader can invite. Null on failure.</summary>
    public static async Task<List<ClanInviteCandidate>> InviteSearch(PlayerAuthenticationInfo auth, string clanId, string query)
    {
        // Returns null on failure, not an empty list, so failure and no candidates differ.
        try
        {
            return await HttpUtils.GetJson<List<ClanInviteCandidate>>(auth, "clans/invitesearch", new Dictionary<string, string>
            {
                ["id"] = clanId, ["q"] = query ?? ""
            });
        }
        catch { return null; }
    }

    /// <summary>
    /// Invite, Kick and Transfer send the target player in the body and the clan id as the query
    /// id.
    /// </summary>
    public static Task<ClanResult> Invite(PlayerAuthenticationInfo auth, string clanId, string player)
        => Post(auth, "invite", new { Player = player }, clanId);
    /// <summary>
    /// Here the id parameter is the invite id, not a clan id.
    /// </summary>
    public static Task<ClanResult> Respond(PlayerAuthenticationInfo auth, string inviteId, bool accept)
        => Post(auth, "respond", new { Accept = accept }, inviteId);
    /// <summary>
    /// Sends an empty body; only the invite id identifies the target.
    /// </summary>
    public static Task<ClanResult> CancelInvite(PlayerAuthenticationInfo auth, string inviteId)
        => Post(auth, "cancelinvite", new { }, inviteId);
    /// <summary>
    /// This overload sends "{}" and no id. The overload below names the clan in the body as "Clan",
    /// with null sent as "".
    /// </summary>
    public static Task<ClanResult> Leave(PlayerAuthenticationInfo auth)
        => Post(auth, "leave");
    /// <summary>Leave a specific clan, by id — a player can be in several.</summary>
    public static Task<ClanResult> Leave(PlayerAuthenticationInfo auth, string clanId)
        => Post(auth, "leave", new { Clan = clanId ?? "" });
    /// <summary>Represents a clan in one arena.</summary>
    public static Task<ClanResult> Represent(PlayerAuthenticationInfo auth, string clanId, string arenaId)
        => Post(auth, "represent", new { Clan = clanId ?? "", Arena = arenaId ?? "" });
    /// <summary>
    /// A null arena id is sent as "" rather than null.
    /// </summary>
    public static Task<ClanResult> Unrepresent(PlayerAuthenticationInfo auth, string arenaId)
        => Post(auth, "unrepresent", new { Arena = arenaId ?? "" });
    /// <summary>Sets which clan is the player's main one.</summary>
    public static Task<ClanResult> SetMain(PlayerAuthenticationInfo auth, string clanId)
        => Post(auth, "main", new { Clan = clanId ?? "" });
    // Admin path that recounts an arena's contributions.
    public static Task<ClanResult> AdminRebuildContributions(PlayerAuthenticationInfo auth, string arenaId)
        => Post(auth, "rebuildcontrib", new { }, arenaId);
    /// <summary>
    /// The player value is passed unchanged, with no null fallback.
    /// </summary>
    public static Task<ClanResult> Kick(PlayerAuthenticationInfo auth, string clanId, string player)
        => Post(auth, "kick", new { Player = player }, clanId);
    /// <summary>
    /// Both the player and the role go in the body; the clan id is the query id.
    /// </summary>
    public static Task<ClanResult> SetRole(PlayerAuthenticationInfo auth, string clanId, string player, string role)
        => Post(auth, "role", new { Player = player, Role = role }, clanId);
    public static Task<ClanResult> Transfer(PlayerAuthenticationInfo auth, string clanId, string player)
        => Post(auth, "transfer", new { Player = player }, clanId);
    /// <summary>
    /// Sends "{}" with the clan id as the only input.
    /// </summary>
    public static Task<ClanResult> Disband(PlayerAuthenticationInfo auth, string clanId)
        => Post(auth, "disband", new { }, clanId);

    /// <summary>
    /// AddChapter, RemoveChapter and SetChapterHead share the "chapter" endpoint and differ only by
    /// the Do value ("add", "remove" or "head"). Only the head variant sends a Head field.
    /// </summary>
    public static Task<ClanResult> AddChapter(PlayerAuthenticationInfo auth, string clanId, string arenaId)
        => Post(auth, "chapter", new { Arena = arenaId, Do = "add" }, clanId);
    public static Task<ClanResult> RemoveChapter(PlayerAuthenticationInfo auth, string clanId, string arenaId)
        => Post(auth, "chapter", new { Arena = arenaId, Do = "remove" }, clanId);
    public static Task<ClanResult> SetChapterHead(PlayerAuthenticationInfo auth, string clanId, string arenaId, string headUuid)
        => Post(auth, "chapter", new { Arena = arenaId, Do = "head", Head = headUuid ?? "" }, clanId);

    /// <summary>Opt a chapter into (or out of) its arena's season.</summary>
    public static Task<ClanResult> EnterSeason(PlayerAuthenticationInfo auth, string clanId, string arenaId, bool leave = false)
        => Post(auth, "enter", new { Arena = arenaId, Leave = leave }, clanId);

    /// <summary>Toggle your availability for random-clan offers.</summary>
    public static Task<ClanResult> SetQuickmatchOffer(PlayerAuthenticationInfo auth, bool on)
        => Post(auth, "qmoffer", new { On = on });

    /// <summary>
    /// Returns both the ClanResult and, when possible, the posted message parsed from the reply.
    /// </summary>
    public static async Task<(ClanResult Result, ClanMessageInfo Message)> PostChat(PlayerAuthenticationInfo auth, string clanId, string body)
    {
        // The message body is passed as is; a null body is serialized as a JSON null.
        var r = await Post(auth, "chat", new { Body = body }, clanId);
        // Stays null when the post failed or the reply could not be parsed.
        ClanMessageInfo msg = null;
        // A successful reply that is not a message object, such as "ok", makes deserialization
        // throw. The empty catch keeps msg null while Result.Ok stays true, so callers must check
        // msg separately.
        if (r.Ok) { try { msg = JsonConvert.DeserializeObject<ClanMessageInfo>(r.Body); } catch { } }
        return (r, msg);
    }

    /// <summary>
    /// The numeric message id is turned into text and sent as the query id.
    /// </summary>
    public static Task<ClanResult> DeleteChat(PlayerAuthenticationInfo auth, long messageId)
        => Post(auth, "chatdelete", new { }, messageId.ToString());

    /// <summary>
    /// A null pin text is sent as "".
    /// </summary>
    public static Task<ClanResult> Pin(PlayerAuthenticationInfo auth, string clanId, string text)
        => Post(auth, "pin", new { Text = text ?? "" }, clanId);

    // ---------------------------------------------------------------------------
    // Supporter extras.
    // ---------------------------------------------------------------------------

    public static Task<ClanResult> GiveDays(PlayerAuthenticationInfo auth, string clanId, int days)
        => Post(auth, "givedays", new { Days = days.ToString() }, clanId);

    /// <summary>
    /// The three flags go as JSON booleans; null color or accent strings become "".
    /// </summary>
    public static Task<ClanResult> SetSupportStyle(PlayerAuthenticationInfo auth, string clanId, string color, bool bold, bool italic, bool glow, string accent)
        => Post(auth, "supportstyle", new { Color = color ?? "", Bold = bold, Italic = italic, Glow = glow, Accent = accent ?? "" }, clanId);

    /// <summary>Sets the clan's message of the day.</summary>
    public static Task<ClanResult> SetMotd(PlayerAuthenticationInfo auth, string clanId, string text)
        => Post(auth, "supportmotd", new { Text = text ?? "" }, clanId);

    /// <summary>
    /// The list is serialized as a JSON array; a null list is written as JSON null.
    /// </summary>
    public static Task<ClanResult> SetExtraPins(PlayerAuthenticationInfo auth, string clanId, List<string> pins)
        => Post(auth, "supportpins", new { Pins = pins }, clanId);

    /// <summary>Sets the Discord webhook URL and the events it receives.</summary>
    public static Task<ClanResult> SetDiscord(PlayerAuthenticationInfo auth, string clanId, string url, string events)
        => Post(auth, "supportdiscord", new { Url = url ?? "", Events = events ?? "" }, clanId);

    /// <summary>
    /// A null announcement text is sent as "".
    /// </summary>
    public static Task<ClanResult> Announce(PlayerAuthenticationInfo auth, string clanId, string text)
        => Post(auth, "announce", new { Text = text ?? "" }, clanId);

    /// <summary>
    /// The image bytes are base64-encoded into the body. A null array encodes as an empty string,
    /// so the request is still sent.
    /// </summary>
    public static Task<ClanResult> UploadClanEmote(PlayerAuthenticationInfo auth, string clanId, string shortcode, byte[] png)
        => Post(auth, "clanemote", new { Shortcode = shortcode ?? "", PngBase64 = System.Convert.ToBase64String(png ?? System.Array.Empty<byte>()) }, clanId);

    /// <summary>
    /// Sends only the emote id in the body, with the clan id as the query id.
    /// </summary>
    public static Task<ClanResult> DeleteClanEmote(PlayerAuthenticationInfo auth, string clanId, string emoteId)
        => Post(auth, "clanemotedelete", new { EmoteId = emoteId }, clanId);

    /// <summary>Bytes are sent as base64.</summary>
    public static Task<ClanResult> UploadClanMedia(PlayerAuthenticationInfo auth, string clanId, string kind, byte[] bytes)
        => Post(auth, "clanmedia", new { Kind = kind, Base64 = System.Convert.ToBase64String(bytes ?? System.Array.Empty<byte>()) }, clanId);

    /// <summary>
    /// Sends only the media id in the body, with the clan id as the query id.
    /// </summary>
    public static Task<ClanResult> DeleteClanMedia(PlayerAuthenticationInfo auth, string clanId, string mediaId)
        => Post(auth, "clanmediadelete", new { MediaId = mediaId }, clanId);

    /// <summary>Admin: gift a clan days of the Supporter tier, with a note.</summary>
    public static Task<ClanResult> AdminSupportGrant(PlayerAuthenticationInfo auth, string clanId, int days, string note)
        => Post(auth, "supportgrant", new { Days = days.ToString(), Note = note ?? "" }, clanId);

    /// <summary>
    /// Falls back to an empty list on failure.
    /// </summary>
    public static async Task<List<ClanMediaReview>> AdminMediaQueue(PlayerAuthenticationInfo auth)
    {
        try { return await HttpUtils.GetJson<List<ClanMediaReview>>(auth, "clans/mediaqueue", null) ?? new List<ClanMediaReview>(); }
        catch { return new List<ClanMediaReview>(); }
    }

    /// <summary>Approve or reject a pending upload, with a note.</summary>
    public static Task<ClanResult> AdminModerateMedia(PlayerAuthenticationInfo auth, string mediaId, bool approve, string note)
        => Post(auth, "mediamoderate", new { MediaId = mediaId, Approve = approve, Note = note ?? "" });

    /// <summary>
    /// Search and CancelSearch share "cwqueue", told apart by Start. Cancel sends an empty Arena
    /// and no Size field.
    /// </summary>
    public static Task<ClanResult> Search(PlayerAuthenticationInfo auth, string arenaId, int size)
        => Post(auth, "cwqueue", new { Arena = arenaId, Start = true, Size = size });
    public static Task<ClanResult> CancelSearch(PlayerAuthenticationInfo auth)
        => Post(auth, "cwqueue", new { Arena = "", Start = false });
    /// <summary>
    /// Color and Size go as JSON numbers, while most admin counts below are sent as strings.
    /// </summary>
    public static Task<ClanResult> SetColor(PlayerAuthenticationInfo auth, string arenaId, int color)
        => Post(auth, "cwcolor", new { Arena = arenaId, Color = color });
    /// <summary>
    /// Yes is sent as a JSON boolean.
    /// </summary>
    public static Task<ClanResult> VotePause(PlayerAuthenticationInfo auth, string seriesId, bool yes)
        => Post(auth, "cwpause", new { SeriesId = seriesId, Yes = yes });

    /// <summary>Who a leader may invite to a war right now in this arena. Null on failure.</summary>
    public static async Task<ClanWarInvitees> GetInvitees(PlayerAuthenticationInfo auth, string arenaId)
    {
        // Returns null on failure, not an empty object.
        try { return await HttpUtils.GetJson<ClanWarInvitees>(auth, "clans/cwinvitees", new Dictionary<string, string> { ["arena"] = arenaId }); }
        catch { return null; }
    }

    /// <summary>Adds players to your open war squad.</summary>
    public static Task<ClanResult> InviteToSearch(PlayerAuthenticationInfo auth, string arenaId, List<string> players)
        => Post(auth, "cwinvite", new { Arena = arenaId, Players = players });

    /// <summary>Admin: every clan matching the query.</summary>
    public static async Task<List<ClanSummary>> AdminList(PlayerAuthenticationInfo auth, string query)
    {
        // Falls back to an empty list on failure.
        try { return await HttpUtils.GetJson<List<ClanSummary>>(auth, "clans/admin", new Dictionary<string, string> { ["q"] = query ?? "" }) ?? new List<ClanSummary>(); }
        catch { return new List<ClanSummary>(); }
    }

    /// <summary>Admin: one page of wars, filtered by query, arena, status and days.</summary>
    public static async Task<ClanWarAdminList> AdminWars(PlayerAuthenticationInfo auth,
        string query, string arena, string status, int days, int page)
    {
        try
        {
            // Both a null reply and an exception give a new empty ClanWarAdminList, so this never
            // returns null. days and page are always sent as decimal text.
            return await HttpUtils.GetJson<ClanWarAdminList>(auth, "clans/adminwars", new Dictionary<string, string>
            {
                ["q"] = query ?? "", ["arena"] = arena ?? "", ["status"] = status ?? "",
                ["days"] = days.ToString(), ["page"] = page.ToString()
            }) ?? new ClanWarAdminList();
        }
        catch { return new ClanWarAdminList(); }
    }

    /// <summary>A clan's admin audit rows.</summary>
    public static async Task<List<ClanAdminAuditRow>> AdminAudit(PlayerAuthenticationInfo auth, string clanId)
    {
        // Falls back to an empty list on failure.
        try { return await HttpUtils.GetJson<List<ClanAdminAuditRow>>(auth, "clans/audit", new Dictionary<string, string> { ["id"] = clanId }) ?? new List<ClanAdminAuditRow>(); }
        catch { return new List<ClanAdminAuditRow>(); }
    }

    /// <summary>
    /// One row of the AdminBans result.
    /// </summary>
    public class ClanWarBan
    {
        public string UserUuid = "";
        public string Name = "";
        public long UntilMs;
        public string Reason = "";
    }

    /// <summary>The clan-war bans in an arena.</summary>
    public static async Task<List<ClanWarBan>> AdminBans(PlayerAuthenticationInfo auth, string arenaId)
    {
        // Falls back to an empty list on failure.
        try { return await HttpUtils.GetJson<List<ClanWarBan>>(auth, "clans/bans", new Dictionary<string, string> { ["arena"] = arenaId }) ?? new List<ClanWarBan>(); }
        catch { return new List<ClanWarBan>(); }
    }

    /// <summary>
    /// The series and clan admin calls pass the target as the query id; null notes and reasons
    /// become "".
    /// </summary>
    public static Task<ClanResult> AdminFreeze(PlayerAuthenticationInfo auth, string clanId, bool frozen, string reason)
        => Post(auth, "freeze", new { Frozen = frozen, Reason = reason ?? "" }, clanId);
    public static Task<ClanResult> AdminReset(PlayerAuthenticationInfo auth, string clanId, string field)
        => Post(auth, "reset", new { Field = field }, clanId);
    /// <summary>
    /// Sends only the note in the body, with the series id as the query id.
    /// </summary>
    public static Task<ClanResult> AdminVoid(PlayerAuthenticationInfo auth, string seriesId, string note)
        => Post(auth, "void", new { Note = note ?? "" }, seriesId);
    /// <summary>
    /// result is passed unchanged; only the note gets the null fallback.
    /// </summary>
    public static Task<ClanResult> AdminSetResult(PlayerAuthenticationInfo auth, string seriesId, string result, string note)
        => Post(auth, "result", new { Result = result, Note = note ?? "" }, seriesId);
    /// <summary>
    /// The game number is sent as a string via ToString, not as a JSON number; AdminStrikeGame and
    /// AdminReinstateGame do the same.
    /// </summary>
    public static Task<ClanResult> AdminSetGameResult(PlayerAuthenticationInfo auth, string seriesId, int game, string winner, string note)
        => Post(auth, "gameresult", new { Game = game.ToString(), Winner = winner, Note = note ?? "" }, seriesId);
    public static Task<ClanResult> AdminStrikeGame(PlayerAuthenticationInfo auth, string seriesId, int game, string note)
        => Post(auth, "strikegame", new { Game = game.ToString(), Note = note ?? "" }, seriesId);
    public static Task<ClanResult> AdminReinstateGame(PlayerAuthenticationInfo auth, string seriesId, int game, string note)
        => Post(auth, "reinstategame", new { Game = game.ToString(), Note = note ?? "" }, seriesId);

    /// <summary>A clan arena with a clans season.</summary>
    public class SeasonArena
    {
        public string Id = "";
        public string Name = "";
    }

    /// <summary>
    /// Falls back to an empty list on failure.
    /// </summary>
    public static async Task<List<SeasonArena>> AdminSeasonArenas(PlayerAuthenticationInfo auth)
    {
        try { return await HttpUtils.GetJson<List<SeasonArena>>(auth, "clans/seasonarenas", null) ?? new List<SeasonArena>(); }
        catch { return new List<SeasonArena>(); }
    }

    public static async Task<ClanWarSeasonAdminView> AdminSeasonOverview(PlayerAuthenticationInfo auth, string arenaId)
    {
        // Returns null on failure.
        try { return await HttpUtils.GetJson<ClanWarSeasonAdminView>(auth, "clans/seasonadmin", new Dictionary<string, string> { ["arena"] = arenaId }); }
        catch { return null; }
    }

    /// <summary>Ends an arena's season now, with a note.</summary>
    public static Task<ClanResult> AdminEndSeason(PlayerAuthenticationInfo auth, string arenaId, string note)
        => Post(auth, "endseason", new { Note = note ?? "" }, arenaId);

    /// <summary>Sets when an arena's season ends.</summary>
    public static Task<ClanResult> AdminSetSeasonEnd(PlayerAuthenticationInfo auth, string arenaId, long endsAtMs)
        => Post(auth, "seasonend", new { EndsAtMs = endsAtMs.ToString() }, arenaId);

    /// <summary>
    /// Sends "{}" with the arena id as the only input.
    /// </summary>
    public static Task<ClanResult> AdminStartSeason(PlayerAuthenticationInfo auth, string arenaId)
        => Post(auth, "startseason", new { }, arenaId);

    /// <summary>Grants or revokes a clan season medal.</summary>
    public static Task<ClanResult> AdminSetMedal(PlayerAuthenticationInfo auth, string player, string badge, string source, bool grant)
        => Post(auth, "medal", new { Player = player, Badge = badge, Source = source, Grant = grant });

    /// <summary>
    /// The season number goes as text, and the arena id is the query id.
    /// </summary>
    public static Task<ClanResult> AdminRerunMedals(PlayerAuthenticationInfo auth, string arenaId, int seasonNo, string note)
        => Post(auth, "rerunmedals", new { Season = seasonNo.ToString(), Note = note ?? "" }, arenaId);

    public static async Task<ClanWarPlayerRecord> AdminPlayerRecord(PlayerAuthenticationInfo auth, string playerUuid)
    {
        // Returns null on failure.
        try { return await HttpUtils.GetJson<ClanWarPlayerRecord>(auth, "clans/playerrecord", new Dictionary<string, string> { ["id"] = playerUuid }); }
        catch { return null; }
    }

    /// <summary>
    /// The rating is sent as text, and the arena goes in the body beside the clan id in the query.
    /// </summary>
    public static Task<ClanResult> AdminSetRating(PlayerAuthenticationInfo auth, string clanId, string arenaId, int rating, string note)
        => Post(auth, "rating", new { Arena = arenaId, Rating = rating.ToString(), Note = note ?? "" }, clanId);

    /// <summary>Bans a player from clan wars in an arena for a number of hours.</summary>
    public static Task<ClanResult> AdminBan(PlayerAuthenticationInfo auth, string arenaId, string player, int hours, string reason)
        => Post(auth, "ban", new { Arena = arenaId, Player = player, Hours = hours.ToString(), Reason = reason ?? "" });

    /// <summary>null when the request fails.</summary>
    public static async Task<ClanRuleValues> AdminGetRules(PlayerAuthenticationInfo auth)
    {
        // No query parameters are passed.
        try { return await HttpUtils.GetJson<ClanRuleValues>(auth, "clans/rules", null); }
        catch { return null; }
    }

    /// <summary>
    /// The rules object itself is the body, serialized with default settings, so null members are
    /// written as null. A null rules argument becomes "{}" through Post.
    /// </summary>
    public static Task<ClanResult> AdminSetRules(PlayerAuthenticationInfo auth, ClanRuleValues rules)
        => Post(auth, "rules", rules);

    /// <summary>
    /// grant is sent under the key "On".
    /// </summary>
    public static Task<ClanResult> AdminSetCreateWaived(PlayerAuthenticationInfo auth, string player, bool grant)
        => Post(auth, "createwaived", new { Player = player, On = grant });
}
