/*
 * Drives the program's API client classes against a local HTTP server that records each request
 * and answers with whatever text SetReply last set for that method and path. Each test sets a
 * reply, calls one API method, then checks two things: what the method made of the reply, and what
 * `Last(path)` shows was sent in headers, query and body. The per-instance `_server` is the only
 * state within a test. `HttpUtils.ServerUrl` is static and shared, so the two tests that point it
 * at a closed URL restore it in a `finally`.
 */
using System.Text;
using Newtonsoft.Json;
using QuabeVio.Shared.Data.Applications;
using QuabeVio.Shared.Data.Reports;
using QuabeVio.StandIn;

namespace QuabeVio.Tests;

/// <summary>The program's API client against the backend stand-in: what goes on the wire and what each call makes of the reply.</summary>
public class SharedApiTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so each test gets a fresh server
    /// and its own recorded requests.
    /// </summary>
    private readonly StandInServer _server = StandIns.Backend();
    /// <summary>
    /// Credentials passed to every signed-in call; AssertAuth defaults to this pair.
    /// </summary>
    private static readonly PlayerAuthenticationInfo Me = new("u1", "pw");

    /// <summary>
    /// Compares both auth headers as one tuple, so a failure shows the uuid and password together;
    /// signed-out calls are expected to send "unauthenticated" with an empty password.
    /// </summary>
    private void AssertAuth(StandInServer.Request r, string uuid = "u1", string password = "pw") =>
        Assert.Equal((uuid, password), (r.Headers["AuthAccountUuid"], r.Headers["AuthAccountPassword"]));

    [Fact]
    public async Task SignInAndSession()
    {
        var account = new PlayerAccount { Uuid = "u1", DisplayName = "Ann", Password = "session" };
        // The login reply is a JSON array of three strings whose third element is itself the
        // account's JSON; an empty first element means no error.
        _server.SetReply("POST", "/api/auth/login", JsonConvert.SerializeObject(new[] { "", "", JsonConvert.SerializeObject(account) }));
        var (error, signedIn) = await AuthApi.Authenticate("ann@example.org", "secret");
        Assert.Equal(("", "Ann"), (error, signedIn!.Value.DisplayName));
        Assert.Equal(new PlayerAuthenticationInfo("u1", "session"), signedIn.Value.AuthInfo());
        var login = _server.Last("/api/auth/login");
        // Login goes out before any session exists, so it carries the signed-out header pair, with
        // the email and password in the JSON body.
        AssertAuth(login, "unauthenticated", "");
        Assert.Equal(("ann@example.org", "secret"), ((string)JsonConvert.DeserializeObject<dynamic>(login.Body)!.email, (string)JsonConvert.DeserializeObject<dynamic>(login.Body)!.password));

        // A one-element array is read as an error code and returned as the first tuple item.
        _server.SetReply("POST", "/api/auth/login", "[\"banned\"]");
        Assert.Equal("banned", (await AuthApi.Authenticate("a", "b")).Item1);
        // A reply that is not JSON becomes the generic "error", and the raw text is written to a
        // dump file under the app data folder.
        _server.SetReply("POST", "/api/auth/login", "<html>oops</html>");
        Assert.Equal("error", (await AuthApi.Authenticate("a", "b")).Item1);
        Assert.Contains("<html>oops</html>", File.ReadAllText(Path.Combine(TestSetup.AppData, "BFME Competetive Arena", "auth_response_dump.txt")));
        // "not_authorized" gives no appeal status at all rather than an empty one.
        _server.SetReply("POST", "/api/auth/appeal_status", "not_authorized");
        Assert.Null(await AuthApi.GetAppealStatus("a", "b"));

        // Account-security replies have the form "ok:text" or "error:text"; the prefix becomes the
        // flag and the rest the message, and an empty reply counts as not ok.
        _server.SetReply("POST", "/api/account-security/reset_password_email", "ok:Sent");
        Assert.Equal((true, "Sent"), await AccountSecurityApi.SendPasswordResetEmail(Me));
        AssertAuth(_server.Last("/api/account-security/reset_password_email"));
        _server.SetReply("POST", "/api/account-security/logout_everywhere", "error:Too soon");
        Assert.Equal((false, "Too soon"), await AccountSecurityApi.LogOutEverywhere(Me));
        _server.SetReply("POST", "/api/account-security/logout_everywhere", "");
        Assert.False((await AccountSecurityApi.LogOutEverywhere(Me)).ok);
    }

    [Fact]
    public async Task PrivacyAndIdentity()
    {
        _server.SetReply("POST", "/api/privacy/request_deletion", "ok:Scheduled");
        Assert.Equal((true, "Scheduled"), await PrivacyApi.RequestDeletion(Me));
        // A deletion request carries only the auth headers, with an empty body.
        Assert.Equal("", _server.Last("/api/privacy/request_deletion").Body);
        _server.SetReply("GET", "/api/privacy/status", "{\"deletionRequestedAtMs\":5,\"graceDays\":7}");
        var status = await PrivacyApi.GetStatus(Me);
        // With deletionRequestedAtMs set (here 5), the status reports a pending deletion;
        // graceDays is read straight from the reply.
        Assert.Equal((true, 7), (status!.DeletionPending, status.graceDays));
        // No reply is set for the export path, and the call yields null.
        Assert.Null(await PrivacyApi.GetExportJson(Me));

        _server.SetReply("POST", "/api/email-change/request", "sent");
        Assert.Equal("sent", await EmailChangeApi.Request(Me, "new@example.org", true));
        Assert.Contains("new@example.org", _server.Last("/api/email-change/request").Body);
    }

    [Fact]
    public async Task AccountsAndProfiles()
    {
        _server.SetReply("GET", "/api/accounts/byUuid", "{\"Uuid\":\"u2\",\"DisplayName\":\"Bob\"}");
        Assert.Equal("Bob", (await AccountsApi.GetAccountByUuid(Me, "u2"))!.Value.DisplayName);
        var sent = _server.Last("/api/accounts/byUuid");
        // The lookup puts the uuid in the `id` query and asks for a compressed response.
        Assert.Equal(("u2", "true"), (sent.Query["id"], sent.Headers["CompressResponse"]));
        // An account whose Uuid is empty is treated as not found and returns null.
        _server.SetReply("GET", "/api/accounts/byUuid", "{\"Uuid\":\"\"}");
        Assert.Null(await AccountsApi.GetAccountByUuid(Me, "nobody"));

        var account = new PlayerAccount { Uuid = "u1", DisplayName = "Renamed" };
        // With no reply set for POST /api/accounts, the detailed update returns no account and the
        // reply text "ok" as its second item.
        var (saved, refusal) = await AccountsApi.UpdateAccountDetailed(Me, account);
        Assert.Equal((null, "ok"), (saved, refusal));
        Assert.Equal("Renamed", JsonConvert.DeserializeObject<PlayerAccount>(_server.Last("/api/accounts").Body).DisplayName);
        _server.SetReply("POST", "/api/accounts", JsonConvert.SerializeObject(account));
        // When the reply is an account's JSON, UpdateAccount parses and returns it.
        Assert.Equal("Renamed", (await AccountsApi.UpdateAccount(Me, account))!.Value.DisplayName);
        // A connection that fails gives no account and no reason, rather than ending the caller.
        HttpUtils.ServerUrl = StandIns.ClosedUrl();
        try { Assert.Equal((null, ""), await AccountsApi.UpdateAccountDetailed(Me, account)); }
        finally { HttpUtils.ServerUrl = _server.Url; }

        _server.SetReply("POST", "/api/achievements/grant", "ok");
        Assert.True(await AchievementsApi.Grant(Me, "u2", "first_win"));
        // The grant body names the user and achievement in camelCase JSON.
        Assert.Equal("{\"userUuid\":\"u2\",\"achievementId\":\"first_win\"}", _server.Last("/api/achievements/grant").Body);
        // A reply that only starts with "ok" is still a failure, so the check is on the whole
        // text, not on its prefix.
        _server.SetReply("POST", "/api/achievements/revoke", "ok: but not quite");
        Assert.False(await AchievementsApi.Revoke(Me, "u2", "first_win"));
    }

    [Fact]
    public async Task ModerationAndServerOperations()
    {
        _server.SetReply("GET", "/api/management/playersOnline", "12");
        Assert.Equal(12, await ManagementApi.GetPlayersOnline(Me));
        _server.SetReply("GET", "/api/management/playersOnline", "");
        // An empty reply, which cannot be read as a number, gives -1.
        Assert.Equal(-1, await ManagementApi.GetPlayersOnline(Me));
        await ManagementApi.SetNewSessionsEnabled(Me, true);
        // The bool is sent as the raw body in .NET's own casing, "True".
        Assert.Equal("True", _server.Last("/api/management/newSessionsEnabled").Body);
        await ManagementApi.KickAllPlayers(Me, "Restarting");
        Assert.Equal("Restarting", _server.Last("/api/management/kickAllPlayers").Body);

        await ChangelogApi.Delete(Me, "c1");
        var delete = _server.Last("/api/changelog");
        // Deleting a changelog entry uses the DELETE verb with the id in the query, not in a body.
        Assert.Equal(("DELETE", "c1"), (delete.Method, delete.Query["id"]));
        await IssuesApi.ClearIssues(Me);
        // Clearing issues sends DELETE with no query values at all.
        Assert.Equal(("DELETE", 0), (_server.Last("/api/issues").Method, _server.Last("/api/issues").Query.Count));
        // Saving an empty entry with no reply set returns null.
        Assert.Null(await ChangelogApi.Save(Me, new()));
    }

    [Fact]
    public async Task SiteAndArenaConfiguration()
    {
        _server.SetReply("GET", "/api/applications/versionHash", "0123abcd");
        Assert.Equal("0123abcd", await ApplicationsApi.GetAppVersionHash("workshop-studio", "main"));
        var hash = _server.Last("/api/applications/versionHash");
        // The version-hash lookup needs no account, so it goes out signed out, with the app name
        // and branch in the query.
        AssertAuth(hash, "unauthenticated", "");
        Assert.Equal(("workshop-studio", "main"), (hash.Query["name"], hash.Query["version"]));

        _server.SetReply("POST", "/api/applications", "");
        await ApplicationsApi.UpdateApplications(Me, [new ApplicationInfo { Id = "a", Name = "App" }]);
        // Applications are posted as a JSON object keyed by each application's Id.
        Assert.Equal("App", JsonConvert.DeserializeObject<Dictionary<string, ApplicationInfo>>(_server.Last("/api/applications").Body)!["a"].Name);
        _server.SetReply("POST", "/api/applications", "duplicate");
        // Any non-empty reply is thrown as an Exception carrying that text; the empty reply above
        // counts as success.
        Assert.Equal("duplicate", (await Assert.ThrowsAsync<Exception>(() => ApplicationsApi.UpdateApplications(Me, []))).Message);

        await SystemConfigApi.Set(Me, "motd", "hi");
        // A config write posts a key/value JSON object.
        Assert.Equal("{\"key\":\"motd\",\"value\":\"hi\"}", _server.Last("/api/system-config").Body);
        _server.SetReply("GET", "/api/xp-events/active", "{\"ServerNowMs\":9}");
        var events = await XpEventsApi.GetActive(Me);
        // A reply without an Events field still yields an empty list, so Count is 0 rather than a
        // null dereference.
        Assert.Equal((9L, 0), (events.ServerNowMs, events.Events.Count));
    }

    [Fact]
    public async Task GamesLaddersAndStats()
    {
        var config = new LadderSeasonConfig { Mode = "date", NextWipeMs = 42 };
        await LaddersApi.SetSeasonConfig(Me, "arena 1", "", config);
        var posted = _server.Last("/api/ladders/seasonConfig");
        // The POST keeps an empty gamode name as an empty query value, unlike the GET below.
        Assert.Equal(("arena 1", ""), (posted.Query["arenaId"], posted.Query["gamemodeName"]));
        // GET sends an empty value as "~"; the same setting comes back.
        Assert.Equal(42, (await LaddersApi.GetSeasonConfig(Me, "arena 1", ""))!.Value.NextWipeMs);
        Assert.Equal("~", _server.Requests.Last().Query["gamemodeName"]);

        _server.SetReply("POST", "/api/replays/invalidate_by_player", "3");
        // The reply text is the count of replays invalidated, parsed as an int; the player goes in
        // the query.
        Assert.Equal(3, await ReplaysApi.InvalidateReplaysByPlayer(Me, "u2"));
        Assert.Equal("u2", _server.Last("/api/replays/invalidate_by_player").Query["playerUuid"]);

        _server.SetReply("GET", "/api/stats/general", "{}");
        // A null auth argument makes the call signed out.
        await StatsApi.GetGeneral(null, new StatsClientFilters { ArenaId = "a", PatchIds = ["p1", "p2"] });
        var stats = _server.Last("/api/stats/general");
        AssertAuth(stats, "unauthenticated", "");
        // Patch ids are joined with commas, and an unset fromMs goes out as "~".
        Assert.Equal(("a", "p1,p2", "~"), (stats.Query["arenaId"], stats.Query["patchIds"], stats.Query["fromMs"]));

        // A map's versus records are the Players of its board; the leaderboard holds only best times.
        _server.SetReply("GET", "/api/custommaps/board", "{\"MapId\":\"m1\",\"Players\":[{\"DisplayName\":\"Ann\",\"Wins\":3}]}");
        // Single also proves the board produced exactly one versus record.
        var versus = (await CustomMapsApi.GetVersusRecord(Me, "m1")).Single();
        Assert.Equal(("Ann", 3, "m1"), (versus.DisplayName, versus.Wins, _server.Last("/api/custommaps/board").Query["id"]));
    }

    [Fact]
    public async Task ClansAndClanWars()
    {
        // With no reply set, Leave reports Ok and posts an empty JSON object.
        Assert.True((await ClansApi.Leave(Me)).Ok);
        Assert.Equal("{}", _server.Last("/api/clans/leave").Body);

        // "requested" counts as a successful join; the clan id goes in the query and the message
        // in a JSON body.
        _server.SetReply("POST", "/api/clans/join", "requested");
        Assert.True((await ClansApi.Join(Me, "c1", "let me in")).Ok);
        var join = _server.Last("/api/clans/join");
        Assert.Equal(("c1", "{\"Message\":\"let me in\"}"), (join.Query["id"], join.Body));

        _server.SetReply("POST", "/api/clans/join", "unauthorized");
        // "unauthorized" is mapped to a localization key, and an empty reply to the network-error
        // key on the next call.
        Assert.Equal("clans.errNoPermission", (await ClansApi.Join(Me, "c1", "")).Error);
        _server.SetReply("POST", "/api/clans/join", "");
        Assert.Equal("clans.errNetwork", (await ClansApi.Join(Me, "c1", "")).Error);
        _server.SetReply("POST", "/api/clans/join", "clans.errFull|30");
        // A reply that is already a key, here with a "|30" suffix, is passed through unchanged as
        // the error.
        Assert.Equal("clans.errFull|30", (await ClansApi.Join(Me, "c1", "")).Error);
    }

    [Fact]
    public async Task Tournaments()
    {
        _server.SetReply("GET", "/api/tournaments", "{\"Id\":\"t1\",\"Name\":\"Cup\"}");
        Assert.Equal("Cup", (await TournamentsApi.GetById(Me, "t1"))!.Name);
        Assert.Equal("t1", _server.Last("/api/tournaments").Query["id"]);
        _server.SetReply("GET", "/api/tournaments", "{}");
        // A JSON object with no Id is read as no tournament.
        Assert.Null(await TournamentsApi.GetById(Me, "t1"));

        // Non-JSON replies are trimmed and returned as the error, so " name_taken " becomes
        // "name_taken".
        _server.SetReply("POST", "/api/tournaments", " name_taken ");
        Assert.Equal((null, "name_taken"), await TournamentsApi.SaveWithError(Me, new Tournament { Name = "Cup" }));
        _server.SetReply("POST", "/api/tournaments", "{\"Id\":\"t2\"}");
        // A JSON reply becomes the saved tournament, with no error.
        Assert.Equal("t2", (await TournamentsApi.SaveWithError(Me, new Tournament())).tournament.Id);

        // Trimming also lets " ok\n" read as success.
        _server.SetReply("POST", "/api/tournaments/reviewpost", " ok\n");
        Assert.True(await TournamentsApi.PostReview(Me, "t1", "looks good"));
        Assert.Equal("{\"id\":\"t1\",\"message\":\"looks good\"}", _server.Last("/api/tournaments/reviewpost").Body);
    }

    [Fact]
    public async Task ContentAndSocialWithBothCommentThreads()
    {
        _server.SetReply("GET", "/api/news", "[{\"Id\":\"n1\"}]");
        Assert.Single(await NewsApi.GetAll(Me));
        // Listing news asks for a compressed response.
        Assert.Equal("true", _server.Last("/api/news").Headers["CompressResponse"]);
        _server.SetReply("POST", "/api/news/like", "{\"liked\":true,\"count\":4}");
        Assert.Equal(4, (await NewsApi.ToggleLike(Me, "n1"))!.Count);
        // A like posts the bare news id as the body; the reply's count is parsed.
        Assert.Equal("n1", _server.Last("/api/news/like").Body);
        await NotificationsApi.MarkAllRead(Me);
        Assert.Equal("{\"action\":\"markAllRead\"}", _server.Last("/api/notifications").Body);

        // Both thread sources are used through the same interface, so the same calls work on news
        // comments and on prize chat.
        ICommentThreadSource news = new NewsCommentThreadSource(Me, "n1");
        // With no comments reply set, Load returns null.
        Assert.Null(await news.Load());
        _server.SetReply("GET", "/api/news/comments", "{\"comments\":[{\"Id\":\"c1\",\"Body\":\"hi\",\"UserUuid\":\"u2\"}],\"quickReactions\":[]}");
        var load = await news.Load();
        // The news reply has no CanWrite field, yet the loaded thread reports CanWrite as true.
        Assert.Equal(("c1", "hi", true), (load!.Comments[0].Id, load.Comments[0].Body, load.CanWrite));
        _server.SetReply("POST", "/api/news/comment", "too_long");
        // A non-JSON reply to a post gives no comment and the reply text as the error.
        Assert.Equal((null, "too_long"), await news.Post("x", null));
        _server.SetReply("POST", "/api/news/comment_react", "[{\"Emoji\":\"👍\",\"Count\":2}]");
        Assert.Single((await news.React("c1", "👍")).Reactions!);

        ICommentThreadSource prize = new PrizeChatThreadSource(Me, "p1");
        _server.SetReply("GET", "/api/event-prizes/chat", "{\"CanWrite\":false,\"Messages\":[{\"Id\":\"m1\"}]}");
        // Prize chat maps Messages to Comments and takes CanWrite from the reply; each Load here
        // makes its own request.
        Assert.Equal((false, "m1"), ((await prize.Load())!.CanWrite, (await prize.Load())!.Comments[0].Id));
        _server.SetReply("POST", "/api/event-prizes/chatmessage", "");
        // An empty reply reads as "network", and the body carries the prize id, the text and the
        // parent message id.
        Assert.Equal("network", (await prize.Post("hello", "m1")).Error);
        Assert.Equal("{\"id\":\"p1\",\"body\":\"hello\",\"parentId\":\"m1\"}", _server.Last("/api/event-prizes/chatmessage").Body);
    }

    [Fact]
    public async Task Money()
    {
        _server.SetReply("POST", "/api/donation-links/request", "{\"Ok\":true,\"Message\":\"linked\"}");
        var linked = await DonationLinksApi.RequestLink(Me, "me@example.org");
        Assert.Equal((true, "linked"), (linked.Ok, linked.Message));
        _server.SetReply("POST", "/api/donation-links/request", "no_such_donation");
        // A non-JSON reply gives (false, ""), and a null email goes out as an empty string.
        Assert.Equal((false, ""), ((await DonationLinksApi.RequestLink(Me, null!)).Ok, (await DonationLinksApi.RequestLink(Me, null!)).Message));
        Assert.Equal("{\"email\":\"\"}", _server.Last("/api/donation-links/request").Body);

        _server.SetReply("POST", "/api/gifts/start_kofi", "self_gift");
        // A non-JSON reply such as "self_gift" gives null rather than a gift.
        Assert.Null(await GiftsApi.StartKofi(Me, "u1", 500, false, "hi"));
        _server.SetReply("POST", "/api/gifts/start_kofi", "{\"Id\":\"g1\",\"Months\":1}");
        Assert.Equal("g1", (await GiftsApi.StartKofi(Me, "u2", 500, true, null!))!.Value.Id);
        // The anonymous flag travels as the string "true", not a JSON bool.
        Assert.Contains("\"anonymous\":\"true\"", _server.Last("/api/gifts/start_kofi").Body);

        _server.SetReply("POST", "/api/donations/grant", "ok");
        Assert.True(await DonationsAdminApi.Grant(Me, "u2", 3));
        // The month count is likewise sent as a string.
        Assert.Contains("\"months\":\"3\"", _server.Last("/api/donations/grant").Body);
    }

    [Fact]
    public async Task WorkshopAccessApprovalAndOwnership()
    {
        _server.SetReply("POST", "/api/workshop-access/request", "filed");
        // Submit returns the reply text as is; field names go out in camelCase.
        Assert.Equal("filed", await WorkshopAccessApi.Submit(Me, new WorkshopAccessRequest { ProjectName = "Edain", Game = 2 }));
        Assert.Contains("\"projectName\":\"Edain\"", _server.Last("/api/workshop-access/request").Body);
        _server.SetReply("GET", "/api/workshop-access/myStatus", "{\"status\":\"open\",\"requestId\":\"r1\"}");
        Assert.Equal(("open", "r1"), ((await WorkshopAccessApi.GetMyStatus(Me))!.Status, (await WorkshopAccessApi.GetMyStatus(Me))!.RequestId));
        _server.SetReply("GET", "/api/workshop-access/myStatus", "unauthorized");
        // "unauthorized" gives null instead of a status.
        Assert.Null(await WorkshopAccessApi.GetMyStatus(Me));

        _server.SetReply("POST", "/api/workshop/transferto", "\"done\"");
        // A JSON string reply counts as success and becomes "ok"; the flag is sent as a string and
        // a null note as "".
        Assert.Equal("ok", await WorkshopOwnershipApi.Transfer(Me, "g1", "u2", true, null));
        Assert.Equal("{\"guid\":\"g1\",\"newOwner\":\"u2\",\"keepAsCoOwner\":\"true\",\"note\":\"\"}", _server.Last("/api/workshop/transferto").Body);
        _server.SetReply("POST", "/api/workshop/coowneradd", "");
        // An empty reply reads as "network".
        Assert.Equal("network", await WorkshopOwnershipApi.AddCoOwner(Me, "g1", "u3"));
        // A connection that fails reads as "network" too, rather than ending the studio.
        HttpUtils.ServerUrl = StandIns.ClosedUrl();
        try { Assert.Equal("network", await WorkshopOwnershipApi.RemoveCoOwner(Me, "g1", "u3")); }
        finally { HttpUtils.ServerUrl = _server.Url; }
        _server.SetReply("GET", "/api/workshop-approvals/mine", "{}");
        // Even an empty JSON object yields a non-null result.
        Assert.NotNull(await WorkshopApprovalApi.Mine(Me));
    }

    [Fact]
    public async Task LiveReplaysGoUpWithTheSessionAndComeBackWholeOrFromAnOffset()
    {
        // The upload returns the HTTP status code and sends the session's auth headers.
        Assert.Equal(200, await HttpUtils.UploadLiveReplay(Me, "live/r1", Encoding.ASCII.GetBytes("0123456789")));
        AssertAuth(_server.Last("/live/r1"));
        Assert.Equal("0123456789", Encoding.ASCII.GetString(await HttpUtils.DownloadLiveReplay("live/r1")));
        // The range download returns the bytes from offset 4 to the end, so "0123456789" yields
        // "456789".
        Assert.Equal("456789", Encoding.ASCII.GetString(await HttpUtils.DownloadLiveReplayRange("live/r1", 4)));
        // Downloads, unlike the upload, carry no auth headers.
        Assert.False(_server.Last("/live/r1").Headers.ContainsKey("AuthAccountUuid"));
    }

    [Fact]
    public async Task UploadsABuildToTheStorageWithProgress()
    {
        // Storage() returns the base URL of a file store, used below to read back what was
        // uploaded.
        string storage = StandIns.Storage();
        // 200,000 bytes from a fixed seed give the same file content on every run.
        var build = new byte[200_000];
        new Random(2).NextBytes(build);
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, build);
        var progress = new List<int>();
        await ApplicationsApi.UploadBuild(Me, new ApplicationInfo { Id = "workshop-studio" }, new ApplicationBranch { Name = "main" }, file, progress.Add);
        using var http = new HttpClient();
        // The build is stored under application-builds as "{app id}-{branch name}" and must come
        // back byte for byte.
        Assert.Equal(build, await http.GetByteArrayAsync(storage + "/arena-files/application-builds/workshop-studio-main"));
        // The final progress report is 100, so callers can treat it as done.
        Assert.Equal(100, progress[^1]);
    }
}
