using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using QuabeVio.Shared.Data.Replays;
using QuabeVio.Shared.Localization;

namespace QuabeVio.SharedUi.Elements;

// The badge styling shared by both replay player labels. The two labels stack their content
// toward opposite edges, so each label sets the chips' margins on its own side.
internal static class ReplayBadges
{
    // Crown for the person who hosted the match; die, lock, or a check for how the army pick
    // was settled.
    private static readonly Geometry CrownIcon = Freeze(Geometry.Parse("M3,18 L21,18 L21,20.5 L3,20.5 Z M3,16 L4.5,6.5 L9,11 L12,3.5 L15,11 L19.5,6.5 L21,16 Z"));
    // A filled die with three pips, drawn to stay legible at a small size.
    private static readonly Geometry DieIcon = Freeze(Geometry.Parse("F0 M6,3 L18,3 A3,3 0 0 1 21,6 L21,18 A3,3 0 0 1 18,21 L6,21 A3,3 0 0 1 3,18 L3,6 A3,3 0 0 1 6,3 Z M8,6.5 A1.6,1.6 0 1 0 8,9.7 A1.6,1.6 0 1 0 8,6.5 Z M12,10.4 A1.6,1.6 0 1 0 12,13.6 A1.6,1.6 0 1 0 12,10.4 Z M16,14.3 A1.6,1.6 0 1 0 16,17.5 A1.6,1.6 0 1 0 16,14.3 Z"));
    /// <summary>
    /// A check mark, for an army the player picked.
    /// </summary>
    private static readonly Geometry CheckIcon = Freeze(Geometry.Parse("M9,16.2 L4.8,12 L3.4,13.4 L9,19 L21,7 L19.6,5.6 Z"));
    // A padlock, for an army the host assigned.
    private static readonly Geometry LockIcon = Freeze(Geometry.Parse("F0 M12,1.5 C9.2,1.5 7,3.7 7,6.5 L7,9 L6,9 C4.9,9 4,9.9 4,11 L4,20 C4,21.1 4.9,22 6,22 L18,22 C19.1,22 20,21.1 20,20 L20,11 C20,9.9 19.1,9 18,9 L17,9 L17,6.5 C17,3.7 14.8,1.5 12,1.5 Z M9.2,9 L9.2,6.5 C9.2,4.9 10.4,3.7 12,3.7 C13.6,3.7 14.8,4.9 14.8,6.5 L14.8,9 Z"));

    /// <summary>
    /// Host and random chips use tinted translucent backgrounds with a stronger border of the same
    /// hue; the neutral set is white at low alpha so it sits on any background.
    /// </summary>
    private static readonly Brush HostFg = Freeze(new SolidColorBrush(Color.FromRgb(242, 203, 116)));
    private static readonly Brush HostBg = Freeze(new SolidColorBrush(Color.FromArgb(46, 232, 176, 74)));
    private static readonly Brush HostBorder = Freeze(new SolidColorBrush(Color.FromArgb(112, 232, 176, 74)));
    private static readonly Brush RandomFg = Freeze(new SolidColorBrush(Color.FromRgb(184, 200, 255)));
    private static readonly Brush RandomBg = Freeze(new SolidColorBrush(Color.FromArgb(46, 126, 156, 255)));
    private static readonly Brush RandomBorder = Freeze(new SolidColorBrush(Color.FromArgb(112, 126, 156, 255)));
    private static readonly Brush NeutralFg = Freeze(new SolidColorBrush(Color.FromArgb(217, 255, 255, 255)));
    private static readonly Brush NeutralBg = Freeze(new SolidColorBrush(Color.FromArgb(22, 255, 255, 255)));
    private static readonly Brush NeutralBorder = Freeze(new SolidColorBrush(Color.FromArgb(56, 255, 255, 255)));

    // hostChip shows whenever the player hosted, however the pick was made.
    public static void Apply(Border hostChip, Path hostIcon, TextBlock hostText, Border pickChip, Path pickIcon, TextBlock pickText, bool isHost, int armyPick)
    {
        // Set on every call, so a label reused for a non-host player drops a crown left from
        // before.
        hostChip.Visibility = isHost ? Visibility.Visible : Visibility.Collapsed;
        if (isHost)
        {
            Paint(hostChip, hostIcon, hostText, CrownIcon, HostFg, HostBg, HostBorder, Loc.T("arena.replayHost"), Loc.T("arena.replayHostTip"));
        }

        // Unknown pick values hide the pick chip entirely rather than guessing a style; the host
        // chip above is already settled by then.
        if (!ReplayArmyPick.IsKnown(armyPick))
        {
            pickChip.Visibility = Visibility.Collapsed;
            return;
        }

        pickChip.Visibility = Visibility.Visible;
        switch (armyPick)
        {
            // A picked army reads as an ordinary army rather than a chance pick.
            case 1:
                Paint(pickChip, pickIcon, pickText, CheckIcon, NeutralFg, NeutralBg, NeutralBorder, Loc.T("arena.replayArmyPicked"), Loc.T("arena.replayArmyPickedTip"));
                break;

            // An assigned army is not a choice at all, so it gets a lock, not a die.
            case 4:
                Paint(pickChip, pickIcon, pickText, LockIcon, NeutralFg, NeutralBg, NeutralBorder, Loc.T("arena.replayArmyAssigned"), Loc.T("arena.replayArmyAssignedTip"));
                break;
            // Every other known pick, including random, shortlist (3) and timed out (5), shares
            // the die and blue styling; only the tooltip and, for shortlist, the label differ.
            default:
            {
                var tip = armyPick switch
                {
                    5 => "arena.replayArmyTimedOutTip",
                    3 => "arena.replayArmyShortlistTip",
                    _ => "arena.replayArmyRandomTip",
                };
                Paint(pickChip, pickIcon, pickText, DieIcon, RandomFg, RandomBg, RandomBorder,
                  Loc.T(armyPick == 3 ? "arena.replayArmyPartialRandom" : "arena.random"),
                  Loc.T(tip));
                break;
            }
        }
    }

    // A chip needs a gap reserved only when one of the elements before it is visible and,
    // for text, actually shows something.
    public static double LeadingGap(params FrameworkElement[] before)
    {
        // Elements are checked in order, and the first one that takes space decides the gap.
        foreach (var element in before)
        {
            if (element.Visibility != Visibility.Visible)
            {
                continue;
            }

            // A visible TextBlock with no text takes no width, so it earns no gap.
            if (element is TextBlock text && string.IsNullOrEmpty(text.Text))
            {
                continue;
            }

            // Matches the 8-unit margins the rank and rating delta use between themselves.
            return 8;
        }

        return 0;
    }

    private static void Paint(Border chip, Path icon, TextBlock text, Geometry geometry, Brush fg, Brush bg, Brush border, string label, string tooltip)
    {
        chip.Background = bg;
        chip.BorderBrush = border;
        chip.ToolTip = tooltip;
        icon.Data = geometry;
        icon.Fill = fg;
        text.Foreground = fg;
        text.Text = label;
    }

    /// <summary>
    /// Frozen brushes and geometries cannot change, which lets the one static instance be shared by
    /// every chip on the UI thread.
    /// </summary>
    private static T Freeze<T>(T freezable) where T : Freezable
    {
        freezable.Freeze();
        return freezable;
    }
}
