/*
 * Builds a square achievement badge: an icon geometry filled with a vertical tier gradient,
 * outlined by a thin dark rim, and either faded when locked or given a tier-colored glow. The
 * constructor takes its geometry, fill and glow from three static memo dictionaries, so badges
 * with the same icon key or tier reuse one frozen object. Tiers are clamped before lookup, so
 * out-of-range tiers share the clamped tier's entries.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using QuabeVio.Shared.API;
using QuabeVio.Shared.Data.Achievements;
using QuabeVio.Shared.Data.Accounts;
using AchievementTiers = QuabeVio.Shared.Data.Achievements.AchievementTiers;

namespace QuabeVio.SharedUi.Elements
{
    // A tiered achievement medal: the achievement's icon glyph filled with the tier's
    // metallic gradient, glowing when earned and faded when locked.
    public class AchievementBadge : System.Windows.Controls.UserControl
    {
        private static readonly Dictionary<int, Brush> FillCache = new();
        private static readonly Dictionary<int, Effect> GlowCache = new();
        private static readonly Dictionary<string, Geometry> GeoCache = new();
        /// <summary>
        /// One lock guards all three caches, so lookups and inserts into any of them are
        /// serialized.
        /// </summary>
        private static readonly object CacheLock = new();
        private static readonly Brush RimBrush = Frozen(new SolidColorBrush(Color.FromArgb(153, 16, 12, 6)));

        /// <summary>
        /// A frozen object is immutable and usable from any thread; objects that cannot freeze come
        /// back unfrozen.
        /// </summary>
        private static T Frozen<T>(T freezable) where T : Freezable
        {
            if (freezable.CanFreeze) freezable.Freeze();
            return freezable;
        }

        private static System.Windows.Media.Color Parse(string hex)
            => (Color)ColorConverter.ConvertFromString(hex);

        // Tier-ramp linear gradient (3 stops, vertical), memoized per tier.
        private static System.Windows.Media.Brush FillFor(int tier)
        {
            // The cache key is the clamped tier, so raw tiers that clamp to the same value share
            // one brush.
            tier = AchievementTiers.Clamp(tier);
            lock (CacheLock)
            {
                if (FillCache.TryGetValue(tier, out var cached)) return cached;
                // The fourth ramp element is skipped here; GlowFor uses it as the shadow color.
                var (light, mid, dark, _) = AchievementTiers.Ramp(tier);
                var stops = new GradientStopCollection
                {
                    new GradientStop(Parse(light), 0),
                    new GradientStop(Parse(mid), 0.45),
                    new GradientStop(Parse(dark), 1),
                };
                // Points run top-center to bottom-center in relative coordinates, with the mid
                // color at 45% of the height.
                var brush = Frozen(new LinearGradientBrush(stops, new Point(0.5, 0), new Point(0.5, 1)));
                FillCache[tier] = brush;
                return brush;
            }
        }

        // Soft drop-shadow glow in the tier's glow color, memoized per tier.
        private static Effect GlowFor(int tier)
        {
            tier = AchievementTiers.Clamp(tier);
            lock (CacheLock)
            {
                if (GlowCache.TryGetValue(tier, out var cached)) return cached;
                // Zero depth centers the shadow behind the glyph, so it reads as a glow, not an
                // offset shadow.
                var effect = Frozen(new DropShadowEffect
                {
                    ShadowDepth = 0,
                    BlurRadius = 4,
                    Opacity = 0.75,
                    Color = Parse(AchievementTiers.Ramp(tier).Item4),
                });
                GlowCache[tier] = effect;
                return effect;
            }
        }

        // Geometry for an icon key (via AchievementIcons.ToWpfGeometry), cached so each glyph parses once.
        private static Geometry GeometryFor(string iconKey)
        {
            lock (CacheLock)
            {
                // Null is normalized to the empty string for lookup and storage alike; if parsing
                // throws, nothing is stored.
                if (GeoCache.TryGetValue(iconKey ?? "", out var cached)) return cached;
                var geo = Frozen(Geometry.Parse(AchievementIcons.ToWpfGeometry(iconKey ?? "")));
                GeoCache[iconKey ?? ""] = geo;
                return geo;
            }
        }

        /// <param name="size">Square side length in pixels.</param>
        /// <param name="tooltip">Optional hover tooltip, e.g. "Name: description".</param>
        public AchievementBadge(string iconKey, int tier, double size, string tooltip, bool locked = false)
        {
            Width = size;
            Height = size;
            if (!string.IsNullOrEmpty(tooltip)) ToolTip = tooltip;

            // The 5% margin per side shrinks the stretched glyph, e.g. size 40 leaves a 36 px
            // drawing area.
            var star = new Path
            {
                Stretch = Stretch.Uniform,
                Margin = new Thickness(size * 0.05),   // reserve the outline so the stroke never clips
                Data = GeometryFor(iconKey),
                Fill = FillFor(tier),
                Stroke = RimBrush,
                StrokeThickness = 0.6,
                StrokeLineJoin = PenLineJoin.Round,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
            };
            // Locked badges get reduced opacity and no effect; earned badges get the cached glow.
            if (locked) star.Opacity = 0.28;
            else star.Effect = GlowFor(tier);

            Content = star;
        }
    }
}
