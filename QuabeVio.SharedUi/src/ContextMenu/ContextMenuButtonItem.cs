/*
 * Builds a context menu button from its text, enabled flag and optional action. Properties are
 * read when GenerateElement runs, so later changes do not alter an element already built. Disabled
 * buttons are faded, ignore hit testing and get no click handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements.ContextMenu;

public class ContextMenuButtonItem : ContextMenuItem
{
    public string Text { get; set; } = "";

    public bool Enabled { get; set; } = true;

    public Action? Clicked { get; set; }

    public ContextMenuButtonItem(string text, bool enabled, Action? clicked = null)
    {
        Text = text;
        Enabled = enabled;
        Clicked = clicked;
    }

    public override FrameworkElement GenerateElement()
    {
        var el = new Button()
        {
            Content = Text,
            Style = Application.Current.FindResource("MenuButton") as Style,
            IsHitTestVisible = Enabled,
            Opacity = Enabled ? 1.0 : 0.4,
        };

        if (Enabled)
        {
            // Clicked is read when the click happens, so reassigning it later still takes effect.
            el.Click += (_, _) => Clicked?.Invoke();
        }

        return el;
    }
}
