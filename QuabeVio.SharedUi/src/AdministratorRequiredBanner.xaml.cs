/*
 * Code-behind for a banner control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements
{
    public partial class AdministratorRequiredBanner : UserControl
    {
        public AdministratorRequiredBanner()
        {
            InitializeComponent();
        }
    }
}
