using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements;

/// <summary>
/// Interaction logic for UnderConstructionBanner.xaml
/// </summary>
public partial class UnderConstructionBanner : UserControl
{
    public UnderConstructionBanner()
    {
        // Loads the control's markup from the XAML file before it is used.
        InitializeComponent();
    }
}
