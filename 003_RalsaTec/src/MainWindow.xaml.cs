using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Maps.MapControl.WPF.Design;
using Microsoft.Maps.MapControl.WPF.Overlays;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using Xceed.Wpf.Toolkit;
using Application = Microsoft.Office.Interop.Excel.Application;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.Forms.MessageBox;
using Panel = System.Windows.Controls.Panel;
using RichTextBox = System.Windows.Controls.RichTextBox;
using Window = System.Windows.Window;

namespace RalsaTec
{
    /// <summary>
    /// De primaire venster- en logica-klasse van de NORMEZA RalsaTec applicatie.
    /// </summary>
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        #region ONDERDELEN

        /// <summary>
        /// De views in BuiToevoegen.xaml.
        /// </summary>
        private TabItem BuiToevoegen;

        /// <summary>
        /// Een voortgangsdialoog om eventuele voortgang inzichtelijk te maken voor de gebruikers.
        /// </summary>
        private ProgressDialogController VoortgangsDialoog;

        /// <summary>
        /// Een aparte voortgangsdialoog om eventuele voortgang bij het openen van onderdelen inzichtelijk te maken voor de gebruikers.
        /// </summary>
        private ProgressDialogController OpenenVoortgangsDialoog;

        /// <summary>
        /// Een aparte voortgangsdialoog om eventuele voortgang bij het downloaden van onderdelen inzichtelijk te maken voor de gebruikers.
        /// </summary>
        private ProgressDialogController DownloadVoortgangsDialoog;

        /// <summary>
        /// Het actieve hoofdvenster van de applicatie.
        /// </summary>
        public static MainWindow Window;

        /// <summary>
        /// De ViewModel.
        /// </summary>
        public ViewModel ViewModel = new ViewModel();

        /// <summary>
        /// De state (en daarmee ook het gedrag) van een so-genaamd ExcelApplicationClass-object (dat
        /// wordt aangeroepen op het moment dat er gegevens uit de DataGrids naar Excel worden geexporteerd.
        /// </summary>
        private Application ExcelApplicatie;

        /// <summary>
        /// De state (en daarmee ook het gedrag) van een so-genaamd Werkbook-object (dat aanroepbaar is nadat
        /// de state (en daarmee ook het gedrag) van het bovenstaande ExcelApplicationClass-object wordt gedefinieerd).
        /// </summary>
        private Workbook Werkboek;

        /// <summary>
        /// De state (en daarmee ook het gedrag) van een so-genaamd Worksheet-object (dat aanroepbaar is nadat
        /// de state (en daarmee ook het gedrag) van het bovenstaande Workbook-object wordt gedefinieerd).
        /// </summary>
        private Worksheet Sheet;

        #endregion

        #region MODELLEN

        /// <summary>
        /// Gebeurtenis die optreedt wanneer een eigenschap van het venster wijzigt.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// De tooltip die standaard wordt gebruikt als er muisbeweging wordt gedetecteerd boven refvel-, meet- en handmatige invoer.
        /// </summary>
        public StackPanel MeetwaardeTooltip
        {
            get => _meetwaardeTooltip;

            set
            {
                _meetwaardeTooltip = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MeetwaardeTooltip"));
            }
        }

        private StackPanel _meetwaardeTooltip = new StackPanel() { Orientation = Orientation.Vertical };

        /// <summary>
        /// De tooltip die standaard wordt gebruikt als er muisbeweging wordt gedetecteerd boven water-op-straat-infiltratie-invoer.
        /// </summary>
        public StackPanel InfiltratieTooltip
        {
            get => _infiltratieTooltip;

            set
            {
                _infiltratieTooltip = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InfiltratieTooltip"));
            }
        }

        private StackPanel _infiltratieTooltip = new StackPanel() { Orientation = Orientation.Vertical };

        /// <summary>
        /// De tooltip die standaard wordt gebruikt als er muisbeweging wordt gedetecteerd boven NORMEZA-invoer.
        /// </summary>
        public StackPanel NormezaTooltip
        {
            get => _normezaTooltip;

            set
            {
                _normezaTooltip = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NormezaTooltip"));
            }
        }

        private StackPanel _normezaTooltip = new StackPanel() { Orientation = Orientation.Vertical };

        /// <summary>
        /// De gebruiker die op dit moment van de applicatie gebruik maakt.
        /// </summary>
        private Gebruiker Gebruiker = null;

        /// <summary>
        /// Controle op het aantal keer dat de gebruiker geen verbinding kan maken met de database.
        /// </summary>
        private int ToegangGeweigerdAantal = 0;

        /// <summary>
        /// Controle op het aantal keer dat de gebruiker geen toegang heeft tot de standalone versie.
        /// </summary>
        private int StandaloneGeweigerdAantal = 0;

        /// <summary>
        /// De controle op het aantal simulaties.
        /// </summary>
        private SimulatieAantal AantalSimulaties = new SimulatieAantal();

        /// <summary>
        /// Het moment waarop de applicatie is gestart.
        /// </summary>
        private DateTime StartSessie = new DateTime();

        /// <summary>
        /// De taak die de simulaties uitvoert.
        /// </summary>
        private BackgroundWorker OpenThread = new BackgroundWorker() { WorkerSupportsCancellation = true, WorkerReportsProgress = false };

        /// <summary>
        /// Het moment waarop de gebruiker de applicatie heeft bediend.
        /// </summary>
        private DateTime LaatstActief = new DateTime();

        /// <summary>
        /// De aanvankelijke datum die wordt gehanteerd voor het invoeren in een grafiek.
        /// </summary>
        public Int32 MetingDatum
        {
            get => _metingDatum;

            set
            {
                _metingDatum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MetingDatum"));
            }
        }

        private Int32 _metingDatum = 0;

        /// <summary>
        /// De code van de standalone-versie.
        /// </summary>
        private readonly string StandaloneCode = "2021";

        /// <summary>
        /// Variabele die bepaalt of de applicatie in standalone-modus wordt gestart.
        /// </summary>
        private readonly bool Standalone = false;

        /// <summary>
        /// Om te bepalen of de applicatie online of offline wordt gestart.
        /// </summary>
        public bool Online = true;

        /// <summary>
        /// Om te kijken of er een simulatie actief is (dat wordt gewerkt wordt).
        /// </summary>
        public bool SimulatieActief = false;

        /// <summary>
        /// Om te kijken of er uberhaupt aanpassingen zijn gedaan in een simulatie die anders is dan het origineel (zodat de gebruiker niet ondervraagd wordt over het opslaan).
        /// </summary>
        public bool SimulatieGewijzigd = false;

        /// <summary>
        /// Om bij te houden of de oppervlak-gerelateerde parameters nu wel of niet gewijzigd zijn (gedurende overzichtselectie).
        /// </summary>
        private bool OverzichtSelectieGewijzigd = false;

        /// <summary>
        /// Om bij te houden of de oppervlak-gerelateerde parameters nu wel of niet gewijzigd zijn (gedurende standaardparameters-invoer).
        /// </summary>
        private bool StandaardParametersGewijzigd = false;

        /// <summary>
        /// The project or location whose defaults StandaardParametersInlezen read last; they are saved there.
        /// </summary>
        private Project StandaardParametersProject;

        /// <summary>
        /// Om bij te houden of de oppervlak-gerelateerde parameters nu wel of niet gewijzigd zijn (gedurende standaardonderdelen-invoer).
        /// </summary>
        private bool StandaardOnderdelenGewijzigd = false;

        /// <summary>
        /// Om bij te houden of de applicatie een wijziging anders dan standaard handelt (dus een interne wijziging).
        /// </summary>
        public bool WijzigingOverride = false;

        /// <summary>
        /// Om bij te houden of de applicatie een simulatie anders dan standaard handelt (dus een interne wijziging).
        /// </summary>
        public bool SimulatieOverride = false;

        /// <summary>
        /// Om bij te houden of de applicatie een locatie anders dan standaard handelt (dus een interne wijziging).
        /// </summary>
        public bool LocatieOverride = false;

        /// <summary>
        /// De teller die het totaal aantal uit te voeren simulaties bij blijft houden.
        /// </summary>
        private Int32 TotaalSimulatieAantal = 0;

        /// <summary>
        /// De simulatie die op dit moment wordt uitgevoerd.
        /// </summary>
        private Simulatie VoortgangSimulatie = new Simulatie();

        /// <summary>
        /// De simulaties die zijn mislukt.
        /// </summary>
        private ObservableCollection<Simulatie> Mislukt = new ObservableCollection<Simulatie>();

        /// <summary>
        /// Bijhouden of er een put actief is in het overzichtstabblad.
        /// </summary>
        private ToggleSwitch PutActiefSwitch = null;

        /// <summary>
        /// Bijhouden of er een put actief is in het overzichtstabblad.
        /// </summary>
        private ToggleSwitch OverzichtPutActiefSwitch = null;

        /// <summary>
        /// De boolean die bepaalt of deze een simulatie gelopen heeft zonder fouten of met een fout.
        /// </summary>
        private bool SimulatieFout = false;

        /// <summary>
        /// De boolean die bepaalt of een simulatie gebruik heeft gemaakt van onderdelen die zich in een versie vóór 1.8 bevond.
        /// </summary>
        private bool SimulatieOud = false;

        /// <summary>
        /// Het foutbericht dat bij het uitvoeren van een simulatie naar boven is gekomen, zodat de weergave daarvan verzorgt kan worden.
        /// </summary>
        private string SimulatieFoutBericht = string.Empty;

        /// <summary>
        /// Het warningbericht-header dat bij het uitvoeren van een simulatie naar boven is gekomen, zodat de weergave daarvan verzorgt kan worden.
        /// </summary>
        private string SimulatieOudHeader = string.Empty;

        /// <summary>
        /// Het warningbericht dat bij het uitvoeren van een simulatie naar boven is gekomen, zodat de weergave daarvan verzorgt kan worden.
        /// </summary>
        private string SimulatieOudBericht = string.Empty;

        /// <summary>
        /// Opslag van de naam van de geselecteerde pipe.
        /// </summary>
        private string PipeNaam = string.Empty;

        /// <summary>
        /// Het venster waarin een geselecteerd systeem wordt getoond en bewerkt.
        /// </summary>
        public Plattegrond Plattegrond = null;

        /// <summary>
        /// Het venster waarin de resultaatcontrole wordt getoond.
        /// </summary>
        public FoutControle FoutControle = null;

        /// <summary>
        /// Een boolean die aangeeft of de applicatie wordt gebruikt ten behoeve van het uitvoeren van een reeks.
        /// </summary>
        private bool ReeksBerekening = false;

        /// <summary>
        /// De lijst van uit te voeren simulaties.
        /// </summary>
        private ObservableCollection<Simulatie> ReeksSimulatieLijst = new ObservableCollection<Simulatie>();

        /// <summary>
        /// De Stopwatch om gedurende het opstarten van de applicatie te bijhouden hoe de processtappen worden uitgevoerd.
        /// </summary>
        private System.Timers.Timer Stopwatch = new System.Timers.Timer();

        /// <summary>
        /// De bijbehorende gebeurtenissenvenster-Collectie.
        /// </summary>
        public ObservableCollection<Gebeurtenissen> GebeurtenissenWindows = new ObservableCollection<Gebeurtenissen>();

        #endregion

        #region FOUTEN

        /// <summary>
        /// De fouten die optreden bij invoeren en berekenen.
        /// </summary>
        private ObservableCollection<Fout> Fouten = new ObservableCollection<Fout>();

        /// <summary>
        /// Het foutnummer dat wordt gebruikt bij de codering.
        /// </summary>
        private int FoutNummer = 0;

        #endregion

        /// <summary>
        /// Constructor voor de venster- en logica-klasse van de NORMEZA RalsaTec applicatie.
        /// </summary>
        public MainWindow()
        {
            DataContext = ViewModel;

            ViewModel.Input = new InputModel();
            ViewModel.Static = new StaticModel();
            GrafiekParametersVullen();

            // Element 0 of the command-line arguments is the path of the running executable, and
            // only its file name is used as the registry value name below.
            string ProgrammaLocatie = Environment.GetCommandLineArgs()[0];
            string ProgrammaNaam = Path.GetFileName(ProgrammaLocatie);

            try
            {
                RegistryKey Sleutel;
                Sleutel = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION", true);

                if (Sleutel == null)
                {
                    RegistryKey SleutelToevoeging;
                    SleutelToevoeging = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl", true);
                    Sleutel = SleutelToevoeging.CreateSubKey("FEATURE_BROWSER_EMULATION");
                }

                // The embedded browser control looks up this key by executable file name, so
                // renaming the executable makes this setting stop applying until it is written
                // again under the new name. The value is written as a DWORD on every start.
                Sleutel.SetValue(ProgrammaNaam, 10000, RegistryValueKind.DWord);
                Sleutel.Close();
            }
            catch (Exception Fout)
            {
                // A registry failure is only reported and does not stop startup.
                ShowMessage("FOUT", Fout.Message).ConfigureAwait(false);
            }

            try
            {
                // Raising the level to Critical hides the warnings and errors that failed bindings
                // would otherwise write to the trace output. Real binding errors are then also
                // silent.
                System.Diagnostics.PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Critical;
            }
            catch (Exception Fout)
            {
                ShowMessage("FOUT", Fout.Message).ConfigureAwait(false);
            }

            // This works on a copy of the current culture, so the user's number and text formats
            // stay as they are and only the short date pattern becomes year-month-day.
            CultureInfo HuidigeTaalcode = CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.Name);
            HuidigeTaalcode.DateTimeFormat.ShortDatePattern = "yyyy-MM-dd";
            try
            {
                // Only the culture of this thread is replaced. Other threads keep their own
                // culture unless it is set there too.
                System.Threading.Thread.CurrentThread.CurrentCulture = HuidigeTaalcode;
            }
            catch (Exception Fout)
            {
                ShowMessage("FOUT", Fout.Message).ConfigureAwait(false);
            }

            /* Instellingen voorbereiden */
            if (RalsaTec.Properties.Settings.Default.Update == false)
            {
                // Upgrade copies the saved values from an earlier installed version. Once Update
                // is true and saved, the upgrade is skipped on later starts. If Save were left
                // out, every start would upgrade again and could overwrite changes.
                RalsaTec.Properties.Settings.Default.Upgrade();
                RalsaTec.Properties.Settings.Default.Update = true;
                RalsaTec.Properties.Settings.Default.Save();
            }

            /* Inlezen ~ Instellingen */
            ViewModel.Static.Instellingen.ProjectenDirectory = RalsaTec.Properties.Settings.Default.ProjectenDirectory;
            ViewModel.Static.Instellingen.ProevenDirectory = RalsaTec.Properties.Settings.Default.ProevenDirectory;
            // A "default" folder next to the executable overrides the saved default directory. The
            // changed setting is written to disk by the Save further down.
            string EmulatieStandaardDirectory = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "default");
            if (System.IO.Directory.Exists(EmulatieStandaardDirectory))
            {
                RalsaTec.Properties.Settings.Default.DefaultDirectory = EmulatieStandaardDirectory;
            }
            ViewModel.Static.Instellingen.DefaultDirectory = RalsaTec.Properties.Settings.Default.DefaultDirectory;
            ViewModel.Static.Instellingen.RadarToolsDirectory = RalsaTec.Properties.Settings.Default.RadarToolsDirectory;
            ViewModel.Static.Instellingen.GeografischeWeergaveProjecten = RalsaTec.Properties.Settings.Default.GeografischeWeergaveProjecten;
            ViewModel.Static.Instellingen.GeografischeWeergaveProeven = RalsaTec.Properties.Settings.Default.GeografischeWeergaveProeven;
            ViewModel.Static.Instellingen.SchermUitvoer = RalsaTec.Properties.Settings.Default.SchermUitvoer;
            ViewModel.Static.Instellingen.VoortgangsIndicator = RalsaTec.Properties.Settings.Default.VoortgangsIndicator;
            ViewModel.Static.Instellingen.LogBestand = RalsaTec.Properties.Settings.Default.LogBestand;

            /* Inlezen ~ GrafiekInstellingen */
            ViewModel.Static.GrafiekInstellingen.RegulierHoeveelheid = RalsaTec.Properties.Settings.Default.RegulierHoeveelheid;
            ViewModel.Static.GrafiekInstellingen.ExtreemHoeveelheid = RalsaTec.Properties.Settings.Default.ExtreemHoeveelheid;
            ViewModel.Static.GrafiekInstellingen.AangepastHoeveelheid = RalsaTec.Properties.Settings.Default.AangepastHoeveelheid;
            ViewModel.Static.GrafiekInstellingen.ReeksAantal = RalsaTec.Properties.Settings.Default.ReeksAantal;
            ViewModel.Static.GrafiekInstellingen.ReeksVolume = RalsaTec.Properties.Settings.Default.ReeksVolume;
            ViewModel.Static.GrafiekInstellingen.AantalGebieden = RalsaTec.Properties.Settings.Default.AantalGebieden;
            ViewModel.Static.GrafiekInstellingen.ResultaatAs = RalsaTec.Properties.Settings.Default.ResultaatAs;
            ViewModel.Static.GrafiekInstellingen.ReeksResultaatAs = RalsaTec.Properties.Settings.Default.ReeksResultaatAs;
            ViewModel.Static.GrafiekInstellingen.VerloopAs = RalsaTec.Properties.Settings.Default.VerloopAs;
            ViewModel.Static.GrafiekInstellingen.CumulatiefVerloopAs = RalsaTec.Properties.Settings.Default.CumulatiefVerloopAs;
            ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering = RalsaTec.Properties.Settings.Default.GebeurtenissenSortering;
            ViewModel.Static.GrafiekInstellingen.WaterOpStraatGebeurtenissenSortering = RalsaTec.Properties.Settings.Default.WaterOpStraatGebeurtenissenSortering;
            ViewModel.Static.GrafiekInstellingen.DakAsRelatief = RalsaTec.Properties.Settings.Default.DakAsRelatief;
            ViewModel.Static.GrafiekInstellingen.MaaiveldAsRelatief = RalsaTec.Properties.Settings.Default.MaaiveldAsRelatief;
            ViewModel.Static.GrafiekInstellingen.OndergrondAsRelatief = RalsaTec.Properties.Settings.Default.OndergrondAsRelatief;

            /* Gebruiker-gegevens ophalen (of standaardwaarden gebruiken) en opslaan (indien nodig) */
            string ProcessorID = string.Empty;
            try
            {
                // Only the first processor returned is used. If the query fails, ProcessorID stays
                // empty.
                ManagementObjectSearcher VeldenControle = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_processor");
                ManagementObjectCollection VeldenVerzameling = VeldenControle.Get();
                foreach (ManagementObject Veld in VeldenVerzameling)
                {
                    // A missing ProcessorId gives null here, so ToString throws, the catch reports
                    // it, and the ID stays empty.
                    ProcessorID = Veld["ProcessorId"].ToString();
                    break;
                }
            }
            catch (Exception Fout)
            {
                ShowMessage("PROCESSOR ID", Fout.Message).ConfigureAwait(false);
            }
                string MainboardID = string.Empty;
            try
            {
                // Only the first baseboard returned is used. If the query or the ToString call
                // fails, MainboardID stays empty.
                ManagementObjectSearcher VeldenControle = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BaseBoard");
                ManagementObjectCollection VeldenVerzameling = VeldenControle.Get();
                foreach (ManagementObject Veld in VeldenVerzameling)
                {
                    MainboardID = Veld["SerialNumber"].ToString();
                    break;
                }
            }
            catch (Exception Fout)
            {
                ShowMessage("MOEDERBORD ID", Fout.Message).ConfigureAwait(false);
            }
            // The identifier is the baseboard serial followed by the processor ID with no
            // separator. If one query failed, only the other part is stored. If both failed, an
            // empty string is stored.
            RalsaTec.Properties.Settings.Default.GebruikerPID = MainboardID + ProcessorID;
            // This Save also writes the DefaultDirectory set above and the result of any upgrade.
            RalsaTec.Properties.Settings.Default.Save();

            /* Map-wijzigingen doorvoeren */
            string EmulatieInstellingenDirectory = System.IO.Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_instellingen");
            string EmulatieDefaultsDirectory = System.IO.Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_defaults");
            string EmulatieVerdampingenDirectory = System.IO.Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_verdampingen");
            if (System.IO.Directory.Exists(EmulatieInstellingenDirectory)) { System.IO.Directory.Move(EmulatieInstellingenDirectory, EmulatieDefaultsDirectory); }
            // This must follow the rename above, because it looks for "verdamping" inside the
            // "_defaults" folder that the rename may have just created.
            if (System.IO.Directory.Exists(System.IO.Path.Combine(EmulatieDefaultsDirectory, "verdamping"))) { System.IO.Directory.Move(System.IO.Path.Combine(EmulatieDefaultsDirectory, "verdamping"), EmulatieVerdampingenDirectory); }
            if (System.IO.File.Exists(System.IO.Path.Combine(EmulatieDefaultsDirectory, "buien.xml"))) { System.IO.File.Delete(System.IO.Path.Combine(EmulatieDefaultsDirectory, "buien.xml")); }

            // The window's own resources: its tables read their styles from Resources (Style.xaml).
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/RalsaTec;component/src/Style.xaml") });

            /* Inlezen ~ Rekentools */
            // Read before the window is built, so its tool tiles bind to a filled list; without
            // the file the list stays empty and every tool tile stays closed.
            if (!String.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.DefaultDirectory))
            {
                try
                {
                    RekentoolsInlezen(System.IO.Path.Combine(ViewModel.Static.Instellingen.DefaultDirectory, "rekentools.xml"));
                }
                catch (System.IO.IOException Fout)
                {
                    ShowMessage("REKENTOOLS INLEZEN", Fout.Message).ConfigureAwait(false);
                }
            }

            // DataContext, Input and Static are set before the XAML is loaded, so bindings created
            // here find a complete view model at once.
            InitializeComponent();
        }

        /// <summary>
        /// Wordt uitgevoerd zodra het applicatievenster is geladen.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // The static reference is only set once the window has loaded. Code that reads
            // MainWindow.Window before this point gets null or an older window.
            Window = this;

            /* Standaardonderdelen laden */
            DefaultOnderdelenLaden();
            PlattegrondOnderdelenLaden();

            /* Versieweergave van applicatie bepalen */
            Version ApplicatieVersie = Assembly.GetEntryAssembly().GetName().Version;
            ViewModel.Static.Instellingen.VersieNummer = ApplicatieVersie.ToString(2);
            ViewModel.Static.Instellingen.BuildNummer = ApplicatieVersie.Build;
            // Build is read as a number of days and Revision as a number of two-second steps, both
            // counted from the start of 2000. For example, Revision 1800 adds 3600 seconds, which
            // is one hour. This only gives a real build time when the version numbers are
            // generated that way.
            DateTime BuildDatum = new DateTime(2000, 1, 1).Add(new TimeSpan(TimeSpan.TicksPerDay * ApplicatieVersie.Build + TimeSpan.TicksPerSecond * 2 * ApplicatieVersie.Revision));
            VersieBericht.Content += " (" + BuildDatum.ToString("dd/MM/yyyy HH:mm") + ")";

            /* Trigger voor de flyouts zetten */
            Binding Trigger = new Binding() { Source = this, Path = new PropertyPath("Width"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
            BindingOperations.SetBinding(OverzichtGrootFlyout, Flyout.WidthProperty, Trigger);
            BindingOperations.SetBinding(GebiedenGrootFlyout, Flyout.WidthProperty, Trigger);
            BindingOperations.SetBinding(OppervlakGrootFlyout, Flyout.WidthProperty, Trigger);
            BindingOperations.SetBinding(VoorzieningGroepGrootFlyout, Flyout.WidthProperty, Trigger);
            BindingOperations.SetBinding(VoorzieningGrootFlyout, Flyout.WidthProperty, Trigger);
            BindingOperations.SetBinding(VerloopGrootFlyout, Flyout.WidthProperty, Trigger);
            BindingOperations.SetBinding(CumulatiefVerloopGrootFlyout, Flyout.WidthProperty, Trigger);
            BindingOperations.SetBinding(WaterstandGrootFlyout, Flyout.WidthProperty, Trigger);
            BindingOperations.SetBinding(WatervraagGrootFlyout, Flyout.WidthProperty, Trigger);
            BindingOperations.SetBinding(LozingenGrootFlyout, Flyout.WidthProperty, Trigger);
            BindingOperations.SetBinding(MetingenGrootFlyout, Flyout.WidthProperty, Trigger);
            // Each flyout gets the window's view model as its DataContext, so bindings inside the
            // flyouts resolve against the same ViewModel as the main window.
            foreach (Flyout f in WindowFlyouts.Items) { f.DataContext = DataContext; }

            // The simulation detail and floor-plan views start hidden.
            SimulatieDetail.Visibility = Visibility.Collapsed;
            SimulatiePlattegrond.Visibility = Visibility.Collapsed;

            /* Mailadres van gebruiker bepalen en hem eventueel nieuw toevoegen aan de databank */
            if (!Standalone)
            {
                // A missing or blank saved e-mail address is treated as a new user. Any other
                // value is checked as an existing user.
                if (String.IsNullOrWhiteSpace(RalsaTec.Properties.Settings.Default.GebruikerEmail))
                {
                    NieuweGebruiker();
                }
                else
                {
                    ControleerGebruiker();
                }
            }
            else
            {
                try
                {
                    using (WebClient Controle = new WebClient() { Proxy = null })
                    {
                        // Opening the stream is enough to test the connection, and the content is
                        // never read. Any failure, including a missing proxy route, marks the
                        // session offline before verification runs.
                        using (Controle.OpenRead("http://www.google.com"))
                        { }
                    }
                }
                catch (Exception Fout)
                {
                    Online = false;
                    ShowMessage("FOUT", Fout.Message + "\n\n" + Fout.InnerException).ConfigureAwait(false);
                }
                StandaloneVerificatie();
            }

            /* Gegevens ophalen uit standaardomgeving */
            if (!String.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.DefaultDirectory))
            {
                NeerslagReeksenInlezen();
                StandaardBuienInlezen();

                try
                {
                    // Only a missing inloop.xml is caught and reported. Any other exception from
                    // reading it leaves this handler and stops the rest of the loading.
                    InloopInlezen(System.IO.Path.Combine(ViewModel.Static.Instellingen.DefaultDirectory, "inloop.xml"), ViewModel.Static.InloopStandaard, false);
                }
                catch (System.IO.FileNotFoundException Fout)
                {
                    ShowMessage("INLOOP INLEZEN", Fout.Message).ConfigureAwait(false);
                }
            }
            else
            {
                ShowMessage("FOUT", "Geen standaardomgeving geselecteerd.").ConfigureAwait(false);
                ToggleFlyout(0);
            }

            /* Projecten inlezen */
            if (ProjectenDirectoryControleren() == true)
            {
                OpenAlgemeenTabs();
                SluitSpecifiekeTabs();
                ProjectenLaden();
                AangepasteBuienInlezen();
                KleurenschemasInlezen();
                // A colour scheme is selected only when one has the saved code. If none matches,
                // nothing is selected here.
                if (ViewModel.Static.Kleurenschemas.Where(Parameter => Parameter.Code.Equals(RalsaTec.Properties.Settings.Default.KleurenschemaCode)).FirstOrDefault() != null) { KleurenschemaSelecteren(ViewModel.Static.Kleurenschemas.Where(Parameter => Parameter.Code.Equals(RalsaTec.Properties.Settings.Default.KleurenschemaCode)).FirstOrDefault()); }
                PlattegrondOnderdelenInlezen();
            }

            /* Proeven inlezen */
            if (ProevenDirectoryControleren() == true)
            {
                ProevenLaden();
            }

            /* Foutmeldingen inlezen */
            FoutmeldingenInlezen();

            /* Verdampingsbestanden inlezen */
            VerdampingenInlezen();
        }

    }
}
