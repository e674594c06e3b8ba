/*
 * Two sliders meet at Middle and are kept mirrored: moving one sets the other to the same distance
 * on the opposite side, and both labels show the current values. Setting Middle, MinOffset or
 * MaxOffset recomputes both ranges, so the lower slider spans Middle minus MinOffset up to Middle,
 * and the upper slider spans Middle up to Middle plus MaxOffset.
 */
using System.Windows.Controls;

namespace QuabeVio.SharedUi.Elements
{
	public partial class RangeSelector : UserControl
	{
		public string DisplayedValueSufix { get { return lowerRangeTextSufix.Text; } set { lowerRangeTextSufix.Text = value; upperRangeTextSufix.Text = value; } }
		private int _minOffset = int.MinValue;
		public int MinOffset
		{
			get { return _minOffset; }
			set
			{
				_minOffset = value;
				lowerSlider.Minimum = _middle - _minOffset;
				lowerSlider.Maximum = _middle;
				upperSlider.Minimum = _middle;
				upperSlider.Maximum = _middle + _maxOffset;
			}
		}
		private int _maxOffset = int.MaxValue;
		public int Middle { get { return _middle; } set {
				_middle = value;
				lowerSlider.Minimum = _middle - _minOffset;
				lowerSlider.Maximum = _middle;
				upperSlider.Minimum = _middle;
				upperSlider.Maximum = _middle + _maxOffset;
			} }
		public int MaxOffset
		{
			get { return _maxOffset; }
			set
			{
				_maxOffset = value;
				lowerSlider.Minimum = _middle - _minOffset;
				lowerSlider.Maximum = _middle;
				upperSlider.Minimum = _middle;
				upperSlider.Maximum = _middle + _maxOffset;
			}
		}
		private int _middle;
		/// <summary>
		/// Slider values are truncated to int, and a missing slider reads as 0.
		/// </summary>
		public int LowerSelection { get { return lowerSlider == null? 0 : (int)lowerSlider.Value;  } set { lowerSlider.Value = value; } }
		public int UpperSelection { get { return upperSlider == null? 0 : (int)upperSlider.Value; } set { upperSlider.Value = value; } }
		public RangeSelector()
		{
			InitializeComponent();
		}
		private void OnLowerValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
		{
			// The null check skips these handlers until both text blocks exist, which covers value
			// changes raised while the XAML is still loading.
			if(lowerRangeText != null && upperRangeText != null)
			{
				// For example, with Middle 50, moving the lower slider to 40 sets the upper one to
				// 60. The check skips the set when the pair already mirrors each other.
				if (UpperSelection != Middle + (Middle - LowerSelection))
					UpperSelection = Middle + (Middle - LowerSelection);
				lowerRangeText.Text = LowerSelection.ToString();
				upperRangeText.Text = UpperSelection.ToString();
			}
		}
		private void OnUpperValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
		{
			if (lowerRangeText != null && upperRangeText != null)
			{
				if (LowerSelection != Middle - (UpperSelection - Middle))
					LowerSelection = Middle - (UpperSelection - Middle);
				lowerRangeText.Text = LowerSelection.ToString();
				upperRangeText.Text = UpperSelection.ToString();
			}
		}
	}
}
