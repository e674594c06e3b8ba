/*
 * Wraps the program's calls to its backend and to object storage. Replay data is put and fetched
 * as raw bytes at ServerUrl plus a key. API calls go to ServerUrl/api/<path> with the account uuid
 * and password sent as headers. Overloads taking a nullable session substitute the unauthenticated
 * identity and forward to the matching non-nullable overload. Upload bypasses the backend and
 * streams a local file to an S3-compatible bucket through the AWS SDK.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using QuabeVio.HttpInstruments;
using System.Threading.Tasks;
using System.Linq;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using System.IO;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace QuabeVio.Shared.Utils;

public static class HttpUtils
{
    /// <summary>
    /// The backend every URL here is built on: QUABEVIO_SERVER_URL when set, so a run can point
    /// the program at another server.
    /// </summary>
    public static string ServerUrl = Environment.GetEnvironmentVariable("QUABEVIO_SERVER_URL") ?? "https://site.example";

    /// <summary>
    /// Puts the bytes at ServerUrl/key, outside /api, with the session headers; the int comes
    /// straight from HttpMarshal.PutBytes.
    /// </summary>
    public static async Task<int> UploadLiveReplay(
        PlayerAuthenticationInfo authInfo, string key, byte[] data)
    {
        return await HttpMarshal.PutBytes(
            $"{ServerUrl}/{key}",
            data,
            new()
            {
                {"AuthAccountUuid",     authInfo.AccountUuid},
                {"AuthAccountPassword", authInfo.AccountPassword},
            });
    }

    /// <summary>
    /// Unauthenticated fetch of the whole object; passes -1 where the range variant passes a start
    /// offset.
    /// </summary>
    public static async Task<byte[]> DownloadLiveReplay(string key)
    {
        return await HttpMarshal.GetBytes(
            $"{ServerUrl}/{key}", new(), -1L);
    }

    /// <summary>
    /// Same request as DownloadLiveReplay but with startInclusive as the offset argument in place
    /// of -1.
    /// </summary>
    public static async Task<byte[]> DownloadLiveReplayRange(string key, long startInclusive)
    {
        return await HttpMarshal.GetBytes(
            $"{ServerUrl}/{key}", new(), startInclusive);
    }

    // ---- Authenticated API helpers -----------------------------------------

    // Anonymous reads pass no session (null); they go out as the unauthenticated identity.
    internal static Task<string> GetString(PlayerAuthenticationInfo? authInfo, string apiEndpointPath, Dictionary<string,string>? requestParameters = null) =>
        GetString(authInfo ?? PlayerAuthenticationInfo.Unauthenticated, apiEndpointPath, requestParameters);

    internal static Task<T?> GetJson<T>(PlayerAuthenticationInfo? authInfo, string apiEndpointPath, Dictionary<string,string>? requestParameters = null) =>
        GetJson<T>(authInfo ?? PlayerAuthenticationInfo.Unauthenticated, apiEndpointPath, requestParameters);

    /// <summary>
    /// Resolves to the non-nullable overload below, because the coalesced argument is no longer
    /// nullable.
    /// </summary>
    internal static Task<string> SetString(PlayerAuthenticationInfo? authInfo, string apiEndpointPath, string data) =>
        SetString(authInfo ?? PlayerAuthenticationInfo.Unauthenticated, apiEndpointPath, data);

    internal static Task<string> SetString(PlayerAuthenticationInfo? authInfo, string apiEndpointPath, string data, Dictionary<string, string>? queryParams) =>
        SetString(authInfo ?? PlayerAuthenticationInfo.Unauthenticated, apiEndpointPath, data, queryParams);

    /// <summary>
    /// Builds /api/path plus an optional query and returns the response body as a string.
    /// </summary>
    internal static async Task<string> GetString(PlayerAuthenticationInfo authInfo, string apiEndpointPath, Dictionary<string,string>? requestParameters = null)
    {
        NameValueCollection requestQueryParameters = HttpUtility.ParseQueryString(string.Empty);
        // Empty values are sent as "~", so {name:"", page:"2"} becomes name=~&page=2.
        // ParseQueryString(string.Empty) yields a collection whose ToString URL-encodes the pairs.
        requestParameters?.ToList().ForEach(x => requestQueryParameters.Add(x.Key, x.Value == "" ? "~" : x.Value));
        // With no parameters the "?" is left off, giving ServerUrl/api/path.
        return await HttpMarshal.GetString($"{ServerUrl}/api/{apiEndpointPath}{(requestQueryParameters.Count > 0 ? "?" + requestQueryParameters.ToString() : "")}", new()
        {
            {"AuthAccountUuid", authInfo.AccountUuid},
            {"AuthAccountPassword", authInfo.AccountPassword}
        });
    }

    internal static async Task<byte[]> GetBytes(PlayerAuthenticationInfo authInfo, string apiEndpointPath, Dictionary<string,string>? requestParameters = null)
    {
        NameValueCollection requestQueryParameters = HttpUtility.ParseQueryString(string.Empty);
        requestParameters?.ToList().ForEach(x => requestQueryParameters.Add(x.Key, x.Value == "" ? "~" : x.Value));
        // Same query building as GetString; -1 is the same offset argument the whole-object replay
        // download passes.
        return await HttpMarshal.GetBytes($"{ServerUrl}/api/{apiEndpointPath}{(requestQueryParameters.Count > 0 ? "?" + requestQueryParameters.ToString() : "")}", new()
        {
            {"AuthAccountUuid", authInfo.AccountUuid},
            {"AuthAccountPassword", authInfo.AccountPassword}
        }, -1L);
    }

    internal static async Task<T?> GetJson<T>(PlayerAuthenticationInfo authInfo, string apiEndpointPath, Dictionary<string,string>? requestParameters = null)
    {
        NameValueCollection requestQueryParameters = HttpUtility.ParseQueryString(string.Empty);
        requestParameters?.ToList().ForEach(x => requestQueryParameters.Add(x.Key, x.Value == "" ? "~" : x.Value));
        // Only the JSON reader adds the CompressResponse header; decoding into T is left to
        // HttpMarshal.GetJson.
        return await HttpMarshal.GetJson<T>($"{ServerUrl}/api/{apiEndpointPath}{(requestQueryParameters.Count > 0 ? "?" + requestQueryParameters.ToString() : "")}", new()
        {
            {"AuthAccountUuid", authInfo.AccountUuid},
            {"AuthAccountPassword", authInfo.AccountPassword},
            {"CompressResponse", "true"}
        });
    }

    internal static async Task<string> SetString(PlayerAuthenticationInfo authInfo, string apiEndpointPath, string data)
    {
        // No query string here; callers needing one use the overload with queryParams.
        return await HttpMarshal.PostString($"{ServerUrl}/api/{apiEndpointPath}", data, new()
        {
            {"AuthAccountUuid", authInfo.AccountUuid},
            {"AuthAccountPassword", authInfo.AccountPassword}
        });
    }

    /// <summary>
    /// POST with query parameters, escaped with Uri.EscapeDataString, so spaces become %20 rather
    /// than +.
    /// </summary>
    internal static async Task<string> SetString(PlayerAuthenticationInfo authInfo, string apiEndpointPath, string data, Dictionary<string, string>? queryParams)
    {
        string queryString = "";
        // Null or empty queryParams leaves the URL without a "?".
        if (queryParams is not null && queryParams.Count > 0)
        {
            var parts = new List<string>(queryParams.Count);
            foreach (var kv in queryParams)
                parts.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
            queryString = "?" + string.Join("&", parts);
        }
        return await HttpMarshal.PostString($"{ServerUrl}/api/{apiEndpointPath}{queryString}", data, new()
        {
            {"AuthAccountUuid", authInfo.AccountUuid},
            {"AuthAccountPassword", authInfo.AccountPassword}
        });
    }

    internal static async Task Upload(string folder, string source, string id, Action<int>? OnProgressUpdate = null)
    {
        // The storage and its keys are settings, so a run can point uploads at another storage.
        string key = Environment.GetEnvironmentVariable("QUABEVIO_STORAGE_KEY") ?? "YOUR_ACCESS_KEY_ID";
        string secret = Environment.GetEnvironmentVariable("QUABEVIO_STORAGE_SECRET") ?? "YOUR_SECRET_ACCESS_KEY";
        AmazonS3Config s3config = new()
        {
            ServiceURL = Environment.GetEnvironmentVariable("QUABEVIO_STORAGE_URL") ?? "https://YOUR_ACCOUNT_ID.r2.cloudflarestorage.com",
        };
        // The SDK refuses unsigned payloads over plain http under its default signing, so a
        // storage reached over http is signed the older way.
        if (s3config.ServiceURL.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            s3config.SignatureVersion = "2";

        using AmazonS3Client arena_files = new(key, secret, s3config);
        using TransferUtility transfer_utility = new(arena_files);

        // The stream must stay open until UploadAsync finishes; the using declarations dispose it
        // and the client only after the await returns.
        await using FileStream file_stream = new(source, FileMode.Open, FileAccess.Read);
        // Objects land in bucket arena-files under folder/id; 6291456 bytes is 6 × 1024 × 1024 per
        // part.
        TransferUtilityUploadRequest request = new()
        {
            BucketName = "arena-files",
            Key = folder + "/" + id,
            InputStream = file_stream,
            DisablePayloadSigning = true,
            PartSize = 6291456,  // 6 MB chunks
        };
        // Captured by the handler so OnProgressUpdate fires only when the percentage changes;
        // because it starts at 0, repeated 0% events are never reported.
        var lastProgress = 0;
        request.UploadProgressEvent += (object? s, UploadProgressArgs e) => {
            if (e.PercentDone != lastProgress)
            {
                OnProgressUpdate?.Invoke(e.PercentDone);
                lastProgress = e.PercentDone;
            }
        };
        await transfer_utility.UploadAsync(request);
    }

    /// <summary>
    /// With id empty no parameter is added, so the URL ends in a bare "?"; otherwise it ends with
    /// ?id=&lt;encoded id&gt;.
    /// </summary>
    internal static async Task<string> Delete(PlayerAuthenticationInfo authInfo, string apiEndpointPath, string id = "")
    {
        NameValueCollection requestQueryParameters = HttpUtility.ParseQueryString(string.Empty);
        if (id != "")
            requestQueryParameters.Add("id", id);

        // Sends the session headers like every /api helper and returns the response text.
        return await HttpMarshal.Delete($"{ServerUrl}/api/{apiEndpointPath}?{requestQueryParameters.ToString()}", new()
        {
            {"AuthAccountUuid", authInfo.AccountUuid},
            {"AuthAccountPassword", authInfo.AccountPassword}
        });
    }
}
