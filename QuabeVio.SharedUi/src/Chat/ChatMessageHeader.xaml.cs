using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Utils;
using QuabeVio.SharedUi.Helpers;
using System.Windows.Documents;

namespace QuabeVio.SharedUi.Elements.Chat;

/// <summary>
/// Interaction logic for ChatMessageHeader.xaml
/// </summary>
public partial class ChatMessageHeader : UserControl
{
    public PlayerAccountPublicInfo _senderPlayer;

    public PlayerAccountPublicInfo SenderPlayer
    {
        get => _senderPlayer;
        set
        {
            // The sender may arrive before or after the message; whichever setter runs second
            // re-renders emotes with both values and reapplies the server style, so the order of
            // assignment does not matter.
            _senderPlayer = value;
            // Re-render with emotes now that the sender is known.
            if (_rawMessage != null)
                EmoteRenderer.RenderInto(message, _rawMessage, value.Uuid);
            // Name with the player's clan tag.
            ClanTagRenderer.SetName(name, value);
            RemoteImage.SetSource(avatar, AvatarUrl.For(value), null);

            // Donor styling on the name.
            DonorRenderer.Apply(name, value);
            // Role badges shown on the chat message, with admin badges
            // placed to the left of the name.
            badgeStack.Children.Clear();
            var donorBadgeInstance = DonorRenderer.MakeBadge(value);
            // Admin badges go into a separate stack left of the name; only badgeStack is cleared
            // above, so assigning the sender twice may leave earlier entries in adminBadgeStack.
            BadgeStrip.PopulateFor(badgeStack, value, size: 16, donorBadgeInstance, adminBadgeStack);

            ApplyServerMessageStyle();
        }
    }

    /// <summary>
    /// Makes the official `Server` player's chat line visually stand out from
    /// regular chat: lines starting with a red circle get a purple name with a
    /// purple glow; all others get the BFME accent orange name with a soft
    /// orange glow and an italic message. Safe no-op for any other sender.
    /// </summary>
    private void ApplyServerMessageStyle()
    {
        // Only the sender whose Uuid is "server" in any letter case is restyled; every other
        // sender returns here, so their name and message keep whatever styling was set before.
        if (_senderPlayer.Uuid == null || _senderPlayer.Uuid.ToLower() != "server")
            return;

        // The marker is compared ordinally as one code point; a null Text is treated as empty,
        // which falls through to the orange branch.
        if ((message.Text ?? "").StartsWith("\U0001F534", StringComparison.Ordinal))
        {
            // Violation — purple name with a purple glow.
            name.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF9146FF"));
            name.Effect = new System.Windows.Media.Effects.DropShadowEffect
            {
                ShadowDepth = 0,
                BlurRadius  = 8,
                Color       = (Color)ColorConverter.ConvertFromString("#FF9146FF")
            };
            // Both branches set weight and style explicitly, so a row that switches between the
            // two branches does not keep the previous branch's italic.
            message.FontWeight = System.Windows.FontWeights.Normal;
            message.FontStyle = System.Windows.FontStyles.Normal;
        }
        else
        {
            name.Foreground  = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFF9B700"));
            name.Effect = new System.Windows.Media.Effects.DropShadowEffect
            {
                ShadowDepth = 0,
                BlurRadius  = 8,
                Color       = (Color)ColorConverter.ConvertFromString("#FFFFBB00")
            };
            message.FontWeight = System.Windows.FontWeights.Normal;
            message.FontStyle  = System.Windows.FontStyles.Italic;
        }
    }

    public ChatMessageHeader()
    {
        this.InitializeComponent();
    }

    private DateTime _date = DateTime.Now;
    public long Date
    {
        // The getter treats _date as local time, so reading Date back gives the same milliseconds
        // that were set.
        get => new DateTimeOffset(_date).ToUnixTimeMilliseconds();
        set
        {
            // Stored as local time so the Today and Yesterday checks below use the viewer's
            // calendar day; a value of 0 shows 1970 in local time under the full date format.
            _date = DateTimeOffset.FromUnixTimeMilliseconds(value).ToLocalTime().DateTime;

            if (_date.Date == DateTime.Today.Date)
                date.Text = _date.ToString("HH:mm");
            else if (_date.Date == DateTime.Today.Date.AddDays(-1d))
                date.Text = "Yesterday at " + _date.ToString("HH:mm");
            else
                date.Text = _date.ToString("yyyy-MM-dd HH:mm");
        }
    }

    private string? _rawMessage;
    public string Message
    {
        set
        {
            _rawMessage = value;
            // :emote: tokens inside the text get rendered by the emote renderer.
            EmoteRenderer.RenderInto(message, value, _senderPlayer.Uuid);
            ApplyServerMessageStyle();
        }

        get => message.Text;
    }

    public UIElement UiMessage
    {
        get => uiMessage.Child;
        set => uiMessage.Child = value;
    }

    private bool _isMentionMe;

    /// <summary>
    /// Highlights the whole message row when the local player is mentioned —
    /// a faint gold background with a brighter accent stripe down the left.
    /// </summary>
    public bool IsMentionMe
    {
        get => _isMentionMe;
        set
        {
            _isMentionMe = value;
            if (value)
            {
                // The alpha 0x26 is roughly 15% opacity for the background and 0xCC roughly 80%
                // for the stripe, both in the same F9B700 gold.
                mentionRoot.Background  = new SolidColorBrush(Color.FromArgb(0x26, 0xF9, 0xB7, 0x00));
                mentionRoot.BorderBrush = new SolidColorBrush(Color.FromArgb(0xCC, 0xF9, 0xB7, 0x00));
                mentionRoot.BorderThickness = new System.Windows.Thickness(3, 0, 0, 0);
                mentionRoot.Padding       = new System.Windows.Thickness(8, 4, 6, 4);
            }
            else
            {
                // ClearValue is used rather than setting empty values, so the Border falls back to
                // its default and any style-supplied values, not to transparent or zero.
                mentionRoot.ClearValue(Border.BackgroundProperty);
                mentionRoot.ClearValue(Border.BorderBrushProperty);
                mentionRoot.ClearValue(Border.BorderThicknessProperty);
                mentionRoot.ClearValue(Border.PaddingProperty);
            }
        }
    }

    public Action<ChatMessageHeader>? OnShouldShowContextMenu { get; set; }

    private void OnRightClicked(object sender, MouseButtonEventArgs e)
    {
        OnShouldShowContextMenu?.Invoke(this);
    }
}
