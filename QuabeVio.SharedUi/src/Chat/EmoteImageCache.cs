using System;
using System.Collections.Concurrent;
using System.Windows.Media.Imaging;

namespace QuabeVio.SharedUi.Elements.Chat;

/// <summary>
/// Decodes each emote image once, however many messages embed it.
/// </summary>
public static class EmoteImageCache
{
  /// <summary>
  /// Keyed ordinally by the exact pack URI string; differently spelt URIs for the same asset are
  /// decoded separately.
  /// </summary>
  private static readonly ConcurrentDictionary<string, BitmapImage> _cache = new(StringComparer.Ordinal);

  public static BitmapImage Get(string packUri)
  {
    if (string.IsNullOrEmpty(packUri))
      return null;
    // Returns the cached instance even if it is still downloading; the image control updates when
    // it finishes.
    if (_cache.TryGetValue(packUri, out var existing))
      return existing;
    try
    {
      var bmp = new BitmapImage();
      bmp.BeginInit();
      bmp.UriSource = new Uri(packUri, UriKind.Absolute);
      bmp.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
      bmp.CacheOption = BitmapCacheOption.OnLoad; // decode and close the stream up front (desktop app)
      bmp.EndInit();

      // Only a finished bitmap can be frozen, so freezing of an in-flight download is deferred to
      // its completion handler.
      if (bmp.IsDownloading)
      {
        // Still downloading: drop it from the cache again if the download or decode fails,
        // and freeze it once it has completed.
        bmp.DownloadFailed += (_, _) => _cache.TryRemove(packUri, out _);
        bmp.DecodeFailed += (_, _) => _cache.TryRemove(packUri, out _);
        bmp.DownloadCompleted += (_, _) => { if (bmp.CanFreeze) bmp.Freeze(); };
      }
      else if (bmp.CanFreeze)
      {
        bmp.Freeze(); // shared across threads; drops the per-instance change notifications
      }
      // Concurrent first calls may each decode; the last write wins and both results are usable.
      _cache[packUri] = bmp;
      return bmp;
    }
    catch
    {
      // Bad URI strings and decode errors both end up here and are not cached, so a later call
      // retries.
      return null; // missing/undecodable pack asset: caller falls back to the glyph/text
    }
  }
}
