/*
 * Writes a player's name with an optional clan tag in front. The tag is either plain bracketed
 * text or, for supporter styles, an embedded visual with a badge. The TextBlock overload rebuilds
 * all inlines. The Run overload edits the run in place and keeps at most one marked tag inline
 * just before it, so it can be called again on the same run. TagInline picks the plain or styled
 * form from the parsed style, and Styled and TagColor build the visual.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Clans;
using QuabeVio.Shared.Localization;

namespace QuabeVio.SharedUi.Elements;

public static class ClanTagRenderer
{
    /// <summary>
    /// Stored in an inline's Tag so a tag inserted by an earlier call can be found and replaced.
    /// </summary>
    private const string TagMarker = "clan-tag";
    private static readonly Brush TagBrush =
        Freeze(new SolidColorBrush(Color.FromArgb(0xE6, 0xD4, 0xA5, 0x74)));

    private static Brush Freeze(Brush b) { b.Freeze(); return b; }

    public static void SetName(TextBlock target, PlayerAccountPublicInfo info)
    {
        if (target == null) { return; }
        // Assigning Text replaces any earlier inlines, so an old tag disappears.
        var name = info.DisplayName ?? "";
        if (string.IsNullOrEmpty(info.ClanTag))
        {
            target.Text = name;
            return;
        }

        target.Inlines.Clear();
        target.Inlines.Add(TagInline(info.ClanTag!, info.ClanStyle, target.FontSize));
        target.Inlines.Add(new Run(name));
    }

    public static void SetName(Run target, PlayerAccountPublicInfo info)
    {
        if (target == null) { return; }
        // The run is reset to the bare name first, so a tag prefixed into its text on an earlier
        // call does not pile up.
        target.Text = info.DisplayName ?? "";

        var tagInline = target.PreviousInline;
        // True when the inline just before the run is a tag this class inserted earlier.
        var stale = tagInline != null && tagInline.Tag as string == TagMarker;
        var siblings = Siblings(target);

        if (string.IsNullOrEmpty(info.ClanTag))
        {
            if (stale) { siblings?.Remove(tagInline!); }
            return;
        }

        if (stale)
        {
            // A plain old tag with no new style is updated by rewriting its text, without
            // replacing the inline.
            if (tagInline is Run strip && string.IsNullOrEmpty(info.ClanStyle))
            {
                strip.Text = "[" + info.ClanTag + "] ";
                return;
            }
            // When the run has no parent inline collection, the tag goes into the run's own text,
            // giving "[ABC] Name".
            if (siblings != null)
            {
                siblings.Remove(tagInline!);
            }
            else
            {
                target.Text = "[" + info.ClanTag + "] " + target.Text;
                return;
            }
        }
        else if (siblings == null)
        {
            target.Text = "[" + info.ClanTag + "] " + target.Text;
            return;
        }

        // The marker is set so the next call can find this tag, and the tag is placed directly
        // before the name run.
        var tag = TagInline(info.ClanTag!, info.ClanStyle, target.FontSize);
        tag.Tag = TagMarker;
        siblings.InsertBefore(target, tag);
    }

    /// <summary>
    /// Tags without supporter styling become a plain gold Run ending in a space. Supporter tags
    /// become an embedded visual; for these, a font size that is NaN or zero or below falls back to
    /// 13.
    /// </summary>
    public static Inline TagInline(string clanTag, string? encodedStyle, double fontSize)
    {
        var style = ClanTagStyle.Parse(encodedStyle);
        if (!style.Supporter)
        {
            var run = new Run("[" + clanTag + "] ")
            {
                Foreground = TagBrush,
                FontWeight = FontWeights.SemiBold
            };
            return run;
        }

        // The trailing gap comes from the panel's margin rather than a space character, and glow
        // is turned off inside text lines.
        var container = new InlineUIContainer(
            Styled(clanTag, style, double.IsNaN(fontSize) || fontSize <= 0 ? 13 : fontSize, true, false))
        {
            BaselineAlignment = System.Windows.BaselineAlignment.Center
        };
        return container;
    }

    /// <summary>
    /// Visual builder: clan tag (styled or plain) plus an optional 'Supporter Clan' badge.
    /// </summary>
    public static FrameworkElement Styled(string clanTag, ClanTagStyle style, double fontSize,
        bool trailingSpace = true, bool allowGlow = true)
    {
        // Bold maps to ExtraBold and anything else to SemiBold. The glow shadow needs both the
        // style flag and allowGlow.
        var brush = TagColor(style);
        var text = new TextBlock
        {
            Text = "[" + clanTag + "]",
            FontSize = fontSize,
            Foreground = new SolidColorBrush(brush),
            FontWeight = style.Bold ? FontWeights.ExtraBold : FontWeights.SemiBold,
            FontStyle = style.Italic ? FontStyles.Italic : FontStyles.Normal,
            VerticalAlignment = VerticalAlignment.Center
        };
        if (style.Glow && allowGlow)
        {
            text.Effect = new DropShadowEffect
            {
                Color = brush,
                BlurRadius = 9,
                ShadowDepth = 0,
                Opacity = 0.85
            };
        }

        // The trailing margin is 0.3 times the font size, so 3.9 at size 13.
        var panel = new StackPanel
        {
            Orientation = System.Windows.Controls.Orientation.Horizontal,
            Margin = new Thickness(0, 0, trailingSpace ? fontSize * 0.3 : 0, 0)
        };
        panel.Children.Add(text);

        if (style.Supporter)
        {
            // At font size 13 the badge is 12.35 across with a 2.6 gap before it.
            panel.Children.Add(new ClanSupporterBadge(fontSize * 0.95)
            {
                Margin = new Thickness(fontSize * 0.2, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                ToolTip = Loc.T("clans.supporterClan")
            });
        }
        return panel;
    }

    /// <summary>
    /// A custom colour is honoured only for supporters. A value that is not hex, or that fails to
    /// convert, gets the default gold, which has the same value as TagBrush.
    /// </summary>
    public static Color TagColor(ClanTagStyle style)
    {
        if (style.Supporter && ClanTagStyle.IsHex(style.Color))
        {
            try { return (Color)ColorConverter.ConvertFromString(style.Color); }
            catch { }
        }
        return Color.FromArgb(0xE6, 0xD4, 0xA5, 0x74);
    }

    /// <summary>
    /// Any other parent, or no parent, gives null, and SetName then falls back to prefixing the tag
    /// into the run's text.
    /// </summary>
    private static InlineCollection? Siblings(Run run) => run.Parent switch
    {
        TextBlock tb => tb.Inlines,
        Span span => span.Inlines,
        Paragraph p => p.Inlines,
        _ => null
    };
}
