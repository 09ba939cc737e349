/*
 * Lets the user pick one municipality from the list passed to the constructor. On load, the header
 * shows how many entries there are and Gemeente is preset to the first; the two buttons close the
 * dialog by setting DialogResult to true or false.
 */
namespace RalsaTec {
    using System.Windows;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using MahApps.Metro.Controls;
    using MahApps.Metro.Controls.Dialogs;
    using System.ComponentModel;

    public partial class GemeenteSelecteren : MahApps.Metro.Controls.MetroWindow, INotifyPropertyChanged {
        public List<string> Gemeenten { get; set; }

        private string _gemeente = string.Empty;
        public string Gemeente {
            get { return _gemeente; }
            // Raises PropertyChanged so that bindings on Gemeente pick up values set from code, as
            // WindowLoaded does.
            set { this._gemeente = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Gemeente")); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public GemeenteSelecteren(List<string> Gemeenten) {
            InitializeComponent();

            this.Gemeenten = Gemeenten;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e) {
            this.HeaderLabel.Content = this.Gemeenten.Count.ToString() + " beschikbare gemeenten";
            // Requires a non-empty list, because index 0 is read without a check.
            this.Gemeente = this.Gemeenten[0];
        }

        private void Selecteren(object sender, RoutedEventArgs e) {
            this.DialogResult = true;
        }

        private void Annuleren(object sender, RoutedEventArgs e) {
            this.DialogResult = false;
        }
    }
}
