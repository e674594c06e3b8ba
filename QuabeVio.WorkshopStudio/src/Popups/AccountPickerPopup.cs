/*
 * Shows a dialog of accounts that are fetched once when the popup loads. Accounts with excluded
 * uuids are dropped, the rest are sorted by display name ignoring case, and the list narrows as
 * the search text changes. Transfer mode adds the co-owner check box and the note box. AddCoOwner
 * leaves them out, so Confirm then submits "false" and an empty note. Confirm refuses until a row
 * is selected, then passes the picked account's uuid and display name to Submit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuabeVio.Shared.API;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.SharedUi.Elements;
using QuabeVio.WorkshopStudio.Elements;
using QuabeVio.WorkshopStudio.Logic;

namespace QuabeVio.WorkshopStudio.Popups;

/// <summary>
/// Picks an account for a package: the new owner (with a note, and whether the old owner stays
/// on as co-owner) or a new co-owner. Submits uuid, display name, "true"/"false" and the note.
/// </summary>
public class AccountPickerPopup : PopupBody
{
    public enum Mode { Transfer, AddCoOwner }

    private readonly HashSet<string> _exclude;
    private readonly TextBox _search = new() { Margin = new Thickness(0, 0, 0, 8) };
    private readonly ListBox _accounts = new() { Height = 220, Margin = new Thickness(0, 0, 0, 8) };
    private readonly CheckBox _keep = new() { Content = "Stay on as co-owner", Foreground = StudioUi.Text, Margin = new Thickness(0, 0, 0, 8) };
    private readonly TextBox _note = new() { Margin = new Thickness(0, 0, 0, 12) };
    private readonly TextBlock _problem = StudioUi.Label("", 12.5, StudioUi.Brush(StudioUi.Rose));
    /// <summary>
    /// Starts empty, so the list shows no rows until the load finishes; it is replaced once and
    /// never refreshed while the popup is open.
    /// </summary>
    private List<AccountListItem> _all = new();

    public AccountPickerPopup(Mode mode, string packageName, IEnumerable<string> excludeUuids)
    {
        // Built once in the constructor, so later changes to the caller's sequence have no effect,
        // and duplicate uuids collapse into one.
        _exclude = new HashSet<string>(excludeUuids);
        var panel = new StackPanel { Margin = new Thickness(24), Width = 420 };
        panel.Children.Add(StudioUi.Label(mode == Mode.Transfer ? "Transfer " + packageName : "Add a co-owner to " + packageName,
            18, StudioUi.Text, FontWeights.SemiBold));
        panel.Children.Add(StudioUi.Eyebrow("Account"));
        panel.Children.Add(_search);
        panel.Children.Add(_accounts);
        if (mode == Mode.Transfer)
        {
            panel.Children.Add(_keep);
            panel.Children.Add(StudioUi.Eyebrow("Note"));
            panel.Children.Add(_note);
        }
        panel.Children.Add(_problem);
        var actions = new WrapPanel();
        actions.Children.Add(StudioUi.Action(mode == Mode.Transfer ? "TRANSFER" : "ADD", StudioUi.Gold, true, Confirm));
        actions.Children.Add(StudioUi.Action("CANCEL", StudioUi.Grey, false, Dismiss));
        panel.Children.Add(actions);
        Content = panel;

        _search.TextChanged += (_, _) => Fill();
        // The fetch runs on Loaded rather than in the constructor. If it throws, the message goes
        // to the problem line, _all stays empty and Fill still runs, leaving the list blank.
        Loaded += async (_, _) =>
        {
            try
            {
                _all = (await AccountsApi.GetAccountsList(AuthManager.CurentUser.AuthInfo())).Values
                    .Where(a => !_exclude.Contains(a.Uuid)).OrderBy(a => a.DisplayName, StringComparer.OrdinalIgnoreCase).ToList();
            }
            catch (Exception e)
            {
                _problem.Text = e.Message;
            }
            Fill();
        };
    }

    private void Fill()
    {
        _accounts.Items.Clear();
        // The trimmed search text is matched as a case-insensitive substring, so an empty search
        // matches every name. A null DisplayName counts as "" and shows only while the search is
        // empty. Each row's Tag holds the account so Confirm can recover it.
        foreach (var a in _all.Where(a => (a.DisplayName ?? "").Contains(_search.Text.Trim(), StringComparison.OrdinalIgnoreCase)))
            _accounts.Items.Add(new ListBoxItem { Content = a.DisplayName, Tag = a });
    }

    private void Confirm()
    {
        // Fill clears and rebuilds the rows on each search change, which drops any selection, so
        // the pick has to come after the last edit of the search text.
        if (_accounts.SelectedItem is not ListBoxItem { Tag: AccountListItem picked })
        {
            _problem.Text = "Pick an account first.";
            return;
        }
        Submit(picked.Uuid, picked.DisplayName, _keep.IsChecked == true ? "true" : "false", _note.Text.Trim());
    }
}
