/*
 * Code-behind for a chat message row. It keeps the raw message text and the sender id, and
 * re-renders the message through EmoteRenderer whenever either one changes. It also shows a local
 * HH:mm timestamp only while the pointer is over the row, toggles a highlighted left border for
 * mentions, and passes right-clicks to a callback the caller supplies. Sender and message may be
 * set in either order; once Message is set, the rendering uses both values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace QuabeVio.SharedUi.Elements.Chat;

public partial class ChatMessageBody : UserControl
{
    private DateTime _date = DateTime.Now;

    /// <summary>
    /// Holds the unrendered text so that a later SenderUuid change can render it again.
    /// </summary>
    private string? _rawMessage;
    private string? _senderUuid;

    public string? SenderUuid
    {
        get => _senderUuid;
        set
        {
            _senderUuid = value;
            // Re-renders only once a message exists; if the sender is set first, the Message
            // setter reads it from _senderUuid.
            if (_rawMessage is not null) EmoteRenderer.RenderInto(message, _rawMessage, value);
        }
    }

    public long Date
    {
        // Round-trips through local time; for example, 0 becomes the local clock time of the Unix
        // epoch and converts back to 0.
        get => new DateTimeOffset(_date).ToUnixTimeMilliseconds();
        set
        {
            _date = DateTimeOffset.FromUnixTimeMilliseconds(value).ToLocalTime().DateTime;
            time.Text = _date.ToString("HH:mm");
        }
    }

    public string Message
    {
        // Returns the rendered block's text, which can differ from the raw value given to the
        // setter.
        get => message.Text;
        set
        {
            _rawMessage = value;
            EmoteRenderer.RenderInto(message, value, _senderUuid);
        }
    }

    public UIElement? UiMessage
    {
        get => uiMessage.Child;
        set => uiMessage.Child = value;
    }

    public bool MessageBold
    {
        get => message.FontWeight == System.Windows.FontWeights.Bold;
        set => message.FontWeight = value ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
    }

    private bool _isMentionMe;

    public bool IsMentionMe
    {
        get => _isMentionMe;
        set
        {
            _isMentionMe = value;
            if (value)
            {
                // A translucent fill, plus an opaque 3-pixel left border with padding beside it.
                mentionRoot.Background = new SolidColorBrush(Color.FromArgb(0x26, 0xF9, 0xB7, 0x00));
                mentionRoot.BorderBrush = new SolidColorBrush(Color.FromArgb(0xCC, 0xF9, 0xB7, 0x00));
                mentionRoot.BorderThickness = new System.Windows.Thickness(3, 0, 0, 0);
                mentionRoot.Padding = new System.Windows.Thickness(8, 4, 6, 4);
            }
            else
            {
                // ClearValue restores the XAML or style values instead of hard-coding defaults.
                mentionRoot.ClearValue(Border.BackgroundProperty);
                mentionRoot.ClearValue(Border.BorderBrushProperty);
                mentionRoot.ClearValue(Border.BorderThicknessProperty);
                mentionRoot.ClearValue(Border.PaddingProperty);
            }
        }
    }

    public ChatMessageBody()
    {
        InitializeComponent();
    }

    private void OnEnter(object sender, MouseEventArgs e)
    {
        time.Visibility = System.Windows.Visibility.Visible;
    }

    private void OnLeave(object sender, MouseEventArgs e)
    {
        time.Visibility = System.Windows.Visibility.Collapsed;
    }

    public Action<ChatMessageBody>? OnShouldShowContextMenu { get; set; }

    private void OnRightClicked(object sender, MouseButtonEventArgs e)
    {
        // With no callback set, a right-click does nothing.
        OnShouldShowContextMenu?.Invoke(this);
    }
}
