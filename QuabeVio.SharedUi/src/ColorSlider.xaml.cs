/*
 * Draws a horizontal gradient track with a selection marker whose position is a fraction from 0 to
 * 1. Dragging with the left button sets that fraction from the pointer and raises
 * OnPositionChanged. Setting RelativePosition from code moves the marker and raises only
 * PropertyChanged. The track shows whatever brush MainColorGradientBrush holds, and
 * HSVGradientBrush supplies a hue rainbow for it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace QuabeVio.SharedUi.Elements
{
    /// <summary>
    /// Interaction logic for ColorSlider.xaml
    /// </summary>
    public partial class ColorSlider : UserControl
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        public event EventHandler? OnPositionChanged;

        private void OnPropertyChanged([CallerMemberName] String? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private double _relativePosition;
        public double RelativePosition 
        {
            get
            {
                return _relativePosition;
            }
            set
            {
                // The setter does not clamp. The marker's left margin is the fraction times one
                // pixel less than the track width, so 0.5 on a 201-pixel track gives 100. Before
                // layout ActualWidth is 0, so the margin stays 0 until Loaded places it again.
                this._relativePosition = value;
                this.border_selection.Margin = new Thickness(value * (border_visual.ActualWidth - 1), 0, 0, 0);
                OnPropertyChanged();
            } 
        }

        private GradientBrush _colorGradientBrush;
        public GradientBrush MainColorGradientBrush 
        { 
            get
            {
                return _colorGradientBrush;
            }
            set
            {
                _colorGradientBrush = value;
                this.border_visual.Background = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Builds a new brush on each read, with seven stops at sixths and red at both ends so the
        /// hue wraps from 0 to 360.
        /// </summary>
        public static GradientBrush HSVGradientBrush
        {
            get {
                //Rainbow
                LinearGradientBrush lgb = new LinearGradientBrush()
                {
                    GradientStops = new GradientStopCollection()
                    {
                        new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, 255, 0, 0), Offset = 0 / 6.0 },
                        new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, 255, 255, 0), Offset = 1 / 6.0 },
                        new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, 0, 255, 0), Offset = 2 / 6.0 },
                        new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, 0, 255, 255), Offset = 3 / 6.0 },
                        new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, 0, 0, 255), Offset = 4 / 6.0 },
                        new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, 255, 0, 255), Offset = 5 / 6.0 },
                        new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, 255, 0, 0), Offset = 6 / 6.0 }
                    }
                };
                return lgb;
            }
        }
        public ColorSlider()
        {
            InitializeComponent();
        }

        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                // The pointer X is taken relative to the track and clamped, so dragging past
                // either end gives 0 or 1.
                this.RelativePosition = Math.Min(1, Math.Max(0, e.GetPosition(this.border_visual).X / border_visual.ActualWidth));
                this.OnPositionChanged?.Invoke(this, new EventArgs());
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Repeats the margin calculation once the track has a real width; CallerMemberName
            // makes the raised property name UserControl_Loaded.
            this.border_selection.Margin = new Thickness(this.RelativePosition * (border_visual.ActualWidth - 1), 0, 0, 0);
            OnPropertyChanged();
        }
    }
}
