/*
 * Checks the stored folder settings, loads error and warning texts, and decides at startup whether
 * and how the main window is unlocked for the user. ControleerGebruiker first probes connectivity,
 * then checks the version and authenticates the stored email and PID with a web API; depending on
 * the reply it opens the application, asks to confirm a new location or user with an emailed code,
 * or refuses access. The confirmation paths loop back through NieuweGebruiker, and the shared
 * ToegangGeweigerdAantal counter caps them at three rounds. If no connection can be made, or any
 * step throws, the offline fallback opens the tools only when the last sync is recent enough.
 * OpenRalsatec and SluitRalsatec set the tabs, tiles and welcome text, and the remaining helpers
 * show MahApps dialogs and toggle flyouts by position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns true only when a projects folder is configured and still exists on disk. A
        /// configured folder that has gone missing is cleared in both the view model and the saved
        /// settings, so later starts no longer point at it. An empty or whitespace setting simply
        /// returns false and saves nothing.
        /// </summary>
        private bool ProjectenDirectoryControleren()
        {
            bool Controle = false;

            if (!string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ProjectenDirectory))
            {
                if (Directory.Exists(ViewModel.Static.Instellingen.ProjectenDirectory))
                {
                    Controle = true;
                }
                else
                {
                    // The view-model copy and the persisted setting are both cleared, and the
                    // settings are saved at once, so the two stay in step.
                    ViewModel.Static.Instellingen.ProjectenDirectory = string.Empty;
                    Properties.Settings.Default.ProjectenDirectory = string.Empty;
                    Properties.Settings.Default.Save();
                }
            }

            return Controle;
        }

        /// <summary>
        /// Does the same check as ProjectenDirectoryControleren, for the trials folder: true only
        /// if it is set and exists, and a vanished folder is cleared and saved as empty.
        /// </summary>
        private bool ProevenDirectoryControleren()
        {
            bool Controle = false;

            if (!string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ProevenDirectory))
            {
                if (Directory.Exists(ViewModel.Static.Instellingen.ProevenDirectory))
                {
                    Controle = true;
                }
                else
                {
                    ViewModel.Static.Instellingen.ProevenDirectory = string.Empty;
                    Properties.Settings.Default.ProevenDirectory = string.Empty;
                    Properties.Settings.Default.Save();
                }
            }

            return Controle;
        }

        /// <summary>
        /// Reads the two semicolon-separated text files next to the executable into the one shared
        /// Foutmeldingen collection, errors first and then warnings. A missing file is skipped
        /// without notice. Each line must contain at least one ';': the text before it becomes the
        /// Code and the text after it the Bericht, and anything after a second ';' is dropped. For
        /// example, the line "E12;Bestand ontbreekt" gives Code "E12" and Bericht "Bestand
        /// ontbreekt". Entries are appended, so calling this twice adds duplicates.
        /// </summary>
        private void FoutmeldingenInlezen()
        {
            string Foutmeldingen = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fouten.txt");
            string Waarschuwingen = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "waarschuwingen.txt");

            if (File.Exists(Foutmeldingen))
            {
                using (StreamReader FileInlezen = new StreamReader(Foutmeldingen))
                {
                    while (!FileInlezen.EndOfStream)
                    {
                        string Regel = FileInlezen.ReadLine();
                        ViewModel.Static.Foutmeldingen.Add(new Foutmelding() { Code = Regel.Split(';')[0], Bericht = Regel.Split(';')[1] });
                    }
                }
            }

            if (File.Exists(Waarschuwingen))
            {
                using (StreamReader FileInlezen = new StreamReader(Waarschuwingen))
                {
                    while (!FileInlezen.EndOfStream)
                    {
                        string Regel = FileInlezen.ReadLine();
                        ViewModel.Static.Foutmeldingen.Add(new Foutmelding() { Code = Regel.Split(';')[0], Bericht = Regel.Split(';')[1] });
                    }
                }
            }
        }

        /// <summary>
        /// Asks for the standalone password, allowing at most three wrong tries. A wrong try shows
        /// a message, raises StandaloneGeweigerdAantal and calls itself again, so the count is
        /// checked on each round. When the count reaches 3, or the user cancels the dialog (null
        /// result), the method simply ends and nothing is opened.
        /// </summary>
        private async void StandaloneVerificatie()
        {
            if (StandaloneGeweigerdAantal < 3)
            {
                var StandaloneWachtwoord = await ShowLogin("STANDALONE LOGIN", "Vul het standalone wachtwoord in.");

                if (StandaloneWachtwoord != null)
                {
                    // The regular standalone password gives a local user with ID 0 and level 10
                    // for both account and download, and opens the application without contacting
                    // the server.
                    if (StandaloneWachtwoord.Password.Equals(StandaloneCode))
                    {
                        Gebruiker = new Gebruiker() { ID = 0, AccountNiveau = 10, DownloadNiveau = 10 };
                        OpenRalsatec(Online);
                    }
                    else if (StandaloneWachtwoord.Password.Equals("INFILTRATIE_WACHTWOORD_PLACEHOLDER"))
                    {
                        // A second fixed password gives the same local user but restricts the
                        // tiles. Every tile except the one coded "infiltratieproeven" gets Slot
                        // set, and OpenRalsatec's loop skips slotted tiles, so only that tile can
                        // be opened there. Its Open flag is reset here and is set again by
                        // OpenRalsatec if its Niveau contains level 10.
                        foreach (Rekentool Tegel in ViewModel.Static.Rekentools)
                        {
                            if (Tegel.Code.Equals("infiltratieproeven"))
                            {
                                Tegel.Open = false;
                            }
                            else
                            {
                                Tegel.Slot = true;
                            }
                        }

                        Gebruiker = new Gebruiker() { ID = 0, AccountNiveau = 10, DownloadNiveau = 10 };
                        OpenRalsatec(Online);
                    }
                    else
                    {
                        await ShowMessage("STANDALONE LOGIN", "Onjuist wachtwoord.", MessageDialogStyle.Affirmative).ConfigureAwait(true);
                        StandaloneGeweigerdAantal++;
                        StandaloneVerificatie();
                    }
                }
            }
        }

        /// <summary>
        /// Prompts for an email address and shows the stored PID in the prompt text. A cancelled or
        /// blank answer ends the flow. Otherwise the address is stored in lower case, saved, and
        /// ControleerGebruiker runs again with it.
        /// </summary>
        private void NieuweGebruiker()
        {
            DialogManager.ShowInputAsync(this, "NIEUWE GEBRUIKER", "Geef uw email adres op. (" + Properties.Settings.Default.GebruikerPID + ")").ContinueWith(Parameter =>
            {
                if (!string.IsNullOrWhiteSpace(Parameter.Result))
                {
                    // The ContinueWith continuation is not bound to the UI thread, so the settings
                    // update and the new check are marshalled back through the Dispatcher.
                    Dispatcher.Invoke(() =>
                    {
                        Properties.Settings.Default.GebruikerEmail = Parameter.Result.ToLower();
                        Properties.Settings.Default.Save();
                        ControleerGebruiker();
                    });
                }
            }).ConfigureAwait(true);
        }

        /// <summary>
        /// Runs the full online login, with an offline fallback. Any exception inside the online
        /// part sets Online to false, so the offline check at the end also covers server errors, a
        /// malformed email address and failed reads, and not only a missing connection.
        /// </summary>
        private async void ControleerGebruiker()
        {
            try
            {
                // Connectivity probe: opening a stream to a public web page without an exception
                // counts as online. Any failure, whatever its cause, counts as offline.
                using (WebClient Client = new WebClient())
                {
                    using (Client.OpenRead("http://www.google.com"))
                        Online = true;
                }
            }
            catch
            {
                Online = false;
            }

            if (Online)
            {
                // The progress dialog is stored in VoortgangsDialoog so that the cleanup after the
                // try block can close it if an exception occurs before the normal close.
                VoortgangsDialoog = await ShowProgressMessageAlt("GEBRUIKER LOGIN", "Bezig met het ophalen van uw accountgegevens.", MessageDialogStyle.Affirmative);

                try
                {
                    HttpClient API = new HttpClient() { BaseAddress = new Uri("http://api.service.example/") };
                    API.DefaultRequestHeaders.Accept.Clear();
                    API.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // Version check: a failed status is ignored and login continues. When the
                    // server's version number differs from the local one, Status 0 shows an orange
                    // notice and any other status a red one, and the normal version label is
                    // hidden.
                    HttpResponseMessage VersieAPI = await API.GetAsync("api/version");
                    if (VersieAPI.IsSuccessStatusCode)
                    {
                        Versie LaatsteVersie = await VersieAPI.Content.ReadAsAsync<Versie>();
                        if (!LaatsteVersie.Nummer.Equals(ViewModel.Static.Instellingen.VersieNummer))
                        {
                            if (LaatsteVersie.Status.Equals(0))
                            {
                                UpdateBericht.Content = "UPDATE BESCHIKBAAR";
                                UpdateBericht.Foreground = Brushes.Orange;
                            }
                            else
                            {
                                UpdateBericht.Content = "BELANGRIJKE UPDATE BESCHIKBAAR";
                                UpdateBericht.Foreground = Brushes.Red;
                            }

                            VersieBericht.Visibility = Visibility.Collapsed;
                        }
                    }

                    // Building a MailAddress throws a FormatException for a malformed stored
                    // address, which the outer catch turns into the offline path before any
                    // credentials are sent.
                    MailAddress EmailAdres = new MailAddress(Properties.Settings.Default.GebruikerEmail);
                    // Sends email, PID, version and build to the auth endpoint. Only a success
                    // status replaces Gebruiker with the reply; otherwise the existing Gebruiker
                    // object is used in the checks below.
                    HttpResponseMessage AuthAPI = await API.PutAsJsonAsync("api/auth/API_KEY_PLACEHOLDER", new Gebruiker() { Email = Properties.Settings.Default.GebruikerEmail, PID = Properties.Settings.Default.GebruikerPID, VersieHuidig = ViewModel.Static.Instellingen.VersieNummer, Build = ViewModel.Static.Instellingen.BuildNummer });
                    if (AuthAPI.IsSuccessStatusCode)
                    {
                        Gebruiker = await AuthAPI.Content.ReadAsAsync<Gebruiker>();
                    }

                    // The progress dialog has to be closed here, before the confirmation and input
                    // dialogs below are shown.
                    await VoortgangsDialoog.CloseAsync();
                    VoortgangsDialoog = null;

                    // A user ID means the account is known. A known account with an AccountNiveau
                    // is accepted at this location, while a known account without one is treated
                    // as a new location that has to be confirmed by email.
                    if (Gebruiker.ID.HasValue)
                    {
                        if (Gebruiker.AccountNiveau.HasValue)
                        {
                            // When the server flags a new version for this user, the release notes
                            // open in a separate owned window: the online page, or the copy in the
                            // local info folder.
                            if(Gebruiker.VersieNieuw.Value)
                            {
                                if (Online)
                                {
                                    Window HTMLRN = new HTML("release notes", "https://www.service.example/rn.html")
                                    {
                                        Owner = this
                                    };
                                    HTMLRN.Show();
                                }
                                else
                                {
                                    string PaginaPad = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info", "rn.html");

                                    Window HTMLRN = new HTML("release notes", PaginaPad)
                                    {
                                        Owner = this
                                    };
                                    HTMLRN.Show();
                                }
                            }

                            // Only TOS equal to 1 opens the application in online mode. Any other
                            // value goes to SluitRalsatec, which leaves the tools disabled and
                            // selects the Voorwaarden menu item.
                            if (Gebruiker.TOS.Equals(1))
                            {
                                OpenRalsatec(true);
                            }
                            else
                            {
                                SluitRalsatec();
                            }
                        }
                        else
                        {
                            // New-location confirmation is offered only while fewer than three
                            // attempts have been refused. At 3 or more nothing is shown, and the
                            // window stays locked.
                            if (ToegangGeweigerdAantal < 3)
                            {
                                bool LocatieWijzigen = false;

                                // The dialog result is copied to a local flag inside the
                                // continuation. Awaiting the continuation makes sure the flag is
                                // set before it is tested below.
                                await ShowMessage("NIEUWE LOCATIE", "Dit is een nieuwe locatie, wilt u deze locatie bevestigen?", MessageDialogStyle.AffirmativeAndNegative).ContinueWith(Parameter =>
                                {
                                    if (Parameter.Result.Equals(MessageDialogResult.Affirmative))
                                    {
                                        LocatieWijzigen = true;
                                    }
                                });

                                if (LocatieWijzigen)
                                {
                                    DateTime DatumNu = DateTime.Now;
                                    // A fresh 8-character code is made for each attempt and is
                                    // kept only in this local, which the input continuation
                                    // captures for the comparison. It is mailed through the API
                                    // together with the current time, and that same time is shown
                                    // in the prompt so the user can match the email.
                                    string VerificatieCode = VerificatieCodeAanmaken();
                                    Mail VerificatieMail = new Mail()
                                    {
                                        Aan = Properties.Settings.Default.GebruikerEmail,
                                        Onderwerp = "RalsaTec Verificatiecode",
                                        Bericht = "Vul de onderstaande verificatiecode in om de nieuwe locatie te bevestigen:" + Environment.NewLine + Environment.NewLine + VerificatieCode + Environment.NewLine + Environment.NewLine + "(" + DatumNu.ToString() + ")"
                                    };

                                    HttpResponseMessage MailAPI = await API.PutAsJsonAsync("api/mail/API_KEY_PLACEHOLDER", VerificatieMail);

                                    // A blank or cancelled entry ends the flow without raising the
                                    // refusal counter. A non-blank entry is handled on the UI
                                    // thread through BeginInvoke, because the code inside updates
                                    // UI state.
                                    await DialogManager.ShowInputAsync(this, "NIEUWE LOCATIE", "Er is een verificatiecode verstuurd naar '" + Properties.Settings.Default.GebruikerEmail + "' om de nieuwe locatie te bevestigen." + Environment.NewLine + Environment.NewLine + "Datum: " + DatumNu.ToString()).ContinueWith(async Parameter =>
                                    {
                                        if (!string.IsNullOrWhiteSpace(Parameter.Result))
                                        {
                                            await Dispatcher.BeginInvoke(new Action(async () =>
                                            {
                                                try
                                                {
                                                // Only the trimmed input is compared with the code,
                                                // and the comparison is case-sensitive. For example,
                                                // " AB12CD34 " matches the code AB12CD34, but
                                                // "ab12cd34" does not.
                                                if (Parameter.Result.Trim().Equals(VerificatieCode))
                                                {
                                                    // Confirms the location by sending the IV value from
                                                    // the earlier auth reply together with the device
                                                    // data. A success status replaces Gebruiker with the
                                                    // updated account.
                                                    HttpResponseMessage AuthUpdateAPI = await API.PutAsJsonAsync("api/authupdate/API_KEY_PLACEHOLDER", new Gebruiker() { Email = Properties.Settings.Default.GebruikerEmail, IV = Gebruiker.IV, PID = Properties.Settings.Default.GebruikerPID, VersieHuidig = ViewModel.Static.Instellingen.VersieNummer, Build = ViewModel.Static.Instellingen.BuildNummer });
                                                    if (AuthUpdateAPI.IsSuccessStatusCode)
                                                    {
                                                        Gebruiker HuidigeGebruiker = await AuthUpdateAPI.Content.ReadAsAsync<Gebruiker>();
                                                        Gebruiker = HuidigeGebruiker;
                                                    }

                                                    if (Gebruiker.VersieNieuw.Value)
                                                    {
                                                        if (Online)
                                                        {
                                                            Window HTMLRN = new HTML("release notes", "https://www.service.example/rn.html")
                                                            {
                                                                Owner = this
                                                            };
                                                            HTMLRN.Show();
                                                        }
                                                        else
                                                        {
                                                            string PaginaPad = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info", "rn.html");

                                                            Window HTMLRN = new HTML("release notes", PaginaPad)
                                                            {
                                                                Owner = this
                                                            };
                                                            HTMLRN.Show();
                                                        }
                                                    }

                                                    if (Gebruiker.TOS.Equals(1))
                                                    {
                                                        OpenRalsatec(true);
                                                    }
                                                    else
                                                    {
                                                        SluitRalsatec();
                                                    }
                                                }
                                                else
                                                {
                                                    // A wrong code counts as one refusal and restarts
                                                    // the flow from the email prompt.
                                                    ToegangGeweigerdAantal++;
                                                    NieuweGebruiker();
                                                }
                                                }
                                                catch (Exception)
                                                {
                                                    // Exceptions raised inside the dispatched callback
                                                    // are caught here and only switch the flag to
                                                    // offline.
                                                    Online = false;
                                                }
                                            }));
                                        }
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        // An unknown user is sent to the whitelist endpoint. A successful reply
                        // replaces Gebruiker, and only then are the version number and the
                        // AccountNiveau check below based on the server's answer.
                        HttpResponseMessage WhitelistAPI = await API.PutAsJsonAsync("api/whitelist/API_KEY_PLACEHOLDER", Gebruiker);
                        if (WhitelistAPI.IsSuccessStatusCode)
                        {
                            Gebruiker NieuweGebruiker = await WhitelistAPI.Content.ReadAsAsync<Gebruiker>();
                            Gebruiker = NieuweGebruiker;
                        }

                        Gebruiker.VersieHuidig = ViewModel.Static.Instellingen.VersieNummer;

                        // An AccountNiveau in the whitelist reply means the address is allowed.
                        // The user then has to confirm a new account with an emailed code, in the
                        // same way as a new location.
                        if (Gebruiker.AccountNiveau.HasValue)
                        {
                            bool GebruikerAanmaken = false;

                            await ShowMessage("NIEUWE GEBRUIKER", "Dit is een nieuwe gebruiker, wilt u deze gebruiker bevestigen?", MessageDialogStyle.AffirmativeAndNegative).ContinueWith(Parameter =>
                            {
                                if (Parameter.Result.Equals(MessageDialogResult.Affirmative))
                                {
                                    GebruikerAanmaken = true;
                                }
                            });

                            if (GebruikerAanmaken)
                            {
                                DateTime DatumNu = DateTime.Now;
                                string VerificatieCode = VerificatieCodeAanmaken();
                                Mail VerificatieMail = new Mail()
                                {
                                    Aan = Properties.Settings.Default.GebruikerEmail,
                                    Onderwerp = "RalsaTec Verificatiecode",
                                    Bericht = "Vul de onderstaande verificatiecode in om de nieuwe gebruiker te bevestigen:" + Environment.NewLine + Environment.NewLine + VerificatieCode + Environment.NewLine + Environment.NewLine + "(" + DatumNu.ToString() + ")"
                                };

                                HttpResponseMessage MailAPI = await API.PutAsJsonAsync("api/mail/API_KEY_PLACEHOLDER", VerificatieMail);

                                await DialogManager.ShowInputAsync(this, "NIEUWE GEBRUIKER", "Er is een verificatiecode verstuurd naar '" + Properties.Settings.Default.GebruikerEmail + "' om de nieuwe gebruiker te bevestigen." + Environment.NewLine + Environment.NewLine + "Datum: " + DatumNu.ToString()).ContinueWith(async Parameter =>
                                {
                                    if (!string.IsNullOrWhiteSpace(Parameter.Result))
                                    {
                                        await Dispatcher.BeginInvoke(new Action(async () =>
                                        {
                                            try
                                            {
                                            // On a matching code the account is created through
                                            // the authnew endpoint. The window is then kept locked
                                            // through SluitRalsatec, and a welcome mail is sent,
                                            // so the application is not opened in this same
                                            // session.
                                            if (Parameter.Result.Trim().Equals(VerificatieCode))
                                            {
                                                HttpResponseMessage AuthNewAPI = await API.PutAsJsonAsync("api/authnew/API_KEY_PLACEHOLDER", Gebruiker);
                                                if (AuthNewAPI.IsSuccessStatusCode)
                                                {
                                                    Gebruiker NieuweGebruiker = await AuthNewAPI.Content.ReadAsAsync<Gebruiker>();
                                                    Gebruiker = NieuweGebruiker;
                                                }

                                                SluitRalsatec();

                                                Mail WelkomMail = new Mail()
                                                {
                                                    Aan = Properties.Settings.Default.GebruikerEmail,
                                                    Onderwerp = "RalsaTec Testaccount",
                                                    Bericht = "Beste gebruiker," + Environment.NewLine + Environment.NewLine + "Uw RalsaTec testaccount is geactiveerd. Uw account is het mailadres waarop u dit bericht ontvangt." + Environment.NewLine + "De informatie over RalsaTec vindt u op onze webpagina www.organisatie.example/ralsatec." + Environment.NewLine + "Op deze pagina vindt u de link om de software te installeren en kunt u bijvoorbeeld ook een map met rekenvoorbeelden downloaden." + Environment.NewLine + "De handleiding RalsaTec in 10 stappen is beschikbaar via www.bit.ly/2drabyo." + Environment.NewLine + Environment.NewLine + "In maart of september organiseren we weer een maxicursus over de mogelijkheden van RalsaTec." + Environment.NewLine + Environment.NewLine + "Vragen, opmerkingen en suggesties horen we graag." + Environment.NewLine + Environment.NewLine + "Dit is een automatisch gegenereerde email, reageren kan op:" + Environment.NewLine + "info@service.example"
                                                };
                                                HttpResponseMessage WelkomMailAPI = await API.PutAsJsonAsync("api/mail/API_KEY_PLACEHOLDER", WelkomMail);
                                            }
                                            else
                                            {
                                                // A wrong code counts as one refusal and restarts
                                                // the flow from the email prompt.
                                                ToegangGeweigerdAantal++;
                                                NieuweGebruiker();
                                            }
                                            }
                                            catch (Exception)
                                            {
                                                Online = false;
                                            }
                                        }));
                                    }
                                });
                            }
                        }
                        else
                        {
                            // No AccountNiveau from the whitelist means access is refused. The
                            // prompt for another address is shown again only while fewer than
                            // three refusals have been counted, so the third refusal ends the
                            // loop.
                            await ShowMessage("FOUT", "Toegang voor '" + Properties.Settings.Default.GebruikerEmail + "' geweigerd.", MessageDialogStyle.Affirmative);

                            ToegangGeweigerdAantal++;
                            if (ToegangGeweigerdAantal < 3)
                            {
                                NieuweGebruiker();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    Online = false;
                }

                // Closes the progress dialog if an exception skipped the normal close, so it is
                // never left open.
                if (VoortgangsDialoog != null)
                {
                    await VoortgangsDialoog.CloseAsync();
                    VoortgangsDialoog = null;
                }
            }

            // Offline fallback, also reached after any exception in the online part. TimeSpan.Days
            // truncates, so 4 days and 23 hours since the last sync gives 4 and the tools open in
            // offline mode, while exactly 5 days gives 5 and the window stays locked.
            if (!Online)
            {
                int DagenOffline = DateTime.Now.Subtract(Properties.Settings.Default.SynchronisatieDatum).Days;

                if (DagenOffline < 5)
                {
                    OpenRalsatec(false);
                }
            }
        }

        /// <summary>
        /// Builds an 8-character code from the digits 0-9 and the letters A-Z, 36 symbols in all,
        /// using the cryptographic random generator. Bytes of 252 and above are drawn again because
        /// 252 = 7 × 36: each of the remaining values 0–251 maps to every symbol exactly 7 times,
        /// so the modulo spreads evenly over the symbols. For example, byte 200 gives 200 % 36 =
        /// 20, which is index 20, the letter K.
        /// </summary>
        public string VerificatieCodeAanmaken()
        {
            string instToegestaan = "0,1,2,3,4,5,6,7,8,9,A,B,C,D,E,F,G,H,I,J,K,L,M,N,O,P,Q,R,S,T,U,V,W,X,Y,Z";
            string[] instToegestaanLijst = instToegestaan.Split(',');
            string verificatieCode = string.Empty;

            using (RandomNumberGenerator instrandom = RandomNumberGenerator.Create())
            {
                byte[] instByte = new byte[1];

                for (int i = 0; i < 8; i++)
                {
                    do
                    {
                        instrandom.GetBytes(instByte);
                    }
                    while (instByte[0] >= 252);

                    int instGetal = instByte[0] % 36;
                    verificatieCode = verificatieCode + instToegestaanLijst[instGetal];
                }
            }

            return verificatieCode;
        }

        /// <summary>
        /// Locks the window for users who are refused or not yet activated. The Rekentool and Info
        /// tabs are disabled and the menu switches to the Voorwaarden item.
        /// </summary>
        private void SluitRalsatec()
        {
            Rekentool.IsEnabled = false;
            Info.IsEnabled = false;

            Menu.SelectedItem = Voorwaarden;
        }

        /// <summary>
        /// Unlocks the window for the current Gebruiker. The parameter Online shadows the field of
        /// the same name, so every test in this method uses the mode passed in. Gebruiker must be
        /// set before the call, and in online mode Gebruiker.ID must have a value, since it is read
        /// with Value.
        /// </summary>
        private void OpenRalsatec(bool Online)
        {
            // The session start time is recorded, and an empty session log is created if none
            // exists, so that later session writes and SessiesUploaden have a list to work on.
            StartSessie = DateTime.Now;
            if (Properties.Settings.Default.SessieLog == null)
            {
                Properties.Settings.Default.SessieLog = new List<Sessie>();
            }

            Rekentool.IsEnabled = true;
            Projecten.IsEnabled = true;
            Info.IsEnabled = true;

            WelkomBericht.Inlines.Clear();
            // Inactive or blocked accounts (Inactief 1, or AccountNiveau -1) only get a status
            // text and a mailto contact link. The tile loop below is skipped, so no calculation
            // tile is opened for them.
            if (Gebruiker.Inactief.Equals(1))
            {
                ViewModel.Static.Instellingen.WelkomStatus = "INACTIEF";

                Hyperlink SupportGebruiker = new Hyperlink(new Run("info@service.example")) { NavigateUri = new Uri("mailto:info@service.example") };
                WelkomBericht.Inlines.Add(new Run("neem contact op met "));
                WelkomBericht.Inlines.Add(SupportGebruiker);
            }
            else if (Gebruiker.AccountNiveau.Equals(-1))
            {
                ViewModel.Static.Instellingen.WelkomStatus = "GEBLOKKEERD";

                Hyperlink SupportGeblokkeerd = new Hyperlink(new Run("info@service.example")) { NavigateUri = new Uri("mailto:info@service.example") };
                WelkomBericht.Inlines.Add(new Run("neem contact op met "));
                WelkomBericht.Inlines.Add(SupportGeblokkeerd);
            }
            else
            {
                if (Standalone)
                {
                    ViewModel.Static.Instellingen.WelkomStatus = "STANDALONE";
                }
                else if (Online)
                {
                    // The server-side user ID is stored only in online mode, before any session
                    // logs are uploaded.
                    Properties.Settings.Default.GebruikerID = Gebruiker.ID.Value;

                    SessiesUploaden();

                    ViewModel.Static.Instellingen.WelkomStatus = "ONLINE";
                    WelkomBericht.Inlines.Add(new Run(Properties.Settings.Default.GebruikerEmail));
                }
                else
                {
                    ViewModel.Static.Instellingen.WelkomStatus = "OFFLINE";
                    // In offline mode the welcome line shows the last sync date plus three days,
                    // formatted as yyyyMMdd HH:mm.
                    WelkomBericht.Inlines.Add(new Run("geldig tot: " + Properties.Settings.Default.SynchronisatieDatum.AddDays(3).ToString("yyyyMMdd HH:mm")));
                }

                // Opens only the tiles without Slot whose Niveau list contains the user's account
                // level, and makes them fully opaque. Tiles for other levels keep their current
                // state.
                foreach (Rekentool Tegel in ViewModel.Static.Rekentools.Where(Parameter => !Parameter.Slot))
                {
                    if (Tegel.Niveau.Contains(Gebruiker.AccountNiveau.Value))
                    {
                        Tegel.Open = true;
                        Tegel.Alpha = 1;
                    }
                }

                ProjectenTegel.IsEnabled = true;
                ProjectenTegel.Opacity = 1;

                ProevenTegel.IsEnabled = true;
                ProevenTegel.Opacity = 1;

                NeerslagreeksenTegel.IsEnabled = true;
                NeerslagreeksenTegel.Opacity = 1;

                VerdampingenTegel.IsEnabled = true;
                VerdampingenTegel.Opacity = 1;

                BuienTegel.IsEnabled = true;
                BuienTegel.Opacity = 1;
            }

            // Saves the ID and session log settings changed above. The save runs on every path,
            // including the inactive and blocked ones.
            Properties.Settings.Default.Save();

            // Without a connection the online map controls are hidden. The offline project maps
            // are shown only when geographic display of projects is enabled, while the offline
            // shower map is always shown.
            if (!Online)
            {
                SimulatieKaart.Visibility = Visibility.Collapsed;
                LocatieKaart.Visibility = Visibility.Collapsed;
                OnlineBuiMap.Visibility = Visibility.Collapsed;

                if (ViewModel.Static.Instellingen.GeografischeWeergaveProjecten)
                {
                    SimulatieKaartOffline.Visibility = Visibility.Visible;
                    LocatieKaartOffline.Visibility = Visibility.Visible;
                }
                OnlineBuiMapOffline.Visibility = Visibility.Visible;
            }

            // Rainfall series and showers are loaded on background workers whenever the session is
            // not standalone, in both online and offline mode, so this method returns without
            // waiting for them.
            if (!Standalone)
            {
                BackgroundWorker NeerslagReeksenLaden = new BackgroundWorker()
                {
                    WorkerReportsProgress = false,
                };
                NeerslagReeksenLaden.DoWork += new DoWorkEventHandler(OnlineNeerslagReeksenLaden);
                NeerslagReeksenLaden.RunWorkerAsync();

                BackgroundWorker BuienLaden = new BackgroundWorker()
                {
                    WorkerReportsProgress = false,
                };
                BuienLaden.DoWork += new DoWorkEventHandler(OnlineBuienLaden);
                BuienLaden.RunWorkerAsync();
            }

            WelkomStatus.Visibility = Visibility.Visible;
            WelkomBericht.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Enables the three general data tabs for rainfall series, evaporation and showers.
        /// </summary>
        private void OpenAlgemeenTabs()
        {
            NeerslagReeksen.IsEnabled = true;
            Verdampingen.IsEnabled = true;
            Buien.IsEnabled = true;
        }

        /// <summary>
        /// Resets the window to a state with no simulation loaded. The floor-plan window and every
        /// events window are hidden and their references dropped, the active simulation and the
        /// input model are cleared, the inflow selection goes back to the first item, and every
        /// result and export tab is disabled.
        /// </summary>
        private void SluitSpecifiekeTabs()
        {
            if (Plattegrond != null)
            {
                Plattegrond.Hide();
                Plattegrond = null;
            }

            // The event windows are hidden before the list is cleared, because after Clear they
            // can no longer be reached from here.
            foreach (Gebeurtenissen Gebeurtenis in GebeurtenissenWindows)
            {
                Gebeurtenis.Hide();
            }
            GebeurtenissenWindows.Clear();

            ViewModel.Static.Instellingen.ActieveSimulatie = null;

            SchoonInputModel();

            InloopControl.SelectedIndex = 0;

            InloopAangepast.IsEnabled = false;

            Exporteer.IsEnabled = false;
            Animatie.IsEnabled = false;
            Simulatie.IsEnabled = false;
            SimulatieDetail.IsEnabled = false;
            SimulatiePlattegrond.IsEnabled = false;
            Waterbalans.IsEnabled = false;
            Stoffenbalans.IsEnabled = false;
        }

        #region Flyout functions

        /// <summary>
        /// Opens a closed flyout or closes an open one by its position in Flyouts.Items. The index
        /// must exist in the collection, and the handlers below depend on the order in which the
        /// flyouts are declared. A null item is ignored.
        /// </summary>
        public void ToggleFlyout(int index)
        {
            var Flyout = (Flyout)Flyouts.Items[index];
            if (Flyout == null)
            {
                return;
            }

            Flyout.IsOpen = !Flyout.IsOpen;
        }

        #endregion Flyout functions

        #region Dialog functions

        /// <summary>
        /// Every dialog helper first sets the colour scheme on the window's shared
        /// MetroDialogOptions, because ShowProgressMessageAlt leaves it set to Accented. Resetting
        /// it to Theme here keeps later dialogs from taking on that accent.
        /// </summary>
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative)
        {
            MetroWindow metroWindow = this;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;

            return await DialogManager.ShowMessageAsync(this, title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }

        public async Task<string> ShowInputMessage(string title, string message)
        {
            MetroWindow metroWindow = this;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;

            return await DialogManager.ShowInputAsync(this, title, message);
        }

        /// <summary>
        /// Shows a login dialog with the username field hidden, so only the password is requested.
        /// The result is null when the user cancels, which StandaloneVerificatie treats as giving
        /// up.
        /// </summary>
        public async Task<LoginDialogData> ShowLogin(string title, string message)
        {
            MetroWindow metroWindow = this;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;

            return await DialogManager.ShowLoginAsync(this, title, message, new LoginDialogSettings { ColorScheme = base.MetroDialogOptions.ColorScheme, ShouldHideUsername = true });
        }

        /// <summary>
        /// The progress dialog cannot be cancelled by the user and has to be closed through the
        /// returned controller.
        /// </summary>
        public async Task<ProgressDialogController> ShowProgressMessage(string title, string message, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative)
        {
            MetroWindow metroWindow = this;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;

            return await DialogManager.ShowProgressAsync(metroWindow, title, message, false, metroWindow.MetroDialogOptions);
        }

        /// <summary>
        /// Same as ShowProgressMessage but with the accented colour scheme. Because that scheme
        /// stays on the shared options, the next helper call sets it back to Theme.
        /// </summary>
        public async Task<ProgressDialogController> ShowProgressMessageAlt(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;

            return await DialogManager.ShowProgressAsync(metroWindow, title, message, false, metroWindow.MetroDialogOptions);
        }

        #endregion Dialog functions

        private void OpenInstellingenFlyout(object sender, RoutedEventArgs e)
        {
            ToggleFlyout(0);
        }

        /// <summary>
        /// The selections in both inflow tables and the InloopSelectie flag are cleared before the
        /// inflow flyout (index 1) is toggled, so it never opens with an old choice.
        /// </summary>
        private void OpenInloopFlyout(object sender, RoutedEventArgs e)
        {
            InloopStandaardTabel.SelectedItem = null;
            InloopAangepastTabel.SelectedItem = null;
            ViewModel.Static.Instellingen.InloopSelectie = false;
            ToggleFlyout(1);
        }

        /// <summary>
        /// The tables flyout sits at index 6, after the parts flyout at 5, and not next to the
        /// graphs flyout at 2.
        /// </summary>
        private void OpenTabellenFlyout(object sender, RoutedEventArgs e)
        {
            ToggleFlyout(6);
        }

        private void OpenGrafiekenFlyout(object sender, RoutedEventArgs e)
        {
            ToggleFlyout(2);
        }

        private void OpenHotkeyFlyout(object sender, RoutedEventArgs e)
        {
            ToggleFlyout(3);
        }

        private void OpenDefaultsFlyout(object sender, RoutedEventArgs e)
        {
            ToggleFlyout(4);
        }

        private void OpenOnderdelenFlyout(object sender, RoutedEventArgs e)
        {
            ToggleFlyout(5);
        }
    }
}
