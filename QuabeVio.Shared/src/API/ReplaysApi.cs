/*
 * Wraps the server's "replays" endpoints as static async calls, each passing the player's
 * authentication info to HttpUtils. Reads either deserialize JSON through HttpUtils.GetJson, or
 * fetch a raw string and check that it starts with "{" before parsing it with Newtonsoft.Json.
 * Writes serialize a small body and usually return the server's reply string as it is. The class
 * holds no state, so calls can be made in any order. A missing list result becomes an empty
 * collection, while a missing single object becomes null.
 */
using QuabeVio.HttpInstruments;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Replays;
using QuabeVio.Shared.Utils;
using Newtonsoft.Json;

namespace QuabeVio.Shared.API;

public static class ReplaysApi
{
    public static async Task<Dictionary<string, ReplayListItem>> GetReplaysList(PlayerAuthenticationInfo authInfo)
    {
        var res = await HttpUtils.GetJson<Dictionary<string, ReplayListItem>>(authInfo, $"replays/list", null);
        // A null result from GetJson becomes an empty dictionary, so callers can enumerate it
        // without a null check.
        return res ?? [];
    }

    public static async Task<ReplayInfo?> GetReplay(PlayerAuthenticationInfo authInfo, string replayId)
    {
        var res = await HttpUtils.GetJson<ReplayInfo>(authInfo, $"replays/one", new Dictionary<string, string?>()
        {
            { "replayId", replayId }
        });

        // A parsed object with an empty or missing ReplayId counts as not found and is turned into
        // null.
        return string.IsNullOrEmpty(res.ReplayId) ? null : res;
    }

    public static async Task<ReplaysWithPlayers?> GetPinnedReplay(PlayerAuthenticationInfo authInfo, string playerUuid)
    {
        var res = await HttpUtils.GetString(authInfo, $"replays/pinned", new Dictionary<string, string?>()
        {
            { "playerUuid", playerUuid }
        });

        // An empty reply, or one that doesn't begin with "{" such as a plain-text message, yields
        // null without any attempt to parse it.
        if (string.IsNullOrEmpty(res) || !res.StartsWith("{"))
            return null;

        return JsonConvert.DeserializeObject<ReplaysWithPlayers>(res);
    }

    public static async Task<string> SetPinnedReplay(PlayerAuthenticationInfo authInfo, string replayId)
    {
        // The body is a JSON object with a single "ReplayId" key, and a null replayId is sent as
        // an empty string.
        var res = await HttpUtils.SetString(authInfo, $"replays/pin", JsonConvert.SerializeObject(new Dictionary<string, string>()
        {
            { "ReplayId", replayId ?? "" }
        }));

        return res;
    }

    public static async Task<List<ReplayWatchListEntry>> GetWatchList(PlayerAuthenticationInfo authInfo)
    {
        var res = await HttpUtils.GetJson<List<ReplayWatchListEntry>>(authInfo, $"replays/watchList", null);
        return res ?? [];
    }

    /// <summary>
    /// The second tuple item is an error code. It is "" on success, and "network" when the request
    /// throws, returns nothing, or returns JSON that fails to parse. In any other case it is the
    /// server's own non-JSON reply text, so callers should check it before using the first item.
    /// </summary>
    public static async Task<(ReplaysWithPlayers?, string)> GetWatchListReplays(PlayerAuthenticationInfo authInfo)
    {
        string? res;
        try
        {
            res = await HttpUtils.GetString(authInfo, $"replays/watchListReplays", null);
        }
        catch (Exception ex)
        {
            return (null, "network");
        }

        if (string.IsNullOrEmpty(res))
            return (null, "network");

        // A reply that isn't a JSON object is passed back as the error string, so a reply of
        // "forbidden" yields (null, "forbidden").
        if (!res.StartsWith("{"))
            return (null, res);

        try
        {
            var r = JsonConvert.DeserializeObject<ReplaysWithPlayers>(res);
            return (r, "");
        }
        catch (Exception ex)
        {
            return (null, "network");
        }
    }

    /// <summary>
    /// Reports errors the same way as GetWatchListReplays, but for the given player, and sends a
    /// null playerUuid as an empty string.
    /// </summary>
    public static async Task<(ReplaysWithPlayers?, string)> GetWatchListReplaysOf(PlayerAuthenticationInfo authInfo, string playerUuid)
    {
        string? res;
        try
        {
            res = await HttpUtils.GetString(authInfo, $"replays/watchListReplaysOf", new Dictionary<string, string?>()
            {
                { "playerUuid", playerUuid ?? "" }
            });
        }
        catch (Exception ex)
        {
            return (null, "network");
        }

        if (string.IsNullOrEmpty(res))
            return (null, "network");

        if (!res.StartsWith("{"))
            return (null, res);

        try
        {
            var r = JsonConvert.DeserializeObject<ReplaysWithPlayers>(res);
            return (r, "");
        }
        catch (Exception ex)
        {
            return (null, "network");
        }
    }

    public static async Task<List<ReplayWatchGroup>> GetWatchGroups(PlayerAuthenticationInfo authInfo)
    {
        var res = await HttpUtils.GetJson<List<ReplayWatchGroup>>(authInfo, $"replays/watchGroups", null);
        return res ?? [];
    }

    public static async Task<List<ReplayWatchGroup>> GetWatchGroupsOf(PlayerAuthenticationInfo authInfo, string playerUuid)
    {
        var res = await HttpUtils.GetJson<List<ReplayWatchGroup>>(authInfo, $"replays/watchGroupsOf", new Dictionary<string, string?>()
        {
            { "playerUuid", playerUuid ?? "" }
        });

        return res ?? [];
    }

    public static async Task<List<ReplayWatchPublicEntry>> GetWatchEntriesOf(PlayerAuthenticationInfo authInfo, string playerUuid)
    {
        var res = await HttpUtils.GetJson<List<ReplayWatchPublicEntry>>(authInfo, $"replays/watchEntriesOf", new Dictionary<string, string?>()
        {
            { "playerUuid", playerUuid ?? "" }
        });

        return res ?? [];
    }

    public static async Task<string> SetWatchGroup(PlayerAuthenticationInfo authInfo, string op, string? groupId, string? name)
    {
        // All three fields are always sent, with nulls as empty strings, and op chooses what the
        // server does with them.
        var res = await HttpUtils.SetString(authInfo, $"replays/watchGroups", JsonConvert.SerializeObject(new Dictionary<string, string>()
        {
            { "Op", op ?? "" },
            { "GroupId",  groupId ?? "" },
            { "Name",  name ?? "" },
        }));

        return res;
    }

    public static async Task<string> SetWatchEntry(PlayerAuthenticationInfo authInfo, string replayId, bool setRating, int rating, bool setGroup, string? groupId)
    {
        // rating and groupId are always sent; setRating and setGroup mark which of them the
        // request means to change.
        var res = await HttpUtils.SetString(authInfo, $"replays/watchEntry", JsonConvert.SerializeObject(new { replayId = replayId ?? "", setRating = setRating, rating = rating, setGroup = setGroup, groupId = groupId ?? "" }));

        return res;
    }

    public static async Task<string> AddToWatchList(PlayerAuthenticationInfo authInfo, string replayId, string note)
    {
        // Adding and removing share the "replays/watchList" endpoint and differ only by the
        // removal flag, which is false here.
        var res = await HttpUtils.SetString(authInfo, $"replays/watchList", JsonConvert.SerializeObject(new { replayId = replayId, note = note ?? "", removal = false }));

        return res;
    }

    public static async Task<string> RemoveFromWatchList(PlayerAuthenticationInfo authInfo, string replayId)
    {
        // removal is true here, and the note is sent empty.
        var res = await HttpUtils.SetString(authInfo, $"replays/watchList", JsonConvert.SerializeObject(new { replayId = replayId, note = "", removal = true }));

        return res;
    }

    public static async Task<ReplayInfo?> UpdateReplay(PlayerAuthenticationInfo authInfo, ReplayInfo replay)
    {
        var res = await HttpUtils.SetString(authInfo, $"replays", JsonConvert.SerializeObject(replay));

        // Only a reply that starts with "{" is parsed back into the updated ReplayInfo; a null
        // reply or any other text yields null.
        if (res != null && res.StartsWith("{"))
        {
            return JsonConvert.DeserializeObject<ReplayInfo>(res);
        }

        return null;
    }

    public static async Task<string> UpdateReplayRaw(PlayerAuthenticationInfo authInfo, ReplayInfo replay)
    {
        // Posts the same body as UpdateReplay, but returns the raw reply, or "" when it is null,
        // so the caller can read server messages.
        var res = await HttpUtils.SetString(authInfo, $"replays", JsonConvert.SerializeObject(replay));
        return res ?? "";
    }

    public static async Task<string> InvalidateReplayRaw(PlayerAuthenticationInfo authInfo, string replayId)
    {
        // Sends a delete for replayId to "replays" and returns the reply, or "" when there is
        // none.
        var res = await HttpUtils.Delete(authInfo, $"replays", replayId);
        return res ?? "";
    }

    public static async Task<string> RemoveReplayRaw(PlayerAuthenticationInfo authInfo, string replayId)
    {
        var res = await HttpUtils.SetString(authInfo, $"replays/remove", JsonConvert.SerializeObject(new Dictionary<string, string?>()
        {
            {"id", replayId }
        }));
        return res ?? "";
    }

    public static async Task UploadReplayFile(PlayerAuthenticationInfo authInfo, string replayId, string source, Action<int>? OnProgressUpdate)
    {
        // Passes the endpoint, the source and replayId to HttpUtils.Upload; OnProgressUpdate may
        // be null and is handed through for integer progress updates.
        await HttpUtils.Upload($"replays", source, replayId, OnProgressUpdate);
    }

    public static async Task InvalidateReplay(PlayerAuthenticationInfo authInfo, string replayId)
    {
        // Makes the same request as InvalidateReplayRaw but discards the reply.
        await HttpUtils.Delete(authInfo, $"replays", replayId);
    }

    public static async Task<int> InvalidateReplaysByPlayer(PlayerAuthenticationInfo authInfo, string playerUuid)
    {
        // The body is empty, and the player goes in the playerUuid query parameter.
        var res = await HttpUtils.SetString(authInfo, $"replays/invalidate_by_player", "", new Dictionary<string, string?>()
        {
            { "playerUuid", playerUuid }
        });
        // A numeric reply is returned as an integer; a null or non-numeric reply gives 0, so "12"
        // yields 12 and "error" yields 0.
        return int.TryParse(res, out var resInt) ? resInt : 0;
    }

    public static async Task<ReplaysWithPlayers> GetHotReplays(PlayerAuthenticationInfo authInfo, string arenaId)
    {
        ReplaysWithPlayers? res = await HttpUtils.GetJson<ReplaysWithPlayers>(authInfo, $"replays/hot", new Dictionary<string, string?>()
        {
            { "arenaId", arenaId }
        });
        // A null result becomes an object whose Replays and Players are both empty, so callers can
        // iterate both without null checks.
        return res ?? new ReplaysWithPlayers { Replays = [], Players = [] };
    }

    public static async Task<ReplaysWithPlayers> GetLiveGames(PlayerAuthenticationInfo authInfo, string arenaId)
    {
        ReplaysWithPlayers? res = await HttpUtils.GetJson<ReplaysWithPlayers>(authInfo, $"replays/live", new Dictionary<string, string?>()
        {
            { "arenaId", arenaId }
        });
        // Falls back to an empty Replays and Players in the same way as GetHotReplays.
        return res ?? new ReplaysWithPlayers { Replays = [], Players = [] };
    }
}
