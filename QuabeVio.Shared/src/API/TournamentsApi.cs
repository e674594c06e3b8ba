/*
 * Client-side wrapper for the tournament service. Each network method sends one request to a
 * "tournaments/..." path through HttpUtils: GetJson for reads, SetString for writes. It then turns
 * the reply into a typed result. Most reads fall back to an empty list, map or object when GetJson
 * yields null, but some single-object reads, such as GetDraw, GetStandings and GetMatch, pass null
 * through. Writes inspect the reply text: one starting with "{" (or "[" for arrays) is
 * deserialized with Newtonsoft.Json, and any other text is an error code, returned as is or mapped
 * to null, false, -1 or a fixed code such as "network". The nested classes are the JSON shapes of
 * those replies, bound by JsonProperty names, and the class keeps no fields between calls.
 */
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Tournaments;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

/// <summary>
/// Holds no fields, so every call is independent. Any ordering between calls, such as drawing
/// before generating a bracket, is enforced by the server, not here.
/// </summary>
public static class TournamentsApi
{
    /// <summary>
    /// Reads the base path with no parameters. A null result from GetJson becomes an empty list, so
    /// callers can iterate without a null check.
    /// </summary>
    public static async Task<List<Tournament>> GetAll(PlayerAuthenticationInfo authInfo) =>
        await HttpUtils.GetJson<List<Tournament>>(authInfo, "tournaments") ?? new();

    /// <summary>
    /// Reuses the base path that GetAll reads, telling the two apart only by the id parameter.
    /// </summary>
    public static async Task<Tournament?> GetById(PlayerAuthenticationInfo authInfo, string id)
    {
        var t = await HttpUtils.GetJson<Tournament>(authInfo, "tournaments",
            new Dictionary<string, string> { ["id"] = id });
        // A reply that deserializes but has an empty or null Id counts as not found. This way, an
        // empty JSON object and a missing reply both give null.
        return t != null && !string.IsNullOrEmpty(t.Id) ? t : null;
    }

    /// <summary>
    /// Filters by arena. The parameter key here is "arena", not the "id" most other calls use.
    /// </summary>
    public static async Task<List<Tournament>> GetByArena(PlayerAuthenticationInfo authInfo, string arenaId) =>
        await HttpUtils.GetJson<List<Tournament>>(authInfo, "tournaments/arena",
            new Dictionary<string, string> { ["arena"] = arenaId }) ?? new();

    /// <summary>
    /// The caller's own tournaments, decided by the server from authInfo; an empty list stands in
    /// for a null reply.
    /// </summary>
    public static async Task<List<Tournament>> GetMine(PlayerAuthenticationInfo authInfo) =>
        await HttpUtils.GetJson<List<Tournament>>(authInfo, "tournaments/mine") ?? new();

    /// <summary>
    /// The tournaments the caller can invite to, as decided by the server. A null reply becomes an
    /// empty list.
    /// </summary>
    public static async Task<List<Tournament>> GetInvitable(PlayerAuthenticationInfo authInfo) =>
        await HttpUtils.GetJson<List<Tournament>>(authInfo, "tournaments/invitable") ?? new();

    /// <summary>
    /// The pending list, empty rather than null when GetJson yields nothing.
    /// </summary>
    public static async Task<List<Tournament>> GetPending(PlayerAuthenticationInfo authInfo) =>
        await HttpUtils.GetJson<List<Tournament>>(authInfo, "tournaments/pending") ?? new();

    /// <summary>
    /// The review queue, with the same empty-list fallback as the other list reads.
    /// </summary>
    public static async Task<List<Tournament>> GetReviewQueue(PlayerAuthenticationInfo authInfo) =>
        await HttpUtils.GetJson<List<Tournament>>(authInfo, "tournaments/reviewqueue") ?? new();

    /// <summary>
    /// The review thread of one tournament, read as a list of TournamentMessage entries.
    /// </summary>
    public static async Task<List<TournamentMessage>> GetReviewThread(PlayerAuthenticationInfo authInfo, string id)
    {
        // Unlike most reads in this class, this one wraps the call so that a failing request never
        // reaches the caller.
        try
        {
            return await HttpUtils.GetJson<List<TournamentMessage>>(authInfo, "tournaments/reviewthread",
                new Dictionary<string, string> { ["id"] = id }) ?? new();
        }
        catch
        {
            // Any exception, whether from the request or from parsing, gives an empty thread, the
            // same as a null reply.
            return new();
        }
    }

    /// <summary>
    /// Participants of the tournament named by id, or an empty list when the reply is null.
    /// </summary>
    public static async Task<List<TournamentParticipant>> GetParticipants(PlayerAuthenticationInfo authInfo, string id) =>
        await HttpUtils.GetJson<List<TournamentParticipant>>(authInfo, "tournaments/participants",
            new Dictionary<string, string> { ["id"] = id }) ?? new();

    /// <summary>
    /// Resolves a batch of ids to display names in a single request, sent as one comma-separated
    /// parameter.
    /// </summary>
    public static async Task<Dictionary<string, string>> GetNames(PlayerAuthenticationInfo authInfo,
        IEnumerable<string> uuids)
    {
        // A null sequence returns an empty map without making a request.
        if (uuids == null) return new();
        // Null or empty entries are dropped and duplicates removed before joining. For example,
        // ["a", "", "a", "b"] becomes "a,b".
        var csv = string.Join(",", uuids.Where(u => !string.IsNullOrEmpty(u)).Distinct());
        // When nothing is left after filtering, for example every entry is blank, the request is
        // skipped.
        if (string.IsNullOrEmpty(csv)) return new();
        // The reply maps each id to a name; a null result becomes an empty map.
        return await HttpUtils.GetJson<Dictionary<string, string>>(authInfo, "tournaments/names",
            new Dictionary<string, string> { ["uuids"] = csv }) ?? new();
    }

    /// <summary>
    /// Same idea as GetNames but for arena ids, sent under the key "ids" to a different path.
    /// </summary>
    public static async Task<Dictionary<string, string>> GetArenaNames(PlayerAuthenticationInfo authInfo,
        IEnumerable<string> arenaIds)
    {
        // Ids are joined exactly as given, with no blank filtering or de-duplication. A null
        // sequence is treated as empty.
        var csv = string.Join(",", arenaIds ?? new List<string>());
        // Only an empty joined string skips the request, for example no ids at all or a single
        // empty id.
        if (string.IsNullOrEmpty(csv)) return new();
        // The reply maps arena id to name; a null result becomes an empty map.
        return await HttpUtils.GetJson<Dictionary<string, string>>(authInfo, "tournaments/arenanames",
            new Dictionary<string, string> { ["ids"] = csv }) ?? new();
    }

    /// <summary>
    /// Teams of the tournament, or an empty list when the reply is null.
    /// </summary>
    public static async Task<List<TournamentTeam>> GetTeams(PlayerAuthenticationInfo authInfo, string id) =>
        await HttpUtils.GetJson<List<TournamentTeam>>(authInfo, "tournaments/teams",
            new Dictionary<string, string> { ["id"] = id }) ?? new();

    /// <summary>
    /// The bracket as a flat list of matches, or an empty list when the reply is null.
    /// </summary>
    public static async Task<List<TournamentMatch>> GetBracket(PlayerAuthenticationInfo authInfo, string id) =>
        await HttpUtils.GetJson<List<TournamentMatch>>(authInfo, "tournaments/bracket",
            new Dictionary<string, string> { ["id"] = id }) ?? new();

    /// <summary>Current random-draw state for the draw UI.</summary>
    public static async Task<TournamentDrawState> GetDraw(PlayerAuthenticationInfo authInfo, string id) =>
        await HttpUtils.GetJson<TournamentDrawState>(authInfo, "tournaments/draw",
            new Dictionary<string, string> { ["id"] = id });

    /// <summary>Start the random draw. Returns the state.</summary>
    public static async Task<TournamentDrawState> DrawStart(PlayerAuthenticationInfo authInfo, string id) =>
        ParseDraw(await HttpUtils.SetString(authInfo, "tournaments/drawstart", "",
            new Dictionary<string, string> { ["id"] = id }));

    /// <summary>Reveal the next step of the draw. Returns the state.</summary>
    public static async Task<TournamentDrawState> DrawNext(PlayerAuthenticationInfo authInfo, string id) =>
        ParseDraw(await HttpUtils.SetString(authInfo, "tournaments/drawnext", "",
            new Dictionary<string, string> { ["id"] = id }));

    /// <summary>
    /// Same shape as DrawStart and DrawNext: an empty body, the id as a parameter, and the reply
    /// parsed by ParseDraw.
    /// </summary>
    public static async Task<TournamentDrawState> DrawReset(PlayerAuthenticationInfo authInfo, string id) =>
        ParseDraw(await HttpUtils.SetString(authInfo, "tournaments/drawreset", "",
            new Dictionary<string, string> { ["id"] = id }));

    /// <summary>
    /// Undo uses the same empty-body request and the same ParseDraw handling as the other draw
    /// steps.
    /// </summary>
    public static async Task<TournamentDrawState> DrawUndo(PlayerAuthenticationInfo authInfo, string id) =>
        ParseDraw(await HttpUtils.SetString(authInfo, "tournaments/drawundo", "",
            new Dictionary<string, string> { ["id"] = id }));

    /// <summary>
    /// Shared parser for the draw mutations. It turns anything that is not a usable JSON object
    /// into null instead of an exception.
    /// </summary>
    private static TournamentDrawState ParseDraw(string body)
    {
        // Blank replies, and replies whose first non-blank character is not "{" (such as an error
        // code), give null without parsing.
        if (string.IsNullOrWhiteSpace(body) || !body.TrimStart().StartsWith("{")) return null;
        // Malformed JSON is caught and also gives null, so callers see a single null case for
        // every failure.
        try { return JsonConvert.DeserializeObject<TournamentDrawState>(body); }
        catch { return null; }
    }

    /// <summary>
    /// The parameter is a match id but travels under the same "id" key as the tournament ids
    /// elsewhere.
    /// </summary>
    public static async Task<List<TournamentGame>> GetGames(PlayerAuthenticationInfo authInfo, string matchId) =>
        await HttpUtils.GetJson<List<TournamentGame>>(authInfo, "tournaments/games",
            new Dictionary<string, string> { ["id"] = matchId }) ?? new();

    /// <summary>
    /// Announcements reuse the TournamentMessage shape, and a null reply becomes an empty list.
    /// </summary>
    public static async Task<List<TournamentMessage>> GetAnnouncements(PlayerAuthenticationInfo authInfo, string id) =>
        await HttpUtils.GetJson<List<TournamentMessage>>(authInfo, "tournaments/announcements",
            new Dictionary<string, string> { ["id"] = id }) ?? new();

    /// <summary>
    /// Chat of one match, keyed by match id; a null reply becomes an empty list.
    /// </summary>
    public static async Task<List<TournamentMessage>> GetMatchChat(PlayerAuthenticationInfo authInfo, string matchId) =>
        await HttpUtils.GetJson<List<TournamentMessage>>(authInfo, "tournaments/matchchat",
            new Dictionary<string, string> { ["id"] = matchId }) ?? new();

    /// <summary>
    /// Chat of the whole tournament. It has the same shape as GetMatchChat but a different path and
    /// a tournament id.
    /// </summary>
    public static async Task<List<TournamentMessage>> GetTournamentChat(PlayerAuthenticationInfo authInfo,
        string tournamentId) =>
        await HttpUtils.GetJson<List<TournamentMessage>>(authInfo, "tournaments/tourneychat",
            new Dictionary<string, string> { ["id"] = tournamentId }) ?? new();

    /// <summary>
    /// One row of the list GetLive returns. The row carries its own tournament id and name because
    /// that request takes no tournament id.
    /// </summary>
    public class LiveMatchRow
    {
        [JsonProperty("matchId")]
        public string MatchId { get; set; }

        [JsonProperty("tournamentId")]
        public string TournamentId { get; set; }

        [JsonProperty("tournamentName")]
        public string TournamentName { get; set; }

        [JsonProperty("arenaId")]
        public string ArenaId { get; set; }

        [JsonProperty("game")]
        public string Game { get; set; }

        /// <summary>
        /// Numbers are plain ints, so a field missing from the JSON reads as 0.
        /// </summary>
        [JsonProperty("round")]
        public int Round { get; set; }

        [JsonProperty("bracket")]
        public string Bracket { get; set; }

        /// <summary>
        /// Each side comes as a single string rather than a list of players.
        /// </summary>
        [JsonProperty("sideA")]
        public string SideA { get; set; }

        [JsonProperty("sideB")]
        public string SideB { get; set; }

        /// <summary>
        /// The series score of each side; 0 when absent.
        /// </summary>
        [JsonProperty("scoreA")]
        public int ScoreA { get; set; }

        [JsonProperty("scoreB")]
        public int ScoreB { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("streamUrl")]
        public string StreamUrl { get; set; }

        /// <summary>
        /// Observers arrive as one string, not a list like MatchPoll.Observers.
        /// </summary>
        [JsonProperty("observers")]
        public string Observers { get; set; }
    }

    /// <summary>
    /// Takes no id, so the list can span several tournaments; a null reply becomes an empty list.
    /// </summary>
    public static async Task<List<LiveMatchRow>> GetLive(PlayerAuthenticationInfo authInfo) =>
        await HttpUtils.GetJson<List<LiveMatchRow>>(authInfo, "tournaments/live") ?? new();

    /// <summary>
    /// Reply of GetStandings. Champion and Rows have no initializers, so they stay null when the
    /// JSON omits them.
    /// </summary>
    public class StandingsResponse
    {
        [JsonProperty("format")]
        public string Format { get; set; }

        /// <summary>
        /// Read together with Champion; the two are separate fields in the reply.
        /// </summary>
        [JsonProperty("complete")]
        public bool Complete { get; set; }

        [JsonProperty("champion")]
        public ChampionRow Champion { get; set; }

        [JsonProperty("rows")]
        public List<StandingRow> Rows { get; set; }
    }

    /// <summary>
    /// The team id and display name of the winner inside StandingsResponse.
    /// </summary>
    public class ChampionRow
    {
        [JsonProperty("teamId")]
        public string TeamId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// One team's line in the standings table, holding its record, points and seed.
    /// </summary>
    public class StandingRow
    {
        [JsonProperty("teamId")]
        public string TeamId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("wins")]
        public int Wins { get; set; }

        [JsonProperty("losses")]
        public int Losses { get; set; }

        [JsonProperty("points")]
        public int Points { get; set; }

        [JsonProperty("seed")]
        public int Seed { get; set; }
    }

    /// <summary>
    /// The result is not coalesced, so a null from GetJson reaches the caller as null.
    /// </summary>
    public static async Task<StandingsResponse> GetStandings(PlayerAuthenticationInfo authInfo, string id) =>
        await HttpUtils.GetJson<StandingsResponse>(authInfo, "tournaments/standings",
            new Dictionary<string, string> { ["id"] = id });

    // ---------------- TOURNAMENT PRIZE POOL ----------------

    public static async Task<TournamentPrizePool> GetPrizePool(PlayerAuthenticationInfo authInfo, string id)
    {
        // Reads the prize pool of one tournament.
        var p = await HttpUtils.GetJson<TournamentPrizePool>(authInfo, "tournaments/prizepool",
            new Dictionary<string, string> { ["id"] = id });
        // Never returns null: a missing reply becomes a fresh pool whose TournamentId is the
        // requested id, so the result still names the tournament.
        return p ?? new TournamentPrizePool { TournamentId = id };
    }

    /// <summary>Organizer direct top-up. Returns true on ok.</summary>
    public static async Task<bool> TopUpPrize(PlayerAuthenticationInfo authInfo, string id, int cents, string note)
    {
        // The amount is an integer count of cents, and a null note is sent as an empty string.
        var r = await HttpUtils.SetString(authInfo, "tournaments/prizetopup",
            Newtonsoft.Json.JsonConvert.SerializeObject(new { id, cents, note = note ?? "" }));
        // Success means the reply contains "ok" anywhere in its text. PostReview, by contrast,
        // requires an exact match.
        return r != null && r.Contains("ok");
    }

    /// <summary>Stable code stamped into a donation note so the donation tool can offer it as a contribution.</summary>
    public static string PrizeContributionCode(string tournamentId) =>
        "[bfme-tourney " + (tournamentId != null && tournamentId.Length >= 8 ? tournamentId.Substring(0, 8) : tournamentId) + "]";

    /// <summary>
    /// Sends the payout split as a list of integers; a null list is sent as an empty one.
    /// </summary>
    public static async Task<bool> SetPrizeDistribution(PlayerAuthenticationInfo authInfo, string id,
        List<int> percentages)
    {
        // The body is {id, percentages}; no range or sum is checked on this side.
        var r = await HttpUtils.SetString(authInfo, "tournaments/prizedistribution",
            Newtonsoft.Json.JsonConvert.SerializeObject(new { id, percentages = percentages ?? new List<int>() }));
        // Uses the same "contains ok" test as TopUpPrize.
        return r != null && r.Contains("ok");
    }

    /// <summary>
    /// Unlike the other prize calls, the body names its keys tournamentId and contributionId
    /// instead of id.
    /// </summary>
    public static async Task<bool> RemovePrizeContribution(PlayerAuthenticationInfo authInfo, string tournamentId,
        string contributionId)
    {
        var r = await HttpUtils.SetString(authInfo, "tournaments/prizeremove",
            Newtonsoft.Json.JsonConvert.SerializeObject(new { tournamentId, contributionId }));
        // Uses the same "contains ok" test as TopUpPrize.
        return r != null && r.Contains("ok");
    }

    /// <summary>Pledge to take the tournament prize. Null when the reply is not a pledge.</summary>
    public static async Task<TournamentPrizePledge> PledgePrize(PlayerAuthenticationInfo authInfo, string id)
    {
        // The body carries only the tournament id.
        var r = await HttpUtils.SetString(authInfo, "tournaments/prizepledge",
            Newtonsoft.Json.JsonConvert.SerializeObject(new { id }));
        // Only a reply whose first non-blank character is "{" is treated as a pledge. An error
        // code or a null or empty reply gives null.
        if (string.IsNullOrEmpty(r) || r.TrimStart()[0] != '{') return null;
        // Malformed JSON is caught and returns null, the same as a non-pledge reply.
        try { return Newtonsoft.Json.JsonConvert.DeserializeObject<TournamentPrizePledge>(r); }
        catch { return null; }
    }

    /// <summary>
    /// Donations listed by the server for this tournament's prize, or an empty list when the reply
    /// is null.
    /// </summary>
    public static async Task<List<TournamentMissedDonation>> GetPrizeMissed(PlayerAuthenticationInfo authInfo, string id) =>
        await HttpUtils.GetJson<List<TournamentMissedDonation>>(authInfo, "tournaments/prizemissed",
            new Dictionary<string, string> { ["id"] = id }) ?? new();

    /// <summary>Returns the server's reply text, or "" when there is none.</summary>
    public static async Task<string> AddDonationToPrize(PlayerAuthenticationInfo authInfo, string id,
        string donationId) =>
        await HttpUtils.SetString(authInfo, "tournaments/prizeadddonation",
            Newtonsoft.Json.JsonConvert.SerializeObject(new { id, donationId })) ?? "";

    /// <summary>Edit a team's name. Returns true on ok.</summary>
    public static async Task<bool> SetTeamName(PlayerAuthenticationInfo authInfo, string tournamentId,
        string teamId, string name)
    {
        // Both ids go in the JSON body, with a null name sent as an empty string.
        var r = await HttpUtils.SetString(authInfo, "tournaments/teamname",
            Newtonsoft.Json.JsonConvert.SerializeObject(new { tournamentId, teamId, name = name ?? "" }));
        // Uses the same "contains ok" success test as the prize calls.
        return r != null && r.Contains("ok");
    }

    /// <summary>Upload a tournament's icon or cover image.
    /// Returns the public URL, or null on failure.</summary>
    public static async Task<string> UploadImage(PlayerAuthenticationInfo authInfo, string kind,
        string extension, byte[] imageBytes)
    {
        // The image travels inside a JSON body as Base64 text, next to its kind and extension.
        // Convert.ToBase64String throws on a null array before any request.
        var body = new Dictionary<string, string>
        {
            ["kind"] = kind,
            ["extension"] = extension,
            ["imageBase64"] = Convert.ToBase64String(imageBytes)
        };
        // The whole dictionary is serialized as one JSON object and posted.
        string reply = await HttpUtils.SetString(authInfo, "tournaments/upload_image",
            Newtonsoft.Json.JsonConvert.SerializeObject(body));
        // Only a reply starting with "{" is inspected. Leading whitespace is not trimmed here.
        if (reply != null && reply.StartsWith("{"))
        {
            // This deserialization is not guarded, so JSON that starts with "{" but is malformed
            // throws to the caller.
            var response = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(reply);
            // A JSON reply without a "url" key falls through to null, as does any non-JSON reply.
            if (response != null && response.TryGetValue("url", out var url)) return url;
        }
        return null;
    }

    /// <summary>Create or update a tournament. Returns the saved tournament, or null on failure.</summary>
    public static async Task<Tournament> Save(PlayerAuthenticationInfo authInfo, Tournament t) =>
        (await SaveWithError(authInfo, t)).tournament;

    /// <summary>Save a tournament and return the server's error code on failure, so the caller can
    /// show something actionable instead of just "couldn't save".</summary>
    public static async Task<(Tournament tournament, string error)> SaveWithError(PlayerAuthenticationInfo authInfo, Tournament t)
    {
        // Posts the whole serialized tournament to the base path, the same path GetAll and GetById
        // read.
        string text = await HttpUtils.SetString(authInfo, "tournaments", JsonConvert.SerializeObject(t));
        // A reply whose first non-blank character is "{" is taken as the saved tournament, with an
        // empty error.
        if (text != null && text.TrimStart().StartsWith("{"))
            return (JsonConvert.DeserializeObject<Tournament>(text), "");
        // Any other reply becomes the trimmed error code. A null reply gives an empty code, so
        // only the null tournament then marks the failure.
        return (null, (text ?? "").Trim());
    }

    /// <summary>Organizer submits their tournament for admin review.</summary>
    public static async Task<Tournament> Submit(PlayerAuthenticationInfo authInfo, string id, string note) =>
        ParseTournament(await HttpUtils.SetString(authInfo, "tournaments/submit", note ?? "",
            new Dictionary<string, string> { ["id"] = id }));

    /// <summary>Admin approves a tournament into the registry.</summary>
    public static async Task<Tournament> Approve(PlayerAuthenticationInfo authInfo, string id) =>
        ParseTournament(await HttpUtils.SetString(authInfo, "tournaments/approve", "",
            new Dictionary<string, string> { ["id"] = id }));

    /// <summary>Admin sends a submitted tournament back with a reason.</summary>
    public static async Task<Tournament> Deny(PlayerAuthenticationInfo authInfo, string id, string reason) =>
        ParseTournament(await HttpUtils.SetString(authInfo, "tournaments/deny",
            JsonConvert.SerializeObject(new { id, reason = reason ?? "" })));

    /// <summary>Admin asks the organizer to clarify a submitted tournament.</summary>
    public static async Task<Tournament> RequestInfo(PlayerAuthenticationInfo authInfo, string id, string message) =>
        ParseTournament(await HttpUtils.SetString(authInfo, "tournaments/requestinfo",
            JsonConvert.SerializeObject(new { id, message = message ?? "" })));

    /// <summary>Admin re-opens a canceled tournament, with an optional note.</summary>
    public static async Task<Tournament> Reopen(PlayerAuthenticationInfo authInfo, string id, string note) =>
        ParseTournament(await HttpUtils.SetString(authInfo, "tournaments/reopen",
            JsonConvert.SerializeObject(new { id, message = note ?? "" })));

    /// <summary>Single review-thread entry, without saving the tournament the way <see cref="Save"/>
    /// does. Returns true on a clean post.</summary>
    public static async Task<bool> PostReview(PlayerAuthenticationInfo authInfo, string id, string message)
    {
        // Posts one message to the review thread. A null message is sent as an empty string.
        string r = await HttpUtils.SetString(authInfo, "tournaments/reviewpost",
            JsonConvert.SerializeObject(new { id, message = message ?? "" }));
        // The trimmed reply must equal "ok" exactly. A JSON reply or any other text counts as
        // failure.
        return r != null && r.Trim() == "ok";
    }

    /// <summary>
    /// Empty body with the id as a parameter; the reply goes through ParseTournament, so non-JSON
    /// becomes null.
    /// </summary>
    public static async Task<Tournament> Cancel(PlayerAuthenticationInfo authInfo, string id) =>
        ParseTournament(await HttpUtils.SetString(authInfo, "tournaments/cancel", "",
            new Dictionary<string, string> { ["id"] = id }));

    /// <summary>
    /// Returns the raw reply, which may be null. The id is a parameter, and only the country,
    /// defaulting to empty, is in the JSON body.
    /// </summary>
    public static async Task<string> Join(PlayerAuthenticationInfo authInfo, string id, string country = "") =>
        await HttpUtils.SetString(authInfo, "tournaments/join", JsonConvert.SerializeObject(new { country = country ?? "" }),
            new Dictionary<string, string> { ["id"] = id });

    /// <summary>
    /// The uuid and name pair reused by ObserverRef, MatchPoll.NotOnPatch, signup alts and pre-draw
    /// team members.
    /// </summary>
    public class NameRef
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Adds an away flag to the base pair; used for MatchPoll.Observers.
    /// </summary>
    public class ObserverRef : NameRef
    {
        [JsonProperty("away")]
        public bool Away { get; set; }
    }

    /// <summary>
    /// An observer waiting for approval. It has per-side flags plus the ApprovedBy list, which
    /// starts empty rather than null when the JSON omits it.
    /// </summary>
    public class PendingObserverRef
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("approvedA")]
        public bool ApprovedA { get; set; }

        [JsonProperty("approvedB")]
        public bool ApprovedB { get; set; }

        [JsonProperty("isStreamer")]
        public bool IsStreamer { get; set; }

        /// <summary>
        /// Initialized so callers can count or search it without a null check.
        /// </summary>
        [JsonProperty("approvedBy")]
        public List<string> ApprovedBy { get; set; } = new();
    }

    /// <summary>Account name → linked alts of the signed-up players.</summary>
    public static async Task<Dictionary<string, List<NameRef>>> GetSignupAlts(PlayerAuthenticationInfo authInfo,
        string tournamentId) =>
        await HttpUtils.GetJson<Dictionary<string, List<NameRef>>>(authInfo, "tournaments/signup_alts",
            new Dictionary<string, string> { ["id"] = tournamentId }) ?? new();

    /// <summary>
    /// Returns the raw reply text, or null, with both ids in the JSON body.
    /// </summary>
    public static async Task<string> AddParticipant(PlayerAuthenticationInfo authInfo, string tournamentId, string accountUuid) =>
        await HttpUtils.SetString(authInfo, "tournaments/addparticipant",
            JsonConvert.SerializeObject(new { tournamentId, accountUuid }));

    /// <summary>
    /// Mirror of AddParticipant on a different path, also returning the raw text.
    /// </summary>
    public static async Task<string> RemoveParticipant(PlayerAuthenticationInfo authInfo, string tournamentId, string accountUuid) =>
        await HttpUtils.SetString(authInfo, "tournaments/removeparticipant",
            JsonConvert.SerializeObject(new { tournamentId, accountUuid }));

    /// <summary>
    /// Accepts the invite for the signed-in account: empty body, tournament id as a parameter, raw
    /// reply returned.
    /// </summary>
    public static async Task<string> AcceptInvite(PlayerAuthenticationInfo authInfo, string tournamentId) =>
        await HttpUtils.SetString(authInfo, "tournaments/acceptinvite", "",
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// Variant that names the account in the body instead of relying on the caller's own identity.
    /// </summary>
    public static async Task<string> AcceptInviteFor(PlayerAuthenticationInfo authInfo, string tournamentId,
        string accountUuid) =>
        await HttpUtils.SetString(authInfo, "tournaments/acceptinvitefor",
            JsonConvert.SerializeObject(new { tournamentId, accountUuid }));

    /// <summary>
    /// Drops the error code from CreateTeamDetailed and keeps only the team, which is null on
    /// failure.
    /// </summary>
    public static async Task<TournamentTeam> CreateTeam(PlayerAuthenticationInfo authInfo, string tournamentId,
        string name, string country = "") =>
        (await CreateTeamDetailed(authInfo, tournamentId, name, country)).team;

    /// <summary>Create a team and return the server's error code on failure.</summary>
    public static async Task<(TournamentTeam team, string error)> CreateTeamDetailed(PlayerAuthenticationInfo authInfo,
        string tournamentId, string name, string country = "")
    {
        // Body is {tournamentId, name, country}, with a null country sent as empty. The name is
        // sent as given.
        var r = await HttpUtils.SetString(authInfo, "tournaments/createteam",
            JsonConvert.SerializeObject(new { tournamentId, name, country = country ?? "" }));
        // A reply starting with "{" is the created team. Any other non-null reply is returned as
        // the error code without trimming.
        if (r != null && r.StartsWith("{")) return (JsonConvert.DeserializeObject<TournamentTeam>(r), "");
        // A null reply gives a null team and an empty error.
        return (null, r ?? "");
    }

    /// <summary>Clan Wars: the caller's clan entry for the event.</summary>
    public static async Task<TournamentClanEntry> GetClanEntry(PlayerAuthenticationInfo authInfo, string tournamentId) =>
        await HttpUtils.GetJson<TournamentClanEntry>(authInfo, "tournaments/clanentry",
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// Returns "" on success, otherwise the server's code.
    /// </summary>
    public static async Task<string> ClanEnter(PlayerAuthenticationInfo authInfo, string tournamentId)
    {
        // The body carries only the tournament id.
        var r = await HttpUtils.SetString(authInfo, "tournaments/clanenter",
            JsonConvert.SerializeObject(new { tournamentId }));
        // The conditional binds looser than ??, so this means: a JSON reply gives "", any other
        // reply gives its own text, and no reply gives "post_failed".
        return r != null && r.StartsWith("{") ? "" : r ?? "post_failed";
    }

    /// <summary>
    /// Same contract as ClanEnter: "" on success, the reply text or "post_failed" otherwise.
    /// </summary>
    public static async Task<string> ClanJoin(PlayerAuthenticationInfo authInfo, string tournamentId)
    {
        var r = await HttpUtils.SetString(authInfo, "tournaments/clanjoin",
            JsonConvert.SerializeObject(new { tournamentId }));
        // Same three-way mapping as ClanEnter.
        return r != null && r.StartsWith("{") ? "" : r ?? "post_failed";
    }

    /// <summary>Clan Wars: the clan captain picks who actually plays.</summary>
    public static async Task<(TournamentClanEntry entry, string error)> SetClanLineup(PlayerAuthenticationInfo authInfo,
        string tournamentId, string teamId, List<string> playing)
    {
        // The playing list holds account ids chosen by the captain; null is sent as an empty list.
        var r = await HttpUtils.SetString(authInfo, "tournaments/clanlineup",
            JsonConvert.SerializeObject(new { tournamentId, teamId, playing = playing ?? new List<string>() }));
        // A JSON reply is the updated clan entry, with an empty error.
        if (r != null && r.StartsWith("{")) return (JsonConvert.DeserializeObject<TournamentClanEntry>(r), "");
        // Otherwise returns the reply text untrimmed, or "post_failed" when there was no reply.
        return (null, r ?? "post_failed");
    }

    /// <summary>Create an empty team.</summary>
    public static async Task<TournamentTeam> CreateEmptyTeam(PlayerAuthenticationInfo authInfo,
        string tournamentId, string name = "")
    {
        // Uses the same createteam path as CreateTeamDetailed but sets empty to true and sends no
        // country.
        string r = await HttpUtils.SetString(authInfo, "tournaments/createteam",
            JsonConvert.SerializeObject(new { tournamentId, name = name ?? "", empty = true }));
        // Returns null on any non-JSON reply and discards the error code.
        return r != null && r.StartsWith("{") ? JsonConvert.DeserializeObject<TournamentTeam>(r) : null;
    }

    /// <summary>
    /// Returns the raw reply, which may be null, leaving its meaning to the caller.
    /// </summary>
    public static async Task<string> AddTeamMember(PlayerAuthenticationInfo authInfo,
        string tournamentId, string teamId, string accountUuid)
    {
        return await HttpUtils.SetString(authInfo, "tournaments/addteammember",
            JsonConvert.SerializeObject(new { tournamentId, teamId, accountUuid }));
    }

    /// <summary>
    /// Counterpart of AddTeamMember with the same body and raw-text result.
    /// </summary>
    public static async Task<string> RemoveTeamMember(PlayerAuthenticationInfo authInfo,
        string tournamentId, string teamId, string accountUuid)
    {
        return await HttpUtils.SetString(authInfo, "tournaments/removeteammember",
            JsonConvert.SerializeObject(new { tournamentId, teamId, accountUuid }));
    }

    /// <summary>
    /// Removes a team by id; the raw reply is returned.
    /// </summary>
    public static async Task<string> DeleteTeam(PlayerAuthenticationInfo authInfo, string tournamentId, string teamId) =>
        await HttpUtils.SetString(authInfo, "tournaments/deleteteam",
            JsonConvert.SerializeObject(new { tournamentId, teamId }));

    /// <summary>Declared team strength for manual seeding: teamId → number.</summary>
    public static async Task<string> SetSeeds(PlayerAuthenticationInfo authInfo, string tournamentId,
        Dictionary<string, int> seedsByTeamId) =>
        await HttpUtils.SetString(authInfo, "tournaments/seed",
            JsonConvert.SerializeObject(new
            {
                tournamentId,
                method = "manual",
                seeds = seedsByTeamId.Select(kv => new { teamId = kv.Key, value = kv.Value }).ToList()
            }));

    /// <summary>The live teams of the tournament.</summary>
    public static async Task<List<TournamentTeam>> GetCompetitors(PlayerAuthenticationInfo authInfo,
        string tournamentId)
    {
        // Read through SetString with an empty body rather than through GetJson, so the reply has
        // to be checked by hand.
        string r = await HttpUtils.SetString(authInfo, "tournaments/competitors", "",
            new Dictionary<string, string> { ["id"] = tournamentId });
        // Only a reply whose first non-blank character is "[" is parsed; anything else gives an
        // empty list. Parsing is not guarded, so malformed JSON throws.
        return r != null && r.TrimStart().StartsWith("[") ? JsonConvert.DeserializeObject<List<TournamentTeam>>(r) : new();
    }

    /// <summary>
    /// Builds the same payload as SetSeeds, mapping a dictionary such as {"t1": 3, "t2": 1} to
    /// seeds [{teamId:"t1", value:3}, {teamId:"t2", value:1}] with method "manual". It also passes
    /// the id as a parameter. A null dictionary throws from Select before any request.
    /// </summary>
    public static async Task<string> Reseed(PlayerAuthenticationInfo authInfo, string tournamentId,
        Dictionary<string, int> seedsByTeamId) =>
        await HttpUtils.SetString(authInfo, "tournaments/reseed",
            JsonConvert.SerializeObject(new
            {
                tournamentId,
                method = "manual",
                seeds = seedsByTeamId.Select(kv => new { teamId = kv.Key, value = kv.Value }).ToList()
            }), new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// May return null, since the result is not coalesced.
    /// </summary>
    public static async Task<TournamentGroupsView> GetGroups(PlayerAuthenticationInfo authInfo, string tournamentId) =>
        await HttpUtils.GetJson<TournamentGroupsView>(authInfo, "tournaments/groups",
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// Writes to the same path that GetGroups reads. Groups are sent as a list of string lists
    /// (null becomes empty), with the automatic flag, and the raw reply is returned.
    /// </summary>
    public static async Task<string> SetGroups(PlayerAuthenticationInfo authInfo, string tournamentId,
        List<List<string>> groups, bool automatic) =>
        await HttpUtils.SetString(authInfo, "tournaments/groups",
            JsonConvert.SerializeObject(new { groups = groups ?? new List<List<string>>(), automatic }),
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// May return null, like GetGroups.
    /// </summary>
    public static async Task<TournamentFfaTablesView> GetFfaTables(PlayerAuthenticationInfo authInfo, string tournamentId) =>
        await HttpUtils.GetJson<TournamentFfaTablesView>(authInfo, "tournaments/ffatables",
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// Same shape as SetGroups, but the lists are sent under the key "tables".
    /// </summary>
    public static async Task<string> SetFfaTables(PlayerAuthenticationInfo authInfo, string tournamentId,
        List<List<string>> tables, bool automatic) =>
        await HttpUtils.SetString(authInfo, "tournaments/ffatables",
            JsonConvert.SerializeObject(new { tables = tables ?? new List<List<string>>(), automatic }),
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>Swiss tiers keyed by account uuid.</summary>
    public static async Task<string> SetSwissTiers(PlayerAuthenticationInfo authInfo, string tournamentId,
        Dictionary<string, int> tiersByAccount) =>
        await HttpUtils.SetString(authInfo, "tournaments/swisstiers",
            JsonConvert.SerializeObject(new { tiers = tiersByAccount ?? new Dictionary<string, int>() }),
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// Sends the finalist ids (null becomes an empty list) and the automatic flag, and returns the
    /// raw reply.
    /// </summary>
    public static async Task<string> SetRotationFinal(PlayerAuthenticationInfo authInfo, string tournamentId,
        List<string> finalists, bool automatic) =>
        await HttpUtils.SetString(authInfo, "tournaments/rotationfinal",
            JsonConvert.SerializeObject(new { finalists = finalists ?? new List<string>(), automatic }),
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// Has no JsonProperty attributes. Newtonsoft matches JSON keys to property names
    /// case-insensitively when reading, so camelCase keys still bind.
    /// </summary>
    public class QueuePlayer
    {
        public bool Queued { get; set; }

        public bool Online { get; set; }

        public bool Busy { get; set; }

        public bool Me { get; set; }

        /// <summary>
        /// Uuid and Name start as empty strings, so they are never null when the JSON omits them.
        /// </summary>
        public string Uuid { get; set; } = "";

        public string Name { get; set; } = "";
    }

    /// <summary>
    /// One match as the queue view sees it. A and B are lists of strings, and Players holds the
    /// per-player queue flags.
    /// </summary>
    public class QueueMatch
    {
        public int Round { get; set; }

        public int Position { get; set; }

        /// <summary>
        /// Queued and Total are plain counts; 0 when absent.
        /// </summary>
        public int Queued { get; set; }

        public int Total { get; set; }

        public string Id { get; set; } = "";

        public string Bracket { get; set; } = "";

        public string Label { get; set; } = "";

        public List<string> A { get; set; } = new();

        public List<string> B { get; set; } = new();

        public List<QueuePlayer> Players { get; set; } = new();
    }

    /// <summary>
    /// The queue as seen by the caller: whether it is available, whether the caller is in it, and
    /// any match found.
    /// </summary>
    public class QueueView
    {
        public bool Available { get; set; }

        public bool InQueue { get; set; }

        /// <summary>
        /// A duration in milliseconds, per its name; 0 when absent.
        /// </summary>
        public long QueuedForMs { get; set; }

        /// <summary>
        /// Empty string, not null, when no match has been found or the field is missing.
        /// </summary>
        public string FoundMatchId { get; set; } = "";

        public List<QueuePlayer> QueuedPlayers { get; set; } = new();

        public List<QueueMatch> Matches { get; set; } = new();
    }

    /// <summary>Join the queue. Returns the view, or the server's reply code as the error.</summary>
    public static async Task<(QueueView view, string error)> SetQueue(PlayerAuthenticationInfo authInfo,
        string tournamentId)
    {
        // A null reply is turned into "" at once, so the checks below never see null.
        var text = await HttpUtils.SetString(authInfo, "tournaments/queue", "",
            new Dictionary<string, string> { ["id"] = tournamentId }) ?? "";
        // A non-JSON reply is returned trimmed as the error with no view. The empty text from a
        // null reply therefore yields an empty error, not a failure code.
        if (!text.TrimStart().StartsWith("{")) return (null, text.Trim());
        // Malformed JSON is caught and reported as the fixed code "bad_reply".
        try { return (JsonConvert.DeserializeObject<QueueView>(text), ""); }
        catch { return (null, "bad_reply"); }
    }

    /// <summary>Leave the queue. Returns the server's reply text.</summary>
    public static async Task<string> Unqueue(PlayerAuthenticationInfo authInfo, string tournamentId) =>
        await HttpUtils.SetString(authInfo, "tournaments/unqueue", "",
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// Reads the same path that SetQueue writes to; the result may be null.
    /// </summary>
    public static async Task<QueueView> GetQueue(PlayerAuthenticationInfo authInfo, string tournamentId) =>
        await HttpUtils.GetJson<QueueView>(authInfo, "tournaments/queue",
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// A map available in an arena; Spots is an int count.
    /// </summary>
    public class MapInfo
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("spots")]
        public int Spots { get; set; }
    }

    /// <summary>
    /// The arena id travels under the key "id"; a null reply becomes an empty list.
    /// </summary>
    public static async Task<List<MapInfo>> GetArenaMaps(PlayerAuthenticationInfo authInfo, string arenaId) =>
        await HttpUtils.GetJson<List<MapInfo>>(authInfo, "tournaments/maps",
            new Dictionary<string, string> { ["id"] = arenaId }) ?? new();

    /// <summary>
    /// A faction with an integer id, unlike maps, which use string ids.
    /// </summary>
    public class FactionInfo
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("icon")]
        public string Icon { get; set; }
    }

    /// <summary>
    /// Same pattern as GetArenaMaps, on the factions path.
    /// </summary>
    public static async Task<List<FactionInfo>> GetArenaFactions(PlayerAuthenticationInfo authInfo, string arenaId) =>
        await HttpUtils.GetJson<List<FactionInfo>>(authInfo, "tournaments/factions",
            new Dictionary<string, string> { ["id"] = arenaId }) ?? new();

    /// <summary>
    /// Every rules argument is optional, so the bracket can be generated with server-side defaults.
    /// </summary>
    public static async Task<string> Generate(PlayerAuthenticationInfo authInfo, string id,
        List<TournamentRoundRules> perRoundRules = null, TournamentRoundRules groupStageRules = null,
        TournamentRoundRules losersBracketRules = null, TournamentRoundRules losersFinalRules = null,
        TournamentRoundRules grandFinalRules = null)
    {
        // perRoundRules is sent as an empty list when null. The other rule sets are sent as JSON
        // null when not given, because Newtonsoft writes null properties by default.
        var body = JsonConvert.SerializeObject(new
        {
            perRoundRules = perRoundRules ?? new List<TournamentRoundRules>(),
            groupStageRules,
            losersBracketRules,
            losersFinalRules,
            grandFinalRules
        });
        // Returns the raw reply, or null, for the caller to interpret.
        return await HttpUtils.SetString(authInfo, "tournaments/generate", body,
            new Dictionary<string, string> { ["id"] = id });
    }

    /// <summary>
    /// Posts the literal body "{}" rather than an empty string; the reply text is returned as is.
    /// </summary>
    public static async Task<string> ResetBracket(PlayerAuthenticationInfo authInfo, string id) =>
        await HttpUtils.SetString(authInfo, "tournaments/resetbracket", "{}",
            new Dictionary<string, string> { ["id"] = id });

    /// <summary>Message the tournament's players. Returns the number sent, or -1 on failure.</summary>
    public static async Task<int> MessagePlayers(PlayerAuthenticationInfo authInfo, string id, string scope,
        int roundIndex, string subject, string body)
    {
        // Every field, including id, goes in the body. scope and roundIndex are passed through
        // without checks.
        var payload = JsonConvert.SerializeObject(new { id, scope, roundIndex, subject, body });
        // The parameter map is empty because the id already travels in the body.
        var text = await HttpUtils.SetString(authInfo, "tournaments/messageplayers", payload,
            new Dictionary<string, string>());
        // -1 covers no reply, an empty reply and any reply not starting with "{".
        if (string.IsNullOrEmpty(text) || !text.StartsWith("{")) return -1;
        try
        {
            // The whole object must map string to int. A value of any other type makes
            // deserialization throw, which lands in the catch.
            var result = JsonConvert.DeserializeObject<Dictionary<string, int>>(text);
            // For example, {"sent": 12} returns 12. A JSON object without "sent" returns -1.
            return result != null && result.TryGetValue("sent", out var sent) ? sent : -1;
        }
        catch
        {
            // Any parse failure is reported the same way as a rejected request.
            return -1;
        }
    }

    /// <summary>
    /// Sends the same body shape as Generate to a different path. Here groupStageRules is a
    /// required positional argument, though it may still be null.
    /// </summary>
    public static async Task<bool> SaveRoundRules(PlayerAuthenticationInfo authInfo,
        string id, List<TournamentRoundRules> perRoundRules, TournamentRoundRules groupStageRules,
        TournamentRoundRules losersBracketRules = null, TournamentRoundRules losersFinalRules = null,
        TournamentRoundRules grandFinalRules = null)
    {
        // Null rule sets other than perRoundRules are written as JSON null.
        var body = JsonConvert.SerializeObject(new
        {
            perRoundRules = perRoundRules ?? new List<TournamentRoundRules>(),
            groupStageRules,
            losersBracketRules,
            losersFinalRules,
            grandFinalRules
        });
        // The id travels as a parameter, beside the JSON body.
        var result = await HttpUtils.SetString(authInfo, "tournaments/roundrules", body,
            new Dictionary<string, string> { ["id"] = id });
        // Success only when the reply starts with "{". An error code and a null reply both give
        // false.
        return result != null && result.StartsWith("{");
    }

    /// <summary>Returns "" on success, "network" without a reply, otherwise the error code.</summary>
    public static async Task<string> SaveMatchups(PlayerAuthenticationInfo authInfo, string id,
        FactionRules defaultRules, List<MatchupOverride> overrides)
    {
        // Missing rules are replaced by a new FactionRules and an empty override list, so the
        // server never receives null for these keys.
        var body = JsonConvert.SerializeObject(new
        {
            defaultRules = defaultRules ?? new FactionRules(),
            overrides = overrides ?? new List<MatchupOverride>()
        });
        var result = await HttpUtils.SetString(authInfo, "tournaments/matchups", body,
            new Dictionary<string, string> { ["id"] = id });
        // Only a missing reply maps to "network", so callers can tell transport failure from a
        // rejection.
        if (result == null) return "network";
        // A JSON reply means success and gives "". Anything else is the trimmed error code.
        return result.StartsWith("{") ? "" : result.Trim();
    }

    /// <summary>Returns "" on success, "network" without a reply, otherwise the error code.</summary>
    public static async Task<string> SaveMapPool(PlayerAuthenticationInfo authInfo, string id, List<string> mapPool)
    {
        // A null pool is sent as an empty list.
        var body = JsonConvert.SerializeObject(new { mapPool = mapPool ?? new List<string>() });
        var result = await HttpUtils.SetString(authInfo, "tournaments/mappool", body,
            new Dictionary<string, string> { ["id"] = id });
        // Same "network" mapping for a missing reply as SaveMatchups.
        if (result == null) return "network";
        // A JSON reply gives "", otherwise the trimmed code.
        return result.StartsWith("{") ? "" : result.Trim();
    }

    /// <summary>
    /// Reply of GetMatchupContext. TeamSize defaults to 1 and the lists to empty when the JSON
    /// omits them.
    /// </summary>
    public class MatchupContext
    {
        [JsonProperty("drawn")]
        public bool Drawn { get; set; }

        [JsonProperty("teamSize")]
        public int TeamSize { get; set; } = 1;

        [JsonProperty("game")]
        public string Game { get; set; } = "";

        [JsonProperty("factions")]
        public List<FactionInfo> Factions { get; set; } = new();

        [JsonProperty("maps")]
        public List<MapRef> Maps { get; set; } = new();

        [JsonProperty("rounds")]
        public List<RoundRef> Rounds { get; set; } = new();
    }

    /// <summary>
    /// A lighter map reference than MapInfo, with no spot count.
    /// </summary>
    public class MapRef
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// A round identified by a key string plus a display label.
    /// </summary>
    public class RoundRef
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }
    }

    /// <summary>The editing context for the setup UIs: whether the bracket is drawn, the event's
    /// factions, rounds and map pool.</summary>
    public static async Task<MatchupContext> GetMatchupContext(PlayerAuthenticationInfo authInfo,
        string tournamentId) =>
        await HttpUtils.GetJson<MatchupContext>(authInfo, "tournaments/matchupcontext",
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// Identical in body and success test to SaveRoundRules, but it posts to the editroundrules
    /// path.
    /// </summary>
    public static async Task<bool> EditRoundRules(PlayerAuthenticationInfo authInfo,
        string id, List<TournamentRoundRules> perRoundRules, TournamentRoundRules groupStageRules,
        TournamentRoundRules losersBracketRules = null, TournamentRoundRules losersFinalRules = null,
        TournamentRoundRules grandFinalRules = null)
    {
        // Same null handling as SaveRoundRules.
        var body = JsonConvert.SerializeObject(new
        {
            perRoundRules = perRoundRules ?? new List<TournamentRoundRules>(),
            groupStageRules,
            losersBracketRules,
            losersFinalRules,
            grandFinalRules
        });
        var result = await HttpUtils.SetString(authInfo, "tournaments/editroundrules", body,
            new Dictionary<string, string> { ["id"] = id });
        // True only on a reply starting with "{".
        return result != null && result.StartsWith("{");
    }

    /// <summary>
    /// Marks the caller ready for a match and returns the updated match, or null.
    /// </summary>
    public static async Task<TournamentMatch> Ready(PlayerAuthenticationInfo authInfo, string matchId)
    {
        var text = await HttpUtils.SetString(authInfo, "tournaments/ready", "",
            new Dictionary<string, string> { ["id"] = matchId });
        // No whitespace trimming and no exception guard here. Only a reply beginning with "{" is
        // parsed.
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<TournamentMatch>(text) : null;
    }

    /// <summary>
    /// Reverse of Ready, with the same reply handling.
    /// </summary>
    public static async Task<TournamentMatch> Unready(PlayerAuthenticationInfo authInfo, string matchId)
    {
        var text = await HttpUtils.SetString(authInfo, "tournaments/unready", "",
            new Dictionary<string, string> { ["id"] = matchId });
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<TournamentMatch>(text) : null;
    }

    /// <summary>
    /// The polling read for one match; may return null.
    /// </summary>
    public static async Task<MatchPoll> GetMatch(PlayerAuthenticationInfo authInfo, string matchId) =>
        await HttpUtils.GetJson<MatchPoll>(authInfo, "tournaments/match",
            new Dictionary<string, string> { ["id"] = matchId });

    /// <summary>
    /// The presence map of the tournament, empty rather than null on a missing reply.
    /// </summary>
    public static async Task<Dictionary<string, TournamentPresence>> GetPresence(PlayerAuthenticationInfo authInfo,
        string tournamentId) =>
        await HttpUtils.GetJson<Dictionary<string, TournamentPresence>>(authInfo, "tournaments/presence",
            new Dictionary<string, string> { ["id"] = tournamentId }) ?? new();

    /// <summary>
    /// Coalesced to a new response, whose Matches list starts empty, so callers can iterate
    /// directly.
    /// </summary>
    public static async Task<ActiveMatchesResponse> GetActiveMatches(PlayerAuthenticationInfo authInfo,
        string tournamentId) =>
        await HttpUtils.GetJson<ActiveMatchesResponse>(authInfo, "tournaments/active",
            new Dictionary<string, string> { ["id"] = tournamentId }) ?? new();

    /// <summary>
    /// The faction is an integer id in the body, and the match id is a parameter. Returns the raw
    /// reply.
    /// </summary>
    public static async Task<string> SetFaction(PlayerAuthenticationInfo authInfo, string matchId, int factionId) =>
        await HttpUtils.SetString(authInfo, "tournaments/faction", JsonConvert.SerializeObject(new { factionId }),
            new Dictionary<string, string> { ["id"] = matchId });

    /// <summary>
    /// Same pattern as SetFaction for the colour id.
    /// </summary>
    public static async Task<string> SetColor(PlayerAuthenticationInfo authInfo, string matchId, int colorId) =>
        await HttpUtils.SetString(authInfo, "tournaments/color", JsonConvert.SerializeObject(new { colorId }),
            new Dictionary<string, string> { ["id"] = matchId });

    /// <summary>
    /// Reply of StartGame, reporting whether both sides have started and who is still awaited.
    /// </summary>
    public class StartGameResponse
    {
        [JsonProperty("match")]
        public TournamentMatch Match { get; set; }

        [JsonProperty("game")]
        public TournamentGame Game { get; set; }

        [JsonProperty("bothStarted")]
        public bool BothStarted { get; set; }

        [JsonProperty("launched")]
        public bool Launched { get; set; }

        /// <summary>
        /// Empty rather than null when the field is absent.
        /// </summary>
        [JsonProperty("waitingFor")]
        public string WaitingFor { get; set; } = "";
    }

    /// <summary>
    /// Reply of GetMatch. Properties with initializers keep those values when the JSON omits a
    /// field, so the start gate reads as open and every player as on the patch unless the server
    /// says otherwise.
    /// </summary>
    public class MatchPoll
    {
        [JsonProperty("match")]
        public TournamentMatch Match { get; set; }

        /// <summary>
        /// False when absent.
        /// </summary>
        [JsonProperty("sessionsDisabled")]
        public bool SessionsDisabled { get; set; }

        [JsonProperty("series")]
        public SeriesState Series { get; set; }

        [JsonProperty("nextGame")]
        public NextGameInfo NextGame { get; set; }

        [JsonProperty("predraw")]
        public PreDrawPoll PreDraw { get; set; }

        [JsonProperty("ffa")]
        public FfaTablePoll Ffa { get; set; }

        [JsonProperty("launchNotice")]
        public string LaunchNotice { get; set; } = "";

        /// <summary>
        /// Started flags for side A, side B and, in StartedH, a third party; each is false when
        /// absent.
        /// </summary>
        [JsonProperty("startedA")]
        public bool StartedA { get; set; }

        [JsonProperty("startedB")]
        public bool StartedB { get; set; }

        [JsonProperty("startedH")]
        public bool StartedH { get; set; }

        /// <summary>
        /// Both volunteer fields are null, not empty, when no volunteer is reported.
        /// </summary>
        [JsonProperty("hostVolunteerUuid")]
        public string HostVolunteerUuid { get; set; }

        [JsonProperty("hostVolunteerName")]
        public string HostVolunteerName { get; set; }

        /// <summary>
        /// Host approval is tracked per side, with a separate list in HostApprovedBy.
        /// </summary>
        [JsonProperty("hostApprovedA")]
        public bool HostApprovedA { get; set; }

        [JsonProperty("hostApprovedB")]
        public bool HostApprovedB { get; set; }

        // ---- THE START GATE ----
        [JsonProperty("startMode")]
        public string StartMode { get; set; } = "open";

        /// <summary>
        /// Defaults to true, so a reply without this field reads as an open gate.
        /// </summary>
        [JsonProperty("startGateOpen")]
        public bool StartGateOpen { get; set; } = true;

        /// <summary>Players not on the patch, by name.</summary>
        [JsonProperty("notOnPatch")]
        public List<NameRef> NotOnPatch { get; set; } = new();

        /// <summary>
        /// Defaults to true, matching an empty NotOnPatch list.
        /// </summary>
        [JsonProperty("allOnPatch")]
        public bool AllOnPatch { get; set; } = true;

        /// <summary>
        /// Per-player start state; empty when the field is absent.
        /// </summary>
        [JsonProperty("players")]
        public List<MatchPlayerStatus> Players { get; set; } = new();

        [JsonProperty("observers")]
        public List<ObserverRef> Observers { get; set; } = new();

        [JsonProperty("pendingObservers")]
        public List<PendingObserverRef> PendingObservers { get; set; } = new();

        /// <summary>
        /// Empty string when no relay address has been set.
        /// </summary>
        [JsonProperty("hostRelayAddress")]
        public string HostRelayAddress { get; set; } = "";

        /// <summary>
        /// Starts empty rather than null, like PendingObserverRef.ApprovedBy.
        /// </summary>
        [JsonProperty("hostApprovedBy")]
        public List<string> HostApprovedBy { get; set; } = new();

        /// <summary>
        /// Defaults to false when the JSON omits it, like the other flags in this group.
        /// </summary>
        [JsonProperty("neutralRequired")]
        public bool NeutralRequired { get; set; }

        [JsonProperty("neutralDeciderAhead")]
        public bool NeutralDeciderAhead { get; set; }

        [JsonProperty("hostForDecider")]
        public bool HostForDecider { get; set; }

        // ---- PRE-GAME PREPARATION ----
        [JsonProperty("factionPickMode")]
        public string FactionPickMode { get; set; } = "none";

        /// <summary>
        /// Colour picking is off unless the server sends true.
        /// </summary>
        [JsonProperty("colorPickEnabled")]
        public bool ColorPickEnabled { get; set; }

        [JsonProperty("yourFactionLocked")]
        public bool YourFactionLocked { get; set; }

        /// <summary>
        /// The factions offered for picking; empty when absent.
        /// </summary>
        [JsonProperty("factionPool")]
        public List<FactionPickOption> FactionPool { get; set; } = new();

        /// <summary>The asker's own recorded faction (-1 when unset).</summary>
        [JsonProperty("yourFaction")]
        public int YourFaction { get; set; } = -1;

        /// <summary>
        /// Uses the same -1 unset convention as YourFaction.
        /// </summary>
        [JsonProperty("yourColor")]
        public int YourColor { get; set; } = -1;
    }

    /// <summary>Per-player start state on a match.</summary>
    public class MatchPlayerStatus
    {
        /// <summary>
        /// Identity of the player this status line describes.
        /// </summary>
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>"A" or "B".</summary>
        [JsonProperty("side")]
        public string Side { get; set; }

        /// <summary>
        /// Ready, Picked and Started are separate flags. Picked alone defaults to true when absent.
        /// </summary>
        [JsonProperty("ready")]
        public bool Ready { get; set; }

        /// <summary>
        /// Defaults to true, so an omitted field does not show the player as still picking.
        /// </summary>
        [JsonProperty("picked")]
        public bool Picked { get; set; } = true;

        [JsonProperty("started")]
        public bool Started { get; set; }

        /// <summary>
        /// False when absent, unlike the match-wide AllOnPatch, which defaults to true.
        /// </summary>
        [JsonProperty("onPatch")]
        public bool OnPatch { get; set; }

        /// <summary>
        /// Online is false when absent; LastOnline follows as Unix milliseconds.
        /// </summary>
        [JsonProperty("online")]
        public bool Online { get; set; }

        /// <summary>Unix ms the player was last seen online.</summary>
        [JsonProperty("lastOnline")]
        public long LastOnline { get; set; }
    }

    /// <summary>Tournament-wide presence for the lobby roster.</summary>
    public class TournamentPresence
    {
        /// <summary>
        /// The same two presence fields as MatchPlayerStatus, keyed in the GetPresence map.
        /// </summary>
        [JsonProperty("online")]
        public bool Online { get; set; }

        /// <summary>
        /// 0 when the server sends no timestamp.
        /// </summary>
        [JsonProperty("lastOnline")]
        public long LastOnline { get; set; }
    }

    /// <summary>Live matches of the tournament: sides as display names, readiness and scores.</summary>
    public class ActiveMatch
    {
        /// <summary>
        /// The match id carried by each active-match row.
        /// </summary>
        [JsonProperty("matchId")]
        public string MatchId { get; set; }

        [JsonProperty("sideA")]
        public string SideA { get; set; }

        [JsonProperty("sideB")]
        public string SideB { get; set; }

        /// <summary>
        /// Live and the two ready flags are independent booleans, all false when absent.
        /// </summary>
        [JsonProperty("live")]
        public bool Live { get; set; }

        [JsonProperty("readyA")]
        public bool ReadyA { get; set; }

        [JsonProperty("readyB")]
        public bool ReadyB { get; set; }

        [JsonProperty("bracket")]
        public string Bracket { get; set; }

        /// <summary>
        /// The round as an integer index within its bracket.
        /// </summary>
        [JsonProperty("roundIndex")]
        public int RoundIndex { get; set; }

        [JsonProperty("scoreA")]
        public int ScoreA { get; set; }

        [JsonProperty("scoreB")]
        public int ScoreB { get; set; }

        /// <summary>
        /// The series length as an integer, 0 when absent.
        /// </summary>
        [JsonProperty("boX")]
        public int BoX { get; set; }
    }

    /// <summary>
    /// Wrapper around the list so GetActiveMatches can return one object.
    /// </summary>
    public class ActiveMatchesResponse
    {
        [JsonProperty("matches")]
        public List<ActiveMatch> Matches { get; set; } = new();
    }

    /// <summary>
    /// One free-for-all participant's wins and place.
    /// </summary>
    public class FfaStandingRow
    {
        [JsonProperty("teamId")]
        public string TeamId { get; set; } = "";

        [JsonProperty("name")]
        public string Name { get; set; } = "";

        [JsonProperty("wins")]
        public int Wins { get; set; }

        [JsonProperty("place")]
        public int Place { get; set; }
    }

    /// <summary>
    /// State of a free-for-all table within MatchPoll. WinsNeeded and Advancers default to 1 when
    /// absent.
    /// </summary>
    public class FfaTablePoll
    {
        [JsonProperty("isFinal")]
        public bool IsFinal { get; set; }

        [JsonProperty("decided")]
        public bool Decided { get; set; }

        [JsonProperty("games")]
        public int Games { get; set; }

        /// <summary>
        /// Defaults to 1 rather than 0 when the JSON omits it.
        /// </summary>
        [JsonProperty("winsNeeded")]
        public int WinsNeeded { get; set; } = 1;

        /// <summary>
        /// Also defaults to 1 when absent.
        /// </summary>
        [JsonProperty("advancers")]
        public int Advancers { get; set; } = 1;

        [JsonProperty("anonymous")]
        public bool Anonymous { get; set; }

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        [JsonProperty("standing")]
        public List<FfaStandingRow> Standing { get; set; } = new();
    }

    /// <summary>
    /// Series timing and hold state within MatchPoll. Times are long integers, 0 when absent, and
    /// strings default to empty.
    /// </summary>
    public class SeriesState
    {
        [JsonProperty("phase")]
        public string Phase { get; set; } = "";

        /// <summary>
        /// Milliseconds, as the name says, read as a long.
        /// </summary>
        [JsonProperty("launchAtMs")]
        public long LaunchAtMs { get; set; }

        [JsonProperty("graceDeadlineMs")]
        public long GraceDeadlineMs { get; set; }

        /// <summary>
        /// A list of strings, empty when absent.
        /// </summary>
        [JsonProperty("missing")]
        public List<string> Missing { get; set; } = new();

        [JsonProperty("hold")]
        public string Hold { get; set; } = "";

        [JsonProperty("replay")]
        public bool Replay { get; set; }
    }

    /// <summary>
    /// The upcoming game's host and map choice. String fields default to empty, and MapMode
    /// defaults to "random".
    /// </summary>
    public class NextGameInfo
    {
        [JsonProperty("game")]
        public int Game { get; set; }

        [JsonProperty("needsNeutralHost")]
        public bool NeedsNeutralHost { get; set; }

        [JsonProperty("hostSide")]
        public string HostSide { get; set; } = "";

        [JsonProperty("hostName")]
        public string HostName { get; set; } = "";

        [JsonProperty("neutralHostName")]
        public string NeutralHostName { get; set; } = "";

        /// <summary>
        /// Defaults to "random" when the JSON omits it.
        /// </summary>
        [JsonProperty("mapMode")]
        public string MapMode { get; set; } = "random";

        [JsonProperty("mapPickerSide")]
        public string MapPickerSide { get; set; } = "";

        [JsonProperty("mapPickerName")]
        public string MapPickerName { get; set; } = "";

        [JsonProperty("spotPickerSide")]
        public string SpotPickerSide { get; set; } = "";

        [JsonProperty("spotPickerName")]
        public string SpotPickerName { get; set; } = "";

        [JsonProperty("vetoFirstName")]
        public string VetoFirstName { get; set; } = "";
    }

    /// <summary>A tournament faction option: id, display name and icon key.</summary>
    public class FactionPickOption
    {
        /// <summary>
        /// Id defaults to -1, the same unset value MatchPoll.YourFaction uses.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; } = -1;

        [JsonProperty("name")]
        public string Name { get; set; } = "";

        [JsonProperty("icon")]
        public string Icon { get; set; } = "";
    }

    /// <summary>
    /// Returns the parsed response on a reply starting with "{", otherwise null.
    /// </summary>
    public static async Task<StartGameResponse> StartGame(PlayerAuthenticationInfo authInfo, string matchId)
    {
        var text = await HttpUtils.SetString(authInfo, "tournaments/startgame", "",
            new Dictionary<string, string> { ["id"] = matchId });
        // Not trimmed or guarded, like Ready.
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<StartGameResponse>(text) : null;
    }

    /// <summary>
    /// Empty body with the match id as a parameter; returns the raw reply.
    /// </summary>
    public static async Task<string> ApproveStart(PlayerAuthenticationInfo authInfo, string matchId) =>
        await HttpUtils.SetString(authInfo, "tournaments/approvestart", "",
            new Dictionary<string, string> { ["id"] = matchId });

    /// <summary>
    /// Posts to the cleargame path and returns the raw text.
    /// </summary>
    public static async Task<string> ClearStuckGame(PlayerAuthenticationInfo authInfo, string matchId) =>
        await HttpUtils.SetString(authInfo, "tournaments/cleargame", "",
            new Dictionary<string, string> { ["id"] = matchId });

    /// <summary>Add a co-organizer. Returns the tournament, or null on failure.</summary>
    public static async Task<Tournament> AddCoOrganizer(PlayerAuthenticationInfo authInfo, string tournamentId, string uuid)
    {
        // Both ids go in the body. A JSON reply is the updated tournament; anything else gives
        // null.
        var r = await HttpUtils.SetString(authInfo, "tournaments/addcoorganizer",
            JsonConvert.SerializeObject(new { tournamentId, uuid }));
        return r != null && r.StartsWith("{") ? JsonConvert.DeserializeObject<Tournament>(r) : null;
    }

    /// <summary>Remove a co-organizer.</summary>
    public static async Task<Tournament> RemoveCoOrganizer(PlayerAuthenticationInfo authInfo, string tournamentId, string uuid)
    {
        // Mirror of AddCoOrganizer on the remove path.
        var r = await HttpUtils.SetString(authInfo, "tournaments/removecoorganizer",
            JsonConvert.SerializeObject(new { tournamentId, uuid }));
        return r != null && r.StartsWith("{") ? JsonConvert.DeserializeObject<Tournament>(r) : null;
    }

    /// <summary>Add a trusted observer. Returns the tournament, or null on failure.</summary>
    public static async Task<Tournament> AddTrustedObserver(PlayerAuthenticationInfo authInfo, string tournamentId, string uuid)
    {
        // Same shape and null-on-failure rule as AddCoOrganizer.
        var r = await HttpUtils.SetString(authInfo, "tournaments/addtrustedobserver",
            JsonConvert.SerializeObject(new { tournamentId, uuid }));
        return r != null && r.StartsWith("{") ? JsonConvert.DeserializeObject<Tournament>(r) : null;
    }

    /// <summary>Remove a trusted observer.</summary>
    public static async Task<Tournament> RemoveTrustedObserver(PlayerAuthenticationInfo authInfo, string tournamentId, string uuid)
    {
        // Mirror of AddTrustedObserver.
        var r = await HttpUtils.SetString(authInfo, "tournaments/removetrustedobserver",
            JsonConvert.SerializeObject(new { tournamentId, uuid }));
        return r != null && r.StartsWith("{") ? JsonConvert.DeserializeObject<Tournament>(r) : null;
    }

    /// <summary>What the caller may do in this tournament.</summary>
    public class ManageRights
    {
        /// <summary>
        /// Three independent flags, each false when absent.
        /// </summary>
        [JsonProperty("admin")]
        public bool Admin { get; set; }

        [JsonProperty("organizer")]
        public bool Organizer { get; set; }

        [JsonProperty("coorg")]
        public bool CoOrg { get; set; }
    }

    /// <summary>
    /// Never returns null and never throws. A null reply or any exception yields a rights object
    /// with every flag false.
    /// </summary>
    public static async Task<ManageRights> GetCanManage(PlayerAuthenticationInfo authInfo, string tournamentId)
    {
        try
        {
            // A null result from GetJson is replaced by an all-false object.
            return await HttpUtils.GetJson<ManageRights>(authInfo, "tournaments/canmanage",
                new Dictionary<string, string> { ["id"] = tournamentId }) ?? new();
        }
        catch
        {
            // Failures are folded into "no rights" rather than reported.
            return new();
        }
    }

    /// <summary>Organizer sets the event's neutral hosts.</summary>
    public static async Task<Tournament> SetNeutralHosts(PlayerAuthenticationInfo authInfo,
        string tournamentId, List<string> uuids)
    {
        // The body is a bare JSON array of uuids, not wrapped in an object, with null sent as [].
        var text = await HttpUtils.SetString(authInfo, "tournaments/neutralhosts",
            JsonConvert.SerializeObject(uuids ?? new List<string>()),
            new Dictionary<string, string> { ["id"] = tournamentId });
        // A JSON reply is the updated tournament; anything else gives null.
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<Tournament>(text) : null;
    }

    /// <summary>Organizer sets / clears the tournament's own icon and cover images.</summary>
    public static async Task<Tournament> UpdateImages(PlayerAuthenticationInfo authInfo, string tournamentId,
        string iconUrl, string imageUrl)
    {
        // Both URLs go in one object. A null URL is written as JSON null, which the server can
        // treat as clearing that image.
        var text = await HttpUtils.SetString(authInfo, "tournaments/update_image",
            JsonConvert.SerializeObject(new { iconUrl, imageUrl }),
            new Dictionary<string, string> { ["id"] = tournamentId });
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<Tournament>(text) : null;
    }

    public static async Task<Tournament> SetAllowNeutralHostRegular(PlayerAuthenticationInfo authInfo,
        string tournamentId, bool allow)
    {
        // The body is bool.ToString(), that is "True" or "False", not JSON true or false.
        var text = await HttpUtils.SetString(authInfo, "tournaments/allowneutralregular", allow.ToString(),
            new Dictionary<string, string> { ["id"] = tournamentId });
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<Tournament>(text) : null;
    }

    public static async Task<Tournament> SetGrandFinalAdvantage(PlayerAuthenticationInfo authInfo,
        string tournamentId, bool on)
    {
        // Same "True"/"False" body convention as SetAllowNeutralHostRegular.
        var text = await HttpUtils.SetString(authInfo, "tournaments/grandfinaladvantage", on.ToString(),
            new Dictionary<string, string> { ["id"] = tournamentId });
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<Tournament>(text) : null;
    }

    /// <summary>
    /// The body is the score as plain text: scoreA 2 and scoreB 1 give "2-1". Returns the raw
    /// reply, whereas SetMatchScore parses the same path's reply into a match.
    /// </summary>
    public static async Task<string> SetMatchScoreText(PlayerAuthenticationInfo authInfo,
        string matchId, int scoreA, int scoreB) =>
        await HttpUtils.SetString(authInfo, "tournaments/matchscore", scoreA + "-" + scoreB,
            new Dictionary<string, string> { ["id"] = matchId });

    /// <summary>
    /// True when the reply starts with "{" or is exactly "ok".
    /// </summary>
    public static async Task<bool> PatchReady(PlayerAuthenticationInfo authInfo, string matchId) =>
        StartsOk(await HttpUtils.SetString(authInfo, "tournaments/patchready", "",
            new Dictionary<string, string> { ["id"] = matchId }));

    /// <summary>
    /// Shared success test for several match actions. It does no trimming, so " ok" or "ok\n"
    /// counts as failure.
    /// </summary>
    private static bool StartsOk(string text) =>
        text != null && (text.StartsWith("{") || text == "ok");

    /// <summary>
    /// Returns the updated match, or null on a non-JSON reply.
    /// </summary>
    public static async Task<TournamentMatch> CancelStart(PlayerAuthenticationInfo authInfo, string matchId)
    {
        var text = await HttpUtils.SetString(authInfo, "tournaments/cancelstart", "",
            new Dictionary<string, string> { ["id"] = matchId });
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<TournamentMatch>(text) : null;
    }

    /// <summary>Report a game's winner by side (A or B) + optional replay id.</summary>
    public static async Task<TournamentMatch> ReportGame(PlayerAuthenticationInfo authInfo, string matchId,
        string winnerSide, string replayId)
    {
        // Match id and winning side go in the body. A null replay id is sent as an empty string.
        var text = await HttpUtils.SetString(authInfo, "tournaments/reportgame",
            JsonConvert.SerializeObject(new { matchId, winnerSide, replayId = replayId ?? "" }));
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<TournamentMatch>(text) : null;
    }

    /// <summary>Walkover: the named side forfeits this match.</summary>
    public static async Task<TournamentMatch> Forfeit(PlayerAuthenticationInfo authInfo, string matchId,
        string loserSide)
    {
        // loserSide names the side that forfeits; it is sent unchanged.
        var text = await HttpUtils.SetString(authInfo, "tournaments/forfeit",
            JsonConvert.SerializeObject(new { matchId, loserSide }));
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<TournamentMatch>(text) : null;
    }

    public static async Task<TournamentMatch> ResetMatch(PlayerAuthenticationInfo authInfo, string matchId)
    {
        // The same path that ResetMatchText uses, but this one parses the reply into a match.
        var text = await HttpUtils.SetString(authInfo, "tournaments/resetmatch",
            JsonConvert.SerializeObject(new { matchId }));
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<TournamentMatch>(text) : null;
    }

    /// <summary>Enter the match score at once.</summary>
    public static async Task<TournamentMatch> SetMatchScore(PlayerAuthenticationInfo authInfo,
        string matchId, int scoreA, int scoreB)
    {
        // Posts the same "A-B" text body as SetMatchScoreText. The reply is parsed into a match,
        // or null.
        var text = await HttpUtils.SetString(authInfo, "tournaments/matchscore", scoreA + "-" + scoreB,
            new Dictionary<string, string> { ["id"] = matchId });
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<TournamentMatch>(text) : null;
    }

    /// <summary>Report a free-for-all game's placements.</summary>
    public static async Task<string> SetFfaResultText(PlayerAuthenticationInfo authInfo,
        string matchId, List<string> placements) =>
        await HttpUtils.SetString(authInfo, "tournaments/ffaresult",
            JsonConvert.SerializeObject(new { matchId, placements = placements ?? new List<string>() }));

    /// <summary>
    /// May return null, since the result is not coalesced.
    /// </summary>
    public static async Task<TournamentSwissSwapView> GetSwissSwap(PlayerAuthenticationInfo authInfo, string matchId) =>
        await HttpUtils.GetJson<TournamentSwissSwapView>(authInfo, "tournaments/swissswap",
            new Dictionary<string, string> { ["id"] = matchId });

    public static async Task<string> SwissSwapText(PlayerAuthenticationInfo authInfo, string matchId,
        string moves, string withMatchId, string @with) =>
        await HttpUtils.SetString(authInfo, "tournaments/swissswap",
            JsonConvert.SerializeObject(new { matchId, moves, withMatchId, @with }));

    /// <summary>
    /// Raw-text twin of ResetMatch on the same path.
    /// </summary>
    public static async Task<string> ResetMatchText(PlayerAuthenticationInfo authInfo, string matchId) =>
        await HttpUtils.SetString(authInfo, "tournaments/resetmatch",
            JsonConvert.SerializeObject(new { matchId }));

    /// <summary>
    /// Raw-text twin of Forfeit, with the same body.
    /// </summary>
    public static async Task<string> ForfeitText(PlayerAuthenticationInfo authInfo, string matchId,
        string loserSide) =>
        await HttpUtils.SetString(authInfo, "tournaments/forfeit",
            JsonConvert.SerializeObject(new { matchId, loserSide }));

    /// <summary>
    /// Raw-text twin of VolunteerHost, for callers that need the server's code.
    /// </summary>
    public static async Task<string> VolunteerHostText(PlayerAuthenticationInfo authInfo, string matchId) =>
        await HttpUtils.SetString(authInfo, "tournaments/volunteerhost", "",
            new Dictionary<string, string> { ["id"] = matchId });

    /// <summary>
    /// Same request as VolunteerHostText, reduced to the StartsOk test.
    /// </summary>
    public static async Task<bool> VolunteerHost(PlayerAuthenticationInfo authInfo, string matchId) =>
        StartsOk(await HttpUtils.SetString(authInfo, "tournaments/volunteerhost", "",
            new Dictionary<string, string> { ["id"] = matchId }));

    /// <summary>
    /// Withdraws the volunteer offer; success by StartsOk.
    /// </summary>
    public static async Task<bool> CancelHostVolunteer(PlayerAuthenticationInfo authInfo, string matchId) =>
        StartsOk(await HttpUtils.SetString(authInfo, "tournaments/cancelhostvolunteer", "",
            new Dictionary<string, string> { ["id"] = matchId }));

    /// <summary>
    /// The relay address is the raw body (null becomes empty), and the match id is a parameter.
    /// </summary>
    public static async Task<bool> SetHostRelay(PlayerAuthenticationInfo authInfo, string matchId,
        string relayAddress) =>
        StartsOk(await HttpUtils.SetString(authInfo, "tournaments/hostrelay", relayAddress ?? "",
            new Dictionary<string, string> { ["id"] = matchId }));

    /// <summary>
    /// The body is "True" or "False" from bool.ToString.
    /// </summary>
    public static async Task<bool> ApproveHost(PlayerAuthenticationInfo authInfo, string matchId,
        bool approve) =>
        StartsOk(await HttpUtils.SetString(authInfo, "tournaments/approvehost", approve.ToString(),
            new Dictionary<string, string> { ["id"] = matchId }));

    /// <summary>
    /// Returns the raw reply text.
    /// </summary>
    public static async Task<string> Observe(PlayerAuthenticationInfo authInfo,
        string matchId) =>
        await HttpUtils.SetString(authInfo, "tournaments/observe", "",
            new Dictionary<string, string> { ["id"] = matchId });

    /// <summary>
    /// Reduced to a boolean by StartsOk.
    /// </summary>
    public static async Task<bool> Unobserve(PlayerAuthenticationInfo authInfo,
        string matchId) =>
        StartsOk(await HttpUtils.SetString(authInfo, "tournaments/unobserve", "",
            new Dictionary<string, string> { ["id"] = matchId }));

    /// <summary>
    /// Returns the raw reply so the caller can tell an immediate join from a pending request.
    /// </summary>
    public static async Task<string> RequestObserve(PlayerAuthenticationInfo authInfo,
        string matchId) =>
        await HttpUtils.SetString(authInfo, "tournaments/requestobserve", "",
            new Dictionary<string, string> { ["id"] = matchId });

    /// <summary>
    /// The body names the observer and the decision; success by StartsOk.
    /// </summary>
    public static async Task<bool> ApproveObserver(PlayerAuthenticationInfo authInfo,
        string matchId, string observerUuid, bool approve) =>
        StartsOk(await HttpUtils.SetString(authInfo, "tournaments/approveobserver",
            JsonConvert.SerializeObject(new { uuid = observerUuid, approve }),
            new Dictionary<string, string> { ["id"] = matchId }));

    /// <summary>
    /// Raw-text result with the observer uuid in the body.
    /// </summary>
    public static async Task<string> RevokeObserver(PlayerAuthenticationInfo authInfo,
        string matchId, string observerUuid) =>
        await HttpUtils.SetString(authInfo, "tournaments/revokeobserver",
            JsonConvert.SerializeObject(new { uuid = observerUuid }),
            new Dictionary<string, string> { ["id"] = matchId });

    /// <summary>
    /// Posts to the seriespause path with the match id and returns the raw text.
    /// </summary>
    public static async Task<string> PauseSeries(PlayerAuthenticationInfo authInfo, string matchId) =>
        await HttpUtils.SetString(authInfo, "tournaments/seriespause", "",
            new Dictionary<string, string> { ["id"] = matchId });

    /// <summary>
    /// The id parameter here is a team id, not a match or tournament id. A null uuid is sent as
    /// empty.
    /// </summary>
    public static async Task<string> SetTeamHost(PlayerAuthenticationInfo authInfo,
        string teamId, string uuid) =>
        await HttpUtils.SetString(authInfo, "tournaments/teamhost",
            JsonConvert.SerializeObject(new { uuid = uuid ?? "" }),
            new Dictionary<string, string> { ["id"] = teamId });

    /// <summary>Pin a host to one side of a match.</summary>
    public static async Task<string> SetSideHost(PlayerAuthenticationInfo authInfo,
        string matchId, string side, string uuid) =>
        await HttpUtils.SetString(authInfo, "tournaments/sidehost",
            JsonConvert.SerializeObject(new { side = side ?? "", uuid = uuid ?? "" }),
            new Dictionary<string, string> { ["id"] = matchId });

    /// <summary>
    /// Takes no match id and fixes the id parameter to "_". Success by StartsOk.
    /// </summary>
    public static async Task<bool> LeaveSpectate(PlayerAuthenticationInfo authInfo) =>
        StartsOk(await HttpUtils.SetString(authInfo, "tournaments/leavespectate", "",
            new Dictionary<string, string> { ["id"] = "_" }));

    /// <summary>Replace a team member with another account. Add a reserve first if nobody suitable
    /// is free — <see cref="AddReserve"/>.</summary>
    public static async Task<string> Replace(PlayerAuthenticationInfo authInfo, string tournamentId, string teamId,
        string outUuid, string inUuid, string reason = "") =>
        await HttpUtils.SetString(authInfo, "tournaments/replace",
            JsonConvert.SerializeObject(new { tournamentId, teamId, outUuid, inUuid, reason = reason ?? "" }));

    /// <summary>Add a reserve to the event, optionally to the team named by <paramref name="teamId"/>.</summary>
    public static async Task<string> AddReserve(PlayerAuthenticationInfo authInfo, string tournamentId,
        string uuid = "", string teamId = "") =>
        await HttpUtils.SetString(authInfo, "tournaments/addreserve",
            JsonConvert.SerializeObject(new { tournamentId, uuid = uuid ?? "", teamId = teamId ?? "" }));

    /// <summary>
    /// A null uuid is sent as an empty string, the same as the default.
    /// </summary>
    public static async Task<string> RemoveReserve(PlayerAuthenticationInfo authInfo, string tournamentId,
        string uuid = "") =>
        await HttpUtils.SetString(authInfo, "tournaments/removereserve",
            JsonConvert.SerializeObject(new { tournamentId, uuid = uuid ?? "" }));

    /// <summary>
    /// Both ids go in the body; the raw reply is returned.
    /// </summary>
    public static async Task<string> ToSubstitute(PlayerAuthenticationInfo authInfo, string tournamentId, string uuid) =>
        await HttpUtils.SetString(authInfo, "tournaments/tosubstitute",
            JsonConvert.SerializeObject(new { tournamentId, uuid }));

    /// <summary>
    /// Counterpart of ToSubstitute on the tomain path.
    /// </summary>
    public static async Task<string> ToMain(PlayerAuthenticationInfo authInfo, string tournamentId, string uuid) =>
        await HttpUtils.SetString(authInfo, "tournaments/tomain",
            JsonConvert.SerializeObject(new { tournamentId, uuid }));

    /// <summary>Substitute a team member with a reserve.</summary>
    public static async Task<string> SubFromReserve(PlayerAuthenticationInfo authInfo, string tournamentId,
            string teamId, string outUuid, string reserveUuid, string reason = "") =>
        await HttpUtils.SetString(authInfo, "tournaments/subfromreserve",
            JsonConvert.SerializeObject(new { tournamentId, teamId, outUuid, reserveUuid, reason = reason ?? "" }));

    /// <summary>Summon a player to a match. Returns the server's reply code.</summary>
    public static async Task<string> Summon(PlayerAuthenticationInfo authInfo, string tournamentId,
        string matchId, string targetUuid) =>
        await HttpUtils.SetString(authInfo, "tournaments/summon",
            JsonConvert.SerializeObject(new { tournamentId, matchId, targetUuid }));

    /// <summary>Post a message (match chat when matchId is set, else event chat). Returns the
    /// message, or null on an error.</summary>
    public static async Task<TournamentMessage> SendMessage(PlayerAuthenticationInfo authInfo,
        string tournamentId, string matchId, string body, string kind)
    {
        // A null matchId is sent as "", which the summary above ties to event chat. A null kind
        // becomes "chat", and body is sent as given.
        var text = await HttpUtils.SetString(authInfo, "tournaments/message",
            JsonConvert.SerializeObject(new { tournamentId, matchId = matchId ?? "", body, kind = kind ?? "chat" }));
        // A JSON reply is the stored message; anything else gives null.
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<TournamentMessage>(text) : null;
    }

    /// <summary>Attach or clear (empty) the match's stream link.</summary>
    public static async Task<TournamentMatch> SetStream(PlayerAuthenticationInfo authInfo, string matchId, string streamUrl)
    {
        // A null URL is sent as an empty string, the value that clears the link.
        var text = await HttpUtils.SetString(authInfo, "tournaments/stream",
            JsonConvert.SerializeObject(new { matchId, streamUrl = streamUrl ?? "" }));
        // The updated match, or null on a non-JSON reply.
        return text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<TournamentMatch>(text) : null;
    }

    /// <summary>
    /// Shared by Submit, Approve, Deny, RequestInfo, Reopen and Cancel. It neither trims nor
    /// catches, so only a reply that begins with "{" is parsed, and malformed JSON throws.
    /// </summary>
    private static Tournament ParseTournament(string text) =>
        text != null && text.StartsWith("{") ? JsonConvert.DeserializeObject<Tournament>(text) : null;

    // ---------------- PRE-DRAW ----------------

    public static async Task<PreDrawView> GetPreDraw(PlayerAuthenticationInfo authInfo, string tournamentId) =>
        await HttpUtils.GetJson<PreDrawView>(authInfo, "tournaments/predraw",
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// randomArmies is optional, and a null value is written as JSON null.
    /// </summary>
    public static async Task<string> SetPreDrawRules(PlayerAuthenticationInfo authInfo, string tournamentId,
        string stage, bool matchups, bool maps, bool? randomArmies = null) =>
        await HttpUtils.SetString(authInfo, "tournaments/predrawrules",
            JsonConvert.SerializeObject(new { stage, matchups, maps, randomArmies }),
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// One proposed draw, as returned by RollPreDraw and sent back by AssignPreDraw. Its JSON keys
    /// are PascalCase, unlike the rest of this class.
    /// </summary>
    public class PreDrawProposal
    {
        /// <summary>
        /// MatchId starts empty rather than null.
        /// </summary>
        [JsonProperty("MatchId")] public string MatchId { get; set; } = "";
        [JsonProperty("ArmiesA")] public List<int> ArmiesA { get; set; } = new();
        [JsonProperty("ArmiesB")] public List<int> ArmiesB { get; set; } = new();
        [JsonProperty("Games")] public List<PreDrawGameMatchup> Games { get; set; } = new();
        [JsonProperty("Maps")] public List<string> Maps { get; set; } = new();
        /// <summary>
        /// A per-proposal error string, empty when absent.
        /// </summary>
        [JsonProperty("Error")] public string Error { get; set; } = "";
    }

    /// <summary>
    /// The armies of one game of a proposal.
    /// </summary>
    public class PreDrawGameMatchup
    {
        [JsonProperty("ArmiesA")] public List<int> ArmiesA { get; set; } = new();
        [JsonProperty("ArmiesB")] public List<int> ArmiesB { get; set; } = new();
    }

    /// <summary>
    /// Returns the proposals with an empty error, or null with an error code.
    /// </summary>
    public static async Task<(List<PreDrawProposal> proposals, string error)> RollPreDraw(PlayerAuthenticationInfo authInfo,
        string tournamentId, IEnumerable<string> matchIds)
    {
        // Match ids are serialized as a JSON array; a null sequence is written as null.
        var body = await HttpUtils.SetString(authInfo, "tournaments/predrawroll",
            JsonConvert.SerializeObject(new { matchIds }),
            new Dictionary<string, string> { ["id"] = tournamentId });
        // A null or empty reply gives "network". Any other reply not starting with "[" is returned
        // untrimmed as the error.
        if (string.IsNullOrEmpty(body) || !body.TrimStart().StartsWith("["))
            return (null, string.IsNullOrEmpty(body) ? "network" : body);
        // A JSON null literal becomes an empty list. A parse failure gives "bad_response".
        try { return (JsonConvert.DeserializeObject<List<PreDrawProposal>>(body) ?? new(), ""); }
        catch { return (null, "bad_response"); }
    }

    /// <summary>
    /// The proposals are sent back under the key "draws" with their PascalCase keys intact.
    /// </summary>
    public static async Task<string> AssignPreDraw(PlayerAuthenticationInfo authInfo, string tournamentId,
        IEnumerable<PreDrawProposal> draws) =>
        await HttpUtils.SetString(authInfo, "tournaments/predrawassign", JsonConvert.SerializeObject(new { draws }),
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// Same matchIds body as RollPreDraw, on the clear path; returns the raw reply.
    /// </summary>
    public static async Task<string> ClearPreDraw(PlayerAuthenticationInfo authInfo, string tournamentId,
        IEnumerable<string> matchIds) =>
        await HttpUtils.SetString(authInfo, "tournaments/predrawclear", JsonConvert.SerializeObject(new { matchIds }),
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// Edits one game of one match. The army lists are sent as given, nulls included.
    /// </summary>
    public static async Task<string> EditPreDrawGame(PlayerAuthenticationInfo authInfo, string tournamentId,
        string matchId, int game, string map, List<int> armiesA, List<int> armiesB) =>
        await HttpUtils.SetString(authInfo, "tournaments/predrawedit",
            JsonConvert.SerializeObject(new { matchId, game, map, armiesA, armiesB }),
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// The match id goes in the body and the tournament id is a parameter.
    /// </summary>
    public static async Task<string> StepPreDraw(PlayerAuthenticationInfo authInfo, string tournamentId,
        string matchId) =>
        await HttpUtils.SetString(authInfo, "tournaments/predrawstep", JsonConvert.SerializeObject(new { matchId }),
            new Dictionary<string, string> { ["id"] = tournamentId });

    /// <summary>
    /// Unlike the other pre-draw writes, the id parameter here is the match id, and the body holds
    /// only the chosen army.
    /// </summary>
    public static async Task<string> PickPreDrawArmy(PlayerAuthenticationInfo authInfo, string matchId,
        int army) =>
        await HttpUtils.SetString(authInfo, "tournaments/predrawpick", JsonConvert.SerializeObject(new { army }),
            new Dictionary<string, string> { ["id"] = matchId });

    /// <summary>The whole event's pre-draw, organizer view.</summary>
    public class PreDrawView
    {
        /// <summary>
        /// Whether the caller may manage the pre-draw.
        /// </summary>
        [JsonProperty("canManage")]    public bool CanManage { get; set; }
        /// <summary>
        /// Defaults to 1 when absent.
        /// </summary>
        [JsonProperty("teamSize")]     public int TeamSize { get; set; } = 1;
        [JsonProperty("bracket")]      public bool Bracket { get; set; }
        /// <summary>
        /// Armies lists full options, while ArmyPool lists only integer ids.
        /// </summary>
        [JsonProperty("armies")]       public List<FactionPickOption> Armies { get; set; } = new();
        [JsonProperty("armyPool")]     public List<int> ArmyPool { get; set; } = new();
        /// <summary>
        /// Maps of the event with an InPool flag each.
        /// </summary>
        [JsonProperty("maps")]         public List<PreDrawMap> Maps { get; set; } = new();
        [JsonProperty("mapRepeat")]    public bool MapRepeat { get; set; }
        [JsonProperty("deciderMap")]   public string DeciderMap { get; set; } = "";
        [JsonProperty("matchupMode")]  public string MatchupMode { get; set; } = "";
        /// <summary>
        /// 0 when absent; MatchupMode starts as an empty string.
        /// </summary>
        [JsonProperty("matchupCount")] public int MatchupCount { get; set; }
        /// <summary>
        /// Stages of the event, each with its own matches.
        /// </summary>
        [JsonProperty("stages")]       public List<PreDrawStage> Stages { get; set; } = new();
    }

    /// <summary>
    /// InPool marks whether the map is in the event's pool.
    /// </summary>
    public class PreDrawMap
    {
        [JsonProperty("id")]      public string Id { get; set; } = "";
        [JsonProperty("name")]    public string Name { get; set; } = "";
        [JsonProperty("preview")] public string Preview { get; set; } = "";
        [JsonProperty("inPool")]  public bool InPool { get; set; }
    }

    /// <summary>
    /// A stage's pre-draw settings, its locked and pending flags, and its matches.
    /// </summary>
    public class PreDrawStage
    {
        [JsonProperty("key")]          public string Key { get; set; } = "";
        [JsonProperty("label")]        public string Label { get; set; } = "";
        [JsonProperty("matchups")]     public bool Matchups { get; set; }
        [JsonProperty("maps")]         public bool Maps { get; set; }
        [JsonProperty("randomArmies")] public bool RandomArmies { get; set; }
        [JsonProperty("locked")]       public bool Locked { get; set; }
        [JsonProperty("pending")]      public bool Pending { get; set; }
        [JsonProperty("matches")]      public List<PreDrawMatch> Matches { get; set; } = new();
    }

    /// <summary>
    /// BoX defaults to 1. SideA, SideB and Draw have no initializers and stay null when absent.
    /// </summary>
    public class PreDrawMatch
    {
        [JsonProperty("id")]         public string Id { get; set; } = "";
        [JsonProperty("label")]      public string Label { get; set; } = "";
        [JsonProperty("status")]     public string Status { get; set; } = "";
        [JsonProperty("boX")]        public int BoX { get; set; } = 1;
        [JsonProperty("played")]     public bool Played { get; set; }
        [JsonProperty("sidesKnown")] public bool SidesKnown { get; set; }
        /// <summary>
        /// Null when the JSON omits the side.
        /// </summary>
        [JsonProperty("sideA")]      public PreDrawSide SideA { get; set; }
        [JsonProperty("sideB")]      public PreDrawSide SideB { get; set; }
        [JsonProperty("mine")]       public bool Mine { get; set; }
        /// <summary>
        /// Null until the server sends a draw for the match.
        /// </summary>
        [JsonProperty("draw")]       public PreDrawResult Draw { get; set; }
        [JsonProperty("missing")]    public bool Missing { get; set; }
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        [JsonProperty("hosts")]      public List<PreDrawHost> Hosts { get; set; } = new();
    }

    /// <summary>
    /// Three strings for the side, the player and the rule that picked the host.
    /// </summary>
    public class PreDrawHost
    {
        [JsonProperty("side")]   public string Side { get; set; } = "";
        [JsonProperty("player")] public string Player { get; set; } = "";
        [JsonProperty("rule")]   public string Rule { get; set; } = "";
    }

    /// <summary>
    /// A team side with its members as NameRef pairs.
    /// </summary>
    public class PreDrawSide
    {
        [JsonProperty("teamId")]  public string TeamId { get; set; } = "";
        [JsonProperty("name")]    public string Name { get; set; } = "";
        [JsonProperty("members")] public List<NameRef> Members { get; set; } = new();
    }

    /// <summary>
    /// The stored draw of one match. PlayersA and PlayersB have no initializers and stay null when
    /// absent, unlike the other lists here.
    /// </summary>
    public class PreDrawResult
    {
        [JsonProperty("games")]     public List<PreDrawResultGame> Games { get; set; } = new();
        [JsonProperty("playersA")]  public List<PreDrawPlayer> PlayersA { get; set; }
        [JsonProperty("playersB")]  public List<PreDrawPlayer> PlayersB { get; set; }
        [JsonProperty("armiesA")]   public List<int> ArmiesA { get; set; } = new();
        [JsonProperty("armiesB")]   public List<int> ArmiesB { get; set; } = new();
        [JsonProperty("maps")]      public List<string> Maps { get; set; } = new();
        [JsonProperty("perGame")]   public bool PerGame { get; set; }
        /// <summary>
        /// A long timestamp; 0 when absent.
        /// </summary>
        [JsonProperty("drawnAt")]   public long DrawnAt { get; set; }
        [JsonProperty("reveal")]    public int Reveal { get; set; }
        [JsonProperty("revealGame")] public int RevealGame { get; set; }
        /// <summary>
        /// Defaults to 1, while Reveal and RevealGame default to 0.
        /// </summary>
        [JsonProperty("game")]      public int Game { get; set; } = 1;
        [JsonProperty("revealPart")] public string RevealPart { get; set; } = "";
        [JsonProperty("live")]      public bool Live { get; set; }
    }

    /// <summary>
    /// The armies of one game of a stored draw.
    /// </summary>
    public class PreDrawResultGame
    {
        [JsonProperty("armiesA")] public List<int> ArmiesA { get; set; } = new();
        [JsonProperty("armiesB")] public List<int> ArmiesB { get; set; } = new();
    }

    /// <summary>
    /// Army defaults to -1 when absent.
    /// </summary>
    public class PreDrawPlayer
    {
        [JsonProperty("uuid")] public string Uuid { get; set; } = "";
        [JsonProperty("name")] public string Name { get; set; } = "";
        [JsonProperty("army")] public int Army { get; set; } = -1;
    }

    /// <summary>What the play lobby reads of the pre-draw.</summary>
    public class PreDrawPoll
    {
        /// <summary>
        /// Flags saying which parts of the pre-draw apply to the match.
        /// </summary>
        [JsonProperty("randomArmies")] public bool RandomArmies { get; set; }
        [JsonProperty("matchups")]    public bool Matchups { get; set; }
        [JsonProperty("maps")]        public bool Maps { get; set; }
        [JsonProperty("missing")]     public bool Missing { get; set; }
        [JsonProperty("armies")]      public List<FactionPickOption> Armies { get; set; } = new();
        /// <summary>
        /// SideA and SideB stay null when absent; the other lists start empty.
        /// </summary>
        [JsonProperty("sideA")]       public List<PreDrawPlayer> SideA { get; set; }
        [JsonProperty("sideB")]       public List<PreDrawPlayer> SideB { get; set; }
        [JsonProperty("perGame")]     public bool PerGame { get; set; }
        [JsonProperty("games")]       public List<PreDrawPollGame> Games { get; set; } = new();
        /// <summary>
        /// Defaults to 1 when absent.
        /// </summary>
        [JsonProperty("game")]        public int Game { get; set; } = 1;
        [JsonProperty("lineupA")]     public List<int> LineupA { get; set; } = new();
        [JsonProperty("lineupB")]     public List<int> LineupB { get; set; } = new();
        /// <summary>
        /// Read together with YourSide, which is empty when absent.
        /// </summary>
        [JsonProperty("canChoose")]   public bool CanChoose { get; set; }
        [JsonProperty("yourSide")]    public string YourSide { get; set; } = "";
        [JsonProperty("mapList")]     public List<PreDrawPollMap> MapList { get; set; } = new();
    }

    /// <summary>
    /// One game of the poll, with its sides and played and current flags.
    /// </summary>
    public class PreDrawPollGame
    {
        [JsonProperty("game")]    public int Game { get; set; }
        [JsonProperty("sideA")]   public List<PreDrawPlayer> SideA { get; set; }
        [JsonProperty("sideB")]   public List<PreDrawPlayer> SideB { get; set; }
        [JsonProperty("played")]  public bool Played { get; set; }
        [JsonProperty("current")] public bool Current { get; set; }
    }

    /// <summary>One map candidate for a game.</summary>
    public class PreDrawPollMap
    {
        /// <summary>
        /// Game is an int, 0 when absent; the three flags are false when absent.
        /// </summary>
        [JsonProperty("id")]           public string Id { get; set; } = "";
        [JsonProperty("name")]         public string Name { get; set; } = "";
        [JsonProperty("preview")]      public string Preview { get; set; } = "";
        [JsonProperty("game")]         public int Game { get; set; }
        [JsonProperty("decider")]      public bool Decider { get; set; }
        [JsonProperty("fixedDecider")] public bool FixedDecider { get; set; }
        [JsonProperty("played")]       public bool Played { get; set; }
    }
}
