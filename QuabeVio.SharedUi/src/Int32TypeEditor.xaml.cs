/*
 * Numeric text editor for 32-bit integers. FieldValue converts between the text box and an int,
 * NumberValidationTextBox limits typed text to digits, and OnFieldChanged passes the parsed value
 * to OnFieldValueChanged after each text change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace QuabeVio.SharedUi.Elements
{
    /// <summary>
    /// Interaction logic for Int32TypeEditor.xaml
    /// </summary>
    public partial class Int32TypeEditor : UserControl
    {
        public int FieldValue
        {
            get
            {
                // Empty text fails to parse and reads as 0. So do digits beyond int range, e.g.
                // "3000000000".
                if (int.TryParse(valueField.Text, out var result))
                {
					return result;
				}
				return 0; // Default to 0 if parsing fails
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

        public Int32TypeEditor()
        {
            InitializeComponent();
        }

        // Event
        public event EventHandler<int>? OnFieldValueChanged;

		private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
		{
			// Input containing any non-digit, including '-' or '.', is marked handled, e.g. "-" or
			// "1.5".
			Regex regex = new Regex("[^0-9]+");
			e.Handled = regex.IsMatch(e.Text);
		}

        private void OnFieldChanged(object sender, TextChangedEventArgs e)
        {
            OnFieldValueChanged?.Invoke(this, FieldValue);
        }
    }
}
