using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// The inputs of a result tab's permeability (K value) calculation: the measuring point whose
    /// readings are used, the inspection pit (a facility with pits), the discharge and the start
    /// date. The lists come from the active location and simulation when the control is shown;
    /// every change raises Gewijzigd.
    /// </summary>
    public partial class InvoerWaarden : UserControl
    {
        public event EventHandler Gewijzigd;

        public InvoerWaarden()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The code of the chosen discharge; null while none is chosen.
        /// </summary>
        public string Lozing
        {
            get { return (LozingCbx.SelectedItem as Lozing)?.Code; }
        }

        public DateTime StartDatum
        {
            get { return StartDatumKiezer.SelectedDate ?? DateTime.MinValue; }
        }

        private void InvoerLaden(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = DataContext as ViewModel;
            // The lists are filled once, so a choice survives switching tabs.
            if (ViewModel == null || MeetvakCbx.ItemsSource != null)
            {
                return;
            }

            Project Project = ViewModel.Static.Instellingen.ActieveProject;
            if (Project != null)
            {
                MeetvakCbx.ItemsSource = Project.Meetpunten.Select(Meetpunt => new Meetvak() { Meetpunt = Meetpunt.Code }).ToList();
                LozingCbx.ItemsSource = Project.Lozingen;
            }
            InspectieputCbx.ItemsSource = ViewModel.Input.Voorzieningen.Where(Voorziening => Voorziening.Onderdeel != null && Voorziening.Onderdeel.Putten > 0).Select(Voorziening => new VoorzieningType() { Naam = Voorziening.Omschrijving }).ToList();
            if (StartDatumKiezer.SelectedDate == null && ViewModel.Static.Instellingen.ActieveSimulatie != null)
            {
                StartDatumKiezer.SelectedDate = ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin;
            }
        }

        private void InvoerWijzigen(object sender, EventArgs e)
        {
            Gewijzigd?.Invoke(this, EventArgs.Empty);
        }
    }
}
