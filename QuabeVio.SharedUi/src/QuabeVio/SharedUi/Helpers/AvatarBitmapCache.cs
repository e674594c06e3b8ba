using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace QuabeVio.SharedUi.Helpers
{
    // Caches avatar BitmapImages by absolute URL, capped (clears when exceeding Cap).
    public static class AvatarBitmapCache
    {
        /// <summary>
        /// When full, the whole map is dropped rather than the oldest entry evicted. For example,
        /// adding the 501st URL leaves one entry.
        /// </summary>
        private const int Cap = 500;
        private static readonly object _lock = new();
        private static readonly Dictionary<string, BitmapImage> _cache = new();

        // Synchronous get; returns a cached BitmapImage or creates a new one.
        // Returns null if url is empty. Swallows creation errors (e.g. malformed URL).
        public static BitmapImage? Get(string? url)
        {
            // An empty or null URL is never cached and returns null.
            if (string.IsNullOrEmpty(url)) return null;
            lock (_lock)
            {
                if (_cache.TryGetValue(url, out var cached)) return cached;
            }

            BitmapImage bmp;
            // Created outside the lock, so two racing callers for the same URL may both build a
            // bitmap; the later one overwrites the entry, and each caller keeps the one it built.
            try { bmp = new BitmapImage(new Uri(url)); }
            catch { return null; }

            lock (_lock)
            {
                if (_cache.Count >= Cap) _cache.Clear();
                _cache[url] = bmp;
            }
            return bmp;
        }

        // Remove a URL from the cache (e.g. after uploading a new avatar with the same path).
        public static void Invalidate(string? url)
        {
            if (string.IsNullOrEmpty(url)) return;
            lock (_lock) { _cache.Remove(url); }
        }
    }
}
