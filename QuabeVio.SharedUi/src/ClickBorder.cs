/*
 * A Border that behaves like a button. A left mouse release, or Enter or Space while it has focus,
 * raises Clicked. An automation peer exposes it to UI Automation as an invokable Button, and that
 * path also raises the same event.
 */
using System;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using static System.Windows.Input.Key;

namespace QuabeVio.SharedUi.Elements;

public class ClickBorder : Border
{
    public event Action? Clicked;

    public ClickBorder()
    {
        Focusable = true;
        Cursor = System.Windows.Input.Cursors.Hand;
        MouseLeftButtonUp += (_, e) =>
        {
            // Marking the event handled stops it bubbling up to ancestors.
            e.Handled = true;
            Clicked?.Invoke();
        };
        // KeyDown only arrives while the border has focus, which Focusable makes possible.
        KeyDown += (_, e) =>
        {
            if (e.Key != Enter && e.Key != Space) { return; }
            e.Handled = true;
            Clicked?.Invoke();
        };
    }

    public ClickBorder(Action onClick, string name) : this()
    {
        Clicked += onClick;
        // This is the name given to screen readers; a null name becomes empty.
        AutomationProperties.SetName(this, name ?? "");
    }

    public void Invoke() => Clicked?.Invoke();

    protected override AutomationPeer OnCreateAutomationPeer() => new ClickBorderPeer(this);

    /// <summary>
    /// Reports itself as a Button and appears in both the control and content views of the
    /// automation tree.
    /// </summary>
    private sealed class ClickBorderPeer : FrameworkElementAutomationPeer, IInvokeProvider
    {
        public ClickBorderPeer(ClickBorder owner) : base(owner) { }

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Button;
        protected override string GetClassNameCore() => nameof(ClickBorder);
        protected override bool IsControlElementCore() => true;
        protected override bool IsContentElementCore() => true;

        /// <summary>
        /// Returns itself for the Invoke pattern, so automation clients can call Invoke on it.
        /// </summary>
        public override object? GetPattern(PatternInterface patternInterface)
            => patternInterface == PatternInterface.Invoke ? this : base.GetPattern(patternInterface);

        void IInvokeProvider.Invoke()
        {
            // UI Automation expects ElementNotEnabledException when a disabled element is invoked.
            if (!IsEnabled()) { throw new ElementNotEnabledException(); }
            ((ClickBorder)Owner).Invoke();
        }
    }
}
