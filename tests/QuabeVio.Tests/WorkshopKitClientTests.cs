/*
 * Runs the workshop kit client calls against a local HTTP server with set replies, then inspects
 * the last request recorded for each path: method, query, headers and body. The constructor points
 * the client at that server through an environment variable and Dispose clears it, so each test
 * has its own server. The tests cover listing and fetching packages, downloads by version,
 * publishing, unlisting, and how empty, failed or refused replies surface.
 */
using Newtonsoft.Json;
using QuabeVio.StandIn;
using QuabeVio.WorkshopKit.Data;
using QuabeVio.WorkshopKit.Logic;

namespace QuabeVio.Tests;

public class WorkshopKitClientTests : IDisposable
{
    /// <summary>
    /// This is a new server for each test instance, since xUnit constructs the class anew for each
    /// test.
    /// </summary>
    private readonly StandInServer _server = new();
    /// <summary>
    /// These are the credentials whose id and password the tests later expect in the request
    /// headers.
    /// </summary>
    private static readonly BfmeWorkshopAuthInfo Admin = new("u-admin", "pw");

    /// <summary>
    /// This routes the client calls to this test's server.
    /// </summary>
    public WorkshopKitClientTests() => Environment.SetEnvironmentVariable("QUABEVIO_SERVER_URL", _server.Url);

    public void Dispose()
    {
        // The variable is cleared before the server is disposed, so no later code reaches a
        // stopped server.
        Environment.SetEnvironmentVariable("QUABEVIO_SERVER_URL", null);
        _server.Dispose();
    }

    [Fact]
    public async Task ListsAllPackagesByOwnerAndOneWithItsVersions()
    {
        _server.SetReply("GET", "/api/workshop/packages", "[{\"Guid\":\"g1\",\"Name\":\"Edain\",\"Type\":1,\"Game\":2,\"Metadata\":{\"Downloads\":7}}]");
        var all = await BfmeWorkshopQueryManager.QueryAll(Admin);
        // The fields map by name from the reply JSON, with downloads read as a long.
        Assert.Equal(("g1", "Edain", 1, 2, 7L), (all[0].Guid, all[0].Name, all[0].Type, all[0].Game, all[0].Metadata.Downloads));
        var sent = _server.Last("/api/workshop/packages");
        // An authenticated listing sends the account id and password as headers, asks for a
        // compressed reply and has no query string.
        Assert.Equal(("u-admin", "pw", "true"), (sent.Headers["AuthAccountUuid"], sent.Headers["AuthAccountPassword"], sent.Headers["CompressResponse"]));
        Assert.Empty(sent.Query);

        // A listing by owner needs no credentials: the owner goes in the query and the account
        // header says unauthenticated.
        await BfmeWorkshopQueryManager.Query("u 1");
        sent = _server.Last("/api/workshop/packages");
        Assert.Equal(("u 1", "unauthenticated"), (sent.Query["owner"], sent.Headers["AuthAccountUuid"]));

        _server.SetReply("GET", "/api/workshop/package", "{\"Guid\":\"g1\",\"Version\":\"1.1\",\"Metadata\":{\"Versions\":[\"1.0\",\"1.1\"]}}");
        // A single package is fetched by guid and keeps its version list.
        var one = await BfmeWorkshopQueryManager.Get("g1");
        Assert.Equal(["1.0", "1.1"], one.Metadata.Versions);
        Assert.Equal("g1", _server.Last("/api/workshop/package").Query["guid"]);
    }

    [Fact]
    public async Task EmptyOrFailedRepliesGiveEmptyListsAndFailedLookupsThrow()
    {
        // With no reply set, a listing comes back empty rather than failing, and a 403 does the
        // same.
        Assert.Empty(await BfmeWorkshopQueryManager.Query("nobody"));
        _server.SetReply("GET", "/api/workshop/packages", "unauthorized", 403);
        Assert.Empty(await BfmeWorkshopQueryManager.QueryAll(Admin));
        // Lookups of one item throw InvalidDataException when the server has nothing for them.
        await Assert.ThrowsAsync<InvalidDataException>(() => BfmeWorkshopQueryManager.Get("missing"));
        await Assert.ThrowsAsync<InvalidDataException>(() => BfmeWorkshopDownloadManager.Download("missing"));
    }

    [Fact]
    public async Task DownloadsTheLatestOrAGivenVersion()
    {
        _server.SetReply("GET", "/api/workshop/download", "{\"Guid\":\"g1\",\"Name\":\"Edain\",\"Version\":\"4.1.9\",\"Owner\":\"u1\",\"Game\":2,\"Type\":1}");
        var latest = await BfmeWorkshopDownloadManager.Download("g1");
        Assert.Equal(("Edain", "4.1.9", "u1"), (latest.Name, latest.Version, latest.Owner));
        // With no version in the id, no version parameter is sent and the server's reply is taken
        // as the latest.
        Assert.False(_server.Last("/api/workshop/download").Query.ContainsKey("version"));

        // A colon splits the id into guid and version, and both are sent as query parameters.
        await BfmeWorkshopDownloadManager.Download("g1:4.0");
        Assert.Equal(("g1", "4.0"), (_server.Last("/api/workshop/download").Query["guid"], _server.Last("/api/workshop/download").Query["version"]));

        var update = latest.WithCreationTimeSetToNow().WithVersionBumped();
        // Bumping adds one to the last number as an integer, so 4.1.9 becomes 4.1.10.
        Assert.Equal("4.1.10", update.Version);
        Assert.True(update.CreationTime > 0);
        // A version with no number gains .1.
        Assert.Equal("beta.1", new BfmeWorkshopEntry { Version = "beta" }.WithVersionBumped().Version);
    }

    [Fact]
    public async Task PublishesAnEntryAndReadsBackThePublishedPreview()
    {
        // MakeNew takes game, author and owner; the body sent carries these plus version 1.0.0.
        var entry = BfmeWorkshopEntry.MakeNew(1, "Me", "u1");
        entry.Name = "My patch";
        _server.SetReply("POST", "/api/workshop/publish", "{\"Guid\":\"" + entry.Guid + "\",\"Name\":\"My patch\",\"Version\":\"1.0.0\",\"Size\":42}");
        var preview = await BfmeWorkshopUploadManager.Publish(Admin, entry);
        // The returned preview comes from the reply, so the size of 42 is the server's figure.
        Assert.Equal((entry.Guid, 42L), (preview.Guid, preview.Size));

        var sent = _server.Last("/api/workshop/publish");
        // The request body is the entry serialised as JSON.
        var body = JsonConvert.DeserializeObject<BfmeWorkshopEntry>(sent.Body);
        Assert.Equal(("My patch", "Me", "u1", 1, "1.0.0"), (body.Name, body.Author, body.Owner, body.Game, body.Version));
        Assert.Equal("u-admin", sent.Headers["AuthAccountUuid"]);

        _server.SetReply("POST", "/api/workshop/publish", "pending_approval");
        // A plain-text reply in place of JSON is raised as InvalidOperationException carrying that
        // text.
        var refused = await Assert.ThrowsAsync<InvalidOperationException>(() => BfmeWorkshopUploadManager.Publish(Admin, entry));
        Assert.Equal("pending_approval", refused.Message);
    }

    [Fact]
    public async Task UnlistsAPackageOrThrowsTheRefusal()
    {
        await BfmeWorkshopAdminManager.Unlist(Admin, "g1");
        var sent = _server.Last("/api/workshop/unlist");
        // Unlisting posts a JSON object holding only the guid and still sends the password header.
        Assert.Equal(("POST", "{\"guid\":\"g1\"}", "pw"), (sent.Method, sent.Body, sent.Headers["AuthAccountPassword"]));

        _server.SetReply("POST", "/api/workshop/unlist", "unauthorized");
        // The refusal text becomes the exception message, as in publishing.
        var refused = await Assert.ThrowsAsync<InvalidOperationException>(() => BfmeWorkshopAdminManager.Unlist(Admin, "g1"));
        Assert.Equal("unauthorized", refused.Message);
    }
}
