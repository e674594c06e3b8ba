using System.Text;
using QuabeVio.HttpInstruments;
using QuabeVio.StandIn;

namespace QuabeVio.Tests;

public class HttpMarshalTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own server, stopped
    /// by Dispose.
    /// </summary>
    private readonly StandInServer _server = new();
    /// <summary>
    /// Builds a fresh dictionary on every access, so one call's headers cannot carry over into the
    /// next.
    /// </summary>
    private static Dictionary<string, string> Auth => new() { { "AuthAccountUuid", "u1" }, { "AuthAccountPassword", "pw" } };

    public void Dispose() => _server.Dispose();

    [Fact]
    public async Task PostStringSendsBodyAndHeadersAndGetStringReadsItBack()
    {
        Assert.Equal("ok", await HttpMarshal.PostString(_server.Url + "/api/notes?id=3", "hello", Auth));
        // Last returns the most recent request recorded for a path, with the query string parsed
        // apart from the path.
        var sent = _server.Last("/api/notes");
        Assert.Equal(("POST", "hello", "3", "u1", "pw"),
            (sent.Method, sent.Body, sent.Query["id"], sent.Headers["AuthAccountUuid"], sent.Headers["AuthAccountPassword"]));

        Assert.Equal("hello", await HttpMarshal.GetString(_server.Url + "/api/notes?id=3", Auth));
        // After the note is deleted, both calls get an empty string rather than null, because the
        // server answered with no body.
        Assert.Equal("", await HttpMarshal.Delete(_server.Url + "/api/notes?id=3", Auth));
        Assert.Equal("DELETE", _server.Last("/api/notes").Method);
        Assert.Equal("", await HttpMarshal.GetString(_server.Url + "/api/notes?id=3", Auth));
    }

    public class Row
    {
        /// <summary>
        /// Plain public fields mapped by Newtonsoft attributes, to check that GetJson fills fields
        /// and not only properties.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name")] public string Name = "";
        [Newtonsoft.Json.JsonProperty("count")] public int Count;
    }

    [Fact]
    public async Task GetJsonReadsFieldModelsFromAGzippedReply()
    {
        _server.SetReply("GET", "/api/rows", "[{\"name\":\"a\",\"count\":2}]");
        var rows = await HttpMarshal.GetJson<List<Row>>(_server.Url + "/api/rows", new() { { "CompressResponse", "true" } });
        Assert.Equal(("a", 2), (rows![0].Name, rows[0].Count));
    }

    [Fact]
    public async Task RefusedOrUnreadableRepliesComeBackEmpty()
    {
        _server.SetReply("GET", "/api/broken", "not json");
        Assert.Null(await HttpMarshal.GetJson<List<Row>>(_server.Url + "/api/broken", Auth));
        Assert.Null(await HttpMarshal.GetJson<List<Row>>(_server.Url + "/api/nothing", Auth));
        _server.SetReply("POST", "/api/denied", "secret", 500);
        Assert.Equal("", await HttpMarshal.PostString(_server.Url + "/api/denied", "x", Auth));
        // An offset of -1 asks for the whole body, and a missing resource gives an empty array
        // rather than null.
        Assert.Empty(await HttpMarshal.GetBytes(_server.Url + "/missing", new(), -1));
    }

    [Fact]
    public async Task AFailedConnectionGivesNoReplyInsteadOfThrowing()
    {
        string closed = StandIns.ClosedUrl();
        // Every call below fails to connect, and each must return null or an empty array instead
        // of throwing.
        Assert.Null(await HttpMarshal.GetString(closed + "/api/notes", Auth));
        Assert.Null(await HttpMarshal.PostString(closed + "/api/notes", "x", Auth));
        Assert.Null(await HttpMarshal.Delete(closed + "/api/notes", Auth));
        Assert.Null(await HttpMarshal.GetJson<List<Row>>(closed + "/api/rows", Auth));
        Assert.Empty(await HttpMarshal.GetBytes(closed + "/live/r1", new(), -1));
    }

    [Fact]
    public async Task PutBytesThenGetBytesWholeAndFromAnOffset()
    {
        var data = Encoding.ASCII.GetBytes("0123456789");
        Assert.Equal(200, await HttpMarshal.PutBytes(_server.Url + "/live/r1", data, Auth));
        Assert.Equal("u1", _server.Last("/live/r1").Headers["AuthAccountUuid"]);
        Assert.Equal(data, await HttpMarshal.GetBytes(_server.Url + "/live/r1", new(), -1));
        // A non-negative offset is sent as an open-ended Range header, so offset 4 returns bytes 4
        // to 9, "456789".
        Assert.Equal("456789", Encoding.ASCII.GetString(await HttpMarshal.GetBytes(_server.Url + "/live/r1", new(), 4)));
        Assert.Equal("bytes=4-", _server.Last("/live/r1").Headers["Range"]);
    }

    [Fact]
    public async Task GetFileWritesTheBodyAndReportsProgressOrThrowsWhenRefused()
    {
        var data = new byte[300_000];
        // A fixed seed keeps the 300,000 bytes the same on every run.
        new Random(1).NextBytes(data);
        await HttpMarshal.PutBytes(_server.Url + "/builds/app", data, new());
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
        var seen = new List<int>();
        await HttpMarshal.GetFile(_server.Url + "/builds/app", path, new(), seen.Add);
        Assert.Equal(data, File.ReadAllBytes(path));
        // The last progress value reported is 100.
        Assert.Equal(100, seen[^1]);
        File.Delete(path);

        // Unlike the other helpers, GetFile throws HttpRequestException when the server refuses
        // the download.
        await Assert.ThrowsAsync<HttpRequestException>(() => HttpMarshal.GetFile(_server.Url + "/builds/none", path, new(), _ => { }));
    }
}
