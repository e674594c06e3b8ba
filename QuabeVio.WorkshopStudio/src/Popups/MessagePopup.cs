using System.Windows;
using System.Windows.Controls;
using QuabeVio.SharedUi.Elements;
using QuabeVio.WorkshopStudio.Elements;

namespace QuabeVio.WorkshopStudio.Popups;

/// <summary>A title and a message with an OK button; an unskippable one has no OK and stays until its caller closes it.</summary>
public class MessagePopup : PopupBody
{
    private readonly bool _unskippable;

    public MessagePopup(string title, string message, bool unskippable)
    {
        _unskippable = unskippable;
        var panel = new StackPanel { Margin = new Thickness(24), MinWidth = 360, MaxWidth = 560 };
        panel.Children.Add(StudioUi.Label(title, 18, StudioUi.Text, FontWeights.SemiBold));
        var text = StudioUi.Label(message, 13, StudioUi.Muted);
        text.Margin = new Thickness(0, 10, 0, 18);
        panel.Children.Add(text);
        if (!unskippable)
            panel.Children.Add(StudioUi.Action("OK", StudioUi.Gold, true, () => Submit()));
        Content = panel;
    }

    public override bool DismissOnBackgroundClick => !_unskippable;
}
