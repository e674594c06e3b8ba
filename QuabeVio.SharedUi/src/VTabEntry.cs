/*
 * Describes one entry of a vertical tab list as a kind tag plus the optional content or text that
 * the kind uses. The static factories set only the fields their kind needs and leave the rest
 * null.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements;

public class VTabEntry
{
    public VTabEntryKind Kind { get; init; }
    public FrameworkElement? Content { get; init; }
    public string? Text { get; init; }

    public static VTabEntry Tab(FrameworkElement content) =>
        new() { Kind = VTabEntryKind.Tab, Content = content };

    public static VTabEntry Tab(string text) =>
        new() { Kind = VTabEntryKind.Tab, Content = new TextBlock { Text = text } };

    public static VTabEntry Header(string text) =>
        new() { Kind = VTabEntryKind.Header, Text = text };

    public static VTabEntry Divider() =>
        new() { Kind = VTabEntryKind.Divider };
}
