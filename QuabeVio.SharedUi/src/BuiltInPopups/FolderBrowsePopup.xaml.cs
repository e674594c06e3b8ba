/*
 * Folder-path popup with a text field prefilled from initialInputValue, editable by hand or
 * through the Vista folder browser. Confirm submits the field text, and cancel submits an empty
 * string.
 */
using Ookii.Dialogs.Wpf;
using System.Windows;

namespace QuabeVio.SharedUi.Elements.BuiltInPopups
{
  public partial class FolderBrowsePopup : PopupBody
  {
    public FolderBrowsePopup(string title, string message, string inputName, string initialInputValue)
    {
      InitializeComponent();
      titleText.Text = title;
      messageText.Text = message;
      this.inputName.Text = inputName;
      input.FieldValue = initialInputValue;
    }

    private void OnConfirmClicked(object sender, RoutedEventArgs e)
    {
      Submit(input.FieldValue);
    }

    private void OnCancelClicked(object sender, RoutedEventArgs e)
    {
      Submit("");
    }

    private void OnBrowseClicked(object sender, RoutedEventArgs e)
    {
      var dlg = new VistaFolderBrowserDialog();
      dlg.Multiselect = false;
      // The browser opens at the currently typed path.
      dlg.SelectedPath = input.FieldValue;

      // ShowDialog returns a nullable bool. Only true replaces the field, so closing the browser
      // keeps the typed path.
      if (dlg.ShowDialog() == true)
        input.FieldValue = dlg.SelectedPath;
    }
  }
}
