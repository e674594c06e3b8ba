/*
 * Shows the signed-in user's name, avatar and badges, lets them switch the interface language, and
 * logs them out after a confirmation popup. The language combo box is filled from Loc and also
 * follows language changes raised elsewhere. A shared _fillingLanguages flag marks selection
 * changes made by code, so OnLanguagePicked does not pass them back into Loc.SetLanguage.
 */
using QuabeVio.SharedUi.Elements;
using QuabeVio.SharedUi.Elements.BuiltInPopups;
using QuabeVio.Shared.Localization;
using QuabeVio.Shared.Utils;
using QuabeVio.WorkshopStudio.Logic;
using QuabeVio.WorkshopKit;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using QuabeVio.WorkshopStudio.Pages.SubPages;

namespace QuabeVio.WorkshopStudio.Pages
{
    public partial class MissionControlPage : UserControl
    {
        private bool _fillingLanguages;
        /// <summary>
        /// Records whether SyncLanguageSelection is subscribed to Loc.LanguageChanged, so repeated
        /// Loaded or Unloaded events add or remove it only once.
        /// </summary>
        private bool _langHooked;

        public MissionControlPage()
        {
            InitializeComponent();
            BuildLanguagePicker();
            displayName.Text = AuthManager.CurentUser.DisplayName;
            avatar.Source = new BitmapImage(new Uri(AvatarUrl.For(AuthManager.CurentUser.Uuid, AuthManager.CurentUser.HasAvatar)));
            badgeStack.Children.Clear();
            QuabeVio.SharedUi.Elements.BadgeStrip.Populate(badgeStack, AuthManager.CurentUser.GetBadges(),
                16, null, AuthManager.CurentUser.Settings.PinnedBadges, adminBadgeStack);
        }

        private void BuildLanguagePicker()
        {
            _fillingLanguages = true;
            try
            {
                languagePicker.Items.Clear();
                // If the current code is not among the picker languages, selected stays 0 and the
                // first entry is shown.
                int index = 0, selected = 0;
                foreach (Language l in Loc.AvailableForPicker)
                {
                    languagePicker.Items.Add(new ComboBoxItem { Content = l.Endonym, Tag = l.Code });
                    if (l.Code == Loc.CurrentCode) selected = index;
                    index++;
                }
                languagePicker.SelectedIndex = selected;
            }
            finally { _fillingLanguages = false; }

            // Attached after filling, so the initial SelectedIndex assignment never reaches
            // OnLanguagePicked.
            languagePicker.SelectionChanged += OnLanguagePicked;
            // The Loc subscription lasts only while the page is loaded, and is restored if the
            // page is loaded again.
            Loaded   += (_, _) => { if (!_langHooked) { _langHooked = true; Loc.LanguageChanged += SyncLanguageSelection; } };
            Unloaded += (_, _) => { if (_langHooked) { _langHooked = false; Loc.LanguageChanged -= SyncLanguageSelection; } };
        }

        private void SyncLanguageSelection()
        {
            // Dispatcher.Invoke runs the update on the picker's UI thread, whichever thread raises
            // LanguageChanged.
            Dispatcher.Invoke(() =>
            {
                _fillingLanguages = true;
                try
                {
                    for (int i = 0; i < languagePicker.Items.Count; i++)
                    {
                        if (languagePicker.Items[i] is ComboBoxItem cbi && (string)cbi.Tag == Loc.CurrentCode)
                        {
                            languagePicker.SelectedIndex = i;
                            break;
                        }
                    }
                }
                finally { _fillingLanguages = false; }
            });
        }

        private void OnLanguagePicked(object sender, SelectionChangedEventArgs e)
        {
            // Skips changes made by BuildLanguagePicker or SyncLanguageSelection, so only user
            // picks call SetLanguage.
            if (_fillingLanguages) return;
            if (languagePicker.SelectedItem is ComboBoxItem { Tag: string code })
                Loc.SetLanguage(code, true);
        }


        private void LogOut_Click(object sender, RoutedEventArgs e)
        {
            PopupVisualizer.ShowPopup(
                new ConfirmPopup(
                    Loc.T("ws.logOut"),
                    Loc.T("ws.logOutConfirm"),
                    Loc.T("ws.logOut"),
                    Loc.T("ws.cancel2"),
                    false
                ),
                _ =>
                {
                    // Runs from the callback passed to ShowPopup, and its argument is ignored.
                    AuthManager.Logout();
                },
                null
            );
        }
    }
}
