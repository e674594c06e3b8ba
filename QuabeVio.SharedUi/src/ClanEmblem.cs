/*
 * Builds a fixed-size clan shield that ignores the mouse. It has a gradient-filled banner outline,
 * an inner trim on larger sizes, and a glyph chosen by emblem key, coloured from two hex strings
 * that fall back to defaults. Build parses the two banner geometries once. It then resolves both
 * colours with ParseColor and takes brushes and glyph geometry from static caches, keyed by colour
 * or by normalised emblem name, so repeated emblems share the same frozen objects. For wraps the
 * constructor for a clan summary and passes nulls through when the clan is absent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using QuabeVio.Shared.Data.Achievements;
using QuabeVio.Shared.Data.Clans;

namespace QuabeVio.SharedUi.Elements;

public class ClanEmblem : UserControl
{
    private const string BannerPath = "M2.4,1.2 H21.6 V3.4 H20.6 V16.4 L12,22.8 L3.4,16.4 V3.4 H2.4 Z";
    private const string InnerPath = "M4.6,4.2 H19.4 V15.8 L12,21.3 L4.6,15.8 Z";

    /// <summary>
    /// These static caches are shared by every instance and hold only frozen objects, which lets
    /// one brush or geometry be reused across many element trees.
    /// </summary>
    private static readonly Dictionary<string, Geometry> EmblemCache = new();
    private static readonly Dictionary<string, Brush> BrushCache = new();
    /// <summary>
    /// Parsed lazily on the first Build and reused by all later ones.
    /// </summary>
    private static Geometry? _banner;
    private static Geometry? _inner;

    /// <summary>
    /// Hit testing is off, so mouse input passes to whatever lies under the emblem.
    /// </summary>
    public ClanEmblem(string? emblem, string? primaryHex, string? secondaryHex, double size = 24)
    {
        Width = size;
        Height = size;
        IsHitTestVisible = false;
        Content = Build(emblem, primaryHex, secondaryHex, size);
    }

    public static ClanEmblem For(ClanSummary? clan, double size = 24)
        => new(clan?.Emblem, clan?.ColorPrimary, clan?.ColorSecondary, size);

    /// <summary>
    /// Returns the object unchanged when it cannot be frozen, so callers never need to check.
    /// </summary>
    private static T Frozen<T>(T f) where T : Freezable
    {
        if (f.CanFreeze) { f.Freeze(); }
        return f;
    }

    internal static Color ParseColor(string? hex, Color fallback)
    {
        try
        {
            // Only the "#RRGGBB" form is tried, so "#AARRGGBB", "#RGB" and named colours get the
            // fallback. A malformed value such as "#zzzzzz" throws inside ConvertFromString, and
            // the catch turns that into the fallback.
            if (!string.IsNullOrEmpty(hex) && hex.StartsWith("#") && hex.Length == 7)
            {
                return (Color)ColorConverter.ConvertFromString(hex);
            }
        }
        catch { }
        return fallback;
    }

    private static Brush Solid(Color c)
    {
        // Color's text form is "#AARRGGBB", and the "s" or "f" prefix keeps a solid brush and a
        // gradient brush of the same colour under separate keys.
        var key = "s" + c;
        if (BrushCache.TryGetValue(key, out var b)) { return b; }
        b = Frozen(new SolidColorBrush(c));
        BrushCache[key] = b;
        return b;
    }

    private static Brush Field(Color c)
    {
        var key = "f" + c;
        if (BrushCache.TryGetValue(key, out var b)) { return b; }
        // The gradient runs from top to bottom: 18% toward white, then the base colour, then 35%
        // toward black. For the default primary (122,31,31) the top stop is (145,71,71) and the
        // bottom stop is (79,20,20).
        var hi = Blend(c, Colors.White, 0.18);
        var lo = Blend(c, Colors.Black, 0.35);
        var g = new GradientStopCollection();
        g.Add(new GradientStop(hi, 0));
        g.Add(new GradientStop(c, 0.5));
        g.Add(new GradientStop(lo, 1));
        b = Frozen(new LinearGradientBrush(g, new Point(0.5, 0), new Point(0.5, 1)));
        BrushCache[key] = b;
        return b;
    }

    /// <summary>
    /// Interpolates each channel linearly and truncates through the byte cast, so t must stay
    /// within 0 to 1. Alpha is dropped, so the result is always opaque.
    /// </summary>
    private static Color Blend(Color a, Color b, double t) => Color.FromRgb(
        (byte)(a.R + (b.R - a.R) * t),
        (byte)(a.G + (b.G - a.G) * t),
        (byte)(a.B + (b.B - a.B) * t));

    /// <summary>
    /// The key is normalised before the lookup so aliases share one cache entry. Unknown keys draw
    /// the "disc" shape, and that shape is cached under the requested key.
    /// </summary>
    private static Geometry EmblemGeometry(string? key)
    {
        key = ClanEmblems.NormaliseEmblem(key);
        if (EmblemCache.TryGetValue(key, out var cached)) { return cached; }
        var shape = AchievementIcons.Shapes.TryGetValue(key, out var s) ? s : AchievementIcons.Shapes["disc"];
        var geo = PathGeometry.CreateFromGeometry(Geometry.Parse(shape.Path));
        // With EvenOdd, overlapping subpaths cut holes in the glyph; with Nonzero they fill solid.
        geo.FillRule = shape.EvenOdd ? FillRule.EvenOdd : FillRule.Nonzero;
        var frozen = Frozen(geo);
        EmblemCache[key] = frozen;
        return frozen;
    }

    private static FrameworkElement Build(string? emblem, string? primaryHex, string? secondaryHex, double size)
    {
        _banner ??= Frozen(Geometry.Parse(BannerPath));
        _inner ??= Frozen(Geometry.Parse(InnerPath));

        // The default colours are used when a hex value is missing or unparseable.
        var primary = ParseColor(primaryHex, Color.FromRgb(122, 31, 31));
        var secondary = ParseColor(secondaryHex, Color.FromRgb(212, 165, 116));

        var grid = new Grid { Width = size, Height = size };

        // At size 24 the stroke is 0.7 with no shadow; at 48 the stroke is 1.2 and the drop shadow
        // is added.
        var field = new Path
        {
            Data = _banner,
            Stretch = Stretch.Uniform,
            Fill = Field(primary),
            Stroke = Solid(Color.FromArgb(0xB0, 10, 8, 6)),
            StrokeThickness = size >= 40 ? 1.2 : 0.7,
            StrokeLineJoin = PenLineJoin.Round,
            Effect = size >= 32 ? new DropShadowEffect
            {
                ShadowDepth = 1.5,
                BlurRadius = 6,
                Opacity = 0.55,
                Color = Colors.Black
            } : null
        };
        grid.Children.Add(field);

        // The trim appears only from size 28 up and is drawn in the secondary colour at alpha
        // 0x66. Its margins scale with size: at 40 they are 7.6 at the sides, 6.8 at the top and 2
        // at the bottom.
        if (size >= 28)
        {
            var inner = new Path
            {
                Data = _inner,
                Stretch = Stretch.Uniform,
                Margin = new Thickness(size * 0.19, size * 0.17, size * 0.19, size * 0.05),
                Stroke = Solid(Color.FromArgb(0x66, secondary.R, secondary.G, secondary.B)),
                StrokeThickness = size >= 64 ? 1.2 : 0.8,
                Fill = Brushes.Transparent
            };
            grid.Children.Add(inner);
        }

        var emblemShape = EmblemGeometry(emblem);
        // The grid draws children in the order they are added, so the glyph lands on top. At size
        // 24 it is an 11.52 square placed 4.8 below the top edge.
        var glyph = new Path
        {
            Data = emblemShape,
            Stretch = Stretch.Uniform,
            Width = size * 0.48,
            Height = size * 0.48,
            HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Top,
            Margin = new Thickness(0, size * 0.20, 0, 0),
            Fill = Solid(secondary)
        };
        grid.Children.Add(glyph);

        return grid;
    }
}
