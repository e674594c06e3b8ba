using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using QuabeVio.SharedUi.Elements.ContextMenu;

namespace QuabeVio.SharedUi.Elements;

/// <summary>
/// Shows one floating menu or hover label at a time beside an element: a context menu built from
/// ContextMenuItems, or a plain text label.
/// </summary>
public static class MenuVisualizer
{
    public static readonly Brush StandardBrush = Frozen(Color.FromRgb(0x1E, 0x21, 0x26));

    private static Popup? _open;

    /// <summary>
    /// A menu of <paramref name="items"/> on <paramref name="side"/> of <paramref name="target"/>,
    /// <paramref name="offset"/> away; <paramref name="width"/> -1 sizes it to its items.
    /// </summary>
    public static void ShowMenu(List<ContextMenuItem> items, FrameworkElement target, MenuSide side, Brush background,
        double offset = 0, int width = -1, bool closeOnItemClick = true, bool closeOnClickAway = true)
    {
        var panel = new StackPanel { Margin = new Thickness(0, 4, 0, 4) };
        foreach (var item in items)
            panel.Children.Add(item.GenerateElement());
        if (closeOnItemClick)
            panel.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((_, _) => Close()));
        Show(panel, target, side, background, offset, width, !closeOnClickAway);
    }

    /// <summary>A text label beside <paramref name="target"/>, e.g. a player's name over an avatar.</summary>
    public static void ShowMenu(string text, FrameworkElement target, MenuSide side, Brush background, double offset)
    {
        var label = new TextBlock { Text = text, Foreground = Brushes.White, Margin = new Thickness(8, 4, 8, 4) };
        Show(label, target, side, background, offset, -1, true);
    }

    /// <summary>Closes what is shown, if it is shown on <paramref name="target"/>.</summary>
    public static void HideMenuOn(FrameworkElement target)
    {
        if (_open?.PlacementTarget == target)
            Close();
    }

    private static void Show(UIElement content, FrameworkElement target, MenuSide side, Brush background, double offset, int width, bool staysOpen)
    {
        Close();
        var border = new Border { Background = background, CornerRadius = new CornerRadius(4), Child = content };
        if (width > 0)
            border.Width = width;
        _open = new Popup
        {
            Child = border,
            PlacementTarget = target,
            Placement = PlacementMode.Custom,
            CustomPopupPlacementCallback = (size, targetSize, _) => [new CustomPopupPlacement(Place(side, size, targetSize, offset), PopupPrimaryAxis.None)],
            StaysOpen = staysOpen,
            AllowsTransparency = true,
            IsOpen = true,
        };
    }

    // Top and Bottom centre the popup on the target; the Left variants align their left edges.
    private static Point Place(MenuSide side, Size popup, Size target, double offset) => side switch
    {
        MenuSide.Left => new Point(-popup.Width - offset, (target.Height - popup.Height) / 2),
        MenuSide.Right => new Point(target.Width + offset, (target.Height - popup.Height) / 2),
        MenuSide.Top => new Point((target.Width - popup.Width) / 2, -popup.Height - offset),
        MenuSide.TopLeft => new Point(0, -popup.Height - offset),
        MenuSide.Bottom => new Point((target.Width - popup.Width) / 2, target.Height + offset),
        _ => new Point(0, target.Height + offset),
    };

    private static void Close()
    {
        if (_open != null)
            _open.IsOpen = false;
        _open = null;
    }

    private static Brush Frozen(Color color)
    {
        var brush = new SolidColorBrush(color);
        brush.Freeze();
        return brush;
    }
}
