/*
 * Badge control whose content comes entirely from its XAML.
 */
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements;

public partial class SpectateBadge : UserControl
{
    public SpectateBadge() => InitializeComponent();
}
