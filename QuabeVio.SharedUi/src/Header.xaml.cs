/*
 * Page header control whose Title is an object-typed dependency property, so it can be bound or
 * set in XAML to text or any other content.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements
{
    /// <summary>
    /// Interaction logic for Header.xaml
    /// </summary>
    public partial class Header : UserControl
    {
        //
        // Title
        //
        public object Title
        {
            get => GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
        /// <summary>
        /// The title defaults to null, and changes need no callback.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(
                nameof(Title),
                typeof(object),
                typeof(Header),
                new PropertyMetadata(null));


        public Header()
        {
            InitializeComponent();
        }
    }
}
