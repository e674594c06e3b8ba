using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuabeVio.Shared.Utils;

namespace QuabeVio.SharedUi.Elements
{
	// Hover tooltip for a rating's per-factor explanation.
	//
	// The tooltip content is a formatted card rather than a bare string:
	//   * All-caps header in a muted tone
	//   * One line per factor
	//   * The formula block, when the explanation has one
	public static class RatingTip
	{
		// Builds the card from a structured explanation, or returns null when
		// there is no data to show.
		public static object? Build(RatingExplanation? x)
		{
			// Null and empty mean the same thing, so Attach leaves the target untouched.
			if (x == null || x.IsEmpty)
				return null;

			// Lines wrap at this width instead of stretching the tooltip to the longest factor
			// line.
			var card = new StackPanel { MaxWidth = 340 };

			// Header: all-caps line dim, scoping what the explanation is relative to
			card.Children.Add(new TextBlock
			{
				Text = x.Title.ToUpperInvariant(),
				FontSize = 10,
				FontWeight = FontWeights.SemiBold,
				Foreground = new System.Windows.Media.SolidColorBrush(
					System.Windows.Media.Color.FromRgb(0x8A, 0x8F, 0x96)),
				Margin = new Thickness(0, 0, 0, 6)
			});

			// One readable decomposition line per factor
			foreach (var line in x.Lines)
			{
				card.Children.Add(new TextBlock
				{
					Text = line,
					FontSize = 12,
					TextWrapping = TextWrapping.Wrap,
					Margin = new Thickness(0, 1, 0, 1)
				});
			}

			// Formula block: one clean line showing the final composition,
			// set off in a subtle tinted frame
			if(x.Formula != "")
			{
				// Only an exactly empty Formula skips the block.
				card.Children.Add(new Border
				{
					Background = new System.Windows.Media.SolidColorBrush(
						System.Windows.Media.Color.FromArgb(0x22, 0xFF, 0xFF, 0xFF)),
					CornerRadius = new CornerRadius(4),
					Padding = new Thickness(8, 4, 8, 4),
					Margin = new Thickness(0, 7, 0, 0),
					Child = new TextBlock
					{
						Text = x.Formula,
						FontSize = 12,
						FontFamily = new System.Windows.Media.FontFamily("Consolas")
					}
				});
			}

			return card;
		}

		// Wires the card up as a tooltip on `target`, showing after a short
		// hover delay.
		public static void Attach(FrameworkElement target, RatingExplanation? x)
		{
			var content = Build(x);
			// Any tooltip, cursor or timing already on the target stays as it was.
			if (content == null)
				return;

			target.ToolTip = content;
			target.Cursor = Cursors.Help;
			// The delay is 150 ms; the show duration is 60000 ms, which is 60 seconds.
			ToolTipService.SetInitialShowDelay(target, 150);
			// Keep it open long enough to read the breakdown
			ToolTipService.SetShowDuration(target, 60000);
			// Placed below the target so the card does not cover the element being explained.
			ToolTipService.SetPlacement(target, System.Windows.Controls.Primitives.PlacementMode.Bottom);
		}
	}
}
