/*
 * Animates a highlight by sweeping a thin diagonal clip strip across the element named shine,
 * repeating while the control is visible. Loading and visibility changes start or stop the sweep
 * on one shared clip geometry, so a restart replaces the running animation.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace QuabeVio.SharedUi.Elements;

/// <summary>
/// Interaction logic for Shine.xaml
/// </summary>
public partial class Shine
{
    public TimeSpan SwipeDuration { get; set; } = TimeSpan.FromSeconds(1);
    private readonly RectangleGeometry ClipRectangleGeometry = new();

    public Shine()
    {
        InitializeComponent();
    }

    private void OnLoad(object sender, RoutedEventArgs e)
    {
        if (Visibility == Visibility.Visible)
        {
            StartAnimation();
        }
    }

    private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (Visibility == Visibility.Visible)
        {
            StartAnimation();
        }
        else
        {
            StopAnimation();
        }
    }

    private void StartAnimation()
    {
        ClipRectangleGeometry.Transform = new RotateTransform(-45);
        shine.Clip = ClipRectangleGeometry;

        // The 30-wide strip spans y from -300000 to 300000, covering any height, and slides x from
        // -ActualWidth to ActualWidth. For example, width 200 moves it from -200 to 200 per
        // SwipeDuration. ActualWidth is read only when the sweep starts.
        RectAnimation sweepAnimation =
            new()
            {
                From = new Rect(-ActualWidth, -300000, 30, 600000),
                To = new Rect(ActualWidth, -300000, 30, 600000),
                Duration = SwipeDuration,
                RepeatBehavior = RepeatBehavior.Forever
            };

        ClipRectangleGeometry.BeginAnimation(RectangleGeometry.RectProperty, sweepAnimation);
    }

    private void StopAnimation()
    {
        // A null animation removes the running one, leaving the clip at its unanimated Rect.
        ClipRectangleGeometry.BeginAnimation(RectangleGeometry.RectProperty, null);
    }
}
