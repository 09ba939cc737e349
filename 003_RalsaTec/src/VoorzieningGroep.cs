/*
 * Holds a group of facilities on the floor plan, linking a component group, sort and variant to
 * descriptive fields, cross-section points, the grid cells it covers and the facilities it holds.
 * The notifying properties raise PropertyChanged under their own names. Groep, Soort, Variant,
 * Code, ElementNummer and Plattegrond are plain, and VoorzieningPrimair and VoorzieningSecundair
 * are computed from Voorzieningen on each read. The three collections start empty, and nothing
 * here keeps Rechthoeken in step with each cell's Groep.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace RalsaTec
{
    public class VoorzieningGroep : INotifyPropertyChanged
    {
        private string _omschrijving = string.Empty;
        private string _peil = string.Empty;
        /// <summary>
        /// A new group starts with Bebouwd and Particulier true, Alpha 0 and Peil empty.
        /// </summary>
        private bool _bebouwd = true;
        private bool _particulier = true;
        private double _alpha = 0;
        private ObservableCollection<DoorsnedePunt> _punten = new ObservableCollection<DoorsnedePunt>();
        private ObservableCollection<PlattegrondRechthoek> _rechthoeken = new ObservableCollection<PlattegrondRechthoek>();
        private ObservableCollection<Voorziening> _voorzieningen = new ObservableCollection<Voorziening>();

        /// <summary>
        /// Groep can also be reached as SysteemOnderdeelGroep; both names read and write this one
        /// property.
        /// </summary>
        public SysteemOnderdeelGroep Groep { get; set; }
        public SysteemOnderdeelSoort Soort { get; set; }
        public SysteemOnderdeelVariant Variant { get; set; }
        public string Omschrijving
        {
            get
            {
                return _omschrijving;
            }

            set
            {
                _omschrijving = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Omschrijving"));
            }
        }
        public string Peil
        {
            get
            {
                return _peil;
            }
            set
            {
                _peil = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Peil"));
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
        public double Alpha
        {
            get
            {
                return _alpha;
            }

            set
            {
                _alpha = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Alpha"));
            }
        }

        public ObservableCollection<DoorsnedePunt> Punten
        {
            get
            {
                return _punten;
            }
            set
            {
                _punten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Punten"));
            }
        }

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

        /// <summary>
        /// The elements of the group as the floor-plan import builds them.
        /// </summary>
        public ObservableCollection<Voorziening> Voorzieningen
        {
            get
            {
                return _voorzieningen;
            }
            set
            {
                _voorzieningen = value;
                // Replacing the collection notifies for Voorzieningen only, not for
                // VoorzieningPrimair or VoorzieningSecundair.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Voorzieningen"));
            }
        }

        /// <summary>
        /// The group's first facility, and its second one, which is null when the group holds
        /// only one.
        /// </summary>
        public Voorziening VoorzieningPrimair
        {
            get
            {
                // Computed on each read with no PropertyChanged of its own, so a binding to it is
                // not told when Voorzieningen changes. An empty collection gives null.
                return _voorzieningen.FirstOrDefault();
            }
        }
        public Voorziening VoorzieningSecundair
        {
            get
            {
                // Skip(1) passes over the first element, so facilities A, B, C give B, and a group
                // of one or none gives null.
                return _voorzieningen.Skip(1).FirstOrDefault();
            }
        }

        /// <summary>
        /// The group's facilities as text, separated by ", "; for a group of one facility this is
        /// that facility's own ToString().
        /// </summary>
        public string VoorzieningenToString()
        {
            // string.Join turns each element into text with ToString, and a null element becomes
            // an empty entry. An empty collection gives an empty string, and facilities A and B
            // give "A, B".
            return string.Join(", ", _voorzieningen);
        }

        /// <summary>
        /// The same component group as Groep, under the name the floor plan uses.
        /// </summary>
        public SysteemOnderdeelGroep SysteemOnderdeelGroep
        {
            get { return Groep; }
            // Writing here replaces Groep itself, and neither name raises PropertyChanged.
            set { Groep = value; }
        }
        public string Code { get; set; }
        /// <summary>
        /// The group's number on the floor plan: one above the highest in use when
        /// MainWindow.VoorzieningGroepToevoegen adds it.
        /// </summary>
        public int ElementNummer { get; set; }
        public Plattegrond Plattegrond { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
