using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Socials;
using QuabeVio.Shared.Data.Chat;
using QuabeVio.SharedUi.Elements.Chat;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace QuabeVio.SharedUi.Elements
{
    public partial class ChatView : UserControl
    {
        // Build the custom content shown for a message's body, or return null to render
        // the plain text. Set by the host.
        public Func<ChatMessage, UIElement> MessageBodyFormatter;

        private Shared.Data.Accounts.PlayerAccountPublicInfo? LastMessageSenderPlayer;

        // Optional menu contributions for a right-clicked message.
        // Returns the extra items to append after the standard ones (Reply); null or an empty result
        // leaves the plain Reply menu. Set by the host.
        public Func<ChatMessage, List<Elements.ContextMenu.ContextMenuItem>> MessageMenuItems;

        public EventHandler OnChatScrollChanged { get; set; }

        public Action<ChatMessageHeader> OnShouldShowContextMenu { get; set; }

        // Cap on the full scope buffer (the unfiltered counterpart of the rendered messages, used by the
        // all-arenas toggle so it can show messages the scope filter hid from view).
        private const int ScopeBufferCap = 500;

        // Cap on how many message rows the chat keeps in the visual tree, so the rows do not
        // pile up for as long as the app runs. Oldest rows are dropped past the cap.
        private const int RenderedMessageCap = 250;

        // Messages that arrived but have not been put on screen yet. The chat flushes them as a
        // batch instead of laying out a whole block per message as it lands.
        private readonly List<ChatMessage> _pendingRender = new List<ChatMessage>();
        private bool _renderScheduled;
        private bool _pendingWasPinnedToBottom = true;

        // Arena-scoped chat. _arenaScopeId filters LoadMessages to ChatMessages whose
        // ArenaId matches. "" (or null) = no filtering.
        //
        // _showAllArenaChat lets a user in an arena pick to see the global chat too —
        // when true, the filter is bypassed and the bar label flips to show every
        // channel at once.
        private string _arenaScopeId = "";
        private bool _showAllArenaChat = false;

        // Full unfiltered buffer (oldest first). Lets the toggle replay messages we
        // hid from view when the user was arena-scoped.
        private readonly List<ChatMessage> _scopeBuffer = new List<ChatMessage>();

        // Host-supplied name lookup for a message's arena (matches the message scope,
        // arenaId="" = global), so the all-arenas view can prefix "[Arena Name]".
        // Falls back to empty → no prefix.
        public Func<string, string> ArenaScopeNameResolver;

        // Header strings, localized by ApplyLocalisedText (ctor + live language change).
        public string ReplyMenuText = "Reply";
        public string ReplyingToFormat = "Replying to {0}: {1}";

        // Pending-reply quote bar: the message captured by right-click → Reply, embedded as a
        // quote block when the user sends their next message (ChatReply wire format); the
        // quote renders above the user's text in the sent message. Cancel discards it.
        public ChatMessage PendingReply { get; private set; }

        public string AttachPendingReply(string text)
        {
            ChatMessage pending = PendingReply;
            // The pending quote is taken and cleared before the text check, so a send with empty
            // text still drops the staged reply. In that case the text comes back unwrapped.
            ClearPendingReply();
            if (pending == null || string.IsNullOrEmpty(text)) return text;
            return Shared.Data.Socials.ChatReply.Wrap(
                pending.Sender.DisplayName ?? "",
                Shared.Data.Socials.ChatReply.QuotableTextOf(pending.Message),
                text);
        }

        public void ClearPendingReply()
        {
            PendingReply = null;
            replyBar.Visibility = Visibility.Collapsed;
            replyBarText.Text = "";
        }

        private void StagePendingReply(ChatMessage message)
        {
            PendingReply = message;
            // Newlines are flattened so the preview fits the single-line bar. Past 60 characters
            // it is cut, for example 75 characters become 60 (less trailing spaces) plus "...".
            string preview = Shared.Data.Socials.ChatReply.QuotableTextOf(message.Message).Replace('\n', ' ').Trim();
            if (preview.Length > 60) preview = preview.Substring(0, 60).TrimEnd() + "...";
            replyBarText.Text = string.Format(ReplyingToFormat,
                message.Sender.DisplayName ?? "", preview);
            replyBar.Visibility = Visibility.Visible;
        }

        private void OnCancelReplyClicked(object sender, MouseButtonEventArgs e)
        {
            ClearPendingReply();
        }

        /// <summary>Body for a reply (wire-format) message: small quote line above the reply text.</summary>
        private UIElement BuildReplyBody(string quotedAuthor, string quotedText, string body, string senderUuid)
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(new TextBlock
            {
                Text = "↪ " + quotedAuthor + ": " + BigEmotes.Shrink(quotedText),
                Foreground = new SolidColorBrush(Color.FromRgb(138, 143, 152)),
                FontSize = 12,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0, 0, 0, 2)
            });
            TextBlockEx text = new TextBlockEx
            {
                TextWrapping = TextWrapping.Wrap,
                Foreground = new SolidColorBrush(Colors.White),
                FontSize = 14
            };
            EmoteRenderer.RenderInto(text, body, senderUuid);
            panel.Children.Add(text);
            return panel;
        }

        /// <summary>Show the right-click Reply menu for the message under a chat row.
        /// Server/notice rows (no resolvable sender uuid) get no menu — nothing to reply to.</summary>
        private void ShowMessageMenu(FrameworkElement row)
        {
            if (!_rowMessages.TryGetValue(row, out ChatMessage message)) return;
            // Rows with no sender uuid, or sent by "server", get no menu, which leaves nothing to
            // reply to.
            if (string.IsNullOrEmpty(message.Sender.Uuid) || string.Equals(message.Sender.Uuid, "server", StringComparison.OrdinalIgnoreCase)) return;
            var menuItems = new List<Elements.ContextMenu.ContextMenuItem>
            {
                new Elements.ContextMenu.ContextMenuButtonItem(ReplyMenuText, true, () => StagePendingReply(message))
            };
            List<Elements.ContextMenu.ContextMenuItem> extra = MessageMenuItems?.Invoke(message);
            // The spacer is added only when there are extra items, so a plain Reply menu has no
            // trailing separator.
            if (extra != null && extra.Count > 0)
            {
                menuItems.Add(new Elements.ContextMenu.ContextMenuSpacerItem());
                menuItems.AddRange(extra);
            }
            MenuVisualizer.ShowMenu(menuItems, row, MenuSide.BottomLeft,
                MenuVisualizer.StandardBrush, 0, -1, true, true);
        }

        public string ArenaScopeId
        {
            get => _arenaScopeId;
            set
            {
                // A null value is stored as "", so every scope check only has to test
                // IsNullOrEmpty.
                _arenaScopeId = value ?? "";
                arenaScopeBar.Visibility = string.IsNullOrEmpty(_arenaScopeId) ? Visibility.Collapsed : Visibility.Visible;
                UpdateArenaScopeLabel();
            }
        }

        // Diagnostic: how long the chat spends laying out and painting a batch.
        // A batch counts as slow once it crosses this budget.
        private const int RenderBudgetMs = 50;

        // Render cost, kept as aggregates for the diagnostics report (FlushPendingRender runs
        // on the dispatcher). Each slot is reset to zero as it is read.
        private static int RenderSamples;
        private static int RenderSlowSamples;
        private static int RenderWorstMs;
        private static int RenderWorstBatch;

        /// <summary>
        /// Hands the accumulated render-cost samples to a diagnostics tick and resets them.
        /// Returns false when nothing was rendered.
        /// </summary>
        public static bool TryTakeRenderReport(out int samples, out int slowSamples, out int worstMs, out int worstBatch)
        {
            // Each slot is read and zeroed in one Exchange, so a sample added between reads lands
            // in the next report and is never lost. The four values may still come from slightly
            // different moments.
            samples = System.Threading.Interlocked.Exchange(ref RenderSamples, 0);
            slowSamples = System.Threading.Interlocked.Exchange(ref RenderSlowSamples, 0);
            worstMs = System.Threading.Interlocked.Exchange(ref RenderWorstMs, 0);
            worstBatch = System.Threading.Interlocked.Exchange(ref RenderWorstBatch, 0);
            return samples > 0;
        }

        // A row can only be handed to ShowMessageMenu on screen, so the menu context is a
        // dictionary from row element to message, trimmed together with the rows in chatMessages.
        private readonly Dictionary<UIElement, ChatMessage> _rowMessages = new Dictionary<UIElement, ChatMessage>();

        private bool _deferredScrollPending;
        private bool _awaitingScrollLayout;

        public ChatView()
        {
            InitializeComponent();
            // The strings below come from Loc; re-apply them when the language changes.
            ApplyLocalisedText();
            QuabeVio.Localization.Wpf.LocRefresh.RefreshOnLanguageChange(this, ApplyLocalisedText);
        }

        private void ApplyLocalisedText()
        {
            ReplyMenuText = Shared.Localization.Loc.T("arena.replyToMessage");
            ReplyingToFormat = Shared.Localization.Loc.T("arena.replyingTo");
            UpdateArenaScopeLabel();
            // The bar is restaged from the held message so its text picks up the new
            // ReplyingToFormat. This also re-applies the 60-character cut.
            if (PendingReply != null) StagePendingReply(PendingReply); // re-render quote bar text
        }

        public void ScrollToBottom()
        {
            try
            {
                scrollViewer.UpdateLayout();
                scrollViewer.ScrollToBottom();

                // Repeated once the pending layout work has run, so the view lands at the
                // real bottom.
                Dispatcher.BeginInvoke(( Action ) ( ( ) =>
                {
                    try { scrollViewer.UpdateLayout(); scrollViewer.ScrollToBottom(); } catch { }
                } ), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
            catch { }
        }

        public void AddMessage(ChatMessage message)
        {
            if (!string.IsNullOrEmpty(_arenaScopeId))
            {
                // Buffer every message so the all-scope toggle can replay what the
                // scope filter hid from view.
                _scopeBuffer.Add(message);
                // This is the same cap as in LoadMessages. The oldest entries go first, so a
                // message arriving at 501 drops index 0.
                if (_scopeBuffer.Count > ScopeBufferCap) _scopeBuffer.RemoveRange(0, _scopeBuffer.Count - ScopeBufferCap);
                // The message is buffered before the filter check, so hidden messages can still be
                // replayed when the toggle is flipped.
                if (!PassesArenaScope(message)) return;
            }

            EnqueueRender(message);
        }

        // Messages are queued here; a single dispatcher pass at Background priority lays out
        // the whole batch, so a burst costs one pass instead of one relayout per message.
        private void EnqueueRender(ChatMessage message)
        {
            // The pinned state is captured only for the first message of a batch. Later arrivals
            // would read the offset after earlier rows were queued. The whole batch then follows
            // the position the user had when the burst began.
            if (_pendingRender.Count == 0)
                _pendingWasPinnedToBottom = IsPinnedToBottom();
            _pendingRender.Add(message);
            // Only one flush is queued at a time. Messages that arrive before it runs join the
            // same batch.
            if (_renderScheduled) return;
            _renderScheduled = true;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)FlushPendingRender);
        }

        private void FlushPendingRender()
        {
            // The flag is reset first, so a message enqueued while this batch renders schedules a
            // new flush instead of being left in the queue.
            _renderScheduled = false;
            if (_pendingRender.Count == 0) return;

            // The queue is copied and cleared before rendering, so the foreach never walks a list
            // that is being appended to.
            var batch = new List<ChatMessage>(_pendingRender);
            _pendingRender.Clear();

            long started = DateTime.UtcNow.Ticks;

            foreach (var message in batch)
                AddMessageInternal(message);
            TrimRenderedMessages();

            if (_pendingWasPinnedToBottom)
                ScrollToBottomSafe();

            // Ticks are 100 ns units, so dividing by TicksPerMillisecond gives whole milliseconds.
            // For example, 612,000 ticks gives 61 ms, which counts as slow against the 50 ms
            // budget.
            int elapsedMs = (int)((DateTime.UtcNow.Ticks - started) / TimeSpan.TicksPerMillisecond);
            System.Threading.Interlocked.Increment(ref RenderSamples);
            if (elapsedMs >= RenderBudgetMs)
            {
                System.Threading.Interlocked.Increment(ref RenderSlowSamples);
                // This read-compare-write on the worst values is not atomic. It relies on
                // FlushPendingRender running on the dispatcher, while the reset happens through
                // Interlocked.Exchange.
                if (elapsedMs > RenderWorstMs)
                {
                    RenderWorstMs = elapsedMs;
                    RenderWorstBatch = batch.Count;
                }
            }
        }

        // If a deferred scroll is already coming, the user is against the bottom by definition.
        private bool IsPinnedToBottom()
        {
            // Between ScrollToBottomSafe and the layout pass after the deferred scroll, the offset
            // still reflects the old extent. Reading it then would wrongly report "not pinned" and
            // stop auto-scrolling.
            if (_deferredScrollPending) return true;
            try
            {
                // The 1.0 px slack absorbs fractional layout offsets, so a view sitting at the
                // bottom is not read as scrolled up.
                return scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight - 1.0;
            }
            catch { return true; }
        }

        private void ScrollToBottomSafe()
        {
            try
            {
                _deferredScrollPending = true;
                // The scroll goes down after this batch has been measured and arranged.
                scrollViewer.ScrollToBottomDeferred(OnDeferredScrollApplied);
            }
            catch { _deferredScrollPending = false; }
        }

        private void OnDeferredScrollApplied()
        {
            // Only one LayoutUpdated handler is attached at a time. Repeated callbacks before the
            // next layout pass would otherwise stack handlers.
            if (_awaitingScrollLayout) return;
            _awaitingScrollLayout = true;
            // The deferred scroll counts as pending until the next layout pass has run.
            EventHandler onLayoutDone = null;
            // The handler removes itself on the first LayoutUpdated, because that event fires on
            // every layout pass for the whole tree.
            onLayoutDone = (s, e) =>
            {
                _awaitingScrollLayout = false;
                _deferredScrollPending = false;
                try { scrollViewer.LayoutUpdated -= onLayoutDone; } catch { }
            };
            // If attaching fails, both flags are cleared so IsPinnedToBottom does not report
            // "pinned" forever.
            try { scrollViewer.LayoutUpdated += onLayoutDone; }
            catch { _awaitingScrollLayout = false; _deferredScrollPending = false; }
        }

        // Cap the chat's visual tree. Called after a batch renders and after a full load.
        // Removes the oldest message rows once over the cap and drops the
        // ChatMessage -> row mapping they held, so the rows (and their images/effects) can be
        // garbage collected.
        private void TrimRenderedMessages()
        {
            // This trim runs before the header check below. Removing a header can leave its
            // continuation rows first in the list, and the next loop then removes them.
            while (chatMessages.Children.Count > RenderedMessageCap)
            {
                // The mapping is removed before the row is, so _rowMessages never holds a row that
                // is no longer in chatMessages.
                ForgetRow(chatMessages.Children[0]);
                chatMessages.Children.RemoveAt(0);
            }

            // Same-sender continuation rows left at the top have lost their header; drop them too,
            // unless every row is a continuation row, in which case they are kept.
            bool hasHeaderRow = false;
            foreach (UIElement child in chatMessages.Children)
                if (!(child is ChatMessageBody)) { hasHeaderRow = true; break; }
            while (hasHeaderRow && chatMessages.Children.Count > 0 && chatMessages.Children[0] is ChatMessageBody)
            {
                ForgetRow(chatMessages.Children[0]);
                chatMessages.Children.RemoveAt(0);
            }
        }

        private void ForgetRow(UIElement row)
        {
            _rowMessages.Remove(row);
        }

        private void AddMessageInternal(ChatMessage message)
        {
            // Tagging happens at render time, not in the buffer. That lets the toggle re-render
            // the same buffered messages with or without the "[Arena Name]" prefix.
            message = MaybeTagArena(message);

            UIElement uiMessage = MessageBodyFormatter?.Invoke(message);

            // Reply messages: the wire text carries a quote block. Unwrap it into the
            // small quote line above the actual reply, and mention checks run against
            // the reply part only (the quoted block must not trigger highlight/pings).
            string bodyText = message.Message;
            // The reply is unwrapped only when the host formatter returned null. Custom host
            // content takes precedence, and then the mention check runs on the raw wire text.
            if (uiMessage == null && ChatReply.TryUnwrap(message.Message,
                    out string quotedAuthor, out string quotedText, out string replyBody))
            {
                uiMessage = BuildReplyBody(quotedAuthor, quotedText, replyBody, message.Sender.Uuid);
                bodyText = replyBody;
            }

            // Only genuine mentions of the local player's nick, in someone else's message.
            bool isMentionMe =
                !string.IsNullOrEmpty(message.Sender.Uuid)
                && !string.Equals(message.Sender.Uuid, "server", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(message.Sender.DisplayName, Elements.Chat.MentionContext.LocalDisplayName, StringComparison.Ordinal)
                && Elements.Chat.MentionDetector.IsMentionMe(bodyText);

            // Consecutive messages from the same (non-server) sender render as continuation rows
            // without a header.
            if (!string.Equals(message.Sender.Uuid, "server", StringComparison.OrdinalIgnoreCase) &&
                LastMessageSenderPlayer.HasValue &&
                LastMessageSenderPlayer.Value.Uuid == message.Sender.Uuid)
            {
                ChatMessageBody chatBody = new ChatMessageBody
                {
                    SenderUuid = message.Sender.Uuid,
                    Date = message.Date,
                    Message = uiMessage == null ? message.Message : "",
                    UiMessage = uiMessage,
                    MessageBold = false,
                    IsMentionMe = isMentionMe
                };
                // Rows are only mapped and given the reply menu when MessageMenuItems is set.
                // Without it ShowMessageMenu is never wired, so even Reply is unavailable.
                if (MessageMenuItems != null)
                {
                    _rowMessages[chatBody] = message;
                    chatBody.OnShouldShowContextMenu = (row) => ShowMessageMenu(row);
                }
                chatMessages.Children.Add(chatBody);
            }
            else
            {
                ChatMessageHeader chatHeader = new ChatMessageHeader
                {
                    SenderPlayer = message.Sender,
                    Date = message.Date,
                    Message = uiMessage == null ? message.Message : "",
                    UiMessage = uiMessage,
                    Margin = new Thickness(0, LastMessageSenderPlayer.HasValue ? 25 : 0, 0, 0),
                    OnShouldShowContextMenu = OnShouldShowContextMenu,
                    IsMentionMe = isMentionMe
                };
                if (MessageMenuItems != null)
                {
                    _rowMessages[chatHeader] = message;
                    // This overwrites the host's OnShouldShowContextMenu set in the initializer,
                    // so the host handler only applies when MessageMenuItems is null.
                    chatHeader.OnShouldShowContextMenu = (row) => ShowMessageMenu(row);
                }
                chatMessages.Children.Add(chatHeader);
            }

            // This runs for server messages too, which is what forces a header on the next player
            // message.
            LastMessageSenderPlayer = message.Sender;
        }

        public void LoadMessages(List<ChatMessage> messages)
        {
            // Clearing resets grouping state and drops queued renders. A flush that is already
            // scheduled then finds an empty queue and returns.
            chatMessages.Children.Clear();
            _rowMessages.Clear();
            LastMessageSenderPlayer = null;
            _pendingRender.Clear();

            // In arena scope, refresh the buffer and apply the same scope filter as the live
            // path. _showAllArenaChat drives which messages render while every fetched message
            // stays in the buffer for the toggle to replay.
            List<ChatMessage> filtered;
            if (!string.IsNullOrEmpty(_arenaScopeId))
            {
                // The buffer is replaced rather than appended to, and only while in arena scope.
                // Outside scope it is left as it was.
                _scopeBuffer.Clear();
                _scopeBuffer.AddRange(messages);
                // Only the newest ScopeBufferCap messages are kept. With 520 fetched, the oldest
                // 20 are removed. Rendering still uses the full fetched list.
                if (_scopeBuffer.Count > ScopeBufferCap) _scopeBuffer.RemoveRange(0, _scopeBuffer.Count - ScopeBufferCap);

                filtered = new List<ChatMessage>();
                foreach (var m in messages) if (PassesArenaScope(m)) filtered.Add(m);
            }
            else
            {
                filtered = messages;
            }

            // Loading only the last RenderedMessageCap filtered messages skips building rows that
            // the trim would discard at once. With 600 filtered messages, i starts at 350, so the
            // last 250 are built.
            for (int i = filtered.Count > RenderedMessageCap ? filtered.Count - RenderedMessageCap : 0; i < filtered.Count; i++)
                AddMessageInternal(filtered[i]);

            // The chat always holds at most RenderedMessageCap rows.
            TrimRenderedMessages();

            // After a full load the view always scrolls to the bottom, whatever the previous
            // position was.
            ScrollToBottomSafe();
        }

        public void ClearMessages()
        {
            LoadMessages(new List<ChatMessage>());
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            OnChatScrollChanged?.Invoke(this, EventArgs.Empty);
        }

        // Scope helpers. The chat never assumes a scope — the page decides whether one applies.
        // _showAllArenaChat bypasses the filter so a user in an arena can see the wider
        // chat. Off the all-scope case, only the active arena's messages (or unscoped global
        // messages, which always pass) make it through.
        private bool PassesArenaScope(ChatMessage m)
        {
            // With no scope, everything passes. In scope, global messages (empty ArenaId) always
            // pass, while other arenas need an exact ordinal match.
            if (string.IsNullOrEmpty(_arenaScopeId)) return true;
            if (_showAllArenaChat) return true;
            if (string.IsNullOrEmpty(m.ArenaId)) return true;
            return string.Equals(m.ArenaId, _arenaScopeId, StringComparison.Ordinal);
        }

        // When in all-arenas view, prefix the message body with "[Arena Name]" so
        // the user can see which arena each line came from. Returns the original
        // message unchanged outside the all-mode (or for global messages, whose
        // ArenaId is "").
        private ChatMessage MaybeTagArena(ChatMessage m)
        {
            // The current arena's own messages and global ones are never prefixed. Only other
            // arenas' messages are prefixed, and only when the resolver returns a non-empty name.
            if (string.IsNullOrEmpty(_arenaScopeId) || !_showAllArenaChat) return m;
            if (string.IsNullOrEmpty(m.ArenaId)) return m;
            if (string.Equals(m.ArenaId, _arenaScopeId, StringComparison.Ordinal)) return m;
            string arenaName = ArenaScopeNameResolver?.Invoke(m.ArenaId) ?? "";
            if (string.IsNullOrEmpty(arenaName)) return m;
            // This builds a new ChatMessage, so the buffered instance stays untagged.
            return new ChatMessage(m.Sender, "[" + arenaName + "] " + m.Message, m.Date, m.ArenaId);
        }

        // ---------- Filter-state UI (bar click + label) ----------
        //
        // The bar shows where the chat is filtered, and a click flips between the
        // arena-only view (default) and the all-arenas view. The state is chat-local.
        private void OnArenaScopeToggleClicked(object sender, MouseButtonEventArgs e)
        {
            if (string.IsNullOrEmpty(_arenaScopeId)) return;

            // The flip is local to the chat. The view is rebuilt from _scopeBuffer, so messages
            // that arrived before scoping began or were capped out cannot reappear.
            _showAllArenaChat = !_showAllArenaChat;
            UpdateArenaScopeLabel();

            chatMessages.Children.Clear();
            _rowMessages.Clear();
            LastMessageSenderPlayer = null;
            _pendingRender.Clear();

            var filtered = new List<ChatMessage>();
            foreach (var m in _scopeBuffer) if (PassesArenaScope(m)) filtered.Add(m);

            // Same windowing as LoadMessages. Only the newest RenderedMessageCap matches in the
            // scope buffer are built, so a 500-message buffer costs at most 250 rows.
            for (int i = filtered.Count > RenderedMessageCap ? filtered.Count - RenderedMessageCap : 0; i < filtered.Count; i++)
                AddMessageInternal(filtered[i]);

            // The chat always holds at most RenderedMessageCap rows.
            TrimRenderedMessages();

            ScrollToBottomSafe();
        }

        private void UpdateArenaScopeLabel()
        {
            // This can run before the named elements exist, because it is reached through the
            // ArenaScopeId setter and the localisation refresh.
            if (arenaScopeLabel == null || arenaScopeHint == null) return;
            if (arenaScopePrefix != null) arenaScopePrefix.Text = Shared.Localization.Loc.T("arena.chatScopeShowing");
            if (_showAllArenaChat)
            {
                arenaScopeLabel.Text = Shared.Localization.Loc.T("arena.chatScopeAllArenas");
                arenaScopeHint.Text = "  ·  " + Shared.Localization.Loc.T("arena.chatScopeClickThis");
            }
            else
            {
                arenaScopeLabel.Text = Shared.Localization.Loc.T("arena.chatScopeThisArena");
                arenaScopeHint.Text = "  ·  " + Shared.Localization.Loc.T("arena.chatScopeClickAll");
            }
        }
    }
}
