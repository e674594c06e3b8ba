/*
 * Shows one player's name, avatar, rank and badges. It fills its named child elements whenever
 * Player is assigned, and passes right clicks to an owner-supplied callback.
 */
using System.Windows;
using System.Windows.Controls;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Utils;
using QuabeVio.SharedUi.Helpers;

namespace QuabeVio.SharedUi.Elements;

public partial class PlayerLabel : UserControl
{
    public PlayerAccountPublicInfo? _player;

    public PlayerAccountPublicInfo? Player
    {
        get { return _player; }
        set
        {
            _player = value;
            // Every element is refreshed from the new value on each assignment, including donor
            // styling on the name.
            ClanTagRenderer.SetName(name, value.Value);
            RemoteImage.SetSource(avatar, AvatarUrl.For(value.Value));
            rank.Text = RankHelper.Rankify(value.Value.RelevantRank);
            // A RelevantRank of -1 collapses the rank text instead of showing it.
            rank.Visibility = value.Value.RelevantRank == -1 ? Visibility.Collapsed : Visibility.Visible;
            DonorRenderer.Apply(name, value.Value);
            // Clearing first stops badges from piling up when Player is set more than once.
            badgeStack.Children.Clear();
            var donorBadge = DonorRenderer.MakeBadge(value.Value);
            BadgeStrip.PopulateFor(badgeStack, value.Value, 16, donorBadge, adminBadgeStack);
        }
    }

    /// <summary>
    /// Invoked on right click so the owner can show a context menu.
    /// </summary>
    public Action<PlayerLabel>? OnShouldShowContextMenu { get; set; }

    public PlayerLabel()
    {
        InitializeComponent();

    }
    private void OnRightClicked(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        // Does nothing when no owner has assigned a callback.
        OnShouldShowContextMenu?.Invoke(this);
    }
}
