/*
 * Builds the studio's cards, chips, labels, action buttons and avatars in code, and turns raw
 * type, game, timestamp, count and byte-size values into display text. Every builder returns a new
 * element styled from the shared palette, and tints come from the Brush helper applied to a
 * palette colour. The type and game codes are handled by plain switches, and unknown codes fall
 * back to a default. The time helpers take Unix milliseconds and treat zero or negative values as
 * "no value".
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuabeVio.SharedUi.Elements;
using QuabeVio.SharedUi.Helpers;
using QuabeVio.Shared.Localization;

namespace QuabeVio.WorkshopStudio.Elements;

/// <summary>
/// Shared widget builders for the cards/modals (action buttons, card, chip, eyebrow, the type/game/avatar
/// treatments), built in code.
/// </summary>
public static class StudioUi
{
    /// <summary>
    /// Palette colours used as bases for tints through Brush; TypeColor hands these out per package
    /// type.
    /// </summary>
    public static readonly System.Windows.Media.Color Gold = System.Windows.Media.Color.FromRgb(0xD4, 0xA5, 0x74);
    public static readonly System.Windows.Media.Color Sky = System.Windows.Media.Color.FromRgb(0x7F, 0xC8, 0xF0);
    public static readonly System.Windows.Media.Color Moss = System.Windows.Media.Color.FromRgb(0x8A, 0xD7, 0x8F);
    public static readonly System.Windows.Media.Color Rose = System.Windows.Media.Color.FromRgb(0xF0, 0x8A, 0x8A);
    public static readonly System.Windows.Media.Color Grey = System.Windows.Media.Color.FromRgb(0x9A, 0xA0, 0xA8);
    public static readonly System.Windows.Media.Color Violet = System.Windows.Media.Color.FromRgb(0xB9, 0x9C, 0xF0);

    public static readonly System.Windows.Media.Brush Text = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xF2, 0xEE, 0xE6));
    /// <summary>
    /// White at decreasing alpha (0xA6, 0x70, 0x1F), so Muted is the most opaque and Line the
    /// faintest.
    /// </summary>
    public static readonly System.Windows.Media.Brush Muted = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xA6, 0xFF, 0xFF, 0xFF));
    public static readonly System.Windows.Media.Brush Subtle = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0x70, 0xFF, 0xFF, 0xFF));
    public static readonly System.Windows.Media.Brush Line = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0x1F, 0xFF, 0xFF, 0xFF));
    public static readonly System.Windows.Media.Brush Surface = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x16, 0x18, 0x1B));
    public static readonly System.Windows.Media.Brush Surface2 = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x1C, 0x1F, 0x23));
    public static readonly System.Windows.Media.Brush Hover = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x22, 0x26, 0x2B));

    /// <summary>
    /// Replaces the colour's own alpha with a, so Brush(Gold, 0x33) is Gold at about 20% opacity; a
    /// new brush is created on every call.
    /// </summary>
    public static SolidColorBrush Brush(System.Windows.Media.Color c, byte a = 255) => new SolidColorBrush(System.Windows.Media.Color.FromArgb(a, c.R, c.G, c.B));

    public static Border Card(UIElement child, double pad = 18) => new Border
    {
        Background = Surface,
        BorderBrush = Line,
        BorderThickness = new Thickness(1),
        CornerRadius = new CornerRadius(10),
        Padding = new Thickness(pad),
        Margin = new Thickness(0, 0, 0, 14),
        Child = child
    };

    public static TextBlock Label(string text, double size = 13, System.Windows.Media.Brush? brush = null, FontWeight? weight = null) => new TextBlock
    {
        Text = text ?? "",
        FontSize = size,
        Foreground = brush ?? Text,
        FontWeight = weight ?? FontWeights.Normal,
        TextWrapping = TextWrapping.Wrap
    };

    public static TextBlock Eyebrow(string text) => new TextBlock
    {
        Text = (text ?? "").ToUpperInvariant(),
        FontSize = 11,
        FontWeight = FontWeights.SemiBold,
        Foreground = Subtle,
        Margin = new Thickness(0, 0, 0, 8)
    };

    /// <summary>
    /// A strong chip raises the fill alpha from 0x1E to 0x33, while the border (0x77) and
    /// full-strength text stay the same; null text becomes an empty chip.
    /// </summary>
    public static Border Chip(string text, System.Windows.Media.Color c, bool strong = false)
    {
        var b = new Border
        {
            Background = Brush(c, strong ? (byte)0x33 : (byte)0x1E),
            BorderBrush = Brush(c, 0x77),
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(9),
            Padding = new Thickness(7, 1, 7, 2),
            Margin = new Thickness(0, 0, 6, 0),
            VerticalAlignment = VerticalAlignment.Center
        };
        b.Child = new TextBlock { Text = (text ?? "").ToUpperInvariant(), FontSize = 9.5, FontWeight = FontWeights.Bold, Foreground = Brush(c) };
        return b;
    }

    // Clickable action button (primary filled / secondary ghost), hover-aware.
    public static Border Action(string text, System.Windows.Media.Color c, bool filled, Action onClick, string automationId = "")
    {
        var tb = new TextBlock
        {
            Text = text,
            FontSize = 12.5,
            FontWeight = FontWeights.SemiBold,
            Foreground = filled
                ? new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x1A, 0x14, 0x08))
                : Brush(c),
        };
        var b = new ClickBorder
        {
            Background = filled ? Brush(c) : Brush(c, 20),
            BorderBrush = Brush(c, 0xAA),
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(7),
            Padding = new Thickness(14, 7, 14, 8),
            Margin = new Thickness(0, 0, 8, 8),
            Cursor = System.Windows.Input.Cursors.Hand,
            Child = tb
        };
        // The accessible name always mirrors the visible text, but an automation id is set only
        // when a non-empty one is passed.
        AutomationProperties.SetName(b, text);
        if (automationId.Length > 0)
            AutomationProperties.SetAutomationId(b, automationId);
        // Hover lifts a ghost button's fill from alpha 20 to 38 and slightly dims a filled one to
        // 0xE0. MouseLeave restores exactly the values used at construction, so changes to the
        // resting background must be made in both places.
        b.MouseEnter += (_, __) => b.Background = filled ? Brush(c, 0xE0) : Brush(c, 38);
        b.MouseLeave += (_, __) => b.Background = filled ? Brush(c) : Brush(c, 20);
        b.Clicked += onClick;
        return b;
    }

    // Uploader avatar: remote image, falling back to the first initial on a neutral disc.
    public static Border Avatar(string uuid, string name, bool hasAvatar, double size)
    {
        // A corner radius of half the size turns the square border into a circle.
        var b = new Border
        {
            Width = size,
            Height = size,
            CornerRadius = new CornerRadius(size / 2),
            Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x3A, 0x3D, 0x45)),
            VerticalAlignment = VerticalAlignment.Center
        };
        // The remote image is used only when the flag is set and the uuid is non-empty; otherwise
        // the disc shows an initial instead.
        if (hasAvatar && !string.IsNullOrEmpty(uuid))
        {
            var ib = new ImageBrush { Stretch = Stretch.UniformToFill };
            RemoteImage.SetBrush(ib, "https://files.example/avatars/" + uuid + ".png");
            b.Background = ib;
        }
        else
        {
            // Trimming keeps leading spaces from producing a blank initial, and null or blank
            // names show "?". The font scales with the disc, so a size of 40 gives 16.8.
            var initials = (name ?? "").Trim();
            b.Child = new TextBlock
            {
                Text = initials.Length > 0 ? initials.Substring(0, 1).ToUpperInvariant() : "?",
                Foreground = Text,
                FontWeight = FontWeights.SemiBold,
                FontSize = size * 0.42,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }
        return b;
    }

    /// <summary>
    /// Codes 0 to 3 map to the same kinds as TypeColor's cases, so the two switches must stay
    /// aligned; any other code reads "Package" and gets Grey.
    /// </summary>
    public static string TypeName(int type)
    {
        switch (type)
        {
            case 0: return "Patch";
            case 1: return "Mod";
            case 2: return "Enhancement";
            case 3: return "Map Pack";
            default: return "Package";
        }
    }

    public static System.Windows.Media.Color TypeColor(int type)
    {
        switch (type)
        {
            case 0: return Sky;
            case 1: return Gold;
            case 2: return Violet;
            case 3: return Moss;
            default: return Grey;
        }
    }

    /// <summary>
    /// Any code outside 0 to 2 shows "?".
    /// </summary>
    public static string GameName(int game)
    {
        switch (game)
        {
            case 0: return "BFME1";
            case 1: return "BFME2";
            case 2: return "RotWK";
            default: return "?";
        }
    }

    /// <summary>
    /// Picks the coarsest unit that fits. Thirty days gives daysAgo 30, 100 days gives monthsAgo 3
    /// (100/30 truncated), and 400 days gives yearsAgo 1. Because days run up to 45, months begin
    /// at 1. A future timestamp yields a negative span and reads as justNow.
    /// </summary>
    public static string Ago(long ms)
    {
        if (ms <= 0) return Loc.T("ws.lib.never");
        var span = DateTime.UtcNow - DateTimeOffset.FromUnixTimeMilliseconds(ms).UtcDateTime;
        if (span.TotalHours < 1) return Loc.T("ws.lib.justNow");
        if (span.TotalDays < 1) return Loc.T("ws.lib.hoursAgo", new { n = (int)span.TotalHours });
        if (span.TotalDays < 45) return Loc.T("ws.lib.daysAgo", new { n = (int)span.TotalDays });
        if (span.TotalDays < 365) return Loc.T("ws.lib.monthsAgo", new { n = (int)(span.TotalDays / 30) });
        return Loc.T("ws.lib.yearsAgo", new { n = (int)(span.TotalDays / 365) });
    }

    /// <summary>
    /// Formatted in local time with the localization culture, so month names follow the display
    /// language.
    /// </summary>
    public static string Date(long ms) => ms > 0 ? DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime.ToString("d MMM yyyy", Loc.DisplayCulture) : "-";

    public static string DateTimeText(long ms) => ms > 0 ? DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime.ToString("d MMM yyyy, HH:mm", Loc.DisplayCulture) : "-";

    /// <summary>
    /// Three bands: 1500 gives "1.5k", 12345 drops the decimal to "12k", and 2,340,000 gives
    /// "2.3M". The number formatting here uses the current culture rather than Loc.DisplayCulture.
    /// </summary>
    public static string Count(long n)
    {
        if (n >= 1000000) return (n / 1e6).ToString("0.#") + "M";
        if (n >= 10000) return (n / 1e3).ToString("0") + "k";
        if (n >= 1000) return (n / 1e3).ToString("0.#") + "k";
        return n.ToString();
    }

    /// <summary>
    /// Uses 1024-based units, with one decimal only for GB. For example, 5,000,000 bytes is about
    /// 4.77 MB and shows as "5 MB".
    /// </summary>
    public static string Size(long bytes)
    {
        if (bytes <= 0) return "-";
        if (bytes >= 1024L * 1024 * 1024) return (bytes / (1024.0 * 1024 * 1024)).ToString("0.0") + " GB";
        if (bytes >= 1024L * 1024) return (bytes / (1024.0 * 1024)).ToString("0") + " MB";
        return (bytes / 1024.0).ToString("0") + " KB";
    }
}
