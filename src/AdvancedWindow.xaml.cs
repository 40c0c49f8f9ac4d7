using System.ComponentModel;
using System.Windows;

namespace RTTrP_Reader
{
    public partial class AdvancedWindow : Window
    {
        public AdvancedWindow()
        {
            InitializeComponent();
        }

        //Hide instead of closing, the main window shows this window again
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling keeps this instance alive for reuse; the cleared flag stops restores from
            // reopening it.
            e.Cancel = true;
            this.Hide();
            Settings.advancedWindowVisible = false;
        }
    }
}
