/*
 * Code-behind for a user control; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements
{
    public partial class FounderBadge : UserControl
    {
        public FounderBadge()
        {
            InitializeComponent();
        }
    }
}
