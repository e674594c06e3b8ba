/*
 * Code-behind for a colour field whose value lives in an HSV picker; FieldValue converts between
 * the picker's HSV state and System.Drawing.Color through ColorHelper. A mouse press toggles
 * IsPopupOpen, the release opens the popup when the flag is set, and PopupClosed resets the flag.
 * Each picker change repaints the swatch and raises OnFieldValueChanged with the RGB value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace QuabeVio.SharedUi.Elements;

public partial class ColorEditor : UserControl
{
    private bool IsPopupOpen = false;

    public System.Drawing.Color FieldValue
    {
        // Converts afresh on each read, so the result always reflects the picker's current state.
        get => ColorHelper.HSVToRGB(colorPicker.Color.hue,colorPicker.Color.saturation,colorPicker.Color.value);
        set => colorPicker.Color = ColorHelper.RGBToHSV(value.R,value.G,value.B);
    }

    public bool IsReadOnly
    {
        // Read-only works by blocking hit testing, so the picker stays visible but ignores the
        // mouse.
        get => !colorPicker.IsHitTestVisible;
        set => colorPicker.IsHitTestVisible = !value;
    }

    public event EventHandler<System.Drawing.Color> OnFieldValueChanged;

    public ColorEditor()
    {
        InitializeComponent();
    }

    private void OnMouseEnter(object sender, MouseEventArgs e)
        => arrow.Fill = Brushes.White;

    private void OnMouseLeave(object sender, MouseEventArgs e)
        => arrow.Fill = new SolidColorBrush(Color.FromScRgb(0.5f, 1, 1, 1));

    /// <summary>
    /// The flag flips on each press, and PopupClosed sets it back to false, so the next press after
    /// a close opens the popup again.
    /// </summary>
    private void OnMouseDown(object sender, MouseButtonEventArgs e)    
        => IsPopupOpen = !IsPopupOpen;   

    private void OnMouseUp(object sender, MouseButtonEventArgs e)
    {
        if(IsPopupOpen)
        {
            // The popup is made 10 wider than the control each time it opens.
            popup.Width = ActualWidth + 10;
            popup.IsOpen = true;
        }
    }
    
    private void PopupClosed(object sender, EventArgs e)
        => IsPopupOpen = false;

    private void OnColorChanged(object sender, EventArgs e)
    {
        // The swatch is opaque because FieldValue's alpha is not used.
        this.color.Fill = new SolidColorBrush(Color.FromRgb(FieldValue.R,FieldValue.G,FieldValue.B));
        OnFieldValueChanged?.Invoke(this,this.FieldValue);
    }
}
