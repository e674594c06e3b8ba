/*
 * Wraps a check box as a boolean field editor. The FieldValue setter and the OnChecked and
 * OnUnchecked handlers raise OnFieldValueChanged with the current value.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements;

public partial class BooleanTypeEditor : UserControl {
    public bool FieldValue {
        // Throws when the box is indeterminate, because Value is read from a null Nullable<bool>.
        get => valueField.IsChecked!.Value;
        set {
            var oldValue = valueField.IsChecked;
            
            valueField.IsChecked = value;

            if (oldValue == value) {
                OnFieldValueChanged?.Invoke(this, FieldValue);
            } 
        } 
    }


    public event EventHandler<bool>? OnFieldValueChanged;
    
    
    public bool IsReadOnly {
        // Read-only works through hit testing, so the box stays drawn but stops taking mouse
        // input.
        get => !valueField.IsHitTestVisible;
        set => valueField.IsHitTestVisible = !value;
    }

    public bool EditorNoCollapse { get; set; }

    public BooleanTypeEditor() {
        InitializeComponent();
    }
    
    
    private void OnChecked(object sender, RoutedEventArgs e) {
        OnFieldValueChanged?.Invoke(this, FieldValue);
    }

    private void OnUnchecked(object sender, RoutedEventArgs e) {
        OnFieldValueChanged?.Invoke(this, FieldValue);
    }
}
