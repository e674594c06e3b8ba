/*
 * A badge control whose constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements;

public partial class ModeratorBadge : UserControl
{
    public ModeratorBadge()
    {
        InitializeComponent();
    }
}
