/*
 * Confirmation window that deletes a location group. The group's folder is built from the
 * ProevenDirectory setting and the group name, deleted with all its contents, and then every
 * location whose path lies inside it is removed from the shared Locaties list. If deleting throws
 * an IOException, an error dialog is shown, nothing is removed from the list and the window stays
 * open. A successful delete sets DialogResult to true and cancel sets it to false, which ends a
 * ShowDialog call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;

using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.IO;
using System.Collections.ObjectModel;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for VerwijderLocatieGroep.xaml
    /// </summary>
    public partial class VerwijderLocatieGroep : MetroWindow
    {
        private Groep Groep = null;
        public VerwijderLocatieGroep(Groep Groep)
        {
            InitializeComponent();

            // The group name appears semi-bold above an empty line and the question; existing
            // inlines are cleared first.
            Run runVerwijderenText = new Run()
            {
                Text = "U staat op het punt '" + Groep.Naam + "' te verwijderen.",
                FontWeight = FontWeights.SemiBold
            };

            this.Groep = Groep;
            VerwijderenText.Inlines.Clear();
            VerwijderenText.Inlines.Add(runVerwijderenText);
            VerwijderenText.Inlines.Add(System.Environment.NewLine);
            VerwijderenText.Inlines.Add(System.Environment.NewLine);
            VerwijderenText.Inlines.Add("Wilt u deze locatiegroep (inc. locaties en systemen) verwijderen?");
        }

        private void Verwijderen(object sender, RoutedEventArgs e)
        {
            ViewModel VM = (ViewModel)this.DataContext;
            bool succes = true;
            // For example, ProevenDirectory C:\Data\Proeven and group G give C:\Data\Proeven\G. A
            // location at C:\Data\Proeven\G\L1 matches the filter below, while
            // C:\Data\Proeven\GX\L1 does not.
            string GroepPad = System.IO.Path.Combine(VM.Static.Instellingen.ProevenDirectory, this.Groep.Naam);
            try
            {
                Directory.Delete(GroepPad, true);
            }
            catch (IOException)
            {
                // Toon melding
                this.ShowMessage("FOUT", "Sluit alle bestanden\n(.xlsx & .xml).", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                // The dialog task is not awaited; the handler returns straight away and leaves the
                // list untouched.
                succes = false;
                return;
            }

            if (succes)
            {
                // The matches are copied first so that removing them does not alter the collection
                // being enumerated. Matching uses Contains on the path text, so any location whose
                // path includes the group path followed by a directory separator is removed.
                ObservableCollection<Project> ToRemove = new ObservableCollection<Project>(VM.Static.Locaties.Where(Parameter => Parameter.Pad.Contains(GroepPad + System.IO.Path.DirectorySeparatorChar)));
                foreach (Project Project in ToRemove)
                {
                    VM.Static.Locaties.Remove(Project);
                }
                this.DialogResult = true;
            }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        // DIALOG
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            this.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;

            return await this.ShowMessageAsync(title, message, dialogStyle, this.MetroDialogOptions);
        }
    }
}
