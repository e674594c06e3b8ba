/*
 * Exposes an update progress value that reads and writes straight through to a progress bar from
 * the shared UI elements.
 */
using QuabeVio.SharedUi;
using QuabeVio.SharedUi.Elements;
using System;
using System.Windows;
using System.Windows.Controls;

namespace QuabeVio.WorkshopStudio.Pages
{
    /// <summary>
    /// Interaction logic for UpdatePage.xaml
    /// </summary>
    public partial class UpdatePage : UserControl
    {
        /// <summary>
        /// The page keeps no copy of the value, so the value read back is whatever the bar
        /// currently holds.
        /// </summary>
        public double UpdateProgress
        {
            get => update_progressBar.Progress;
            set => update_progressBar.Progress = value;
        }

        public UpdatePage()
        {
            InitializeComponent();
        }
    }
}
