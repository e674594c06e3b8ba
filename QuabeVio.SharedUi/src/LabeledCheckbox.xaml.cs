/*
 * Checkbox with a caption. Title is a dependency property so markup can set or bind it, IsChecked
 * wraps the inner checkbox, and OnCheckedChanged re-raises its change as IsCheckedChanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements;

public partial class LabeledCheckbox : UserControl
{
	public static readonly DependencyProperty TitleProperty =
		DependencyProperty.Register("Title", typeof(object), typeof(LabeledCheckbox));

	public object? Title
	{
		get => GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	public bool IsChecked
	{
		// An indeterminate (null) state reads as false.
		get => checkbox.IsChecked ?? false;
		set => checkbox.IsChecked = value;
	}

	public event EventHandler? IsCheckedChanged;

	public LabeledCheckbox()
	{
		InitializeComponent();
	}

	private void OnCheckedChanged(object? sender, RoutedEventArgs e)
	{
		IsCheckedChanged?.Invoke(this, EventArgs.Empty);
	}
}
