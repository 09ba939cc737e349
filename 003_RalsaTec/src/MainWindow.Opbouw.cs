/*
 * Builds the main window's whole interface in code. Title-bar buttons, flyouts and thirteen
 * top-level tabs are created, bound to view-model paths starting with Static. or Input., and wired
 * to their handlers as they are made. Each *Opbouwen method keeps in the internal fields the
 * controls that other methods need, and appends one TabItem to Menu, so call order fixes each
 * tab's index. The helpers at the end each create one control and attach a single handler, so most
 * wiring happens at creation. Menu must exist before the tab builders run, WindowFlyouts before
 * any GrootFlyout call, and GeslotenStarten must come last because it reads fields those builders
 * assign.
 */
using MahApps.Metro.Controls;
using Microsoft.Maps.MapControl.WPF;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;

namespace RalsaTec
{
    /// <summary>
    /// Opbouw van het hoofdvenster: de onderdelen en hun gebeurtenissen.
    /// </summary>
    public partial class MainWindow
    {
        #region Onderdelen
        /// <summary>
        /// Defaults, Exporteer and Animatie are kept as fields, unlike the six other title-bar
        /// buttons, because GeslotenStarten disables exactly these three.
        /// </summary>
        internal Button Defaults;
        internal Button Exporteer;
        internal Button Animatie;
        /// <summary>
        /// The same object as the window's Flyouts. Besides the six small flyouts added directly,
        /// every GrootFlyout call appends one more to the end of its items.
        /// </summary>
        internal FlyoutsControl WindowFlyouts;
        internal ToggleSwitch GeografischeWeergaveProjectenToggle;
        internal ToggleSwitch GeografischeWeergaveProevenToggle;
        internal TabControl InloopControl;
        internal DataGrid InloopStandaardTabel;
        internal TabItem InloopAangepast;
        internal DataGrid InloopAangepastTabel;
        /// <summary>
        /// The first three sliders report to BuienSliderUpdaten and the last three to
        /// ResultatenSliderUpdaten; all six sit together in the third flyout.
        /// </summary>
        internal Slider RegulierHoeveelheidSlider;
        internal Slider ExtreemHoeveelheidSlider;
        internal Slider AangepastHoeveelheidSlider;
        internal Slider ReeksAantalSlider;
        internal Slider ReeksVolumeSlider;
        internal Slider FlyoutGroepenSlider;
        internal TabControl DefaultsControl;
        internal TabControl OnderdelenControl;
        internal Flyout TabellenFlyout;
        internal DataGrid OverzichtKolommenTabel;
        internal DataGrid ResultaatKolommenTabel;
        internal Flyout OverzichtGrootFlyout;
        internal Flyout GebiedenGrootFlyout;
        internal Flyout OppervlakGrootFlyout;
        internal Flyout VoorzieningGroepGrootFlyout;
        internal Flyout VoorzieningGrootFlyout;
        internal Flyout VerloopGrootFlyout;
        internal Flyout CumulatiefVerloopGrootFlyout;
        internal Flyout WaterstandGrootFlyout;
        internal Flyout WatervraagGrootFlyout;
        internal Flyout LozingenGrootFlyout;
        /// <summary>
        /// Shares DebietGrafiekTekenen with DebietCanvas, so one drawing routine serves both the
        /// tab and its enlarged view.
        /// </summary>
        internal Canvas LozingenGrootCanvas;
        internal Flyout MetingenGrootFlyout;
        /// <summary>
        /// Shares MeetwaardenGrafiekTekenen with MeetwaardenCanvas, the canvas on the
        /// measuring-point tab.
        /// </summary>
        internal Canvas MetingenGrootCanvas;
        /// <summary>
        /// SelectionChanged is a bubbling routed event, so MenuItemChanged also receives selection
        /// changes from nested tab controls, tables and pickers inside the menu's tabs, unless a
        /// handler below marks them handled.
        /// </summary>
        internal TabControl Menu;
        internal TabItem Rekentool;
        internal Label WelkomStatus;
        internal TextBlock WelkomBericht;
        internal Label UpdateBericht;
        internal Label VersieBericht;
        internal Tile ProjectenTegel;
        internal Tile InfoTegel;
        internal Tile NeerslagreeksenTegel;
        internal Tile VerdampingenTegel;
        internal Tile BuienTegel;
        internal Tile ProevenTegel;
        internal TabItem Projecten;
        internal TreeView ProjectenBoom;
        internal GroupBox ProjectenScherm;
        /// <summary>
        /// SimulatieLaag is the map's child layer, so whatever is drawn on the map goes into that
        /// layer.
        /// </summary>
        internal Map SimulatieKaart;
        internal MapLayer SimulatieLaag;
        internal Label SimulatieKaartOffline;
        internal DataGrid SimulatieTabel;
        internal TextBox Logboek;
        internal Image ModelType;
        internal TabItem Proeven;
        internal TreeView ProevenBoom;
        internal Map LocatieKaart;
        internal MapLayer LocatieLaag;
        internal Label LocatieKaartOffline;
        internal TabControl LocatieControl;
        internal TabItem ProefOverzicht;
        internal Label OverzichtSysteemKaartLeeg;
        internal ContentControl OverzichtSysteemKaartContent;
        internal TabItem Lozingen;
        internal TabControl LozingControl;
        internal TabItem LozingOverzicht;
        internal DataGrid LozingenTabel;
        internal GroupBox DebietGroupBox;
        internal Canvas DebietCanvas;
        internal TabItem Metingen;
        internal TabControl MeetpuntControl;
        internal TabItem MeetpuntOverzicht;
        internal DataGrid MeetpuntenTabel;
        internal Label MeetpuntKaartLeeg;
        internal ContentControl MeetpuntKaartContent;
        internal Grid MetingSliderContainer;
        internal Slider MetingSlider;
        internal ScrollViewer MeetwaardenScrollViewer;
        internal Canvas MeetwaardenCanvas;
        internal TabControl FotoControl;
        internal TabItem ProefLocatie;
        internal Label SysteemKaartLeeg;
        internal ContentControl SysteemKaartContent;
        internal DataGrid SysteemTabel;
        internal TabItem NeerslagReeksen;
        internal TabControl NeerslagReeksenControl;
        internal TabControl OnlineNeerslagReeksenControl;
        internal TabItem Verdampingen;
        internal TabControl VerdampingControl;
        internal TabItem VerdampingToevoegen;
        internal TabItem VerdampingenOverzicht;
        internal DataGrid VerdampingenOverzichtTabel;
        internal Canvas VerdampingCanvas;
        internal TabItem Buien;
        internal TabControl BuiTypeControl;
        internal DataGrid AangepasteBuienTabel;
        internal TabItem OnlineAangepasteBuien;
        internal DataGrid OnlineBuiTabel;
        internal Canvas OnlineBuiCanvas;
        internal Map OnlineBuiMap;
        internal Label OnlineBuiMapOffline;
        internal TabControl RegulierBuiControl;
        internal TabControl ExtreemBuiControl;
        internal TabItem BuiAangepast;
        internal TabControl AangepastBuiControl;
        internal TabItem Simulatie;
        internal TabControl AfvoerendOppervlak;
        internal Grid SnelkeuzeOppervlakken;
        internal Grid StandaardOppervlakken;
        internal Grid AangepasteOppervlakken;
        internal DataGrid VoorzieningenTabel;
        /// <summary>
        /// SimulatieInstellingen fills these four through out parameters, and two more sets
        /// (Detail, Plattegrond) are filled the same way. All three sets bind the same Input paths,
        /// so the three simulation tabs edit one set of values.
        /// </summary>
        internal SplitButton NeerslagReeksSet;
        internal SplitButton NeerslagReeksCode;
        internal SplitButton VerdampingsReeksCode;
        internal Label AangepasteBuienAantal;
        internal TabItem SimulatieDetail;
        internal Grid OnderdeelControl;
        internal GroupBox GegevensGroupBox;
        internal MetroTabControl GegevensControl;
        internal TabControl SimulatieDetailPaginaTab;
        internal Canvas SchematiseringCanvas;
        internal Grid OverzichtGrid;
        internal Label LocatieLeeg;
        internal ContentControl LocatieContent;
        internal Label LocatieOffline;
        internal SplitButton NeerslagReeksSetDetail;
        internal SplitButton NeerslagReeksCodeDetail;
        internal SplitButton VerdampingsReeksCodeDetail;
        internal Label AangepasteBuienAantalDetail;
        internal TabItem SimulatiePlattegrond;
        internal Canvas NoordZuidCanvas;
        internal Canvas OostWestCanvas;
        internal SplitButton NeerslagReeksSetPlattegrond;
        internal SplitButton NeerslagReeksCodePlattegrond;
        internal SplitButton VerdampingsReeksCodePlattegrond;
        internal Label AangepasteBuienAantalPlattegrond;
        internal TabItem Waterbalans;
        internal TabControl WaterbalansControl;
        internal TabItem WaterbalansOverzicht;
        internal DataGrid OverzichtTabel;
        internal TabControl GrafiekenControl;
        internal TabItem AbsoluutTab;
        /// <summary>
        /// Both overview graphs are the same control; only Procentueel = true on the second one
        /// differs.
        /// </summary>
        internal OverzichtGrafiek AbsoluutOverzicht;
        internal TabItem ProcentueelTab;
        internal OverzichtGrafiek ProcentueelOverzicht;
        internal Grid TijdstipSliderGrid;
        internal Grid SliderContainer;
        internal Slider TijdstipSlider;
        internal TabControl ReguliereBuienTabControl;
        internal TabControl ExtremeBuienTabControl;
        internal TabItem AangepasteBuienTab;
        internal TabControl AangepasteBuienTabControl;
        internal TabItem LozingTab;
        internal TabControl LozingTabControl;
        internal TabItem Stoffenbalans;
        internal TabControl StoffenControl;
        internal TabControl StoffenReguliereBuienTabControl;
        internal TabControl StoffenExtremeBuienTabControl;
        internal TabItem StoffenAangepasteBuienTab;
        internal TabControl StoffenAangepasteBuienTabControl;
        internal TabItem Info;
        internal TabItem Voorwaarden;
        /// <summary>
        /// The only input on the terms tab besides the accept and decline buttons placed after it.
        /// </summary>
        internal CheckBox Mailing;
        #endregion

        #region Opbouw
        /// <summary>Bouwt alle onderdelen van het hoofdvenster op en koppelt hun gebeurtenissen.</summary>
        public void InitializeComponent()
        {
            // Het venster zelf
            Name = "RalsaTec";
            Loaded += WindowLoaded;
            Closing += Afsluiten;
            KeyDown += ControlHelpStart;
            KeyUp += ControlHelpEind;
            PreviewKeyDown += ResultaatHotkeys;
            PreviewMouseDown += WindowsSluiten;

            // Knoppen in de titelbalk
            Defaults = Knop(OpenDefaultsFlyout);
            Exporteer = Knop(ExportSelecteren);
            Animatie = Knop(AnimatieAanmaken);
            RightWindowCommands = new WindowCommands();
            RightWindowCommands.Items.Add(Knop(OpenHotkeyFlyout));
            RightWindowCommands.Items.Add(Knop(OpenInstellingenFlyout));
            RightWindowCommands.Items.Add(Knop(OpenInloopFlyout));
            RightWindowCommands.Items.Add(Defaults);
            RightWindowCommands.Items.Add(Knop(OpenOnderdelenFlyout));
            RightWindowCommands.Items.Add(Knop(OpenTabellenFlyout));
            RightWindowCommands.Items.Add(Knop(OpenGrafiekenFlyout));
            RightWindowCommands.Items.Add(Exporteer);
            RightWindowCommands.Items.Add(Animatie);

            FlyoutsOpbouwen();

            Menu = new TabControl();
            Menu.SelectionChanged += MenuItemChanged;
            Content = Menu;

            RekentoolOpbouwen();
            ProjectenOpbouwen();
            ProevenOpbouwen();
            NeerslagReeksenOpbouwen();
            VerdampingenOpbouwen();
            BuienOpbouwen();
            SimulatieOpbouwen();
            SimulatieDetailOpbouwen();
            SimulatiePlattegrondOpbouwen();
            WaterbalansOpbouwen();
            StoffenbalansOpbouwen();
            InfoOpbouwen();
            VoorwaardenOpbouwen();

            GeslotenStarten();
        }

        /// <summary>
        /// Alles wat een controle opent, begint dicht: de tabbladen en tegels van de rekentool
        /// opent OpenRalsatec na het inloggen, de algemene tabbladen OpenAlgemeenTabs bij een geldige
        /// projectenmap, de standaardwaarden een geselecteerd project of proef, en de simulatie- en
        /// resultaattabbladen, export en animatie het openen van een simulatie.
        /// </summary>
        private void GeslotenStarten()
        {
            // Of the thirteen menu tabs, only Proeven and Voorwaarden are left enabled here.
            // InloopAangepast is not a Menu tab but the second tab of the runoff flyout. Any null
            // field in this array would throw, which is why this runs after every builder.
            foreach (TabItem Tab in new[] { Rekentool, Projecten, Info, NeerslagReeksen, Verdampingen, Buien, Simulatie, SimulatieDetail, SimulatiePlattegrond, Waterbalans, Stoffenbalans, InloopAangepast })
            {
                // Disabling a TabItem also stops the user from selecting it.
                Tab.IsEnabled = false;
            }

            // The same look as a closed calculation tool (Rekentool.Alpha); OpenRalsatec sets 1.
            foreach (Tile Tegel in new[] { ProjectenTegel, ProevenTegel, NeerslagreeksenTegel, VerdampingenTegel, BuienTegel })
            {
                // InfoTegel is not in this list, so it alone of the six subtool tiles stays
                // enabled and fully opaque from the start.
                Tegel.IsEnabled = false;
                // 0.3 matches the fallback opacity that RekentoolTegel gives a tool tile without a
                // tool.
                Tegel.Opacity = 0.3;
            }

            // The six other title-bar buttons stay enabled, so their flyouts can be opened before
            // anything is loaded.
            Defaults.IsEnabled = false;
            Exporteer.IsEnabled = false;
            Animatie.IsEnabled = false;
        }

        /// <summary>
        /// After the seven indexed flyouts named below, the GrootFlyout calls for the eleven large
        /// views add indexes 7 to 17 in their call order, giving eighteen flyouts in all.
        /// </summary>
        private void FlyoutsOpbouwen()
        {
            // FlyoutsControl is created and assigned to Flyouts first, because GrootFlyout further
            // down adds each large flyout to WindowFlyouts and would fail on a null collection. No
            // GrootFlyout call may run before this line. The order of the flyouts is the index that
            // the Open*Flyout handlers toggle: 0 settings, 1 runoff, 2 graph sliders, 3 hotkeys,
            // 4 defaults, 5 components, 6 tables.
            WindowFlyouts = new FlyoutsControl();
            Flyouts = WindowFlyouts;

            // Instellingen
            // The toggles and the three axis boxes show and set their settings; WeergaveParametersOpslaan
            // tells the toggles apart by name.
            GeografischeWeergaveProjectenToggle = new ToggleSwitch { Name = "GeografischeWeergaveProjectenToggle" };
            GeografischeWeergaveProjectenToggle.SetBinding(ToggleSwitch.IsCheckedProperty, new Binding("Static.Instellingen.GeografischeWeergaveProjecten"));
            GeografischeWeergaveProjectenToggle.IsCheckedChanged += WeergaveParametersOpslaan;
            GeografischeWeergaveProevenToggle = new ToggleSwitch { Name = "GeografischeWeergaveProevenToggle" };
            GeografischeWeergaveProevenToggle.SetBinding(ToggleSwitch.IsCheckedProperty, new Binding("Static.Instellingen.GeografischeWeergaveProeven"));
            GeografischeWeergaveProevenToggle.IsCheckedChanged += WeergaveParametersOpslaan;
            // Three directory buttons and the two display toggles come first; the three axis text
            // boxes are appended after them by the loop.
            var instellingen = Paneel(
                Knop(SelecteerProjectenDirectory),
                Knop(SelecteerProevenDirectory),
                Knop(SelecteerRadarToolsDirectory),
                GeografischeWeergaveProjectenToggle,
                GeografischeWeergaveProevenToggle);
            // Each axis text box uses UpdateSourceTrigger.PropertyChanged, so every keystroke is
            // written to GrafiekInstellingen, and TextChanged also runs DoorsnedeParametersOpslaan
            // for it.
            foreach (string As in new[] { "DakAsRelatief", "MaaiveldAsRelatief", "OndergrondAsRelatief" })
            {
                var tekstvak = Tekstvak(DoorsnedeParametersOpslaan);
                tekstvak.SetBinding(TextBox.TextProperty, new Binding("Static.GrafiekInstellingen." + As) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                instellingen.Children.Add(tekstvak);
            }
            WindowFlyouts.Items.Add(new Flyout { Content = instellingen });

            // Inloop
            InloopStandaardTabel = Tabel("Static.InloopStandaard");
            // The standard runoff table reads a Static path, whereas the custom one reads from
            // Input, so its rows belong to the loaded simulation.
            InloopAangepastTabel = Tabel("Input.InloopAangepast");
            // Selecting cells in the custom table runs InloopSelecteren; the standard table has no
            // selection handler.
            InloopAangepastTabel.SelectedCellsChanged += InloopSelecteren;
            // The custom tab holds its table and the five buttons that create, import, copy,
            // change and delete a custom surface.
            InloopAangepast = new TabItem
            {
                Content = Paneel(
                    InloopAangepastTabel,
                    Paneel(
                        Knop(OppervlakAangepastAanmaken),
                        Knop(OppervlakAangepastImporteren),
                        Knop(OppervlakAangepastKopieren),
                        Knop(OppervlakAangepastWijzigen),
                        Knop(OppervlakAangepastVerwijderen)))
            };
            // Standard surfaces are the first tab and custom ones the second; only the second one
            // is disabled at start.
            InloopControl = Tabs(new TabItem { Content = InloopStandaardTabel }, InloopAangepast);
            WindowFlyouts.Items.Add(new Flyout { Content = InloopControl });

            // Schuifregelaars voor buien en resultaten
            RegulierHoeveelheidSlider = Schuif(BuienSliderUpdaten);
            ExtreemHoeveelheidSlider = Schuif(BuienSliderUpdaten);
            AangepastHoeveelheidSlider = Schuif(BuienSliderUpdaten);
            ReeksAantalSlider = Schuif(ResultatenSliderUpdaten);
            ReeksVolumeSlider = Schuif(ResultatenSliderUpdaten);
            FlyoutGroepenSlider = Schuif(ResultatenSliderUpdaten);
            // Runs once all six slider fields are assigned and before their flyout is added.
            GrafiekSchuivenKoppelen();
            WindowFlyouts.Items.Add(new Flyout
            {
                Content = Paneel(
                    RegulierHoeveelheidSlider,
                    ExtreemHoeveelheidSlider,
                    AangepastHoeveelheidSlider,
                    ReeksAantalSlider,
                    ReeksVolumeSlider,
                    FlyoutGroepenSlider)
            });

            // Sneltoetsen
            WindowFlyouts.Items.Add(new Flyout
            {
                Content = Paneel(
                    new TextBlock { Text = "Ctrl (ingedrukt): helpcursor" },
                    new TextBlock { Text = "pijl links: vergrote grafiek van het resultaat" },
                    new TextBlock { Text = "pijl rechts: vergrote weergave sluiten" })
            });

            // Standaardwaarden
            DefaultsControl = new TabControl();
            // ClosingFinished is raised after the flyout's closing finishes, so
            // DefaultsFlyoutSluiten runs once the flyout is shut, not when closing begins.
            var defaultsFlyout = new Flyout { Content = DefaultsControl };
            defaultsFlyout.ClosingFinished += DefaultsFlyoutSluiten;
            WindowFlyouts.Items.Add(defaultsFlyout);

            // Onderdelen
            OnderdelenControl = new TabControl();
            var onderdelenFlyout = new Flyout { Content = OnderdelenControl };
            // Same pattern as the defaults flyout: OnderdelenFlyoutSluiten runs after this flyout
            // has finished closing.
            onderdelenFlyout.ClosingFinished += OnderdelenFlyoutSluiten;
            WindowFlyouts.Items.Add(onderdelenFlyout);

            // Tabellen
            OverzichtKolommenTabel = KolommenTabel("OverzichtKolommen", new OverzichtKolommen().Volgorde);
            // Both column tables share KolommenTabelWijzigen; because SelectionChanged bubbles, it
            // also reaches Menu's handler unless marked handled.
            OverzichtKolommenTabel.SelectionChanged += KolommenTabelWijzigen;
            ResultaatKolommenTabel = KolommenTabel("ResultaatKolommen", new ResultaatKolommen().Volgorde);
            ResultaatKolommenTabel.SelectionChanged += KolommenTabelWijzigen;
            // Built with GrootFlyout, so the tables flyout becomes index 6 and also closes through
            // ZoomFlyOutDicht.
            TabellenFlyout = GrootFlyout(Paneel(OverzichtKolommenTabel, ResultaatKolommenTabel));

            // Grote weergaven: each holds its graph as the only child of a Grid, where
            // TijdstipAanpassen and the graphs themselves look for it. They enlarge the graphs of a
            // result tab, one per chart tab and in the same order (ResultaatTab.GrafiekVergroten).
            OverzichtGrootFlyout = GrootFlyout(Rooster(new SysteemGrafiek(), SysteemGrafiek.ResultaatNummerProperty));
            GebiedenGrootFlyout = GrootFlyout(Rooster(new GebiedenGrafiek(), GebiedenGrafiek.ResultaatNummerProperty));
            OppervlakGrootFlyout = GrootFlyout(Rooster(new OppervlakkenGrafiek(), GrafiekBasis.ResultaatNummerProperty));
            VoorzieningGroepGrootFlyout = GrootFlyout(Rooster(new VoorzieningGroepenGrafiek(), VoorzieningGroepenGrafiek.ResultaatNummerProperty));
            VoorzieningGrootFlyout = GrootFlyout(Rooster(new VoorzieningenGrafiek(), GrafiekBasis.ResultaatNummerProperty));
            VerloopGrootFlyout = GrootFlyout(Rooster(new VerloopGrafiek(), GrafiekBasis.ResultaatNummerProperty));
            CumulatiefVerloopGrootFlyout = GrootFlyout(Rooster(new CumulatiefVerloopGrafiek(), CumulatiefVerloopGrafiek.ResultaatNummerProperty));
            WaterstandGrootFlyout = GrootFlyout(Rooster(new WaterstandGrafiek(), WaterstandGrafiek.ResultaatNummerProperty));
            WatervraagGrootFlyout = GrootFlyout(Rooster(new WatervraagGrafiek(), GrafiekBasis.ResultaatNummerProperty));
            // Unlike DebietCanvas, this canvas gets no fixed height; it takes its height from the
            // ScrollViewer below.
            LozingenGrootCanvas = Tekenvlak(DebietGrafiekTekenen);
            // With vertical scrolling disabled the ScrollViewer measures the canvas at its own
            // height, while Auto horizontally lets the drawing grow wider than the flyout and
            // scroll.
            LozingenGrootFlyout = GrootFlyout(new ScrollViewer { Content = LozingenGrootCanvas, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Disabled });
            MetingenGrootCanvas = Tekenvlak(MeetwaardenGrafiekTekenen);
            // Both drawings size their canvas from the ScrollViewer around it.
            MetingenGrootFlyout = GrootFlyout(new ScrollViewer { Content = MetingenGrootCanvas, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Disabled });
        }

        /// <summary>
        /// Builds the start tab, Menu index 0.
        /// </summary>
        private void RekentoolOpbouwen()
        {
            // The four status texts are created empty here; this method gives them no binding or
            // text.
            WelkomStatus = new Label();
            WelkomBericht = new TextBlock();
            UpdateBericht = new Label();
            VersieBericht = new Label();

            var filterTegels = new WrapPanel();
            // The twelve filter tiles share one click handler, which finds the tool by the tile's
            // Title: tile i shows calculation tool i.
            for (int i = 0; i < 12; i++)
                filterTegels.Children.Add(RekentoolTegel(FilterSelecteren, i));

            // Each subtool tile's Title is the lowercase name passed here, which is also the name
            // of its image under images/.
            ProjectenTegel = Subtegel(SubtoolSelecteren, "projecten");
            InfoTegel = Subtegel(SubtoolSelecteren, "info");
            NeerslagreeksenTegel = Subtegel(SubtoolSelecteren, "neerslagreeksen");
            VerdampingenTegel = Subtegel(SubtoolSelecteren, "verdampingen");
            BuienTegel = Subtegel(SubtoolSelecteren, "buien");
            ProevenTegel = Subtegel(SubtoolSelecteren, "proeven");

            // Everything on the start tab sits in one vertical StackPanel, the filter tiles and
            // the six subtool tiles last.
            Rekentool = new TabItem
            {
                Content = Paneel(
                    Knop(StartpaginaInfoOpenen),
                    WelkomStatus,
                    WelkomBericht,
                    UpdateBericht,
                    VersieBericht,
                    filterTegels,
                    Paneel(ProjectenTegel, InfoTegel, NeerslagreeksenTegel, VerdampingenTegel, BuienTegel, ProevenTegel))
            };
            // Added first, so Rekentool is Menu index 0.
            Menu.Items.Add(Rekentool);
        }

        /// <summary>
        /// Builds the projects tab, Menu index 1.
        /// </summary>
        private void ProjectenOpbouwen()
        {
            // A second set of twelve tool tiles. They bind to the same Static.Rekentools entries
            // as the filter tiles, so both sets enable together, but clicks go to
            // RekentoolSelecteren.
            var rekentoolTegels = new WrapPanel();
            for (int i = 0; i < 12; i++)
                rekentoolTegels.Children.Add(RekentoolTegel(RekentoolSelecteren, i));

            // Changing the selected project node runs ProjectSelecteren.
            ProjectenBoom = new TreeView();
            ProjectenBoom.SelectedItemChanged += ProjectSelecteren;

            // The layer is created first so the map's Children can receive it on the next lines.
            SimulatieLaag = new MapLayer();
            SimulatieKaart = new Map();
            // Each map follows its switch in the settings; offline, OpenRalsatec collapses both.
            SimulatieKaart.SetBinding(VisibilityProperty, new Binding("Static.Instellingen.GeografischeWeergaveProjecten") { Converter = new BoolVisibilityConverter() });
            SimulatieKaart.Children.Add(SimulatieLaag);
            // The offline label sits beside the map in the same panel; nothing here sets which of
            // the two shows.
            SimulatieKaartOffline = new Label();

            SimulatieTabel = new DataGrid();
            // Selecting cells in the simulation table runs SimulatieSelecteren.
            SimulatieTabel.SelectedCellsChanged += SimulatieSelecteren;

            Logboek = new TextBox();
            // The project log is saved when the box loses focus, not on each keystroke, and this
            // box has no binding.
            Logboek.LostFocus += LogboekOpslaan;
            ModelType = new Image();

            // Groups the map, the simulation table, its eight simulation buttons, the log and the
            // model image.
            ProjectenScherm = new GroupBox
            {
                Content = Paneel(
                    SimulatieKaart,
                    SimulatieKaartOffline,
                    SimulatieTabel,
                    Paneel(
                        Knop(SimulatiesUitvoeren),
                        Knop(SimulatiesExporteren),
                        Knop(GebeurtenissenExporten),
                        Knop(SimulatieAanmaken),
                        Knop(SimulatieKopieren),
                        Knop(SimulatieAanpassen),
                        Knop(SimulatieVerwijderen),
                        Knop(SimulatieOpenen)),
                    Logboek,
                    ModelType)
            };

            Projecten = new TabItem
            {
                Content = Paneel(
                    rekentoolTegels,
                    ProjectenBoom,
                    Paneel(
                        Knop(ProjectGroepAanmaken),
                        Knop(ProjectAanmaken),
                        Knop(ProjectWijzigen),
                        Knop(ProjectVerwijderen)),
                    ProjectenScherm,
                    Knop(ProjectenInfoOpenen))
            };
            // Projecten is Menu index 1.
            Menu.Items.Add(Projecten);
        }

        /// <summary>
        /// Builds the test tab, Menu index 2, with its four location tabs.
        /// </summary>
        private void ProevenOpbouwen()
        {
            ProevenBoom = new TreeView();
            // Changing the selected test node runs ProefSelecteren.
            ProevenBoom.SelectedItemChanged += ProefSelecteren;

            LocatieLaag = new MapLayer();
            LocatieKaart = new Map();
            // Follows the test switch in the settings flyout, as SimulatieKaart follows the
            // project switch.
            LocatieKaart.SetBinding(VisibilityProperty, new Binding("Static.Instellingen.GeografischeWeergaveProeven") { Converter = new BoolVisibilityConverter() });
            LocatieKaart.Children.Add(LocatieLaag);
            LocatieKaartOffline = new Label();

            // Overzicht van de proef
            OverzichtSysteemKaartLeeg = new Label();
            OverzichtSysteemKaartContent = new ContentControl();
            // The overview tab holds only the empty-map label and a content host.
            ProefOverzicht = new TabItem { Content = Paneel(OverzichtSysteemKaartLeeg, OverzichtSysteemKaartContent) };

            // Lozingen
            LozingenTabel = Tabel("Static.Instellingen.LocatieSelectie.Lozingen");
            // Plain selection runs SelecteerLozingTabel; a double-click on a row runs
            // SelecteerLozing through the row style set next.
            LozingenTabel.SelectionChanged += SelecteerLozingTabel;
            // RijOpenen replaces the table's RowStyle, so any earlier row style would be lost.
            RijOpenen(LozingenTabel, SelecteerLozing);
            DebietCanvas = Tekenvlak(DebietGrafiekTekenen);
            // A Paneel and a ScrollViewer give a canvas no height, so each graph in one has its own.
            DebietCanvas.Height = 200;
            // The discharge graph widens its canvas for a long discharge and measures it against
            // the ScrollViewer around it.
            DebietGroupBox = new GroupBox { Content = new ScrollViewer { Content = DebietCanvas, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto } };
            LozingOverzicht = new TabItem
            {
                Content = Paneel(
                    LozingenTabel,
                    Paneel(Knop(LozingWijzigen), Knop(LozingVerwijderen)),
                    DebietGroupBox)
            };
            // LozingControl starts with only its overview tab; LozingSelecteren runs when its
            // selection changes.
            LozingControl = Tabs(LozingOverzicht);
            LozingControl.SelectionChanged += LozingSelecteren;
            // Lozingen is the third location tab; its two buttons sit above the discharge tab
            // control.
            Lozingen = new TabItem
            {
                Content = Paneel(
                    Paneel(Knop(LozingenOverzichtSelecteren), Knop(NieuweLozing)),
                    LozingControl)
            };

            // Metingen
            MeetpuntenTabel = Tabel("Static.Instellingen.LocatieSelectie.Meetpunten");
            // SourceUpdated is raised only for bindings that set NotifyOnSourceUpdated, as the
            // tick that shows a point in the values chart does.
            MeetpuntenTabel.AutoGenerateColumns = false;
            MeetpuntenTabel.Columns.Add(new DataGridCheckBoxColumn { Header = "zichtbaar", Binding = new Binding("Zichtbaar") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, NotifyOnSourceUpdated = true } });
            // Only the visibility tick is editable; code and description are read-only.
            MeetpuntenTabel.Columns.Add(new DataGridTextColumn { Header = "code", Binding = new Binding("Code"), IsReadOnly = true });
            MeetpuntenTabel.Columns.Add(new DataGridTextColumn { Header = "omschrijving", Binding = new Binding("Omschrijving"), IsReadOnly = true });
            // Runs only for the tick column, the single binding here with NotifyOnSourceUpdated.
            MeetpuntenTabel.SourceUpdated += MeetpuntZichtbaarAanpassen;
            // A double-click on a measuring-point row runs SelecteerMeetpunt.
            RijOpenen(MeetpuntenTabel, SelecteerMeetpunt);
            MeetpuntKaartLeeg = new Label();
            MeetpuntKaartContent = new ContentControl();

            // The slider is wrapped in a Grid container that this class keeps as a field alongside
            // the slider.
            MetingSlider = new Slider();
            MetingSlider.ValueChanged += MetingDatumAanpassen;
            MetingSliderContainer = new Grid();
            MetingSliderContainer.Children.Add(MetingSlider);

            // A fixed height of 200 as with the other graph canvases; the redraw runs on each size
            // change.
            MeetwaardenCanvas = Tekenvlak(MeetwaardenGrafiekTekenen);
            MeetwaardenCanvas.Height = 200;
            // PreviewMouseMove tunnels, so MeetwaardenHoverPoint sees each move over the canvas
            // before child elements do.
            MeetwaardenCanvas.PreviewMouseMove += MeetwaardenHoverPoint;
            MeetwaardenScrollViewer = new ScrollViewer { Content = MeetwaardenCanvas, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto };
            // The same handler serves the slider's ValueChanged and this ScrollChanged, so
            // MetingDatumAanpassen must accept an argument type common to both, such as
            // RoutedEventArgs.
            MeetwaardenScrollViewer.ScrollChanged += MetingDatumAanpassen;

            var locatieLogboek = new TextBox();
            // TextBox.Text binds two-way by default and writes back when the box loses focus, the
            // same event that runs LocatieLogboekOpslaan.
            locatieLogboek.SetBinding(TextBox.TextProperty, "Static.Instellingen.LocatieSelectie.Logboek");
            locatieLogboek.LostFocus += LocatieLogboekOpslaan;
            // Created empty here; this method adds no photo tabs.
            FotoControl = new TabControl();

            // The overview stacks the points table, map, buttons, date slider, values chart, log
            // and the photo tabs.
            MeetpuntOverzicht = new TabItem
            {
                Content = Paneel(
                    MeetpuntenTabel,
                    MeetpuntKaartLeeg,
                    MeetpuntKaartContent,
                    Paneel(Knop(MeetpuntWijzigen), Knop(MeetpuntVerwijderen)),
                    MetingSliderContainer,
                    MeetwaardenScrollViewer,
                    locatieLogboek,
                    Knop(NieuweFotoGroep),
                    FotoControl)
            };
            // MeetpuntControl starts with only its overview tab.
            MeetpuntControl = Tabs(MeetpuntOverzicht);
            Metingen = new TabItem
            {
                Content = Paneel(
                    Paneel(Knop(MeetpuntenOverzichtSelecteren), Knop(NieuwMeetpunt)),
                    MeetpuntControl)
            };

            // Locatie van de proef
            SysteemKaartLeeg = new Label();
            SysteemKaartContent = new ContentControl();
            // Two-way, so SysteemAanmaken can push the table's source back with UpdateSource.
            SysteemTabel = Tabel("Static.Instellingen.LocatieSelectie.Simulaties", BindingMode.TwoWay);
            // Selecting cells in the system table runs SysteemSelecteren.
            SysteemTabel.SelectedCellsChanged += SysteemSelecteren;
            // The location tab shows the system map, the table and six system buttons.
            ProefLocatie = new TabItem
            {
                Content = Paneel(
                    SysteemKaartLeeg,
                    SysteemKaartContent,
                    SysteemTabel,
                    Paneel(
                        Knop(SystemenUitvoeren),
                        Knop(SysteemAanmaken),
                        Knop(SysteemKopieren),
                        Knop(SysteemAanpassen),
                        Knop(SysteemVerwijderen),
                        Knop(SysteemOpenen)))
            };

            // The tab order here fixes the index of each location tab: SelecteerLozing opens 2 and
            // SelecteerMeetpunt 3.
            LocatieControl = Tabs(ProefOverzicht, ProefLocatie, Lozingen, Metingen);
            // LocatieControlChanged runs on each location-tab change, and also on bubbled
            // selections from the tables inside unless handled.
            LocatieControl.SelectionChanged += LocatieControlChanged;

            Proeven = new TabItem
            {
                Content = Paneel(
                    ProevenBoom,
                    Paneel(
                        Knop(LocatieGroepAanmaken),
                        Knop(LocatieAanmaken),
                        Knop(LocatieWijzigen),
                        Knop(LocatieVerwijderen)),
                    LocatieKaart,
                    LocatieKaartOffline,
                    LocatieControl,
                    Knop(ProevenInfoOpenen))
            };
            // Proeven is Menu index 2; GeslotenStarten leaves this tab enabled.
            Menu.Items.Add(Proeven);
        }

        /// <summary>
        /// Builds the precipitation series tab, Menu index 3.
        /// </summary>
        private void NeerslagReeksenOpbouwen()
        {
            // Created empty inside the first tab; this method adds no tabs to it.
            OnlineNeerslagReeksenControl = new TabControl();
            // A double-click on a set opens its tab, which NeerslagReeksenInlezen adds after this one.
            var reeksSets = Tabel("Static.NeerslagReeksenSets");
            RijOpenen(reeksSets, SelecteerNeerslagReeksSet);
            NeerslagReeksenControl = Tabs(new TabItem
            {
                Content = Paneel(
                    reeksSets,
                    OnlineNeerslagReeksenControl,
                    Paneel(
                        Knop(OnlineNeerslagReeksenDownloaden),
                        Knop(OnlineNeerslagReeksenSelecteren),
                        Knop(OnlineNeerslagReeksenDeselecteren)))
            });
            // NeerslagReeksGroepSelecteren runs on tab changes and on bubbled selections from the
            // sets table inside the first tab.
            NeerslagReeksenControl.SelectionChanged += NeerslagReeksGroepSelecteren;

            // The series tabs fill the height that the DockPanel hands its last child.
            var reeksenInfo = Knop(NeerslagreeksenInfoOpenen);
            DockPanel.SetDock(reeksenInfo, Dock.Top);
            NeerslagReeksen = new TabItem
            {
                Content = new DockPanel { Children = { reeksenInfo, NeerslagReeksenControl } }
            };
            // NeerslagReeksen is Menu index 3.
            Menu.Items.Add(NeerslagReeksen);
        }

        /// <summary>
        /// Builds the evaporation tab, Menu index 4.
        /// </summary>
        private void VerdampingenOpbouwen()
        {
            // An empty first tab; its content is not set here.
            VerdampingToevoegen = new TabItem();

            VerdampingenOverzichtTabel = Tabel("Static.Verdampingen");
            // Selecting cells in the evaporation table runs VerdampingSelecteren.
            VerdampingenOverzichtTabel.SelectedCellsChanged += VerdampingSelecteren;
            VerdampingCanvas = Tekenvlak(VerdampingGrafiekTekenen);
            VerdampingCanvas.Height = 200;
            VerdampingenOverzicht = new TabItem
            {
                Content = Paneel(
                    VerdampingenOverzichtTabel,
                    Paneel(
                        Knop(VerdampingenVerwijderen),
                        Knop(VerdampingenSelecteren),
                        Knop(VerdampingenDeselecteren)),
                    VerdampingCanvas)
            };

            VerdampingControl = Tabs(VerdampingToevoegen, VerdampingenOverzicht);
            // Because SelectionChanged bubbles, NieuweVerdamping also receives selection changes
            // from the evaporation table on the overview tab, unless they are marked handled
            // first.
            VerdampingControl.SelectionChanged += NieuweVerdamping;

            Verdampingen = new TabItem { Content = VerdampingControl };
            // Verdampingen is Menu index 4.
            Menu.Items.Add(Verdampingen);
        }

        /// <summary>
        /// Builds the storms tab, Menu index 5.
        /// </summary>
        private void BuienOpbouwen()
        {
            // Overzicht van de buien: a double-click on a storm opens its tab.
            var reguliereBuien = Tabel("Static.BuienRegulier");
            RijOpenen(reguliereBuien, SelecteerReguliereBui);
            var extremeBuien = Tabel("Static.BuienExtreem");
            RijOpenen(extremeBuien, SelecteerExtremeBui);
            AangepasteBuienTabel = Tabel("Static.BuienAangepast");
            // Each of the three overview tables sends a double-click to its own handler.
            RijOpenen(AangepasteBuienTabel, SelecteerAangepasteBui);
            // The first storm tab holds the three overview tables and the two buttons for custom
            // storms.
            var aangepasteBuien = new TabItem
            {
                Content = Paneel(
                    reguliereBuien,
                    extremeBuien,
                    AangepasteBuienTabel,
                    Paneel(Knop(AangepasteBuiWijzigen), Knop(AangepasteBuiVerwijderen)))
            };

            // Online buien
            OnlineBuiTabel = Tabel("Static.OnlineBuien");
            // Selecting cells in the online storm table runs OnlineBuiSelecteren.
            OnlineBuiTabel.SelectedCellsChanged += OnlineBuiSelecteren;
            OnlineBuiCanvas = Tekenvlak(OnlineBuiGrafiekTekenen);
            OnlineBuiCanvas.Height = 200;
            var buiGrafiek = new GroupBox { Content = OnlineBuiCanvas };
            // The wheel handler sits on the GroupBox; the wheel event bubbles up to it from the
            // canvas inside.
            buiGrafiek.MouseWheel += BuiGrafiekZoom;
            // Unlike the two other maps, this one has no visibility binding to a settings switch.
            OnlineBuiMap = new Map();
            OnlineBuiMapOffline = new Label();
            OnlineAangepasteBuien = new TabItem
            {
                Content = Paneel(
                    OnlineBuiTabel,
                    Paneel(
                        Knop(OnlineBuienDownloaden),
                        Knop(OnlineBuienSelecteren),
                        Knop(OnlineBuienDeselecteren)),
                    buiGrafiek,
                    OnlineBuiMap,
                    OnlineBuiMapOffline)
            };

            RegulierBuiControl = new TabControl();
            ExtreemBuiControl = new TabControl();
            AangepastBuiControl = new TabControl();
            // Only the custom storm tab control has a selection handler; the regular and extreme
            // ones have none.
            AangepastBuiControl.SelectionChanged += NieuweBui;
            BuiAangepast = new TabItem { Content = AangepastBuiControl };

            // The order of these five tabs sets their indexes in BuiTypeControl: SelecteerReguliereBui
            // opens 1, SelecteerExtremeBui 2 and SelecteerAangepasteBui 3.
            BuiTypeControl = Tabs(
                aangepasteBuien,
                new TabItem { Content = RegulierBuiControl },
                new TabItem { Content = ExtreemBuiControl },
                BuiAangepast,
                OnlineAangepasteBuien);
            // BuiTabSchakelen also receives bubbled selection changes from the overview tables and
            // the nested storm tab controls, unless handled.
            BuiTypeControl.SelectionChanged += BuiTabSchakelen;

            // The storm tabs fill the height that the DockPanel hands its last child.
            var buienInfo = Knop(BuienInformatieOpenen);
            // Docked at the bottom, whereas the series tab docks its info button at the top.
            DockPanel.SetDock(buienInfo, Dock.Bottom);
            Buien = new TabItem { Content = new DockPanel { Children = { buienInfo, BuiTypeControl } } };
            // Buien is Menu index 5.
            Menu.Items.Add(Buien);
        }

        /// <summary>
        /// Builds the simulation input tab, Menu index 6.
        /// </summary>
        private void SimulatieOpbouwen()
        {
            // Row i of either grid binds to Input.Oppervlakken[i], so the five quick-choice rows
            // edit the same values as the first five of the twelve standard rows.
            SnelkeuzeOppervlakken = Oppervlakvakken(5);
            StandaardOppervlakken = Oppervlakvakken(12);

            // The custom surfaces grid starts with no rows or children.
            AangepasteOppervlakken = new Grid();

            AfvoerendOppervlak = Tabs(
                new TabItem { Content = SnelkeuzeOppervlakken },
                new TabItem { Content = StandaardOppervlakken },
                new TabItem { Content = AangepasteOppervlakken });

            VoorzieningenTabel = Tabel("Input.Voorzieningen");
            // The columns follow the tool's facility part; SimulatieLezen builds them.
            VoorzieningenTabel.AutoGenerateColumns = false;
            // Selecting cells in the facilities table runs VoorzieningSelecteren.
            VoorzieningenTabel.SelectedCellsChanged += VoorzieningSelecteren;

            // The out parameters assign the four plain settings fields; the returned panel goes at
            // the bottom of the tab.
            var instellingen = SimulatieInstellingen(out NeerslagReeksSet, out NeerslagReeksCode, out VerdampingsReeksCode, out AangepasteBuienAantal);

            Simulatie = new TabItem
            {
                Content = Paneel(
                    Knop(SimulatieInformatieOpenen),
                    AfvoerendOppervlak,
                    VoorzieningenTabel,
                    Paneel(
                        Knop(VoorzieningAanmaken),
                        Knop(VoorzieningKopieren),
                        Knop(VoorzieningWijzigen),
                        Knop(VoorzieningVerwijderen)),
                    instellingen)
            };
            // LostFocus is a bubbling routed event, so SimulatieTabVerlaten runs each time focus
            // leaves any control in the tab, even when it moves to another control inside it.
            Simulatie.LostFocus += SimulatieTabVerlaten;
            // Simulatie is Menu index 6.
            Menu.Items.Add(Simulatie);
        }

        /// <summary>
        /// The columns of VoorzieningenTabel for the active tool's facility part, as SimulatieLezen
        /// binds their visibility: the row number and the description, then a column per part
        /// parameter from the fourth on (column k shows parameter k + 1), and last the
        /// disconnection percentage. A parameter column shows the value the facility holds for it.
        /// </summary>
        private void VoorzieningKolommenOpbouwen()
        {
            // Picks the first system part whose Omschrijving equals "voorziening" exactly (an
            // ordinal, case-sensitive match), or null if the tool has none.
            SysteemOnderdeel Onderdeel = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals("voorziening")).FirstOrDefault();
            // Only the first facility decides each column's value type; with no facilities, every
            // parameter column binds to Double.
            Voorziening Voorbeeld = ViewModel.Input.Voorzieningen.FirstOrDefault();

            // Clearing first lets this run again for another tool without piling up columns.
            VoorzieningenTabel.Columns.Clear();
            // The row number has no property path: the binding finds the enclosing DataGridRow,
            // and RowIndexConverter turns it into the number.
            VoorzieningenTabel.Columns.Add(new DataGridTextColumn { Header = "#", Binding = new Binding { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGridRow), 1), Converter = new RowIndexConverter() } });
            VoorzieningenTabel.Columns.Add(new DataGridTextColumn { Header = "omschrijving", Binding = new Binding("Omschrijving") });
            // Parameters 0 to 2 get no column. A null part, null list or count of 3 or less adds
            // none; with 6 parameters the loop adds columns for i = 3, 4 and 5.
            for (int i = 3; i < (Onderdeel?.SysteemOnderdeelParameters?.Count ?? 0); i++)
            {
                // ElementAtOrDefault gives null past the end of the sample's list instead of
                // throwing.
                Parameter Parameter = Voorbeeld?.Parameters?.ElementAtOrDefault(i);
                // The first non-null property wins, in the order Bool, Int, String. A parameter
                // with Bool null and Int 5 yields "Int"; all three null, or no sample, yields
                // "Double".
                string Waarde = Parameter?.Bool != null ? "Bool" : Parameter?.Int != null ? "Int" : Parameter?.String != null ? "String" : "Double";
                // Header and binding both use index i, so the header is the part's own description
                // of the parameter shown.
                VoorzieningenTabel.Columns.Add(new DataGridTextColumn { Header = Onderdeel.SysteemOnderdeelParameters[i].Omschrijving, Binding = new Binding("Parameters[" + i + "]." + Waarde) });
            }
            // The disconnection percentage is always the last column, after any parameter columns.
            VoorzieningenTabel.Columns.Add(new DataGridTextColumn { Header = "afkoppelpercentage", Binding = new Binding("AfkoppelPercentage") });
        }

        /// <summary>
        /// Builds the simulation detail tab, Menu index 7.
        /// </summary>
        private void SimulatieDetailOpbouwen()
        {
            SchematiseringCanvas = Tekenvlak(SchematiseringTekenen);
            SchematiseringCanvas.Height = 200;
            // The schematic canvas is the only page in this inner tab control.
            SimulatieDetailPaginaTab = Tabs(new TabItem { Content = SchematiseringCanvas });

            LocatieLeeg = new Label();
            LocatieContent = new ContentControl();
            LocatieOffline = new Label();
            // The three children share the grid's single cell and overlap, later ones drawn on
            // top; which one shows is not set here.
            OverzichtGrid = new Grid();
            OverzichtGrid.Children.Add(LocatieLeeg);
            OverzichtGrid.Children.Add(LocatieContent);
            OverzichtGrid.Children.Add(LocatieOffline);

            // The data tabs are the schematic pages and then the location overview grid.
            GegevensControl = new MetroTabControl();
            GegevensControl.Items.Add(new TabItem { Content = SimulatieDetailPaginaTab });
            GegevensControl.Items.Add(new TabItem { Content = OverzichtGrid });
            GegevensGroupBox = new GroupBox { Content = GegevensControl };

            var instellingen = SimulatieInstellingen(out NeerslagReeksSetDetail, out NeerslagReeksCodeDetail, out VerdampingsReeksCodeDetail, out AangepasteBuienAantalDetail);

            // OnderdeelControl is a Grid holding one panel: the data box, two buttons and the
            // settings block.
            OnderdeelControl = new Grid();
            OnderdeelControl.Children.Add(Paneel(
                GegevensGroupBox,
                Knop(ProevenOverzichtOpenen),
                Knop(ExporteerGegevens),
                instellingen));

            SimulatieDetail = new TabItem { Content = Paneel(Knop(SimulatieInformatieOpenen), OnderdeelControl) };
            SimulatieDetail.LostFocus += SimulatieTabVerlaten;
            // SimulatieDetail is Menu index 7; like Simulatie, leaving focus runs
            // SimulatieTabVerlaten.
            Menu.Items.Add(SimulatieDetail);
        }

        /// <summary>
        /// Builds the floor-plan tab, Menu index 8, with two section drawings.
        /// </summary>
        private void SimulatiePlattegrondOpbouwen()
        {
            // Each section canvas has its own draw handler, run on every size change.
            NoordZuidCanvas = Tekenvlak(NoordZuidDoorsnedeTekenen);
            OostWestCanvas = Tekenvlak(OostWestDoorsnedeTekenen);
            NoordZuidCanvas.Height = 200;
            OostWestCanvas.Height = 200;

            var instellingen = SimulatieInstellingen(out NeerslagReeksSetPlattegrond, out NeerslagReeksCodePlattegrond, out VerdampingsReeksCodePlattegrond, out AangepasteBuienAantalPlattegrond);

            SimulatiePlattegrond = new TabItem
            {
                Content = Paneel(
                    Knop(SimulatieInformatieOpenen),
                    NoordZuidCanvas,
                    OostWestCanvas,
                    Knop(ExporteerGegevens),
                    instellingen)
            };
            SimulatiePlattegrond.LostFocus += SimulatieTabVerlaten;
            // SimulatiePlattegrond is Menu index 8.
            Menu.Items.Add(SimulatiePlattegrond);
        }

        /// <summary>
        /// Builds the water balance tab, Menu index 9, with its overview and four result tab
        /// controls.
        /// </summary>
        private void WaterbalansOpbouwen()
        {
            // The first column names the result. The others show, at the chosen moment, the result
            // groups 14 to 19 and then 0 to 10 of TijdVerloopResultaat that TijdstipAanpassen binds
            // them to, under those groups' names; SimulatieLezen binds their visibility to the
            // flags in OverzichtKolommen.Volgorde.
            OverzichtTabel = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true };
            OverzichtTabel.Columns.Add(new DataGridTextColumn { Header = "resultaat", Binding = new Binding("Code") });
            // A new InputModel is created only to read the group names for the headers, so it must
            // hold at least 20 groups; a shorter list throws here.
            IList<ResultaatParameter> Groepen = new InputModel().TijdVerloopResultaat;
            // Range(14, 6) gives 14 to 19 and Range(0, 11) gives 0 to 10, so 17 columns follow
            // "resultaat", 18 in all.
            foreach (int groep in Enumerable.Range(14, 6).Concat(Enumerable.Range(0, 11)))
                OverzichtTabel.Columns.Add(new DataGridTextColumn { Header = Groepen[groep].Naam });

            AbsoluutOverzicht = new OverzichtGrafiek { Height = 200 };
            AbsoluutTab = new TabItem { Content = AbsoluutOverzicht };
            // The percentage graph differs from the absolute one only in Procentueel.
            ProcentueelOverzicht = new OverzichtGrafiek { Procentueel = true, Height = 200 };
            ProcentueelTab = new TabItem { Content = ProcentueelOverzicht };
            GrafiekenControl = Tabs(AbsoluutTab, ProcentueelTab);
            // GrafiekenUpdaten runs when switching between the absolute and percentage graphs.
            GrafiekenControl.SelectionChanged += GrafiekenUpdaten;

            // As in the result tabs, the slider runs over the storm's minutes and writes the
            // chosen moment to ResultaatInstellingen, which TijdstipAanpassen reads.
            TijdstipSlider = new Slider { TickFrequency = 1, IsSnapToTickEnabled = true };
            // The maximum is BuiParameters[1].Double, the same value as the fourth text box of
            // each SimulatieInstellingen block, so editing it there changes the slider's range.
            TijdstipSlider.SetBinding(RangeBase.MaximumProperty, "Input.BuiParameters[1].Double");
            TijdstipSlider.SetBinding(RangeBase.ValueProperty, new System.Windows.Data.Binding("Input.ResultaatInstellingen.Tijdstip") { Mode = System.Windows.Data.BindingMode.TwoWay });
            // With tick frequency 1 and snapping, the value is always a whole number; a maximum of
            // 120 gives steps 0 to 120.
            TijdstipSlider.ValueChanged += TijdstipAanpassen;
            TijdstipSlider.MouseWheel += TijdstipScroll;
            // The slider sits inside SliderContainer, itself inside TijdstipSliderGrid.
            SliderContainer = new Grid();
            SliderContainer.Children.Add(TijdstipSlider);
            TijdstipSliderGrid = new Grid();
            TijdstipSliderGrid.Children.Add(SliderContainer);

            WaterbalansOverzicht = new TabItem
            {
                Content = Paneel(OverzichtTabel, GrafiekenControl, TijdstipSliderGrid, Knop(OverzichtInformatieOpenen))
            };

            ReguliereBuienTabControl = new TabControl();
            // The four inner result controls and the outer WaterbalansControl all use
            // ResultaatSelecteren. Since SelectionChanged bubbles, an inner change also reaches
            // the outer handler, so it can run twice for one change unless marked handled.
            ReguliereBuienTabControl.SelectionChanged += ResultaatSelecteren;
            ExtremeBuienTabControl = new TabControl();
            ExtremeBuienTabControl.SelectionChanged += ResultaatSelecteren;
            AangepasteBuienTabControl = new TabControl();
            AangepasteBuienTabControl.SelectionChanged += ResultaatSelecteren;
            AangepasteBuienTab = new TabItem { Content = AangepasteBuienTabControl };
            LozingTabControl = new TabControl();
            LozingTabControl.SelectionChanged += ResultaatSelecteren;
            LozingTab = new TabItem { Content = LozingTabControl };

            // Tab order: overview, regular, extreme, custom storms, discharges.
            WaterbalansControl = Tabs(
                WaterbalansOverzicht,
                new TabItem { Content = ReguliereBuienTabControl },
                new TabItem { Content = ExtremeBuienTabControl },
                AangepasteBuienTab,
                LozingTab);
            WaterbalansControl.SelectionChanged += ResultaatSelecteren;

            Waterbalans = new TabItem { Content = WaterbalansControl };
            // Waterbalans is Menu index 9.
            Menu.Items.Add(Waterbalans);
        }

        /// <summary>
        /// Builds the substance balance tab, Menu index 10: three inner tab controls with no
        /// selection handlers.
        /// </summary>
        private void StoffenbalansOpbouwen()
        {
            StoffenReguliereBuienTabControl = new TabControl();
            StoffenExtremeBuienTabControl = new TabControl();
            StoffenAangepasteBuienTabControl = new TabControl();
            StoffenAangepasteBuienTab = new TabItem { Content = StoffenAangepasteBuienTabControl };

            StoffenControl = Tabs(
                new TabItem { Content = StoffenReguliereBuienTabControl },
                new TabItem { Content = StoffenExtremeBuienTabControl },
                StoffenAangepasteBuienTab);

            Stoffenbalans = new TabItem { Content = StoffenControl };
            // Stoffenbalans is Menu index 10.
            Menu.Items.Add(Stoffenbalans);
        }

        private void InfoOpbouwen()
        {
            // Three links open a page of info/ through SubHyperlinkOpenen and two open an address
            // outside the program through HyperlinkOpenen, in that order.
            Info = new TabItem
            {
                Content = Paneel(
                    Link(SubHyperlinkOpenen, "release notes", "rn.html"),
                    Link(SubHyperlinkOpenen, "rekentool informatie", "start.html"),
                    Link(HyperlinkOpenen, "www.organisatie.example/ralsatec", "http://www.organisatie.example/ralsatec"),
                    Link(SubHyperlinkOpenen, "projecten informatie", "projecten.html"),
                    Link(HyperlinkOpenen, "info@service.example", "mailto:info@service.example"))
            };
            // Info is Menu index 11.
            Menu.Items.Add(Info);
        }

        /// <summary>
        /// Builds the terms tab, Menu index 12 and the last; it stays enabled at start.
        /// </summary>
        private void VoorwaardenOpbouwen()
        {
            // Five links open through HyperlinkOpenen, all absolute addresses.
            var voorwaarden = new StackPanel();
            voorwaarden.Children.Add(Link(HyperlinkOpenen, "gebruiksvoorwaarden", "https://www.service.example/voorwaarden.html"));
            voorwaarden.Children.Add(Link(HyperlinkOpenen, "licentievoorwaarden", "https://www.service.example/licentie.html"));
            voorwaarden.Children.Add(Link(HyperlinkOpenen, "privacyverklaring", "https://www.service.example/privacy.html"));
            voorwaarden.Children.Add(Link(HyperlinkOpenen, "disclaimer", "https://www.service.example/disclaimer.html"));
            voorwaarden.Children.Add(Link(HyperlinkOpenen, "www.organisatie.example/ralsatec", "http://www.organisatie.example/ralsatec"));

            Mailing = new CheckBox();
            voorwaarden.Children.Add(Mailing);
            // The mailing check box comes right before the accept and decline buttons.
            voorwaarden.Children.Add(Knop(VoorwaardenAccepteren));
            voorwaarden.Children.Add(Knop(VoorwaardenWeigeren));

            Voorwaarden = new TabItem { Content = voorwaarden };
            // Voorwaarden is the last Menu tab, index 12.
            Menu.Items.Add(Voorwaarden);
        }

        /// <summary>Het blok met simulatie-instellingen dat op elk simulatietabblad terugkomt.</summary>
        private StackPanel SimulatieInstellingen(out SplitButton neerslagReeksSet, out SplitButton neerslagReeksCode, out SplitButton verdampingsReeksCode, out Label aangepasteBuienAantal)
        {
            // Each block starts with the help and calculate buttons, followed by the series
            // settings.
            var instellingen = Paneel(Knop(HulpVragen), Knop(SimulatieRekenen));

            // The first two switches, the pickers, the dates and the first two text boxes hold
            // ReeksParameters, the other two text boxes and the last switch BuiParameters, where
            // SimulatieLezen reads them into and SimulatieOpslaan writes them from.
            instellingen.Children.Add(Schakelaar("Input.ReeksParameters[0].Bool"));
            // The set picker lists Static.NeerslagReeksenSets by Code, and its choice is
            // ReeksParameters[1].Set.
            neerslagReeksSet = Keuzeknop("Static.NeerslagReeksenSets", "Input.ReeksParameters[1].Set", "Code");
            instellingen.Children.Add(neerslagReeksSet);

            instellingen.Children.Add(Schakelaar("Input.ReeksParameters[8].Bool"));
            // The items come from ReeksParameters[1].Set.NeerslagReeksen, so choosing another set
            // in the picker above changes this list.
            neerslagReeksCode = Keuzeknop("Input.ReeksParameters[1].Set.NeerslagReeksen", "Input.ReeksParameters[2].Reeks", "Code");
            instellingen.Children.Add(neerslagReeksCode);

            // Two date pickers, bound to ReeksParameters[3] and [4].
            for (int i = 0; i < 2; i++)
            {
                var datum = new DatePicker();
                datum.SetBinding(DatePicker.SelectedDateProperty, "Input.ReeksParameters[" + (i + 3) + "].DateTime");
                datum.SelectedDateChanged += SimulatieWijziging;
                instellingen.Children.Add(datum);
            }

            verdampingsReeksCode = Keuzeknop("Static.Verdampingen", "Input.ReeksParameters[5].Verdamping", "Omschrijving");
            instellingen.Children.Add(verdampingsReeksCode);

            // The four text boxes use UpdateSourceTrigger.PropertyChanged, so each keystroke
            // reaches the source and also raises SimulatieWijziging through TextChanged.
            foreach (string waarde in new[] { "Input.ReeksParameters[6]", "Input.ReeksParameters[7]", "Input.BuiParameters[0]", "Input.BuiParameters[1]" })
            {
                var tekstvak = Tekstvak(SimulatieWijziging);
                tekstvak.SetBinding(TextBox.TextProperty, new Binding(waarde + ".Double") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                instellingen.Children.Add(tekstvak);
            }

            // All 18 check boxes report both Checked and Unchecked to the same handler, so every
            // toggle in either direction counts as a change. The first ten are the regular storms,
            // the other eight the extreme ones; a box without a storm stays hidden.
            for (int i = 0; i < 18; i++)
            {
                // i from 0 to 9 maps to ReguliereBuien[i]; from 10 on it maps to ExtremeBuien[i -
                // 10], so i = 12 is ExtremeBuien[2].
                string bui = i < 10 ? "Input.ReguliereBuien[" + i + "]." : "Input.ExtremeBuien[" + (i - 10) + "].";
                var vinkje = new CheckBox();
                vinkje.SetBinding(ContentControl.ContentProperty, bui + "Bui.Naam");
                vinkje.SetBinding(ToggleButton.IsCheckedProperty, bui + "Actief");
                // FallbackValue Collapsed applies when the path cannot be resolved, for example
                // when the list is shorter than the index.
                vinkje.SetBinding(VisibilityProperty, new Binding(bui + "Bui.Nummer") { Converter = new IntVisibilityConverter(), FallbackValue = Visibility.Collapsed });
                vinkje.Checked += SimulatieWijziging;
                vinkje.Unchecked += SimulatieWijziging;
                instellingen.Children.Add(vinkje);
            }

            // The storm count label is returned through the out parameter and has no binding here.
            aangepasteBuienAantal = new Label();
            instellingen.Children.Add(aangepasteBuienAantal);
            instellingen.Children.Add(Schakelaar("Input.BuiParameters[2].Bool"));
            instellingen.Children.Add(Knop(AangepasteBuienSelecteren));

            // C# requires every out parameter to be assigned before this return; all four are.
            return instellingen;
        }
        #endregion

        #region Hulpmiddelen
        /// <summary>
        /// Adds the elements in argument order to a vertical StackPanel.
        /// </summary>
        private static StackPanel Paneel(params UIElement[] onderdelen)
        {
            var paneel = new StackPanel();
            foreach (var onderdeel in onderdelen)
                paneel.Children.Add(onderdeel);
            return paneel;
        }

        /// <summary>
        /// Adds the tabs in argument order, so the first argument is index 0.
        /// </summary>
        private static TabControl Tabs(params TabItem[] tabs)
        {
            var tabControl = new TabControl();
            foreach (var tab in tabs)
                tabControl.Items.Add(tab);
            return tabControl;
        }

        /// <summary>
        /// Sets only the click handler; no content is given here.
        /// </summary>
        private static Button Knop(RoutedEventHandler klik)
        {
            var knop = new Button();
            knop.Click += klik;
            return knop;
        }

        /// <summary>
        /// Tile version of Knop.
        /// </summary>
        private static Tile Tegel(RoutedEventHandler klik)
        {
            var tegel = new Tile();
            tegel.Click += klik;
            return tegel;
        }

        /// <summary>
        /// The tile of calculation tool <paramref name="index"/>: its Title is the tool's Naam, which
        /// the click handler looks up, and it is enabled and opaque only once OpenRalsatec has opened
        /// the tool (Open, Alpha). Without a tool at that index the tile stays closed.
        /// </summary>
        private static Tile RekentoolTegel(RoutedEventHandler klik, int index)
        {
            var tegel = Tegel(klik);
            // Every binding shares the prefix Static.Rekentools[index]. so the tile reads one
            // tool.
            string rekentool = "Static.Rekentools[" + index + "].";
            tegel.SetBinding(Tile.TitleProperty, new Binding(rekentool + "Naam"));
            tegel.SetBinding(IsEnabledProperty, new Binding(rekentool + "Open") { FallbackValue = false });
            tegel.SetBinding(OpacityProperty, new Binding(rekentool + "Alpha") { FallbackValue = 0.3 });
            return tegel;
        }

        /// <summary>A start tile with its title and its image, images/&lt;naam&gt;.png.</summary>
        private static Tile Subtegel(RoutedEventHandler klik, string naam)
        {
            var tegel = Tegel(klik);
            // A pack URI to a resource in the application, so the image must be built into it
            // under images/.
            tegel.Content = new Image { Source = new BitmapImage(new System.Uri("pack://application:,,,/images/" + naam + ".png")) };
            tegel.Title = naam;
            return tegel;
        }

        /// <summary>A table whose rows are the collection at this path of the view model.</summary>
        private static DataGrid Tabel(string pad, BindingMode modus = BindingMode.OneWay)
        {
            var tabel = new DataGrid();
            // OneWay unless the caller passes another mode, as SysteemTabel does with TwoWay.
            tabel.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(pad) { Mode = modus });
            return tabel;
        }

        /// <summary>
        /// A table of the calculation tools for the tables flyout: the tool's name, then a tick per
        /// column of the overview or result tables (the Visibility flags of <paramref name="kolommen"/>
        /// in their Volgorde), which those columns follow.
        /// </summary>
        private static DataGrid KolommenTabel(string kolommen, List<string> volgorde)
        {
            var tabel = Tabel("Static.Rekentools");
            tabel.AutoGenerateColumns = false;
            tabel.Columns.Add(new DataGridTextColumn { Header = "rekentool", Binding = new Binding("Naam"), IsReadOnly = true });
            // With Volgorde ["a", "b"] the columns are rekentool, a and b, the ticks bound to
            // <kolommen>.a and <kolommen>.b.
            foreach (string kolom in volgorde)
                tabel.Columns.Add(new DataGridCheckBoxColumn { Header = kolom, Binding = new Binding(kolommen + "." + kolom) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new VisibilityBoolConverter() } });
            return tabel;
        }

        /// <summary>A double-click on a row goes to <paramref name="openen"/>, with the row as sender.</summary>
        private void RijOpenen(DataGrid tabel, MouseButtonEventHandler openen)
        {
            // TryFindResource needs this window's resources, which is why this helper is an
            // instance method. If the resource is not found the new style has no base.
            tabel.RowStyle = new Style(typeof(DataGridRow), TryFindResource("MetroDataGridRow") as Style);
            // The EventSetter attaches the handler to every row the style is applied to, which
            // makes the row the sender.
            tabel.RowStyle.Setters.Add(new EventSetter(Control.MouseDoubleClickEvent, openen));
        }

        /// <summary>
        /// A row per surface i of the simulation's Oppervlakken, as the tab's header counts and
        /// SimulatieLezen read them: its name and its area (Parameters[0]). The quick-choice grid
        /// shows the first surfaces, which the tool lists first.
        /// </summary>
        private Grid Oppervlakvakken(int aantal)
        {
            var rooster = new Grid();
            for (int i = 0; i < aantal; i++)
            {
                // Each surface gets a fixed 40-unit row.
                rooster.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
                var naam = new Label();
                naam.SetBinding(ContentControl.ContentProperty, "Input.Oppervlakken[" + i + "].Omschrijving");
                // Two-way with PropertyChanged, so every keystroke is checked by DoubleValidation
                // and exceptions while setting the source appear as validation errors.
                var oppervlak = new Binding("Input.Oppervlakken[" + i + "].Parameters[0].Double") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, ValidatesOnExceptions = true };
                oppervlak.ValidationRules.Add(new DoubleValidation());
                var tekstvak = Tekstvak(SimulatieWijziging);
                tekstvak.Width = 60;
                // The label and text box share one row, the box pushed to the right edge at a
                // width of 60.
                tekstvak.HorizontalAlignment = HorizontalAlignment.Right;
                tekstvak.SetBinding(TextBox.TextProperty, oppervlak);
                Grid.SetRow(naam, i);
                Grid.SetRow(tekstvak, i);
                rooster.Children.Add(naam);
                rooster.Children.Add(tekstvak);
            }
            return rooster;
        }

        /// <summary>
        /// A large view's graph shows the selected result (ResultaatInstellingen.ResultaatNummer),
        /// that of the result tab it enlarges.
        /// </summary>
        private static Grid Rooster(FrameworkElement grafiek, DependencyProperty resultaatNummer)
        {
            // The graph binds to the view model by path; the grid only hosts it.
            grafiek.SetBinding(resultaatNummer, "Input.ResultaatInstellingen.ResultaatNummer");
            var rooster = new Grid();
            rooster.Children.Add(grafiek);
            return rooster;
        }

        private static Slider Schuif(RoutedPropertyChangedEventHandler<double> wijziging)
        {
            var schuif = new Slider();
            // The handler is attached before the value is set, so any later value change runs it.
            schuif.ValueChanged += wijziging;
            return schuif;
        }

        private static TextBox Tekstvak(TextChangedEventHandler wijziging)
        {
            var tekstvak = new TextBox();
            // TextChanged also fires when a binding writes new text, not only on typing.
            tekstvak.TextChanged += wijziging;
            return tekstvak;
        }

        private static Canvas Tekenvlak(SizeChangedEventHandler tekenen)
        {
            var canvas = new Canvas();
            // SizeChanged fires at first layout and on each resize, so the drawing is redone
            // whenever the canvas changes size.
            canvas.SizeChanged += tekenen;
            return canvas;
        }

        /// <summary>
        /// The hyperlink is wrapped in a TextBlock because a Hyperlink is an inline element and
        /// cannot be placed in a panel directly. A click raises RequestNavigate only because the
        /// link has an address.
        /// </summary>
        private static TextBlock Link(RequestNavigateEventHandler openen, string omschrijving, string adres)
        {
            // RelativeOrAbsolute lets bare page names such as those on the Info tab parse as well
            // as full addresses.
            var link = new Hyperlink(new Run(omschrijving)) { NavigateUri = new System.Uri(adres, System.UriKind.RelativeOrAbsolute) };
            link.RequestNavigate += openen;
            var tekst = new TextBlock();
            tekst.Inlines.Add(link);
            return tekst;
        }

        private ToggleSwitch Schakelaar(string pad)
        {
            var schakelaar = new ToggleSwitch();
            // Both directions of the switch raise SimulatieWijziging, like the storm check boxes.
            schakelaar.SetBinding(ToggleSwitch.IsCheckedProperty, pad);
            schakelaar.Checked += SimulatieWijziging;
            schakelaar.Unchecked += SimulatieWijziging;
            return schakelaar;
        }

        /// <summary>A picker of the items at <paramref name="bron"/>, whose choice is the value at <paramref name="pad"/>.</summary>
        private SplitButton Keuzeknop(string bron, string pad, string naam)
        {
            // DisplayMemberPath is the property shown for each item, for example Code or
            // Omschrijving.
            var keuzeknop = new SplitButton { DisplayMemberPath = naam };
            keuzeknop.SetBinding(ItemsControl.ItemsSourceProperty, bron);
            // SelectedItem binds with the picker's default mode, and the cast below attaches
            // SimulatieWijziging to selection changes.
            keuzeknop.SetBinding(Selector.SelectedItemProperty, pad);
            ((Selector)keuzeknop).SelectionChanged += SimulatieWijziging;
            return keuzeknop;
        }

        private Flyout GrootFlyout(object inhoud)
        {
            var flyout = new Flyout { Content = inhoud };
            // PreviewKeyDown tunnels, so ZoomFlyOutDicht sees each key before the controls inside
            // the flyout.
            flyout.PreviewKeyDown += ZoomFlyOutDicht;
            // Appended to the end of WindowFlyouts, so each large flyout's index depends on call
            // order.
            WindowFlyouts.Items.Add(flyout);
            return flyout;
        }
        #endregion
    }
}
