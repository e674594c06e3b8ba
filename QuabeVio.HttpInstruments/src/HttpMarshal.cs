using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuabeVio.HttpInstruments
{
    /// <summary>
    /// The program's one road to its backend: every call of HttpUtils and both updaters goes
    /// through here. Each entry of <c>headers</c> is sent as a request header. A reply that the
    /// server refused (a status other than 2xx) comes back as "" for text and as default for JSON.
    /// A connection that fails gives null for text (the callers read it as "network" or
    /// "post_failed"), default for JSON and an empty array for bytes; only GetFile (the updaters)
    /// and PutBytes throw.
    /// </summary>
    public static class HttpMarshal
    {
        // One client for the whole process, so connections are reused. Replies to a request that
        // sent "CompressResponse: true" come gzip-encoded and are inflated here.
        private static readonly HttpClient Client = new(new HttpClientHandler
        {
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
        });

        public static Task<string?> GetString(string url, Dictionary<string, string> headers)
            => Text(HttpMethod.Get, url, headers, null);

        /// <summary>
        /// The whole body when <paramref name="start"/> is -1, otherwise the bytes from that offset
        /// to the end (a Range request). A refused request gives an empty array.
        /// </summary>
        public static async Task<byte[]> GetBytes(string url, Dictionary<string, string> headers, long start)
        {
            using var request = Request(HttpMethod.Get, url, headers);
            if (start >= 0)
                request.Headers.Range = new RangeHeaderValue(start, null);
            try
            {
                using var response = await Client.SendAsync(request);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsByteArrayAsync() : [];
            }
            catch (Exception e) when (Dropped(e))
            {
                return [];
            }
        }

        /// <summary>
        /// The models are public fields named by [JsonProperty], so they are read with Newtonsoft.
        /// An empty body, a refused request or text that is not the expected JSON gives default.
        /// </summary>
        public static async Task<T?> GetJson<T>(string url, Dictionary<string, string> headers)
        {
            string text = await GetString(url, headers);
            if (string.IsNullOrWhiteSpace(text))
                return default;
            try
            {
                return JsonConvert.DeserializeObject<T>(text);
            }
            catch (JsonException)
            {
                return default;
            }
        }

        public static Task<string?> PostString(string url, string body, Dictionary<string, string> headers)
            => Text(HttpMethod.Post, url, headers, new StringContent(body ?? "", Encoding.UTF8));

        /// <summary>Returns the HTTP status code of the reply.</summary>
        public static async Task<int> PutBytes(string url, byte[] body, Dictionary<string, string> headers)
        {
            using var response = await Send(HttpMethod.Put, url, headers, new ByteArrayContent(body));
            return (int)response.StatusCode;
        }

        public static Task<string?> Delete(string url, Dictionary<string, string> headers)
            => Text(HttpMethod.Delete, url, headers, null);

        /// <summary>
        /// Streams the body to <paramref name="localPath"/>, reporting whole percents as they change
        /// when the server gives the length. A refused request throws, so the updaters never hash a
        /// partial or missing file as if it were the build.
        /// </summary>
        public static async Task GetFile(string url, string localPath, Dictionary<string, string> headers, Action<int> percent)
        {
            using var request = Request(HttpMethod.Get, url, headers);
            using var response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
            response.EnsureSuccessStatusCode();
            long? total = response.Content.Headers.ContentLength;

            await using var source = await response.Content.ReadAsStreamAsync();
            await using var target = new FileStream(localPath, FileMode.Create, FileAccess.Write);
            var buffer = new byte[81920];
            long done = 0;
            int last = -1, read;
            while ((read = await source.ReadAsync(buffer)) > 0)
            {
                await target.WriteAsync(buffer.AsMemory(0, read));
                done += read;
                int now = total > 0 ? (int)(done * 100 / total.Value) : 0;
                if (now != last)
                {
                    percent?.Invoke(now);
                    last = now;
                }
            }
        }

        private static async Task<string?> Text(HttpMethod method, string url, Dictionary<string, string> headers, HttpContent? content)
        {
            try
            {
                using var response = await Send(method, url, headers, content);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : "";
            }
            catch (Exception e) when (Dropped(e))
            {
                return null;
            }
        }

        // A refused or dropped connection, or one that timed out.
        private static bool Dropped(Exception e) => e is HttpRequestException or TaskCanceledException;

        private static Task<HttpResponseMessage> Send(HttpMethod method, string url, Dictionary<string, string> headers, HttpContent? content)
        {
            var request = Request(method, url, headers);
            request.Content = content;
            return Client.SendAsync(request);
        }

        private static HttpRequestMessage Request(HttpMethod method, string url, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(method, url);
            foreach (var header in headers)
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            return request;
        }
    }
}
