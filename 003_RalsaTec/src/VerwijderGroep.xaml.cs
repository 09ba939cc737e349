/*
 * Confirmation window that deletes a project group. The constructor shows the group name and a
 * question. The delete button removes the group's folder under the projects directory, then drops
 * every project whose path lies inside that folder from the shared list. If the folder cannot be
 * deleted because of an IOException, an error dialog is shown and the window stays open. Otherwise
 * DialogResult is set to true, and the cancel button sets it to false; either ends the window's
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
    /// Interaction logic for VerwijderGroep.xaml
    /// </summary>
    public partial class VerwijderGroep : MetroWindow
    {
        private Groep Groep = null;
        public VerwijderGroep(Groep Groep)
        {
            InitializeComponent();

            // The group name is shown in a semi-bold run, followed by an empty line and the
            // question; Clear first removes any inlines the markup placed there.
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
            VerwijderenText.Inlines.Add("Wilt u deze projectgroep (inc. projecten en simulaties) verwijderen?");
        }

        private void Verwijderen(object sender, RoutedEventArgs e)
        {
            ViewModel VM = (ViewModel)this.DataContext;
            bool succes = true;
            // For example, a projects directory C:\Data\Projecten and group A give
            // C:\Data\Projecten\A. A project at C:\Data\Projecten\A\P1 is removed below, but one
            // at C:\Data\Projecten\AB\P1 is not.
            string GroepPad = System.IO.Path.Combine(VM.Static.Instellingen.ProjectenDirectory, this.Groep.Naam);
            try
            {
                Directory.Delete(GroepPad, true);
            }
            catch(IOException)
            {
                // Toon melding
                this.ShowMessage("FOUT", "Sluit alle bestanden\n(.xlsx & .xml).", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                // The message task is not awaited, so the handler returns at once while the dialog
                // is still shown. DirectoryNotFoundException also derives from IOException and
                // ends up here.
                succes = false;
                return;
            }
            
            if(succes)
            {
                // The matches are copied into a new collection first, because removing items while
                // enumerating the live list would throw. The group path is matched with a trailing
                // separator, so only projects inside this group folder are removed.
                ObservableCollection<Project> ToRemove = new ObservableCollection<Project>(VM.Static.Projecten.Where(Parameter => Parameter.Pad.Contains(GroepPad + System.IO.Path.DirectorySeparatorChar)));
                foreach(Project Project in ToRemove)
                {
                    VM.Static.Projecten.Remove(Project);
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
