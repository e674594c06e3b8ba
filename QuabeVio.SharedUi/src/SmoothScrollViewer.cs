using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace QuabeVio.SharedUi.Elements;

/// <summary>The scroll host of the chat and the virtual list.</summary>
public class SmoothScrollViewer : ScrollViewer
{
    /// <summary>
    /// Scrolls to the bottom once the rows added in this batch are measured, then calls
    /// <paramref name="onApplied"/>. Scrolling at once would use the old extent and stop short.
    /// </summary>
    public void ScrollToBottomDeferred(Action onApplied)
    {
        Dispatcher.BeginInvoke(() =>
        {
            UpdateLayout();
            ScrollToBottom();
            onApplied();
        }, DispatcherPriority.Loaded);
    }
}
