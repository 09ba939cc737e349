/*
 * Edits one Gebied in a MahApps Metro dialog window. The view model's VoorzieningGroep list is
 * split into groups already in the Gebied and the rest, and the user moves selected groups between
 * the two tables. The window closes with DialogResult true only when the code is filled in, is not
 * used by another Gebied and at least one group is chosen. Every handler casts DataContext to
 * ViewModel, so it must be set before the window loads.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for WijzigGebied.xaml
    /// </summary>
    public partial class WijzigGebied : MetroWindow, INotifyPropertyChanged
    {
        public Gebied Gebied { get; set; }

        /// <summary>
        /// Position of the edited Gebied in Model.Input.Gebieden, set by the constructor; Wijzigen
        /// uses it so that a matching code at this same index is not taken as a duplicate.
        /// </summary>
        private int GebiedIndex = -1;
        private ObservableCollection<VoorzieningGroep> _voorzieningGroepen = new ObservableCollection<VoorzieningGroep>();
        public ObservableCollection<VoorzieningGroep> VoorzieningGroepen
        {
            get => _voorzieningGroepen;
            set
            {
                _voorzieningGroepen = value;
                // Raising the event lets bindings pick up a whole new collection, as assigned in
                // GebiedenVerwijderen.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(VoorzieningGroepen)));
            }
        }

        public WijzigGebied(Gebied Gebied, int GebiedIndex)
        {
            InitializeComponent();
            this.Gebied = Gebied;
            this.GebiedIndex = GebiedIndex;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void WindowdLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel Model = (ViewModel)DataContext;
            // Fills the left-hand list with every model group not yet in Gebied.Groepen.
            foreach (VoorzieningGroep VoorzieningGroep in Model.Input.VoorzieningGroepen)
            {
                if (!Gebied.Groepen.Contains(VoorzieningGroep))
                {
                    VoorzieningGroepen.Add(VoorzieningGroep);
                }
            }
        }

        private void Wijzigen(object sender, RoutedEventArgs e)
        {
            ViewModel Model = (ViewModel)DataContext;
            if (!String.IsNullOrWhiteSpace(Gebied.Code))
            {
                // Passes when no Gebied has this code, or when the first one that does sits at
                // GebiedIndex. Editing index 2 with its code unchanged passes, but if index 0
                // shares the code it fails. String.Equals here is case-sensitive.
                if (Model.Input.Gebieden.Where(Parameter => Parameter.Code.Equals(Gebied.Code)).FirstOrDefault() == null || Model.Input.Gebieden.IndexOf(Model.Input.Gebieden.Where(Parameter => Parameter.Code.Equals(Gebied.Code)).FirstOrDefault()).Equals(GebiedIndex))
                {
                    if (Gebied.Groepen.Count > 0)
                    {
                        DialogResult = true;
                    }
                    else
                    {
                        // The task is not awaited, so the handler returns at once and the window
                        // stays open.
                        ShowMessage("FOUT", "Selecteer een onderdeel.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                    }
                }
                else
                {
                    ShowMessage("FOUT", "Groep \"" + Gebied.Code + "\" bestaat al.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
            }
            else
            {
                ShowMessage("FOUT", "Vul een groepcode in.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        public async System.Threading.Tasks.Task<MessageDialogResult> ShowMessage
        (
            string title,
            string message,
            MessageDialogStyle dialogStyle
        )
        {
            MetroWindow window = this;
            window.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await DialogManager.ShowMessageAsync(window, title, message, dialogStyle, window.MetroDialogOptions);
        }

        private void GebiedenToevoegen(object sender, RoutedEventArgs e)
        {
            ViewModel Model = (ViewModel)DataContext;
            // The selection is copied first because removing items from the bound list changes
            // SelectedItems during the loop.
            List<VoorzieningGroep> Selecteditemen = VoorzieningGroepenTabel.SelectedItems.Cast<VoorzieningGroep>().ToList();

            foreach (var VoorzieningGroep in Selecteditemen)
            {
                VoorzieningGroepen.Remove(VoorzieningGroep);
                Gebied.Groepen.Add(VoorzieningGroep);
                // After each add, Groepen is rebuilt in the order of the model's master list, so
                // the move order does not matter.
                Gebied.Groepen = new ObservableCollection<VoorzieningGroep>(Gebied.Groepen.OrderBy(Model.Input.VoorzieningGroepen.IndexOf));
            }
        }
        private void GebiedenVerwijderen(object sender, RoutedEventArgs e)
        {
            ViewModel Model = (ViewModel)DataContext;
            List<VoorzieningGroep> Selecteditemen = GebiedVoorzieningGroepenTabel.SelectedItems.Cast<VoorzieningGroep>().ToList();

            foreach (var VoorzieningGroep in Selecteditemen)
            {
                Gebied.Groepen.Remove(VoorzieningGroep);
                Gebied.Groepen = new ObservableCollection<VoorzieningGroep>(Gebied.Groepen);
                VoorzieningGroepen.Add(VoorzieningGroep);
                // The available list is re-sorted into master order and assigned through the
                // setter, which raises PropertyChanged.
                VoorzieningGroepen = new ObservableCollection<VoorzieningGroep>(VoorzieningGroepen.OrderBy(Model.Input.VoorzieningGroepen.IndexOf));
            }
        }
    }
}
