/*
 * Shows a count badge that is hidden at zero and caps its text at "9+". For example, 3 shows "3"
 * and 12 shows "9+".
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements;

public partial class SocialActivityIndicator : UserControl
{
    public SocialActivityIndicator() => InitializeComponent();

    private int _number;

    public int Number
    {
        get => _number;
        set
        {
            _number = value;
            Visibility = value == 0 ? Visibility.Hidden : Visibility.Visible;

            if (value > 9)
                number.Text = "9+";
            else
                number.Text = value.ToString();

            // Single-character text gets radius 9 and longer text such as "9+" gets radius 8, so a
            // negative count like "-1" also takes radius 8.
            border.CornerRadius = number.Text.Length == 1
                ? new CornerRadius(9)
                : new CornerRadius(8);
        }
    }
}
