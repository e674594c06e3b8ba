/*
 * Numeric text editor for 64-bit integers, with the same flow as the 32-bit editor. FieldValue
 * parses and formats the text, NumberValidationTextBox keeps typed input to digits, and
 * OnFieldChanged raises OnFieldValueChanged with the parsed long on each text change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace QuabeVio.SharedUi.Elements
{
    /// <summary>
    /// Interaction logic for LongTypeEditor.xaml
    /// </summary>
    public partial class LongTypeEditor : UserControl
    {
        public long FieldValue
        {
            get
            {
                // Empty text or a value above long.MaxValue, e.g. twenty nines, reads as 0.
                if (long.TryParse(valueField.Text, out var result))
                {
					return result;
				}
				return 0L; // Default to 0 if parsing fails
			}
            set
            {
                valueField.Text = value.ToString();
            }
		}

		public bool IsReadOnly
		{
			get => valueField.IsReadOnly;
			set => valueField.IsReadOnly = value;
		}

        public LongTypeEditor()
        {
            InitializeComponent();
        }

		// Event
		public event EventHandler<long>? OnFieldValueChanged;

		private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
		{
			// Text with any non-digit, such as '-', is marked handled.
			Regex regex = new Regex("[^0-9]+");
			e.Handled = regex.IsMatch(e.Text);
		}

		private void OnFieldChanged(object sender, TextChangedEventArgs e)
		{
			OnFieldValueChanged?.Invoke(this, FieldValue);
		}
    }
}
