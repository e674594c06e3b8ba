/*
 * Shows a two-level discussion, root messages each with a flat list of replies, loaded from an
 * ICommentThreadSource, with a composer, reactions, editing and deletion. The constructor builds a
 * scroll area above a composer. On Loaded it calls Reload and, if PollSeconds is set, starts a
 * timer that calls Reload quietly. Reload compares a signature of the server data with the last
 * one and calls Render, which rebuilds every row through Row from _items. Clicks only change the
 * state fields _replyTo, _editingId, _confirmDeleteId and _expanded, then re-render. The async
 * send, edit, delete and react methods call the source, reload or re-render, and raise Changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using QuabeVio.Shared.API;
using QuabeVio.Shared.Data.Comments;
using QuabeVio.Shared.Localization;
using QuabeVio.SharedUi.Helpers;

namespace QuabeVio.SharedUi.Elements.Chat;

/// <summary>
/// The one threaded, reacted discussion. It knows nothing about news or mods: it talks to an
/// <see cref="ICommentThreadSource"/> and wears the host application's skin.
///
/// The tree is deliberately two levels: a root message with a flat list of replies. Every reply
/// names the root it belongs to, so opening one reply still shows the whole conversation.
/// </summary>
public class CommentThreadView : UserControl
{
    /// <summary>Hosts can choose a picker, emote button, avatar host, polling interval and copy.</summary>
    public sealed class Options
    {
        /// <summary>
        /// Called with the add-reaction button as anchor and a callback that takes the chosen
        /// emoji; when null, AddReaction opens the built-in QuickPicker instead.
        /// </summary>
        public Action<FrameworkElement, Action<string>>? PickReaction;
        /// <summary>
        /// Called with the emote button and the composer text box; when null, BuildComposer adds no
        /// emote button to the bar.
        /// </summary>
        public Action<UIElement, TextBox>? OpenEmotePicker;
        /// <summary>
        /// Maps a reaction's image value to the URL handed to RemoteImage; the default returns it
        /// unchanged.
        /// </summary>
        public Func<string, string>        ResolveUrl      = u => u;
        /// <summary>
        /// Maps an author uuid to an avatar URL; the default returns an empty string, which makes
        /// Avatar draw the name's initial instead.
        /// </summary>
        public Func<string, string>        AvatarUrl       = _ => "";
        /// <summary>
        /// Seconds between background reloads; zero or less starts no timer, and it also decides
        /// whether the first load scrolls to the newest message.
        /// </summary>
        public int    PollSeconds;
        public string PlaceholderKey = "thread.writeComment";
        public string EmptyKey = "thread.empty";
        /// <summary>
        /// Shown below the list when the load says the user cannot write; an empty string hides
        /// that line entirely.
        /// </summary>
        public string ReadOnlyText = "";
        /// <summary>
        /// Id of a comment to highlight and bring into view; Render clears it the first time it
        /// finds that row.
        /// </summary>
        public string FocusId = "";
        /// <summary>
        /// Minimum height for text boxes made by InputBox; EditBox overrides it with 56 for the
        /// inline editor.
        /// </summary>
        public double ComposerMinHeight = 64;
    }

    /// <summary>Live comment count: chat messages that are not deleted.</summary>
    public int Count => _items.Count(c => c.Kind == "chat" && !c.Deleted);

    /// <summary>Fired after the thread is first loaded and after any server refresh.</summary>
    public event Action<CommentThreadLoad>? ThreadLoaded;

    /// <summary>A message changed: hosts usually refresh their caches.</summary>
    public event Action? Changed;

    private readonly ICommentThreadSource _source;
    private readonly Options _o;
    private readonly ScrollViewer _scroll;
    private readonly StackPanel _list = new();
    private readonly Border _composerHost = new();
    private readonly TextBlock _readOnly;
    /// <summary>
    /// Signature of the last rendered load. Empty means nothing has loaded yet, and ReactAsync sets
    /// it to "stale" so the next quiet poll re-renders.
    /// </summary>
    private string _signature = "";
    /// <summary>
    /// Composer parts created by BuildComposer; the handlers dereference them with "!", which holds
    /// because the constructor builds the composer first.
    /// </summary>
    private TextBox? _input; private Border? _replyChip; private TextBlock? _replyChipText; private TextBlock? _status;
    private Border? _sendButton; private TextBlock? _counter;
    /// <summary>
    /// Exists only between Loaded and Unloaded, and only when PollSeconds is positive.
    /// </summary>
    private DispatcherTimer? _poll;
    /// <summary>
    /// True while SendAsync awaits the source; it dims the send button and makes the poll skip its
    /// tick.
    /// </summary>
    private bool _busy;
    /// <summary>
    /// Copied from each load's CanWrite; it gates the composer, pill clicks, the add-reaction
    /// button and every action link.
    /// </summary>
    private bool _canWrite;
    /// <summary>
    /// Flat list from the last rendered load; roots and replies are told apart only by an empty or
    /// non-empty ParentId.
    /// </summary>
    private List<ThreadComment> _items = new();
    /// <summary>
    /// Quick reactions from the last load, which QuickPicker turns into its palette.
    /// </summary>
    private List<CommentReaction> _quick = new();
    /// <summary>
    /// Root id the next post replies to (empty posts a new root), the comment being edited, and the
    /// comment awaiting delete confirmation; the edit and delete links each clear the other's id.
    /// </summary>
    private string _replyTo = ""; private string _editingId = ""; private string _confirmDeleteId = "";
    /// <summary>
    /// Root ids whose collapsed replies the user opened; kept across renders and reloads so a poll
    /// never folds them up again.
    /// </summary>
    private readonly HashSet<string> _expanded = new();

    /// <summary>
    /// Builds a two-row grid: the list fills the star row and the read-only notice plus composer
    /// sit in the auto row beneath it.
    /// </summary>
    public CommentThreadView(ICommentThreadSource source, Options? options = null)
    {
        _source = source; _o = options ?? new Options();

        var root = new Grid();
        root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        _scroll = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                                     HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                                     Content = _list, Padding = new Thickness(0, 0, 6, 0) };
        root.Children.Add(_scroll);

        var panel = new StackPanel();
        _readOnly = new TextBlock { Foreground = Muted, FontSize = 12.5, TextWrapping = TextWrapping.Wrap,
                                    Margin = new Thickness(0, 12, 0, 0), Visibility = Visibility.Collapsed };
        panel.Children.Add(_readOnly);
        panel.Children.Add(_composerHost);
        Grid.SetRow(panel, 1);
        root.Children.Add(panel);
        Content = root;

        // Has to run before anything can fire, because TextChanged, UpdateSendEnabled and the
        // async actions read the composer fields it assigns.
        BuildComposer();
        // This loading text stays until the first Reload finishes and either renders or shows the
        // error panel.
        ShowMessage(Loc.T("thread.loading"));

        // Loaded can fire again after the control is re-attached. Each time it reloads, and the
        // null check keeps a single timer alive.
        Loaded += (_, _) =>
        {
            _ = Reload();
            if (_o.PollSeconds > 0 && _poll == null)
            {
                _poll = new DispatcherTimer { Interval = TimeSpan.FromSeconds(_o.PollSeconds) };
                // Skips a tick while hidden, while a post is in flight, or while a comment is
                // being edited, since a re-render would rebuild the edit box from the stored body
                // and lose typed text.
                _poll.Tick += (_, _) => { if (IsVisible && _editingId == "" && !_busy) _ = Reload(true); };
                _poll.Start();
            }
        };
        // Stopping and nulling the timer lets the next Loaded create a fresh one.
        Unloaded += (_, _) => { _poll?.Stop(); _poll = null; };
    }

    /// <summary>quiet = background refresh: don't blank the view, don't show a spinner.</summary>
    public async Task Reload(bool quiet = false)
    {
        // Stays null when the source throws or returns nothing; both cases are treated the same
        // below.
        CommentThreadLoad? load = null;
        try { load = await _source.Load(); } catch { /* shown as unavailable below */ }
        // Runs the UI updates through the dispatcher so they happen on the control's thread,
        // wherever the await resumed.
        Dispatcher.Invoke(() =>
        {
            // A failed quiet poll leaves the screen as it is and does not raise ThreadLoaded; only
            // a visible reload replaces the list with the error and retry link.
            if (load == null) { if (!quiet) ShowError(); return; }
            var signature = Signature(load);
            // Read before _signature is overwritten, so it is true only on the first successful
            // load.
            var empty = _signature == "";
            // Within 24 pixels of the bottom counts as at the end. With a ScrollableHeight of 500,
            // an offset of 480 passes (480 >= 476), so a quiet refresh that changes content
            // follows new messages down.
            var atEnd = _scroll.VerticalOffset >= _scroll.ScrollableHeight - 24;
            _quick = load.QuickReactions ?? new List<CommentReaction>();
            _canWrite = load.CanWrite;
            // Write state is applied before the change check, so it updates even when a quiet
            // reload renders nothing.
            ApplyWriteState();
            // A visible reload always re-renders; a quiet one only when the signature differs.
            if (signature != _signature || !quiet)
            {
                _signature = signature;
                _items = load.Comments ?? new List<ThreadComment>();
                Render();
                // Scrolls to the newest message on the first load of a polled thread, or after a
                // quiet change when the reader was already at the bottom.
                if ((empty && _o.PollSeconds > 0) || (quiet && atEnd)) ScrollToEnd();
            }
            // Raised for every successful load, changed or not, including each quiet poll.
            ThreadLoaded?.Invoke(load);
        });
    }

    /// <summary>Cheap change detector for the background reload: ids plus mutable fields.</summary>
    private static string Signature(CommentThreadLoad l) =>
        l.CanWrite + "|" + string.Join(";", (l.Comments ?? new()).Select(c =>
            c.Id + ":" + c.EditedAt + ":" + c.Deleted + ":" + string.Join(",", (c.Reactions ?? new()).Select(r => r.Emoji + r.Count + r.Mine))));

    /// <summary>Land on the newest message once layout has settled.</summary>
    private void ScrollToEnd() =>
        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, () => _scroll.ScrollToEnd());

    /// <summary>
    /// Hides the composer when writing is not allowed and shows ReadOnlyText in its place, unless
    /// that text is empty.
    /// </summary>
    private void ApplyWriteState()
    {
        _composerHost.Visibility = _canWrite ? Visibility.Visible : Visibility.Collapsed;
        _readOnly.Text = _o.ReadOnlyText;
        _readOnly.Visibility = !_canWrite && _o.ReadOnlyText.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// Replaces the whole list with one italic line; used for the loading and empty states.
    /// </summary>
    private void ShowMessage(string text)
    {
        _list.Children.Clear();
        _list.Children.Add(new TextBlock { Text = text, Foreground = Muted, FontSize = 13,
                                           FontStyle = FontStyles.Italic, TextWrapping = TextWrapping.Wrap,
                                           Margin = new Thickness(0, 4, 0, 0) });
    }

    /// <summary>
    /// The retry link first shows the loading text and then runs a visible reload, so a second
    /// failure brings this panel back.
    /// </summary>
    private void ShowError()
    {
        _list.Children.Clear();
        var w = new StackPanel();
        w.Children.Add(new TextBlock { Text = Loc.T("thread.loadFailed"), Foreground = Muted,
                                       FontSize = 13, TextWrapping = TextWrapping.Wrap });
        w.Children.Add(Link(Loc.T("thread.retry"), () => { ShowMessage(Loc.T("thread.loading")); _ = Reload(); }, true,
            new Thickness(0, 6, 0, 0)));
        _list.Children.Add(w);
    }

    /// <summary>
    /// Rebuilds the whole list from _items on every call, so expanding, editing, confirming or
    /// cancelling always redraws all rows rather than patching one.
    /// </summary>
    private void Render()
    {
        _list.Children.Clear();
        var roots = _items.Where(c => string.IsNullOrEmpty(c.ParentId)).ToList();
        // Replies are grouped by ParentId; a reply whose ParentId matches no root in this load is
        // never drawn.
        var repliesByRoot = _items.Where(c => !string.IsNullOrEmpty(c.ParentId)).ToLookup(c => c.ParentId);

        // With no roots the empty text shows, even if orphaned replies exist.
        if (roots.Count == 0) { ShowMessage(Loc.T(_o.EmptyKey)); return; }
        // The deep-linked row, if any, gets a highlight and is brought into view.
        FrameworkElement? focused = null;

        foreach (var root in roots)
        {
            FrameworkElement rootRow = Row(root, false);
            // The highlight wraps the row, and the wrapper is what sits in the tree, so that is
            // what gets remembered for BringIntoView.
            if (root.Id == _o.FocusId) { var b = Highlighted(rootRow); rootRow = b; focused = b; }
            _list.Children.Add(rootRow);

            // A lookup returns an empty sequence for a missing key, so a root without replies
            // simply continues.
            var replies = repliesByRoot[root.Id].ToList();
            if (replies.Count == 0) continue;

            var group = new StackPanel();
            // Collapse a heavy reply tail, but never if it would hide the focused reply.
            bool collapse = replies.Count > 3 && !_expanded.Contains(root.Id)
                            && !replies.Any(r => r.Id == _o.FocusId || r.Id == _editingId);
            // For example, 5 replies collapse to the last 2 (Skip 3), and the link above them
            // offers the 3 hidden ones.
            IEnumerable<ThreadComment> visible = collapse ? replies.Skip(replies.Count - 2) : replies;

            if (collapse)
            {
                // The link adds this root's id to _expanded and re-renders, so the group stays
                // open through later renders and polls.
                var pid = root.Id;
                group.Children.Add(Link(Loc.T("thread.showReplies", new { n = replies.Count - 2 }),
                    () => { _expanded.Add(pid); Render(); }, true, new Thickness(0, 0, 0, 10)));
            }
            foreach (var reply in visible)
            {
                FrameworkElement row = Row(reply, true);
                if (reply.Id == _o.FocusId) { var b = Highlighted(row); row = b; focused = b; }
                group.Children.Add(row);
            }

            // Replies sit in a border with only a left edge, and a negative top margin pulls the
            // group up under its root.
            _list.Children.Add(new Border
            {
                BorderBrush = Line2, BorderThickness = new Thickness(2, 0, 0, 0),
                Margin = new Thickness(15, -6, 0, 12), Padding = new Thickness(14, 2, 0, 0),
                Child = group
            });
        }

        // Once FocusId is cleared, later renders neither highlight that row nor keep its reply
        // group from collapsing.
        if (focused != null)
        {
            _o.FocusId = ""; // one scroll per deep link, not one per background refresh
            var target = focused;
            // Deferred to Loaded priority so layout has run and the row has a position to bring
            // into view.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, () =>
            {
                try { target.BringIntoView(); } catch { /* best effort */ }
            });
        }
    }

    /// <summary>
    /// Negative horizontal margins equal to the padding keep the highlighted row's content lined up
    /// with plain rows.
    /// </summary>
    private static Border Highlighted(FrameworkElement row) => new()
    {
        Background = Highlight, CornerRadius = new CornerRadius(8), Padding = new Thickness(8, 8, 8, 0),
        Margin = new Thickness(-8, 0, -8, 6), Child = row
    };

    // --- one message ----------------------------------------------------

    private FrameworkElement Row(ThreadComment c, bool isReply)
    {
        // A system row has no avatar, reactions or actions, so none of the states checked below
        // apply to it.
        if (c.Kind == "system")
        {
            // Edits and other quiet events read as one line, not a speech bubble.
            return new TextBlock
            {
                Text = c.Body + "  ·  " + When(c.CreatedAt), Foreground = Subtle, FontSize = 12,
                FontStyle = FontStyles.Italic, TextWrapping = TextWrapping.Wrap,
                TextAlignment = TextAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 2, 0, 14)
            };
        }

        // Replies get a smaller bottom gap and, below, a 26 px avatar instead of the 32 px one
        // used for roots.
        var grid = new Grid { Margin = new Thickness(0, 0, 0, isReply ? 10 : 14) };
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

        var avatar = Avatar(c, isReply ? 26 : 32);
        grid.Children.Add(avatar);

        var col = new StackPanel();
        Grid.SetColumn(col, 1);
        grid.Children.Add(col);

        // Header: name, optional staff badge, relative time.
        var head = new WrapPanel();
        head.Children.Add(new TextBlock { Text = c.AuthorName, Foreground = Text, FontWeight = FontWeights.SemiBold,
                                          FontSize = 13, VerticalAlignment = VerticalAlignment.Center });
        if (!string.IsNullOrEmpty(c.AuthorBadge))
            head.Children.Add(new Border
            {
                Background = AccentWash(), BorderBrush = Accent(), BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(4), Padding = new Thickness(5, 0, 5, 1), Margin = new Thickness(6, 1, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Child = new TextBlock { Text = c.AuthorBadge, Foreground = Accent(), FontSize = 9.5,
                                        FontWeight = FontWeights.Bold }
            });
        // The edited marker needs a positive EditedAt and is left off deleted comments.
        head.Children.Add(new TextBlock
        {
            Text = "  ·  " + When(c.CreatedAt) + (c.EditedAt > 0 && !c.Deleted ? "  ·  " + Loc.T("thread.edited") : ""),
            Foreground = Subtle, FontSize = 11, VerticalAlignment = VerticalAlignment.Center
        });
        col.Children.Add(head);

        // A deleted comment keeps its author and time but shows a placeholder, with no body,
        // reactions or actions.
        if (c.Deleted)
        {
            col.Children.Add(new TextBlock { Text = Loc.T("thread.deleted"), Foreground = Subtle,
                                             FontStyle = FontStyles.Italic, FontSize = 13, Margin = new Thickness(0, 3, 0, 0) });
            return grid;
        }

        // The row being edited swaps its body for the edit box and drops reactions and actions
        // until the edit is saved or cancelled.
        if (_editingId == c.Id)
        {
            col.Children.Add(EditBox(c));
            return grid;
        }

        col.Children.Add(Body(c));

        // Reaction row: pills, then the add button.
        var reactions = new WrapPanel { Margin = new Thickness(0, 6, 0, 0) };
        foreach (var r in c.Reactions ?? new())
            reactions.Children.Add(Pill(c, r));
        // The add button joins the pill row only when pills exist; otherwise it leads the action
        // line, so a comment without reactions gets no empty reaction row.
        bool addShown = reactions.Children.Count > 0;
        if (_canWrite && addShown) reactions.Children.Add(AddReaction(c));
        if (addShown) col.Children.Add(reactions);

        // Delete asks for confirmation on its own line.
        if (_confirmDeleteId == c.Id)
        {
            // The confirmation replaces the action line: Yes runs DeleteAsync, and Cancel clears
            // the id and re-renders.
            var confirm = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 4, 0, 0) };
            confirm.Children.Add(new TextBlock { Text = Loc.T("thread.deleteConfirm"), Foreground = Text, FontSize = 12,
                                                 VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 10, 0) });
            confirm.Children.Add(Link(Loc.T("thread.yesDelete"), () => _ = DeleteAsync(c), true));
            confirm.Children.Add(Dot());
            confirm.Children.Add(Link(Loc.T("thread.cancel"), () => { _confirmDeleteId = ""; Render(); }, false));
            col.Children.Add(confirm);
            return grid;
        }

        // Reply, edit and delete share one line, separated by dots; the add-reaction button
        // leads it when no reaction pills are shown.
        var actions = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 4, 0, 0) };
        int lead = 0;
        if (_canWrite && !addShown)
        {
            var react = AddReaction(c);
            react.Margin = new Thickness(0, 0, 10, 0);
            react.Height = 22;
            actions.Children.Add(react);
        }
        // lead counts what already sits in the line, so the first link gets no leading dot: add
        // button, Reply and Edit come out as add button, Reply, dot, Edit.
        lead = actions.Children.Count;
        void add(FrameworkElement el)
        {
            if (actions.Children.Count > lead) actions.Children.Add(Dot());
            actions.Children.Add(el);
        }
        // Every link needs _canWrite; Edit and Delete also need the comment's own CanEdit and
        // CanDelete flags.
        if (_canWrite) add(Link(Loc.T("thread.reply"), () => StartReply(c), false));
        if (_canWrite && c.CanEdit) add(Link(Loc.T("thread.edit"), () => { _editingId = c.Id; _confirmDeleteId = ""; Render(); }, false));
        if (_canWrite && c.CanDelete) add(Link(Loc.T("thread.delete"), () => { _confirmDeleteId = c.Id; _editingId = ""; Render(); }, false));
        // A reader who cannot write ends up with no children here, so no empty action line is
        // added.
        if (actions.Children.Count > 0) col.Children.Add(actions);
        return grid;
    }

    /// <summary>User picture, or the initial on a coloured disc.</summary>
    private FrameworkElement Avatar(ThreadComment c, double size)
    {
        // The dark disc is the fallback background; an image brush replaces it when an avatar URL
        // is available.
        var circle = new Border
        {
            Width = size, Height = size, CornerRadius = new CornerRadius(size / 2),
            Margin = new Thickness(0, 0, 10, 0), VerticalAlignment = VerticalAlignment.Top,
            Background = Frozen(Color.FromRgb(58, 61, 69))
        };
        // A URL is asked for only when the comment says the author has an avatar and gives a uuid;
        // an empty result from AvatarUrl falls through to the initial.
        var src = c.AuthorHasAvatar && !string.IsNullOrEmpty(c.AuthorUuid)
            ? _o.AvatarUrl(c.AuthorUuid!) : "";
        if (src.Length > 0)
        {
            var brush = new ImageBrush { Stretch = Stretch.UniformToFill };
            RemoteImage.SetBrush(brush, src);
            circle.Background = brush;
            return circle;
        }
        // The initial is the first character of the trimmed name, upper-cased; an empty or blank
        // name shows "?". Font size is 0.42 of the disc, so 13.44 for a 32 px root avatar.
        var initial = (c.AuthorName ?? "").Trim();
        circle.Child = new TextBlock
        {
            Text = initial.Length > 0 ? initial.Substring(0, 1).ToUpperInvariant() : "?",
            Foreground = Text, FontWeight = FontWeights.SemiBold, FontSize = size * 0.42,
            HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center
        };
        return circle;
    }

    /// <summary>
    /// Body text through the shared emoticon renderer, shown in a read-only RichTextBox so the
    /// reader can select and copy it.
    /// </summary>
    private FrameworkElement Body(ThreadComment c)
    {
        var para = new Paragraph { Foreground = Text, FontSize = 13.5, Margin = new Thickness(0), LineHeight = 20 };
        // A null body renders as empty text; the author uuid is handed to the renderer along with
        // the paragraph's font size.
        EmoteRenderer.RenderInto(para.Inlines, c.Body ?? "", para.FontSize, c.AuthorUuid);
        var doc = new FlowDocument(para) { PagePadding = new Thickness(0) };
        // IsDocumentEnabled lets inline elements inside the document take mouse input while the
        // text itself stays read-only.
        var rich = new RichTextBox
        {
            Document = doc, IsReadOnly = true, IsDocumentEnabled = true,
            Background = Brushes.Transparent, BorderThickness = new Thickness(0),
            Foreground = Text, Padding = new Thickness(-2, 0, 0, 0), Margin = new Thickness(0, 2, 0, 0),
            Cursor = Cursors.IBeam, VerticalScrollBarVisibility = ScrollBarVisibility.Disabled
        };
        return rich;
    }

    /// <summary>Reaction pill: emoji, count, your own in accent. Click to toggle; hover lists who reacted.</summary>
    private FrameworkElement Pill(ThreadComment c, CommentReaction r)
    {
        var stack = new StackPanel { Orientation = Orientation.Horizontal };
        stack.Children.Add(EmojiImage(r.Emoji, r.Image, 16));
        stack.Children.Add(new TextBlock { Text = r.Count.ToString(), FontSize = 12, FontWeight = FontWeights.Bold,
                                           Foreground = r.Mine ? Text : Muted, Margin = new Thickness(5, 0, 0, 0),
                                           VerticalAlignment = VerticalAlignment.Center });
        // Mine switches the border and background to the accent pair and the count to the brighter
        // text brush.
        var chrome = new ClickBorder
        {
            Height = 26, Padding = new Thickness(8, 0, 9, 0), CornerRadius = new CornerRadius(13),
            BorderThickness = new Thickness(1),
            BorderBrush = r.Mine ? Accent() : Line2,
            Background = r.Mine ? AccentWash() : Wash,
            Margin = new Thickness(0, 0, 6, 4), Child = stack,
            Cursor = _canWrite ? Cursors.Hand : Cursors.Arrow
        };
        // The automation name pairs emoji and count, since the pill has no text label of its own.
        AutomationProperties(chrome, r.Emoji + " " + r.Count);
        // A click sends the same emoji back through ReactAsync; readers who cannot write get an
        // inert pill with an arrow cursor.
        if (_canWrite) chrome.Clicked += () => _ = ReactAsync(c, r.Emoji);

        // Who is behind the count, fetched once on first hover.
        bool asked = false;
        // asked lives in this closure, so every Render builds a pill that fetches again. A failed
        // or empty fetch still sets it and is not retried for that pill.
        chrome.MouseEnter += async (_, _) =>
        {
            if (asked) return; asked = true;
            try
            {
                // When the server names fewer people than the count, the rest are summarised. A
                // count of 7 with 5 names lists the 5 followed by the "and more" text with n = 2;
                // an empty list sets no tooltip.
                var names = await _source.Reactors(c.Id, r.Emoji);
                if (names.Count > 0)
                    chrome.ToolTip = string.Join(", ", names)
                                     + (r.Count > names.Count ? " " + Loc.T("thread.andMore", new { n = r.Count - names.Count }) : "");
            }
            catch { }
        };
        return chrome;
    }

    /// <summary>
    /// A round "+" button sized to match the reaction pills.
    /// </summary>
    private FrameworkElement AddReaction(ThreadComment c)
    {
        var plus = new TextBlock { Text = "+", FontSize = 15, FontWeight = FontWeights.SemiBold, Foreground = Muted,
                                   HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center,
                                   Margin = new Thickness(0, -2, 0, 0) };
        var chrome = new ClickBorder
        {
            Width = 30, Height = 26, CornerRadius = new CornerRadius(13),
            BorderThickness = new Thickness(1), BorderBrush = Line2, Background = Wash,
            Margin = new Thickness(0, 0, 6, 4), Child = plus, Cursor = Cursors.Hand, ToolTip = Loc.T("thread.addReaction")
        };
        AutomationProperties(chrome, Loc.T("thread.addReaction"));
        // The host's picker, when given, receives this button as anchor and a callback into
        // ReactAsync; otherwise the quick palette opens here.
        chrome.Clicked += () =>
        {
            if (_o.PickReaction != null) _o.PickReaction(chrome, emoji => _ = ReactAsync(c, emoji));
            else QuickPicker(chrome, c);
        };
        return chrome;
    }

    /// <summary>Fallback palette: the server's quick list, shown as real images when the host
    /// has not brought its own picker.</summary>
    private void QuickPicker(FrameworkElement anchor, ThreadComment c)
    {
        // A new popup is made on each click; StaysOpen false closes it when the user clicks
        // elsewhere.
        var grid = new StackPanel { Orientation = Orientation.Horizontal };
        var popup = new System.Windows.Controls.Primitives.Popup { PlacementTarget = anchor,
                                           Placement = System.Windows.Controls.Primitives.PlacementMode.Top,
                                           StaysOpen = false, AllowsTransparency = true };
        foreach (var r in _quick)
        {
            // Copied per item so each button's click handler reacts with its own emoji.
            var emoji = r.Emoji;
            var b = new ClickBorder { Padding = new Thickness(6), CornerRadius = new CornerRadius(14), Cursor = Cursors.Hand,
                                      Background = Brushes.Transparent, Child = EmojiImage(r.Emoji, r.Image, 22) };
            b.MouseEnter += (_, _) => b.Background = Wash;
            b.MouseLeave += (_, _) => b.Background = Brushes.Transparent;
            // Choosing closes the popup before the reaction request starts.
            b.Clicked += () => { popup.IsOpen = false; _ = ReactAsync(c, emoji); };
            AutomationProperties(b, emoji);
            grid.Children.Add(b);
        }
        // With an empty quick list the popup opens as an empty rounded frame.
        popup.Child = new Border { Background = Field, BorderBrush = Line2, BorderThickness = new Thickness(1),
                                   CornerRadius = new CornerRadius(18), Padding = new Thickness(4), Child = grid };
        popup.IsOpen = true;
    }

    /// <summary>A reaction or emoticon may be an image or plain unicode.</summary>
    private FrameworkElement EmojiImage(string emoji, string? image, double size)
    {
        // An image value goes through ResolveUrl. A missing image or an empty resolved URL falls
        // back to the emoji as text at 0.8 of the size, 12.8 for a 16 px pill.
        var url = string.IsNullOrEmpty(image) ? "" : _o.ResolveUrl(image!);
        if (url.Length == 0)
            return new TextBlock { Text = emoji, FontSize = size * 0.8, VerticalAlignment = VerticalAlignment.Center, Foreground = Text };
        var img = new Image { Width = size, Height = size, VerticalAlignment = VerticalAlignment.Center };
        RemoteImage.SetSource(img, url);
        return img;
    }

    /// <summary>
    /// Inline editor prefilled with the stored body, with Save and Cancel links under it.
    /// </summary>
    private FrameworkElement EditBox(ThreadComment c)
    {
        var box = new StackPanel { Margin = new Thickness(0, 4, 0, 0) };
        var input = InputBox(c.Body ?? "");
        input.MinHeight = 56;
        box.Children.Add(input);
        var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 6, 0, 0) };
        row.Children.Add(Link(Loc.T("thread.save"), () => _ = SaveEditAsync(c, input.Text), true));
        row.Children.Add(Dot());
        row.Children.Add(Link(Loc.T("thread.cancel"), () => { _editingId = ""; Render(); }, false));
        box.Children.Add(row);

        // Escape cancels and plain Enter saves; Enter with Shift is left unhandled here.
        input.KeyDown += (_, e) =>
        {
            if (e.Key == Key.Escape) { e.Handled = true; _editingId = ""; Render(); }
            else if (e.Key == Key.Enter && (Keyboard.Modifiers & ModifierKeys.Shift) == 0)
            { e.Handled = true; _ = SaveEditAsync(c, input.Text); }
        };
        // Focus waits for Input priority, after Render has put the box into the tree, then places
        // the caret after the existing text.
        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, () =>
        {
            input.Focus(); input.CaretIndex = input.Text.Length;
        });
        return box;
    }

    /// <summary>Borderless text box on the shared palette, used by the composer and the edit field.</summary>
    private TextBox InputBox(string text) => new()
    {
        Text = text, Background = Brushes.Transparent, Foreground = Text, CaretBrush = Text,
        BorderThickness = new Thickness(0), FontSize = 13.5, TextWrapping = TextWrapping.Wrap,
        AcceptsReturn = false, MaxLength = 2000, MinHeight = _o.ComposerMinHeight, MaxHeight = 160,
        VerticalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalContentAlignment = VerticalAlignment.Top,
        Padding = new Thickness(4, 6, 4, 6)
    };

    // --- composer -------------------------------------------------------

    private void BuildComposer()
    {
        // Builds the reply chip, the text field with its placeholder, and the bar with emote
        // button, status, counter and send button, then hosts it all in _composerHost.
        var outer = new StackPanel { Margin = new Thickness(0, 12, 0, 0) };

        // Reply target chip, visible only while replying to one thing.
        _replyChipText = new TextBlock { Foreground = Muted, FontSize = 12, TextTrimming = TextTrimming.CharacterEllipsis,
                                         VerticalAlignment = VerticalAlignment.Center };
        var chipInner = new Grid();
        chipInner.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        chipInner.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        chipInner.Children.Add(_replyChipText);
        // The cross clears the reply target and hides the chip without touching the typed text.
        var chipCancel = Link("✕", () => CancelReply(), false);
        chipCancel.ToolTip = Loc.T("thread.cancelReply");
        System.Windows.Automation.AutomationProperties.SetName(chipCancel, Loc.T("thread.cancelReply"));
        Grid.SetColumn(chipCancel, 1);
        chipInner.Children.Add(chipCancel);
        _replyChip = new Border { Background = AccentWash(), BorderBrush = Accent(),
                                  BorderThickness = new Thickness(3, 0, 0, 0), CornerRadius = new CornerRadius(4),
                                  Padding = new Thickness(10, 6, 10, 6), Margin = new Thickness(0, 0, 0, 6),
                                  Child = chipInner, Visibility = Visibility.Collapsed };
        outer.Children.Add(_replyChip);

        var box = new Border { Background = Field, BorderBrush = Line2, BorderThickness = new Thickness(1),
                               CornerRadius = new CornerRadius(8), Padding = new Thickness(8, 4, 8, 8) };
        var inner = new StackPanel();

        var inputRow = new Grid();
        _input = InputBox("");
        // The placeholder shows whenever the field is empty.
        var placeholder = new TextBlock { Text = Loc.T(_o.PlaceholderKey), Foreground = Subtle,
                                          FontSize = 13.5, Margin = new Thickness(7, 7, 0, 0), IsHitTestVisible = false };
        inputRow.Children.Add(_input);
        inputRow.Children.Add(placeholder);
        // Reads _counter, which is assigned later in this method; that holds because the handler
        // first runs on a text change after construction.
        _input.TextChanged += (_, _) =>
        {
            placeholder.Visibility = _input.Text.Length == 0 ? Visibility.Visible : Visibility.Collapsed;
            // The counter only appears in the last stretch.
            var left = _input.MaxLength - _input.Text.Length;
            // The count appears once 200 or fewer characters remain and turns to the warning brush
            // at 50. With MaxLength 2000, 1850 typed characters show 150, and 1960 show 40 in
            // warning colour.
            _counter!.Text = left <= 200 ? left.ToString() : "";
            _counter.Foreground = left <= 50 ? Warn : Subtle;
            UpdateSendEnabled();
        };
        // Preview handling sees Enter before the text box, which itself does not accept returns.
        _input.PreviewKeyDown += (_, e) =>
        {
            // Plain Enter sends. The Escape branch acts only while a reply target is set;
            // otherwise Escape passes on.
            if (e.Key == Key.Enter)
            {
                if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0) // Shift+Enter inserts a line break
                {
                    e.Handled = true;
                    // The caret moves past the inserted break by the length of
                    // Environment.NewLine, so typing continues on the new line.
                    var caret = _input.CaretIndex;
                    _input.Text = _input.Text.Insert(caret, Environment.NewLine);
                    _input.CaretIndex = caret + Environment.NewLine.Length;
                }
                else { e.Handled = true; _ = SendAsync(); }
            }
            else if (e.Key == Key.Escape && _replyTo != "") { e.Handled = true; CancelReply(); }
        };
        inner.Children.Add(inputRow);

        var bar = new Grid { Margin = new Thickness(0, 6, 0, 0) };
        bar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        bar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        bar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        bar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        if (_o.OpenEmotePicker != null)
        {
            // Declared as null first so the click lambda can pass the button itself as the
            // picker's anchor.
            ClickBorder? emote = null;
            emote = new ClickBorder { Width = 30, Height = 30, CornerRadius = new CornerRadius(6), Background = Wash,
                                      Cursor = Cursors.Hand, ToolTip = Loc.T("thread.emotes"),
                                      Child = new TextBlock { Text = "☺", FontSize = 16, Foreground = Muted,
                                                               HorizontalAlignment = HorizontalAlignment.Center,
                                                               VerticalAlignment = VerticalAlignment.Center },
                                      Margin = new Thickness(0, 0, 8, 0) };
            AutomationProperties(emote, Loc.T("thread.emotes"));
            emote.Clicked += () => _o.OpenEmotePicker!(emote!, _input!);
            bar.Children.Add(emote);
        }

        // Holds the Enter hint and is reused for sending and error text from every async action,
        // edits and reactions included.
        _status = new TextBlock { Text = Loc.T("thread.enterHint"), Foreground = Subtle, FontSize = 11,
                                  VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
        Grid.SetColumn(_status, 1);
        bar.Children.Add(_status);

        _counter = new TextBlock { Foreground = Subtle, FontSize = 11, VerticalAlignment = VerticalAlignment.Center,
                                   Margin = new Thickness(8, 0, 8, 0) };
        Grid.SetColumn(_counter, 2);
        bar.Children.Add(_counter);

        // Typed as Border in the field, so the cast below is needed to attach Clicked.
        _sendButton = new ClickBorder { Background = Accent(), CornerRadius = new CornerRadius(6),
                                        Padding = new Thickness(16, 7, 16, 7), Cursor = Cursors.Hand,
                                        Child = new TextBlock { Text = Loc.T("thread.send"), Foreground = Frozen(Color.FromRgb(14, 15, 17)),
                                                                FontSize = 12, FontWeight = FontWeights.Bold } };
        AutomationProperties(_sendButton, Loc.T("thread.send"));
        ((ClickBorder)_sendButton).Clicked += () => _ = SendAsync();
        Grid.SetColumn(_sendButton, 3);
        bar.Children.Add(_sendButton);
        inner.Children.Add(bar);
        box.Child = inner;

        // Focus outlines the field in the accent, and leaving restores the line brush.
        _input.GotKeyboardFocus += (_, _) => box.BorderBrush = Accent();
        _input.LostKeyboardFocus += (_, _) => box.BorderBrush = Line2;
        outer.Children.Add(box);
        _composerHost.Child = outer;
        // The field starts empty, so the send button starts dimmed.
        UpdateSendEnabled();
    }

    private void UpdateSendEnabled()
    {
        // A null text counts as empty; the button is live only when the trimmed text is non-empty
        // and no send is running.
        bool ok = !_busy && (_input!.Text ?? "").Trim().Length > 0;
        // Disabling only dims the button and turns off hit testing; SendAsync repeats both checks
        // because Enter reaches it without the button.
        _sendButton!.Opacity = ok ? 1 : 0.45;
        _sendButton.IsHitTestVisible = ok;
    }

    private void StartReply(ThreadComment c)
    {
        // A reply to a reply still posts under the root, which keeps the tree at two levels.
        _replyTo = string.IsNullOrEmpty(c.ParentId) ? c.Id : c.ParentId; // always target the root
        var snippet = (c.Body ?? "").Replace("\r", " ").Replace("\n", " ");
        // Line breaks become spaces, then bodies over 70 characters are cut to 70 plus "...", so a
        // 100-character body shows its first 70.
        if (snippet.Length > 70) snippet = snippet.Substring(0, 70) + "...";
        _replyChipText!.Text = Loc.T("thread.replyingTo", new { name = c.AuthorName }) + ": " + EmoteRenderer.ToPlainText(snippet);
        _replyChip!.Visibility = Visibility.Visible;
        _input!.Focus();
    }

    private void CancelReply()
    {
        // Only the target and the chip's visibility reset; the chip text is overwritten by the
        // next StartReply.
        _replyTo = "";
        _replyChip!.Visibility = Visibility.Collapsed;
    }

    /// <summary>Put the caret into the composer.</summary>
    public void FocusComposer() => _input?.Focus();

    private async Task SendAsync()
    {
        var text = (_input!.Text ?? "").Trim();
        // Whitespace-only input is ignored, and _busy stops Enter from starting a second post
        // while one is in flight.
        if (text.Length == 0 || _busy) return;
        _busy = true; UpdateSendEnabled();
        _status!.Text = Loc.T("thread.sending");

        // Post gives the new comment, or null with an error code; a thrown exception becomes
        // "network", which ErrorText maps to the generic failure text.
        ThreadComment? added;
        string error;
        try { (added, error) = await _source.Post(text, _replyTo); }
        catch { added = null; error = "network"; }
        // Cleared before the reload so the button state and the poll are free again.
        _busy = false;
        if (added != null)
        {
            _input.Text = "";
            // The target is saved before CancelReply clears it, since it decides below which group
            // to expand and whether to scroll.
            var parent = _replyTo;
            CancelReply();
            _status.Text = Loc.T("thread.enterHint");
            _status.Foreground = Subtle;
            // Expanding the root keeps the new reply visible even where its group would otherwise
            // collapse.
            if (!string.IsNullOrEmpty(parent)) _expanded.Add(parent);
            // A visible reload always re-renders. Only a new root scrolls to the end, since a
            // reply appears mid-list under its root.
            await Reload();
            if (string.IsNullOrEmpty(parent)) ScrollToEnd();
            Changed?.Invoke();
        }
        else
        {
            // On failure the typed text and reply target are kept so the user can send again.
            _status.Text = ErrorText(error);
            _status.Foreground = Warn;
        }
        UpdateSendEnabled();
    }

    private async Task SaveEditAsync(ThreadComment c, string text)
    {
        text = (text ?? "").Trim();
        // Empty edit text is ignored and the edit box stays open.
        if (text.Length == 0) return;
        // Edit and Delete return "ok" or an error code, and any exception counts as "network".
        string result;
        try { result = await _source.Edit(c.Id, text); }
        catch { result = "network"; }
        // The editor closes even on failure. The error goes to the composer status line, and the
        // reload shows the comment as the server has it.
        _editingId = "";
        if (result != "ok")
        {
            _status!.Text = ErrorText(result); _status.Foreground = Warn;
        }
        // Not quiet, so it re-renders even when the signature is unchanged.
        await Reload();
        Changed?.Invoke();
    }

    private async Task DeleteAsync(ThreadComment c)
    {
        string result;
        try { result = await _source.Delete(c.Id); }
        catch { result = "network"; }
        // The confirmation closes whatever the outcome, and the reload shows the server's state.
        _confirmDeleteId = "";
        if (result != "ok")
        {
            _status!.Text = ErrorText(result); _status.Foreground = Warn;
        }
        await Reload();
        Changed?.Invoke();
    }

    private async Task ReactAsync(ThreadComment c, string emoji)
    {
        // React returns the comment's new reaction list, or null with an error code.
        List<CommentReaction>? reactions;
        string error;
        try { (reactions, error) = await _source.React(c.Id, emoji); }
        catch { reactions = null; error = "network"; }
        if (reactions != null)
        {
            // Take the server's reaction list for this comment.
            c.Reactions = reactions;
            // Marking the signature stale makes the next quiet poll see a change and replace the local
            // patch with the server's full list.
            _signature = "stale"; // force the next poll to re-render
            // c is the same object held in _items, so the new list shows in this Render. While an
            // edit is open the render waits, since rebuilding would reset the edit box to the
            // stored body.
            if (_editingId == "") Render();
            Changed?.Invoke();
        }
        else { _status!.Text = ErrorText(error); _status.Foreground = Warn; }
    }

    /// <summary>
    /// Codes not listed, including the "network" code set locally, fall through to the generic
    /// failure text.
    /// </summary>
    private static string ErrorText(string code) => code switch
    {
        "not_open" => Loc.T("thread.errClosed"),
        "too_long" => Loc.T("thread.errTooLong"),
        "too_many_reactions" => Loc.T("thread.errTooManyReactions"),
        "bad_emoji" => Loc.T("thread.errBadEmoji"),
        "parent_not_found" => Loc.T("thread.errParentGone"),
        "rate_limited" => Loc.T("thread.errSlowDown"),
        _ => Loc.T("thread.sendFailed"),
    };

    private static string When(long ms)
    {
        // Timestamps are Unix milliseconds; zero or less means no time and gives an empty string.
        if (ms <= 0) return "";
        var t = DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime;
        var span = DateTime.Now - t;
        // A future time has a negative span, so it also reads as just now.
        if (span.TotalMinutes < 1) return Loc.T("thread.justNow");
        // Whole minutes, truncated: 90 seconds ago shows 1.
        if (span.TotalMinutes < 60) return Loc.T("thread.minutesAgo", new { n = (int)span.TotalMinutes });
        // Earlier today shows only the clock time; earlier this year adds day and month, and older
        // years show day, month and year, with month names from the current culture.
        if (t.Date == DateTime.Today) return t.ToString("HH:mm");
        if (t.Year == DateTime.Now.Year) return t.ToString("d MMM, HH:mm");
        return t.ToString("d MMM yyyy");
    }

    // --- palette & primitives ---------------------------------------------

    /// <summary>A text link: accent or muted, underlined on hover.</summary>
    private static FrameworkElement Link(string text, Action onClick, bool accent, Thickness? margin = null)
    {
        var t = new TextBlock { Text = text, Foreground = accent ? Accent() : Muted, FontSize = 11.5,
                                FontWeight = FontWeights.SemiBold, VerticalAlignment = VerticalAlignment.Center };
        // ClickBorder takes the click action and the link text in its constructor.
        var link = new ClickBorder(onClick, text)
        {
            Background = Brushes.Transparent, Child = t, Padding = new Thickness(0, 2, 0, 2),
            VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Left,
            Margin = margin ?? new Thickness(0)
        };
        // Underlines on hover only, so links read as plain muted or accent text at rest.
        link.MouseEnter += (_, _) => t.TextDecorations = TextDecorations.Underline;
        link.MouseLeave += (_, _) => t.TextDecorations = null;
        return link;
    }

    private static TextBlock Dot() => new()
    {
        Text = "·", Foreground = Subtle, FontSize = 11, VerticalAlignment = VerticalAlignment.Center,
        Margin = new Thickness(7, 0, 7, 0)
    };

    /// <summary>
    /// Sets the name screen readers announce, which matters for controls whose content is an icon
    /// or number.
    /// </summary>
    private static void AutomationProperties(FrameworkElement el, string name) =>
        System.Windows.Automation.AutomationProperties.SetName(el, name);

    /// <summary>
    /// Frozen brushes are immutable, so the static instances below can be shared by every view and
    /// used from any thread.
    /// </summary>
    private static Brush Frozen(Color c)
    {
        var brush = new SolidColorBrush(c);
        brush.Freeze();
        return brush;
    }

    /// <summary>
    /// Shared palette used by all rows and the composer.
    /// </summary>
    private static readonly Brush Text = Frozen(Color.FromRgb(242, 238, 230));
    private static readonly Brush Muted = Frozen(Color.FromArgb(153, 250, 246, 238));
    private static readonly Brush Subtle = Frozen(Color.FromArgb(102, 250, 246, 238));
    private static readonly Brush Line = Frozen(Color.FromArgb(31, 255, 255, 255));
    private static readonly Brush Line2 = Frozen(Color.FromArgb(51, 255, 255, 255));
    private static readonly Brush Field = Frozen(Color.FromRgb(22, 24, 27));
    private static readonly Brush Wash = Frozen(Color.FromArgb(12, 255, 255, 255));
    private static readonly Brush Warn = Frozen(Color.FromRgb(232, 168, 64));
    private static readonly Brush Highlight = Frozen(Color.FromArgb(56, 74, 111, 165)); // steel, for a deep-linked row

    /// <summary>The host's accent brush; falls back to the shared one.</summary>
    private static Brush Accent()
    {
        // Looked up on each call, so a host that defines AccentBrush in its application resources
        // colours new rows; otherwise a new frozen fallback is made.
        var app = Application.Current;
        return app?.TryFindResource("AccentBrush") as Brush ?? Frozen(Color.FromRgb(0xD4, 0xA5, 0x74));
    }

    /// <summary>A translucent wash of that accent, frozen.</summary>
    private static Brush AccentWash() => Frozen(Color.FromArgb(38, 0xD4, 0xA5, 0x74));
}
