/*
 * Shows a signed-in account either a form for asking for workshop publishing access or the state
 * of a request already sent, switching between form, status and loading panels. After the page
 * loads it asks the server for the account's request status, and a non-null answer is drawn by
 * ApplyView, which also keeps it in _view so replies can name the request. A successful reply or
 * submit fetches the status again and redraws through ApplyView, so the status view normally
 * reflects the server's answer rather than local edits. Validation and server result codes are
 * turned into readable messages, and each action has its own busy flag that ignores clicks while
 * its call is in flight.
 */
using QuabeVio.Shared.API;
using QuabeVio.Shared.Data.Reports;
using QuabeVio.Shared.Utils;
using QuabeVio.SharedUi.Elements;
using QuabeVio.WorkshopStudio.Logic;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace QuabeVio.WorkshopStudio.Pages
{
    /// <summary>
    /// First sign in for an account with no workshop access.
    /// </summary>
    public partial class WorkshopAccessRequestPage : UserControl
    {
        /// <summary>
        /// Set for the whole of a submit, including the status reload after it, so further clicks
        /// on the submit button return at once.
        /// </summary>
        private bool _submitting;

        public WorkshopAccessRequestPage()
        {
            InitializeComponent();

            displayName.Text = AuthManager.CurentUser.DisplayName;
            // A bad avatar address is caught and only logged, so the page still builds without a
            // picture.
            try
            {
                avatar.Source = new BitmapImage(new Uri(AvatarUrl.For(AuthManager.CurentUser.Uuid, AuthManager.CurentUser.HasAvatar)));
            }
            catch (Exception e)
            {
                Console.WriteLine($"Failed to load avatar: {e.Message}");
            }

            // Dropdowns and prefilled boxes are ready before any status arrives, so the form is
            // usable if the server reports no request.
            FillDropdowns();
            PrefillFromAccount();

            // The status fetch waits for Loaded rather than running here, since it awaits a
            // network call and a constructor cannot await.
            Loaded += OnPageLoaded;
        }

        private void FillDropdowns()
        {
            // Games and package types are pairs: the second item is shown and the first is stored
            // in Tag, which TagInt later reads back only when it is an int.
            foreach (var g in WorkshopRequestBody.Games)
            {
                gameBox.Items.Add(new ComboBoxItem { Content = g.Item2, Tag = g.Item1 });
            }
            foreach (var t in WorkshopRequestBody.PackageTypes)
            {
                packageTypeBox.Items.Add(new ComboBoxItem { Content = t.Item2, Tag = t.Item1 });
            }
            // Each size band is a single string used as both label and Tag, and TagString reads it
            // back.
            foreach (var s in WorkshopRequestBody.SizeBands)
            {
                sizeBox.Items.Add(new ComboBoxItem { Content = s, Tag = s });
            }
        }

        /// <summary>
        /// Anything you have already told us on this account goes in for you,
        /// so a request takes a moment rather than typing the same name twice.
        /// </summary>
        private void PrefillFromAccount()
        {
            // A missing name or handle becomes an empty box rather than null text.
            authorBox.Text = AuthManager.CurentUser.DisplayName ?? "";
            discordBox.Text = AuthManager.CurentUser.DiscordHandle ?? "";
        }

        private async void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            // The server is the judge of "does this account already have
            // access", not this window. One call settles it.
            var status = await WorkshopAccessApi.GetMyStatus(AuthManager.CurentUser.AuthInfo());

            // When the server gives nothing, no panel is switched here, so whatever panel is
            // already showing stays.
            if (status != null)
            {
                ApplyView(status);
            }
        }

        /// <summary>
        /// Exactly one of the three panels ends up visible, and passing any other element collapses
        /// all three.
        /// </summary>
        private void ShowOnly(FrameworkElement panel)
        {
            formPanel.Visibility = panel == formPanel ? Visibility.Visible : Visibility.Collapsed;
            statusPanel.Visibility = panel == statusPanel ? Visibility.Visible : Visibility.Collapsed;
            loadingPanel.Visibility = panel == loadingPanel ? Visibility.Visible : Visibility.Collapsed;
        }

        // ---------------- status view ----------------

        /// <summary>What we showed last. Kept so a reply knows which request it
        /// is for, and so the reply box hides once a request is finished.</summary>
        private WorkshopAccessRequestStatus? _view;

        /// <summary>
        /// Guards SendReply the way _submitting guards Submit_Click, dropping clicks while a reply
        /// is being sent.
        /// </summary>
        private bool _replying;

        /// <summary>
        /// Redraws the whole status panel from one server answer and remembers it, so a later call
        /// after a reply or submit replaces everything shown before.
        /// </summary>
        private void ApplyView(WorkshopAccessRequestStatus view)
        {
            _view = view;

            string title, body;
            // Any status string not matched below falls to the default text, which says the
            // account still cannot publish.
            switch (view.Status)
            {
                case "pending":
                case "open":
                    title = "Your request is with the team";
                    // For pending or open, a non-empty message list means the user has already
                    // written back, so the text says it is back with the team.
                    body = view.Messages != null && view.Messages.Count > 0
                        ? "You have answered. It is back with the team."
                        : "Nobody has picked it up yet. You will not need to send it again.";
                    break;
                case "information_requested":
                    title = "The team asked you something";
                    body = "Read what they asked below and answer here. You do not need to send a new request.";
                    break;
                case "dismissed":
                    title = "Your request was turned down";
                    body = "You can ask about it below, or send a new request when you have more to show.";
                    break;
                case "retracted":
                    title = "You withdrew this request";
                    body = "You can send a new one whenever you like.";
                    break;
                default:
                    title = "Your request has been answered";
                    body = "Your account still cannot publish.";
                    break;
            }
            statusTitle.Text = title;
            statusBody.Text = body;

            // What you sent, shown back in readable form. Plain text in the XAML,
            // so nothing typed into the form can ever render as markup.
            var fields = WorkshopRequestBody.Parse(view.Body);
            // A body that is empty or only whitespace counts as nothing sent, which hides the
            // summary card.
            bool hasOriginal = !string.IsNullOrWhiteSpace(view.Body);
            submittedCard.Visibility = hasOriginal ? Visibility.Visible : Visibility.Collapsed;
            if (hasOriginal)
            {
                submittedSummary.Text = WorkshopRequestBody.Summary(view.Body);
                // A submit time of zero or less leaves out the date, and the "Sent ... ·" prefix
                // goes with it.
                string when = view.SubmittedAtMs > 0 ? DateTimeOffset.FromUnixTimeMilliseconds(view.SubmittedAtMs).LocalDateTime.ToString("yyyy-MM-dd") : "";
                string about = (fields.About ?? "").Trim();
                // Long descriptions are cut to 300 characters plus an ellipsis, so a 450-character
                // description shows as 303 characters.
                if (about.Length > 300)
                {
                    about = about.Substring(0, 300) + "...";
                }
                // Reads as the sent date, then the author name on its own line, then the
                // description, with each part skipped when empty.
                submittedDetail.Text =
                    (string.IsNullOrEmpty(when) ? "" : $"Sent {when} · ")
                    + (string.IsNullOrEmpty(fields.AuthorName) ? "" : fields.AuthorName + "\n")
                    + about;
            }

            BuildThread(view.Messages);

            // The reply box is there whenever the request can still be
            // answered, so you can ask what has gone wrong while you wait.
            replyPanel.Visibility = view.CanReply ? Visibility.Visible : Visibility.Collapsed;
            // An error left from an earlier reply is hidden on every redraw, and the prompt asks
            // for an answer only when the team asked a question.
            replyError.Visibility = Visibility.Collapsed;
            replyPrompt.Text = view.Status == "information_requested"
                ? "YOUR ANSWER" : "ADD SOMETHING";

            // Whether a new request may be sent comes from the server's CanFileNew flag, not from
            // the status string.
            refileButton.Visibility = view.CanFileNew ? Visibility.Visible : Visibility.Collapsed;

            ShowOnly(statusPanel);
        }

        /// <summary>
        /// Drops the conversation in as bubbles that look different on each
        /// side.
        /// </summary>
        private void BuildThread(System.Collections.Generic.List<WorkshopRequestMessage> messages)
        {
            // Old bubbles are cleared first so redrawing after a reply does not repeat the thread.
            threadHost.Children.Clear();
            bool any = messages != null && messages.Count > 0;
            threadHeader.Visibility = any ? Visibility.Visible : Visibility.Collapsed;
            // With a null or empty list the header is hidden and nothing is added.
            if (!any) return;

            foreach (var m in messages)
            {
                // Team messages and the user's own messages get different tints at the same
                // partial opacity, with a gap below each bubble.
                var bubble = new Border
                {
                    Background = new SolidColorBrush(m.FromAdmin
                        ? Color.FromArgb(0x40, 0x4a, 0x6f, 0xa5)
                        : Color.FromArgb(0x40, 0x6a, 0x8a, 0x65)),
                    CornerRadius = new CornerRadius(6),
                    Padding = new Thickness(12),
                    Margin = new Thickness(0, 0, 0, 8),
                    Child = BuildThreadBubble(m)
                };
                threadHost.Children.Add(bubble);
            }
        }

        private static StackPanel BuildThreadBubble(WorkshopRequestMessage m)
        {
            var stack = new StackPanel();

            // The header names the side and the message time, read as Unix milliseconds and shown
            // in local time to the minute.
            var who = new TextBlock
            {
                Text = (m.FromAdmin ? "THE TEAM" : "YOU") + " · "
                    + DateTimeOffset.FromUnixTimeMilliseconds(m.AtMs).LocalDateTime.ToString("yyyy-MM-dd HH:mm"),
                FontSize = 11,
                FontWeight = FontWeights.SemiBold,
                Foreground = Brushes.White,
                Opacity = 0.75
            };
            stack.Children.Add(who);

            // Null text shows as an empty line, and long text wraps inside the bubble.
            stack.Children.Add(new TextBlock
            {
                Text = m.Text ?? "",
                FontSize = 14,
                Foreground = Brushes.White,
                Margin = new Thickness(0, 4, 0, 0),
                TextWrapping = TextWrapping.Wrap
            });

            return stack;
        }

        private async void SendReply_Click(object sender, RoutedEventArgs e)
        {
            // Ignores the click while an earlier reply is still in flight.
            if (_replying) return;

            string body = (replyBox.Text ?? "").Trim();
            // After trimming, at least two characters are needed, so "a" is refused while "ok"
            // goes through; this check and the next return before the spinner is shown, so nothing
            // needs restoring.
            if (body.Length < 2)
            {
                replyError.Text = "Write a line or two first.";
                replyError.Visibility = Visibility.Visible;
                return;
            }
            // Without a request id from the last shown view there is nothing to reply to.
            if (_view == null || string.IsNullOrEmpty(_view.RequestId))
            {
                replyError.Text = "That request could not be found. Reopen this page and try again.";
                replyError.Visibility = Visibility.Visible;
                return;
            }

            _replying = true;
            replyError.Visibility = Visibility.Collapsed;
            replySendButton.Visibility = Visibility.Collapsed;
            replySpinner.Visibility = Visibility.Visible;
            replySpinner.IsLoading = true;

            try
            {
                string result = await WorkshopAccessApi.Reply(
                    AuthManager.CurentUser.AuthInfo(), _view.RequestId, body);

                // Only the exact result "ok" counts as sent, and anything else is read as an error
                // code.
                if (result == "ok")
                {
                    replyBox.Text = "";
                    // Reload so the status and the thread show the reply.
                    var refreshed = await WorkshopAccessApi.GetMyStatus(AuthManager.CurentUser.AuthInfo());
                    // If the reload gives nothing, the earlier view stays on screen even though
                    // the reply box has already been emptied.
                    if (refreshed != null)
                    {
                        ApplyView(refreshed);
                    }
                }
                else
                {
                    // Known server codes get their own wording, and any other value gets the
                    // connection message.
                    replyError.Text = result switch
                    {
                        "body_required" => "Write a line or two first.",
                        "no_request" => "That request could not be found. Reopen this page and try again.",
                        "not_yours" => "That request is not yours.",
                        "closed" => "This request is finished, so it cannot be answered any more.",
                        _ => "That did not send. Check your connection and try again."
                    };
                    replyError.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                replyError.Text = "That did not send. Check your connection and try again.";
                replyError.Visibility = Visibility.Visible;
                Console.WriteLine($"Workshop request reply failed: {ex.Message}");
            }
            finally
            {
                // Runs after success, an error code or an exception alike, so the send button
                // comes back and the flag clears in each case.
                _replying = false;
                replySpinner.IsLoading = false;
                replySpinner.Visibility = Visibility.Collapsed;
                replySendButton.Visibility = Visibility.Visible;
            }
        }

        // ---------------- submit ----------------

        private async void Submit_Click(object sender, RoutedEventArgs e)
        {
            // Checked and set before any await, so a second click during the call returns here.
            if (_submitting) return;
            _submitting = true;

            formError.Visibility = Visibility.Collapsed;
            submitButton.Visibility = Visibility.Collapsed;
            submitSpinner.Visibility = Visibility.Visible;
            submitSpinner.IsLoading = true;

            try
            {
                // Unselected dropdowns come through as -1 or an empty string from TagInt and
                // TagString and are passed on to validation as they are.
                var request = new WorkshopAccessRequest
                {
                    ProjectName = projectNameBox.Text,
                    Game = TagInt(gameBox),
                    PackageType = TagInt(packageTypeBox),
                    AuthorName = authorBox.Text,
                    About = aboutBox.Text,
                    Links = linksBox.Text,
                    SizeBand = TagString(sizeBox),
                    TakeoverGuid = takeoverBox.Text,
                    DiscordHandle = discordBox.Text,
                    ConfirmsOwnership = ownershipBox.IsChecked
                };

                // Validation returns an empty string when the fields pass, or a code that
                // ShowError words the same way as the server's codes; returning here still runs
                // the finally block, which brings the submit button back.
                string reason = WorkshopRequestBody.Validate(request.ToFields());
                if (reason != "")
                {
                    ShowError(reason);
                    return;
                }

                string result = await WorkshopAccessApi.Submit(AuthManager.CurentUser.AuthInfo(), request);
                if (result == "ok")
                {
                    // Same view as arriving with a request already in.
                    var fresh = await WorkshopAccessApi.GetMyStatus(AuthManager.CurentUser.AuthInfo());
                    if (fresh != null)
                    {
                        ApplyView(fresh);
                    }
                    else
                    {
                        // When the status reload fails after a successful submit, a fixed message
                        // is shown, and every part an earlier ApplyView may have filled is hidden
                        // or cleared so nothing from an older request lingers.
                        statusTitle.Text = "Request sent";
                        statusBody.Text = "The team will look at it and reply here. You do not need to send it again.";
                        submittedCard.Visibility = Visibility.Collapsed;
                        threadHeader.Visibility = Visibility.Collapsed;
                        threadHost.Children.Clear();
                        replyPanel.Visibility = Visibility.Collapsed;
                        refileButton.Visibility = Visibility.Collapsed;
                        ShowOnly(statusPanel);
                    }
                }
                else
                {
                    ShowError(result);
                }
            }
            catch (Exception ex)
            {
                // An empty code falls to the default connection message in ShowError.
                ShowError("");
                Console.WriteLine($"Workshop access request failed: {ex.Message}");
            }
            finally
            {
                _submitting = false;
                submitSpinner.IsLoading = false;
                submitSpinner.Visibility = Visibility.Collapsed;
                submitButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Maps both validation codes and server result codes to text, then switches back to the
        /// form so the message appears beside the fields.
        /// </summary>
        private void ShowError(string code)
        {
            formError.Text = code switch
            {
                "project_required" => "Give the project a name.",
                "project_too_long" => "That project name is too long.",
                "game_required" => "Pick which game this is for.",
                "type_required" => "Pick what you are releasing.",
                "author_required" => "Put in an author or team name.",
                "about_required" => "Tell us a bit more about what it is.",
                "links_required" => "Add at least one link to work you have already done.",
                "size_required" => "Pick a rough download size.",
                "ownership_required" => "Tick the box to confirm you may share this.",
                "already_has_access" => "This account can already publish to the workshop.",
                "already_requested" => "You already have a request waiting. The team will get to it.",
                "bad_request" => "The server could not read that. Try again.",
                _ => "That did not go through. Check your connection and try again."
            };
            formError.Visibility = Visibility.Visible;
            ShowOnly(formPanel);
        }

        private static int TagInt(ComboBox box)
        {
            // Gives -1 when nothing is selected or the Tag is not an int.
            return box.SelectedItem is ComboBoxItem item && item.Tag is int v ? v : -1;
        }

        private static string TagString(ComboBox box)
        {
            // Gives an empty string when nothing is selected or the Tag is not a string.
            return box.SelectedItem is ComboBoxItem item && item.Tag is string v ? v : "";
        }

        /// <summary>
        /// Reopens the form for a request that has been turned down, keeping
        /// what was in it so fixing a link does not mean typing it all again.
        /// </summary>
        private void Refile_Click(object sender, RoutedEventArgs e)
        {
            // Nothing on this page clears the form fields, so the earlier entries are still in the
            // boxes when the form comes back.
            formError.Visibility = Visibility.Collapsed;
            ShowOnly(formPanel);
        }

        private void LogOut_Click(object sender, RoutedEventArgs e)
        {
            // The confirm callback does not look at its outputs and, whenever it runs, logs out
            // through AuthManager.
            PopupVisualizer.ShowPopup(new SharedUi.Elements.BuiltInPopups.ConfirmPopup("LOG OUT",
                    "Sign out of Workshop Studio? This also signs you out of MissionControl, which shares the same saved login.",
                    "LOG OUT",
                    "CANCEL"),
                outputs =>
            {
                AuthManager.Logout();
            });
        }
    }
}
