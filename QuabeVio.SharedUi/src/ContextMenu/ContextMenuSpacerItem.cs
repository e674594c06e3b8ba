/*
 * Produces a thin grey separator between menu items: a one-pixel-high rectangle inset by margins
 * on every side.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace QuabeVio.SharedUi.Elements.ContextMenu;

public class ContextMenuSpacerItem : ContextMenuItem
{
    public override FrameworkElement GenerateElement()
    {
        return new Rectangle()
        {
            Fill = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#454545") ?? new Color())),
            Height = 1,
            Margin = new Thickness(5, 3, 5, 3)
        };
    }
}
