// STAND-IN, not the real backend. The program's backend is a game's server, which is not rebuilt
// here; this plain HttpListener server on 127.0.0.1 lets the program's own HTTP code run against
// something. It knows no endpoint:
//   /api/<path>  POST keeps its body under path+query and answers the reply set for the path, else
//                "ok"; GET answers the reply set for the path, else what was kept under the same
//                path+query, else ""; DELETE removes what was kept. The program's GET queries send
//                "" as "~", so the key maps "~" back to "".
//   /<key>       PUT keeps the bytes, GET serves them; "Range: bytes=N-" or "bytes=N-M" answers 206.
// A reply is gzipped when the request sent "CompressResponse: true". Every request is recorded.
// Run by hand: dotnet run --project stubs/StandInServer -- <port>
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Web;

namespace QuabeVio.StandIn;

public sealed class StandInServer : IDisposable
{
    public sealed record Request(string Method, string Path, Dictionary<string, string> Query,
        Dictionary<string, string> Headers, byte[] Bytes)
    {
        public string Body => Encoding.UTF8.GetString(Bytes);
    }

    private readonly HttpListener _listener = new();
    private readonly ConcurrentDictionary<string, byte[]> _kept = new();
    private readonly ConcurrentDictionary<string, (int Status, string Body)> _replies = new();

    public ConcurrentQueue<Request> Requests { get; } = new();
    public string Url { get; }

    public StandInServer(int port = 0)
    {
        if (port == 0)
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Url = $"http://127.0.0.1:{port}";
        _listener.Prefixes.Add(Url + "/");
        _listener.Start();
        _ = Task.Run(Loop);
    }

    /// <summary>The reply to every later <paramref name="method"/> on <paramref name="path"/> (e.g. "/api/auth/login").</summary>
    public void SetReply(string method, string path, string body, int status = 200) =>
        _replies[method.ToUpperInvariant() + " " + path] = (status, body);

    public void Clear()
    {
        _kept.Clear();
        _replies.Clear();
        Requests.Clear();
    }

    public Request Last(string path) => Requests.Last(r => r.Path == path);

    private async Task Loop()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch (Exception) { return; }
            try { Handle(context); }
            catch (Exception) { context.Response.StatusCode = 500; }
            try { context.Response.Close(); } catch (Exception) { }
        }
    }

    private void Handle(HttpListenerContext context)
    {
        var req = context.Request;
        var res = context.Response;
        using var body = new MemoryStream();
        req.InputStream.CopyTo(body);
        string path = req.Url!.AbsolutePath;
        var query = new Dictionary<string, string>();
        var parsed = HttpUtility.ParseQueryString(req.Url.Query);
        foreach (string? k in parsed.AllKeys)
            if (k != null) query[k] = parsed[k] ?? "";
        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (string? k in req.Headers.AllKeys)
            if (k != null) headers[k] = req.Headers[k] ?? "";
        Requests.Enqueue(new Request(req.HttpMethod, path, query, headers, body.ToArray()));

        if (!path.StartsWith("/api/"))
        {
            Files(req.HttpMethod, path, body.ToArray(), req.Headers["Range"], res);
            return;
        }

        string key = path + "?" + string.Join("&", query.OrderBy(q => q.Key, StringComparer.Ordinal)
            .Select(q => q.Key + "=" + (q.Value == "~" ? "" : q.Value)));
        string? setBody = _replies.TryGetValue(req.HttpMethod + " " + path, out var set) ? set.Body : null;
        byte[] reply;
        switch (req.HttpMethod)
        {
            case "POST":
                _kept[key] = body.ToArray();
                reply = Encoding.UTF8.GetBytes(setBody ?? "ok");
                break;
            case "DELETE":
                _kept.TryRemove(key, out _);
                reply = Encoding.UTF8.GetBytes(setBody ?? "");
                break;
            default:
                reply = setBody != null ? Encoding.UTF8.GetBytes(setBody) : _kept.GetValueOrDefault(key, []);
                break;
        }
        res.StatusCode = setBody != null ? set.Status : 200;
        if (headers.GetValueOrDefault("CompressResponse") == "true")
        {
            using var packed = new MemoryStream();
            using (var gzip = new GZipStream(packed, CompressionLevel.Fastest))
                gzip.Write(reply);
            reply = packed.ToArray();
            res.AddHeader("Content-Encoding", "gzip");
        }
        res.OutputStream.Write(reply);
    }

    private void Files(string method, string path, byte[] body, string? range, HttpListenerResponse res)
    {
        if (method == "PUT")
        {
            _kept[path] = body;
            res.StatusCode = 200;
            return;
        }
        if (!_kept.TryGetValue(path, out var data))
        {
            res.StatusCode = 404;
            return;
        }
        long from = 0, to = data.Length - 1;
        if (range != null && range.StartsWith("bytes="))
        {
            var parts = range[6..].Split('-');
            from = long.Parse(parts[0]);
            if (parts[1] != "") to = Math.Min(to, long.Parse(parts[1]));
            if (from >= data.Length)
            {
                res.StatusCode = 416;
                return;
            }
            res.StatusCode = 206;
            res.AddHeader("Content-Range", $"bytes {from}-{to}/{data.Length}");
        }
        res.ContentLength64 = to - from + 1;
        res.OutputStream.Write(data, (int)from, (int)(to - from + 1));
    }

    public void Dispose() => _listener.Close();

    public static void Main(string[] args)
    {
        using var server = new StandInServer(args.Length > 0 ? int.Parse(args[0]) : 8080);
        Console.WriteLine("Stand-in backend listening on " + server.Url + " (Ctrl+C to stop)");
        Thread.Sleep(Timeout.Infinite);
    }
}
