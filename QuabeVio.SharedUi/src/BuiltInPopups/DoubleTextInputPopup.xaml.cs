/*
 * Two-field input popup that labels each field from the constructor. Confirm submits both field
 * values in order, and cancel dismisses without submitting.
 */
using System.Windows;

namespace QuabeVio.SharedUi.Elements.BuiltInPopups
{
  public partial class DoubleTextInputPopup : PopupBody
  {
    public DoubleTextInputPopup(string title, string message, string input1name, string input2name)
    {
      InitializeComponent();
      titleText.Text = title;
      messageText.Text = message;
      input1Name.Text = input1name;
      input2Name.Text = input2name;
    }

    private void OnConfirmClicked(object sender, RoutedEventArgs e)
    {
      Submit(input1.FieldValue, input2.FieldValue);
    }

    private void OnCancelClicked(object sender, RoutedEventArgs e)
    {
      Dismiss();
    }
  }
}
