#pragma warning disable SA1404
#pragma warning disable SA1115

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

#pragma warning restore SA1115

namespace QuabeVio.SharedUi.Elements;

/// <summary>
/// Represents a UI element with vertical tabs and animated selection indicator.
/// </summary>
public partial class VTabs : UserControl
{
    /// <summary>
    /// Header height constant.
    /// </summary>
    private const double HeaderHeight = 30;

    /// <summary>
    /// Divider height constant.
    /// </summary>
    private const double DividerHeight = 13;

	/// <summary>
    /// Event triggered when a new tab is selected.
    /// </summary>
	public event EventHandler<EventArgs>? BeforeTabChanged;

	/// <summary>
	/// Event triggered after a new tab is selected.
	/// </summary>
	public event EventHandler<EventArgs>? TabChanged;

	private List<FrameworkElement> _tabs = [];
	private List<VTabEntry> _entries = [];
	private readonly List<int> _tabChildIndices = [];
	private int _selected = -1;


	/// <summary>
    /// Sets the list of selectable tab elements (no headers/dividers).
    /// </summary>
    public List<FrameworkElement> Tabs
	{
		get => _tabs;
		set
		{
			// Only the entry list is replaced here; Rebuild derives _tabs from it, so the getter
			// reflects the new tabs only after Rebuild runs.
			_entries = [.. value.Select(VTabEntry.Tab)];
			Rebuild();
		}
	}

	/// <summary>
	/// Gets or sets the currently selected tab index (among selectable tabs only).
	/// </summary>
	public int Selected
	{
		get => _selected;
		set
		{
			// Forces a layout pass so the tab positions read later through TransformToVisual are
			// current.
			UpdateLayout();
			// Only selectable tabs are Labels with an int Tag, so this fades just the previously
			// selected tab back to the regular color.
			foreach (object child in labels.Children)
			{
				if (child is FrameworkElement oldFrameworkElement && oldFrameworkElement.Tag is int index && index == _selected
						&& child is Label oldLabel)
				{
					ColorAnimation animation = new()
					{
						To = RegularForegroundColor,
						Duration = TimeSpan.FromSeconds(0.1),
						EasingFunction = new QuadraticEase(),
					};
					oldLabel.Foreground.BeginAnimation(SolidColorBrush.ColorProperty, animation);
				}
			}

			BeforeTabChanged?.Invoke(this, EventArgs.Empty);

			// Slide out only when switching away from an existing, different tab. The first
			// selection or reselecting the same index snaps the marker to zero and grows it over
			// 0.2 s instead of 0.1 s.
			bool animateOut = _selected != -1 && _selected != value;
			_selected = value;

			// While labels does not yet hold exactly one child per entry, the rows are only partly
			// built, so the marker is left alone.
			if (labels.Children.Count != _entries.Count)
			{
				return;
			}

			// A value of -1 or past the last tab hides the marker. _selected still keeps the
			// out-of-range value.
			if (_selected is < 0 || _selected >= _tabChildIndices.Count)
			{
				indicator.Visibility = Visibility.Hidden;
				return;
			}

			indicator.Visibility = Visibility.Visible;

			// _tabChildIndices maps a selectable index to its child position, which skips headers
			// and dividers.
			Label newTab = (Label)labels.Children[_tabChildIndices[_selected]];

			if (animateOut)
			{
				DoubleAnimation heightAnimationOut = new()
				{
					To = 0,
					Duration = TimeSpan.FromSeconds(0.1),
					EasingFunction = new QuadraticEase(),
				};
				indicator_line.BeginAnimation(HeightProperty, heightAnimationOut);

				DoubleAnimation widthAnimationOut = new()
				{
					To = 0,
					Duration = TimeSpan.FromSeconds(0.1),
					EasingFunction = new QuadraticEase(),
				};
				indicator_glow.BeginAnimation(WidthProperty, widthAnimationOut);
			}
			else
			{
				// Held animations would override the local values set below, so they are cleared
				// first.
				indicator_line.BeginAnimation(HeightProperty, null);
				indicator_glow.BeginAnimation(WidthProperty, null);

				newTab.Foreground.BeginAnimation(SolidColorBrush.ColorProperty, null);

				indicator_line.SetValue(HeightProperty, 0d);
				indicator_glow.SetValue(WidthProperty, 0d);
			}

			// Waits off the UI thread for the 0.1 s slide-out to finish, then moves and regrows
			// the marker on the dispatcher.
			_ = Task.Run(() =>
			{
				if (animateOut)
				{
					Thread.Sleep(TimeSpan.FromSeconds(0.1));
				}

				Dispatcher.Invoke(() =>
				{
					// Selection or rows may have changed during the wait, so the bounds are
					// checked again before indexing.
					if (_selected is < 0 || _selected >= _tabChildIndices.Count || labels.Children.Count != _entries.Count)
					{
						return;
					}

					Label newTab = (Label)labels.Children[_tabChildIndices[_selected]];

					// The marker's top follows the tab's offset inside content, so headers and
					// dividers above it push it down.
					indicator.Margin = new(0, newTab.TransformToVisual(content).Transform(new Point(0, 0)).Y, 0, 0);

					DoubleAnimation heightAnimation = new()
					{
						From = 0,
						To = TabHeight,
						Duration = TimeSpan.FromSeconds(animateOut ? 0.1 : 0.2),
						EasingFunction = new QuadraticEase(),
					};
					indicator_line.BeginAnimation(HeightProperty, heightAnimation);

					DoubleAnimation widthAnimation = new()
					{
						From = 0,
						To = ActualWidth,
						Duration = TimeSpan.FromSeconds(animateOut ? 0.1 : 0.2),
						EasingFunction = new QuadraticEase(),
					};
					indicator_glow.BeginAnimation(WidthProperty, widthAnimation);

					ColorAnimation animation = new()
					{
						To = SelectedForegroundColor,
						Duration = TimeSpan.FromSeconds(animateOut ? 0.1 : 0.2),
						EasingFunction = new QuadraticEase(),
					};
					newTab.Foreground.BeginAnimation(SolidColorBrush.ColorProperty, animation);
				});
			});

			// This fires before the marker animation completes, because that work is queued on
			// another thread.
			TabChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Gets or sets the color of the text for selected tabs.
	/// </summary>
	/// <value>Type <see cref="Color"/></value>
	public Color SelectedForegroundColor { get; set; } = Colors.White;

	/// <summary>
	/// Gets or sets the color of the text for regular tabs.
	/// </summary>
	/// <value>Type <see cref="Color"/></value>
	public Color RegularForegroundColor { get; set; } = Colors.White;

	/// <summary>
	/// Gets or sets the brush of the element that extends beyond the width of the tab element.
	/// </summary>
	/// <value>Type <see cref="Brush"/></value>
	public Brush BackgroundRectangleBrush { get; set; } = Brushes.Black;

	/// <summary>
	/// Gets or sets the height of the tab elements.
	/// </summary>
	/// <value>Type <see cref="double"/></value>
	public double TabHeight { get; set; } = 40;

	/// <summary>
	/// Gets or sets the space between tab elements.
	/// </summary>
	/// <value>Type <see cref="double"/></value>
	public double Spacing { get; set; } = 5;

	/// <summary>
	/// Initializes a new instance of the <see cref="VTabs"/> class.
	/// </summary>
	public VTabs()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Sets the tabs.
	/// </summary>
	/// <typeparam name="T">Any FrameworkElement.</typeparam>
	/// <param name="tabs">Tabs.</param>
	public void SetTabs<T>(List<T> tabs)
		where T : FrameworkElement
	{
		Tabs = [.. tabs.Select(x => (FrameworkElement)x)];
	}

	/// <summary>
	/// Sets the tabs.
	/// </summary>
	/// <param name="tabs">Tabs.</param>
	public void SetTabs(List<string> tabs)
	{
		Tabs = [.. tabs.Select(x => new TextBlock { Text = x })];
	}

	/// <summary>
	/// Sets the tab manifest directly.
	/// </summary>
	/// <param name="entries">Manifest entries.</param>
	public void SetEntries(List<VTabEntry> entries)
	{
		_entries = entries;
		Rebuild();
	}

	/// <summary>
	/// Updates a selectable tab.
	/// </summary>
	/// <typeparam name="T">Type.</typeparam>
	/// <param name="index">Selectable index.</param>
	/// <param name="tabTransformer">Method.</param>
	public void UpdateTab<T>(int index, Action<T> tabTransformer)
		where T : FrameworkElement
	{
		if (Tabs.Count > index && tabTransformer != null)
		{
			// Tabs are the only Label children, so the nth Label is the nth selectable tab.
			tabTransformer(
				(T)labels.Children.OfType<Label>().ElementAt(index).Content);
		}
	}

	/// <summary>
	/// Replaces a selectable tab.
	/// </summary>
	/// <param name="index">Selectable index.</param>
	/// <param name="newTab">New tab.</param>
	public void ReplaceTab(int index, FrameworkElement newTab)
	{
		if (Tabs.Count > index)
		{
			labels.Children.OfType<Label>().ElementAt(index).Content = newTab;
			Tabs[index] = newTab;
			// Walks the entries and counts only Tab kinds to find the entry matching the
			// selectable index.
			int selectableIndex = -1;
			for (int i = 0; i < _entries.Count; i++)
			{
				if (_entries[i].Kind != VTabEntryKind.Tab)
				{
					continue;
				}

				selectableIndex++;
				if (selectableIndex == index)
				{
					_entries[i] = VTabEntry.Tab(newTab);
					return;
				}
			}
		}
	}

	private void Rebuild()
	{
		// _tabs keeps only Tab entries that have content. Headers and dividers never count toward
		// selection.
		_tabs = [.. _entries.Where(x => x.Kind == VTabEntryKind.Tab && x.Content != null).Select(x => x.Content!)];

		foreach (Label oldLabel in labels.Children.OfType<Label>())
		{
			oldLabel.Content = null;
		}

		labels.Children.Clear();
		backgroundRectangles.Children.Clear();
		_tabChildIndices.Clear();
		int selectableIndex = 0;

		for (int i = 0; i < _entries.Count; i++)
		{
			VTabEntry entry = _entries[i];
			FrameworkElement child;
			double rowHeight;
			bool selectable = false;

			if (entry.Kind == VTabEntryKind.Header)
			{
				rowHeight = HeaderHeight;
				child = new Border
				{
					Height = HeaderHeight,
					Padding = new Thickness(15, 0, 15, 5),
					Background = Brushes.Transparent,
					IsHitTestVisible = false,
					Child = new TextBlock
					{
						Text = entry.Text ?? string.Empty,
						FontSize = 10,
						FontWeight = FontWeights.SemiBold,
						Opacity = 0.45,
						Foreground = new SolidColorBrush(RegularForegroundColor),
						VerticalAlignment = VerticalAlignment.Bottom,
					},
				};
			}
			else if (entry.Kind == VTabEntryKind.Divider)
			{
				rowHeight = DividerHeight;
				child = new Border
				{
					Height = DividerHeight,
					Padding = new Thickness(15, 0, 15, 0),
					Background = Brushes.Transparent,
					IsHitTestVisible = false,
					Child = new Rectangle
					{
						Height = 1,
						VerticalAlignment = VerticalAlignment.Center,
						HorizontalAlignment = HorizontalAlignment.Stretch,
						Fill = new SolidColorBrush(RegularForegroundColor),
						Opacity = 0.12,
					},
				};
			}
			else
			{
				selectable = true;
				rowHeight = TabHeight;
				child = new Label
				{
					Content = entry.Content,
					Tag = selectableIndex,
					Foreground = new SolidColorBrush(RegularForegroundColor),
					FontWeight = FontWeights.Bold,
					FontSize = DividerHeight,
					VerticalContentAlignment = VerticalAlignment.Center,
					HorizontalAlignment = HorizontalAlignment.Stretch,
					VerticalAlignment = VerticalAlignment.Top,
					HorizontalContentAlignment = HorizontalAlignment.Stretch,
					Padding = new Thickness(15, 0, 15, 0),
					Background = Brushes.Transparent,
					Cursor = Cursors.Hand,
					Height = TabHeight,
				};
				((Label)child).MouseDown += TabElement_MouseDown;
				// Read before the Add below, so Count equals this child's own position in labels.
				_tabChildIndices.Add(labels.Children.Count);
				selectableIndex++;
			}

			child.Margin = new(0, 0, 0, Spacing);

			// Background rectangles are only visible behind selectable tabs.
			Rectangle background = new()
			{
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Fill = selectable ? BackgroundRectangleBrush : Brushes.Transparent,
				Height = rowHeight,
				Margin = new(0, 0, 0, Spacing),
			};

			if (selectable)
			{
				// selectableIndex was already incremented for this tab, so one is subtracted to
				// get its own index.
				background.Tag = selectableIndex - 1;
			}

			labels.Children.Add(child);
			backgroundRectangles.Children.Add(background);
			// Lays out each row as it is added, so positions stay measurable.
			UpdateLayout();
		}

		// Keeps the selection in range after a rebuild. For example, selection 4 with 3 tabs
		// becomes 2. Each assignment reruns the setter and its animation.
		if (_tabs.Count > 0 && Selected == -1)
		{
			Selected = 0;
		}
		else if (_tabs.Count == 0 && Selected != -1)
		{
			Selected = -1;
		}
		else
		{
			Selected = Math.Min(Selected, _tabs.Count - 1);
		}
	}

	private void TabElement_MouseDown(object sender, MouseButtonEventArgs e)
	{
		Selected = (int)((FrameworkElement)sender).Tag;
	}

	private void UserControl_Loaded(object sender, RoutedEventArgs e)
	{
		Rebuild();
	}
}
