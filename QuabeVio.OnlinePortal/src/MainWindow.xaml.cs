/*
 * Sizes the main window relative to the screen work area, checks for and applies updates on load,
 * then shows the arena view, and scales the whole grid to the window size.
 */
using System;
using System.Windows;
using System.Windows.Media;

using QuabeVio.OnlinePortal.Logic;

namespace QuabeVio.OnlinePortal
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public static MainWindow Instance;

        public MainWindow()
        {
            // Set before InitializeComponent so that child controls such as Acrylic can reach the
            // window through Instance.
            Instance = this;

            InitializeComponent();

            Width = SystemParameters.WorkArea.Width * .72;
            Height = SystemParameters.WorkArea.Height * .92;
        }

        private async void OnLoad(object sender, RoutedEventArgs e)
        {
            CheckSize();

            try
            {
                var shouldUpdate = await UpdateManager.CheckForUpdates();

                if (shouldUpdate)
                {
                    // When Update returns without restarting, loading stops here and the arena
                    // stays hidden.
                    await UpdateManager.Update("main", progress => { });
                    return;
                }
                else
                {
                    UpdateManager.CleanUpLeftovers();
                }
            }
            catch
            {
                // fallthrough, just continue loading if cannot check for updates
            }

            arena.Visibility = Visibility.Visible;
            await arena.Load(false, false);
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            CheckSize();
        }

        public void CheckSize()
        {
            // Scales uniformly by the smaller of width/1700 and height/1200, capped at 10; a
            // 1360x960 window gives 0.8.
            windowGrid.LayoutTransform = new ScaleTransform(Math.Min(10.0, Math.Min(ActualWidth / 1700.0, ActualHeight / 1200)), Math.Min(10.0, Math.Min(ActualWidth / 1700.0, ActualHeight / 1200)));
        }
    }
}
