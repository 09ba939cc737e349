/*
 * Loads installed precipitation series and evaporation series into the shared view model and
 * builds one tab per series. It also handles the main window's project and simulation selection,
 * help mode and shutdown. Rainfall files are grouped into sets by their parent folder, and each
 * gets a tab inside that set's nested tab control. Selecting a tree node either binds the
 * simulation table to one project, or plots every simulation of a group as markers on a map.
 * Closing the window writes a session record to the application settings and uploads pending usage
 * data when online.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Globalization;
using System.Xml;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NGif;
using Microsoft.CSharp;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        //NeerslagReeksen
        private void NeerslagReeksInlezen(string NeerslagReeksPad)
        {
            // The series belongs to the set whose Code equals the name of the folder holding the
            // file.
            string SetCode = new DirectoryInfo(Path.GetDirectoryName(NeerslagReeksPad)).Name;
            NeerslagReeksenSet NeerslagReeksenSet = ViewModel.Static.NeerslagReeksenSets.Where(Parameter => Parameter.Code.Equals(SetCode)).FirstOrDefault();

            int Versie = 0;
            int NeerslagFactor = 0;
            string TijdFactor = string.Empty;

            // The extension gives the time step shown to the user, for example "a.r05" becomes "5
            // minuten". Any other extension leaves TijdFactor empty.
            if (Path.GetExtension(NeerslagReeksPad).Equals(".r15", StringComparison.OrdinalIgnoreCase))
            {
                TijdFactor = "15 minuten";
            }
            else if (Path.GetExtension(NeerslagReeksPad).Equals(".r05", StringComparison.OrdinalIgnoreCase))
            {
                TijdFactor = "5 minuten";
            }
            else if (Path.GetExtension(NeerslagReeksPad).Equals(".r10", StringComparison.OrdinalIgnoreCase))
            {
                TijdFactor = "10 minuten";
            }
            else if (Path.GetExtension(NeerslagReeksPad).Equals(".r60", StringComparison.OrdinalIgnoreCase))
            {
                TijdFactor = "klokuren";
            }

            //NeerslagDataPunten inladen
            ObservableCollection<NeerslagDataPunt> NeerslagDataPunten = new ObservableCollection<NeerslagDataPunt>();

            string NeerslagReeksCode = Path.GetFileNameWithoutExtension(NeerslagReeksPad);
            string r0Regel = string.Empty;

            // WPF treats a single underscore in a header as an access-key marker. Doubling it
            // makes a code such as "A_B" show literally as "A_B".
            TabItem Tab = new TabItem { Header = NeerslagReeksCode.ToUpper().Replace("_", "__") };
            ControlsHelper.SetHeaderFontSize(Tab, 14);
            NeerslagReeksTab NeerslagReeksTab = new NeerslagReeksTab();
            Tab.Content = NeerslagReeksTab;
            ((NeerslagReeksenControl.Items[ViewModel.Static.NeerslagReeksenSets.IndexOf(NeerslagReeksenSet) + 1] as TabItem)
            .Content as TabControl).Items.Add(Tab);

            // Only the first line of the file is read here. It is the header that carries the
            // version, factor and dates.
            using (StreamReader Streamreader = new StreamReader(NeerslagReeksPad))
            {
                r0Regel = Streamreader.ReadLine();
            }
            char[] Delimiter = new char[] { '*' };
            // Spaces are removed and the line is split on '*' with empty parts dropped. Field 1 is
            // the version, field 2 the precipitation factor, and fields 3 and 4 end in the start
            // and end dates.
            string[] r0String = r0Regel.Replace(" ", "").Split(Delimiter, StringSplitOptions.RemoveEmptyEntries);

            string StartDatumString = string.Empty;
            string EindDatumString = string.Empty;
            // A header with too few fields leaves the matching value at its default (0 or an empty
            // string) instead of stopping the load.
            try { int.TryParse(r0String[1], NumberStyles.Any, CultureInfo.InvariantCulture, out Versie); }
            catch (IndexOutOfRangeException) { }
            try { int.TryParse(r0String[2], NumberStyles.Any, CultureInfo.InvariantCulture, out NeerslagFactor); }
            catch (IndexOutOfRangeException) { }
            // Only the last eight characters are kept. A field ending in "19950101" therefore
            // yields the string "19950101" and, after parsing, 1 January 1995.
            try { StartDatumString = r0String[3].Substring(r0String[3].Length - 8); }
            catch (IndexOutOfRangeException) { }
            try { EindDatumString = r0String[4].Substring(r0String[4].Length - 8); }
            catch (IndexOutOfRangeException) { }
            DateTime StartDatum;
            // When parsing fails, TryParseExact sets the date to DateTime.MinValue. That value is
            // then stored on the series unchanged.
            DateTime.TryParseExact(StartDatumString, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out StartDatum);
            DateTime EindDatum;
            DateTime.TryParseExact(EindDatumString, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out EindDatum);

            string Omschrijving = string.Empty;
            string Type = string.Empty;
            string Locatie = string.Empty;
            string Breedtegraad = string.Empty;
            string Lengtegraad = string.Empty;
            string Bron = string.Empty;

            // The metadata file is found by replacing ".r" with ".i" in the path, so "x.r15" is
            // paired with "x.i15". Without that file, all descriptive fields stay empty and the
            // series has no data points.
            if (File.Exists(NeerslagReeksPad.Replace(".r", ".i")))
            {
                XmlDocument XMLDocumentGegevens = new XmlDocument();
                XMLDocumentGegevens.Load(NeerslagReeksPad.Replace(".r", ".i"));
                // SelectSingleNode returns null for an absent element, and reading InnerText on
                // null throws. Catching that leaves the field empty, so each element is optional
                // on its own.
                try { Omschrijving = XMLDocumentGegevens.SelectSingleNode("//Gegevens_neerslagreeks//Omschrijving").InnerText; }
                catch (NullReferenceException) { }
                try { Type = XMLDocumentGegevens.SelectSingleNode("//Gegevens_neerslagreeks//Type").InnerText; }
                catch (NullReferenceException) { }
                try { Locatie = XMLDocumentGegevens.SelectSingleNode("//Gegevens_neerslagreeks//Locatie").InnerText; }
                catch (NullReferenceException) { }
                try { Breedtegraad = XMLDocumentGegevens.SelectSingleNode("//Gegevens_neerslagreeks//Breedtegraad").InnerText; }
                catch (NullReferenceException) { }
                try { Lengtegraad = XMLDocumentGegevens.SelectSingleNode("//Gegevens_neerslagreeks//Lengtegraad").InnerText; }
                catch (NullReferenceException) { }
                try { Bron = XMLDocumentGegevens.SelectSingleNode("//Gegevens_neerslagreeks//Bron").InnerText; }
                catch (NullReferenceException) { }
                try
                {
                    // Each Datum element adds one point, built from its jaar and maand attributes
                    // and its numeric text. A Datum without one of those attributes throws, which
                    // ends the loop but keeps the points already added.
                    XmlNodeList NeerslagDataPuntenXMLNode = XMLDocumentGegevens.SelectNodes("//Gegevens_neerslagreeks//Datapunten//Datum");
                    foreach (XmlNode Datum in NeerslagDataPuntenXMLNode)
                    {
                        int Jaar;
                        int Maand;
                        int Index;

                        // Values that are not numbers become 0 rather than being skipped.
                        int.TryParse(Datum.Attributes["jaar"].Value, out Jaar);
                        int.TryParse(Datum.Attributes["maand"].Value, out Maand);
                        int.TryParse(Datum.InnerText, out Index);

                        NeerslagDataPunten.Add(new NeerslagDataPunt { Jaar = Jaar, Maand = Maand, Index = Index });
                    }
                }
                catch (NullReferenceException) { }
            }
            // Series in a set whose code contains "AWS" also get a BronURL. It is a metadata page
            // address built from the location with spaces, hyphens and "onderzoeksmast" removed,
            // then lowercased. The two branches are otherwise identical.
            if (NeerslagReeksenSet.Code.Contains("AWS"))
            {
                string KNMIAWSWebsite = "http://projects.knmi.nl/klimatologie/metadata/" + Locatie.Replace(" ", "").Replace("-", "").Replace("onderzoeksmast", "").ToLower() + ".html";
                NeerslagReeksenSet.NeerslagReeksen.Add(new NeerslagReeks
                {
                    Pad = NeerslagReeksPad,
                    ID = NeerslagReeksCode + " " + Locatie,
                    Code = NeerslagReeksCode,
                    StartDatum = StartDatum,
                    EindDatum = EindDatum,
                    TijdFactor = TijdFactor,
                    Type = Type,
                    Locatie = Locatie,
                    Breedtegraad = Breedtegraad,
                    Lengtegraad = Lengtegraad,
                    Omschrijving = Omschrijving,
                    Bron = Bron,
                    BronURL = KNMIAWSWebsite,
                    Versie = Versie,
                    NeerslagFactor = NeerslagFactor,
                    NeerslagDataPunten = NeerslagDataPunten
                });
            }
           else
            {
                NeerslagReeksenSet.NeerslagReeksen.Add(new NeerslagReeks
                {
                    Pad = NeerslagReeksPad,
                    ID = NeerslagReeksCode + " " + Locatie,
                    Code = NeerslagReeksCode,
                    StartDatum = StartDatum,
                    EindDatum = EindDatum,
                    TijdFactor = TijdFactor,
                    Type = Type,
                    Locatie = Locatie,
                    Breedtegraad = Breedtegraad,
                    Lengtegraad = Lengtegraad,
                    Omschrijving = Omschrijving,
                    Bron = Bron,
                    Versie = Versie,
                    NeerslagFactor = NeerslagFactor,
                    NeerslagDataPunten = NeerslagDataPunten
                });
            }
            // Geinstalleerd counts the loaded series in the set, and UpToDate counts those whose
            // version matches the online catalogue.
            NeerslagReeksenSet.Geinstalleerd += 1;

            // A series with no entry in the online list counts as up to date. One that is listed
            // counts only when the online Versie equals the version read from the header.
            if (ViewModel.Static.OnlineNeerslagReeksen.Where(Parameter => Parameter.Code.Equals(NeerslagReeksCode)).FirstOrDefault() != null)
            {
                if (ViewModel.Static.OnlineNeerslagReeksen.Where(Parameter => Parameter.Code.Equals(NeerslagReeksCode)).FirstOrDefault().Versie.Equals(Versie))
                    NeerslagReeksenSet.UpToDate += 1;
            }
            else NeerslagReeksenSet.UpToDate += 1;
        }

        //Verdampingen
        private void VerdampingInlezen(string VerdampingPad, string Type, bool AlleenLezen)
        {
            // Every file in the folder is parsed as one series. Any exception ends the whole loop
            // and shows one message, so files after the bad one are not loaded, while those
            // already added remain.
            try
            {
                String[] Paden = Directory.GetFiles(VerdampingPad);
                foreach (String Pad in Paden)
                {
                    string VerdampingReeksCode = Path.GetFileNameWithoutExtension(Pad);


                    Verdamping Verdamping = new Verdamping { Code = VerdampingReeksCode };
                    ObservableCollection<VerdampingData> VerdampingDataLijst = new ObservableCollection<VerdampingData>();

                    XmlDocument XMLDocumentGegevens = new XmlDocument();
                    XMLDocumentGegevens.Load(Pad);
                    // The document root must be a Verdamping element. Its attributes are optional,
                    // and its child nodes are read as months.
                    XmlNode XMLNodeVerdamping = XMLDocumentGegevens.SelectSingleNode("Verdamping");
                    XmlNodeList XMLNodeListMaandData = XMLNodeVerdamping.ChildNodes;

                    string Omschrijving = string.Empty;
                    string Factor = string.Empty;
                    try { Omschrijving = XMLNodeVerdamping.Attributes["omschrijving"].Value; }
                    catch (NullReferenceException) { }
                    try { Factor = XMLNodeVerdamping.Attributes["factor"].Value; }
                    catch (NullReferenceException) { }

                    // Each month node is positional: child 0 holds the month name and child 1 the
                    // value. An unparsable value becomes 0.
                    foreach (XmlNode XMLNodeMaand in XMLNodeListMaandData)
                    {
                        XmlNodeList XMLNodeListVerdampingData = XMLNodeMaand.ChildNodes;

                        double VerdampingWaarde;
                        double.TryParse(XMLNodeListVerdampingData.Item(1).InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out VerdampingWaarde);
                        VerdampingDataLijst.Add(new VerdampingData { Maand = XMLNodeListVerdampingData.Item(0).InnerText, Verdamping = VerdampingWaarde });
                    }

                    Verdamping.Omschrijving = Omschrijving;
                    Verdamping.Factor = Factor;
                    Verdamping.VerdampingData = VerdampingDataLijst;

                    // Only series loaded with Type "Aangepast" may be deleted by the user; all
                    // others keep VerwijderenMogelijk false.
                    if (Type.Equals("Aangepast")) Verdamping.VerwijderenMogelijk = true;
                    ViewModel.Static.Verdampingen.Add(Verdamping);

                    TabItem Tab = new TabItem { Header = VerdampingReeksCode.ToUpper() };
                    ControlsHelper.SetHeaderFontSize(Tab, 14);
                    // The tab is given the type, code and read-only flag, so it can find and edit
                    // its series in ViewModel.Static.Verdampingen by code.
                    VerdampingTab VerdampingTab = new VerdampingTab { Type = Type, Code = VerdampingReeksCode, AlleenLezen = AlleenLezen };
                    Tab.Content = VerdampingTab;
                    VerdampingControl.Items.Add(Tab);
                }
            }
            catch (Exception Ex)
            {
                ShowMessage("VERDAMPING INLEZEN", Ex.Message + "\n\n" + Ex.InnerException, MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }
        private void NieuweVerdamping(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors such as lists inside the tabs.
            // Only changes raised by VerdampingControl itself are handled.
            if (e.Source.Equals(VerdampingControl))
            {
                TabControl Tabs = (TabControl)sender;
                if (Tabs.SelectedItem != null)
                {
                    // VerdampingToevoegen is a tab that acts as an "add" button. Selecting it asks
                    // for a new code instead of showing content.
                    if (Tabs.SelectedItem.Equals(VerdampingToevoegen))
                    {
                        // The continuation runs after the dialog task completes and may not be on
                        // the UI thread. Every control and collection change below is therefore
                        // marshalled through the Dispatcher.
                        DialogManager.ShowInputAsync(this, "NIEUWE VERDAMPINGSREEKS", "Geef een verdampingsreekscode op.").ContinueWith(Parameter =>
                        {
                            // Codes are compared without regard to case, so "abc" is rejected when
                            // "ABC" exists. The user is told, and selection moves back to tab 1.
                            if (ViewModel.Static.Verdampingen.Where(SubParameter => SubParameter.Code.Equals(Parameter.Result, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault() != null)
                            {
                                Dispatcher.Invoke(() =>
                               {
                                   ShowMessage("NIEUWE VERDAMPINGSREEKS", "Verdampingsreekscode '" + Parameter.Result + "' bestaat al.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                                   VerdampingControl.SelectedIndex = 1;
                               });
                            }
                            else if (Parameter.Result != null)
                            {
                                Dispatcher.Invoke(() =>
                                {
                                    Verdamping Verdamping = new Verdamping { Code = Parameter.Result, VerwijderenMogelijk=true };
                                    // The new series starts with one entry per month in
                                    // MaandenLijst, carrying only the month name. Its values are
                                    // left to be filled in on the new tab.
                                    foreach (DropdownItem Maand in ViewModel.Input.MaandenLijst) Verdamping.VerdampingData.Add(new VerdampingData { Maand = Maand.Naam });
                                    ViewModel.Static.Verdampingen.Add(Verdamping);

                                    TabItem Tab = new TabItem { Header = Parameter.Result.ToUpper() };
                                    ControlsHelper.SetHeaderFontSize(Tab, 14);
                                    VerdampingTab VerdampingTab = new VerdampingTab { Type = "Aangepast", Code = Parameter.Result, AlleenLezen = false, Nieuw = true };
                                    Tab.Content = VerdampingTab;
                                    VerdampingControl.Items.Add(Tab);
                                    // Selecting the new tab replaces the "add" tab as the
                                    // selection, so the handler does not prompt again.
                                    VerdampingControl.SelectedItem = Tab;
                                });
                            }
                            else this.Dispatcher.BeginInvoke(new Action(() => VerdampingControl.SelectedIndex = 1));
                        });
                    }
                }
            }
        }



        private async void SessiesUploaden()
        {
            // Counters from the settings are added to the user's running totals before sending, so
            // the server receives everything accumulated since the last upload.
            this.Gebruiker.AantalSimulaties += Properties.Settings.Default.AantalSimulaties;
            this.Gebruiker.AantalBekeken += Properties.Settings.Default.AantalBekeken;
            var SessieData = new SessieData
            {
                Gebruiker = this.Gebruiker,
                SessieLog = Properties.Settings.Default.SessieLog
            };

            using (var API = new HttpClient())
            {
                API.BaseAddress = new Uri("http://sessionservice.example/");
                API.DefaultRequestHeaders.Accept.Clear();
                API.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // The user totals and the session log are sent as a JSON PUT. The response is not
                // inspected.
                HttpResponseMessage SessionsAPI = await API.PutAsJsonAsync("api/sessions/API_KEY_PLACEHOLDER", SessieData);
            }

            // The local counters and log are reset and saved only after the request returns
            // without throwing. This stops the same sessions from being added again on the next
            // upload.
            Properties.Settings.Default.AantalSimulaties = 0;
            Properties.Settings.Default.AantalBekeken = 0;
            Properties.Settings.Default.SynchronisatieDatum = DateTime.Now;
            Properties.Settings.Default.SessieLog.Clear();
            Properties.Settings.Default.Save();
        }
        /// <summary>
        /// The map window and all event windows are hidden and released first, so they do not stay
        /// open after the main window closes.
        /// </summary>
        private void Afsluiten(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.Plattegrond != null)
            {
                this.Plattegrond.Hide();
                this.Plattegrond = null;
            }
            foreach (var GebeurtenisWindow in GebeurtenissenWindows)
            {
                GebeurtenisWindow.Hide();
            }
            GebeurtenissenWindows.Clear();

            // A StartSessie of DateTime.MinValue means no session was started, so nothing is
            // logged or uploaded.
            if (!this.StartSessie.Equals(DateTime.MinValue))
            {
                // Duration runs to the last activity, not to the time of closing, and is floored
                // to whole minutes. For example, 12.7 minutes is stored as 12, and 0.5 minutes
                // passes the > 0 test but is stored as 0.
                TimeSpan SessieDuur = LaatstActief.Subtract(StartSessie);
                if (SessieDuur.TotalMinutes > 0)
                {
                    Properties.Settings.Default.SessieLog.Add(new Sessie() { Datum=this.StartSessie,Duur = (int)Math.Floor(SessieDuur.TotalMinutes),AantalSimulaties=this.AantalSimulaties });
                    Properties.Settings.Default.Save();
                }
                if (this.Online)
                {
                    SessiesUploaden();
                }
            }

            // Unsaved changes to an active simulation trigger a modal prompt. Choosing to save
            // calls SimulatieOpslaan before the application shuts down.
            if (this.SimulatieActief &&
                this.SimulatieGewijzigd)
            {
                WijzigingenOpslaan WijzigingenOpslaan = new WijzigingenOpslaan() { Owner = this };
                if (WijzigingenOpslaan.ShowDialog().Value) SimulatieOpslaan(sender, new RoutedEventArgs());

            }
            Application.Current.Shutdown();
        }


        /// <summary>
        /// A null Cursor is the sign that help mode is off, so each call flips both the cursor and
        /// the shared Help flag together.
        /// </summary>
        private void HelpCursor(object sender, RoutedEventArgs e)
        {
            if (this.Cursor == null)
            {
                this.Cursor = Cursors.Help;
                this.ViewModel.Static.Instellingen.Help = true;
            }
            else
            {
                this.Cursor = null;
                this.ViewModel.Static.Instellingen.Help = false;
            }
        }
        private void ControlHelpStart(object sender, KeyEventArgs e)
        {
            // Pressing left Ctrl turns help mode on and releasing it turns it off. Repeated
            // key-down events while the key is held are ignored, because each one would toggle the
            // mode again.
            if (e.Key.Equals(Key.LeftCtrl) && !e.IsRepeat)
            {
                HelpCursor(sender, e);
            }
        }
        private void ControlHelpEind(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.LeftCtrl))
            {
                HelpCursor(sender, e);
            }
        }


        private void ProjectSelecteren(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {

            TreeViewItem SelectedItem = ProjectenBoom.SelectedItem as TreeViewItem;

            if (SelectedItem != null)
            {

                string ProjectPad = string.Empty;
                string Locatie = string.Empty;

                // A top-level tree node maps to ProjectenDirectory/header. A child node maps to
                // ProjectenDirectory/parent header/header. The project is then looked up by that
                // exact path.
                if (SelectedItem.Parent.Equals(ProjectenBoom))
                {
                    ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, SelectedItem.Header.ToString());
                }

                else
                {
                    Locatie = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, (SelectedItem.Parent as TreeViewItem).Header.ToString());
                    ProjectPad = Path.Combine(Locatie, SelectedItem.Header.ToString());
                }

                Project Project = ViewModel.Static.Projecten.Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();
                if (Project != null)
                {
                    StandaardParametersInlezen(Project);
                    Defaults.IsEnabled = true;
                    ProjectenScherm.Header = "simulaties";

                    ViewModel.Static.Instellingen.ProjectSelectie = Project;
                    // The table is bound two-way to the project's Simulaties, so edits in the grid
                    // update the project's collection.
                    Binding Bind = new Binding
                    {
                        Source = Project,
                        Path = new PropertyPath("Simulaties"),
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };

                    SimulatieTabel.SetBinding(ItemsControl.ItemsSourceProperty, Bind);

                    try
                    {
                        // The tile of the active calculation tool is shown when there is one, and
                        // a generic projects image otherwise. If loading the image raises an
                        // IOException, the image is hidden.
                        if (ViewModel.Static.Instellingen.ActieveRekentool != null)
                        {
                            ModelType.Visibility = Visibility.Visible;
                            ModelType.Source = ViewModel.Static.Instellingen.ActieveRekentool.Tegel;
                        }
                        else
                        {
                            ModelType.Visibility = Visibility.Visible;
                            ModelType.Source = new BitmapImage(new Uri("pack://application:,,,/images/projecten.png"));
                        }
                    }
                    catch (IOException)
                    {
                        ModelType.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    Defaults.IsEnabled = false;
                    ViewModel.Static.Instellingen.ProjectSelectie = null;
                    SimulatieTabel.ItemsSource = null;
                    // A path that matches no project is treated as a group, identified by the last
                    // folder name. The map is cleared and recentred, then every simulation of
                    // every project in the group is drawn.
                    Groep Groep = ViewModel.Static.Groepen.Where(Parameter => Parameter.Naam.Equals(new DirectoryInfo(ProjectPad).Name)).FirstOrDefault();
                    if (Groep != null)
                    {
                        ProjectenScherm.Header = "locatie simulaties";
                        SimulatieLaag.Children.Clear();
                        SimulatieKaart.Center = new Microsoft.Maps.MapControl.WPF.Location { Latitude = 52.3167, Longitude = 5.55 };
                        SimulatieKaart.ZoomLevel = 7;

                        foreach (Project Project1 in Groep.Projecten)
                        {

                            foreach (Simulatie Simulatie in Project1.Simulaties)
                            {
                                // convert RD New coordinates to latitude and longitude
                                double x0;
                                double.TryParse(Simulatie.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out x0);
                                double y0;
                                double.TryParse(Simulatie.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out y0);

                                // The stored values are offset and scaled before the polynomial.
                                // At x0 = 155000 and y0 = 463000, dX and dY are 0, both sums are
                                // 0, and the result is latitude 52.15517, longitude 5.387206.
                                double dX = (x0 - 155000) * Math.Pow(10, -5);
                                double dY = (y0 - 463000) * Math.Pow(10, -5);

                                double SomN = (3235.65389 * dY) + (-32.58297 * Math.Pow(dX, 2)) + (-0.2475 * Math.Pow(dY, 2)) + (-0.84978 * Math.Pow(dX, 2) * dY)
                                    + (-0.0655 * Math.Pow(dY, 3)) + (-0.01709 * Math.Pow(dX, 2) * Math.Pow(dY, 2)) + (-0.00738 * dX) + (0.0053 * Math.Pow(dX, 4)) + (-0.00039 * Math.Pow(dX, 2) * Math.Pow(dY, 3))
                                    + (0.00033 * Math.Pow(dX, 4) * dY) + (-0.00012 * dX * dY);
                                double SomE = (5260.52916 * dX) + (105.94684 * dX * dY) + (2.45656 * dX * Math.Pow(dY, 2)) + (-0.81885 * Math.Pow(dX, 3))
                                    + (0.05594 * dX * Math.Pow(dY, 3)) + (-0.05607 * Math.Pow(dX, 3) * dY) + (0.01199 * dY) + (-0.00256 * Math.Pow(dX, 3) * Math.Pow(dY, 2)) + (0.00128 * dX * Math.Pow(dY, 4))
                                    + (0.00022 * Math.Pow(dY, 2)) + (-0.00022 * Math.Pow(dX, 2)) + (0.00026 * Math.Pow(dX, 5));

                                // SomN and SomE are in arc seconds, so dividing by 3600 gives
                                // degrees added to the base point.
                                double Latitude = 52.15517 + (SomN / 3600);
                                double Longitude = 5.387206 + (SomE / 3600);

                                Microsoft.Maps.MapControl.WPF.Location Location = new Microsoft.Maps.MapControl.WPF.Location();
                                // Math.Atan(Math.Sinh(Math.PI)) * 180 / Math.PI is about 85.05
                                // degrees. A Breedtegraad inside ±85.05 is taken as a latitude
                                // already, and a Lengtegraad inside ±180 as a longitude. Values
                                // outside these ranges use the converted result.
                                if (x0 >= (-1 * Math.Atan(Math.Sinh(Math.PI)) * 180 / Math.PI) && x0 <= (Math.Atan(Math.Sinh(Math.PI)) * 180 / Math.PI)) Location.Latitude = x0;
                                else Location.Latitude = Latitude;
                                if (y0 >= -180 && y0 <= 180) Location.Longitude = y0;
                                else Location.Longitude = Longitude;

                                // The negative margin of half the size centres the 16 by 16 square
                                // on the location instead of placing its corner there.
                                System.Windows.Shapes.Rectangle Icon = new System.Windows.Shapes.Rectangle
                                {
                                    Fill = Brushes.Red,
                                    Width = 16,
                                    Height = 16,
                                    Margin = new Thickness(-8, -8, 0, 0)
                                };
                                StackPanel ToolTip = new StackPanel { Orientation = Orientation.Vertical };
                                ToolTip.Children.Add(new TextBlock { FontWeight = FontWeights.SemiBold, Text = Simulatie.Naam });
                                ToolTip.Children.Add(new TextBlock { FontStyle = FontStyles.Italic, Text = Simulatie.Omschrijving });
                                ToolTip.Children.Add(new TextBlock { Text = "project: " + Simulatie.Project });
                                Icon.ToolTip = ToolTip;

                                 // Clicking a marker selects that simulation's project in the
                                 // tree, through the Project1 captured for this loop pass.
                                 Icon.PreviewMouseDown += (_sender, _e) => ProjectSelecterenViaKaart(this, new RoutedEventArgs(), Project1);

                                 SimulatieLaag.AddChild(Icon, Location);
                            }
                        }
                    }
                }
                // These run for project and group selections alike. Any earlier logbook text is
                // cleared until a simulation is chosen.
                ViewModel.Static.Instellingen.ProjectGeselecteerd = true;
                Logboek.IsEnabled = false;
                Logboek.Text = string.Empty;
            }
        }

        private void ProjectSelecterenViaKaart(object sender, EventArgs e, Project Project)
        {
            // The group node must be the current selection, since this runs from a marker drawn
            // for that group. Its child at the project's index in Groep.Projecten is selected,
            // which assumes the tree lists projects in that same order.
            var TreeView = ProjectenBoom.SelectedItem as TreeViewItem;
            TreeView.IsExpanded = true;

            var Findtreeviewitem = TreeView.Items[Project.Groep.Projecten.IndexOf(Project)] as TreeViewItem;
            // Selecting the child raises ProjectSelecteren again, which then binds the table to
            // that project.
            Findtreeviewitem.IsSelected = true;
        }
        
        private void SimulatieSelecteren(object sender, EventArgs e)
        {
            DataGrid SimulatieTabel = sender as DataGrid;
            Simulatie Simulatie = SimulatieTabel.SelectedItem as Simulatie;

            if (Simulatie != null)
            {
                ViewModel.Static.Instellingen.SimulatieSelectie = true;
                Logboek.IsEnabled = true;


                // The logbook is a text file in the simulation's folder. If it is absent, an empty
                // one is created so a later save finds it.
                String LogboekPad = Path.Combine(Simulatie.Pad, "logboek.txt");
                try
                {
                    ModelType.Visibility = Visibility.Visible;
                    // An IOException while loading the tool's tile hides the image instead of
                    // stopping the selection.
                    ModelType.Source = Simulatie.Rekentool.Tegel;

                }
                catch (IOException)
                {
                    ModelType.Visibility = Visibility.Hidden;
                }
                try
                {
                    if (File.Exists(LogboekPad))
                    {
                        using (StreamReader Streamreader = new StreamReader(LogboekPad))
                        {
                            Logboek.Text = Streamreader.ReadToEnd();
                        }
                    }
                    else File.Create(LogboekPad).Dispose();
                }
                catch (FileNotFoundException) { }
                catch (DirectoryNotFoundException) { }
            }
            else
            {
                ViewModel.Static.Instellingen.SimulatieSelectie = false;
            }
        }
        private void LogboekOpslaan(object sender, RoutedEventArgs e)
        {
            Simulatie Simulatie = SimulatieTabel.SelectedItem as Simulatie;

            string LogboekPad = Path.Combine(Simulatie.Pad, "logboek.txt");
            // The whole text box is written as a single entry. WriteAllLines replaces the file and
            // adds a trailing line break.
            string[] Regels = { Logboek.Text };

            File.WriteAllLines(LogboekPad, Regels);
        }

        private void SimulatieVerwijderen(object sender, RoutedEventArgs e)
        {
            TreeViewItem SelectedItem = ProjectenBoom.SelectedItem as TreeViewItem;
            if (SelectedItem == null) return;
            string ProjectPad = string.Empty;

            // The project is resolved from the tree selection in the same way as in
            // ProjectSelecteren.
            if (SelectedItem.Parent.Equals(ProjectenBoom))
            {
                ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, SelectedItem.Header.ToString());
            }
            else
            {
                string RootPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, ((SelectedItem.Parent) as TreeViewItem).Header.ToString());
                ProjectPad = Path.Combine(RootPad, SelectedItem.Header.ToString());
            }

            Project Project = ViewModel.Static.Projecten.Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();
            if (Project != null)
            {
                if (SimulatieTabel.SelectedItem != null)
                {
                    VerwijderSimulatie VerwijderSimulatie = new VerwijderSimulatie(SimulatieTabel.SelectedItem as Simulatie) { DataContext = this.DataContext, Owner = this };
                    if (VerwijderSimulatie.ShowDialog().Value)
                    {
                        // Tabs that belong to the simulation are closed before it is removed from
                        // the project's collection.
                        SluitSpecifiekeTabs();

                        Project.Simulaties.Remove(SimulatieTabel.SelectedItem as Simulatie);
                        // Once no remaining simulation has Filter set, the tree node loses its
                        // bold font.
                        if (Project.Simulaties.Where(Parameter => Parameter.Filter).Count().Equals(0))
                        {
                            SelectedItem.FontWeight = FontWeights.Normal;
                        }
                    }
                }
                else ShowMessage("SIMULATIE VERWIJDEREN", "Kies een simulatie.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }
        private void SimulatieTabVerlaten(object sender, RoutedEventArgs e)
        {
            // Leaving the simulation tab saves the simulation first, then the overview selection.
            SimulatieOpslaan(sender, e);
            OverzichtSelectieOpslaan();
        }

        
    }
}
