/*
 * Turns a Markdown-like news body into a read-only, selectable WPF RichTextBox. Render walks the
 * body line by line and sorts each line into a heading, rule, quote, bullet or numbered list item,
 * image, video bar or plain paragraph. List items are buffered in three locals (items, numbered
 * flag, start number), and FlushList turns the buffer into one List block. It runs on a blank
 * line, on any non-list line, on a change of list type, and at the end of input. Every paragraph,
 * heading, quote and list item passes its text through EmitInlines, which handles bold, italic,
 * color tags and links. Links and video bars open only http, https or mailto targets through the
 * shell.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using QuabeVio.SharedUi.Helpers;

namespace QuabeVio.SharedUi.Elements;

public static class NewsBodyRenderer
{
    public static FrameworkElement Render(string? body)
    {
        var doc = new FlowDocument();
        var root = doc.Blocks;
        // A null, empty or whitespace-only body still returns a host with an empty document, so
        // callers always get an element.
        if (string.IsNullOrWhiteSpace(body)) return SelectableHost(doc);

        // CRLF is normalized before splitting; a stray trailing CR left by other line endings is
        // removed by TrimEnd below.
        var lines = body.Replace("\r\n", "\n").Split('\n');
        List<string>? listItems = null;
        var listNumbered = false;
        var listStart = 1;

        foreach (var raw in lines)
        {
            // Only trailing whitespace is trimmed, so an indented "- item" or "# title" is not
            // recognized and becomes a plain paragraph.
            var line = raw.TrimEnd();

            if (string.IsNullOrWhiteSpace(line))
            {
                // A blank line closes any open list, so two bullet runs separated by a blank line
                // become two separate lists.
                FlushList(root, ref listItems, ref listNumbered, ref listStart);
                continue;
            }

            if (line.StartsWith("### "))
            {
                FlushList(root, ref listItems, ref listNumbered, ref listStart);
                // Heading levels map to font sizes 16, 20 and 26, with top margins 18, 22 and 26.
                root.Add(Heading(line[4..], 16, 18));
            }
            else if (line.StartsWith("## "))
            {
                FlushList(root, ref listItems, ref listNumbered, ref listStart);
                root.Add(Heading(line[3..], 20, 22));
            }
            else if (line.StartsWith("# "))
            {
                FlushList(root, ref listItems, ref listNumbered, ref listStart);
                root.Add(Heading(line[2..], 26, 26));
            }
            else if (line == "---")
            {
                FlushList(root, ref listItems, ref listNumbered, ref listStart);
                root.Add(new BlockUIContainer(new Border
                {
                    Height = 1,
                    Background = new SolidColorBrush(Color.FromArgb(0x44, 0xFF, 0xFF, 0xFF))
                })
                { Margin = new Thickness(0, 18, 0, 18) });
            }
            else if (line.StartsWith("> "))
            {
                FlushList(root, ref listItems, ref listNumbered, ref listStart);
                root.Add(Quote(line.Substring(2)));
            }
            else if (line.StartsWith("- "))
            {
                // A new bullet list opens when none is open or the open one is numbered; switching
                // type flushes the previous list first.
                if (listItems is null || listNumbered)
                {
                    FlushList(root, ref listItems, ref listNumbered, ref listStart);
                    listItems = new List<string>();
                    listNumbered = false;
                }
                listItems.Add(line.Substring(2));
            }
            else if (Regex.IsMatch(line, @"^\d+\.\s"))
            {
                // Only the first item's number sets the start index, so "3. a" followed by "7. b"
                // renders as 3 and 4.
                var m = Regex.Match(line, @"^(\d+)\.\s");
                if (listItems is null || !listNumbered)
                {
                    FlushList(root, ref listItems, ref listNumbered, ref listStart);
                    listItems = new List<string>();
                    listNumbered = true;
                    listStart = ClampListStart(m.Groups[1].Value);
                }
                // Removes the number, the dot and all whitespace after it, keeping only the item
                // text.
                listItems.Add(Regex.Replace(line, @"^\d+\.\s+", ""));
            }
            else if (line.StartsWith("![") && TryParseImage(line, out var imgUrl))
            {
                FlushList(root, ref listItems, ref listNumbered, ref listStart);
                root.Add(new BlockUIContainer(InlineImage(imgUrl)) { Margin = new Thickness(0, 12, 0, 12) });
            }
            else if (line.StartsWith("[video](") && TryParseVideo(line, out var vidUrl))
            {
                FlushList(root, ref listItems, ref listNumbered, ref listStart);
                root.Add(new BlockUIContainer(VideoEmbed(vidUrl)) { Margin = new Thickness(0, 12, 0, 12) });
            }
            else
            {
                FlushList(root, ref listItems, ref listNumbered, ref listStart);
                root.Add(Paragraph(line));
            }
        }
        // Emits a list still open when the body ends without a trailing blank line.
        FlushList(root, ref listItems, ref listNumbered, ref listStart);
        return SelectableHost(doc);
    }

    private static bool IsWebLink(string url)
    {
        // Null is treated as empty and rejected; leading and trailing spaces are ignored, and the
        // scheme check is case-insensitive.
        var u = (url ?? "").Trim();
        return u.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
            || u.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
            || u.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Read-only, but IsDocumentEnabled keeps hyperlinks clickable. With scrollbars disabled, the
    /// box grows to fit its content.
    /// </summary>
    public static RichTextBox SelectableHost(FlowDocument doc)
    {
        doc.PagePadding = new Thickness(0);
        var box = new RichTextBox
        {
            Document = doc,
            IsReadOnly = true,
            IsDocumentEnabled = true,
            Background = Brushes.Transparent,
            BorderThickness = new Thickness(0),
            Padding = new Thickness(0),
            Foreground = new SolidColorBrush(Color.FromArgb(0xD9, 0xFA, 0xF6, 0xEE)),
            SelectionBrush = new SolidColorBrush(Color.FromRgb(0xD4, 0xA5, 0x74)),
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            FocusVisualStyle = null
        };
        // Marks the wheel event handled so the box does not act on it, then raises a fresh
        // MouseWheel on the visual parent so an enclosing container can scroll. It skips events
        // already handled and boxes with no UIElement parent.
        box.PreviewMouseWheel += (_, e) =>
        {
            if (e.Handled) return;
            if (VisualTreeHelper.GetParent(box) is not UIElement parent) return;
            e.Handled = true;
            var ev = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            ev.RoutedEvent = UIElement.MouseWheelEvent;
            ev.Source = box;
            parent.RaiseEvent(ev);
        };
        return box;
    }

    private static int ClampListStart(string raw)
    {
        // Unparsable values (for example digits that overflow int) and values outside 1..1,000,000
        // fall back to 1; "0." gives 1 and "12." gives 12.
        return int.TryParse(raw, out var n) && n is >= 1 and <= 1_000_000 ? n : 1;
    }

    private static void FlushList(BlockCollection root, ref List<string>? items, ref bool numbered, ref int start)
    {
        // An empty buffer only resets state and adds nothing. The numbered flag is left as is,
        // because every branch that opens a list sets it.
        if (items is null || items.Count == 0) { items = null; start = 1; return; }
        var list = new System.Windows.Documents.List
        {
            MarkerStyle = numbered ? TextMarkerStyle.Decimal : TextMarkerStyle.Disc,
            StartIndex = start,
            Foreground = new SolidColorBrush(Color.FromArgb(0xAA, 0xFF, 0xFF, 0xFF)),
            Margin = new Thickness(0, 8, 0, 8),
            Padding = new Thickness(22, 0, 0, 0),
            MarkerOffset = 8
        };
        foreach (var item in items)
        {
            // Each item gets the full inline formatting of Paragraph, but with tighter margins so
            // list entries sit close together.
            var p = Paragraph(item);
            p.Margin = new Thickness(0, 2, 0, 2);
            list.ListItems.Add(new ListItem(p));
        }
        root.Add(list);
        // Clearing the buffer and resetting the type and start lets the next list item open a
        // fresh list.
        items = null;
        numbered = false;
        start = 1;
    }

    private static Paragraph Heading(string text, double fontSize, double topMargin)
    {
        var p = new Paragraph
        {
            Foreground = System.Windows.Media.Brushes.White,
            FontWeight = FontWeights.SemiBold,
            FontSize = fontSize,
            Margin = new Thickness(0, topMargin, 0, 6)
        };
        EmitInlines(p.Inlines, text);
        return p;
    }

    private static Paragraph Paragraph(string text)
    {
        var p = new Paragraph
        {
            Foreground = new SolidColorBrush(Color.FromArgb(0xD9, 0xFA, 0xF6, 0xEE)),
            FontSize = 14,
            Margin = new Thickness(0, 12, 0, 6),
            LineHeight = 22
        };
        EmitInlines(p.Inlines, text);
        return p;
    }

    private static Paragraph Quote(string text)
    {
        // Reuses the body paragraph style, then overrides margin and padding and adds italics and
        // a 3px left accent bar.
        var p = Paragraph(text);
        p.FontStyle = FontStyles.Italic;
        p.BorderBrush = new SolidColorBrush(Color.FromRgb(0xD4, 0xA5, 0x74));
        p.BorderThickness = new Thickness(3, 0, 0, 0);
        p.Padding = new Thickness(14, 4, 0, 4);
        p.Margin = new Thickness(0, 8, 0, 8);
        return p;
    }

    private static FrameworkElement InlineImage(string url)
    {
        // Any exception while building the image or assigning its source yields a small text
        // placeholder showing the URL.
        try
        {
            var img = new Image
            {
                Stretch = Stretch.Uniform,
                MaxHeight = 420,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left
            };
            RemoteImage.SetSource(img, url);
            return img;
        }
        catch
        {
            return new TextBlock
            {
                Text = $"[image: {url}]",
                Foreground = new SolidColorBrush(Color.FromArgb(0x99, 0xFF, 0xFF, 0xFF)),
                FontSize = 12
            };
        }
    }

    /// Thumbnail-less embed: an outlined bar with a play glyph and the URL.
    /// Clicking it opens the URL in the browser.
    private static FrameworkElement VideoEmbed(string url)
    {
        var bar = new Border
        {
            Background = new SolidColorBrush(Color.FromRgb(0x14, 0x16, 0x1A)),
            BorderBrush = new SolidColorBrush(Color.FromArgb(0x66, 0xD4, 0xA5, 0x74)),
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(8),
            Padding = new Thickness(20, 20, 20, 20),
            Cursor = System.Windows.Input.Cursors.Hand
        };
        // The URL is not checked when the bar is built, so a non-web target still shows a bar, but
        // clicking it does nothing. Shell launch failures are swallowed.
        bar.MouseLeftButtonDown += (_, _) =>
        {
            if (!IsWebLink(url)) return;
            try { Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true }); } catch { }
        };
        var row = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
        // Play triangle drawn as a geometry path.
        var tri = new System.Windows.Shapes.Path
        {
            Data = Geometry.Parse("M3,2 L13,8 L3,14 Z"),
            Fill = new SolidColorBrush(Color.FromRgb(0xD4, 0xA5, 0x74)),
            Width = 24,
            Height = 24,
            Stretch = System.Windows.Media.Stretch.Uniform,
            VerticalAlignment = System.Windows.VerticalAlignment.Center
        };
        row.Children.Add(tri);
        var labels = new StackPanel { Margin = new Thickness(16, 0, 0, 0), VerticalAlignment = System.Windows.VerticalAlignment.Center };
        labels.Children.Add(new TextBlock
        {
            Text = "WATCH VIDEO",
            Foreground = new SolidColorBrush(Color.FromRgb(0xD4, 0xA5, 0x74)),
            FontSize = 10,
            FontWeight = FontWeights.SemiBold
        });
        labels.Children.Add(new TextBlock
        {
            Text = url,
            Foreground = new SolidColorBrush(Color.FromArgb(0xCC, 0xFA, 0xF6, 0xEE)),
            FontSize = 12,
            Margin = new Thickness(0, 4, 0, 0)
        });
        row.Children.Add(labels);
        bar.Child = row;
        return bar;
    }

    /// <summary>
    /// Group 2 holds bold text, 4 italic text, 6 the #RRGGBB color, 7 the colored text, 9 the link
    /// label and 10 the link URL. "**" is tried before "*". Bold and italic text cannot contain
    /// '*', color text ends at the first "[/color]", and nested markup inside a match stays
    /// literal.
    /// </summary>
    private static readonly Regex InlinePattern = new(
        @"(\*\*([^*]+)\*\*)|(\*([^*]+)\*)|(\[color=(#[0-9a-fA-F]{6})\](.*?)\[/color\])|(\[([^\]]+)\]\(([^)]+)\))",
        RegexOptions.Compiled);

    private static void EmitInlines(InlineCollection target, string text)
    {
        // idx marks the end of the previous match. Example: "a **b** c" yields "a ", a semibold
        // "b", then " c".
        var idx = 0;
        foreach (Match m in InlinePattern.Matches(text))
        {
            if (m.Index > idx) target.Add(new Run(text[idx..m.Index]));
            if (m.Groups[2].Success)
            {
                target.Add(new Run(m.Groups[2].Value) { FontWeight = FontWeights.SemiBold });
            }
            else if (m.Groups[4].Success)
            {
                target.Add(new Run(m.Groups[4].Value) { FontStyle = FontStyles.Italic });
            }
            else if (m.Groups[7].Success)
            {
                try
                {
                    // If the hex string does not convert, the catch keeps the text but drops the
                    // color.
                    var color = (Color)ColorConverter.ConvertFromString(m.Groups[6].Value);
                    target.Add(new Run(m.Groups[7].Value) { Foreground = new SolidColorBrush(color) });
                }
                catch { target.Add(new Run(m.Groups[7].Value)); }
            }
            else if (m.Groups[9].Success)
            {
                var label = m.Groups[9].Value;
                var url = m.Groups[10].Value;
                // A link with any other scheme shows only its label as plain text.
                if (!IsWebLink(url))
                    target.Add(new Run(label));
                else
                {
                    var link = new System.Windows.Documents.Hyperlink(new Run(label));
                    link.Foreground = new SolidColorBrush(Color.FromRgb(0xD4, 0xA5, 0x74));
                    link.Click += (_, _) =>
                    {
                    // Each handler captures its own url local, so every link opens its own target;
                    // launch errors are ignored.
                    try { Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true }); } catch { }
                    };
                    link.Cursor = System.Windows.Input.Cursors.Hand;
                    target.Add(link);
                }
            }
            idx = m.Index + m.Length;
        }
        // Adds any text after the last match, or the whole text when nothing matched.
        if (idx < text.Length) target.Add(new Run(text[idx..]));
    }

    private static bool TryParseImage(string line, out string url)
    {
        // The whole line must be image syntax; alt text is discarded and the URL cannot contain
        // ')'.
        var m = Regex.Match(line, @"^!\[[^\]]*\]\(([^)]+)\)$");
        if (m.Success) { url = m.Groups[1].Value; return true; }
        url = null!;
        return false;
    }

    private static bool TryParseVideo(string line, out string url)
    {
        // Matches only a line that is exactly "[video](url)" with no ')' inside the URL.
        var m = Regex.Match(line, @"^\[video\]\(([^)]+)\)$");
        if (m.Success) { url = m.Groups[1].Value; return true; }
        url = null!;
        return false;
    }
}
