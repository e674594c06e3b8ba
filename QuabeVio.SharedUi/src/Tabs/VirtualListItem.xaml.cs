using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace QuabeVio.SharedUi.Elements.Tabs;

/// <summary>
/// Representation of a <see cref="VirtualListItem"/>.
/// </summary>
public partial class VirtualListItem : UserControl
{
	/// <summary>
	/// Property for <see cref="Title"/>.
	/// </summary>
	public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(VirtualListItem), new PropertyMetadata(string.Empty));

	/// <summary>
	/// The list that owns this item.
	/// </summary>
	internal VirtualList? parent;

	private Action? _onRemoved;
	private Action? _onMovedUp;

	/// <summary>
	/// Initializes a new instance of the <see cref="VirtualListItem"/> class.
	/// </summary>
	public VirtualListItem()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Gets or sets the index of entry.
	/// </summary>
	/// <value>Type <see cref="int"/>.</value>
	public int Index { get; set; }

	/// <summary>
	/// Gets or sets the title text displayed.
	/// </summary>
	public string Title
	{
		get => (string)GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	/// <summary>
	/// Gets or sets the action which should be called
	/// when removing item from list.
	/// </summary>
	/// <value>Type <see cref="Action"/>.</value>
	public Action? OnRemoved
	{
		get => _onRemoved;
		set
		{
			_onRemoved = value;
			// The remove button is shown only while a remove action is set.
			remove.Visibility = value == null ? Visibility.Collapsed : Visibility.Visible;
		}
	}

	/// <summary>
	/// Gets or sets the action which should be called
	/// when moving item up the list.
	/// </summary>
	/// <value>Type <see cref="Action"/>.</value>
	public Action? OnMovedUp
	{
		get => _onMovedUp;
		set
		{
			_onMovedUp = value;
			// The move-up button is shown only while a move-up action is set.
			order.Visibility = value == null ? Visibility.Collapsed : Visibility.Visible;
		}
	}

	/// <summary>
	/// Gets or sets the action which should be called
	/// when the item is clicked.
	/// </summary>
	/// <value>Type <see cref="Action"/>.</value>
	public Action? OnClicked { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether item is visually marked as unique.
	/// </summary>
	/// <value>Type <see cref="bool"/>.</value>
	public bool Marked
	{
		get => marker.Visibility == Visibility.Visible;
		set => marker.Visibility = !value ? Visibility.Collapsed : Visibility.Visible;
	}

	/// <summary>
	/// Gets or sets a value indicating whether item is enabled.
	/// </summary>
	/// <value>Type <see cref="bool"/>.</value>
	public bool Enabled
	{
		get => IsHitTestVisible;
		set
		{
			// Disabling blocks clicks by turning off hit testing and dims the item to 40% opacity.
			IsHitTestVisible = value;
			Opacity = value ? 1.0 : 0.4;
		}
	}

	/// <summary>
	/// Gets a value indicating whether item is selected.
	/// </summary>
	/// <value>Type <see cref="bool"/>.</value>
	public bool Selected { get; private set; }

	/// <summary>
	/// Sets the selected state, optionally animating the indicator. Used by <see cref="VirtualList"/> for selection.
	/// </summary>
	public void SetSelectionState(bool selected, bool animate = true)
	{
		// Setting the same state again does nothing, so the indicator animation is not replayed.
		if (Selected != selected)
		{
			Selected = selected;
			if (selected)
			{
				// A duration of 0 makes the indicator jump straight to its final size.
				Select(animate ? 0.1 : 0);
			}
			else
			{
				Deselect(animate ? 0.1 : 0);
			}
		}
	}

	private void Select(double duration = 0.1)
	{
		if (!IsLoaded)
		{
			// Before loading, ActualHeight and ActualWidth may be zero, so a layout pass is forced
			// to give the animation real target sizes.
			UpdateLayout();
		}

		DoubleAnimation heightAnimation = new()
		{
			From = 0,
			To = ActualHeight,
			Duration = TimeSpan.FromSeconds(duration),
			EasingFunction = new QuadraticEase(),
		};
		indicator_line.BeginAnimation(HeightProperty, heightAnimation);

		DoubleAnimation widthAnimation = new()
		{
			From = 0,
			To = ActualWidth,
			Duration = TimeSpan.FromSeconds(duration),
			EasingFunction = new QuadraticEase(),
		};
		indicator_glow.BeginAnimation(WidthProperty, widthAnimation);
	}

	private void Deselect(double duration = 0.1)
	{
		// There is no From value, so the indicator shrinks from its current size, even partway
		// through a grow.
		DoubleAnimation heightAnimation = new()
		{
			To = 0,
			Duration = TimeSpan.FromSeconds(duration),
			EasingFunction = new QuadraticEase(),
		};
		indicator_line.BeginAnimation(HeightProperty, heightAnimation);

		DoubleAnimation widthAnimation = new()
		{
			To = 0,
			Duration = TimeSpan.FromSeconds(duration),
			EasingFunction = new QuadraticEase(),
		};
		indicator_glow.BeginAnimation(WidthProperty, widthAnimation);
	}

	private void OnRemoveClicked(object sender, RoutedEventArgs e)
	{
		if (OnRemoved == null)
		{
			return;
		}

		// Clear selection before removing to avoid deselecting next item
		if (parent != null)
		{
			// Selection is cleared before the list changes so that the item taking this index is
			// not deselected.
			parent.SelectedEntryIndex = -1;
		}

		OnRemoved();
		// Refreshes the owning list after the caller's action has changed the data.
		parent?.UpdateVirtualizer(true, false, true);
	}

	private void OnMoveUpClicked(object sender, RoutedEventArgs e)
	{
		if (OnMovedUp == null)
		{
			return;
		}

		// Clear selection before moving to avoid deselecting next item
		if (parent != null)
		{
			// Selection is cleared before the list changes so that the item taking this index is
			// not deselected.
			parent.SelectedEntryIndex = -1;
		}

		OnMovedUp();
		parent?.UpdateVirtualizer(true, false, true);
	}

	private void OnMouseDown(object sender, MouseButtonEventArgs e)
	{
		OnClicked?.Invoke();
	}
}
