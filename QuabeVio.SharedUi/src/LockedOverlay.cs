/*
 * Wraps content in a three-layer grid that can dim and block it. Inner puts content in the bottom
 * host, a transparent hit shield above it catches clicks, and a pill that ignores hit testing sits
 * on top. ApplyState sets all three from _isLocked, and every IsLocked assignment reruns it. While
 * locked, a click on the shield raises LockedClicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace QuabeVio.SharedUi.Elements;

/// <summary>
/// Wraps arbitrary content with a dim + pill "Supporter" overlay. Clicking anywhere on
/// the locked area fires <see cref="LockedClicked"/>. Re-applicable to any control via
/// <see cref="IsLocked"/>.
/// </summary>
[System.Windows.Markup.ContentPropertyAttribute("Inner")]
public class LockedOverlay : UserControl
{
	private readonly Grid _root;
	private readonly Border _contentHost;
	private readonly Border _hitShield;
	private readonly Border _pill;
	private readonly TextBlock _pillText;

	private FrameworkElement? _inner;
	private bool _isLocked = true;
	private string _lockLabel = "SUPPORTER";
	private string _lockMessage = "Click to see what this unlocks.";

	public FrameworkElement? Inner
	{
		get => _inner;
		set
		{
			_inner = value;
			_contentHost.Child = value;
		}
	}

	public bool IsLocked
	{
		get => _isLocked;
		set
		{
			_isLocked = value;
			ApplyState();
		}
	}

	public string LockLabel
	{
		get => _lockLabel;
		// Keeps the pill text in step with the label, built the same way the constructor builds it
		// from the default.
		set { _lockLabel = value; _pillText.Text = "🔒 " + value; }
	}

	public string LockMessage
	{
		get => _lockMessage;
		set { _lockMessage = value; _hitShield.ToolTip = value; }
	}

	public event EventHandler? LockedClicked;

	public LockedOverlay()
	{
		_root = new Grid();
		_contentHost = new Border();
		_hitShield = new Border
		{
			Background = Brushes.Transparent,
			Cursor = Cursors.Hand,
			Visibility = Visibility.Collapsed,
		};
		_pillText = new TextBlock
		{
			Text = "🔒 " + _lockLabel,
			FontSize = 10,
			FontWeight = FontWeights.SemiBold,
			Foreground = new SolidColorBrush(Color.FromRgb(0xD4, 0xA5, 0x74)),
		};
		// IsHitTestVisible false lets clicks on the pill fall through to the shield beneath it.
		_pill = new Border
		{
			Background = new SolidColorBrush(Color.FromArgb(0x1F, 0xD4, 0xA5, 0x74)),
			BorderBrush = new SolidColorBrush(Color.FromArgb(0x7F, 0xD4, 0xA5, 0x74)),
			BorderThickness = new Thickness(1),
			CornerRadius = new CornerRadius(4),
			Padding = new Thickness(8, 3, 8, 3),
			Margin = new Thickness(0, 10, 10, 0),
			HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
			VerticalAlignment = VerticalAlignment.Top,
			IsHitTestVisible = false,
			Visibility = Visibility.Collapsed,
			Child = _pillText,
		};

		_hitShield.MouseLeftButtonUp += OnShieldClicked;
		_hitShield.ToolTip = _lockMessage;

		// Grid children added later draw above earlier ones, so this order puts the shield over
		// the content and the pill over both.
		_root.Children.Add(_contentHost);
		_root.Children.Add(_hitShield);
		_root.Children.Add(_pill);
		Content = _root;

		// _isLocked starts true, so a new overlay stays locked until IsLocked is set to false.
		ApplyState();
	}

	private void OnShieldClicked(object? sender, MouseButtonEventArgs e)
	{
		if (!_isLocked) return;   // never expected — shield is hidden when unlocked
		// Stops the routed click from bubbling to ancestors.
		e.Handled = true;
		LockedClicked?.Invoke(this, EventArgs.Empty);
	}

	private void ApplyState()
	{
		// Disabling the host disables the wrapped content too, and the 0.45 opacity dims it.
		_contentHost.IsEnabled = !_isLocked;
		_contentHost.Opacity = _isLocked ? 0.45 : 1.0;
		_hitShield.Visibility = _isLocked ? Visibility.Visible : Visibility.Collapsed;
		_pill.Visibility = _isLocked ? Visibility.Visible : Visibility.Collapsed;
	}
}
