/*
 * Spins a dashed ring by animating the angle of the one RotateTransform the ellipse renders
 * through, so IsLoading can start or stop it without touching the ellipse.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace QuabeVio.SharedUi.Elements;

/// <summary>A turning ring shown while something loads; it turns only while IsLoading is set.</summary>
public class LoadingSpinner : UserControl
{
    private readonly RotateTransform _turn = new();
    private bool _isLoading;

    public LoadingSpinner()
    {
        // The dashes make the turn visible, and the centred origin keeps it spinning in place.
        Content = new Ellipse
        {
            Stroke = Brushes.White,
            StrokeThickness = 3,
            StrokeDashArray = new DoubleCollection { 6, 3 },
            RenderTransform = _turn,
            RenderTransformOrigin = new Point(0.5, 0.5),
        };
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            // Null removes the animation and the ring rests unrotated; setting true again, even
            // mid-turn, restarts from 0 degrees.
            _turn.BeginAnimation(RotateTransform.AngleProperty, value
                ? new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever }
                : null);
        }
    }
}
