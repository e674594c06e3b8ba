using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace QuabeVio.SharedUi.Helpers
{
    // Async, deduplicated, capped remote-image cache. Keeps the DOWNLOAD off the UI thread:
    // one HttpClient.GetByteArrayAsync, then a Freeze()'d BitmapImage decoded from a memory
    // stream. Concurrent requests for the same URL share a single in-flight task; failures are
    // not cached (next call retries).

    public static class RemoteImage
    {
        /// <summary>
        /// When full the map is cleared outright, so adding the 801st bitmap leaves only that one.
        /// </summary>
        private const int Cap = 800;                                   // clear-on-cap, like AvatarBitmapCache
        private static readonly object _lock = new();
        private static readonly Dictionary<string, BitmapImage> _cache = new();
        // In-flight downloads keyed by URL so concurrent SetSource/LoadBitmapAsync calls for the
        // same image share one transfer (entries removed on completion).
        private static readonly Dictionary<string, Task<BitmapImage?>> _inflight = new();
        /// <summary>
        /// A single shared client is reused for every download. The 20-second timeout applies to
        /// each attempt.
        /// </summary>
        private static readonly HttpClient _http = new() { Timeout = TimeSpan.FromSeconds(20) };

        // Tracks the URL an Image is currently waiting on, so an async download that finishes after
        // the image was rebound to another URL (virtualization / re-bind) doesn't overwrite it.
        private static readonly DependencyProperty WantedUrlProperty =
            DependencyProperty.RegisterAttached("RemoteImageWantedUrl", typeof(string), typeof(RemoteImage));

        // Synchronous cached lookup; null if url empty or not cached yet.
        public static BitmapImage? GetCached(string? url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            lock (_lock) return _cache.TryGetValue(url, out var b) ? b : null;
        }

        // Show url on an Image: cached hit -> immediate; otherwise show placeholder and apply async
        // when the bitmap arrives (only if the image is still bound to this url).
        public static void SetSource(System.Windows.Controls.Image img, string? url, ImageSource? placeholder = null)
        {
            if (img == null) return;
            // Clearing the wanted URL makes any pending download for this Image discard its
            // result.
            if (string.IsNullOrEmpty(url)) { img.Source = placeholder; img.SetValue(WantedUrlProperty, null); return; }
            // Set before either branch so a later async completion for an older URL sees the
            // mismatch.
            img.SetValue(WantedUrlProperty, url);
            // Non-HTTP sources (pack:// resources, file paths) load directly, skipping the caching/async path.
            if (!url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                try { img.Source = new BitmapImage(new Uri(url)); }
                catch { img.Source = placeholder; }
                return;
            }
            // A miss here falls through to the placeholder, and the real image is applied by
            // ApplyWhenReady.
            var cached = GetCached(url);
            if (cached != null) { img.Source = cached; return; }
            img.Source = placeholder;
            _ = ApplyWhenReady(img, url);
        }

        private static async Task ApplyWhenReady(System.Windows.Controls.Image img, string url)
        {
            BitmapImage? bmp;
            try { bmp = await LoadBitmapAsync(url); } catch { return; }
            if (bmp == null) return;
            try
            {
                // The Image belongs to the UI thread; bmp is frozen, so passing it across threads
                // is allowed.
                img.Dispatcher.Invoke(() =>
                {
                    // only apply if the image still wants this URL (it may have been rebound)
                    if ((string?)img.GetValue(WantedUrlProperty) == url) img.Source = bmp;
                });
            }
            catch { /* dispatcher gone (app shutting down) */ }
        }

        // Shows url in an ImageBrush: cached hit -> immediate; otherwise leaves whatever is set
        // and applies async when the bitmap is ready.
        public static void SetBrush(System.Windows.Media.ImageBrush? brush, string? url)
        {
            if (brush == null || string.IsNullOrEmpty(url)) return;
            var cached = GetCached(url);
            if (cached != null) { brush.ImageSource = cached; return; }
            // No wanted-URL guard for brushes: if the brush is rebound, the last download to
            // finish wins.
            _ = ApplyBrushWhenReady(brush, url);
        }

        private static async Task ApplyBrushWhenReady(System.Windows.Media.ImageBrush brush, string url)
        {
            BitmapImage? bmp;
            try { bmp = await LoadBitmapAsync(url); } catch { return; }
            if (bmp == null) return;
            try
            {
                brush.Dispatcher.Invoke(() => { brush.ImageSource = bmp; });
            }
            catch { /* dispatcher gone (app shutting down) */ }
        }

        // Cached first, then an in-flight task if one exists (dedup), else download+decode+cache.
        public static Task<BitmapImage?> LoadBitmapAsync(string? url)
        {
            if (string.IsNullOrEmpty(url)) return Task.FromResult<BitmapImage?>(null);
            var cached = GetCached(url);
            if (cached != null) return Task.FromResult<BitmapImage?>(cached);
            lock (_lock)
            {
                // Checked again under the lock because the download may have finished since
                // GetCached; otherwise a second download could start.
                if (_cache.TryGetValue(url, out cached)) return Task.FromResult<BitmapImage?>(cached);
                if (_inflight.TryGetValue(url, out var inflight)) return inflight;
                // DownloadAndDecode awaits before reaching its finally, so its removal from
                // _inflight cannot run before the task is stored here under the lock.
                var task = DownloadAndDecode(url);
                _inflight[url] = task;
                return task;
            }
        }

        private static async Task<BitmapImage?> DownloadAndDecode(string url)
        {
            try
            {
                // One retry on transient failure (failures are deliberately not cached).
                byte[]? bytes = null;
                // At most two attempts. An empty response also counts as a miss and is retried;
                // the 300 ms pause follows only a thrown first attempt.
                for (int attempt = 0; attempt < 2 && (bytes == null || bytes.Length == 0); attempt++)
                {
                    bool failed = false;
                    try { bytes = await _http.GetByteArrayAsync(url).ConfigureAwait(false); }
                    catch { failed = true; /* treated as transient */ }
                    if (failed && attempt == 0)
                        await Task.Delay(300).ConfigureAwait(false);
                }
                if (bytes == null || bytes.Length == 0) return null;
                var bmp = new BitmapImage();
                using (var ms = new MemoryStream(bytes))
                {
                    bmp.BeginInit();
                    // OnLoad decodes everything during EndInit, so the memory stream can be
                    // disposed right after.
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    bmp.StreamSource = ms;
                    bmp.EndInit();
                }
                // Freezing lets this bitmap, decoded on a pool thread, be assigned to controls on
                // the UI thread.
                bmp.Freeze();                                          // cross-thread safe: set on UI thread later
                lock (_lock)
                {
                    if (_cache.Count >= Cap) _cache.Clear();
                    _cache[url] = bmp;
                }
                return bmp;
            }
            catch { return null; }                                     // download/decoding failure: not cached
            finally
            {
                // Runs on success, failure and null alike, so a failed URL can be requested again
                // later.
                lock (_lock) _inflight.Remove(url);
            }
        }

        // Drop a URL from cache + inflight (e.g. avatar replaced with the same path).
        public static void Invalidate(string? url)
        {
            if (string.IsNullOrEmpty(url)) return;
            // Removing the in-flight entry makes the next request start a fresh download. A
            // download already running still stores its result in the cache when it finishes.
            lock (_lock) { _cache.Remove(url); _inflight.Remove(url); }
        }
    }
}
