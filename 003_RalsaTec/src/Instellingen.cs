/*
 * Holds the application's user-adjustable state as bindable objects: Instellingen for folders,
 * version text, the active tool, project and simulation, and the selection flags;
 * ResultaatInstellingen, StoffenInstellingen and GrafiekInstellingen for the result, substance and
 * chart views; and Project for a single project or location. Every property with a backing field
 * follows one pattern: the setter stores the value and then raises PropertyChanged with the
 * property's own name, so WPF bindings re-read it. No setter compares with the old value, so
 * assigning an equal value still notifies. Project also writes its own info.xml through
 * SchrijvenXMLBestand, which needs Pad to be set before the call.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Xml;
using Microsoft.Maps.MapControl.WPF;

namespace RalsaTec
{
    /// <summary>
    /// Alle instellingen die in de applicatie worden gebruikt en die door de gebruiker kunnen worden aangepast.
    /// </summary>
    public class Instellingen : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields of Instellingen, one per public property of the same name. Except
        /// _selectieOmschrijving, they start at the language defaults: null for strings and
        /// objects, false for flags and 0 for the build number. Writing a field directly skips
        /// PropertyChanged, so code outside the setters should go through the property.
        /// </summary>
        private string _projectenDirectory;
        private string _proevenDirectory;
        private string _defaultDirectory;
        private string _radarToolsDirectory;
        private string _welkomStatus;
        /// <summary>
        /// The build number is an int, while the version numbers and dates beside it are kept as
        /// plain strings, exactly as assigned.
        /// </summary>
        private int _buildNummer;
        private string _versieNummer;
        private string _versieDatum;
        private string _engineVersieNummer;
        private string _engineVersieDatum;
        /// <summary>
        /// The active tool, project and simulation are stored as references. Whoever sets them
        /// shares the same object with every other holder, so changes made through one reference
        /// are seen through all of them.
        /// </summary>
        private Rekentool _actieveRekentool;
        private Project _actieveProject;
        private Simulatie _actieveSimulatie;
        private bool _help;
        /// <summary>
        /// These two flags are separate from the ProjectSelectie and LocatieSelectie objects below.
        /// Nothing here keeps a flag and its object in step, so callers set both.
        /// </summary>
        private bool _projectGeselecteerd;
        private bool _locatieGeselecteerd;
        /// <summary>
        /// Both selections are typed as Project. The same class serves projects and locations, and
        /// its Type property tells them apart.
        /// </summary>
        private Project _projectSelectie;
        private Project _locatieSelectie;
        /// <summary>
        /// Independent selection flags for simulation, system, inflow, component and provision. The
        /// setters don't clear one another, so any combination can be true at once.
        /// </summary>
        private bool _simulatieSelectie;
        private bool _systeemSelectie;
        private bool _inloopSelectie;
        private bool _onderdeelSelectie;
        private bool _voorzieningSelectie;
        /// <summary>
        /// Starts as an empty string rather than null, so bound text shows nothing until the first
        /// selection is described.
        /// </summary>
        private string _selectieOmschrijving = string.Empty;
        private bool _multiVoorziening;
        private bool _geografischeWeergaveProjecten;
        private bool _geografischeWeergaveProeven;
        private bool _schermUitvoer;
        private bool _voortgangsIndicator;
        private bool _logBestand;
        /// <summary>
        /// The selected colour scheme. It is a plain reference and null until first assigned.
        /// </summary>
        private Kleurenschema _kleurenschemaSelectie;

        /// <summary>
        /// Every property below uses the same shape. The string passed to PropertyChangedEventArgs
        /// must match the property name exactly, because a renamed property with a stale string
        /// compiles but leaves bound controls showing the old value.
        /// </summary>
        public string ProjectenDirectory
        {
            get => _projectenDirectory;
            set
            {
                // The field is assigned before the event is raised, so a handler that reads
                // ProjectenDirectory during the event already sees the new value.
                _projectenDirectory = value;
                // The null-conditional call means that with no subscriber attached, for example
                // before any binding exists, the assignment only updates the field.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ProjectenDirectory"));
            }
        }

        public string ProevenDirectory
        {
            get => _proevenDirectory;
            set
            {
                _proevenDirectory = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ProevenDirectory"));
            }
        }

        public string DefaultDirectory
        {
            get => _defaultDirectory;
            set
            {
                _defaultDirectory = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DefaultDirectory"));
            }
        }

        public string RadarToolsDirectory
        {
            get => _radarToolsDirectory;
            set
            {
                _radarToolsDirectory = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RadarToolsDirectory"));
            }
        }

        public string WelkomStatus
        {
            get => _welkomStatus;
            set
            {
                _welkomStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WelkomStatus"));
            }
        }

        public int BuildNummer
        {
            get => _buildNummer;
            set
            {
                _buildNummer = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BuildNummer"));
            }
        }

        public string VersieNummer
        {
            get => _versieNummer;
            set
            {
                _versieNummer = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VersieNummer"));
            }
        }

        public string VersieDatum
        {
            get => _versieDatum;
            set
            {
                _versieDatum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VersieDatum"));
            }
        }

        public string EngineVersieNummer
        {
            get => _engineVersieNummer;
            set
            {
                _engineVersieNummer = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("EngineVersieNummer"));
            }
        }

        public string EngineVersieDatum
        {
            get => _engineVersieDatum;
            set
            {
                _engineVersieDatum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("EngineVersieDatum"));
            }
        }

        /// <summary>
        /// Replacing the active tool raises the event with the name only. Listeners must read
        /// ActieveRekentool again to get the new object, and they are not told about changes made
        /// inside the tool itself.
        /// </summary>
        public Rekentool ActieveRekentool
        {
            get => _actieveRekentool;
            set
            {
                _actieveRekentool = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ActieveRekentool"));
            }
        }

        public Project ActieveProject
        {
            get => _actieveProject;
            set
            {
                _actieveProject = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ActieveProject"));
            }
        }

        public Simulatie ActieveSimulatie
        {
            get => _actieveSimulatie;
            set
            {
                _actieveSimulatie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ActieveSimulatie"));
            }
        }

        /// <summary>
        /// A plain flag with change notification. Like every bool here it starts false.
        /// </summary>
        public bool Help
        {
            get => _help;
            set
            {
                _help = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Help"));
            }
        }

        public bool ProjectGeselecteerd
        {
            get => _projectGeselecteerd;
            set
            {
                _projectGeselecteerd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ProjectGeselecteerd"));
            }
        }

        public bool LocatieGeselecteerd
        {
            get => _locatieGeselecteerd;
            set
            {
                _locatieGeselecteerd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LocatieGeselecteerd"));
            }
        }

        public Project ProjectSelectie
        {
            get => _projectSelectie;
            set
            {
                _projectSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ProjectSelectie"));
            }
        }

        public Project LocatieSelectie
        {
            get => _locatieSelectie;
            set
            {
                _locatieSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LocatieSelectie"));
            }
        }

        public bool SimulatieSelectie
        {
            get => _simulatieSelectie;
            set
            {
                _simulatieSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SimulatieSelectie"));
            }
        }

        public bool SysteemSelectie
        {
            get => _systeemSelectie;
            set
            {
                _systeemSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SysteemSelectie"));
            }
        }

        public bool InloopSelectie
        {
            get => _inloopSelectie;
            set
            {
                _inloopSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InloopSelectie"));
            }
        }

        public bool OnderdeelSelectie
        {
            get => _onderdeelSelectie;
            set
            {
                _onderdeelSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OnderdeelSelectie"));
            }
        }

        public bool VoorzieningSelectie
        {
            get => _voorzieningSelectie;
            set
            {
                _voorzieningSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningSelectie"));
            }
        }

        /// <summary>
        /// Assigning null is accepted and raised like any other value. The empty-string start is
        /// only the initial state.
        /// </summary>
        public string SelectieOmschrijving
        {
            get => _selectieOmschrijving;
            set
            {
                _selectieOmschrijving = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectieOmschrijving"));
            }
        }

        public bool MultiVoorziening
        {
            get => _multiVoorziening;
            set
            {
                _multiVoorziening = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MultiVoorziening"));
            }
        }

        public bool GeografischeWeergaveProjecten
        {
            get => _geografischeWeergaveProjecten;
            set
            {
                _geografischeWeergaveProjecten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GeografischeWeergaveProjecten"));
            }
        }

        public bool GeografischeWeergaveProeven
        {
            get => _geografischeWeergaveProeven;
            set
            {
                _geografischeWeergaveProeven = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GeografischeWeergaveProeven"));
            }
        }

        public bool SchermUitvoer
        {
            get => _schermUitvoer;
            set
            {
                _schermUitvoer = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SchermUitvoer"));
            }
        }

        public bool VoortgangsIndicator
        {
            get => _voortgangsIndicator;
            set
            {
                _voortgangsIndicator = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoortgangsIndicator"));
            }
        }

        public bool LogBestand
        {
            get => _logBestand;
            set
            {
                _logBestand = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LogBestand"));
            }
        }

        public Kleurenschema KleurenschemaSelectie
        {
            get => _kleurenschemaSelectie;
            set
            {
                _kleurenschemaSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("KleurenschemaSelectie"));
            }
        }

        /// <summary>
        /// A single event serves all properties. Subscribers tell them apart by
        /// PropertyChangedEventArgs.PropertyName.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Instellingen voor de resultaten
    /// </summary>
    public class ResultaatInstellingen : INotifyPropertyChanged
    {
        /// <summary>
        /// Three of these indexes start at -1, outside any zero-based index, while Tijdstip starts
        /// at 0 and the two tab indexes start at the default 0.
        /// </summary>
        private int _voorzieningGroepSelectie = -1;
        private int _voorzieningSelectie = -1;
        private int _tijdstip = 0;
        private int _resultaatNummer = -1;
        private int _grafiekTab;
        private int _resultaatTab;
        /// <summary>
        /// Each instance creates its own vertical StackPanel for both tooltips. These are WPF
        /// elements with thread affinity, so a ResultaatInstellingen has to be constructed on the
        /// UI thread that will show them.
        /// </summary>
        private StackPanel _infiltratieTooltip = new StackPanel() { Orientation = Orientation.Vertical };
        private StackPanel _cunetTooltip = new StackPanel() { Orientation = Orientation.Vertical };

        public int VoorzieningGroepSelectie
        {
            get => _voorzieningGroepSelectie;
            set
            {
                _voorzieningGroepSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGroepSelectie"));
            }
        }

        public int VoorzieningSelectie
        {
            get => _voorzieningSelectie;
            set
            {
                _voorzieningSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningSelectie"));
            }
        }

        public int Tijdstip
        {
            get => _tijdstip;
            set
            {
                _tijdstip = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Tijdstip"));
            }
        }

        public int ResultaatNummer
        {
            get => _resultaatNummer;
            set
            {
                _resultaatNummer = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ResultaatNummer"));
            }
        }

        public int GrafiekTab
        {
            get => _grafiekTab;
            set
            {
                _grafiekTab = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GrafiekTab"));
            }
        }

        public int ResultaatTab
        {
            get => _resultaatTab;
            set
            {
                _resultaatTab = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ResultaatTab"));
            }
        }

        /// <summary>
        /// Only replacing the whole panel goes through this setter and raises InfiltratieTooltip.
        /// Adding or removing children on the current panel changes that panel directly and raises
        /// nothing here.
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

        public StackPanel CunetTooltip
        {
            get => _cunetTooltip;
            set
            {
                _cunetTooltip = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CunetTooltip"));
            }
        }

        #region Events
        /// <summary>
        /// Event handler dat wordt afgehandeld wanneer een waarde verandert
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }

    /// <summary>
    /// Instellingen voor de stoffen
    /// </summary>
    public class StoffenInstellingen : INotifyPropertyChanged
    {
        /// <summary>
        /// Each selection index is paired with a text field: the abbreviation, description or limit
        /// value. Indexes start at -1 and texts at string.Empty. The setters don't keep a pair
        /// consistent, so a caller that changes an index sets its text as well.
        /// </summary>
        private int _stofSelectie = -1;
        private string _stofSelectieAfkorting = string.Empty;
        private int _blootstellingSelectie = -1;
        private string _blootstellingSelectieOmschrijving = string.Empty;
        private int _grenswaardeSelectie = -1;
        private string _grenswaardeSelectieWaarde = string.Empty;

        /// <summary>
        /// Setting StofSelectie does not touch StofSelectieAfkorting. Each property raises only its
        /// own name.
        /// </summary>
        public int StofSelectie
        {
            get => _stofSelectie;
            set
            {
                _stofSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StofSelectie"));
            }
        }

        public string StofSelectieAfkorting
        {
            get => _stofSelectieAfkorting;
            set
            {
                _stofSelectieAfkorting = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StofSelectieAfkorting"));
            }
        }

        public int BlootstellingSelectie
        {
            get => _blootstellingSelectie;
            set
            {
                _blootstellingSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BlootstellingSelectie"));
            }
        }

        public string BlootstellingSelectieOmschrijving
        {
            get => _blootstellingSelectieOmschrijving;
            set
            {
                _blootstellingSelectieOmschrijving = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BlootstellingSelectieOmschrijving"));
            }
        }

        public int GrenswaardeSelectie
        {
            get => _grenswaardeSelectie;
            set
            {
                _grenswaardeSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GrenswaardeSelectie"));
            }
        }

        public string GrenswaardeSelectieWaarde
        {
            get => _grenswaardeSelectieWaarde;
            set
            {
                _grenswaardeSelectieWaarde = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GrenswaardeSelectieWaarde"));
            }
        }

        #region Events
        /// <summary>
        /// Event handler dat wordt afgehandeld wanneer een waarde verandert
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }

    /// <summary>
    /// Instellingen voor de grafieken
    /// </summary>
    public class GrafiekInstellingen : INotifyPropertyChanged
    {
        /// <summary>
        /// Chart settings, all ints that start at 0. What each value selects is decided by the code
        /// that reads them; this class only stores them and notifies.
        /// </summary>
        private int _regulierHoeveelheid;
        private int _extreemHoeveelheid;
        private int _aangepastHoeveelheid;
        private int _reeksAantal;
        private int _reeksVolume;
        private int _aantalGebieden;
        private int _overzichtAs;
        private int _resultaatAs;
        private int _reeksResultaatAs;
        private int _verloopAs;
        private int _cumulatiefVerloopAs;
        private int _gebeurtenissenSortering;
        private int _waterOpStraatGebeurtenissenSortering;
        private int _dakAsRelatief;
        private int _maaiveldAsRelatief;
        private int _ondergrondAsRelatief;

        /// <summary>
        /// The properties are declared in a different order than their fields, but each still pairs
        /// with the field of the same name.
        /// </summary>
        public int ReeksAantal
        {
            get => _reeksAantal;
            set
            {
                _reeksAantal = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ReeksAantal"));
            }
        }

        public int ReeksVolume
        {
            get => _reeksVolume;
            set
            {
                _reeksVolume = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ReeksVolume"));
            }
        }

        public int AantalGebieden
        {
            get => _aantalGebieden;
            set
            {
                _aantalGebieden = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AantalGebieden"));
            }
        }

        public int RegulierHoeveelheid
        {
            get => _regulierHoeveelheid;
            set
            {
                _regulierHoeveelheid = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RegulierHoeveelheid"));
            }
        }

        public int ExtreemHoeveelheid
        {
            get => _extreemHoeveelheid;
            set
            {
                _extreemHoeveelheid = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ExtreemHoeveelheid"));
            }
        }

        public int AangepastHoeveelheid
        {
            get => _aangepastHoeveelheid;
            set
            {
                _aangepastHoeveelheid = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AangepastHoeveelheid"));
            }
        }

        public int OverzichtAs
        {
            get => _overzichtAs;
            set
            {
                _overzichtAs = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OverzichtAs"));
            }
        }

        public int ResultaatAs
        {
            get => _resultaatAs;
            set
            {
                _resultaatAs = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ResultaatAs"));
            }
        }

        public int ReeksResultaatAs
        {
            get => _reeksResultaatAs;
            set
            {
                _reeksResultaatAs = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ReeksResultaatAs"));
            }
        }

        public int VerloopAs
        {
            get => _verloopAs;
            set
            {
                _verloopAs = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VerloopAs"));
            }
        }

        public int CumulatiefVerloopAs
        {
            get => _cumulatiefVerloopAs;
            set
            {
                _cumulatiefVerloopAs = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CumulatiefVerloopAs"));
            }
        }

        public int GebeurtenissenSortering
        {
            get => _gebeurtenissenSortering;
            set
            {
                _gebeurtenissenSortering = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GebeurtenissenSortering"));
            }
        }

        public int WaterOpStraatGebeurtenissenSortering
        {
            get => _waterOpStraatGebeurtenissenSortering;
            set
            {
                _waterOpStraatGebeurtenissenSortering = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WaterOpStraatGebeurtenissenSortering"));
            }
        }

        public int DakAsRelatief
        {
            get => _dakAsRelatief;
            set
            {
                _dakAsRelatief = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DakAsRelatief"));
            }
        }

        public int MaaiveldAsRelatief
        {
            get => _maaiveldAsRelatief;
            set
            {
                _maaiveldAsRelatief = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MaaiveldAsRelatief"));
            }
        }

        public int OndergrondAsRelatief
        {
            get => _ondergrondAsRelatief;
            set
            {
                _ondergrondAsRelatief = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OndergrondAsRelatief"));
            }
        }

        #region Events
        /// <summary>
        /// Event handler dat wordt afgehandeld wanneer een waarde verandert
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }

    /// <summary>
    /// Een Rekentool project
    /// </summary>
    public class Project : INotifyPropertyChanged, ICloneable
    {
        #region Properties
        /// <summary>
        /// The description's backing field is public. Code that writes _omschrijving directly
        /// bypasses the Omschrijving setter and raises no PropertyChanged.
        /// </summary>
        public string _omschrijving;
        private Groep _groep;
        private Rekentool _rekentool;
        private RekentoolType _type;
        /// <summary>
        /// Holding a collection in a notifying property means replacing the whole collection raises
        /// PropertyChanged on the Project. Adding or removing items raises only the collection's
        /// own CollectionChanged.
        /// </summary>
        private ObservableCollection<Simulatie> _simulaties;
        /// <summary>
        /// Each Project holds its own map control instance, created in the constructor.
        /// </summary>
        private Map _systeemKaart;
        /// <summary>
        /// The map centre as a Location. It is replaced through the setter; changing Latitude or
        /// Longitude on the existing object does not raise Center.
        /// </summary>
        private Location _center;
        private ObservableCollection<Lozing> _lozingen;
        private ObservableCollection<Meetpunt> _meetpunten;
        private string _logboek;
        private ObservableCollection<FotoGroep> _fotoGroepen;

        /// <summary>
        /// De naam van het Rekentool project
        /// </summary>
        public string Naam { get; set; }

        /// <summary>
        /// De plaatsnaam
        /// </summary>
        public string Plaats { get; set; }

        /// <summary>
        /// De straatnaam
        /// </summary>
        public string Straat { get; set; }

        /// <summary>
        /// Overige informatie
        /// </summary>
        public string Omschrijving
        {
            // Omschrijving notifies, while Naam, Plaats, Straat, Pad and Coordinaten are
            // auto-properties without notification. A bound control won't refresh when those
            // change after binding.
            get => _omschrijving;
            set
            {
                _omschrijving = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Omschrijving"));
            }
        }

        /// <summary>
        /// Het pad van het project bestand
        /// </summary>
        public string Pad { get; set; }

        /// <summary>
        /// De groep van het project
        /// </summary>
        public Groep Groep
        {
            get => _groep;
            set
            {
                _groep = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Groep"));
            }
        }

        /// <summary>
        /// Het actieve model
        /// </summary>
        public Rekentool Rekentool
        {
            get => _rekentool;
            set
            {
                _rekentool = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Rekentool"));
            }
        }

        /// <summary>
        /// Project of Locatie
        /// </summary>
        public RekentoolType Type
        {
            get => _type;
            set
            {
                _type = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Type"));
            }
        }

        /// <summary>
        /// De lijst met berekeningen
        /// </summary>
        public ObservableCollection<Simulatie> Simulaties
        {
            // Starts as an empty collection from the constructor. It stays non-null unless a
            // caller assigns null.
            get => _simulaties;
            set
            {
                _simulaties = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Simulaties"));
            }
        }

        /// <summary>
        /// De coördinaten van van de percelen voor de systeemsituatie
        /// </summary>
        public ObservableCollection<Coordinaat> Coordinaten { get; set; }

        /// <summary>
        /// Een kaart met hierop de percelen, lozingspunten en meetpunten
        /// </summary>
        public Map SysteemKaart
        {
            get => _systeemKaart;
            set
            {
                _systeemKaart = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SysteemKaart"));
            }
        }

        /// <summary>
        /// De locatie van de Systeemsituatie
        /// </summary>
        public Location Center
        {
            get => _center;
            set
            {
                _center = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Center"));
            }
        }

        /// <summary>
        /// De lijst met lozingspunten
        /// </summary>
        public ObservableCollection<Lozing> Lozingen
        {
            get => _lozingen;
            set
            {
                _lozingen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Lozingen"));
            }
        }

        /// <summary>
        /// De lijst met meetpunten
        /// </summary>
        public ObservableCollection<Meetpunt> Meetpunten
        {
            get => _meetpunten;
            set
            {
                _meetpunten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Meetpunten"));
            }
        }

        /// <summary>
        /// Het notitieblok
        /// </summary>
        public string Logboek
        {
            get => _logboek;
            set
            {
                _logboek = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Logboek"));
            }
        }

        /// <summary>
        /// De groepen foto’s
        /// </summary>
        public ObservableCollection<FotoGroep> FotoGroepen
        {
            get => _fotoGroepen;
            set
            {
                _fotoGroepen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("FotoGroepen"));
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Event handler dat wordt afgehandeld wanneer een waarde verandert
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region ICloneable
        /// <summary>
        /// MemberwiseClone makes a shallow copy. The clone shares the same Simulaties, Lozingen,
        /// Meetpunten, FotoGroepen and Coordinaten collections, the same map control, Center, Groep
        /// and Rekentool. It also shares the PropertyChanged delegate, so handlers subscribed to
        /// the original also hear the clone. Editing a shared collection through either object
        /// changes both.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Gives every collection, the map, the centre and both texts a non-null start, so bindings
        /// and loops can use them straight away. Coordinaten, Naam, Plaats, Straat, Pad, Groep and
        /// Rekentool stay null until assigned, which is why SchrijvenXMLBestand guards Coordinaten.
        /// </summary>
        public Project()
        {
            _omschrijving = string.Empty;
            _simulaties = new ObservableCollection<Simulatie>();
            // Creating the map control here means new Project() must run on the WPF UI thread. The
            // map starts in road mode with the credentials provider built from the given string.
            _systeemKaart = new Map { CredentialsProvider = new ApplicationIdCredentialsProvider("YOUR_BING_MAPS_KEY"), Mode = new RoadMode() };
            // A fixed starting centre, used until a caller assigns Center.
            _center = new Location { Latitude = 52.2093655, Longitude = 4.1584467 };
            _lozingen = new ObservableCollection<Lozing>();
            _meetpunten = new ObservableCollection<Meetpunt>();
            _logboek = string.Empty;
            _fotoGroepen = new ObservableCollection<FotoGroep>();
        }
        #endregion

        #region XML
        /// <summary>
        /// Writes the project's own file (XMLType.PROJECT): info.xml in Pad, with its description
        /// and coordinates. What else the file holds (the tool and type of a location) stays as it
        /// is; a missing file starts as a location's.
        /// </summary>
        public void SchrijvenXMLBestand(XMLType Type)
        {
            // Pad must be set first, because Path.Combine throws on a null path. For example, Pad
            // "D:\Projecten\P1" gives "D:\Projecten\P1\info.xml".
            string Bestand = System.IO.Path.Combine(Pad, "info.xml");
            XmlDocument Document = new XmlDocument();

            // Loading an existing file keeps every element and attribute this method does not
            // rewrite. A malformed file makes Load throw, and then nothing is saved.
            if (File.Exists(Bestand))
            {
                Document.Load(Bestand);
            }
            else
            {
                // A file that does not exist yet gets a fresh document whose root element is
                // "locatie".
                Document.AppendChild(Document.CreateElement("locatie"));
            }

            XmlElement Root = Document.DocumentElement;
            // Root["omschrijving"] returns the first child element with that name. Reusing it, or
            // appending one only when absent, keeps repeated saves from adding duplicate
            // description nodes.
            XmlElement OmschrijvingNode = Root["omschrijving"] ?? (XmlElement)Root.AppendChild(Document.CreateElement("omschrijving"));
            OmschrijvingNode.InnerText = Omschrijving;

            XmlElement CoordinatenNode = Root["coordinaten"] ?? (XmlElement)Root.AppendChild(Document.CreateElement("coordinaten"));
            // RemoveAll drops all children and attributes of the coordinates node before it is
            // rebuilt. For example, a file holding three coordinates saved with two in the list
            // ends with exactly two.
            CoordinatenNode.RemoveAll();

            // A null Coordinaten list is treated as empty, which writes an empty coordinaten
            // element instead of throwing.
            foreach (Coordinaat Coordinaat in Coordinaten ?? new ObservableCollection<Coordinaat>())
            {
                XmlElement CoordinaatNode = Document.CreateElement("coordinaat");
                // Null latitude or longitude strings are written as empty attributes, so each
                // coordinaat element always carries both attributes.
                CoordinaatNode.SetAttribute("breedtegraad", Coordinaat.Breedtegraad ?? string.Empty);
                CoordinaatNode.SetAttribute("lengtegraad", Coordinaat.Lengtegraad ?? string.Empty);
                CoordinatenNode.AppendChild(CoordinaatNode);
            }

            // Save rewrites the whole file in one step after all nodes are built, so the file on
            // disk is replaced only once per call.
            Document.Save(Bestand);
        }
        #endregion
    }

    /// <summary>
    /// The files a project writes itself.
    /// </summary>
    public enum XMLType
    {
        /// <summary>
        /// The only value of XMLType.
        /// </summary>
        PROJECT
    }
}
