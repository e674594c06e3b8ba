using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System;

namespace QuabeVio.SharedUi.Elements.Chat;

/// <summary>
/// The client's emote catalog: which :shortcode: pills to render. The renderer and picker
/// only ever ask this catalog.
/// </summary>
public static class EmoteCatalog
{
  /// <summary>
  /// Immutable value type; a default instance has null strings and null TextTriggers, which is why
  /// callers check TryGet's result before use.
  /// </summary>
  public readonly struct Emote
  {
    /// <summary>The :x: code that identifies and renders this emote.</summary>
    public readonly string Shortcode;
    /// <summary>Set for image emotes: a pack URI (pack://...), resolved at render time.</summary>
    public readonly string PackUri;
    /// <summary>Set for unicode-glyph emotes.</summary>
    public readonly string Glyph;
    /// <summary>Picker grouping.</summary>
    public readonly string Category;
    /// <summary>Text triggers (":)" etc.) that also render as this emote.</summary>
    public readonly IReadOnlyList<string> TextTriggers;
    /// <summary>Non-empty: a server-verified donor emote, usable by this uuid only.</summary>
    public readonly string OwnerUuid;
    /// <summary>Non-empty: a clan emote, usable by current members of this clan id only.</summary>
    public readonly string ClanId;

    /// <summary>
    /// An emote is an image exactly when PackUri is non-empty; otherwise Glyph is rendered.
    /// </summary>
    public bool IsImage => !string.IsNullOrEmpty(PackUri);

    public Emote(string shortcode, string packUri, string glyph, string category,
      IReadOnlyList<string> textTriggers = null, string ownerUuid = "", string clanId = "")
    {
      Shortcode = shortcode;
      PackUri = packUri;
      Glyph = glyph;
      Category = category;
      // Null triggers and restriction fields are normalised so UsableBy and trigger lookups never
      // see null.
      TextTriggers = textTriggers ?? Array.Empty<string>();
      OwnerUuid = ownerUuid ?? "";
      ClanId = clanId ?? "";
    }

    /// <summary>True if senderUuid may use this emote: unrestricted, or a member of its clan.
    /// Display-side only - never gates sending.</summary>
    public bool UsableBy(string senderUuid)
    {
      // A clan restriction takes precedence over OwnerUuid, so a clan emote's uploader gets no
      // extra right to it and must still be a member; an empty sender never qualifies.
      if (!string.IsNullOrEmpty(ClanId))
        return !string.IsNullOrEmpty(senderUuid) && IsClanMember(ClanId, senderUuid);
      // Unrestricted when OwnerUuid is empty; otherwise only the matching uuid, compared
      // case-insensitively.
      return string.IsNullOrEmpty(OwnerUuid)
        || string.Equals(OwnerUuid, senderUuid, StringComparison.OrdinalIgnoreCase);
    }
  }

  /// <summary>
  /// Shortcodes are case-insensitive, so ":Smile:" and ":smile:" resolve to the same emote.
  /// </summary>
  private static readonly Dictionary<string, Emote> _byShortcode = new(StringComparer.OrdinalIgnoreCase);
  /// <summary>
  /// Registration order, kept for the picker; holds each shortcode once because Register skips
  /// duplicates.
  /// </summary>
  private static readonly List<Emote> _ordered = new();
  /// <summary>Text triggers such as ":)" -> the emote they stand for.</summary>
  private static readonly Dictionary<string, Emote> _byTextTrigger = new(StringComparer.OrdinalIgnoreCase);

  /// <summary>Bumps on every catalog mutation - lets consumers cache their scanners.</summary>
  private static int _version;
  /// <summary>
  /// Consumers compare this against a cached value to know when to rebuild derived data such as the
  /// combined regex.
  /// </summary>
  public static int Version => _version;

  public static IReadOnlyDictionary<string, Emote> ByTextTrigger => _byTextTrigger;

  public static IReadOnlyList<Emote> All => _ordered;

  public static bool TryGet(string shortcode, out Emote emote)
    => _byShortcode.TryGetValue(shortcode, out emote);

  /// <summary>Server-verified donor shortcodes this client owns.</summary>
  public static readonly HashSet<string> OwnDonorShortcodes = new(StringComparer.OrdinalIgnoreCase);

  /// <summary>Clan id -> member uuids.</summary>
  private static Dictionary<string, HashSet<string>> _clanMembers
    = new(StringComparer.OrdinalIgnoreCase);

  /// <summary>
  /// Null clan id or uuid is treated as empty, so it never throws and only matches an empty-keyed
  /// entry.
  /// </summary>
  public static bool IsClanMember(string clanId, string uuid)
    => _clanMembers.TryGetValue(clanId ?? "", out var set) && set.Contains(uuid ?? "");

  public static void SetClanMembers(Dictionary<string, List<string>> members)
  {
    // Builds a fresh dictionary and swaps the reference in one assignment, so readers see either
    // the old or the new membership, never a half-filled one.
    var copy = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
    foreach (var kv in members ?? new Dictionary<string, List<string>>())
      copy[kv.Key] = new HashSet<string>(kv.Value ?? new List<string>(), StringComparer.OrdinalIgnoreCase);
    _clanMembers = copy;
    // Membership changes what renders, so the version bumps even though no emote was added.
    _version++;
  }

  // Unicode glyphs that are sent as their :shortcode: instead.
  private static readonly Dictionary<string, string> _glyphToShortcode = new()
  {
    ["😀"] = "smile", ["😂"] = "laugh", ["😉"] = "wink", ["😢"] = "sad", ["😠"] = "angry",
    ["👍"] = "thumbsup", ["👎"] = "thumbsdown", ["👏"] = "clap", ["🔥"] = "fire", ["❤"] = "heart",
    ["⚔"] = "sword", ["👑"] = "crown", ["💍"] = "ring", ["🛡"] = "shield", ["🎮"] = "gg",
  };

  /// <summary>One of the known glyphs, followed by any skin-tone modifiers or variation
  /// selectors, which are dropped along with it.</summary>
  private static readonly Regex _unicodeEmotePattern = new(
    "(" + string.Join("|", _glyphToShortcode.Keys.Select(Regex.Escape)) + ")"
    + @"(?:\uD83C[\uDFFB-\uDFFF]|[\uFE0E\uFE0F])*",
    RegexOptions.Compiled);

  /// <summary>Shortcode-only sending: known emoji glyphs in the text become their
  /// :shortcode: (e.g. :smile:).</summary>
  public static string ReplaceUnicodeWithShortcodes(string text)
  {
    // Null comes back as empty so callers can always parse the result.
    if (string.IsNullOrEmpty(text))
      return text ?? "";
    // Group 1 is the bare glyph, always a key of the table; trailing modifiers in the whole match
    // are discarded. E.g. "👍🏽" becomes ":thumbsup:".
    return _unicodeEmotePattern.Replace(
      text, m => ":" + _glyphToShortcode[m.Groups[1].Value] + ":");
  }

  /// <summary>Image emote: a pack URI rendered as an inline image pill.</summary>
  public static void RegisterImage(string shortcode, string packUri, string category,
    params string[] textTriggers)
  {
    Register(new Emote(shortcode, packUri, "", category, textTriggers));
  }

  /// <summary>Server-verified donor image emote, locked to one uuid: it only renders in
  /// that owner's messages.</summary>
  public static void RegisterDonorImage(string shortcode, string packUri, string ownerUuid)
  {
    Register(new Emote(shortcode, packUri, "", "Donor", null, ownerUuid));
  }

  /// <summary>Server-verified clan image emote, usable by members of clanId only.</summary>
  public static void RegisterClanImage(string shortcode, string packUri, string clanId,
    string uploaderUuid)
  {
    // The uploader is stored as OwnerUuid, but UsableBy checks clan membership first, so it has no
    // effect on usability.
    Register(new Emote(shortcode, packUri, "", "Clan", null, uploaderUuid, clanId));
  }

  /// <summary>Unicode-glyph emote: glyph rendered inline.</summary>
  public static void RegisterGlyph(string shortcode, string glyph, string category,
    params string[] textTriggers)
  {
    Register(new Emote(shortcode, "", glyph, category, textTriggers));
  }

  /// <summary>
  /// Not synchronised; registration is expected from one thread, while Version lets readers notice
  /// changes.
  /// </summary>
  private static void Register(Emote emote)
  {
    // First registration wins - a later emote with the same shortcode simply doesn't take over.
    if (_byShortcode.ContainsKey(emote.Shortcode))
      return;
    _byShortcode[emote.Shortcode] = emote;
    _ordered.Add(emote);
    // Triggers are also first-come: a trigger already claimed by an earlier emote stays with it.
    if (emote.TextTriggers != null)
      foreach (var trigger in emote.TextTriggers)
        if (!string.IsNullOrEmpty(trigger) && !_byTextTrigger.ContainsKey(trigger))
          _byTextTrigger[trigger] = emote;
    _version++;
  }
}
