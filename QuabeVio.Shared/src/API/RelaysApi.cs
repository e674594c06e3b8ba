using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Chat;
using QuabeVio.Shared.Data.Servers;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

public static class RelaysApi
{
    // The relay secret is read from this environment variable and sent as a
    // JSON body field.
    public const string RelaySecretEnvVar = "BFME_RELAY_SECRET";

    // Address -> latest heartbeat of every active relay.
    public static async Task<Dictionary<string, RelayServerInfo>> GetActiveRelays(PlayerAuthenticationInfo? authInfo)
    {
        return await HttpUtils.GetJson<Dictionary<string, RelayServerInfo>>(authInfo, "relays")
               ?? new Dictionary<string, RelayServerInfo>();
    }

    // POST /relays/heartbeat with serverAddress, serverName, playerCount,
    // secret (env BFME_RELAY_SECRET) and, when given, the rooms map.
    public static async Task SendRelayHeartbeat(
        PlayerAuthenticationInfo authInfo,
        string serverAddress,
        string serverName,
        int playerCount,
        Dictionary<string, int[]>? rooms = null)
    {
        // All values are strings: playerCount becomes text, and rooms is JSON-encoded into a
        // nested string rather than an object.
        var payload = new Dictionary<string, string>
        {
            ["serverAddress"] = serverAddress,
            ["serverName"] = serverName,
            ["playerCount"] = playerCount.ToString(),
            ["secret"] = Environment.GetEnvironmentVariable(RelaySecretEnvVar) ?? "",
        };
        // The "rooms" key is left out entirely when no map is given.
        if (rooms != null)
            payload["rooms"] = JsonConvert.SerializeObject(rooms);

        await HttpUtils.SetString(authInfo, "relays/heartbeat", JsonConvert.SerializeObject(payload));
    }

    public static async Task<string> SendGameChat(PlayerAuthenticationInfo authInfo, RelayGameChatUpload upload)
    {
        // This overwrites any Secret the caller already set on the upload object.
        upload.Secret = Environment.GetEnvironmentVariable(RelaySecretEnvVar) ?? "";
        // A null reply becomes "" so callers always get a string.
        return await HttpUtils.SetString(authInfo, "relays/gameChat", JsonConvert.SerializeObject(upload)) ?? "";
    }
}
