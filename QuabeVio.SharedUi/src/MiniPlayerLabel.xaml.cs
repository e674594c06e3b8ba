/*
 * Shows one player as a compact label: name, avatar, donor styling, badge strip, an optional
 * status line, toggleable tags and a live-broadcast badge. Setting Player rebuilds the badge strip
 * from scratch and drops any broadcast badge, so IsBroadcasting must be set again after Player.
 * Every tag flag reads its state back from the element's visibility instead of keeping a field.
 * Clicks are passed on to caller-supplied callbacks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Socials;
using QuabeVio.Shared.Utils;
using QuabeVio.SharedUi.Helpers;

namespace QuabeVio.SharedUi.Elements;

public partial class MiniPlayerLabel
{
    public MiniPlayerLabel()
    {
        InitializeComponent();
    }

    private PlayerAccountPublicInfo? _player;

    public PlayerAccountPublicInfo? Player
    {
        get => _player;
        set
        {
            _player = value;

            ClanTagRenderer.SetName(username, value.Value);
            RemoteImage.SetSource(avatar, AvatarUrl.For(value.Value));

            DonorRenderer.Apply(username, value.Value);
            DonorRenderer.ApplyGlow(name, value.Value);

            // Clearing the strip also removes any broadcast badge, so its reference is dropped
            // here to keep IsBroadcasting in step with what is shown.
            badgeStack.Children.Clear();
            _liveBroadcastBadge = null;

            var donorBadge = DonorRenderer.MakeBadge(value.Value);
            BadgeStrip.PopulateFor(badgeStack, value.Value, 16, donorBadge, adminBadgeStack);
        }
    }

    private PlayerSocialStatus? _status;

    private SpectateBadge? _liveBroadcastBadge;

    public PlayerSocialStatus? Status
    {
        get => _status;
        set
        {
            _status = value;
            // With a status, the name stack moves to the top and up by 1 pixel to make room for
            // the second line; without one, the name is centered.
            status.Text = value == null ? "" : value.Value.Status;
            status.Visibility = value == null ? Visibility.Collapsed : Visibility.Visible;
            nameStack.VerticalAlignment = value == null ? VerticalAlignment.Center : VerticalAlignment.Top;
            nameStack.Margin = value == null ? new Thickness(0) : new Thickness(0, -1, 0, 0);
        }
    }

    public bool HasUnreadIndicator
    {
        // True only when the name opacity is exactly 1, the value the setter uses for true.
        get => name.Opacity == 1;
        set
        {
            name.Opacity = value ? 1 : 0.70;
            status.Opacity = value ? 1 : 0.45;
        }
    }

    public bool IsHost
    {
        get => hostTag.Visibility == Visibility.Visible;
        set => hostTag.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
    }

    public bool IsHostEligible
    {
        get => hostEligibleTag.Visibility == Visibility.Visible;
        set => hostEligibleTag.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
    }

    public bool IsAfk
    {
        get => afkTag.Visibility == Visibility.Visible;
        set => afkTag.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
    }

    public bool IsBlocked
    {
        get => blockedTag.Visibility == Visibility.Visible;
        set => blockedTag.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
    }

    public bool IsBroadcasting
    {
        // Broadcast state comes from whether the badge exists, not from a separate flag.
        get => _liveBroadcastBadge != null;
        set
        {
            // Repeated true or false changes nothing; index 0 puts the badge first in the strip.
            if (value && _liveBroadcastBadge == null)
            {
                _liveBroadcastBadge = new SpectateBadge
                {
                    Margin = new Thickness(0, 0, 2, 0),
                    Height = 16,
                };
                badgeStack.Children.Insert(0, _liveBroadcastBadge);
            }
            else if (!value && _liveBroadcastBadge != null)
            {
                badgeStack.Children.Remove(_liveBroadcastBadge);
                _liveBroadcastBadge = null;
            }
        }
    }

    public Action<MiniPlayerLabel>? OnShouldShowContextMenu { get; set; }
    public Action<MiniPlayerLabel>? OnShouldShowPlayerProfile  { get; set; }
    /// <summary>
    /// A callback left null makes the click do nothing; the label itself is passed to the handler.
    /// </summary>
    private void OnRightClicked(object sender, MouseButtonEventArgs e) => OnShouldShowContextMenu?.Invoke(this);
    private void OnLeftClicked(object sender, MouseButtonEventArgs e) => OnShouldShowPlayerProfile?.Invoke(this);
}
