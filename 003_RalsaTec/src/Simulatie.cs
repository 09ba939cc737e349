/*
 * Describes one simulation folder for binding: its names, group, project and path, its rekentool,
 * map coordinates, which kinds of result files exist, and its dates and duration. Each setter
 * stores the value and raises PropertyChanged with the property name. The coordinate setters also
 * raise the event for LatLng, because that read-only property is built from both coordinates.
 * Clone returns a shallow copy, so reference fields are shared. Value fields and strings can be
 * reassigned on the copy without touching the original.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace RalsaTec
{
    /// <summary>
    /// A simulation folder of a project or location, as read from its info.xml. The result flags
    /// tell which result files the folder holds.
    /// </summary>
    public class Simulatie : ICloneable, INotifyPropertyChanged
    {
        private string _naam;
        private string _omschrijving;
        private string _groep;
        private string _project;
        private string _pad;
        private Rekentool _rekentool;
        /// <summary>
        /// Filter and FontWeight are separate properties, and setting Filter does not change
        /// FontWeight here, so both must be set to keep them in step.
        /// </summary>
        private bool _filter;
        private FontWeight _fontWeight;
        /// <summary>
        /// Latitude and longitude are stored as text and never parsed here, so LatLng passes them
        /// on unchanged.
        /// </summary>
        private string _breedtegraad;
        private string _lengtegraad;
        /// <summary>
        /// Resultaten and the three kind flags are independent booleans; nothing here keeps
        /// Resultaten true when one of the others is true.
        /// </summary>
        private bool _resultaten;
        private bool _reeksResultaten;
        private bool _buienResultaten;
        private bool _lozingResultaten;
        /// <summary>
        /// These two dates start at DateTime.MinValue until set, and no order between them is
        /// checked.
        /// </summary>
        private DateTime _datumAangemaakt;
        private DateTime _datumGewijzigd;
        /// <summary>
        /// Unlike the other dates this one is nullable, so "never run" is not stored as
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? _datumSimulatie;
        private DateTime _datumBegin;
        /// <summary>
        /// Because Duur is a string, an empty or non-numeric value is stored without error.
        /// </summary>
        private string _duur;

        public string Naam
        {
            get { return _naam; }
            set
            {
                _naam = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Naam"));
            }
        }

        public string Omschrijving
        {
            get { return _omschrijving; }
            set
            {
                _omschrijving = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Omschrijving"));
            }
        }

        /// <summary>
        /// The name of the project group.
        /// </summary>
        public string Groep
        {
            get { return _groep; }
            set
            {
                _groep = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Groep"));
            }
        }

        /// <summary>
        /// The name of the project.
        /// </summary>
        public string Project
        {
            get { return _project; }
            set
            {
                _project = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Project"));
            }
        }

        public string Pad
        {
            get { return _pad; }
            set
            {
                _pad = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Pad"));
            }
        }

        public Rekentool Rekentool
        {
            get { return _rekentool; }
            set
            {
                _rekentool = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Rekentool"));
            }
        }

        /// <summary>
        /// True when the simulation belongs to the active rekentool; such simulations sort first
        /// and are shown in SemiBold.
        /// </summary>
        public bool Filter
        {
            get { return _filter; }
            set
            {
                _filter = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Filter"));
            }
        }

        public FontWeight FontWeight
        {
            get { return _fontWeight; }
            set
            {
                _fontWeight = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("FontWeight"));
            }
        }

        public string Breedtegraad
        {
            get { return _breedtegraad; }
            set
            {
                _breedtegraad = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Breedtegraad"));
                // Raised after the Breedtegraad event so that a binding to LatLng rereads the
                // combined string; without it, views bound to LatLng would keep showing the old
                // value.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LatLng"));
            }
        }

        public string Lengtegraad
        {
            get { return _lengtegraad; }
            set
            {
                _lengtegraad = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Lengtegraad"));
                // LatLng depends on both coordinates, so it is raised here as in Breedtegraad.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LatLng"));
            }
        }

        public bool Resultaten
        {
            get { return _resultaten; }
            set
            {
                _resultaten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Resultaten"));
            }
        }

        public bool ReeksResultaten
        {
            get { return _reeksResultaten; }
            set
            {
                _reeksResultaten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ReeksResultaten"));
            }
        }

        public bool BuienResultaten
        {
            get { return _buienResultaten; }
            set
            {
                _buienResultaten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BuienResultaten"));
            }
        }

        public bool LozingResultaten
        {
            get { return _lozingResultaten; }
            set
            {
                _lozingResultaten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LozingResultaten"));
            }
        }

        public DateTime DatumAangemaakt
        {
            get { return _datumAangemaakt; }
            set
            {
                _datumAangemaakt = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DatumAangemaakt"));
            }
        }

        public DateTime DatumGewijzigd
        {
            get { return _datumGewijzigd; }
            set
            {
                _datumGewijzigd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DatumGewijzigd"));
            }
        }

        /// <summary>
        /// Null while the simulation has not been run.
        /// </summary>
        public DateTime? DatumSimulatie
        {
            get { return _datumSimulatie; }
            set
            {
                _datumSimulatie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DatumSimulatie"));
            }
        }

        /// <summary>
        /// The start of a measurement simulation (rekentools with Proeven).
        /// </summary>
        public DateTime DatumBegin
        {
            get { return _datumBegin; }
            set
            {
                _datumBegin = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DatumBegin"));
            }
        }

        /// <summary>
        /// The length of a measurement simulation in minutes, kept as invariant text.
        /// </summary>
        public string Duur
        {
            get { return _duur; }
            set
            {
                _duur = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Duur"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The map centre as "breedtegraad,lengtegraad".
        /// </summary>
        public string LatLng
        {
            // Example: Breedtegraad "52.1" and Lengtegraad "5.1" give "52.1,5.1". A null
            // coordinate becomes an empty part, so a null latitude gives ",5.1".
            get { return Breedtegraad + "," + Lengtegraad; }
        }

        /// <summary>
        /// MemberwiseClone is shallow: the copy shares the Rekentool with the original.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone also copies the backing delegate of PropertyChanged. Handlers
            // subscribed to the original are therefore also called when the copy's properties
            // change.
            return this.MemberwiseClone();
        }
    }
}
