/*
 * Confirmation window that deletes one simulation. The delete button removes the simulation's
 * folder with all its contents and sets DialogResult to true, while cancel sets it to false;
 * either one ends a ShowDialog call. Unlike the project and location dialogs, no collection in the
 * view model is changed here, so only the folder on disk is affected. An IOException, which
 * includes a missing folder, shows an error dialog and keeps the window open.
 */
using System;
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
    /// Interaction logic for VerwijderSimulatie.xaml
    /// </summary>
    public partial class VerwijderSimulatie : MetroWindow
    {
        private Simulatie Simulatie = null;
        public VerwijderSimulatie(Simulatie Simulatie)
        {
            InitializeComponent();
            this.Simulatie = Simulatie;
            // The simulation name is shown in bold, then an empty line and the question.
            Run runVerwijderenText = new Run()
            {
                Text = "U staat op het punt '" + Simulatie.Naam + "' te verwijderen.",
                FontWeight = FontWeights.Bold
            };

            VerwijderenText.Inlines.Clear();
            VerwijderenText.Inlines.Add(runVerwijderenText);
            VerwijderenText.Inlines.Add(System.Environment.NewLine);
            VerwijderenText.Inlines.Add(System.Environment.NewLine);
            VerwijderenText.Inlines.Add("Wilt u deze simulatie verwijderen?");
        }

        private void Verwijderen(object sender, RoutedEventArgs e)
        {
            ViewModel VM = (ViewModel)this.DataContext;
            bool succes = true;
            try
            {
                Directory.Delete(this.Simulatie.Pad, true);
            }
            catch (IOException)
            {
                // Toon melding
                this.ShowMessage("FOUT", "Sluit alle bestanden\n(.xlsx & .xml).", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                // The message dialog is started without being awaited, so the handler returns
                // while it is still on screen.
                succes = false;
                return;
            }

            if (succes)
            {
                this.DialogResult = true;
                return;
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
