/*
 * Builds a form of labelled fields from a BfmeWorkshopEntry. When submitText is empty the form is
 * read-only and only the cancel action is shown. Publishing copies every field back into the
 * entry, sends it through BfmeWorkshopUploadManager.Publish with the signed-in account's uuid and
 * password, and submits the returned preview serialized to JSON. When publishing throws, its
 * message shows in the problem line and the popup stays open, so the user can correct the fields
 * and try again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using QuabeVio.SharedUi.Elements;
using QuabeVio.WorkshopKit.Data;
using QuabeVio.WorkshopKit.Logic;
using QuabeVio.WorkshopStudio.Elements;
using QuabeVio.WorkshopStudio.Logic;

namespace QuabeVio.WorkshopStudio.Popups;

/// <summary>
/// A package version's fields. With a submit text it edits and publishes the entry through the
/// workshop client and submits the published preview as JSON; with "" it only shows them.
/// </summary>
public class WorkshopEntryEditorPopup : PopupBody
{
    private readonly BfmeWorkshopEntry _entry;
    private readonly bool _readOnly;
    private readonly StackPanel _fields = new();
    private readonly TextBlock _problem = StudioUi.Label("", 12.5, StudioUi.Brush(StudioUi.Rose));
    private readonly TextBox _name, _version, _author, _language, _artwork, _description, _changelog, _links;
    private readonly ComboBox _game = new(), _type = new();
    private bool _publishing;

    public WorkshopEntryEditorPopup(BfmeWorkshopEntry entry, string submitText, string cancelText)
    {
        _entry = entry;
        // Has to be set before the Field and Choice calls below, because each of them reads it to
        // lock its control.
        _readOnly = submitText == "";
        _name = Field("Name", entry.Name);
        _version = Field("Version", entry.Version);
        _author = Field("Author", entry.Author);
        // Three game names and four type names; the type indexes 0 to 3 follow BfmeWorkshopType's
        // numbering, and the entry's stored number becomes the selected index.
        Choice("Game", _game, Enumerable.Range(0, 3).Select(StudioUi.GameName), entry.Game);
        Choice("Type", _type, Enumerable.Range(0, 4).Select(StudioUi.TypeName), entry.Type);
        _language = Field("Language", entry.Language);
        _artwork = Field("Artwork URL", entry.ArtworkUrl);
        _description = Field("Description", entry.Description, true);
        _changelog = Field("Changelog", entry.Changelog, true);
        // Links are shown one per line; a null list gives an empty box.
        _links = Field("Community links (one a line)", string.Join("\n", entry.SocialLinks ?? new()), true);

        var panel = new StackPanel { Margin = new Thickness(24), Width = 520 };
        // Read-only shows the name and version; edit mode shows "Publish" with the name, treating
        // a null name as "".
        panel.Children.Add(StudioUi.Label(_readOnly ? entry.Name + "  v" + entry.Version : "Publish " + (entry.Name ?? ""), 18, StudioUi.Text, FontWeights.SemiBold));
        panel.Children.Add(new ScrollViewer { Content = _fields, MaxHeight = 560, Margin = new Thickness(0, 12, 0, 12) });
        panel.Children.Add(_problem);
        var actions = new WrapPanel();
        if (!_readOnly)
            actions.Children.Add(StudioUi.Action(submitText, StudioUi.Gold, true, Publish));
        actions.Children.Add(StudioUi.Action(cancelText, StudioUi.Grey, false, Dismiss));
        panel.Children.Add(actions);
        Content = panel;
    }

    private TextBox Field(string label, string? value, bool multiline = false)
    {
        var box = new TextBox
        {
            Text = value ?? "", IsReadOnly = _readOnly, AcceptsReturn = multiline, TextWrapping = TextWrapping.Wrap,
            MinHeight = multiline ? 70 : 0, Margin = new Thickness(0, 0, 0, 10),
        };
        _fields.Children.Add(StudioUi.Eyebrow(label));
        _fields.Children.Add(box);
        return box;
    }

    private void Choice(string label, ComboBox box, System.Collections.Generic.IEnumerable<string> names, int selected)
    {
        foreach (var n in names)
            box.Items.Add(n);
        box.SelectedIndex = selected;
        box.IsEnabled = !_readOnly;
        box.Margin = new Thickness(0, 0, 0, 10);
        _fields.Children.Add(StudioUi.Eyebrow(label));
        _fields.Children.Add(box);
    }

    /// <summary>
    /// async void because it runs as a button handler. _publishing makes a second click return at
    /// once while a publish is pending, and finally clears it whether Publish returned or threw.
    /// </summary>
    private async void Publish()
    {
        if (_publishing)
            return;
        _publishing = true;
        var entry = _entry;
        entry.Name = _name.Text.Trim();
        entry.Version = _version.Text.Trim();
        entry.Author = _author.Text.Trim();
        // No selection (-1) is stored as 0, the first game or the Patch type.
        entry.Game = Math.Max(0, _game.SelectedIndex);
        entry.Type = Math.Max(0, _type.SelectedIndex);
        entry.Language = _language.Text.Trim();
        entry.ArtworkUrl = _artwork.Text.Trim();
        // Description and changelog keep their whitespace, while the single-line fields are
        // trimmed.
        entry.Description = _description.Text;
        entry.Changelog = _changelog.Text;
        // Example: "a\n\n b \r\n" gives ["a", "b"]. Blank lines are dropped, and trimming each
        // entry also removes the carriage return left when Windows line breaks are split on \n.
        entry.SocialLinks = _links.Text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
        try
        {
            var published = await BfmeWorkshopUploadManager.Publish(
                new BfmeWorkshopAuthInfo(AuthManager.CurentUser.Uuid, AuthManager.CurentUser.Password), entry);
            // The caller gets the published preview as the popup's single submitted string.
            Submit(JsonConvert.SerializeObject(published));
        }
        catch (Exception e)
        {
            // Shows the server's refusal text, or "network" when the reply was empty, in the
            // problem line.
            _problem.Text = e.Message;
        }
        finally
        {
            _publishing = false;
        }
    }
}
