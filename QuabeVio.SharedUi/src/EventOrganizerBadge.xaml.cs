/*
 * Code-behind for a user control whose constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements
{
    public partial class EventOrganizerBadge : UserControl
    {
        public EventOrganizerBadge()
        {
            InitializeComponent();
        }
    }
}
