/*
 * Confirmation window that deletes one location, held as a Project. The delete button removes the
 * location's folder with all its contents and then takes the location out of the shared Locaties
 * list, so the list changes only after the disk delete has succeeded. An IOException, which
 * includes a missing folder, shows an error dialog and leaves the window open. Success or cancel
 * sets DialogResult to true or false, which closes a window opened with ShowDialog.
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
    /// Interaction logic for VerwijderLocatie.xaml
    /// </summary>
    public partial class VerwijderLocatie : MetroWindow
    {
        private Project Locatie = null;
        public VerwijderLocatie(Project Locatie)
        {
            InitializeComponent();

            this.Locatie = Locatie;
            // The location name is shown semi-bold, then an empty line and the question.
            Run runVerwijderenText = new Run()
            {
                Text = "U staat op het punt '" + this.Locatie.Naam + "' te verwijderen.",
                FontWeight = FontWeights.SemiBold
            };

            VerwijderenText.Inlines.Clear();
            VerwijderenText.Inlines.Add(runVerwijderenText);
            VerwijderenText.Inlines.Add(System.Environment.NewLine);
            VerwijderenText.Inlines.Add(System.Environment.NewLine);
            VerwijderenText.Inlines.Add("Wilt u deze locatie (inc. systemen) verwijderen?");
        }

        private void Verwijderen(object sender, RoutedEventArgs e)
        {
            ViewModel VM = (ViewModel)this.DataContext;
            bool succes = true;
            try
            {
                Directory.Delete(Locatie.Pad, true);
            }
            catch (IOException)
            {
                // Toon melding
                this.ShowMessage("FOUT", "Sluit alle bestanden\n(.xlsx & .xml).", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                succes = false;
                return;
            }

            if (succes)
            {
                // Reached only when Directory.Delete did not throw, so the list entry is not
                // removed while the folder is still on disk.
                VM.Static.Locaties.Remove(Locatie);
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
