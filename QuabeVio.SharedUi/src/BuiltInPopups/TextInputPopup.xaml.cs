/*
 * Shows a popup with a title, a message and one named text field. Confirm submits the field's
 * value as a one-element array, and Cancel dismisses the popup. When input is required, a blank or
 * whitespace-only value shows a validation message instead of submitting. That message hides once
 * the user types non-whitespace text.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements.BuiltInPopups;

public partial class TextInputPopup : PopupBody
{
    private readonly bool _requireInput;
    private readonly string _requiredMessage;

    public TextInputPopup(
        string title,
        string message,
        string inputName,
        string confirmButtonText = "CONFIRM",
        string cancelButtonText = "CANCEL",
        bool requireInput = false,
        string? requiredMessage = null)
    {
        InitializeComponent();
        titleText.Text = title;
        messageText.Text = message;
        this.inputName.Text = inputName;
        confirmButton.Content = confirmButtonText;
        cancelButton.Content = cancelButtonText;
        _requireInput = requireInput;
        // A null or empty requiredMessage falls back to the built-in default text.
        _requiredMessage = string.IsNullOrEmpty(requiredMessage) ? "Type something before confirming." : requiredMessage;
        // The change handler is attached only when input is required, so the field is not watched
        // otherwise.
        if (requireInput)
            input.OnFieldValueChanged += OnInputChanged;
    }

    private void OnInputChanged(object? sender, string value)
    {
        // This handler only hides the message; showing it happens in OnConfirmClicked.
        if (validationText.Visibility == Visibility.Visible && !string.IsNullOrWhiteSpace(value))
            validationText.Visibility = Visibility.Collapsed;
    }

    private void OnConfirmClicked(object sender, RoutedEventArgs e)
    {
        if (_requireInput && string.IsNullOrWhiteSpace(input.FieldValue))
        {
            validationText.Text = _requiredMessage;
            validationText.Visibility = Visibility.Visible;
            return;
        }

        Submit(new[] { input.FieldValue });
    }

    private void OnCancelClicked(object sender, RoutedEventArgs e)
    {
        Dismiss();
    }
}
