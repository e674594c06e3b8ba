/*
 * Keeps an image element inside this control aligned with the main window's grid, so whatever the
 * image shows lines up with the window behind the control. Layout, visibility and load events all
 * lead into one routine that offsets and resizes the image.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

using QuabeVio.OnlinePortal;

namespace QuabeVio.OnlinePortal.Elements
{
    /// <summary>
    /// Interaction logic for Acrylic.xaml
    /// </summary>
    public partial class Acrylic
    {
        public Acrylic()
        {
            InitializeComponent();
        }

        private void Update()
        {
            // A non-null Background, such as the gray set in design mode, turns the alignment off.
            if (IsLoaded && Background == null)
            {
                var window = FindCommonVisualAncestor(MainWindow.Instance.windowGrid);

                if (window != null)
                {
                    // Example: a control placed at (200, 50) in the grid gets the margin (-200,
                    // -50, 0, 0), which pulls the image back to the grid's origin.
                    var offsetStart = this.TransformToVisual(MainWindow.Instance.windowGrid).Transform(new Point(0, 0));

                    // transform image has no effect, we need to use the margin instead
                    image.Margin = new Thickness(-offsetStart.X, -offsetStart.Y, 0, 0);
                    image.Width = MainWindow.Instance.windowGrid.ActualWidth;
                    image.Height = MainWindow.Instance.windowGrid.ActualHeight;
                }
            }
        }

        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            Update();
        }

        private void OnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is true)
            {
                Update();
            }
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                Background = Brushes.Gray;
            }

            Update();
        }
    }
}
