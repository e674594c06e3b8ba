using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.SharedUi.Elements
{
    /// <summary>
    /// Central rules + helpers for how a player's donor status
    /// renders in UI. Badge icon shows for any tier ≥ 1;
    /// everything that lights up as "donor-flavored" (name
    /// colour, glow) is Tier 2 only. Keep the threshold
    /// logic here so every page agrees.
    /// </summary>
    public static class DonorRenderer
    {
        /// <summary>
        /// Tier 2 and above unlocks name colour and glow; every coloured path checks this before
        /// parsing the hex.
        /// </summary>
        public static bool IsTier2(PlayerAccountPublicInfo info) => info.DonorTier >= 2;

        /// <summary>
        /// Any tier of 1 or more counts as a supporter, which is enough for the badge but not for
        /// colouring.
        /// </summary>
        public static bool IsSupporter(PlayerAccountPublicInfo info) => info.DonorTier >= 1;

        /// <summary>
        /// Builds a brush from the donor's stored hex. Returns
        /// null below Tier 2 or on missing / malformed input so
        /// the caller can branch on whether colouring is possible.
        /// </summary>
        public static SolidColorBrush? GetNameBrush(PlayerAccountPublicInfo info)
        {
            if (!IsTier2(info)) return null;
            if (TryParseHex(info.DonorColorHex, out var color)) return new SolidColorBrush(color);
            return null;
        }

        /// <summary>
        /// Sets <see cref="TextBlock.Foreground"/> from the row's
        /// donor color + adds a soft DropShadowEffect to give
        /// the name an aura. Tier 2 only; clears the properties
        /// otherwise (so default styling kicks back in).
        /// </summary>
        public static void Apply(TextBlock? element, PlayerAccountPublicInfo info)
        {
            if (element is null) return;
            // A Tier 2 row with an unparseable hex is treated like a non-donor, so stale colour or
            // glow from a reused element is cleared.
            if (!IsTier2(info) || !TryParseHex(info.DonorColorHex, out var color))
            {
                element.ClearValue(TextBlock.ForegroundProperty);
                element.ClearValue(System.Windows.UIElement.EffectProperty);
                return;
            }

            // A fresh brush per call keeps one element's later animations from touching another's
            // foreground.
            element.Foreground = new SolidColorBrush(color);
            element.Effect = MakeGlow(color);
        }

        /// <summary>
        /// Apply a donor color to an inline <see cref="Run"/>
        /// (e.g. a player's name inside a chat message that's
        /// composed via the inline span tree). Only the
        /// foreground is set; no aura effect.
        /// </summary>
        public static void Apply(Run? run, PlayerAccountPublicInfo info)
        {
            if (run is null) return;
            // Clearing rather than leaving the old value matters when a Run is reused for a
            // different player.
            if (!IsTier2(info) || !TryParseHex(info.DonorColorHex, out var color))
            {
                run.ClearValue(TextElement.ForegroundProperty);
                return;
            }
            run.Foreground = new SolidColorBrush(color);
        }

        /// <summary>
        /// Apply just the soft-glow effect from the donor
        /// color without overriding the foreground. Tier 2
        /// only; clears the effect otherwise.
        /// </summary>
        public static void ApplyGlow(TextBlock? element, PlayerAccountPublicInfo info)
        {
            if (element is null) return;
            if (!IsTier2(info) || !TryParseHex(info.DonorColorHex, out var color))
            {
                element.ClearValue(System.Windows.UIElement.EffectProperty);
                return;
            }
            element.Effect = MakeGlow(color);
        }

        /// <summary>
        /// Build a DonorBadge ready to drop into any container.
        /// Visible for Tier 1 and Tier 2. Returns null for
        /// non-supporters.
        ///
        /// The badge is 16px square. Tier 2 swaps in the
        /// donor's chosen hex via <see cref="DonorBadge.SetBadgeColor"/>.
        /// </summary>
        public static DonorBadge? MakeBadge(PlayerAccountPublicInfo info)
        {
            if (!IsSupporter(info)) return null;
            var badge = new DonorBadge
            {
                Margin = new System.Windows.Thickness(0, 0, 2, 0),
                Width = 16,
                Height = 16
            };
            // A Tier 2 donor with a bad hex still gets the badge, just in its default colour.
            if (IsTier2(info) && TryParseHex(info.DonorColorHex, out var color))
                badge.SetBadgeColor(color);
            return badge;
        }

        /// <summary>Builds the standard donor aura effect — used by Apply().</summary>
        public static DropShadowEffect MakeGlow(Color color)
        {
            // ShadowDepth 0 centres the shadow under the text, so it reads as an even halo rather
            // than an offset drop.
            return new DropShadowEffect
            {
                Color = color,
                BlurRadius = 8,
                ShadowDepth = 0,
                Opacity = 0.6,
                Direction = 0
            };
        }

        public static bool TryParseHex(string? hex, out Color color)
        {
            color = default;
            // Only the "#RRGGBB" shape is accepted; "#AARRGGBB", named colours and short forms are
            // rejected before the converter sees them.
            if (string.IsNullOrEmpty(hex) || hex.Length != 7 || hex[0] != '#') return false;
            try
            {
                // ColorConverter throws on strings it cannot read, so the catch below turns that
                // into a false return.
                var parsed = ColorConverter.ConvertFromString(hex);
                if (parsed is Color c)
                {
                    color = c;
                    return true;
                }
            }
            catch
            {
                // fall through — false return on bad input.
            }
            return false;
        }
    }
}
