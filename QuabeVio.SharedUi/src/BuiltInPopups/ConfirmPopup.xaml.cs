/*
 * Confirmation popup body that fills title, message and button captions from the constructor and
 * reports the click through the PopupBody base. Confirm submits "True". Cancel submits "False"
 * when cancelSubmits is set, otherwise it dismisses.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements.BuiltInPopups
{
  public partial class ConfirmPopup : PopupBody
  {
    public ConfirmPopup(string title, string message,
      string confirmButtonText = "CONFIRM", string cancelButtonText = "CANCEL",
      bool cancelSubmits = false)
    {
      InitializeComponent();
      titleText.Text = title;
      messageText.Text = message;
      confirmButton.Content = confirmButtonText;
      cancelButton.Content = cancelButtonText;
      CancelSubmits = cancelSubmits;
    }

    private bool CancelSubmits = false;

    private void OnConfirmClicked(object sender, RoutedEventArgs e)
    {
      // bool.ToString yields "True" or "False", so callers must compare against that exact text.
      Submit(true.ToString());
    }

    private void OnCancelClicked(object sender, RoutedEventArgs e)
    {
      // Some prompts want three outcomes: confirm, decline, or dismiss.
      if (CancelSubmits) Submit(false.ToString());
      else Dismiss();
    }
  }
}
