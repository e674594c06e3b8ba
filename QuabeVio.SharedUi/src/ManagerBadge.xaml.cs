/*
 * Code-behind that only loads its XAML through InitializeComponent, adding no state or behavior.
 */
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements;

public partial class ManagerBadge : UserControl
{
	public ManagerBadge()
	{
		InitializeComponent();
	}
}
