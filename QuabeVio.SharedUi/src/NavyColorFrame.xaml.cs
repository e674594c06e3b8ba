/*
 * Code-behind for a XAML user control; the constructor only loads its markup.
 */
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements;

public partial class NavyColorFrame : UserControl
{
    public NavyColorFrame()
    {
        InitializeComponent();
    }
}
