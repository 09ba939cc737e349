/*
 * Modal selection window: Selecteer closes it with a true result, and any other way of closing
 * gives a false one.
 */
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for BuiSelectie.xaml
    /// </summary>
    public partial class BuiSelectie : MetroWindow
    {
        public BuiSelectie()
        {
            this.InitializeComponent();
        }

        private void Selecteer(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Sluiten(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing by the title bar leaves DialogResult null; setting false makes ShowDialog
            // return false instead of null.
            if (this.DialogResult == null)
            {
                this.DialogResult = false;
            }
        }
    }
}
