/*
 * Draws a gold shield with a dark star straight in OnRender, without child elements. The geometry,
 * brushes and pen are static frozen objects laid out in a 24-unit design space, and each render
 * scales that space to the control's size.
 */
using System.Windows;
using System.Windows.Media;

namespace QuabeVio.SharedUi.Elements;

public class ClanSupporterBadge : FrameworkElement
{
    /// <summary>
    /// This is the same outline string as the banner in ClanEmblem.
    /// </summary>
    private static readonly Geometry Banner = Freeze(Geometry.Parse(
        "M2.4,1.2 H21.6 V3.4 H20.6 V16.4 L12,22.8 L3.4,16.4 V3.4 H2.4 Z"));

    private static readonly Geometry Star = Freeze(Geometry.Parse(
        "M12,5.6 L13.6,9.2 L17.4,9.5 L14.5,12 L15.4,15.8 L12,13.8 L8.6,15.8 L9.5,12 L6.6,9.5 L10.4,9.2 Z"));

    /// <summary>
    /// An angle of 90 runs the gradient from light gold at the top to darker gold at the bottom.
    /// </summary>
    private static readonly Brush Gold = FreezeBrush(new LinearGradientBrush(
        Color.FromRgb(0xF2, 0xD3, 0x9C), Color.FromRgb(0xB8, 0x86, 0x2B), 90));

    private static readonly Brush Ink = FreezeBrush(new SolidColorBrush(Color.FromRgb(0x1B, 0x14, 0x08)));

    private static readonly Pen Edge = FreezePen(new Pen(
        new SolidColorBrush(Color.FromArgb(0xA6, 0x0A, 0x08, 0x06)), 0.9) { LineJoin = PenLineJoin.Round });

    private readonly double _size;

    private static Geometry Freeze(Geometry g) { g.Freeze(); return g; }
    private static Brush FreezeBrush(Brush b) { b.Freeze(); return b; }
    private static Pen FreezePen(Pen p) { p.Freeze(); return p; }

    public ClanSupporterBadge(double size)
    {
        // Sizes of zero or below fall back to 14.
        _size = size <= 0 ? 14 : size;
        Width = _size;
        Height = _size;
        SnapsToDevicePixels = true;
    }

    protected override void OnRender(DrawingContext dc)
    {
        // At size 14 the scale is about 0.583, so the 24-unit shield fills 14 pixels and the 0.9
        // edge pen draws about 0.53 wide. The Pop must match the push so that drawing done
        // afterwards is not scaled.
        var scale = _size / 24.0;
        dc.PushTransform(new ScaleTransform(scale, scale));
        dc.DrawGeometry(Gold, Edge, Banner);
        dc.DrawGeometry(Ink, null, Star);
        dc.Pop();
    }
}
