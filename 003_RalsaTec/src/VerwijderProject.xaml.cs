/*
 * Confirmation window that deletes one project. The delete button removes the project's folder
 * recursively, then removes the same project object from the shared Projecten list. An
 * IOException, including a missing folder, shows an error dialog without closing the window and
 * leaves the list as it was. DialogResult is set to true after a delete or false on cancel, which
 * ends a ShowDialog call and tells the caller which one happened.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.IO;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for VerwijderProject.xaml
    /// </summary>
    public partial class VerwijderProject : MetroWindow
    {
        private Project Project = null;
        public VerwijderProject(Project Project)
        {
            InitializeComponent();

            this.Project = Project;
            // The project name is shown semi-bold, followed by an empty line and the question;
            // Clear removes any inlines set in the markup.
            Run runVerwijderenText = new Run()
            {
                Text = "U staat op het punt '" + this.Project.Naam + "' te verwijderen.",
                FontWeight = FontWeights.SemiBold
            };

            VerwijderenText.Inlines.Clear();
            VerwijderenText.Inlines.Add(runVerwijderenText);
            VerwijderenText.Inlines.Add(System.Environment.NewLine);
            VerwijderenText.Inlines.Add(System.Environment.NewLine);
            VerwijderenText.Inlines.Add("Wilt u dit project (inc. simulaties) verwijderen?");
        }

        private void Verwijderen(object sender, RoutedEventArgs e)
        {
            ViewModel VM = (ViewModel)this.DataContext;
            bool succes = true;
            try
            {
                Directory.Delete(this.Project.Pad, true);
            }
            catch (IOException)
            {
                // Toon melding
                this.ShowMessage("FOUT", "Sluit alle bestanden\n(.xlsx & .xml).", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                succes = false;
                return;
            }

            if(succes)
            {
                // Reached only after the folder delete succeeded, so the list entry is not removed
                // while its files remain.
                VM.Static.Projecten.Remove(this.Project);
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
