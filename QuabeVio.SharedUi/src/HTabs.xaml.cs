/*
 * Horizontal tab strip: assigning Tabs builds one clickable Grid per label inside `labels`, each
 * tagged with its index, holding a Label at child 0 and an optional overlay at child 1. Whether a
 * tab is enabled, and which overlay it gets, comes from callbacks keyed by TabKeys or, failing
 * that, by the label text. Setting Selected moves the `indicator` under the chosen grid, fades the
 * old label's colour and, on a background task marshalled back to the dispatcher, grows the glow
 * and highlights the new label. Before OnLoaded runs, Selected only stores the value; OnLoaded
 * then rebuilds the tabs, reapplies TabStyle and places the indicator. TabKeys, IsEnabledEval,
 * TabOverlaySelector and TabWidth are read while tabs are built, so they must be set before Tabs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace QuabeVio.SharedUi.Elements
{
    /// <summary>
    /// Interaction logic for HTabs.xaml
    /// </summary>
    public partial class HTabs : UserControl
    {
        /// <summary>
        /// Stays false until OnLoaded; while false, the Selected setter only records the index,
        /// with no animation, no events and no indicator placement.
        /// </summary>
        private bool TabsLoaded = false;

        /// <summary>
        /// Optional eval — given a tab key, returns whether the tab is
        /// actually available to the viewer. Defaults to "always true"
        /// when null. Lets pages without permission context use the
        /// control unchanged ; pages with permission flips one line.
        /// </summary>
        public Func<string, bool>? IsEnabledEval;

        /// <summary>
        /// Optional UIElement factory — given a tab key, returns an overlay
        /// element added to the tab's grid on top of the tab label ;
        /// null = no overlay.
        /// </summary>
        public Func<string, FrameworkElement?>? TabOverlaySelector;

        /// <summary>
        /// Stable identity per tab slot — a parallel list to
        /// <see cref="Tabs"/> where each entry is the tab's permission
        /// (or other) key rather than the user-facing label. Lets the
        /// IsEnabledEval / TabOverlaySelector predicates keep keying off
        /// permission keys while the labels become localised.
        ///
        /// Length must match Tabs ; index i pairs Tabs[i] with
        /// TabKeys[i]. Caller responsibility.
        /// </summary>
        public List<string>? TabKeys { get; set; }

        /// <summary>
        /// Resolve the identity for the slot at <paramref name="index"/> —
        /// TabKeys[index] if provided, falling back to the label text
        /// itself when no parallel key list was wired.
        /// </summary>
        private string IdentityFor(int index)
        {
            // A non-null TabKeys shorter than Tabs falls back to the label for the remaining
            // slots: with 3 tabs and 2 keys, slot 2 uses _tabs[2].
            if (TabKeys is { } keys && index >= 0 && index < keys.Count) return keys[index];
            // No bounds check here, so callers must pass an index inside _tabs.
            return _tabs[index];
        }

        /// <summary>
        /// Labels displayed under each tab header. Set <see cref="TabKeys"/>
        /// before assigning this, since the enabled / overlay decisions
        /// are made while the tabs are built.
        /// </summary>
        public List<string> Tabs {
            get => _tabs;
            set
            {
                // The list is kept by reference, so later edits to it show up only when Tabs is
                // assigned again, as OnLoaded does.
                _tabs = value;

                // Stays -1 when no tab passes IsEnabledEval, which leaves nothing selected on
                // first build.
                int first_enabled = -1;
                // Clearing first keeps repeated assignments, such as the one in OnLoaded, from
                // stacking duplicate grids.
                labels.Children.Clear();
                for (int i = 0; i < _tabs.Count; i++)
                {
                    string identity = IdentityFor(i);
                    // A null evaluator makes every tab enabled.
                    bool enabled = IsEnabledEval?.Invoke(identity) ?? true;
                    FrameworkElement? overlay = TabOverlaySelector?.Invoke(identity);
                    if (first_enabled == -1 && enabled) first_enabled = i;
                    // Tag = i is how MouseDown and Selected map a grid back to its index. Disabled
                    // tabs lose hit testing, so they cannot be clicked, and are dimmed to 0.4
                    // opacity. TabWidth -1 gives a NaN width, letting the grid size to its label.
                    var grid = new Grid()
                    {
                        Tag = i,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Background = Brushes.Transparent,
                        IsHitTestVisible = enabled,
                        Opacity = enabled ? 1.0 : 0.4,
                        Cursor = Cursors.Hand,
                        Width = TabWidth == -1 ? double.NaN: TabWidth,
                    };
                    // Each label gets its own SolidColorBrush, so animating one tab's colour
                    // leaves the others unchanged. The Selected setter casts child 0 to Label, so
                    // the label must be added before any overlay. The 15px side padding applies
                    // only to auto-width tabs.
                    grid.Children.Add(new Label()
                    {
                        Content = new Run(_tabs[i]),
                        Foreground = new SolidColorBrush(TabStyle == TabStyle.Rectangle ? Colors.White : RegularForegroundColor),
                        FontSize = 13,
                        FontWeight = TabStyle == TabStyle.Rectangle ? FontWeights.SemiBold : FontWeights.Bold,
                        VerticalContentAlignment = VerticalAlignment.Center,
                        HorizontalContentAlignment = HorizontalAlignment.Center,
                        Padding = new Thickness(TabWidth == -1 ? 15 : 0, 0, TabWidth == -1 ? 15: 0, 0),
                    });
                    // The overlay becomes child 1, which is the index UpdateOverlays removes.
                    if (overlay is not null) grid.Children.Add(overlay);
                    grid.MouseDown += TabElement_MouseDown;
                    grid.SizeChanged += TabElement_SizeChanged;
                    labels.Children.Add(grid);
                }
                // Reconciles the selection: with nothing selected and tabs [A, B, C] where A is
                // disabled, Selected becomes 1. An emptied list resets it to -1. Otherwise the old
                // index is clamped, so 4 becomes 2 for three tabs. The clamp reassigns Selected
                // even when the value is unchanged, which replays the setter and raises both
                // events.
                if (_tabs.Count != 0 && Selected == -1) Selected = first_enabled;
                else if (_tabs.Count == 0 && Selected != -1) Selected = -1;
                else Selected = Math.Min(Selected, _tabs.Count - 1);
            }
        }

        private int _selected = -1;
        public int Selected
        {
            get => _selected;
            set
            {
                if (!TabsLoaded)
                {
                    _selected = value;
                    return;
                }
                // The code below indexes labels.Children by tab index and assumes one grid per
                // label, so on a mismatch it only stores the value.
                if (labels.Children.Count != _tabs.Count)
                {
                    _selected = value;
                    return;
                }
                // Returns the previously selected label to its regular colour: instantly to white
                // in Rectangle style, or as a 0.1s fade in the other styles.
                foreach (var i in labels.Children.OfType<FrameworkElement>())
                {
                    if ((int)i.Tag == _selected)
                    {
                        var fadeOut = new ColorAnimation()
                        {
                            To = TabStyle == TabStyle.Rectangle ? Colors.White : RegularForegroundColor,
                            Duration = TimeSpan.FromSeconds(TabStyle == TabStyle.Rectangle ? 0 : 0.1),
                            EasingFunction = new QuadraticEase()
                        };
                        ((Label)((Grid)i).Children[0]).Foreground.BeginAnimation(SolidColorBrush.ColorProperty, fadeOut);
                    }
                }
                // Raised while _selected still holds the old index, so handlers can read the
                // outgoing tab. It fires even when the same tab is selected again.
                BeforeTabChanged?.Invoke(this, EventArgs.Empty);
                bool animateOut = false;
                // The slide animation is used only when moving from one existing selection to a
                // different one; a first selection or a repeat of the current one snaps into
                // place.
                if (_selected != -1 && _selected != value)
                {
                    animateOut = true;
                }
                _selected = value;
                // Any index past the last tab is treated as no selection.
                if (value >= labels.Children.Count)
                {
                    _selected = -1;
                }
                // Returning here hides the indicator and skips TabChanged, although
                // BeforeTabChanged has already fired.
                if (_selected == -1)
                {
                    indicator.Visibility = Visibility.Hidden;
                    return;
                }
                else
                {
                    indicator.Visibility = Visibility.Visible;
                }
                if (animateOut)
                {
                    // The target left margin is the X offset of the chosen grid's origin relative
                    // to `content`. The duration is 0 in Rectangle style, so the move is immediate
                    // there.
                    var anim = new ThicknessAnimation()
                    {
                        To = new Thickness(((FrameworkElement)labels.Children[value]).TransformToVisual(content).Transform(new System.Windows.Point(0, 0)).X, 0, 0, 0),
                        Duration = TimeSpan.FromSeconds(TabStyle == TabStyle.Rectangle ? 0 : 0.1),
                        EasingFunction = new QuadraticEase()
                    };
                    indicator.BeginAnimation(MarginProperty, anim);

                    // The glow is reset to zero height so that the later animation regrows it from
                    // nothing.
                    indicator_glow.BeginAnimation(HeightProperty, null);
                    indicator_glow.SetValue(HeightProperty, 0d);
                    // Only auto-width tabs resize the indicator; fixed-width tabs keep the
                    // TabWidth set in OnLoaded. Since animateOut is always true on this path, the
                    // width duration is 0.1s outside Rectangle style.
                    if (TabWidth == -1)
                    {
                        var widthAnim = new DoubleAnimation()
                        {
                            To = ((FrameworkElement)labels.Children[_selected]).ActualWidth,
                            Duration = TimeSpan.FromSeconds(TabStyle == TabStyle.Rectangle ? 0 : (animateOut ? 0.1 : 0.2)),
                            EasingFunction = new QuadraticEase()
                        };
                        indicator.BeginAnimation(WidthProperty, widthAnim);
                    }
                }
                else
                {
                    // Passing null removes running animations, which otherwise take precedence
                    // over values set with SetValue. Doing so lets the indicator, the glow and the
                    // new label's brush snap to base values before the highlight starts.
                    indicator.BeginAnimation(MarginProperty, null);
                    indicator.SetValue(MarginProperty, new Thickness(
                        ((FrameworkElement)labels.Children[value]).TransformToVisual(content).Transform(new System.Windows.Point(0, 0)).X, 0, 0, 0));
                    indicator_glow.BeginAnimation(HeightProperty, null);
                    indicator_glow.BeginAnimation(OpacityProperty, null);
                    ((Label)((Grid)labels.Children[_selected]).Children[0]).Foreground.BeginAnimation(SolidColorBrush.ColorProperty, null);
                    indicator_glow.SetValue(HeightProperty, 0d);
                    indicator_glow.SetValue(OpacityProperty, 0d);
                    if (TabWidth == -1)
                    {
                        indicator.BeginAnimation(WidthProperty, null);
                        indicator.SetValue(WidthProperty, ((FrameworkElement)labels.Children[_selected]).ActualWidth);
                    }
                }
                // The unawaited task sleeps 0.1s after a slide in non-Rectangle styles, so the
                // glow starts once the indicator has arrived. Dispatcher.Invoke brings the
                // animation work back to the UI thread. Because of this, TabChanged fires before
                // the glow and highlight begin.
                Task.Run(() =>
                {
                    if(animateOut && TabStyle != TabStyle.Rectangle)
                        Thread.Sleep(TimeSpan.FromSeconds(0.1));
                    Dispatcher.Invoke(() =>
                    {
                        // A height of 50 matches the indicator height used by the Glow style. Both
                        // glow animations take 0.1s after a slide and 0.2s on a snap.
                        var glowHeight = new DoubleAnimation()
                        {
                            From = 0,
                            To = 50,
                            Duration = TimeSpan.FromSeconds(animateOut ? 0.1 : 0.2),
                            EasingFunction = new QuadraticEase()
                        };
                        indicator_glow.BeginAnimation(HeightProperty, glowHeight);
                        var glowOpacity = new DoubleAnimation()
                        {
                            From = 0,
                            To = 1,
                            Duration = TimeSpan.FromSeconds(animateOut ? 0.1 : 0.2),
                            EasingFunction = new QuadraticEase()
                        };
                        indicator_glow.BeginAnimation(OpacityProperty, glowOpacity);
                        // In Rectangle style the indicator line is a solid white block, so the
                        // selected label turns near-black to contrast with it; other styles fade
                        // to SelectedForegroundColor.
                        var highlight = new ColorAnimation()
                        {
                            To = TabStyle == TabStyle.Rectangle ? Color.FromRgb(0x11, 0x11, 0x11) : SelectedForegroundColor,
                            Duration = TimeSpan.FromSeconds(TabStyle == TabStyle.Rectangle ? 0 : (animateOut ? 0.1 : 0.2)),
                            EasingFunction = new QuadraticEase()
                        };
                        // The bounds are checked again because the selection or the tab list may
                        // have changed during the delay.
                        if (_selected >= 0 && _selected < labels.Children.Count)
                            ((Label)((Grid)labels.Children[_selected]).Children[0]).Foreground.BeginAnimation(SolidColorBrush.ColorProperty, highlight);
                    });
                });
                // Raised after _selected holds the new index, on both the slide and the snap
                // paths.
                TabChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs>? BeforeTabChanged;
        public event EventHandler<EventArgs>? TabChanged;

        /// <summary>
        /// Starts empty, so the getter and OnLoaded work even when Tabs is never assigned.
        /// </summary>
        private List<string> _tabs = new List<string>();

        private TabStyle _tabStyle;
        public TabStyle TabStyle
        {
            get => _tabStyle;
            set
            {
                _tabStyle = value;
                // Glow style draws a 4px line along the bottom of a 50px-tall indicator. A new
                // brush is created because the binding targets the brush's Color, and the previous
                // Fill may be the shared Brushes.White. The binding reads the accentColor entry
                // from the application resources.
                if (value == TabStyle.Glow)
                {
                    indicator_glow.Visibility = Visibility.Visible;
                    indicator_line.VerticalAlignment = VerticalAlignment.Bottom;
                    indicator_line.Height = 4;
                    indicator.Height = 50;
                    indicator_line.Fill = new SolidColorBrush();
                    BindingOperations.SetBinding(indicator_line.Fill, SolidColorBrush.ColorProperty, new Binding("[accentColor]")
                    {
                        Source = Application.Current.Resources
                    });
                }
                else
                {
                    // Other styles fill the indicator's full height with white. That height is the
                    // control's Height, or 30 when Height is unset (NaN).
                    indicator_glow.Visibility = Visibility.Hidden;
                    indicator_line.VerticalAlignment = VerticalAlignment.Center;
                    indicator_line.Height = double.IsNaN(Height) ? 30 : Height;
                    indicator.Height = double.IsNaN(Height) ? 30 : Height;
                    indicator_line.Fill = Brushes.White;
                }
                // Only the font weight of existing labels is updated here; their colours change on
                // the next selection.
                foreach (var g in labels.Children.OfType<Grid>())
                {
                    foreach (var l in g.Children.OfType<Label>())
                    {
                        l.FontWeight = TabStyle == TabStyle.Rectangle ? FontWeights.SemiBold : FontWeights.Bold;
                    }
                }
            }
        }

        public Color SelectedForegroundColor { get; set; } = Colors.White;
        public Color RegularForegroundColor { get; set; } = Colors.Gray;
        /// <summary>
        /// -1 means auto-sized tabs, each as wide as its label plus padding; any other value is a
        /// fixed width per tab.
        /// </summary>
        public double TabWidth { get; set; } = 100;

        public HTabs()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Attached to every tab grid, because a change in any tab's width can shift the selected
        /// tab's X offset. For auto-width tabs it first matches the indicator's width to the
        /// selected grid, then re-places the margin.
        /// </summary>
        private void TabElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (TabWidth == -1)
            {
                // An index left past the end, for example after tabs are removed, is dropped to -1
                // and hides the indicator.
                if (_selected >= labels.Children.Count)
                {
                    _selected = -1;
                }
                if (_selected == -1)
                {
                    indicator.Visibility = Visibility.Hidden;
                    return;
                }
                else
                {
                    indicator.BeginAnimation(WidthProperty, null);
                    indicator.SetValue(WidthProperty, ((FrameworkElement)labels.Children[_selected]).ActualWidth);
                }
            }
            // Reads labels.Children[_selected], so it needs a valid selection; without one the
            // indicator is left as it is.
            if (_selected < 0 || _selected >= labels.Children.Count) return;
            indicator.BeginAnimation(MarginProperty, null);
            indicator.SetValue(MarginProperty, new Thickness(
                ((FrameworkElement)labels.Children[_selected]).TransformToVisual(content).Transform(new System.Windows.Point(0, 0)).X, 0, 0, 0)
            );
        }

        /// <summary>
        /// The index comes from the grid's Tag. Only enabled tabs reach this handler, because
        /// disabled tabs have hit testing turned off.
        /// </summary>
        private void TabElement_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Selected = (int)((FrameworkElement)sender).Tag;
        }

        /// <summary>
        /// Recompute overlays for every visible tab — call this if the
        /// selector's eligibility set changed without rebuilding the tab
        /// strip. Removes any existing overlay child first, then re-asks
        /// the selector callback for each tab.
        /// </summary>
        public void UpdateOverlays()
        {
            // Every child is cast to Grid, which holds only while `labels` contains just the grids
            // built by Tabs.
            foreach (FrameworkElement child in labels.Children)
            {
                var grid = (Grid)child;
                // Overlay lives at child index 1 (Label is index 0). Strip
                // it first so we don't accumulate a badge stack on
                // repeated calls.
                if (grid.Children.Count > 1) grid.Children.RemoveAt(1);

                // The identity is re-resolved here, so changes to TabKeys are picked up without a
                // rebuild.
                var overlay = TabOverlaySelector?.Invoke(IdentityFor((int)grid.Tag));
                if (overlay is not null) grid.Children.Add(overlay);
            }
        }

        /// <summary>
        /// Marks the control loaded so that the following Tabs assignment runs the full selection
        /// path. The indicator width starts at 0 for auto-width tabs, leaving Selected and
        /// SizeChanged to size it. TabStyle is reapplied so the Rectangle height reflects the final
        /// Height and the labels get their weights. Finally the margin is placed directly under the
        /// selected grid, unless no selection is valid.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            TabsLoaded = true;
            indicator.Width = TabWidth == -1 ? 0 : TabWidth;
            Tabs = _tabs;
            TabStyle = _tabStyle;
            if (_selected < 0 || _selected >= labels.Children.Count) return;
            indicator.BeginAnimation(MarginProperty, null);
            indicator.SetValue(MarginProperty, new Thickness(
                ((FrameworkElement)labels.Children[_selected]).TransformToVisual(content).Transform(new System.Windows.Point(0, 0)).X, 0, 0, 0));
        }
    }
}
