/*
 * Collects five text settings for an animation export and closes with a true dialog result only
 * when all are filled in and the four numeric ones are plain whole numbers; otherwise it stays
 * open and shows a themed message dialog through ShowMessage.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for Animatie.xaml
    /// </summary>
    public partial class Animatie : MetroWindow
    {
        
        public Animatie(int SimulatieDuur)
        {
            // The properties are plain auto-properties with no change notification, so the
            // defaults (time 0, step 1, speed 250, duration from SimulatieDuur) are set before
            // InitializeComponent builds the window.
            this.Tijdstip = 0.ToString();
            this.Duur = SimulatieDuur.ToString();
            this.Tijdstap = 1.ToString();
            this.Snelheid = 250.ToString();

            this.InitializeComponent();
        }

        public string Bestand { get; set; }
        public string Tijdstip { get; set; }
        public string Duur { get; set; }
        public string Tijdstap { get; set; }
        public string Snelheid { get; set; }

        private void Exporteren(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.Bestand) == false && string.IsNullOrWhiteSpace(this.Tijdstip) == false && string.IsNullOrWhiteSpace(this.Duur) == false
                 && string.IsNullOrWhiteSpace(this.Tijdstap) == false && string.IsNullOrWhiteSpace(this.Snelheid) == false)
            {
                // A failed parse leaves 0, so validity is decided by the round-trip check below
                // and not by the TryParse results.
                int.TryParse(this.Tijdstip, out int Tijd);
                int.TryParse(this.Duur, out int Duur);
                int.TryParse(this.Tijdstap, out int Tijdstap);
                int.TryParse(this.Snelheid, out int Snelheid);

                // Each number must print back to exactly the text entered: "0250" parses to 250,
                // but "250" differs from "0250", so it is rejected, as are " 5", "+5" and "abc"
                // (which parses to 0).
                if (Tijd.ToString().Equals(this.Tijdstip) == true && Duur.ToString().Equals(this.Duur) == true && Tijdstap.ToString().Equals(this.Tijdstap) == true && Snelheid.ToString().Equals(this.Snelheid) == true)
                {
                    this.DialogResult = true;
                }
                else
                {
                    _ = this.ShowMessage("ANIMATIE", "Vul hele getallen in.", MessageDialogStyle.Affirmative);
                }
            }
            else
            {
                _ = this.ShowMessage("ANIMATIE", "Vul alle gegevens in.", MessageDialogStyle.Affirmative);
            }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Hdefinieert een messagedialog die getoond wordt in de metrowindow
        /// </summary>
        /// <param name="title">de titel van het bericht</param>
        /// <param name="message">het bericht die getoond wordt in het formulier</param>
        /// <param name="dialogStyle">de stijl van de dialoog</param>
        /// <returns>het resultaat van de aangeklikte knop bij de dialoog</returns>
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            // This writes to the window's own dialog options, so later dialogs keep the theme
            // scheme.
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await DialogManager.ShowMessageAsync(metroWindow, title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }
    }
}
