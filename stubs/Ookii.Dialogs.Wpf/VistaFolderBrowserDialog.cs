// REPLACEMENT for the Ookii.Dialogs.Wpf package, which no registry here serves. It holds only what
// the program calls (VistaFolderBrowserDialog: Multiselect, SelectedPath, ShowDialog) and hands on
// to WPF's own folder picker, Microsoft.Win32.OpenFolderDialog.
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf;

public class VistaFolderBrowserDialog
{
    public bool Multiselect { get; set; }

    /// <summary>The folder the picker opens at, and the one chosen after ShowDialog returns true.</summary>
    public string SelectedPath { get; set; } = "";

    public bool? ShowDialog()
    {
        var dialog = new OpenFolderDialog { Multiselect = Multiselect, InitialDirectory = SelectedPath };
        bool? chosen = dialog.ShowDialog();
        if (chosen == true)
            SelectedPath = dialog.FolderName;
        return chosen;
    }
}
