using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using QuabeVio.StandIn;

namespace QuabeVio.Tests;

/// <summary>The backend and storage stand-ins the API tests run against, started once a run.</summary>
internal static class StandIns
{
    private static readonly Lazy<StandInServer> Server = new(() =>
    {
        var server = new StandInServer();
        HttpUtils.ServerUrl = server.Url;
        return server;
    });

    /// <summary>The backend stand-in with nothing kept, HttpUtils pointed at it.</summary>
    internal static StandInServer Backend()
    {
        Server.Value.Clear();
        return Server.Value;
    }

    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>An address on this machine where nothing listens, for a connection that fails.</summary>
    internal static string ClosedUrl() => $"http://127.0.0.1:{FreePort()}";

    private static readonly Lazy<string> StorageUrl = new(StartStorage);

    /// <summary>s3rver (stubs/storage) on a free port, with the program's storage settings pointed at it.</summary>
    internal static string Storage() => StorageUrl.Value;

    private static string StartStorage()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "QuabeVio.sln")))
            dir = Path.GetDirectoryName(dir)!;
        dir = Path.Combine(dir, "stubs", "storage");
        if (!Directory.Exists(Path.Combine(dir, "node_modules", "s3rver")))
            Process.Start(new ProcessStartInfo("npm", "ci --no-audit --no-fund") { WorkingDirectory = dir })!.WaitForExit();

        int port = FreePort();
        string data = Directory.CreateTempSubdirectory("s3rver").FullName;
        var node = Process.Start(new ProcessStartInfo("node",
            $"node_modules/s3rver/bin/s3rver.js -d \"{data}\" -a 127.0.0.1 -p {port} --silent --configure-bucket arena-files")
            { WorkingDirectory = dir })!;
        AppDomain.CurrentDomain.ProcessExit += (_, _) => node.Kill();
        for (var tries = 0; ; tries++)
        {
            try
            {
                using var client = new TcpClient("127.0.0.1", port);
                break;
            }
            catch (SocketException) when (tries < 100)
            {
                Thread.Sleep(100);
            }
        }
        string url = $"http://127.0.0.1:{port}";
        Environment.SetEnvironmentVariable("QUABEVIO_STORAGE_URL", url);
        Environment.SetEnvironmentVariable("QUABEVIO_STORAGE_KEY", "S3RVER");
        Environment.SetEnvironmentVariable("QUABEVIO_STORAGE_SECRET", "S3RVER");
        return url;
    }
}
