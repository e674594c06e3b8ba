/*
 * Builds the row content each time Version is set: a DockPanel with the View action docked right
 * and the "v"-prefixed label filling the rest. View calls WorkshopPage.ViewVersion and discards
 * the task it returns.
 */
using System.Windows;
using System.Windows.Controls;
using QuabeVio.WorkshopKit.Data;
using QuabeVio.WorkshopStudio.Pages.SubPages;

namespace QuabeVio.WorkshopStudio.Elements;

/// <summary>One row of a package's version list: the version and a button that opens it read-only.</summary>
public class WorkshopEntryVersionListItem : ContentControl
{
    public BfmeWorkshopEntryPreview BaseEntry { get; set; }

    public string Version
    {
        get => _version;
        set
        {
            _version = value;
            var row = new DockPanel();
            // The click reads BaseEntry and _version when it runs, not when Version is set, so
            // BaseEntry may be assigned after Version.
            var view = StudioUi.Action("View", StudioUi.Grey, false, () => _ = WorkshopPage.ViewVersion(BaseEntry, _version));
            DockPanel.SetDock(view, Dock.Right);
            row.Children.Add(view);
            var label = StudioUi.Label("v" + value, 13.5, StudioUi.Text, FontWeights.SemiBold);
            label.VerticalAlignment = VerticalAlignment.Center;
            row.Children.Add(label);
            Content = row;
        }
    }

    private string _version = "";
}
