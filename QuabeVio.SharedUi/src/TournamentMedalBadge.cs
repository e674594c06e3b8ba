/*
 * Builds the medal in code from a place number: a 16×16 circle in the medal color with a glow of
 * the same color and the number centred in dark bold text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace QuabeVio.SharedUi.Elements;

/// <summary>
/// Gold (1st), silver (2nd) or bronze (any other place) tournament medal showing
/// the place number, with a tooltip describing the placement.
/// </summary>
public class TournamentMedalBadge : UserControl
{
    public TournamentMedalBadge(int place)
    {
        Width = 16;
        Height = 16;

        // Any place other than 1 or 2, including 0 or 7, takes the bronze color.
        Color medalColor = place switch
        {
            1 => Color.FromRgb(0xF9, 0xB7, 0x00),
            2 => Color.FromRgb(0xCF, 0xCF, 0xD4),
            _ => Color.FromRgb(0xCD, 0x7F, 0x32)
        };

        // The default arm also covers every place other than 1 and 2, so those all read "3rd
        // place".
        ToolTip = place switch
        {
            1 => "Tournament winner",
            2 => "Tournament, 2nd place",
            _ => "Tournament, 3rd place"
        };

        // A corner radius of 8 on a 16-wide border makes it round, and shadow depth 0 turns the
        // drop shadow into an even glow.
        var medal = new Border
        {
            Width = 16,
            Height = 16,
            CornerRadius = new CornerRadius(8),
            Background = new SolidColorBrush(medalColor),
            BorderBrush = new SolidColorBrush(Color.FromArgb(136, 0, 0, 0)),
            BorderThickness = new Thickness(1),
            Effect = new DropShadowEffect
            {
                ShadowDepth = 0,
                BlurRadius = 6,
                Color = medalColor
            }
        };

        // Shows the raw place number, so a two-digit place must fit the 16-pixel circle at size
        // 10.
        medal.Child = new TextBlock
        {
            Text = place.ToString(),
            FontSize = 10,
            FontWeight = FontWeights.Bold,
            Foreground = new SolidColorBrush(Color.FromRgb(32, 32, 32)),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };

        Content = medal;
    }
}
