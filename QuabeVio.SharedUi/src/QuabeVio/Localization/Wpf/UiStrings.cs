using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Threading;
using QuabeVio.Shared.Localization;

namespace QuabeVio.Localization.Wpf
{
    // XAML `{loc:T Key}` (loc = clr-namespace:QuabeVio.Localization.Wpf).
    // Binds to the LocProxy indexer rather than resolving text at load time, so a runtime
    // language switch repaints the UI: LocProxy raises PropertyChanged("Item[]") (WPF binds the
    // indexer through that name) and every binding re-pulls the new language. Binding-source
    // updates need no Dispatcher access, so the language may change on any thread.

    // Indexer source: `{Binding [Key], Source={x:Static loc:LocProxy.Instance}}`. Also usable
    // directly from code-behind for formatted strings: `LocProxy.Instance["Key"]`.
    public sealed class LocProxy : INotifyPropertyChanged
    {
        // Single shared instance so every binding subscribes to the same notifications.
        public static LocProxy Instance { get; } = new LocProxy();

        /// <summary>
        /// Private so the only instance is Instance; a second one would subscribe to
        /// LanguageChanged separately and bindings on it would be a different source.
        /// </summary>
        private LocProxy()
        {
            // Lives for the process; no unsubscription needed (handler on a static event).
            Loc.LanguageChanged += OnLanguageChanged;
        }

        // Indexer: each {Binding [Key]} resolves its translation through Loc.T.
        public string this[string key] => Loc.T(key);

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Fires once per language change regardless of how many keys are bound; each binding then
        /// calls the indexer again for its own key.
        /// </summary>
        private void OnLanguageChanged()
            // Re-evaluate every [Key] binding: WPF listens on "Item[]" for indexer bindings.
            => PropertyChanged?.Invoke(this,
                new PropertyChangedEventArgs("Item[]"));
    }

    // `{loc:T Key}` markup extension. When serviceProvider yields an IProvideValueTarget whose
    // TargetProperty is NOT a DependencyProperty (template setters, styles, triggers), returns the
    // resolved string directly, since those targets cannot bind. Otherwise returns the
    // language-aware Binding over the LocProxy indexer, so the text follows the current language live.
    [MarkupExtensionReturnType(typeof(string))]
    public sealed class TExtension : MarkupExtension
    {
        public string Key { get; set; } = string.Empty;

        public TExtension() { }
        public TExtension(string key) => Key = key;

        public override object? ProvideValue(IServiceProvider serviceProvider)
        {
            // An empty key yields empty text rather than a binding to "[]", which would have no
            // usable path.
            if (string.IsNullOrEmpty(Key)) return string.Empty;

            // Setters, styles and triggers report a non-DependencyProperty target and cannot hold
            // a Binding, so they get the text fixed at load time. A null provider or null
            // TargetObject falls through to the binding path.
            if (serviceProvider?.GetService(typeof(IProvideValueTarget)) is IProvideValueTarget { TargetObject: not null } target
                && target.TargetProperty is not DependencyProperty)
                return Loc.T(Key);

            // Binding over the shared LocProxy indexer.
            var binding = new Binding($"[{Key}]")
            {
                Source = LocProxy.Instance,
                Mode = BindingMode.OneWay,
            };
            // Falls back to the resolved text if the binding yields null, so the property still
            // gets a string.
            return binding.ProvideValue(serviceProvider) ?? Loc.T(Key);
        }
    }

    // Helper hooking code-rendered content (a build callback etc.) to language changes: every
    // LanguageChanged re-runs the refresh while the element is loaded, and every Loaded pass re-runs
    // it once if the language moved while the element was away (Unloaded), so the UI shows the
    // current language both live and after a language switch made while it was not shown.
    public static class LocRefresh
    {
        public static void RefreshOnLanguageChange(this FrameworkElement element, Action refresh)
        {
            // A null element or refresh makes this a no-op rather than throwing.
            if (element == null || refresh == null) return;

            bool hooked = false;
            // Starts as the current code because the caller is assumed to render once itself; the
            // first Loaded then refreshes only if the language moved since this call.
            string? appliedFor = Loc.CurrentCode;      // language code last rendered
            void Apply()
            {
                appliedFor = Loc.CurrentCode;
                refresh();
            }
            // Dispatcher.Invoke is synchronous, so the raising thread waits until the refresh has
            // finished.
            void Handler()
            {
                // The change may be raised on any thread, so marshal onto the element's dispatcher.
                try { element.Dispatcher.Invoke(Apply); }
                catch (System.Exception) { /* dispatcher gone (app shutting down); skip */ }
            }
            Action handler = Handler;
            void Hook()
            {
                // The guard keeps the handler subscribed at most once. Loaded can fire again
                // without an Unloaded in between, and the element may already be loaded when this
                // method runs.
                if (hooked) return;
                hooked = true;
                Loc.LanguageChanged += handler;
            }

            // An element that is already loaded gets no further Loaded until it is reloaded, so it
            // is hooked here directly.
            if (element.IsLoaded) Hook();

            element.Loaded += (_, _) =>
            {
                Hook();
                // added/reloaded: refresh once only when the language moved while we were away
                if (!string.Equals(appliedFor, Loc.CurrentCode, StringComparison.Ordinal))
                    try { Apply(); } catch (System.Exception) { /* see above */ }
            };
            // Unhooking while the element is away stops the static event from keeping it alive and
            // from refreshing hidden content. The appliedFor check on Loaded covers changes made
            // during that time.
            element.Unloaded += (_, _) =>
            {
                if (!hooked) return;
                hooked = false;
                Loc.LanguageChanged -= handler;
            };
        }
    }
}
