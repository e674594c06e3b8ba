using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace QuabeVio.SharedUi.Elements;

/// <summary>
/// Makes RichTextBoxes apply typed text synchronously instead of waiting for the
/// default background flush of pending input. Call Install once; it is enabled for
/// every RichTextBox by default and can be turned off per box with
/// SyncRichTextTyping.SetIsEnabled(box, false). The internal flush method is found
/// via reflection; if it cannot be found, WPF's default behaviour is kept.
/// </summary>
public static class SyncRichTextTyping
{
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached("IsEnabled", typeof(bool),
            typeof(SyncRichTextTyping), new PropertyMetadata(true));
    public static bool GetIsEnabled(DependencyObject o) => (bool)o.GetValue(IsEnabledProperty);
    public static void SetIsEnabled(DependencyObject o, bool value) => o.SetValue(IsEnabledProperty, value);

    private static bool _installed;
    private static PropertyInfo _textEditorProperty;
    private static MethodInfo _flush;
    public static bool IsActive => _flush != null && _textEditorProperty != null;

    public static void Install()
    {
        // Runs once per process. A failed reflection lookup is not retried later.
        if (_installed) return;
        _installed = true;
        try
        {
            var asm = typeof(RichTextBox).Assembly;
            // The flush method is looked up by this property's type, so both lookups must succeed
            // before anything is hooked.
            _textEditorProperty = typeof(System.Windows.Controls.Primitives.TextBoxBase).GetProperty("TextEditor",
                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static);
            var typing = asm.GetType("System.Windows.Documents.TextEditorTyping");
            if (typing != null && _textEditorProperty != null)
                _flush = typing.GetMethod("_FlushPendingInputItems",
                    BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static,
                    null, new[] { _textEditorProperty.PropertyType }, null);
        }
        catch { _flush = null; }
        if (!IsActive) return; // internals missing (API/.NET change): keep WPF's defaults

        // handledEventsToo lets the flush run even when another handler has marked the text input
        // handled.
        EventManager.RegisterClassHandler(typeof(RichTextBox),
            TextCompositionManager.PreviewTextInputEvent,
            new TextCompositionEventHandler(OnPreviewTextInput), handledEventsToo: true);
    }

    private static void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // A read-only box takes no typed text, so there is nothing to flush.
        if (sender is not RichTextBox box || box.IsReadOnly) return;
        if (!GetIsEnabled(box)) return;
        if (e.OriginalSource != box && e.OriginalSource is RichTextBox) return; // some nested box owns this
        // Fires before the committed text is inserted; flushing at Send priority
        // right after the default handling inserts this text too.
        box.Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action)(() => Flush(box)));
    }

    private static void Flush(RichTextBox box)
    {
        try
        {
            var te = _textEditorProperty.GetValue(box);
            // The flush method is static and receives the editor as its argument.
            if (te != null) _flush.Invoke(null, new[] { te });
        }
        catch (TargetInvocationException tie) when (tie.InnerException != null)
        {
            // Rethrows the real exception with its stack trace instead of the reflection wrapper.
            // Any other failure is swallowed.
            ExceptionDispatchInfo.Capture(tie.InnerException).Throw();
        }
        catch { }
    }
}
