/*
 * Fills a player row for a replay from two inputs: the account set through Player (name with clan
 * tag, avatar, donor styling) and the match data set through ReplayPlayer (army icon, rank change,
 * rating delta, spectate button). It then places the host and army-pick chips. IsLive, HideResult
 * and the delta settings are read only inside the ReplayPlayer setter, so they must be set before
 * it. The chips need both IsHost and ReplayPlayer, so either setter reapplies them. Clicks pass
 * this control and the current Player to the optional callbacks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Replays;
using QuabeVio.Shared.Utils;
using QuabeVio.SharedUi.Helpers;

namespace QuabeVio.SharedUi.Elements;

public partial class ReplayPlayerLabelLeftAligned : UserControl
{
    public ReplayPlayerLabelLeftAligned()
    {
        InitializeComponent();
    }

    public Action<FrameworkElement, PlayerAccountPublicInfo>? OnShouldShowContextMenu { get; set; }

    public Action<FrameworkElement, PlayerAccountPublicInfo>? OnShouldShowPlayerProfile { get; set; }

    public Action<FrameworkElement, PlayerAccountPublicInfo>? OnShouldStartSpectate { get; set; }

    public PlayerAccountPublicInfo? _player;
    public bool IsLive = false;
    /// <summary>
    /// Hides both the rank and the rating delta whatever their values, but it takes effect only on
    /// the next ReplayPlayer assignment.
    /// </summary>
    public bool HideResult = false;
    public string DeltaUnit { get; set; } = "ELO";
    public string DeltaTooltip { get; set; } = "";
    public RatingExplanation? DeltaExplanation { get; set; }

    // Crown + pick chip beside the player.
    private bool _isHost;

    /// <summary>
    /// Setting this before or after ReplayPlayer gives the same chips, since ApplyBadges does
    /// nothing until replay data exists.
    /// </summary>
    public bool IsHost
    {
        get => _isHost;
        set
        {
            _isHost = value;
            ApplyBadges();
        }
    }

    public PlayerAccountPublicInfo? Player
    {
        get => _player;
        set
        {
            _player = value;
            ClanTagRenderer.SetName(name, value.Value);
            RemoteImage.SetSource(avatar, AvatarUrl.For(value.Value));

            DonorRenderer.Apply(name, value.Value);
        }
    }

    
    public ReplayPlayerData? _replayPlayer;
    public ReplayPlayerData? ReplayPlayer
    {
        get => _replayPlayer;
        set
        {
            _replayPlayer = value!;

            RemoteImage.SetSource(armyIcon, value.Value.FactionIconSource);
            rank.Text = RankHelper.RankChange(value.Value.OldRank, value.Value.NewRank);
            rank.Visibility = value.Value.NewRank == -1 || HideResult ? Visibility.Collapsed : Visibility.Visible;
            spectate.Visibility = !IsLive ? Visibility.Collapsed : Visibility.Visible;
            if (value.Value.EloDelta == 0 || HideResult)
            {
                eloDelta.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Only gains get a sign added, because a negative number already prints its minus:
                // 12 with unit ELO reads "+12 ELO", and -7 reads "-7 ELO".
                eloDelta.Text = (value.Value.EloDelta > 0 ? "+" : "") + value.Value.EloDelta.ToString() + " " + DeltaUnit;
                eloDelta.ToolTip = string.IsNullOrEmpty(DeltaTooltip) ? null : DeltaTooltip;
                if (DeltaExplanation is not null && !DeltaExplanation.IsEmpty)
                {
                    RatingTip.Attach(eloDelta, DeltaExplanation);
                }
                // A delta of zero never reaches this branch, so the colour is green for a gain and
                // red for a loss.
                eloDelta.Foreground = value.Value.EloDelta > 0 ? new SolidColorBrush(Color.FromRgb(124, 217, 146)) : new SolidColorBrush(Color.FromRgb(255, 140, 140));
                eloDelta.Visibility = Visibility.Visible;
            }

            ApplyBadges();
        }
    }

    private void ApplyBadges()
    {
        if (_replayPlayer is null)
        {
            return;
        }

        // On this side the chips follow the rank and rating delta; the host chip keeps a gap
        // only when one of those shows, and the pick chip sits close to a visible host chip.
        ReplayBadges.Apply(hostChip, hostChipIcon, hostChipText, pickChip, pickChipIcon, pickChipText, _isHost, _replayPlayer.Value.ArmyPick);
        // Returns 8 when the rank or the delta is visible and has text, else 0; a visible but
        // empty text counts as absent.
        var hostGap = ReplayBadges.LeadingGap(rank, eloDelta);
        // Example: a shown host chip gives the pick chip 6; with the host chip hidden and the rank
        // visible it gets 8; with nothing before it, 0.
        var pickGap = hostChip.Visibility == Visibility.Visible ? 6 : hostGap;
        // Left margins, because on this side each chip is spaced from the content to its left.
        hostChip.Margin = new Thickness(hostGap, 0, 0, 0);
        pickChip.Margin = new Thickness(pickGap, 0, 0, 0);
    }

    private void OnRightClicked(object sender, MouseButtonEventArgs e)
    {
        OnShouldShowContextMenu?.Invoke(this, Player!.Value);
    }

    private void OnLeftClicked(object sender, MouseButtonEventArgs e)
    {
        OnShouldShowPlayerProfile?.Invoke(this, Player!.Value);
    }

    private void OnSpectateClicked(object sender, RoutedEventArgs e)
    {
        OnShouldStartSpectate?.Invoke(this, Player!.Value);
    }
}
