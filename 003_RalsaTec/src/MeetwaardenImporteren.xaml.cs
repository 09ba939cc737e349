/*
 * A modal dialog holding a correction factor and day, hour and minute values as strings; its two
 * handlers end the dialog with true to import or false to cancel.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Xceed.Wpf.Toolkit;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for MeetwaardenImporteren.xaml
    /// </summary>
    public partial class MeetwaardenImporteren : MetroWindow
    {
        public string CorrectieFactor { get; set; }
        public string Dagen { get; set; }
        public string Uren { get; set; }
        public string Minuten { get; set; }

        public MeetwaardenImporteren()
        {
            // Set before InitializeComponent, so the factor's field starts at "1".
            CorrectieFactor = "1";
            this.InitializeComponent();
        }

        private void Importeren(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, and that call then
            // returns true.
            this.DialogResult = true;
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
