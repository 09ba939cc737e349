/*
 * Dialog for creating a new Gebied: the user enters a code and moves voorziening groups between an
 * available list and the area's own list. The available list is filled on load from
 * ViewModel.Input.VoorzieningGroepen. Both moves keep the groups in the order of that master list.
 * Aanmaken sets DialogResult to true only when the code is filled in, no existing Gebied in
 * ViewModel.Input.Gebieden uses it, and at least one group is selected.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    public partial class NieuwGebied : MetroWindow, INotifyPropertyChanged
    {
        public Gebied Gebied {get;set;}

        private ObservableCollection<VoorzieningGroep> _voorzieningGroepen = new ObservableCollection<VoorzieningGroep>();
        public ObservableCollection<VoorzieningGroep> VoorzieningGroepen
        {
            get { return _voorzieningGroepen; } 
            set { _voorzieningGroepen = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGroepen")); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public NieuwGebied()
        {
            InitializeComponent();
            // The new Gebied is created here, so the caller can read Gebied after the dialog
            // returns true.
            Gebied = new Gebied();
        }

        private void WindowdLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)DataContext;

            // The groups are copied into a separate collection, so moving them out of the
            // available list leaves the input list unchanged.
            foreach (VoorzieningGroep Groep in ViewModel.Input.VoorzieningGroepen)
            {
                VoorzieningGroepen.Add(Groep);
            }
        }

        private void Aanmaken(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)DataContext;

            if (!string.IsNullOrWhiteSpace(Gebied.Code))
            {
                // The code check uses string.Equals, so it is case-sensitive.
                if (ViewModel.Input.Gebieden.Where(Parameter => Parameter.Code.Equals(Gebied.Code)).FirstOrDefault() == null)
                {
                    if (Gebied.Groepen.Count > 0)
                    {
                        DialogResult = true;
                    }
                    else
                        ShowMessage("FOUT", "Selecteer een onderdeel.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
                else
                    ShowMessage("FOUT", "Groep \"" + Gebied.Code + "\" bestaat al.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
            else
                ShowMessage("FOUT", "Vul een groepcode in.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;

            return await DialogManager.ShowMessageAsync(metroWindow, title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }

        private void GebiedenToevoegen(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)DataContext;
            // The selection is copied with ToList because removing items from the bound list
            // changes SelectedItems during the loop.
            List<VoorzieningGroep> Geselecteerd = VoorzieningGroepenTabel.SelectedItems.Cast<VoorzieningGroep>().ToList();

            foreach (VoorzieningGroep Groep in Geselecteerd)
            {
                VoorzieningGroepen.Remove(Groep);
                Gebied.Groepen.Add(Groep);

                // Sorting by each group's index in the master list keeps the area's groups in
                // master order, however they were selected.
                Gebied.Groepen = new ObservableCollection<VoorzieningGroep>(Gebied.Groepen.OrderBy(ViewModel.Input.VoorzieningGroepen.IndexOf));
            }
        }

        private void GebiedenVerwijderen(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)DataContext;
            List<VoorzieningGroep> Geselecteerd = GebiedVoorzieningGroepenTabel.SelectedItems.Cast<VoorzieningGroep>().ToList();

            foreach (VoorzieningGroep Groep in Geselecteerd)
            {
                Gebied.Groepen.Remove(Groep);
                Gebied.Groepen = new ObservableCollection<VoorzieningGroep>(Gebied.Groepen);

                VoorzieningGroepen.Add(Groep);
                // Assigning through the property raises PropertyChanged, so the available list
                // rebinds in master order.
                VoorzieningGroepen = new ObservableCollection<VoorzieningGroep>(VoorzieningGroepen.OrderBy(ViewModel.Input.VoorzieningGroepen.IndexOf));
            }
        }
    }
}
