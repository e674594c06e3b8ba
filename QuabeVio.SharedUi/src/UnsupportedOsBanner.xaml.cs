using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements;

/// <summary>
/// Interaction logic for UnsupportedOsBanner.xaml
/// </summary>
public partial class UnsupportedOsBanner : UserControl
{
    public UnsupportedOsBanner()
    {
        // Loads the control's markup from the XAML file before it is used.
        InitializeComponent();
    }
}
