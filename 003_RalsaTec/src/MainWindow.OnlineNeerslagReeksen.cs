/*
 * Fills the online catalogue of precipitation series, downloads the selected series, and sends a
 * help mail. For each set that matches the user's download level, OnlineNeerslagReeksenLaden reads
 * a server index and one XML info file per series. It compares each series' version with the
 * locally installed series and builds one tab with a DataGrid for that set. Selecting and
 * deselecting only toggle the Downloaden flag on the shared ViewModel.Static.OnlineNeerslagReeksen
 * objects. NeerslagReeksenDownloaden reads those flags, stores the files under the projects
 * directory, re-reads them through NeerslagReeksInlezen, and reports the downloads in a single
 * JSON PUT.
 */
using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Xml.XPath;
using System.Xml;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Xml.Linq;
using System.Windows.Threading;
using System.Management;
using System.Drawing;
using WinForms = System.Windows.Forms;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Xceed.Wpf.Toolkit;
using Microsoft.Maps.MapControl.WPF;
using NGif;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.IO.Compression;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        // Online _reeksen
        private async void OnlineNeerslagReeksenLaden(object sender, DoWorkEventArgs e)
        {
            // Only sets whose Niveau contains the user's download level are loaded.
            // OnlineNeerslagReeksenSelecteren repeats this filter so that a tab index maps back to
            // the same set.
            foreach (NeerslagReeksenSet Set in ViewModel.Static.NeerslagReeksenSets.Where(Parameter => Parameter.Niveau.Contains(Gebruiker.DownloadNiveau.Value)))
            {
                // The try covers the whole set. A network or XML failure on the index or on any
                // info file stops the remaining series of that set, but the tab below is still
                // built from the series added so far.
                try
                {
                    
                    // Reeks lijst ophalen
                    List<String> NeerslagReeksen = new List<String>();
                    // A new WebClient is used and disposed per request. The calls are synchronous
                    // because this method runs on a BackgroundWorker thread.
                    using (var DirectoryClient = new WebClient())
                    {
                        // The index is plain text with one series file name per line. Splitting on
                        // both "\r" and "\n" with RemoveEmptyEntries handles CRLF and LF endings
                        // and drops blank lines.
                        NeerslagReeksen = new List<String>(DirectoryClient.DownloadString("http://downloads.example/reeksen/" + Set.Code + "/" + Set.Code + ".txt").Split(new String[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries));
                    }

                    // UpToDate is reset only when the index lists at least one series. It is then
                    // counted up again below for every series already installed at the same or a
                    // newer version.
                    if(NeerslagReeksen.Count > 0)
                    {
                        Set.UpToDate = 0;
                    }

                    Int32 NeerslagReeksIndex = 0;
                    // The series are processed in alphabetical order of file name, so they appear
                    // in the grid in that order.
                    foreach (String NeerslagReeks in NeerslagReeksen.OrderBy(Parameter => Parameter))
                    {
                        // Info bestand laden
                        XmlDocument NeerslagReeksXML = new XmlDocument();
                        using (var DownloadClient = new WebClient())
                        {
                            // The info file name comes from replacing ".r" with ".i". For example,
                            // "abc.r05" requests info/abc.i05.
                            NeerslagReeksXML.LoadXml(DownloadClient.DownloadString("http://downloads.example/reeksen/" + Set.Code + "/info/" + NeerslagReeks.Replace(".r", ".i")));
                        }

                        // These defaults stay in place when a node is missing or cannot be parsed.
                        // Strings stay empty, Versie stays 0 and both dates stay at DateTime's
                        // default value.
                        String Omschrijving = String.Empty;
                        Int32 Versie = 0;
                        String Locatie = String.Empty;
                        DateTime StartDatum = new DateTime();
                        DateTime EindDatum = new DateTime();
                        String Type = String.Empty;
                        String Breedtegraad = String.Empty;
                        String Lengtegraad = String.Empty;
                        String Bron = String.Empty;

                        try
                        {
                            // SelectSingleNode returns null when nothing matches, so .InnerText
                            // throws NullReferenceException, which is caught so only this field
                            // keeps its default. This path is relative and requires
                            // Gegevens_neerslagreeks as the root element; the other paths use "//"
                            // and match at any depth.
                            Omschrijving = NeerslagReeksXML.SelectSingleNode("Gegevens_neerslagreeks//Omschrijving").InnerText;
                        }
                        catch (NullReferenceException)
                        {

                        }

                        try
                        {
                            Locatie = NeerslagReeksXML.SelectSingleNode("//Gegevens_neerslagreeks//Locatie").InnerText;
                        }
                        catch (NullReferenceException)
                        {

                        }

                        try
                        {
                            // A non-numeric Versie makes TryParse set Versie to 0. An installed
                            // copy of version 0 or higher then counts as installed.
                            Int32.TryParse(NeerslagReeksXML.SelectSingleNode("//Gegevens_neerslagreeks//Versie").InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out Versie);
                        }
                        catch (NullReferenceException)
                        {

                        }

                        try
                        {
                            // Dates must be exactly eight digits in year, month, day order. Any
                            // other text makes TryParseExact leave StartDatum at the default
                            // DateTime.
                            DateTime.TryParseExact(NeerslagReeksXML.SelectSingleNode("//Gegevens_neerslagreeks//Start").InnerText, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out StartDatum);
                        }
                        catch (NullReferenceException)
                        {

                        }

                        try
                        {
                            DateTime.TryParseExact(NeerslagReeksXML.SelectSingleNode("//Gegevens_neerslagreeks//Eind").InnerText, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out EindDatum);
                        }
                        catch (NullReferenceException)
                        {

                        }

                        try
                        {
                            Type = NeerslagReeksXML.SelectSingleNode("//Gegevens_neerslagreeks//Type").InnerText;
                        }
                        catch (NullReferenceException)
                        {

                        }

                        try
                        {
                            Breedtegraad = NeerslagReeksXML.SelectSingleNode("//Gegevens_neerslagreeks//Breedtegraad").InnerText;
                        }
                        catch (NullReferenceException)
                        {

                        }

                        try
                        {
                            Lengtegraad = NeerslagReeksXML.SelectSingleNode("//Gegevens_neerslagreeks//Lengtegraad").InnerText;
                        }
                        catch (NullReferenceException)
                        {

                        }

                        try
                        {
                            Bron = NeerslagReeksXML.SelectSingleNode("//Gegevens_neerslagreeks//Bron").InnerText;
                        }
                        catch (NullReferenceException)
                        {
                            
                        }

                        // Status controleren
                        String Status = "niet geïnstalleerd";
                        Boolean DownloadenMogelijk = true;
                        // A series is matched to an installed one by code, which is its file name
                        // without extension. Without a match it stays "niet geïnstalleerd" and can
                        // be downloaded.
                        if (Set.NeerslagReeksen.Where(Parameter => Parameter.Code.Equals(Path.GetFileNameWithoutExtension(NeerslagReeks))).FirstOrDefault() != null)
                        {
                            // The installed version wins on a tie or when it is newer. For
                            // example, installed 3 against online 2 or 3 gives "geïnstalleerd";
                            // installed 1 against online 2 gives "update beschikbaar" and stays
                            // downloadable.
                            if (Set.NeerslagReeksen.Where(Parameter => Parameter.Code.Equals(Path.GetFileNameWithoutExtension(NeerslagReeks))).FirstOrDefault().Versie >= Versie)
                            {
                                Status = "geïnstalleerd";
                                DownloadenMogelijk = false;
                                // UpToDate is counted here on the worker thread, while Totaal is
                                // counted on the UI thread below.
                                Set.UpToDate++;
                            }
                            else
                            {
                                Status = "update beschikbaar";
                            }
                        }

                        // Tijd factor
                        String TijdFactor = String.Empty;
                        // The extension gives the time step of the series, for example ".r60"
                        // gives hourly and ".r1440" gives daily. Any other extension leaves
                        // TijdFactor empty.
                        switch (Path.GetExtension(NeerslagReeks))
                        {
                            case ".r05":
                                TijdFactor = "5 minuten";
                                break;
                            case ".r10":
                                TijdFactor = "10 minuten";
                                break;
                            case ".r15":
                                TijdFactor = "15 minuten";
                                break;
                            case ".r60":
                                TijdFactor = "klokuren";
                                break;
                            case ".r1440":
                                TijdFactor = "dagen";
                                break;
                        }

                        // The shared collection is bound to the UI, so items are added on the
                        // dispatcher thread. Invoke waits until the item is added before the next
                        // series is read.
                        Dispatcher.Invoke(() => 
                        {
                            // Extensie is kept so the download can rebuild the exact file name.
                            // Set ties the entry to its set for the per-tab filters and the status
                            // checks.
                            ViewModel.Static.OnlineNeerslagReeksen.Add(new OnlineNeerslagReeks() { Code = Path.GetFileNameWithoutExtension(NeerslagReeks), Extensie = Path.GetExtension(NeerslagReeks), StartDatum = StartDatum, EindDatum = EindDatum, TijdFactor = TijdFactor, Omschrijving = Omschrijving, Locatie = Locatie, Versie = Versie, Type = Type, Status = Status, DownloadenMogelijk = DownloadenMogelijk, Set = Set });

                            // Reeks tellen
                            Set.Totaal++;
                        });

                        NeerslagReeksIndex++;
                    }
                }
                catch (TaskCanceledException) { }
                catch (WebException) { }
                catch (XmlException) { }

                // Grid maken
                Dispatcher.Invoke(() => 
                {
                    TabItem OnlineNeerslagReeksenSubTab = new TabItem();
                    // Doubling underscores keeps WPF from treating a single "_" in the header as
                    // an access-key marker, so set codes show their underscores literally.
                    OnlineNeerslagReeksenSubTab.Header = Set.Code.ToUpper().Replace("_", "__");
                    ControlsHelper.SetHeaderFontSize(OnlineNeerslagReeksenSubTab, 14);

                    // Tabs are added in the same order as the filtered sets, which
                    // OnlineNeerslagReeksenSelecteren relies on when it turns SelectedIndex back
                    // into a set.
                    OnlineNeerslagReeksenControl.Items.Add(OnlineNeerslagReeksenSubTab);

                    // Open foute bestanden
                    Style HyperlinkStyle = new Style();
                    HyperlinkStyle.Setters.Add(new EventSetter(System.Windows.Documents.Hyperlink.ClickEvent, new RoutedEventHandler(GridHyperlinkOpenen)));

                    // Grid
                    Grid OnlineNeerslagReeksenSubGrid = new Grid();

                    // Rijen
                    OnlineNeerslagReeksenSubGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    // The grid has a stretching first row with a fixed 50-pixel second row, and
                    // three 175-pixel columns followed by a stretching one. The DataGrid fills the
                    // first row across all four columns.
                    OnlineNeerslagReeksenSubGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });

                    // Kolommen
                    OnlineNeerslagReeksenSubGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(175) });
                    OnlineNeerslagReeksenSubGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(175) });
                    OnlineNeerslagReeksenSubGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(175) });
                    OnlineNeerslagReeksenSubGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                    // DataGrid
                    DataGrid OnlineNeerslagReeksenSubDataGrid = new DataGrid()
                    {
                        AutoGenerateColumns = false,
                        Margin = new Thickness(5),
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Style = (Style)Resources["TextTabel"],
                        CanUserResizeColumns = false,
                        CanUserResizeRows = false,
                        CanUserReorderColumns = false,
                        CanUserSortColumns = false,
                        CanUserAddRows = false,
                        CanUserDeleteRows = false,
                        FrozenColumnCount = 2,
                        IsReadOnly = true,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Visible
                    };
                    // The two frozen columns are the checkbox and the code, so a row stays
                    // identifiable when the grid scrolls horizontally.
                    Grid.SetRow(OnlineNeerslagReeksenSubDataGrid, 0);
                    Grid.SetColumn(OnlineNeerslagReeksenSubDataGrid, 0);
                    Grid.SetColumnSpan(OnlineNeerslagReeksenSubDataGrid, 4);

                    // The checkbox writes Downloaden back as soon as it changes, through TwoWay
                    // binding with PropertyChanged. Later code that downloads or selects reads
                    // that same flag.
                    OnlineNeerslagReeksenSubDataGrid.Columns.Add(new DataGridCheckBoxColumn()
                    {
                        Header = String.Empty,
                        Width = 30,
                        Binding = new Binding("Downloaden") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                        IsReadOnly = false,
                        ElementStyle = (Style)FindResource("DownloadCheckBox"),
                        EditingElementStyle = (Style)FindResource("DownloadCheckBox"),
                        MinWidth = 30
                    });

                    OnlineNeerslagReeksenSubDataGrid.Columns.Add(new DataGridTextColumn() { Header = "code", Width = 150, Binding = new Binding("Code") });
                    OnlineNeerslagReeksenSubDataGrid.Columns.Add(new DataGridTextColumn() { Header = "locatie", Width = 150, Binding = new Binding("Locatie") });
                    OnlineNeerslagReeksenSubDataGrid.Columns.Add(new DataGridTextColumn() { Header = "versie", Width = 75, Binding = new Binding("Versie") });
                    // Dates are shown back in the compact year-month-day form used in the info
                    // files.
                    OnlineNeerslagReeksenSubDataGrid.Columns.Add(new DataGridTextColumn() { Header = "start datum", Width = 150, Binding = new Binding("StartDatum") { StringFormat = "{0:yyyyMMdd}" } });
                    OnlineNeerslagReeksenSubDataGrid.Columns.Add(new DataGridTextColumn() { Header = "eind datum", Width = 150, Binding = new Binding("EindDatum") { StringFormat = "{0:yyyyMMdd}" } });
                    OnlineNeerslagReeksenSubDataGrid.Columns.Add(new DataGridTextColumn() { Header = "tijdfactor", Width = 100, Binding = new Binding("TijdFactor") });
                    OnlineNeerslagReeksenSubDataGrid.Columns.Add(new DataGridTextColumn() { Header = "type", Width = 125, Binding = new Binding("Type") });
                    OnlineNeerslagReeksenSubDataGrid.Columns.Add(new DataGridTextColumn() { Header = "omschrijving", Width = new DataGridLength(1, DataGridLengthUnitType.Star), Binding = new Binding("Omschrijving") });
                    OnlineNeerslagReeksenSubDataGrid.Columns.Add(new DataGridTextColumn() { Header = "status", Width = 125, Binding = new Binding("Status"), CellStyle = (Style)FindResource("NeerslagReeksStatus") });

                    // The grid gets its own collection, filled once with this set's entries at
                    // this moment. The entries are the same objects as in
                    // ViewModel.Static.OnlineNeerslagReeksen, so flag and status changes made
                    // through either side land on the same items.
                    ObservableCollection<OnlineNeerslagReeks> CollectieNeerslagReeksen = new ObservableCollection<OnlineNeerslagReeks>(ViewModel.Static.OnlineNeerslagReeksen.Where(Parameter => Parameter.Set.Equals(Set)));
                    OnlineNeerslagReeksenSubDataGrid.ItemsSource = CollectieNeerslagReeksen;

                    OnlineNeerslagReeksenSubGrid.Children.Add(OnlineNeerslagReeksenSubDataGrid);

                    OnlineNeerslagReeksenSubTab.Content = OnlineNeerslagReeksenSubGrid;
                });
            }
        }

        /// <summary>
        /// Recomputes Status and DownloadenMogelijk for every catalogue entry against the installed
        /// series, using the same version rule as the loader. Unlike the loader, it leaves UpToDate
        /// and Totaal unchanged.
        /// </summary>
        private void OnlineNeerslagReeksenUpdaten()
        {
            foreach (OnlineNeerslagReeks NeerslagReeks in ViewModel.Static.OnlineNeerslagReeksen)
            {
                String Status = "niet geïnstalleerd";
                Boolean DownloadenMogelijk = true;
                if (NeerslagReeks.Set.NeerslagReeksen.Where(Parameter => Parameter.Code.Equals(NeerslagReeks.Code)).FirstOrDefault() != null)
                {
                    if (NeerslagReeks.Set.NeerslagReeksen.Where(Parameter => Parameter.Code.Equals(NeerslagReeks.Code)).FirstOrDefault().Versie >= NeerslagReeks.Versie)
                    {
                        Status = "geïnstalleerd";
                        DownloadenMogelijk = false;
                    }
                    else
                    {
                        Status = "update beschikbaar";
                    }
                }
                NeerslagReeks.Status = Status;
                NeerslagReeks.DownloadenMogelijk = DownloadenMogelijk;
            }
        }

        /// <summary>
        /// Opens the progress dialog and stores it in DownloadVoortgangsDialoog.
        /// NeerslagReeksenDownloaden closes it at its end, on both the success and the no-directory
        /// path.
        /// </summary>
        private async void OnlineNeerslagReeksenDownloaden(Object sender, RoutedEventArgs e)
        {
            DownloadVoortgangsDialoog = await ShowProgressMessage("NEERSLAGREEKSEN", "Bezig met het downloaden.");

            // Nieuwe thread starten
            BackgroundWorker DownloadThread = new BackgroundWorker { WorkerReportsProgress = false };
            // The download runs on a BackgroundWorker thread, so its synchronous file downloads do
            // not block the window.
            DownloadThread.DoWork += NeerslagReeksenDownloaden;

            DownloadThread.RunWorkerAsync();
        }

        private async void NeerslagReeksenDownloaden(Object sender, DoWorkEventArgs e)
        {
            // Controleren op commando
            if (ProjectenDirectoryControleren())
            {
                #region Mappenstructuur

                // Series are stored as _reeksen/<set code>/ under the projects directory, with the
                // info file next to the series file.
                String ReeksenPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_reeksen");

                if (!Directory.Exists(ReeksenPad))
                {
                    Directory.CreateDirectory(ReeksenPad);
                }

                #endregion

                // The loop works on a copy of the catalogue. The entry's position in this copy is
                // used later to address the same entry in ViewModel.Static.OnlineNeerslagReeksen,
                // which assumes the original has not been reordered in the meantime.
                ObservableCollection<OnlineNeerslagReeks> NeerslagReeksen = new ObservableCollection<OnlineNeerslagReeks>(ViewModel.Static.OnlineNeerslagReeksen);
                List<NeerslagReeksDownload> Downloads = new List<NeerslagReeksDownload>();
                
                foreach (OnlineNeerslagReeks NeerslagReeks in NeerslagReeksen.Where(Parameter => Parameter.Downloaden == true))
                {
                    // For an update, the installed entry with the same code is first removed from
                    // the set. This lets NeerslagReeksInlezen add the new version in its place.
                    if(NeerslagReeks.Status.Equals("update beschikbaar"))
                    {
                        if (NeerslagReeks.Set.NeerslagReeksen.Where(Parameter => Parameter.Code.Equals(NeerslagReeks.Code)).FirstOrDefault() != null)
                        {
                                NeerslagReeks.Set.NeerslagReeksen.Remove(NeerslagReeks.Set.NeerslagReeksen.Where(Parameter => Parameter.Code.Equals(NeerslagReeks.Code)).FirstOrDefault());
                        }
                    }

                    #region Downloaden neerslagreeks

                    String SetPad = Path.Combine(ReeksenPad, NeerslagReeks.Set.Code);

                    if (!Directory.Exists(SetPad))
                    {
                        Directory.CreateDirectory(SetPad);
                    }

                    // Bestandsnaam
                    String ReeksBestandNaam = NeerslagReeks.Code + NeerslagReeks.Extensie;

                    try
                    {
                    using (var DownloadClient = new WebClient())
                    {
                        // The info file is downloaded first, then the series file. Both keep their
                        // server file names, for example abc.i05 and abc.r05.
                        DownloadClient.DownloadFile("http://downloads.example/reeksen/" + NeerslagReeks.Set.Code + "/info/" + ReeksBestandNaam.Replace(".r", ".i"), Path.Combine(ReeksenPad, NeerslagReeks.Set.Code, ReeksBestandNaam.Replace(".r", ".i")));
                        DownloadClient.DownloadFile("http://downloads.example/reeksen/" + NeerslagReeks.Set.Code + "/" + ReeksBestandNaam, Path.Combine(ReeksenPad, NeerslagReeks.Set.Code, ReeksBestandNaam));
                    }

                    // Info bestand laden
                    XmlDocument NeerslagReeksInfoXML = new XmlDocument();
                    // The info file is loaded only to check that it parses as XML. A WebException
                    // or XmlException skips the rest of the steps for this series, and any file
                    // already written stays on disk.
                    NeerslagReeksInfoXML.Load(Path.Combine(ReeksenPad, NeerslagReeks.Set.Code, ReeksBestandNaam.Replace(".r", ".i")));
                    }
                    catch (WebException) { continue; }
                    catch (XmlException) { continue; }
                    #endregion

                    // Toevoegen aan collectie neerslagreeks
                    Dispatcher.Invoke(() => 
                    {
                        // NeerslagReeksInlezen runs on the dispatcher thread because it adds the
                        // series to collections used by the UI.
                        NeerslagReeksInlezen(Path.Combine(ReeksenPad, NeerslagReeks.Set.Code, ReeksBestandNaam));
                    });

                    // Update lijst
                    Int32 NeerslagReeksIndex = NeerslagReeksen.IndexOf(NeerslagReeks);
                    // After a successful download the entry is unchecked, cannot be selected
                    // again, and shows as installed.
                    ViewModel.Static.OnlineNeerslagReeksen[NeerslagReeksIndex].Downloaden = false;
                    ViewModel.Static.OnlineNeerslagReeksen[NeerslagReeksIndex].DownloadenMogelijk = false;
                    ViewModel.Static.OnlineNeerslagReeksen[NeerslagReeksIndex].Status = "geïnstalleerd";

                    // Download toevoegen aan lijst
                    NeerslagReeksDownload Download = new NeerslagReeksDownload();
                    // Each successful download is recorded with the user ID from the settings, the
                    // code and the version. All records are sent together after the loop.
                    Download.AID = Properties.Settings.Default.GebruikerID;
                    Download.Code = ViewModel.Static.OnlineNeerslagReeksen[NeerslagReeksIndex].Code;
                    Download.Versie = ViewModel.Static.OnlineNeerslagReeksen[NeerslagReeksIndex].Versie;
                    Downloads.Add(Download);
                }

                using(HttpClient API = new HttpClient())
                {
                    API.BaseAddress = new Uri(@"http://api.example/");
                    API.DefaultRequestHeaders.Accept.Clear();
                    API.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    try
                    {
                        // A single PUT sends the list as JSON, even when it is empty. Request
                        // failures and timeouts are ignored, so the local install is not affected
                        // and the user sees no error.
                        HttpResponseMessage DownloadAPI = await API.PutAsJsonAsync("api/reeksdownload/YOUR_API_KEY", Downloads);
                    }
                    catch (HttpRequestException) { }
                    catch (TaskCanceledException) { }
                }
            }
            else
            {
                // Without a valid projects directory nothing is downloaded. A flyout is toggled
                // and the user is asked to choose a projects folder.
                ToggleFlyout(0);
                ShowMessage("PROJECTENMAP", "Selecteer een projectenmap.");
            }

            // This line is reached on both paths, so the progress dialog opened in
            // OnlineNeerslagReeksenDownloaden is always closed here.
            await DownloadVoortgangsDialoog.CloseAsync();
        }

        private void OnlineNeerslagReeksenSelecteren(Object sender, RoutedEventArgs e)
        {
            // The selected tab index is mapped back to a set by applying the same filter and order
            // used when the tabs were built. A tab must be selected, because a negative index
            // makes ElementAt throw.
            NeerslagReeksenSet ActieveSet = ViewModel.Static.NeerslagReeksenSets.Where(Parameter => Parameter.Niveau.Contains(Gebruiker.DownloadNiveau.Value)).ElementAt(OnlineNeerslagReeksenControl.SelectedIndex);
            // Only entries of the visible set that can still be downloaded are checked, so
            // installed series stay unchecked.
            foreach (OnlineNeerslagReeks NeerslagReeks in ViewModel.Static.OnlineNeerslagReeksen.Where(Parameter => Parameter.DownloadenMogelijk == true && Parameter.Set.Equals(ActieveSet)))
            {
                NeerslagReeks.Downloaden = true;
            }
        }

        private void OnlineNeerslagReeksenDeselecteren(Object sender, RoutedEventArgs e)
        {
            // Deselecting clears the flag on every set, not only the visible tab.
            foreach (OnlineNeerslagReeks NeerslagReeks in ViewModel.Static.OnlineNeerslagReeksen)
            {
                NeerslagReeks.Downloaden = false;
            }
        }

        // Hulp mail
        private async void HulpVragen(Object sender, RoutedEventArgs e)
        {
            Boolean SmtpError = false;

            try
            {
                // The continuation receives the typed description. A blank or missing result, as
                // from a cancelled dialog, sends nothing.
                await DialogManager.ShowInputAsync(this, "HULP MAIL", "Geef een (korte) omschrijving van uw probleem op.").ContinueWith(Parameter => 
                {
                    if (!String.IsNullOrWhiteSpace(Parameter.Result))
                    {
                        // The work is posted back to the dispatcher, because the continuation does
                        // not run on the UI thread while the zip and mail steps use the UI's
                        // settings and dialogs.
                        base.Dispatcher.BeginInvoke((Action)(async () =>
                        {
                            try
                            {
                            // The zip is built in a _hulp folder under the projects directory,
                            // outside the simulation folder being zipped, so the archive does not
                            // include itself.
                            String HulpPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_hulp");

                            if (!Directory.Exists(HulpPad))
                            {
                                Directory.CreateDirectory(HulpPad);
                            }

                            // ZipFile.CreateFromDirectory throws when the target file already
                            // exists, so a zip left over from an earlier request is deleted first.
                            if (File.Exists(Path.Combine(HulpPad, ViewModel.Static.Instellingen.ActieveSimulatie.Naam + ".zip")))
                            {
                                File.Delete(Path.Combine(HulpPad, ViewModel.Static.Instellingen.ActieveSimulatie.Naam + ".zip"));
                            }

                            // Actieve simulatie zippen
                            ZipFile.CreateFromDirectory(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, Path.Combine(HulpPad, ViewModel.Static.Instellingen.ActieveSimulatie.Naam + ".zip"));

                            // Actieve simulatie als bijlagen verzenden
                            Byte[] Bijlage = File.ReadAllBytes(Path.Combine(HulpPad, ViewModel.Static.Instellingen.ActieveSimulatie.Naam + ".zip"));

                            // De RalsaTec Hulp API laden
                            Mail HulpMail = new Mail();
                            HulpMail.Aan = "info@helpdesk.example";
                            HulpMail.Onderwerp = "RalsaTec Hulp";
                            // The body names the sender from the stored user e-mail setting,
                            // followed by the user's description.
                            HulpMail.Bericht = "Afzender: " + Properties.Settings.Default.GebruikerEmail + Environment.NewLine + "Omschrijving van probleem:" + Environment.NewLine + Environment.NewLine + Parameter.Result;
                            HulpMail.Bijlage = Bijlage;

                            HttpClient API = new HttpClient();
                            API.BaseAddress = new Uri(@"http://api.example/");
                            API.DefaultRequestHeaders.Accept.Clear();
                            API.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                            HttpResponseMessage MailAPI = await API.PutAsJsonAsync("api/mail/YOUR_API_KEY", HulpMail);
                            // A non-success HTTP status throws here, and the catch below then
                            // shows the connection message instead of the confirmation.
                            MailAPI.EnsureSuccessStatusCode();

                            ShowMessage("HULP MAIL", "Uw vraag is verstuurd. RalsaTec neemt zo snel mogelijk contact met u op.").ConfigureAwait(true);
                            }
                            catch (Exception)
                            {
                                await ShowMessage("SMTP VERBINDING", "Geen verbinding mogelijk met de emailserver. Neem contact op met info@helpdesk.example.");
                            }
                        }), null);
                    }
                });
            }
            catch (Exception)
            {
                // The message is shown after the try block rather than inside the catch, where the
                // await would not be allowed.
                SmtpError = true;
            }

            if (SmtpError) { await ShowMessage("SMTP VERBINDING", "Geen verbinding mogelijk met de emailserver. Neem contact op met info@helpdesk.example.").ConfigureAwait(true); }
        }

        private void SelecteerNeerslagReeksSet(Object sender, EventArgs e)
        {
            // This handler is attached to DataGrid rows, so the sender is the clicked row.
            DataGridRow Rij = (DataGridRow)sender;
            Int32 RijIndex = Rij.GetIndex();

            // Row n selects tab n+1, so row 0 opens tab 1 and tab 0 belongs to no row. BeginInvoke
            // defers the change until the current row event has finished.
            Dispatcher.BeginInvoke((Action)(() => NeerslagReeksenControl.SelectedIndex = RijIndex + 1));
        }

        private void SelecteerReguliereBui(Object sender, EventArgs e)
        {
            DataGridRow Rij = (DataGridRow)sender;
            Int32 RijIndex = Rij.GetIndex();

            // The two queued actions run in order: first tab 1 of the rain-type control, then the
            // regular-rain item at the clicked row's index.
            Dispatcher.BeginInvoke((Action)(() => BuiTypeControl.SelectedIndex = 1));
            Dispatcher.BeginInvoke((Action)(() => RegulierBuiControl.SelectedIndex = RijIndex));
        }
    }
}
