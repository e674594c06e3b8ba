/*
 * Combines three ColorSlider controls and three text boxes into a hue, saturation and value
 * editor. Each slider holds a position from 0 to 1, which is scaled to 0–360 for hue and 0–100 for
 * saturation and value. The Color property reads and writes all three at once. Slider handlers
 * copy the rounded number into their text box and repaint the gradients of the sliders that depend
 * on it. Text box handlers parse typed numbers back into slider positions.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuabeVio.SharedUi.Elements
{
    /// <summary>
    /// Interaction logic for ColorPicker.xaml
    /// </summary>
    public partial class ColorPicker : UserControl
    {
        /// <summary>
        /// Raised only by the Color setter here, not by the slider or text box handlers.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;
        public event EventHandler<EventArgs>? OnColorChanged;

        private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The getter truncates while the text boxes round, so the two can differ by one: a
        /// saturation position of 0.507 gives 50 here but shows "51".
        /// </summary>
        public HSVColor Color
        {
            get
            {
                return new HSVColor((int)(slider_hue.RelativePosition * 360), (int)(slider_saturation.RelativePosition * 100), (int)(slider_value.RelativePosition * 100));
            }
            // Assigning a slider's RelativePosition only moves its marker and raises its
            // PropertyChanged, not OnPositionChanged, so this setter repeats the text and gradient
            // work of the slider handlers itself.
            set
            {
                slider_hue.RelativePosition = value.hue / 360;
                slider_saturation.RelativePosition = value.saturation / 100;
                slider_value.RelativePosition = value.value / 100;

                textbox_hue.Text = ((int)Math.Round(slider_hue.RelativePosition * 360, 0)).ToString();
                textbox_saturation.Text = ((int)Math.Round(slider_saturation.RelativePosition * 100, 0)).ToString();
                textbox_value.Text = ((int)Math.Round(slider_value.RelativePosition * 100, 0)).ToString();

                // The saturation track runs from white to the hue at full saturation and value;
                // the second stop at 0.9 leaves the last tenth in the solid hue.
                var hueColor = ColorHelper.HSVToRGB((int)Math.Round(slider_hue.RelativePosition * 360, 0), 100, 100);
                slider_saturation.MainColorGradientBrush = new LinearGradientBrush()
                {
                    GradientStops = new GradientStopCollection()
                    {
                        new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, 255, 255, 255), Offset = 0 },
                        new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, hueColor.R, hueColor.G, hueColor.B), Offset = 0.9 },
                    }
                };

                // The value track runs from black to the current hue and saturation at full value,
                // so it depends on both of the other sliders.
                var saturationColor = ColorHelper.HSVToRGB((int)Math.Round(slider_hue.RelativePosition * 360, 0), (int)Math.Round(slider_saturation.RelativePosition * 100, 0), 100);
                slider_value.MainColorGradientBrush = new LinearGradientBrush()
                {
                    GradientStops = new GradientStopCollection()
                    {
                        new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, 0, 0, 0), Offset = 0 },
                        new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, saturationColor.R, saturationColor.G, saturationColor.B), Offset = 0.9 },
                    }
                };

                OnColorChanged?.Invoke(this, EventArgs.Empty);
                OnPropertyChanged();
            }
        }

        public ColorPicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A hue change alters both dependent tracks, so both gradients are rebuilt; for example,
        /// position 0.5 gives hue 180, shown as "180" and passed as HSVToRGB(180, 100, 100).
        /// </summary>
        private void slider_hue_OnRelativePositionChanged(object sender, EventArgs e)
        {
            var hueColor = ColorHelper.HSVToRGB((int)Math.Round(slider_hue.RelativePosition * 360, 0), 100, 100);
            textbox_hue.Text = ((int)Math.Round(slider_hue.RelativePosition * 360, 0)).ToString();
            slider_saturation.MainColorGradientBrush = new LinearGradientBrush()
            {
                GradientStops = new GradientStopCollection()
                {
                    new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, 255, 255, 255), Offset = 0 },
                    new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, hueColor.R, hueColor.G, hueColor.B), Offset = 0.9 },
                }
            };

            var saturationColor = ColorHelper.HSVToRGB((int)Math.Round(slider_hue.RelativePosition * 360, 0), (int)Math.Round(slider_saturation.RelativePosition * 100, 0), 100);
            slider_value.MainColorGradientBrush = new LinearGradientBrush()
            {
                GradientStops = new GradientStopCollection()
                {
                    new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, 0, 0, 0), Offset = 0 },
                    new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, saturationColor.R, saturationColor.G, saturationColor.B), Offset = 0.9 },
                }
            };

            // Passes the handler's own sender on, so subscribers receive that object rather than
            // this picker.
            OnColorChanged?.Invoke(sender, EventArgs.Empty);
            
        }
        /// <summary>
        /// Saturation affects only the value track; the saturation track depends on hue alone.
        /// </summary>
        private void slider_saturation_OnRelativePositionChanged(object sender, EventArgs e)
        {
            var saturationColor = ColorHelper.HSVToRGB((int)Math.Round(slider_hue.RelativePosition * 360, 0), (int)Math.Round(slider_saturation.RelativePosition * 100, 0), 100);
            textbox_saturation.Text = ((int)Math.Round(slider_saturation.RelativePosition * 100, 0)).ToString();
            slider_value.MainColorGradientBrush = new LinearGradientBrush()
            {
                GradientStops = new GradientStopCollection()
                {
                    new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, 0, 0, 0), Offset = 0 },
                    new GradientStop() { Color = System.Windows.Media.Color.FromArgb(255, saturationColor.R, saturationColor.G, saturationColor.B), Offset = 0.9 },
                }
            };
            OnColorChanged?.Invoke(sender, EventArgs.Empty);
        }
        private void slider_value_OnRelativePositionChanged(object sender, EventArgs e)
        {
            textbox_value.Text = ((int)Math.Round(slider_value.RelativePosition * 100, 0)).ToString();
            OnColorChanged?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// The check compares against the unrounded product, so text that already matches the
        /// position, such as "180" for 0.5, is skipped and does not move the slider again.
        /// </summary>
        private void textbox_hue_TextBoxTextChanged(object sender, EventArgs e)
        {
            if ((slider_hue.RelativePosition * 360).ToString() != textbox_hue.Text)
            {
                // Empty text counts as 0; text that does not parse as an integer leaves the slider
                // unchanged.
                if (int.TryParse(textbox_hue.Text == "" ? "0" : textbox_hue.Text, out var hue))
                {
                    // Input is clamped before scaling: "450" becomes position 1.0 and "-5" becomes
                    // 0.
                    slider_hue.RelativePosition = (double)System.Math.Clamp(hue, 0, 360) / 360;
                }
            }
        }

        private void textbox_saturation_TextBoxTextChanged(object sender, EventArgs e)
        {
            if ((slider_saturation.RelativePosition * 100).ToString() != textbox_saturation.Text)
            {
                if (int.TryParse(textbox_saturation.Text == "" ? "0" : textbox_saturation.Text, out var saturation))
                {
                    // The same clamp and scale as hue with a 0–100 range, so "75" gives 0.75; the
                    // assignment raises only the slider's PropertyChanged.
                    slider_saturation.RelativePosition = (double)System.Math.Clamp(saturation, 0, 100) / 100;
                }
            }
        }

        private void textbox_value_TextBoxTextChanged(object sender, EventArgs e)
        {
            if ((slider_value.RelativePosition * 100).ToString() != textbox_value.Text)
            {
                if (int.TryParse(textbox_value.Text == "" ? "0" : textbox_value.Text, out var value))
                {
                    // Value text follows the same rule: clamped to 0–100, then divided by 100.
                    slider_value.RelativePosition = (double)System.Math.Clamp(value, 0, 100) / 100;
                }
            }
        }
    }
}
