using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using QuabeVio.Shared.Data.Chat;

namespace QuabeVio.SharedUi.Elements.Chat;

/// <summary>
/// Renders chat text with :shortcode: spans swapped for emotes. Two entry points: into a
/// TextBlock's inlines for display, or as flat plain text for clipboard copies.
/// </summary>
public static class EmoteRenderer
{
  /// <summary>":emote:" spans in plain text.</summary>
  private static readonly Regex ColonPattern =
    new(@":([A-Za-z0-9_]{2,32}):", RegexOptions.Compiled);

  /// <summary>
  /// Built lazily from the catalog's triggers; null until first use.
  /// </summary>
  private static Regex _combinedPattern;

  /// <summary>Trigger + shortcode parsing as ONE alternation regex - linear in the text instead
  /// of (1 + triggers) linear passes. Longest trigger first, so a prefix trigger (":" vs ":)")
  /// can't split its longer sibling. Rebuilt only when the catalog itself mutates.</summary>
  private static int _combinedPatternVersion = -1;
  private static readonly object _combinedPatternLock = new();

  /// <summary>Bare Twitch channel URLs -> clickable separate links.</summary>
  private static readonly Regex TwitchLink = new(@"(?<![\w./])(?:https?://)?(?:www\.)?twitch\.tv/([A-Za-z0-9_]{3,25})(?![\w/])",
    RegexOptions.IgnoreCase | RegexOptions.Compiled);

  private static Regex GetCombinedPattern()
  {
    // Version is read once so the built pattern is tagged with the catalog state it was actually
    // built from.
    int wantedVersion = EmoteCatalog.Version;
    var current = _combinedPattern;
    if (current != null && _combinedPatternVersion == wantedVersion)
      return current;
    lock (_combinedPatternLock)
    {
      // Re-checked under the lock so threads that raced past the first check build the pattern
      // only once.
      if (_combinedPattern != null && _combinedPatternVersion == wantedVersion)
        return _combinedPattern;
      var triggers = new List<string>(EmoteCatalog.ByTextTrigger.Keys);
      // Without longest-first, the alternation would take a shorter trigger and leave the rest of
      // a longer one as text.
      triggers.Sort((a, b) => b.Length.CompareTo(a.Length));
      var sb = new StringBuilder();
      sb.Append("(?:");
      // Listed before triggers, so a ":" trigger cannot steal the opening colon of a shortcode;
      // group 1 is "+" for big, group 2 the id.
      sb.Append(@":(\+?)([A-Za-z0-9_]{2,32}):"); // :id: or :+id: (big)
      foreach (var trigger in triggers)
      {
        sb.Append('|');
        sb.Append(Regex.Escape(trigger));
      }
      sb.Append(')');
      _combinedPattern = new Regex(sb.ToString(), RegexOptions.Compiled);
      _combinedPatternVersion = wantedVersion;
      return _combinedPattern;
    }
  }

  /// <summary>Shared clickable Twitch.tv hyperlink.</summary>
  private static Hyperlink BuildTwitchLink(string shown, string channel)
  {
    // Lower-cased so the same channel always yields one URL whatever casing the message used.
    string url = "https://twitch.tv/" + channel.ToLowerInvariant();
    var link = new Hyperlink(new Run(shown))
    {
      Foreground = new SolidColorBrush(Color.FromRgb(0xBF, 0x94, 0xFF)), // Twitch brand purple
      Cursor = System.Windows.Input.Cursors.Hand,
      ToolTip = url
    };
    link.PreviewMouseLeftButtonDown += (_, e) =>
    {
      // Handled first so the click does not also reach the surrounding message control.
      e.Handled = true;
      try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = url, UseShellExecute = true }); }
      catch { /* no browser handler: nothing sane to do in-game */ }
    };
    return link;
  }

  public static void RenderInto(TextBlock block, string text, string senderUuid)
  {
    block.Inlines.Clear();
    // Clearing both keeps leftovers from a previous render, whichever way it was filled, from
    // showing.
    block.Text = "";
    if (string.IsNullOrEmpty(text))
      return;
    // Glyphs must become shortcodes first, or the combined pattern would never see them.
    text = EmoteCatalog.ReplaceUnicodeWithShortcodes(text); // :) glyphs -> shortcodes, before any parsing
    if (!EmitWithLinks(block.Inlines, text, block.FontSize, senderUuid))
      block.Text = text;
  }

  public static void RenderInto(InlineCollection target, string text, double fontSize, string senderUuid)
  {
    target.Clear();
    if (string.IsNullOrEmpty(text))
      return;
    text = EmoteCatalog.ReplaceUnicodeWithShortcodes(text);
    if (!EmitWithLinks(target, text, fontSize, senderUuid))
      target.Add(new Run(text));
  }

  private static bool EmitWithLinks(InlineCollection target, string text, double fontSize, string senderUuid)
  {
    // A shared one-element array so the single big-emote allowance is counted across every plain
    // segment between links.
    var left = new[] { 1 }; // at most one big emote per message
    var links = TwitchLink.Matches(text);
    if (links.Count == 0)
      return Emit(target, text, fontSize, senderUuid, left); // emoji-only fast path
    int cursor = 0;
    foreach (Match link in links)
    {
      if (link.Index > cursor)
        EmitPlain(target, text.Substring(cursor, link.Index - cursor), fontSize, senderUuid, left);
      // The link text is shown verbatim; only the channel group builds the URL.
      target.Add(BuildTwitchLink(link.Value, link.Groups[1].Value));
      cursor = link.Index + link.Length;
    }
    if (cursor < text.Length)
      EmitPlain(target, text.Substring(cursor), fontSize, senderUuid, left);
    return true;
  }

  private static void EmitPlain(InlineCollection target, string text, double fontSize, string senderUuid, int[] bigLeft)
  {
    if (!Emit(target, text, fontSize, senderUuid, bigLeft))
      target.Add(new Run(text));
  }

  /// <summary>Returns false when no emote token found - callers keep plain text.</summary>
  private static bool Emit(InlineCollection target, string text, double fontSize, string senderUuid, int[] bigLeft)
  {
    // Unknown or unusable tokens fall through and stay inside the surrounding plain runs.
    var matches = GetCombinedPattern().Matches(text);
    if (matches.Count == 0)
      return false;

    int cursor = 0;
    foreach (Match match in matches)
    {
      EmoteCatalog.Emote emote = default;
      bool found = false;
      bool big = false;
      if (match.Groups[2].Success)
      {
        // :id: renders normal, :+id: big.
        found = EmoteCatalog.TryGet(match.Groups[2].Value, out emote);
        // Past the one allowed per message, later :+id: tokens render at normal size.
        big = match.Groups[1].Length > 0;
      }
      else
      {
        found = EmoteCatalog.ByTextTrigger.TryGetValue(match.Value, out emote);
      }
      // A restricted emote the sender may not use is left as literal text, not removed.
      if (found && emote.UsableBy(senderUuid))
      {
        if (match.Index > cursor)
          target.Add(new Run(text.Substring(cursor, match.Index - cursor)));
        if (big)
        {
          if (bigLeft[0] > 0) bigLeft[0]--; else big = false;
        }
        target.Add(BuildInline(emote, fontSize, big));
        cursor = match.Index + match.Length;
      }
    }
    if (cursor < text.Length)
      target.Add(new Run(text.Substring(cursor)));
    return true;
  }

  /// <summary>Per-emote tooltip: the first ")"-style trigger when there is one, otherwise
  /// the :shortcode: - whatever the user would actually type.</summary>
  private static string TooltipFor(EmoteCatalog.Emote emote)
  {
    if (emote.TextTriggers is { Count: > 0 })
      return emote.TextTriggers[0];
    return ":" + emote.Shortcode + ":";
  }

  private static Inline BuildInline(EmoteCatalog.Emote emote, double surroundingFontSize, bool big = false)
  {
    string tooltip = TooltipFor(emote);
    // Big renders at three times the size; an image is 1.4 × font size, e.g. 14 pt gives 19.6, or
    // 58.8 big.
    double s = big ? 3.0 : 1.0;
    if (emote.IsImage)
    {
      // Image emote: a WPF Image pill sized to the surrounding text.
      var image = new Image
      {
        Source = EmoteImageCache.Get(emote.PackUri), // decoded once, shared by every pill
        Width = surroundingFontSize * 1.4 * s,
        Height = surroundingFontSize * 1.4 * s,
        Stretch = Stretch.Uniform,
        VerticalAlignment = System.Windows.VerticalAlignment.Center,
        ToolTip = tooltip
      };
      var container = new InlineUIContainer(image);
      container.BaselineAlignment = System.Windows.BaselineAlignment.Center;
      return container;
    }

    var run = new Run(emote.Glyph)
    {
      FontFamily = new FontFamily("Segoe UI Emoji")
    };
    if (big)
      run.FontSize = surroundingFontSize * 3.0;
    run.ToolTip = tooltip; // the :shortcode: pill hovers like an image emote's
    return run;
  }

  /// <summary>
  /// Flat plain-text version for clipboard copies: image emotes collapse to their
  /// :shortcode: form, unicode emotes to their glyph.
  /// </summary>
  public static string ToPlainText(string text)
  {
    if (string.IsNullOrEmpty(text))
      return text ?? "";
    // Shrink runs before the shortcode pass; ColonPattern has no "+", so ":+id:" forms would
    // otherwise stay verbatim.
    text = BigEmotes.Shrink(text);
    return ColonPattern.Replace(text, match =>
      EmoteCatalog.TryGet(match.Groups[1].Value, out var emote)
        ? (emote.IsImage ? ":" + emote.Shortcode + ":" : emote.Glyph)
        : match.Value);
  }
}
