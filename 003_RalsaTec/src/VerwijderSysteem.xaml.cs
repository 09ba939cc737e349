/*
 * Confirmation dialog for deleting one simulation's folder from disk. The constructor stores the
 * given Simulatie and writes its name in bold, followed by a question, into VerwijderenText.
 * Verwijderen deletes the folder at Systeem.Pad and closes the window with a true result only when
 * no IOException occurred; otherwise it shows an error dialog and leaves the window open.
 * Annuleren closes with a false result.
 */
using System;
using System.IO;
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Threading.Tasks;
using System.Windows.Documents;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Net.NetworkInformation;
using System.Net.Http;

namespace RalsaTec
{
    public partial class VerwijderSysteem : MetroWindow
    {
        /// <summary>
        /// Set once by the constructor: its Naam is shown in the prompt and its Pad is the folder
        /// Verwijderen deletes.
        /// </summary>
        Simulatie Systeem = null;

        public VerwijderSysteem(Simulatie Systeem)
        {
            InitializeComponent();

            this.Systeem = Systeem;

            Run Naam = new Run()
            {
                Text = "U staat op het punt '" + this.Systeem.Naam + "' te verwijderen.",
                FontWeight = FontWeights.Bold
            };

            // Clearing first makes the name line, one blank line and the question the only content
            // of the text block.
            VerwijderenText.Inlines.Clear();
            VerwijderenText.Inlines.Add(Naam);
            VerwijderenText.Inlines.Add(Environment.NewLine);
            VerwijderenText.Inlines.Add(Environment.NewLine);
            VerwijderenText.Inlines.Add("Wilt u deze simulatie verwijderen?");
        }

        private void Verwijderen(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)DataContext;

            bool Succes = true;

            try
            {
                // The true argument deletes all files and subfolders as well; only an IOException,
                // such as a file still open elsewhere, is handled here.
                Directory.Delete(Systeem.Pad, true);
            }
            catch (IOException)
            {
                ShowMessage("FOUT", "Sluit alle bestanden\n(.xlsx & .xml).", MessageDialogStyle.Affirmative).ConfigureAwait(false);

                Succes = false;
            }

            if (Succes)
            {
                // Assigning DialogResult closes the window and becomes the return value of the
                // caller's ShowDialog.
                DialogResult = true;
            }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Sets the accented colour scheme on this window's own MetroDialogOptions, so it stays in
        /// effect for later dialogs of the same window.
        /// </summary>
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
            return await metroWindow.ShowMessageAsync(title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }
    }
}
