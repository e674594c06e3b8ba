/*
 * Shows a master-detail library of workshop packages: a filtered, sorted list on the left and a
 * detail panel on the right with tiles, actions and tabs. The static Reload fills three shared
 * collections (MyEntries, Rows and Approvals) that every render reads, and RowFor builds a
 * fallback row when the studio lookup has no entry for a package. RenderList is the central
 * redraw: it rebuilds the scope chips, filters and sorts, then rebuilds every row. Clicking a row
 * or tab calls ShowDetail, which rebuilds the whole panel. Actions open popups and, after a server
 * call succeeds, call RefreshAll, which reloads the data and re-renders on the dispatcher,
 * reselecting a package or clearing the panel.
 */
#nullable enable
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuabeVio.Shared;
using QuabeVio.Shared.Localization;
using QuabeVio.WorkshopKit.Data;
using QuabeVio.WorkshopKit.Logic;
using QuabeVio.WorkshopStudio.Elements;
using QuabeVio.WorkshopStudio.Logic;
using QuabeVio.WorkshopStudio.Popups;
using QuabeVio.WorkshopKit.Data;
using Newtonsoft.Json;
using QuabeVio.SharedUi.Elements;
using QuabeVio.SharedUi.Elements.BuiltInPopups;
using QuabeVio.SharedUi.Helpers;
using QuabeVio.Shared.API;
using QuabeVio.Shared.Data.Workshop;
using QuabeVio.WorkshopKit.Logic;
using System.Windows.Automation;
using System.Windows.Input;

namespace QuabeVio.WorkshopStudio.Pages.SubPages;

// Library tab - "My Packages" for everyone, plus everything for admins.
// Master-detail: every package the user can curate, scoped + sorted + searched,
// tiles for the numbers that matter, and a detail panel with management reached
// through real buttons rather than right-click. Packages waiting on review
// show a held badge.
public partial class WorkshopPage : UserControl
{
    /// <summary>
    /// Static, so every page instance shares it. Reload replaces the whole list rather than
    /// changing it in place. It is the only source for the list, the scope counts and the total
    /// shown in _count.
    /// </summary>
    public static List<BfmeWorkshopEntryPreview> MyEntries = new();

    public static Dictionary<string, WorkshopStudioRow> Rows = new();
    /// <summary>
    /// Keyed by package Guid and read only through OpenApproval, which decides whether a held or
    /// rejected badge appears on the row and in the detail head.
    /// </summary>
    public static Dictionary<string, WorkshopApprovalRow> Approvals = new();

    /// <summary>
    /// Holds one ClickBorder per visible package. RenderList clears and refills it on every call,
    /// so no row element outlives a redraw.
    /// </summary>
    private readonly StackPanel _list = new();
    /// <summary>
    /// Shows one of two empty-state messages. RenderList collapses it whenever its text is empty,
    /// so it takes no space while packages are listed.
    /// </summary>
    private readonly TextBlock _listStatus;
    private readonly TextBox _search;
    private readonly WrapPanel _scopeChips;
    private readonly ComboBox _game;
    private readonly ComboBox _sort;
    private readonly ContentControl _detail;
    private readonly TextBlock _count;

    /// <summary>
    /// Holds "all", "mine", "co" or "others". InScope treats any other value like "all". It stays
    /// as it is across RefreshAll calls.
    /// </summary>
    private string _scope = "all";
    /// <summary>
    /// Guid of the selected package, or "" when none is selected. ListRow compares against it for
    /// the selected styling and to keep hover from overriding that styling.
    /// </summary>
    private string _selected = "";
    /// <summary>
    /// Holds "overview", "versions" or "ownership". A row click resets it to "overview", a tab
    /// click sets it, and RefreshAll may set it. ShowDetail treats any other value as overview.
    /// </summary>
    private string _tab = "overview";

    /// <summary>
    /// Admins get every package through QueryAll with their credentials, and other users get only
    /// the packages returned for their uuid. This first query is not guarded, so its failure
    /// propagates to the caller, and RefreshAll catches it. The studio and approval lookups below
    /// swallow their failures, and a null result also keeps the previous dictionary. Stale roles or
    /// badges can therefore remain beside a fresh entry list.
    /// </summary>
    public static async Task Reload()
    {
        if (AuthManager.CurentUser.SystemPermissions.WorkshopAdmin)
            MyEntries = await BfmeWorkshopQueryManager.QueryAll(new BfmeWorkshopAuthInfo(
                AuthManager.CurentUser.Uuid, AuthManager.CurentUser.Password));
        else
            MyEntries = await BfmeWorkshopQueryManager.Query(AuthManager.CurentUser.Uuid);

        try
        {
            var studio = await WorkshopOwnershipApi.StudioRows(AuthManager.CurentUser.AuthInfo());
            if (studio != null)
                Rows = studio.GroupBy(r => r.Guid).ToDictionary(g => g.Key, g => g.First());
        }
        catch { }

        try
        {
            var held = await WorkshopApprovalApi.Mine(AuthManager.CurentUser.AuthInfo());
            if (held != null)
                Approvals = held.Rows.GroupBy(r => r.Guid).ToDictionary(g => g.Key, g => g.First());
        }
        catch { }
    }

    /// <summary>
    /// Read from the current user on every access, not cached. Chip visibility, the title chosen at
    /// construction and the curate rights in ShowDetail all follow the permission held at the
    /// moment they are evaluated.
    /// </summary>
    private static bool IsAdmin => AuthManager.CurentUser.SystemPermissions.WorkshopAdmin;

    public WorkshopPage()
    {
        // Everything below is built in code and added to root. The page renders from whatever
        // MyEntries holds at construction time, because nothing here calls Reload.
        InitializeComponent();

        // Three columns: a fixed 460-pixel list, a 24-pixel gap, and a star column that gives the
        // detail panel the remaining width.
        var cols = new Grid();
        cols.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(460) });
        cols.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24) });
        cols.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

        // ---------------- List column
        var listCol = new Grid();
        // The head row sizes to its content, and the star row below gives the scrolling list all
        // remaining height.
        listCol.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        listCol.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

        var head = new StackPanel { Margin = new Thickness(0, 0, 0, 10) };
        var headRow = new Grid();
        headRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        headRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        var titleStack = new StackPanel();
        // The admin title is picked once, when the page is built, and does not change later.
        titleStack.Children.Add(StudioUi.Label(IsAdmin ? Loc.T("ws.lib.titleAdmin") : Loc.T("ws.myPackages"),
            18, StudioUi.Text, FontWeights.SemiBold));
        // Starts empty; RenderList fills it with the total package count.
        _count = StudioUi.Label("", 12, StudioUi.Subtle);
        titleStack.Children.Add(_count);
        headRow.Children.Add(titleStack);

        // Creating a package is offered to every user, not only to admins.
        var newBtn = StudioUi.Action("+  " + Loc.T("ws.lib.newPackage"), StudioUi.Gold, true, OnCreateNewWorkshopEntry, "ws-new-package");
        newBtn.Margin = new Thickness(0);
        newBtn.VerticalAlignment = VerticalAlignment.Center;
        Grid.SetColumn(newBtn, 1);
        headRow.Children.Add(newBtn);
        head.Children.Add(headRow);

        // The placeholder TextBlock shares the grid cell with the TextBox and lies on top of it.
        // It is not hit-testable, so clicks pass through to the box.
        var searchHost = new Grid { Margin = new Thickness(0, 12, 0, 0) };
        _search = new TextBox
        {
            FontSize = 14,
            Padding = new Thickness(10, 8, 10, 8),
        };
        var ph = new TextBlock
        {
            Text = Loc.T("ws.lib.searchPlaceholder"),
            Foreground = StudioUi.Subtle,
            FontSize = 14,
            Margin = new Thickness(13, 9, 0, 0),
            IsHitTestVisible = false
        };
        searchHost.Children.Add(_search);
        searchHost.Children.Add(ph);
        // The placeholder is a separate element and not the box's own text, so the box gets its
        // accessible name explicitly.
        AutomationProperties.SetName(_search, Loc.T("ws.lib.searchPlaceholder"));
        // Each keystroke hides or shows the placeholder and re-filters the list immediately, with
        // no debounce.
        _search.TextChanged += (_, _) =>
        {
            ph.Visibility = _search.Text.Length == 0 ? Visibility.Visible : Visibility.Collapsed;
            RenderList();
        };
        head.Children.Add(searchHost);

        _scopeChips = new WrapPanel { Margin = new Thickness(0, 10, 0, 0) };
        head.Children.Add(_scopeChips);

        var controls = new StackPanel { Orientation = Orientation.Horizontal };
        _game = new ComboBox { FontSize = 13, Margin = new Thickness(0, 8, 8, 0), MinWidth = 120 };
        // Index 0 means all games. RenderList subtracts 1, so the three named entries compare as
        // game values 0, 1 and 2 against p.Game.
        foreach (var g in new[] { Loc.T("ws.lib.allGames"), "BFME1", "BFME2", "RotWK" }) _game.Items.Add(g);
        _game.SelectedIndex = 0;
        _game.SelectionChanged += (_, _) => RenderList();

        _sort = new ComboBox { FontSize = 13, Margin = new Thickness(0, 8, 0, 0), MinWidth = 150 };
        // The item order must match the switch in RenderList: index 0 sorts by last update, 1 by
        // name, 2 by downloads.
        foreach (var s in new[] { Loc.T("ws.lib.sortUpdated"), Loc.T("ws.lib.sortName"), Loc.T("ws.lib.sortDownloads") })
            _sort.Items.Add(s);
        _sort.SelectedIndex = 0;
        _sort.SelectionChanged += (_, _) => RenderList();

        controls.Children.Add(_game);
        controls.Children.Add(_sort);
        head.Children.Add(controls);

        listCol.Children.Add(head);

        var listScroll = new ScrollViewer
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            Padding = new Thickness(0, 0, 6, 0)
        };
        // The status label sits inside the same scroll content as the list, directly above the
        // rows.
        _listStatus = StudioUi.Label("", 13, StudioUi.Muted);
        _listStatus.Margin = new Thickness(2, 6, 0, 10);
        var listStack = new StackPanel();
        listStack.Children.Add(_listStatus);
        listStack.Children.Add(_list);
        listScroll.Content = listStack;
        Grid.SetRow(listScroll, 1);
        listCol.Children.Add(listScroll);

        cols.Children.Add(listCol);

        // ---------------- Detail column
        _detail = new ContentControl();
        var detScroll = new ScrollViewer
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            Padding = new Thickness(0, 0, 8, 0)
        };
        detScroll.Content = _detail;
        Grid.SetColumn(detScroll, 2);
        cols.Children.Add(detScroll);

        root.Children.Add(cols);

        // The detail panel starts with the "pick a package" prompt, because nothing is selected
        // yet.
        ShowEmptyDetail();
        RenderList();
    }

    // ---------------- the list

    private WorkshopStudioRow RowFor(BfmeWorkshopEntryPreview p)
    {
        if (Rows.TryGetValue(p.Guid, out var r)) return r;
        return new WorkshopStudioRow
        {
            Guid = p.Guid,
            Owner = new WorkshopAccountRef { Uuid = p.Owner ?? "" },
            LastUpdatedMs = p.CreationTime,
            Downloads = p.Metadata.Downloads,
            VersionCount = p.Metadata.Versions?.Count ?? 0,
            ViewerRole = p.Owner == AuthManager.CurentUser.Uuid ? "owner" : ""
        };
    }

    /// <summary>
    /// Maps the scope to the role value it accepts. For example, with _scope "co", only packages
    /// whose role is "co_owner" pass.
    /// </summary>
    private bool InScope(BfmeWorkshopEntryPreview p)
    {
        var role = RowFor(p).ViewerRole;
        return _scope switch
        {
            "mine" => role == "owner",
            "co" => role == "co_owner",
            "others" => role == "",
            _ => true
        };
    }

    /// <summary>
    /// Rebuilt on each RenderList, so the counts always reflect the current MyEntries and roles.
    /// For example, 5 entries with 3 owned, 0 co-owned and 2 with no role give All 5 and Mine 3,
    /// plus Others 2 for an admin. The Co chip is hidden at 0 unless it is the active scope, so a
    /// selected chip never disappears from under the user.
    /// </summary>
    private void RenderScopeChips()
    {
        _scopeChips.Children.Clear();
        int mine = MyEntries.Count(p => RowFor(p).ViewerRole == "owner");
        int co = MyEntries.Count(p => RowFor(p).ViewerRole == "co_owner");
        int others = MyEntries.Count(p => RowFor(p).ViewerRole == "");

        Chip("all", Loc.T("ws.lib.scopeAll"), MyEntries.Count);
        Chip("mine", Loc.T("ws.lib.scopeMine"), mine);
        if (co > 0 || _scope == "co") Chip("co", Loc.T("ws.lib.scopeCo"), co);
        if (IsAdmin) Chip("others", Loc.T("ws.lib.scopeOthers"), others);
    }

    /// <summary>
    /// Draws one pill with its count. It is highlighted when its key equals _scope. A click sets
    /// the scope and calls RenderList, which rebuilds all chips so the highlight moves.
    /// </summary>
    private void Chip(string key, string text, int n)
    {
        bool on = _scope == key;
        var b = new ClickBorder
        {
            Background = on ? StudioUi.Brush(StudioUi.Gold, 48) : StudioUi.Brush(Colors.White, 10),
            BorderBrush = on ? StudioUi.Brush(StudioUi.Gold, 187) : StudioUi.Line,
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(14),
            Padding = new Thickness(11, 4, 11, 5),
            Margin = new Thickness(0, 0, 6, 6),
            Cursor = Cursors.Hand,
            Child = new TextBlock
            {
                Text = text + "  " + n,
                FontSize = 12,
                FontWeight = on ? FontWeights.SemiBold : FontWeights.Normal,
                Foreground = on ? StudioUi.Brush(StudioUi.Gold) : StudioUi.Muted
            }
        };
        AutomationProperties.SetName(b, text);
        b.Clicked += () => { _scope = key; RenderList(); };
        _scopeChips.Children.Add(b);
    }

    /// <summary>
    /// Central redraw, called on construction, on every filter or sort change, on scope and row
    /// clicks, and from RefreshAll. The scope chips are rebuilt first so their counts match the
    /// data the rows are drawn from.
    /// </summary>
    private void RenderList()
    {
        RenderScopeChips();
        _list.Children.Clear();

        // A case-insensitive substring test. An entry stays when the query appears in its name,
        // description, author, Guid or owner name. Null fields count as empty, and an empty query
        // skips the test entirely.
        string q = (_search.Text ?? "").Trim().ToLowerInvariant();
        // A selection of "all games" (index 0) gives -1, which turns off the game filter below.
        int game = _game.SelectedIndex - 1;

        // The filter is lazy and runs only once the sorted sequence is materialised by ToList.
        var rows = MyEntries.Where(p =>
        {
            if (!InScope(p)) return false;
            if (game >= 0 && p.Game != game) return false;
            if (q.Length > 0
                && !(p.Name ?? "").ToLowerInvariant().Contains(q)
                && !(p.Description ?? "").ToLowerInvariant().Contains(q)
                && !(p.Author ?? "").ToLowerInvariant().Contains(q)
                && !(p.Guid ?? "").ToLowerInvariant().Contains(q)
                && !(RowFor(p).Owner.Name ?? "").ToLowerInvariant().Contains(q))
                return false;
            return true;
        });

        // Any index other than 1 or 2, including -1 when nothing is selected, falls back to
        // newest-updated first. Name sorts ascending; downloads and update time sort descending.
        System.Collections.Generic.IEnumerable<BfmeWorkshopEntryPreview> ordered = _sort.SelectedIndex switch
        {
            1 => rows.OrderBy(p => p.Name),
            2 => rows.OrderByDescending(p => RowFor(p).Downloads),
            _ => rows.OrderByDescending(p => RowFor(p).LastUpdatedMs)
        };
        // Materialised once, so the empty-state check and the row loop use the same filtered set.
        var list = ordered.ToList();

        // Shows the total number of packages loaded, not how many pass the current filters.
        _count.Text = Loc.T("ws.lib.count", new { n = MyEntries.Count });

        // Separates "no packages at all" from "filters hide everything". When neither applies the
        // text is empty, and the next line collapses the label.
        _listStatus.Text = MyEntries.Count == 0 ? Loc.T("ws.lib.emptyAll")
            : list.Count == 0 ? Loc.T("ws.lib.emptyFilter")
            : "";
        _listStatus.Visibility = _listStatus.Text.Length == 0 ? Visibility.Collapsed : Visibility.Visible;

        foreach (var p in list) _list.Children.Add(ListRow(p));
    }

    /// <summary>
    /// Builds one clickable card in three columns: thumbnail, text block, and download stats. The
    /// selection state is fixed when the card is built, so it changes only when RenderList rebuilds
    /// the cards.
    /// </summary>
    private FrameworkElement ListRow(BfmeWorkshopEntryPreview p)
    {
        var row = RowFor(p);
        bool selected = p.Guid == _selected;

        var g = new Grid();
        g.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        g.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        // A height of 48 gives a 16:9 width of about 85.3, which the cap in Thumb cuts to 80.
        g.Children.Add(Thumb(p.ArtworkUrl, 48));

        var mid = new StackPanel { Margin = new Thickness(12, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
        mid.Children.Add(new TextBlock
        {
            Text = p.Name,
            Foreground = StudioUi.Text,
            FontSize = 14,
            FontWeight = FontWeights.SemiBold,
            TextTrimming = TextTrimming.CharacterEllipsis
        });

        var tags = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 4, 0, 3) };
        tags.Children.Add(StudioUi.Chip(StudioUi.GameName(p.Game), StudioUi.Grey));
        tags.Children.Add(StudioUi.Chip(StudioUi.TypeName(p.Type), StudioUi.TypeColor(p.Type)));
        // Only owners and co-owners get a role chip here. Admin viewers of other people's packages
        // get none in the list.
        if (row.ViewerRole == "owner")
            tags.Children.Add(StudioUi.Chip(Loc.T("ws.lib.roleOwner"), StudioUi.Gold, true));
        else if (row.ViewerRole == "co_owner")
            tags.Children.Add(StudioUi.Chip(Loc.T("ws.lib.roleCo"), StudioUi.Sky, true));
        var heldChip = ApprovalChip(p);
        if (heldChip != null) tags.Children.Add(heldChip);
        mid.Children.Add(tags);

        // The "owned by" prefix is left out for the user's own packages. An owner with no name
        // shows as "?".
        string owner = row.ViewerRole == "owner" ? "" : Loc.T("ws.lib.ownedBy", new { name = string.IsNullOrEmpty(row.Owner.Name) ? "?" : row.Owner.Name }) + "  ·  ";
        mid.Children.Add(new TextBlock
        {
            Text = owner + Loc.T("ws.lib.updated", new { ago = StudioUi.Ago(row.LastUpdatedMs) }) + "  ·  v" + p.Version,
            Foreground = StudioUi.Subtle,
            FontSize = 11.5,
            TextTrimming = TextTrimming.CharacterEllipsis
        });
        Grid.SetColumn(mid, 1);
        g.Children.Add(mid);

        var stats = new StackPanel { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Right };
        stats.Children.Add(new TextBlock
        {
            Text = StudioUi.Count(row.Downloads),
            Foreground = StudioUi.Muted,
            FontSize = 13,
            FontWeight = FontWeights.SemiBold,
            HorizontalAlignment = HorizontalAlignment.Right
        });
        stats.Children.Add(new TextBlock
        {
            Text = Loc.T("ws.lib.downloadsShort"),
            Foreground = StudioUi.Subtle,
            FontSize = 10,
            HorizontalAlignment = HorizontalAlignment.Right
        });
        Grid.SetColumn(stats, 2);
        g.Children.Add(stats);

        // The selected card gets a 3-pixel left border and its left padding drops from 10 to 8.
        // Both cases then keep an 11-pixel inset (3+8 and 1+10), so the content does not shift
        // when selected.
        var border = new ClickBorder
        {
            Background = selected ? StudioUi.Hover : StudioUi.Surface,
            BorderBrush = selected ? StudioUi.Brush(StudioUi.Gold, 176) : StudioUi.Line,
            BorderThickness = selected ? new Thickness(3, 1, 1, 1) : new Thickness(1),
            CornerRadius = new CornerRadius(9),
            Padding = new Thickness(selected ? 8 : 10, 9, 12, 9),
            Margin = new Thickness(0, 0, 0, 8),
            Cursor = Cursors.Hand,
            Child = g
        };
        AutomationProperties.SetName(border, p.Name);
        // The Guid in the automation id gives each row a stable identifier for UI automation,
        // separate from its display name.
        AutomationProperties.SetAutomationId(border, "ws-row-" + p.Guid);

        // Hover recolouring is skipped for the selected card, so it keeps its Hover background.
        border.MouseEnter += (_, _) => { if (p.Guid != _selected) border.Background = StudioUi.Surface2; };
        border.MouseLeave += (_, _) => { if (p.Guid != _selected) border.Background = StudioUi.Surface; };
        // Order matters: _selected is set before RenderList so the redraw styles the new
        // selection, and _tab is reset so the new package opens on its overview.
        border.Clicked += () =>
        {
            _selected = p.Guid;
            _tab = "overview";
            RenderList();
            ShowDetail(p);
        };
        return border;
    }

    /// <summary>
    /// Width is the 16:9 width for the given height, capped at 80. For example, a size of 108 gives
    /// 192, which is capped to 80, so ShowDetail sets its own width afterwards. The dark solid
    /// background stays when there is no URL. Otherwise an image brush that fills and crops
    /// replaces it.
    /// </summary>
    private static Border Thumb(string? url, double size)
    {
        var holder = new Border
        {
            Width = size * 16.0 / 9.0 > 80 ? 80 : size * 16.0 / 9.0,
            Height = size,
            CornerRadius = new CornerRadius(6),
            Background = new SolidColorBrush(Color.FromRgb(42, 45, 51)),
            ClipToBounds = true
        };
        if (!string.IsNullOrEmpty(url))
        {
            var brush = new ImageBrush { Stretch = Stretch.UniformToFill };
            RemoteImage.SetBrush(brush, url);
            holder.Background = brush;
        }
        return holder;
    }

    // ---------------- detail panel

    private void ShowEmptyDetail()
    {
        var panel = new StackPanel { Margin = new Thickness(0, 60, 0, 0), HorizontalAlignment = HorizontalAlignment.Center, MaxWidth = 460 };
        panel.Children.Add(StudioUi.Label(Loc.T("ws.lib.pickTitle"), 18, StudioUi.Text, FontWeights.SemiBold));
        var pickBody = StudioUi.Label(Loc.T("ws.lib.pickBody"), 13, StudioUi.Muted);
        pickBody.Margin = new Thickness(0, 8, 0, 0);
        panel.Children.Add(pickBody);
        _detail.Content = panel;
    }

    /// <summary>
    /// Rebuilds the entire panel on every call, including each tab click, so every part reflects
    /// the current _tab and row data. Transfer and unlist appear only for admins and owners.
    /// Co-owners see the same panel without them.
    /// </summary>
    private void ShowDetail(BfmeWorkshopEntryPreview p)
    {
        var row = RowFor(p);
        bool canCurate = IsAdmin || row.ViewerRole == "owner";

        var head = new StackPanel { MaxWidth = 980, HorizontalAlignment = HorizontalAlignment.Left };

        var g = new Grid();
        g.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

        var thumb = Thumb(p.ArtworkUrl, 108);
        // Overrides the width that Thumb capped at 80, giving a 192 by 108 image, which is 16:9.
        thumb.Width = 192;
        thumb.CornerRadius = new CornerRadius(8);
        g.Children.Add(thumb);

        var right = new StackPanel { Margin = new Thickness(18, 0, 0, 0) };
        var tags = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 8) };
        tags.Children.Add(StudioUi.Chip(StudioUi.GameName(p.Game), StudioUi.Grey));
        tags.Children.Add(StudioUi.Chip(StudioUi.TypeName(p.Type), StudioUi.TypeColor(p.Type)));
        // Only the value "arena" gets the arena chip. Every other visibility value, including an
        // empty one, is labelled public.
        tags.Children.Add(StudioUi.Chip(row.Visibility == "arena" ? Loc.T("ws.lib.visArena") : Loc.T("ws.lib.visPublic"),
            row.Visibility == "arena" ? StudioUi.Violet : StudioUi.Moss));
        // The admin chip appears only when an admin views a package they neither own nor co-own.
        if (row.ViewerRole == "owner")
            tags.Children.Add(StudioUi.Chip(Loc.T("ws.lib.roleOwner"), StudioUi.Gold, true));
        else if (row.ViewerRole == "co_owner")
            tags.Children.Add(StudioUi.Chip(Loc.T("ws.lib.roleCo"), StudioUi.Sky, true));
        else if (IsAdmin)
            tags.Children.Add(StudioUi.Chip(Loc.T("ws.lib.roleAdmin"), StudioUi.Rose, true));
        var heldChipDetail = ApprovalChip(p);
        if (heldChipDetail != null) tags.Children.Add(heldChipDetail);
        right.Children.Add(tags);

        right.Children.Add(StudioUi.Label(p.Name, 22, StudioUi.Text, FontWeights.SemiBold));
        right.Children.Add(StudioUi.Label(Loc.T("ws.lib.versionBy", new { version = p.Version, author = string.IsNullOrEmpty(p.Author) ? "-" : p.Author }),
            13, StudioUi.Muted));
        // An empty string means there is no open approval, so the extra wrapped line is left out.
        string held = ApprovalLine(p);
        if (held != "")
        {
            var heldLine = StudioUi.Label(held, 12.5, StudioUi.Muted);
            heldLine.TextWrapping = TextWrapping.Wrap;
            heldLine.Margin = new Thickness(0, 6, 0, 0);
            right.Children.Add(heldLine);
        }

        var ownerRow = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 12, 0, 0) };
        ownerRow.Children.Add(StudioUi.Avatar(row.Owner.Uuid, row.Owner.Name, row.Owner.HasAvatar, 26));
        // The co-owner list is appended only when there is at least one name, joined with commas.
        var ownerText = StudioUi.Label(Loc.T("ws.lib.ownerLine", new { name = string.IsNullOrEmpty(row.Owner.Name) ? "?" : row.Owner.Name })
            + (row.CoOwnerNames.Count > 0 ? "  ·  " + Loc.T("ws.lib.coOwnersLine", new { names = string.Join(", ", row.CoOwnerNames) }) : ""),
            12.5, StudioUi.Muted);
        ownerText.Margin = new Thickness(8, 0, 0, 0);
        ownerText.VerticalAlignment = VerticalAlignment.Center;
        ownerRow.Children.Add(ownerText);
        right.Children.Add(ownerRow);

        Grid.SetColumn(right, 1);
        g.Children.Add(right);

        head.Children.Add(StudioUi.Card(g, 18));

        // Six fixed-width tiles in a WrapPanel, which wrap onto more lines when the panel is
        // narrow. A first-published time of 0 or less is shown as "-".
        var stats = new WrapPanel { Margin = new Thickness(0, 0, 0, 6) };
        stats.Children.Add(Tile(StudioUi.Count(row.Downloads), Loc.T("ws.lib.tileDownloads")));
        stats.Children.Add(Tile(row.VersionCount.ToString(), Loc.T("ws.lib.tileVersions")));
        stats.Children.Add(Tile(StudioUi.Ago(row.LastUpdatedMs), Loc.T("ws.lib.tileUpdated"), StudioUi.Date(row.LastUpdatedMs)));
        stats.Children.Add(Tile(row.FirstPublishedMs > 0 ? StudioUi.Date(row.FirstPublishedMs) : "-", Loc.T("ws.lib.tileFirst")));
        stats.Children.Add(Tile(StudioUi.Size(p.Size), Loc.T("ws.lib.tileSize")));
        stats.Children.Add(Tile(row.Dependents.ToString(), Loc.T("ws.lib.tileDependents"), Loc.T("ws.lib.tileDependentsSub")));
        head.Children.Add(stats);

        var actions = new WrapPanel { Margin = new Thickness(0, 0, 0, 10) };
        // Publishing an update is offered to every viewer of the detail, unlike the curate actions
        // below.
        actions.Children.Add(StudioUi.Action("+  " + Loc.T("ws.createNewUpdate"), StudioUi.Gold, true, () => OnCreateNewUpdate(p), "ws-new-update"));
        // ViewLatest calls ViewVersion with the package's current version string. The returned
        // task is discarded, and ViewVersion shows its own errors.
        actions.Children.Add(StudioUi.Action(Loc.T("ws.lib.viewLatest"), StudioUi.Grey, false, () => ViewVersion(p, p.Version)));
        if (canCurate)
        {
            actions.Children.Add(StudioUi.Action(Loc.T("ws.transfer"), StudioUi.Sky, false, () => OnTransfer(p), "ws-transfer"));
            actions.Children.Add(StudioUi.Action(Loc.T("ws.unlist"), StudioUi.Rose, false, () => OnUnlist(p), "ws-unlist"));
        }
        head.Children.Add(actions);

        // Tabs.
        var tabBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 12) };
        var body = new ContentControl();
        // Local helper that captures p. A click stores the key and rebuilds the whole panel
        // through ShowDetail rather than swapping only the body.
        void Tab(string key, string text)
        {
            bool on = _tab == key;
            var b = new ClickBorder
            {
                Background = Brushes.Transparent,
                BorderBrush = on ? StudioUi.Brush(StudioUi.Gold) : Brushes.Transparent,
                BorderThickness = new Thickness(0, 0, 0, 2),
                Padding = new Thickness(2, 6, 2, 8),
                Margin = new Thickness(0, 0, 22, 0),
                Cursor = Cursors.Hand,
                Child = new TextBlock
                {
                    Text = text.ToUpperInvariant(),
                    FontSize = 12.5,
                    FontWeight = FontWeights.SemiBold,
                    Foreground = on ? StudioUi.Text : StudioUi.Subtle
                }
            };
            AutomationProperties.SetName(b, text);
            AutomationProperties.SetAutomationId(b, "ws-tab-" + key);
            b.Clicked += () =>
            {
                _tab = key;
                ShowDetail(p);
            };
            tabBar.Children.Add(b);
        }

        Tab("overview", Loc.T("ws.lib.tabOverview"));
        // The count in the label comes from the studio row, or from the fallback row's Versions
        // count.
        Tab("versions", Loc.T("ws.lib.tabVersions", new { n = row.VersionCount }));
        Tab("ownership", Loc.T("ws.lib.tabOwnership"));
        head.Children.Add(tabBar);
        // The -12 top margin cancels the tab bar's 12-pixel bottom margin, so the active tab's
        // 2-pixel underline rests on this divider.
        head.Children.Add(new Border { Height = 1, Background = StudioUi.Line, Margin = new Thickness(0, -12, 0, 14) });

        // Only the selected tab's content is built. Versions and Ownership start their network
        // loads here, once per ShowDetail call.
        body.Content = _tab switch
        {
            "versions" => VersionsTab(p),
            "ownership" => OwnershipTab(p),
            _ => OverviewTab(p, row)
        };
        head.Children.Add(body);

        _detail.Content = head;
    }

    /// <summary>
    /// Tiles have a fixed 150-pixel width, and long values are trimmed with an ellipsis. The
    /// optional sub line appears only when it is not empty.
    /// </summary>
    private static Border Tile(string value, string label, string sub = "")
    {
        var stack = new StackPanel();
        stack.Children.Add(new TextBlock { Text = value, Foreground = StudioUi.Text, FontSize = 18, FontWeight = FontWeights.SemiBold, TextTrimming = TextTrimming.CharacterEllipsis });
        stack.Children.Add(new TextBlock { Text = label, Foreground = StudioUi.Muted, FontSize = 11.5, Margin = new Thickness(0, 2, 0, 0) });
        if (sub.Length > 0)
            stack.Children.Add(new TextBlock { Text = sub, Foreground = StudioUi.Subtle, FontSize = 10.5, TextTrimming = TextTrimming.CharacterEllipsis });

        return new Border
        {
            Background = StudioUi.Surface,
            BorderBrush = StudioUi.Line,
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(9),
            Padding = new Thickness(14, 10, 14, 11),
            Margin = new Thickness(0, 0, 10, 10),
            Width = 150,
            Child = stack
        };
    }

    /// <summary>
    /// Three cards: description, latest changelog and facts. Blank or whitespace-only text is
    /// replaced by a muted placeholder message.
    /// </summary>
    private FrameworkElement OverviewTab(BfmeWorkshopEntryPreview p, WorkshopStudioRow row)
    {
        var column = new StackPanel();
        var desc = new StackPanel();
        desc.Children.Add(StudioUi.Eyebrow(Loc.T("ws.description")));
        desc.Children.Add(StudioUi.Label(string.IsNullOrWhiteSpace(p.Description) ? Loc.T("ws.lib.noDescription") : p.Description, 13.5,
            string.IsNullOrWhiteSpace(p.Description) ? StudioUi.Subtle : StudioUi.Text));
        column.Children.Add(StudioUi.Card(desc));

        var changelog = new StackPanel();
        changelog.Children.Add(StudioUi.Eyebrow(Loc.T("ws.lib.latestChangelog", new { version = p.Version })));
        changelog.Children.Add(StudioUi.Label(string.IsNullOrWhiteSpace(p.Changelog) ? Loc.T("ws.lib.noChangelog") : p.Changelog, 13,
            string.IsNullOrWhiteSpace(p.Changelog) ? StudioUi.Subtle : StudioUi.Text));
        column.Children.Add(StudioUi.Card(changelog));

        var detail = new StackPanel();
        detail.Children.Add(StudioUi.Eyebrow(Loc.T("ws.lib.details")));
        detail.Children.Add(Fact(Loc.T("ws.guid"), p.Guid, copy: true));
        detail.Children.Add(Fact(Loc.T("ws.author"), string.IsNullOrEmpty(p.Author) ? "-" : p.Author));
        detail.Children.Add(Fact(Loc.T("ws.language"), string.IsNullOrEmpty(p.Language) ? "-" : p.Language));
        // Links are listed one per line in a single fact, and the fact is left out when the list
        // is null or empty.
        if (p.SocialLinks != null && p.SocialLinks.Count > 0)
            detail.Children.Add(Fact(Loc.T("ws.communityLinks"), string.Join("\n", p.SocialLinks)));
        column.Children.Add(StudioUi.Card(detail));

        return column;
    }

    /// <summary>
    /// The value sits in a borderless read-only TextBox, so the user can select and copy it. Only
    /// facts created with copy set get an extra copy button.
    /// </summary>
    private static FrameworkElement Fact(string key, string value, bool copy = false)
    {
        var g = new Grid { Margin = new Thickness(0, 0, 0, 8) };
        g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150) });
        g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        g.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        g.Children.Add(StudioUi.Label((key ?? "").ToUpperInvariant(), 11.5, StudioUi.Subtle, FontWeights.SemiBold));

        var text = new TextBox
        {
            Text = value ?? "",
            IsReadOnly = true,
            Background = Brushes.Transparent,
            BorderThickness = new Thickness(0),
            Foreground = StudioUi.Text,
            FontSize = 13,
            TextWrapping = TextWrapping.Wrap,
            Padding = new Thickness(0)
        };
        Grid.SetColumn(text, 1);
        g.Children.Add(text);

        if (copy)
        {
            var copyBtn = StudioUi.Action(Loc.T("ws.lib.copy"), StudioUi.Grey, false, () =>
            {
                // Clipboard failures are swallowed, so a failed copy has no visible effect.
                try { Clipboard.SetText(value ?? ""); } catch { }
            });
            copyBtn.Padding = new Thickness(10, 3, 10, 4);
            copyBtn.Margin = new Thickness(8, -3, 0, 0);
            Grid.SetColumn(copyBtn, 2);
            g.Children.Add(copyBtn);
        }
        return g;
    }

    /// <summary>
    /// Returns at once with a loading label. LoadVersions replaces the label later, and its task is
    /// discarded, so errors must be handled inside it.
    /// </summary>
    private FrameworkElement VersionsTab(BfmeWorkshopEntryPreview p)
    {
        var wrap = new StackPanel();
        wrap.Children.Add(StudioUi.Label(Loc.T("ws.lib.versionsHint"), 12.5, StudioUi.Muted));

        var list = new StackPanel { Margin = new Thickness(0, 10, 0, 0) };
        list.Children.Add(StudioUi.Label(Loc.T("ws.loadingStatus"), 13, StudioUi.Subtle));
        wrap.Children.Add(list);

        _ = LoadVersions(p, list);
        return wrap;
    }

    /// <summary>
    /// Fetches the detailed entry because the preview may not carry a full version list. On failure
    /// the loading label is replaced by the error message. Otherwise versions are listed newest
    /// first: ["1.0", "1.1", "1.2"] renders as 1.2, marked latest and outlined, then 1.1, then 1.0.
    /// </summary>
    private async Task LoadVersions(BfmeWorkshopEntryPreview p, StackPanel into)
    {
        BfmeWorkshopEntryPreview detailed;
        try { detailed = await BfmeWorkshopQueryManager.Get(p.Guid); }
        catch (Exception ex)
        {
            into.Children.Clear();
            into.Children.Add(StudioUi.Label(Loc.T("ws.error") + ": " + ex.Message, 13, StudioUi.Brush(StudioUi.Rose)));
            return;
        }

        into.Children.Clear();
        bool first = true;
        // A null version list becomes empty, so the loop adds nothing and the "no versions"
        // message below is shown.
        foreach (var v in (detailed.Metadata.Versions ?? new List<string>()).AsEnumerable().Reverse())
        {
            var g = new Grid();
            g.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            if (first)
            {
                var chip = StudioUi.Chip(Loc.T("ws.lib.latest"), StudioUi.Moss, true);
                chip.Margin = new Thickness(0, 0, 10, 0);
                g.Children.Add(chip);
            }

            // Each item keeps the list's preview as its base entry and pairs it with one version
            // string.
            var item = new WorkshopEntryVersionListItem { BaseEntry = p, Version = v };
            Grid.SetColumn(item, 1);
            g.Children.Add(item);

            into.Children.Add(new Border
            {
                Background = StudioUi.Surface,
                BorderBrush = first ? StudioUi.Brush(StudioUi.Moss, 102) : StudioUi.Line,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(8),
                Padding = new Thickness(12, 6, 8, 6),
                Margin = new Thickness(0, 0, 0, 8),
                Child = g
            });
            first = false;
        }
        if (into.Children.Count == 0)
            into.Children.Add(StudioUi.Label(Loc.T("ws.lib.noVersions"), 13, StudioUi.Subtle));
    }

    /// <summary>
    /// Shows a loading label and fills the same panel asynchronously. The discarded task relies on
    /// LoadOwnership catching its own failures.
    /// </summary>
    private FrameworkElement OwnershipTab(BfmeWorkshopEntryPreview p)
    {
        var wrap = new StackPanel();
        wrap.Children.Add(StudioUi.Label(Loc.T("ws.loadingStatus"), 13, StudioUi.Subtle));
        _ = LoadOwnership(p, wrap);
        return wrap;
    }

    /// <summary>
    /// Any exception from the lookup is swallowed and leaves o null, so network errors and missing
    /// data both end in the same failure message.
    /// </summary>
    private async Task LoadOwnership(BfmeWorkshopEntryPreview p, StackPanel into)
    {
        WorkshopOwnership? o = null;
        try { o = await WorkshopOwnershipApi.Get(AuthManager.CurentUser.AuthInfo(), p.Guid); }
        catch { }

        into.Children.Clear();
        if (o == null)
        {
            into.Children.Add(StudioUi.Label(Loc.T("ws.own.loadFailed"), 13, StudioUi.Brush(StudioUi.Rose)));
            return;
        }

        // Owners.
        var card = new StackPanel();
        card.Children.Add(StudioUi.Eyebrow(Loc.T("ws.own.owners")));
        // The main owner row is given no remove action, so the main owner never gets a remove
        // button.
        card.Children.Add(PersonRow(o.Owner, Loc.T("ws.own.mainOwner"), StudioUi.Gold, Loc.T("ws.own.mainOwnerSub"), null));
        foreach (var c in o.CoOwners)
        {
            bool self = c.Account.Uuid == AuthManager.CurentUser.Uuid;
            // Managers can remove any co-owner, and any co-owner can remove themselves, which is
            // shown as stepping down. Everyone else sees no button.
            Action? remove = (o.CanManageOwners || self) ? () => RemoveCoOwner(p, c.Account, self) : null;
            card.Children.Add(PersonRow(c.Account, Loc.T("ws.lib.roleCo"), StudioUi.Sky,
                Loc.T("ws.own.addedBy", new { name = string.IsNullOrEmpty(c.AddedBy.Name) ? "?" : c.AddedBy.Name, date = StudioUi.Date(c.AddedAtMs) }),
                remove, self));
        }
        if (o.CoOwners.Count == 0)
        {
            var none = StudioUi.Label(Loc.T("ws.own.noCoOwners"), 12.5, StudioUi.Subtle);
            none.Margin = new Thickness(0, 4, 0, 4);
            card.Children.Add(none);
        }

        var actions = new WrapPanel { Margin = new Thickness(0, 10, 0, 0) };
        // Adding co-owners and transferring are offered only when the server says the user can
        // manage owners. Everyone else sees a note instead.
        if (o.CanManageOwners)
        {
            actions.Children.Add(StudioUi.Action("+  " + Loc.T("ws.own.addCoOwner"), StudioUi.Gold, true, () => AddCoOwner(p, o), "ws-add-coowner"));
            actions.Children.Add(StudioUi.Action(Loc.T("ws.transfer"), StudioUi.Sky, false, () => OnTransfer(p)));
        }
        else
        {
            card.Children.Add(StudioUi.Label(Loc.T("ws.own.onlyMainOwner"), 12, StudioUi.Subtle));
        }
        card.Children.Add(actions);

        into.Children.Add(StudioUi.Card(card));

        // History.
        var hist = new StackPanel();
        hist.Children.Add(StudioUi.Eyebrow(Loc.T("ws.own.history")));
        if (o.History.Count == 0)
            hist.Children.Add(StudioUi.Label(Loc.T("ws.own.noHistory"), 12.5, StudioUi.Subtle));

        // The last flag leaves the connector line off the final entry, so the timeline ends at its
        // last dot.
        for (int i = 0; i < o.History.Count; i++)
            hist.Children.Add(HistoryRow(o.History[i], last: i == o.History.Count - 1));

        into.Children.Add(StudioUi.Card(hist));
    }

    /// <summary>
    /// Renders an avatar, a name with role chip, and a sub line. The remove button is added only
    /// when an action is given, and its label switches to "step down" when the row is the current
    /// user.
    /// </summary>
    private FrameworkElement PersonRow(WorkshopAccountRef a, string role, Color roleColor, string sub, Action? remove, bool self = false)
    {
        var g = new Grid { Margin = new Thickness(0, 0, 0, 10) };
        g.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        g.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        g.Children.Add(StudioUi.Avatar(a.Uuid, a.Name, a.HasAvatar, 34));

        var mid = new StackPanel { Margin = new Thickness(12, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
        var nameLine = new StackPanel { Orientation = Orientation.Horizontal };
        // A "(you)" suffix marks the current user's own row, compared by uuid.
        nameLine.Children.Add(new TextBlock
        {
            Text = (string.IsNullOrEmpty(a.Name) ? "?" : a.Name) + (a.Uuid == AuthManager.CurentUser.Uuid ? "  (" + Loc.T("ws.own.you") + ")" : ""),
            Foreground = StudioUi.Text,
            FontSize = 14,
            FontWeight = FontWeights.SemiBold,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0, 0, 8, 0)
        });
        nameLine.Children.Add(StudioUi.Chip(role, roleColor));
        mid.Children.Add(nameLine);
        mid.Children.Add(new TextBlock { Text = sub, Foreground = StudioUi.Subtle, FontSize = 11.5, Margin = new Thickness(0, 2, 0, 0) });
        Grid.SetColumn(mid, 1);
        g.Children.Add(mid);

        if (remove != null)
        {
            var removeBtn = StudioUi.Action(self ? Loc.T("ws.own.stepDown") : Loc.T("ws.own.remove"), StudioUi.Rose, false, remove);
            removeBtn.Padding = new Thickness(10, 4, 10, 5);
            removeBtn.Margin = new Thickness(0);
            removeBtn.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetColumn(removeBtn, 2);
            g.Children.Add(removeBtn);
        }
        return g;
    }

    /// <summary>
    /// Maps an ownership event to a sentence and dot colour. Any action other than the three named
    /// ones is treated as creation and names the To account.
    /// </summary>
    private static FrameworkElement HistoryRow(WorkshopOwnershipEvent e, bool last)
    {
        string line;
        Color dot;
        switch (e.Action)
        {
            case "transferred":
                line = Loc.T("ws.own.hTransferred", new { from = Name(e.From), to = Name(e.To) });
                dot = StudioUi.Sky;
                break;
            case "owner_added":
                line = Loc.T("ws.own.hAdded", new { name = Name(e.To) });
                dot = StudioUi.Gold;
                break;
            case "owner_removed":
                line = Loc.T("ws.own.hRemoved", new { name = Name(e.From) });
                dot = StudioUi.Rose;
                break;
            default:
                line = Loc.T("ws.own.hCreated", new { name = Name(e.To) });
                dot = StudioUi.Moss;
                break;
        }

        var g = new Grid();
        g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(22) });
        g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

        // Timeline column: a 10-pixel dot 4 pixels from the top. For every entry except the last,
        // a 2-pixel line starts 14 pixels down, just below the dot, and runs to the bottom so it
        // joins the next entry.
        var line2 = new Grid();
        if (!last)
            line2.Children.Add(new Border
            {
                Width = 2,
                Background = StudioUi.Line,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 14, 0, 0)
            });
        line2.Children.Add(new Border
        {
            Width = 10,
            Height = 10,
            CornerRadius = new CornerRadius(5),
            Background = StudioUi.Brush(dot),
            VerticalAlignment = VerticalAlignment.Top,
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new Thickness(0, 4, 0, 0)
        });
        g.Children.Add(line2);

        var text = new StackPanel { Margin = new Thickness(8, 0, 0, 14) };
        text.Children.Add(StudioUi.Label(line, 13.5, StudioUi.Text));
        // The actor part is added only when the event carries an actor uuid.
        string who = string.IsNullOrEmpty(e.Actor.Uuid) ? "" : "  ·  " + Loc.T("ws.own.by", new { name = Name(e.Actor) });
        text.Children.Add(StudioUi.Label(StudioUi.DateTimeText(e.AtMs) + who, 11.5, StudioUi.Subtle));
        if (!string.IsNullOrWhiteSpace(e.Note))
        {
            var noteLabel = StudioUi.Label(e.Note, 12, StudioUi.Muted);
            noteLabel.FontStyle = FontStyles.Italic;
            noteLabel.Margin = new Thickness(0, 3, 0, 0);
            text.Children.Add(noteLabel);
        }
        Grid.SetColumn(text, 1);
        g.Children.Add(text);
        return g;
    }

    /// <summary>
    /// Shared name fallback for ownership rows and history, using a localised "unknown" label
    /// instead of "?".
    /// </summary>
    private static string Name(WorkshopAccountRef a)
        => string.IsNullOrEmpty(a.Name) ? Loc.T("ws.own.unknown") : a.Name;

    // ---------------- actions

    private void OnCreateNewWorkshopEntry()
    {
        PopupVisualizer.ShowPopup(new WorkshopEntryEditorPopup(
            BfmeWorkshopEntry.MakeNew(0, AuthManager.CurentUser.DisplayName, AuthManager.CurentUser.Uuid),
            "PUBLISH", "CANCEL"),
            async void (submitedData) =>
            {
                var response = JsonConvert.DeserializeObject<BfmeWorkshopEntryPreview>(submitedData[0])!;
                await RefreshAll(response.Guid);
            });
    }

    /// <summary>
    /// Downloads the full current entry, stamps it with the current time and a bumped version, and
    /// opens it in the editor. Download errors dismiss the loading popup before showing the
    /// message, so the two popups never stack. A successful publish refreshes and keeps this
    /// package selected.
    /// </summary>
    private async void OnCreateNewUpdate(BfmeWorkshopEntryPreview p)
    {
        var loading = new LoadingPopup();
        PopupVisualizer.ShowPopup(loading);
        BfmeWorkshopEntry response;
        try
        {
            var full = await BfmeWorkshopDownloadManager.Download(p.Guid);
            response = full.WithCreationTimeSetToNow().WithVersionBumped();
        }
        catch (Exception e)
        {
            loading.Dismiss();
            PopupVisualizer.ShowPopup(new MessagePopup(Loc.T("ws.error"), e.Message, unskippable: false));
            return;
        }
        loading.Dismiss();

        PopupVisualizer.ShowPopup(new WorkshopEntryEditorPopup(response, "PUBLISH", "CANCEL"),
            async void (resp) => await RefreshAll(p.Guid));
    }

    /// <summary>
    /// Fetches one specific version by joining Guid and version with a colon, for example
    /// "guid:1.2". The editor gets an empty confirm label and no callback, so closing it refreshes
    /// nothing. Both paths dismiss the loading popup first.
    /// </summary>
    internal static async Task ViewVersion(BfmeWorkshopEntryPreview p, string version)
    {
        var loading = new LoadingPopup();
        PopupVisualizer.ShowPopup(loading);
        try
        {
            var full = await BfmeWorkshopDownloadManager.Download(p.Guid + ":" + version);
            loading.Dismiss();
            PopupVisualizer.ShowPopup(new WorkshopEntryEditorPopup(full, "", "CLOSE"));
        }
        catch (Exception ex)
        {
            loading.Dismiss();
            PopupVisualizer.ShowPopup(new MessagePopup(Loc.T("ws.error"), ex.Message, unskippable: false));
        }
    }

    /// <summary>
    /// The picker excludes the current owner's uuid. Its result array is read as: target uuid,
    /// display name for the success message, an optional flag that is true only for the exact
    /// string "true", and an optional note. A non-"ok" code is shown through Explain, and success
    /// reloads onto the ownership tab.
    /// </summary>
    private void OnTransfer(BfmeWorkshopEntryPreview p)
    {
        var current = RowFor(p);
        PopupVisualizer.ShowPopup(new AccountPickerPopup(
            AccountPickerPopup.Mode.Transfer, p.Name, new[] { current.Owner.Uuid }),
            async void (d) =>
            {
                string code = await WorkshopOwnershipApi.Transfer(AuthManager.CurentUser.AuthInfo(), p.Guid,
                    d[0], d.Length > 2 && d[2] == "true", d.Length > 3 ? d[3] : "");
                if (code == "ok")
                {
                    await RefreshAll(p.Guid, "ownership");
                    PopupVisualizer.ShowPopup(new MessagePopup(Loc.T("ws.success"), Loc.T("ws.own.transferDone", new { name = d[1], package = p.Name }), unskippable: false));
                }
                else
                {
                    PopupVisualizer.ShowPopup(new MessagePopup(Loc.T("ws.error"), Explain(code), unskippable: false));
                }
            });
    }

    private void AddCoOwner(BfmeWorkshopEntryPreview p, WorkshopOwnership o)
    {
        // Excludes the owner and every current co-owner, so the picker cannot offer someone who
        // already holds a role.
        var exclude = new[] { o.Owner.Uuid }.Concat(o.CoOwners.Select(c => c.Account.Uuid));
        PopupVisualizer.ShowPopup(new AccountPickerPopup(
            AccountPickerPopup.Mode.AddCoOwner, p.Name, exclude),
            async void (d) =>
            {
                string code = await WorkshopOwnershipApi.AddCoOwner(AuthManager.CurentUser.AuthInfo(), p.Guid, d[0]);
                if (code == "ok")
                    await RefreshAll(p.Guid, "ownership");
                else
                    PopupVisualizer.ShowPopup(new MessagePopup(Loc.T("ws.error"), Explain(code), unskippable: false));
            });
    }

    /// <summary>
    /// Asks for confirmation, with wording that depends on whether the user is removing someone or
    /// stepping down. After a user steps down, RefreshAll gets "" and the selection is cleared.
    /// Removing someone else keeps the package open on its ownership tab.
    /// </summary>
    private void RemoveCoOwner(BfmeWorkshopEntryPreview p, WorkshopAccountRef who, bool self)
    {
        PopupVisualizer.ShowPopup(new ConfirmPopup(
            self ? Loc.T("ws.own.stepDownTitle") : Loc.T("ws.own.removeTitle"),
            self ? Loc.T("ws.own.stepDownBody", new { package = p.Name }) : Loc.T("ws.own.removeBody", new { name = Name(who), package = p.Name }),
            self ? Loc.T("ws.own.stepDown").ToUpperInvariant() : Loc.T("ws.own.remove").ToUpperInvariant(), "CANCEL", false),
            async void (_) =>
            {
                string code = await WorkshopOwnershipApi.RemoveCoOwner(AuthManager.CurentUser.AuthInfo(), p.Guid, who.Uuid);
                if (code == "ok")
                    await RefreshAll(self ? "" : p.Guid, "ownership");
                else
                    PopupVisualizer.ShowPopup(new MessagePopup(Loc.T("ws.error"), Explain(code), unskippable: false));
            });
    }

    /// <summary>
    /// Unlisting goes through the admin manager with the user's uuid and password. Success
    /// refreshes with "" so the detail panel returns to the empty prompt. Any failure shows the
    /// exception message after a localised prefix.
    /// </summary>
    private void OnUnlist(BfmeWorkshopEntryPreview p)
    {
        PopupVisualizer.ShowPopup(new ConfirmPopup(Loc.T("ws.unlistWorkshopEntry"),
            Loc.T("ws.own.unlistBody", new { name = p.Name }), Loc.T("ws.unlist").ToUpperInvariant(), "CANCEL", false),
            async void (_) =>
            {
                try
                {
                    await BfmeWorkshopAdminManager.Unlist(new BfmeWorkshopAuthInfo(
                        AuthManager.CurentUser.Uuid, AuthManager.CurentUser.Password), p.Guid);
                    await RefreshAll("");
                    PopupVisualizer.ShowPopup(new MessagePopup(Loc.T("ws.success"), Loc.T("ws.packageWasUnlistedSuccessfuly"), unskippable: false));
                }
                catch (Exception e)
                {
                    PopupVisualizer.ShowPopup(new MessagePopup(Loc.T("ws.error"), Loc.T("ws.errorWhileUnlistingWorkshop") + e.Message, unskippable: false));
                }
            });
    }

    /// <summary>
    /// Reload failures are swallowed, so the page redraws with whatever data was loaded before the
    /// failure. The redraw runs through Dispatcher.Invoke so it happens on the UI thread. An empty
    /// tab keeps the current _tab.
    /// </summary>
    private async Task RefreshAll(string selectGuid, string tab = "")
    {
        try { await Reload(); } catch { }
        Dispatcher.Invoke(() =>
        {
            _selected = selectGuid;
            if (tab.Length > 0) _tab = tab;
            RenderList();
            // Reselects only when a non-empty Guid is found again in the reloaded list. An empty
            // Guid or a package that is no longer listed clears the selection and shows the
            // prompt.
            var hit = MyEntries.FirstOrDefault(x => x.Guid == selectGuid);
            if (!string.IsNullOrEmpty(selectGuid) && hit.Guid == selectGuid) ShowDetail(hit);
            else { _selected = ""; ShowEmptyDetail(); }
        });
    }

    // ---------------------------------------------------------------------
    // Held badges: a small chip on the row and in the detail head when a
    // submitted version is waiting on review, or the latest submission was
    // turned away.
    // ---------------------------------------------------------------------

    private static WorkshopApprovalRow? OpenApproval(BfmeWorkshopEntryPreview p)
    {
        if (!Approvals.TryGetValue(p.Guid ?? "", out var r)) return null;
        if (r.Status == "pending") return r;
        if (r.Status == "rejected" && r.SubmittedAtMs > p.CreationTime && r.Version != p.Version)
            return r;
        return null;
    }

    /// <summary>
    /// Returns null when there is no open approval, so callers add no chip. Otherwise the chip
    /// reads held (gold) or rejected (rose).
    /// </summary>
    private static Border? ApprovalChip(BfmeWorkshopEntryPreview p)
    {
        var r = OpenApproval(p);
        if (r == null) return null;
        return r.Status == "pending"
            ? StudioUi.Chip(Loc.T("ws.lib.heldChip"), StudioUi.Gold)
            : StudioUi.Chip(Loc.T("ws.lib.rejectedChip"), StudioUi.Rose);
    }

    /// <summary>
    /// Returns "" when there is no open approval. A pending line names the held and current
    /// versions; a rejected line names the version and the note, or "-" when the note is blank.
    /// </summary>
    private static string ApprovalLine(BfmeWorkshopEntryPreview p)
    {
        var r = OpenApproval(p);
        if (r == null) return "";
        return r.Status == "pending"
            ? Loc.T("ws.lib.heldLine", new { version = r.Version, current = p.Version })
            : Loc.T("ws.lib.rejectedLine", new { version = r.Version, note = string.IsNullOrWhiteSpace(r.Note) ? "-" : r.Note });
    }

    /// <summary>
    /// Maps server result codes to localised messages. Two not-found codes share one message, and
    /// any unrecognised code gets the generic error.
    /// </summary>
    private static string Explain(string code) => code switch
    {
        "unauthorized" => Loc.T("ws.own.errUnauthorized"),
        "account_not_found" or "new_owner_not_found" => Loc.T("ws.own.errNoAccount"),
        "already_owner" => Loc.T("ws.own.errAlreadyOwner"),
        "too_many_owners" => Loc.T("ws.own.errTooMany"),
        "not_an_owner" => Loc.T("ws.own.errNotOwner"),
        "entry_not_found" => Loc.T("ws.own.errNoEntry"),
        _ => Loc.T("ws.unknownErrorOccured")
    };
}
