/*
 * Holds the program-wide lists and settings that views bind to. These are the settings objects,
 * rekentools, groups, projects, locations, storms, rainfall series, evaporation, runoff, colour
 * schemes, messages and chart parameters. Most fields are created at declaration, and the
 * constructor assigns the two fixed lists through their setters. Each setter stores the new value
 * and raises PropertyChanged with the property name; additions to a collection are reported by the
 * ObservableCollection itself. ProefRekentools is computed again on each read from Rekentools and
 * has no change event of its own.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace RalsaTec
{
    /// <summary>
    /// The data that stays the same while simulations are opened and closed: settings, rekentools,
    /// storms, projects, locations and the lists read at start. The collections start empty, so
    /// callers can add to them at once; only the measuring-point positions and the skipped folder
    /// names are fixed lists.
    /// </summary>
    public class StaticModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so these objects already exist when
        /// MeetpuntPositieLijst and ZwarteLijst are assigned.
        /// </summary>
        private Instellingen _instellingen = new Instellingen();
        private GrafiekInstellingen _grafiekInstellingen = new GrafiekInstellingen();
        private ObservableCollection<Rekentool> _rekentools = new ObservableCollection<Rekentool>();
        /// <summary>
        /// Groepen and LocatieGroepen both hold Groep items, and Projecten and Locaties both hold
        /// Project items; the same types serve projects and locations, kept in separate lists.
        /// </summary>
        private ObservableCollection<Groep> _groepen = new ObservableCollection<Groep>();
        private ObservableCollection<Project> _projecten = new ObservableCollection<Project>();
        private ObservableCollection<Groep> _locatieGroepen = new ObservableCollection<Groep>();
        private ObservableCollection<Project> _locaties = new ObservableCollection<Project>();
        private ObservableCollection<Bui> _buienRegulier = new ObservableCollection<Bui>();
        private ObservableCollection<Bui> _buienExtreem = new ObservableCollection<Bui>();
        private ObservableCollection<Bui> _buienAangepast = new ObservableCollection<Bui>();
        private ObservableCollection<OnlineBui> _onlineBuien = new ObservableCollection<OnlineBui>();
        private ObservableCollection<NeerslagReeksenSet> _neerslagReeksenSets = new ObservableCollection<NeerslagReeksenSet>();
        private ObservableCollection<OnlineNeerslagReeks> _onlineNeerslagReeksen = new ObservableCollection<OnlineNeerslagReeks>();
        private ObservableCollection<Verdamping> _verdampingen = new ObservableCollection<Verdamping>();
        private ObservableCollection<Inloop> _inloopStandaard = new ObservableCollection<Inloop>();
        private ObservableCollection<Kleurenschema> _kleurenschemas = new ObservableCollection<Kleurenschema>();
        private ObservableCollection<Foutmelding> _foutmeldingen = new ObservableCollection<Foutmelding>();
        /// <summary>
        /// There are separate parameter lists for the time, balance and overview charts.
        /// StaafGrafiek draws each part or line in GrafiekParameter.Kleur and labels it with
        /// Omschrijving.
        /// </summary>
        private ObservableCollection<GrafiekParameter> _tijdGrafiekParameters = new ObservableCollection<GrafiekParameter>();
        private ObservableCollection<GrafiekParameter> _balansGrafiekParameters = new ObservableCollection<GrafiekParameter>();
        private ObservableCollection<GrafiekParameter> _overzichtGrafiekParameters = new ObservableCollection<GrafiekParameter>();
        /// <summary>
        /// MeetwaardenGrafiek and DoorsnedeKleuren are single objects, not lists. Replacing one
        /// raises its event here, but changes to its own properties are reported only if its own
        /// type raises them.
        /// </summary>
        private MeetwaardenGrafiekInformatie _meetwaardenGrafiek = new MeetwaardenGrafiekInformatie();
        private DoorsnedeKleuren _doorsnedeKleuren = new DoorsnedeKleuren();
        /// <summary>
        /// These are the only two fields without an initialiser; they are null until the
        /// constructor body sets them.
        /// </summary>
        private ObservableCollection<DropdownItem> _meetpuntPositieLijst;
        private ObservableCollection<string> _zwarteLijst;

        public Instellingen Instellingen
        {
            get { return _instellingen; }
            set
            {
                // Replacing Instellingen swaps the whole settings object, and this event makes
                // views bound to its inner properties rebind to the new one.
                _instellingen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Instellingen"));
            }
        }

        public GrafiekInstellingen GrafiekInstellingen
        {
            get { return _grafiekInstellingen; }
            set
            {
                _grafiekInstellingen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GrafiekInstellingen"));
            }
        }

        public ObservableCollection<Rekentool> Rekentools
        {
            get { return _rekentools; }
            set
            {
                _rekentools = value;
                // Neither this event nor adding to the collection raises a change for
                // ProefRekentools, so bindings to it do not refresh on their own.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Rekentools"));
            }
        }

        /// <summary>The tools of the test locations, which the location and system windows offer.</summary>
        public IEnumerable<Rekentool> ProefRekentools => Rekentools.Where(Parameter => Parameter.Proeven);

        public ObservableCollection<Groep> Groepen
        {
            get { return _groepen; }
            set
            {
                _groepen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Groepen"));
            }
        }

        public ObservableCollection<Project> Projecten
        {
            get { return _projecten; }
            set
            {
                _projecten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Projecten"));
            }
        }

        public ObservableCollection<Groep> LocatieGroepen
        {
            get { return _locatieGroepen; }
            set
            {
                _locatieGroepen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LocatieGroepen"));
            }
        }

        public ObservableCollection<Project> Locaties
        {
            get { return _locaties; }
            set
            {
                _locaties = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Locaties"));
            }
        }

        /// <summary>
        /// Read from regulier.xml, extreem.xml and the custom storm files. Result number n of a
        /// simulation is storm n of these three lists in this order, after the series result.
        /// </summary>
        public ObservableCollection<Bui> BuienRegulier
        {
            get { return _buienRegulier; }
            set
            {
                // Following the order in the summary, with 2 regular, 3 extreme and 1 custom
                // storm: result 0 is the series, results 1 to 2 the regular storms, 3 to 5 the
                // extreme ones and 6 the custom one. Inserting or reordering storms in any of the
                // three lists shifts the storm that a later result number refers to.
                _buienRegulier = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BuienRegulier"));
            }
        }

        public ObservableCollection<Bui> BuienExtreem
        {
            get { return _buienExtreem; }
            set
            {
                _buienExtreem = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BuienExtreem"));
            }
        }

        public ObservableCollection<Bui> BuienAangepast
        {
            get { return _buienAangepast; }
            set
            {
                _buienAangepast = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BuienAangepast"));
            }
        }

        public ObservableCollection<OnlineBui> OnlineBuien
        {
            get { return _onlineBuien; }
            set
            {
                _onlineBuien = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OnlineBuien"));
            }
        }

        public ObservableCollection<NeerslagReeksenSet> NeerslagReeksenSets
        {
            get { return _neerslagReeksenSets; }
            set
            {
                _neerslagReeksenSets = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NeerslagReeksenSets"));
            }
        }

        public ObservableCollection<OnlineNeerslagReeks> OnlineNeerslagReeksen
        {
            get { return _onlineNeerslagReeksen; }
            set
            {
                _onlineNeerslagReeksen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OnlineNeerslagReeksen"));
            }
        }

        public ObservableCollection<Verdamping> Verdampingen
        {
            get { return _verdampingen; }
            set
            {
                _verdampingen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Verdampingen"));
            }
        }

        /// <summary>
        /// The standard runoff surfaces from default/inloop.xml; the custom ones are in
        /// InputModel.InloopAangepast.
        /// </summary>
        public ObservableCollection<Inloop> InloopStandaard
        {
            // Only the standard surfaces are here, so a lookup over all runoff surfaces must also
            // search InputModel.InloopAangepast.
            get { return _inloopStandaard; }
            set
            {
                _inloopStandaard = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InloopStandaard"));
            }
        }

        public ObservableCollection<Kleurenschema> Kleurenschemas
        {
            get { return _kleurenschemas; }
            set
            {
                _kleurenschemas = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Kleurenschemas"));
            }
        }

        /// <summary>
        /// The codes and texts of fouten.txt and waarschuwingen.txt.
        /// </summary>
        public ObservableCollection<Foutmelding> Foutmeldingen
        {
            // Errors and warnings share one list, so a lookup by code is unambiguous only if each
            // code is distinct across both files.
            get { return _foutmeldingen; }
            set
            {
                _foutmeldingen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Foutmeldingen"));
            }
        }

        public ObservableCollection<GrafiekParameter> TijdGrafiekParameters
        {
            get { return _tijdGrafiekParameters; }
            set
            {
                _tijdGrafiekParameters = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TijdGrafiekParameters"));
            }
        }

        public ObservableCollection<GrafiekParameter> BalansGrafiekParameters
        {
            get { return _balansGrafiekParameters; }
            set
            {
                _balansGrafiekParameters = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BalansGrafiekParameters"));
            }
        }

        public ObservableCollection<GrafiekParameter> OverzichtGrafiekParameters
        {
            get { return _overzichtGrafiekParameters; }
            set
            {
                _overzichtGrafiekParameters = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OverzichtGrafiekParameters"));
            }
        }

        public MeetwaardenGrafiekInformatie MeetwaardenGrafiek
        {
            get { return _meetwaardenGrafiek; }
            set
            {
                _meetwaardenGrafiek = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MeetwaardenGrafiek"));
            }
        }

        public DoorsnedeKleuren DoorsnedeKleuren
        {
            get { return _doorsnedeKleuren; }
            set
            {
                _doorsnedeKleuren = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DoorsnedeKleuren"));
            }
        }

        /// <summary>
        /// The positions of a measuring point, in the order of the Element, EerstePut and TweedePut
        /// flags of the location type; a Meetpunt stores the index.
        /// </summary>
        public ObservableCollection<DropdownItem> MeetpuntPositieLijst
        {
            get { return _meetpuntPositieLijst; }
            set
            {
                _meetpuntPositieLijst = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MeetpuntPositieLijst"));
            }
        }

        /// <summary>
        /// Folder names in the projects and locations folders that are never read as a group: the
        /// folders the program makes there for itself.
        /// </summary>
        public ObservableCollection<string> ZwarteLijst
        {
            get { return _zwarteLijst; }
            set
            {
                _zwarteLijst = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ZwarteLijst"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Runs after all field initialisers, so it only has to fill the two lists that have none.
        /// </summary>
        public StaticModel()
        {
            // Assigned through the setter, but no listener can be subscribed yet inside the
            // constructor, so PropertyChanged is null and nothing is raised. A Meetpunt stores an
            // index into this list, so reordering or inserting items changes which position an
            // existing index points to.
            MeetpuntPositieLijst = new ObservableCollection<DropdownItem>()
            {
                new DropdownItem() { Naam = "element" },
                new DropdownItem() { Naam = "eerste put" },
                new DropdownItem() { Naam = "tweede put" }
            };
            // All eight names start with an underscore, and a user folder with one of these names
            // is skipped as well.
            ZwarteLijst = new ObservableCollection<string>() { "_animaties", "_buien", "_defaults", "_hulp", "_instellingen", "_reeksen", "_screenshots", "_verdampingen" };
        }
    }
}
