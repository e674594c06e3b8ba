/*
 * Shows a round participant as an avatar with a ready tint, a host marker, a right-click callback
 * and a name popup on hover. Ready and host state live only in the visibility of those elements,
 * not in fields.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Utils;
using QuabeVio.SharedUi.Helpers;

namespace QuabeVio.SharedUi.Elements;

public partial class RoundPlayerLabel : UserControl
{
    public RoundPlayerLabel()
    {
        InitializeComponent();
    }

    public PlayerAccountPublicInfo? _player;

    public PlayerAccountPublicInfo? Player
    {
        get => _player;
        set
        {
            _player = value;
            RemoteImage.SetSource(avatar, AvatarUrl.For(value.Value));
        }
    }

    public Action<RoundPlayerLabel>? OnShouldShowContextMenu { get; set; }

    public bool IsReady
    {
        get => tint.Visibility == Visibility.Hidden;
        // Ready hides the tint; Hidden rather than Collapsed keeps the layout from shifting.
        set => tint.Visibility = value ? Visibility.Hidden : Visibility.Visible;
    }

    public bool IsHost
    {
        get => host.Visibility == Visibility.Visible;
        set => host.Visibility = value ? Visibility.Visible : Visibility.Hidden;
    }

    private void OnRightClicked(object sender, MouseButtonEventArgs e)
    {
        OnShouldShowContextMenu?.Invoke(this);
    }

    private void OnMouseEnter(object sender, MouseEventArgs e)
    {
        // Hovering shows the player's display name above the avatar; leaving removes it from the
        // same avatar.
        MenuVisualizer.ShowMenu(Player!.Value.DisplayName, avatar, MenuSide.Top, MenuVisualizer.StandardBrush, 4);
    }

    private void OnMouseLeave(object sender, MouseEventArgs e)
    {
        MenuVisualizer.HideMenuOn(avatar);
    }
}
