/*
 * Loads its XAML-defined content in the constructor and adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements
{
    /// <summary>
    /// Interaction logic for DeveloperBadge.xaml
    /// </summary>
    public partial class DeveloperBadge : UserControl
    {
        public DeveloperBadge()
        {
            InitializeComponent();
        }
    }
}
