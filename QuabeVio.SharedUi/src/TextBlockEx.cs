/*
 * TextBlock made focusable and given no focus visual style, with TextEditorWrapper command
 * handlers registered once for the type in the static constructor and a wrapper created for each
 * instance in _editor.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements;

public class TextBlockEx : TextBlock
{
    private readonly TextEditorWrapper _editor;

    static TextBlockEx()
    {
        FocusableProperty.OverrideMetadata(typeof(TextBlockEx), new FrameworkPropertyMetadata(true));
        TextEditorWrapper.RegisterCommandHandlers(typeof(TextBlockEx), true, true, true);
        FocusVisualStyleProperty.OverrideMetadata(typeof(TextBlockEx), new FrameworkPropertyMetadata(null));
    }

    public TextBlockEx() => _editor = TextEditorWrapper.CreateFor(this);
}
