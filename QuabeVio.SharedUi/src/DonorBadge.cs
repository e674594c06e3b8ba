/*
 * Builds a fixed 16 by 16 badge in code: a vector path inside a border, with a blur glow.
 * SetBadgeColor colours it, and the constructor calls it with a light blue default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace QuabeVio.SharedUi.Elements
{
    public class DonorBadge : UserControl
    {
        private readonly Path _heart;
        private readonly DropShadowEffect _glow;

        public DonorBadge()
        {
            this.Width = 16;
            this.Height = 16;

            // Uniform stretch scales the path geometry to fit the 14 by 14 area left inside the
            // one-pixel margin, keeping its proportions.
            this._heart = new Path
            {
                Stretch = System.Windows.Media.Stretch.Uniform,
                Margin = new Thickness(1),
                StrokeLineJoin = PenLineJoin.Miter,
                StrokeThickness = 0.5,
                Data = Geometry.Parse("M18,4 A1,1 0 0 1 18.783,4.378L18.857,4.486 L21.857,9.486 A1,1 0 0 1 21.825,10.564L21.745,10.667 L13.215,20.2 A1.7,1.7 0 0 1 12,20.71C11.6,20.71 11.215,20.57 10.89,20.293 L10.755,20.167 L2.255,10.667 A1,1 0 0 1 2.083,9.6L2.143,9.485 L5.156,4.463 L5.22,4.373 A0.982,0.982 0 0 1 5.375,4.219L5.464,4.155 L5.552,4.105 L5.602,4.082 L5.662,4.057 L5.771,4.025 L5.883,4.005 L6,4 L18,4 M9.114,7.943 A1,1 0 0 0 7.743,8.286L7.143,9.286 L7.083,9.402 A1,1 0 0 0 7.26,10.472L9.26,12.672 L9.35,12.76 A1,1 0 0 0 10.673,12.74L10.76,12.65 A1,1 0 0 0 10.74,11.327L9.239,9.677 L9.457,9.314 L9.512,9.211 A1,1 0 0 0 9.114,7.943")
            };

            // Zero shadow depth centres the blur around the shape, so it shows as a glow rather
            // than an offset shadow.
            this._glow = new DropShadowEffect
            {
                ShadowDepth = 0,
                BlurRadius = 8
            };

            this._heart.Effect = this._glow;

            var border = new Border
            {
                Child = this._heart,
                SnapsToDevicePixels = true
            };

            this.Content = border;

            SetBadgeColor(System.Windows.Media.Color.FromRgb(112, 206, 255));
        }

        /// <summary>
        /// Fill, stroke and glow all take the same colour; each call creates new brushes rather
        /// than changing the existing ones.
        /// </summary>
        public void SetBadgeColor(System.Windows.Media.Color color)
        {
            this._heart.Fill = new SolidColorBrush(color);
            this._heart.Stroke = new SolidColorBrush(color);
            this._glow.Color = color;
        }
    }
}
