/*
 * Holds the state behind the floor-plan view. This covers the grid size, the selected row and
 * column, which layers show, a set of on/off filters, the cells, the current selection and hover,
 * and a grid length. Every member except DoorsnedeAs raises PropertyChanged under its own name on
 * assignment, so the view can bind to them directly. The class only stores values and does not tie
 * the selection to the grid size, the cells to the grid, or the selection flags to the Selectie
 * collection. Code that changes one must update the others itself.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    public class PlattegrondInstellingen : INotifyPropertyChanged
    {
        /// <summary>
        /// The grid starts at 35 rows by 35 columns, and the setters accept any int, including zero
        /// or negative values.
        /// </summary>
        private int _aantalRijen = 35;
        private int _aantalKolommen = 35;
        /// <summary>
        /// The selection starts at 1 in both directions and is not clamped when AantalRijen or
        /// AantalKolommen shrink. After resizing to 10 rows, a RijSelectie of 20 stays 20.
        /// </summary>
        private int _rijSelectie = 1;
        private int _kolomSelectie = 1;

        /// <summary>
        /// Both layers start shown, while every filter flag below starts off. All are independent
        /// booleans with no mutual exclusion, so any combination can be set, such as Bebouwd and
        /// Onbebouwd both true.
        /// </summary>
        private bool _ondergrondseLaag = true;
        private bool _bovengrondseLaag = true;

        private bool _lediging = false;
        private bool _afvoer = false;
        private bool _overstort = false;
        private bool _uitwisselen = false;

        private bool _onbebouwd = false;
        private bool _bebouwd = false;

        private bool _openbaar = false;
        private bool _particulier = false;

        private bool _berging = false;

        /// <summary>
        /// The collections start empty rather than null, so items can be added right away.
        /// Replacing one raises the event for that property, while adds and removes are reported by
        /// the ObservableCollection.
        /// </summary>
        private ObservableCollection<PlattegrondRechthoek> _rechthoeken = new ObservableCollection<PlattegrondRechthoek>();
        /// <summary>
        /// Callers set Geselecteerd and MultiGeselecteerd; nothing here derives them from the count
        /// in Selectie.
        /// </summary>
        private bool _geselecteerd = false;
        private bool _multiGeselecteerd = false;
        private ObservableCollection<VoorzieningGroep> _selectie = new ObservableCollection<VoorzieningGroep>();
        /// <summary>
        /// Hover starts as a fresh empty group rather than null, so a binding path through Hover
        /// finds an object before anything is hovered.
        /// </summary>
        private VoorzieningGroep _hover = new VoorzieningGroep();

        /// <summary>
        /// The nullable type lets callers tell a grid length that was never set apart from a length
        /// of zero.
        /// </summary>
        private double? _rasterLengte = null;
        public int AantalRijen
        {
            get
            {
                return _aantalRijen;
            }

            set
            {
                // As in all setters here, the event is raised even when the value does not change.
                _aantalRijen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AantalRijen"));
            }
        }

        public int AantalKolommen
        {
            get
            {
                return _aantalKolommen;
            }

            set
            {
                _aantalKolommen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AantalKolommen"));
            }
        }

        public int RijSelectie
        {
            get
            {
                return _rijSelectie;
            }

            set
            {
                _rijSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RijSelectie"));
            }
        }

        public int KolomSelectie
        {
            get
            {
                return _kolomSelectie;
            }

            set
            {
                _kolomSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("KolomSelectie"));
            }
        }

        public bool OndergrondseLaag
        {
            get
            {
                return _ondergrondseLaag;
            }

            set
            {
                _ondergrondseLaag = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OndergrondseLaag"));
            }
        }

        public bool BovengrondseLaag
        {
            get
            {
                return _bovengrondseLaag;
            }

            set
            {
                _bovengrondseLaag = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BovengrondseLaag"));
            }
        }
        public bool Lediging
        {
            get
            {
                return _lediging;
            }

            set
            {
                _lediging = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Lediging"));
            }
        }

        public bool Afvoer
        {
            get
            {
                return _afvoer;
            }

            set
            {
                _afvoer = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Afvoer"));
            }
        }

        public bool Overstort
        {
            get
            {
                return _overstort;
            }

            set
            {
                _overstort = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Overstort"));
            }
        }

        public bool Uitwisselen
        {
            get
            {
                return _uitwisselen;
            }

            set
            {
                _uitwisselen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Uitwisselen"));
            }
        }
        public bool Onbebouwd
        {
            get
            {
                return _onbebouwd;
            }

            set
            {
                _onbebouwd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Onbebouwd"));
            }
        }
        public bool Bebouwd
        {
            get
            {
                return _bebouwd;
            }

            set
            {
                _bebouwd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Bebouwd"));
            }
        }
        public bool Openbaar
        {
            get
            {
                return _openbaar;
            }

            set
            {
                _openbaar = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Openbaar"));
            }
        }
        public bool Particulier
        {
            get
            {
                return _particulier;
            }

            set
            {
                _particulier = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Particulier"));
            }
        }

        public bool Berging
        {
            get
            {
                return _berging;
            }

            set
            {
                _berging = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Berging"));
            }
        }
        /// <summary>
        /// The only member without notification, so a new value reaches a bound view only when the
        /// view reads it again for another reason.
        /// </summary>
        public double DoorsnedeAs { get; set; }

        public ObservableCollection<PlattegrondRechthoek> Rechthoeken
        {
            get
            {
                return _rechthoeken;
            }
            set
            {
                _rechthoeken = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Rechthoeken"));
            }
        }

        public bool Geselecteerd
        {
            get
            {
                return _geselecteerd;
            }
            set
            {
                _geselecteerd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Geselecteerd"));
            }
        }

        public bool MultiGeselecteerd
        {
            get
            {
                return _multiGeselecteerd;
            }
            set
            {
                _multiGeselecteerd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MultiGeselecteerd"));
            }
        }

        public ObservableCollection<VoorzieningGroep> Selectie
        {
            get
            {
                return _selectie;
            }
            set
            {
                // Assigning swaps the instance, and views bound to the old collection switch to
                // the new one through this PropertyChanged.
                _selectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Selectie"));
            }
        }

        public VoorzieningGroep Hover
        {
            get
            {
                return _hover;
            }
            set
            {
                // A null value is stored as given, which replaces the non-null starting object.
                _hover = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Hover"));
            }
        }

        public double? RasterLengte
        {
            get
            {
                return _rasterLengte;
            }
            set
            {
                _rasterLengte = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RasterLengte"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
