using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using MahApps.Metro.Controls;

namespace RalsaTec
{
    /// <summary>
    /// De voorwaarden, de links op de info- en voorwaardentabbladen en de sneltoetsen van het
    /// hoofdvenster.
    /// </summary>
    public partial class MainWindow
    {
        #region Voorwaarden

        /// <summary>
        /// Stuurt de acceptatie van de voorwaarden en de keuze voor de mailing naar de
        /// accountdienst. Zoals na het inloggen opent RalsaTec alleen als het antwoord van de dienst
        /// de voorwaarden als geaccepteerd (TOS 1) teruggeeft; anders blijft alles dicht.
        /// </summary>
        private async void VoorwaardenAccepteren(object sender, RoutedEventArgs e)
        {
            // Before a log-in there is no account to accept the terms for.
            if (Gebruiker == null)
            {
                return;
            }

            try
            {
                HttpClient API = new HttpClient() { BaseAddress = new Uri("http://api.service.example/") };
                API.DefaultRequestHeaders.Accept.Clear();
                API.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                HttpResponseMessage AuthUpdateAPI = await API.PutAsJsonAsync("api/authupdate/API_KEY_PLACEHOLDER", new Gebruiker() { Email = Properties.Settings.Default.GebruikerEmail, IV = Gebruiker.IV, PID = Properties.Settings.Default.GebruikerPID, VersieHuidig = ViewModel.Static.Instellingen.VersieNummer, Build = ViewModel.Static.Instellingen.BuildNummer, TOS = 1, Mailing = Mailing.IsChecked == true ? 1 : 0 });
                if (AuthUpdateAPI.IsSuccessStatusCode)
                {
                    Gebruiker = await AuthUpdateAPI.Content.ReadAsAsync<Gebruiker>();

                    if (Gebruiker.TOS.Equals(1))
                    {
                        OpenRalsatec(true);
                    }
                }
            }
            catch (Exception Fout)
            {
                await ShowMessage("VOORWAARDEN", Fout.Message);
            }
        }

        /// <summary>
        /// Zonder geaccepteerde voorwaarden kan RalsaTec niet worden gebruikt: het venster sluit.
        /// </summary>
        private void VoorwaardenWeigeren(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region Links

        /// <summary>
        /// Opent het adres van de link (een webpagina of een mailadres) buiten RalsaTec.
        /// </summary>
        private void HyperlinkOpenen(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// Opent een pagina uit info/ in een eigen venster, met de tekst van de link als titel.
        /// </summary>
        private void SubHyperlinkOpenen(object sender, RequestNavigateEventArgs e)
        {
            Hyperlink Link = (Hyperlink)sender;
            Window InfoWindow = new HTML(new TextRange(Link.ContentStart, Link.ContentEnd).Text, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info", e.Uri.OriginalString));
            InfoWindow.Owner = this;
            InfoWindow.Show();
            e.Handled = true;
        }

        #endregion

        #region Sneltoetsen

        /// <summary>
        /// PreviewKeyDown op het venster komt vóór de tabellen. De pijl naar links opent, terwijl een
        /// resultaattabblad zichtbaar is, de vergrote weergave van de grafiek die het toont, en
        /// tekent de open weergaven voor het gekozen tijdstip. Andere toetsen gaan door, zodat een
        /// vergrote weergave zich met de pijl naar rechts sluit.
        /// </summary>
        private void ResultaatHotkeys(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Left) && Waterbalans.Equals(Menu.SelectedItem) && ((WaterbalansControl.SelectedItem as TabItem)?.Content as TabControl)?.SelectedItem is TabItem ResultaatItem && ResultaatItem.Content is ResultaatTab ResultaatTab)
            {
                ResultaatTab.GrafiekVergroten();
                TijdstipAanpassen(sender, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Elke vergrote weergave heeft deze handler, dus sender is de flyout die de toets krijgt; de
        /// pijl naar rechts sluit hem.
        /// </summary>
        private void ZoomFlyOutDicht(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Right))
            {
                ((Flyout)sender).IsOpen = false;
                e.Handled = true;
            }
        }

        #endregion
    }
}
