/*
 * Editable string field with three modes: Regular shows the text box, while Tips and Options show
 * the list field. _fieldValue holds the current value. FieldValue pushes it only into the field of
 * the current mode, so set InputMode and Options before FieldValue. Edits flow back through
 * OnFieldChanged and OnFieldSelectionChanged, which raise OnFieldValueChanged unless
 * IgnoreFieldValueChange is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace QuabeVio.SharedUi.Elements;

public partial class StringTypeEditor : UserControl
{
    public StringTypeEditor() => InitializeComponent();

    #region Input mode
    /// <summary>
    /// Regular is free text, Tips is an editable list of suggestions, and Options allows only a
    /// choice among the Options keys.
    /// </summary>
    public enum InputType
    {
        Regular,
        Tips,
        Options
    }

    private InputType _inputMode = InputType.Regular;
    public InputType InputMode
    {
        get => _inputMode;
        set
        {
            _inputMode = value;
            if (InputMode == InputType.Regular)
            {
                valueField.Visibility = Visibility.Visible;
                withTipsValueField.Visibility = Visibility.Collapsed;
                // Returning here skips the placeholder update below, so that update only runs for
                // Tips and Options, where it always collapses.
                return;
            }
            else
            {
                valueField.Visibility = Visibility.Collapsed;
                withTipsValueField.Visibility = Visibility.Visible;

                // Tips lets the user type beyond the listed items, while Options restricts input
                // to them.
                if (InputMode == InputType.Tips)
                    withTipsValueField.IsEditable = true;
                else if (InputMode == InputType.Options)
                    withTipsValueField.IsEditable = false;
            }

            placeholder.Visibility = _inputMode == InputType.Regular && _fieldValue == ""
                ? Visibility.Visible
                : Visibility.Collapsed;
        }
    }
    #endregion

    #region Raw field value API
    private string _fieldValue = "";
    public string FieldValue
    {
        get => _fieldValue;
        set
        {
            _fieldValue = value;

            if (InputMode == InputType.Regular)
                valueField.Text = _fieldValue;
            else if (InputMode == InputType.Tips)
                withTipsValueField.Text = _fieldValue;
            else if (InputMode == InputType.Options)
                withTipsValueField.SelectedItem = Options.Any(x => x.Key == _fieldValue)
                    ? withTipsValueField.Items[Options.FindIndex(x => x.Key == _fieldValue)]
                    : Options.Count > 0
                        ? withTipsValueField.Items[0]
                        : null;

            placeholder.Visibility = _inputMode == InputType.Regular && _fieldValue == ""
                ? Visibility.Visible
                : Visibility.Collapsed;
        }
    }

    // Set FieldValue without raising OnFieldValueChanged.
    public void SetFieldValueSilent(string value)
    {
        // Saving and restoring the previous flag keeps nested silent calls correct, and finally
        // restores it even if the setter throws.
        bool was = IgnoreFieldValueChange;
        IgnoreFieldValueChange = true;
        try { FieldValue = value; }
        finally { IgnoreFieldValueChange = was; }
    }
    #endregion

    public event EventHandler<string> OnFieldValueChanged;
    public event EventHandler<KeyEventArgs> OnKey;

    #region Control settings
    public bool IsReadOnly
    {
        get => valueField.IsReadOnly;
        set
        {
            valueField.IsReadOnly = value;
            // The list field has no read-only flag here, so it is disabled for the mouse through
            // hit testing, while the getter reflects only the text box.
            withTipsValueField.IsHitTestVisible = !value;
        }
    }

    public string PlaceholderText
    {
        get => placeholder.Text;
        set
        {
            placeholder.Text = value;
            placeholder.Visibility = _inputMode == InputType.Regular && _fieldValue == ""
                ? Visibility.Visible
                : Visibility.Collapsed;
        }
    }

    /// <summary>
    /// While true, OnFieldChanged and OnFieldSelectionChanged update _fieldValue but do not raise
    /// OnFieldValueChanged.
    /// </summary>
    private bool IgnoreFieldValueChange = false;
    private bool tinted = false;
    public bool Tinted
    {
        get => tinted;
        set
        {
            tinted = value;
            valueField.Background = value
                ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#59000000"))
                : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#19FFFFFF"));
            valueField.BorderBrush = value
                ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#19FFFFFF"))
                : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#32FFFFFF"));
        }
    }

    /// <summary>
    /// Each key is the stored value and each value is the display text.
    /// </summary>
    private List<KeyValuePair<string, string>> _options = [];
    public List<KeyValuePair<string, string>> Options
    {
        get => _options;
        set
        {
            // Suppresses events while the items are cleared and reselected, so at most one change
            // event is raised after the rebuild.
            IgnoreFieldValueChange = true;
            _options = value;
            withTipsValueField.Items.Clear();
            foreach (var item in _options)
            {
                withTipsValueField.Items.Add(new TextBlock
                {
                    Text = item.Value,
                    Tag = item.Key,
                    Padding = new Thickness(10, 10, 10, 10)
                });
            }

            // Rebind display
            var val = FieldValue;

            if (InputMode == InputType.Regular)
                valueField.Text = _fieldValue;
            else if (InputMode == InputType.Tips)
                withTipsValueField.Text = _fieldValue;
            else if (InputMode == InputType.Options)
                withTipsValueField.SelectedItem = Options.Any(x => x.Key == _fieldValue)
                    ? withTipsValueField.Items[Options.FindIndex(x => x.Key == _fieldValue)]
                    : Options.Count > 0
                        ? withTipsValueField.Items[0]
                        : null;

            IgnoreFieldValueChange = false;

            // If reselection changed the value, for example "z" falling back to the first key "a",
            // listeners get that single change.
            if (FieldValue != val)
                OnFieldValueChanged?.Invoke(this, FieldValue);
        }
    }
    #endregion

    /// <summary>
    /// Can be set to true to wrap the input over multiple lines.
    /// </summary>
    public bool Multiline
    {
        get => _multiline;
        set
        {
            if (_multiline == value) return;
            
            _multiline = value;
            valueField.TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap;
            // Only wrapping changes, because Enter still inserts no line break and MinHeight is 38
            // either way.
            valueField.AcceptsReturn = false;
            valueField.MinHeight = 38;
        }
    }
    private bool _multiline = false;

    public void GainFocus()
    {
        // Focus and HasFocus use only the text box, whatever the mode.
        valueField.Focus();
    }

    public bool HasFocus() => valueField.IsFocused;

    private void OnFieldChanged(object sender, TextChangedEventArgs e)
    {
        // In Tips mode, typed text becomes the value directly.
        _fieldValue = _inputMode == InputType.Regular
            ? valueField.Text
            : withTipsValueField.Text;

        placeholder.Visibility = _inputMode == InputType.Regular && _fieldValue == ""
            ? Visibility.Visible
            : Visibility.Collapsed;

        if (!IgnoreFieldValueChange) OnFieldValueChanged?.Invoke(this, FieldValue);
    }

    private void OnFieldSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // An empty AddedItems list, such as after Items.Clear, leaves _fieldValue unchanged, and
        // the cast expects the TextBlock items built by Options.
        if (e.AddedItems.Count == 1)
        {
            string tag = (string)((TextBlock)e.AddedItems[0]).Tag;
            _fieldValue = tag;
            if (!IgnoreFieldValueChange) OnFieldValueChanged?.Invoke(this, FieldValue);
        }
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Forwards the inner field as sender rather than this control.
        OnKey?.Invoke(sender, e);
    }
}
