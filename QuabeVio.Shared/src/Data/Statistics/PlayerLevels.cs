using System;

namespace QuabeVio.Shared.Data.Statistics;

/// <summary>
/// The shared player-level table and the presentation of the level
/// insignia. Levels are read from two XP scales of 20 levels each:
/// the armies scale and the account scale.
///
/// EmblemParts(level), RimThickness(level) and HaloAlpha(level)
/// describe one insignia design in a 64 × 72 view box, with the
/// geometry stored as plain SVG path data. A level draws every part
/// the level below it drew, so moving on never makes the insignia
/// lose detail; the rim only grows thicker.
/// </summary>
public static class PlayerLevels
{
    /// <summary>
    /// Upper bound for every level lookup; both XP scales hold exactly this many entries, so
    /// changing it means extending ArmyScale, AccountScale and Colors too.
    /// </summary>
    public const int MaxLevel = 20;
    /// <summary>
    /// Levels up to this use the first track and levels above it use the second; it is also the
    /// level where Halo and Ribbon first appear.
    /// </summary>
    public const int TrackLength = 10;
    
    public enum EmblemPartKind
    {
        /// <summary>
        /// Its path is empty, so a renderer has to draw it from HaloAlpha rather than from path
        /// data.
        /// </summary>
        Halo,      // Drawn from level 10 on; has no static path.
        Body,      // Base hexagon shape.
        /// <summary>
        /// Both rings share this kind, so a renderer cannot tell them apart by kind and has to use
        /// the path.
        /// </summary>
        InnerRing,  // Inner and second rings.
        Ornament,  // Notches, crown and ribbon.
        Rays,       // Outer rays at level 13 and above
        Jewel,      // Top jewel from level 17 on.
    }

    /// <summary>
    /// Size of the insignia view box.
    /// </summary>
    public const double Width = 64;
    public const double Height = 72;
    public const string BodyPath =
        "M32,5 L59,20.5 L59,51.5 L32,67 L5,51.5 L5,20.5 Z";

    private const string InnerPath =
        "M32,11 L53.5,23.5 L53.5,48.5 L32,61 L10.5,48.5 L10.5,23.5 Z";
    private const string NotchesPath =
        "M4.5,30 L0.5,36 L4.5,42 Z M59.5,30 L63.5,36 L59.5,42 Z";
    private const string CrownPath =
        "M24,8 L25,1.5 L28.5,5.5 L32,0 L35.5,5.5 L39,1.5 L40,8 Z";
    private const string RibbonPath =
        "M20,62 L32,71.5 L44,62 L40,62 L32,68 L24,62 Z";
    // The second ring lies between the body hexagon and the inner ring.
    private const string SecondRingPath =
        "M32,8 L56.3,22 L56.3,50 L32,64 L7.7,50 L7.7,22 Z";
    private const string RaysPath =
        "M66,16.5 L58,24.8 L54.8,19.2 Z M66,55.5 L54.8,52.8 L58,47.2 Z M-2,55.5 L9.2,52.8 L6,47.2 Z M-2,16.5 L6,24.8 L9.2,19.2 Z";
    private const string JewelPath =
        "M32,3 L34.2,5.6 L32,8.2 L29.8,5.6 Z";

    /// <summary>
    /// Start of the track the level belongs to: 1 up to TrackLength, TrackLength + 1 above it.
    /// </summary>
    public static int TrackStart(int level) => level <= TrackLength ? 1 : TrackLength + 1;

    /// <summary>
    /// Insignia colour per level, level 1 first.
    /// </summary>
    private static readonly string[] Colors =
    [
        "#8A8F98", "#7E9BB5", "#C98A5A", "#D9704A", "#D5DBE3",
        "#4FBF8A", "#4F8FD6", "#A57BEA", "#E8BE5E", "#9FE2FF",
        "#E5484D", "#F28AC0", "#2CCFC0", "#A6DB5A", "#7189FF",
        "#D488FF", "#FFA24A", "#BFD0FF", "#FFD23F", "#FFF4D6",
    ];

    /// <summary>XP needed for each level of the armies scale, level 1 first.</summary>
    public static readonly long[] ArmyScale =
        [0, 800, 2000, 4000, 8000, 16000, 28000, 48000, 80000, 120000,
         170000, 230000, 300000, 380000, 470000, 570000, 680000, 800000,
         940000, 1100000];

    /// <summary>XP needed for each level of the account-wide scale, level 1 first.</summary>
    public static readonly long[] AccountScale =
        [0, 2000, 5000, 10000, 20000, 40000, 80000, 130000, 200000,
         300000, 400000, 520000, 650000, 800000, 960000, 1140000,
         1330000, 1540000, 1760000, 2000000];

    /// <summary>
    /// XP needed to reach the level on the given scale, which
    /// starts at level 1 with zero. The level is clamped to
    /// 1..MaxLevel.
    /// </summary>
    public static long XpForLevel(int level, long[] scale) =>
        scale[Math.Clamp(level, 1, MaxLevel) - 1];

    /// <summary>
    /// Returns the highest level whose threshold the XP reaches, for example 2500 on ArmyScale
    /// gives level 3 because it passes 2000 but not 4000. Negative XP still gives level 1. The
    /// scale must be ascending, because the loop never stops early and a later smaller entry would
    /// lower the result.
    /// </summary>
    public static int LevelFor(long xp, long[] scale)
    {
        var level = 1;
        // Starts at index 1 because the first entry is zero and level 1 is already the default.
        for (var i = 1; i < scale.Length; i++)
            if (xp >= scale[i]) level = i + 1;
        return level;
    }

    public static bool IsMax(int level) => level >= MaxLevel;

    /// <summary>
    /// Out-of-range levels are clamped, so level 0 gets the level 1 colour and 25 gets the level 20
    /// colour.
    /// </summary>
    public static string ColorHex(int level) => Colors[Math.Clamp(level, 1, MaxLevel) - 1];

    /// <summary>
    /// One insignia piece: its kind and, for the paths, their SVG data — the Halo alone has no static path.
    /// </summary>
    public readonly struct EmblemPart
    {
        public readonly EmblemPartKind Kind;
        public readonly string Path;

        public EmblemPart(EmblemPartKind kind, string path) => (Kind, Path) = (kind, path);
    }

    /// <summary>
    /// The parts a level draws, in drawing order. Every level contains the parts of the level below it.
    /// </summary>
    public static System.Collections.Generic.IReadOnlyList<EmblemPart> EmblemParts(int level)
    {
        var parts = new System.Collections.Generic.List<EmblemPart>();
        // Added first so the halo sits behind everything else drawn.
        if (level >= TrackLength)
            parts.Add(new EmblemPart(EmblemPartKind.Halo, ""));
        
        // Rays reach outside the view box (x from -2 to 66), so they are drawn early and partly
        // covered by the body.
        if (level >= 13)
        parts.Add(new EmblemPart(EmblemPartKind.Rays, RaysPath));

        // The body is always drawn, so even level 1 or lower yields one part.
        parts.Add(new EmblemPart(EmblemPartKind.Body, BodyPath));
        if (level >= 4) parts.Add(new EmblemPart(EmblemPartKind.InnerRing, InnerPath));
        // Drawn after the inner ring but lies outside it, so the two rings do not overlap.
        if (level >= 15) parts.Add(new EmblemPart(EmblemPartKind.InnerRing, SecondRingPath));
        if (level >= 7) parts.Add(new EmblemPart(EmblemPartKind.Ornament, NotchesPath));
        if (level >= 9) parts.Add(new EmblemPart(EmblemPartKind.Ornament, CrownPath));
        if (level >= 17) parts.Add(new EmblemPart(EmblemPartKind.Jewel, JewelPath));
        if (level >= TrackLength) parts.Add(new EmblemPart(EmblemPartKind.Ornament, RibbonPath));
        return parts;
    }

    /// <summary>
    /// Frame thickness: L1-L3 at 2, L4-L6 at 2.5, everything above at 3.
    /// </summary>
    public static double RimThickness(int level) => level < 4 ? 2.0 : level < 7 ? 2.5 : 3.0;

    /// <summary>
    /// Halo opacity: none below TrackLength, then 112 rising by 5 per level, and 180 from MaxLevel on.
    /// </summary>
    public static byte HaloAlpha(int level) => level >= MaxLevel ? (byte)180
        : level < TrackLength ? (byte)0
        : (byte)(112 + (level - TrackLength) * 5);

    /// <summary>
    /// The per-level face wash: none below level 11, then 56 alpha rising by 4 per level up to MaxLevel.
    /// </summary>
    public static byte FaceTintAlpha(int level) =>
        level < TrackLength + 1 ? (byte)0 : (byte)(56 + (Math.Min(level, MaxLevel) - TrackLength - 1) * 4);
}
