/*
 * Holds a measuring point with its identity, position, map coordinates, a colour and three child
 * collections: sensors, segments and readings. Every property but DatumGewijzigd raises
 * PropertyChanged under its own name when assigned, so a bound view follows each change.
 * DatumGewijzigd reaches a view only when the view reads it again. The collections start empty
 * rather than null, so code can add to them right after construction. Replacing a collection
 * notifies, while changes inside one are reported by the ObservableCollection itself.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

namespace RalsaTec
{
    public class Meetpunt : INotifyPropertyChanged
    {
        private string _code = string.Empty;
        private string _omschrijving = string.Empty;
        /// <summary>
        /// Positie starts at -1, and the setter takes any int without range checks.
        /// </summary>
        private int _positie = -1;
        /// <summary>
        /// Coordinates are kept as text and start empty; nothing here parses or checks them.
        /// </summary>
        private string _lengtegraad = string.Empty;
        private string _breedtegraad = string.Empty;
        /// <summary>
        /// Each instance parses its starting colour from an ARGB hex string through ColorConverter.
        /// The cast to Color holds because that converter returns a Color for such a string.
        /// </summary>
        private Color _kleur = (Color)ColorConverter.ConvertFromString("#FFE51400");
        private ObservableCollection<Sensor> _sensoren = new ObservableCollection<Sensor>();
        private ObservableCollection<Segment> _segmenten = new ObservableCollection<Segment>();
        private ObservableCollection<Meetwaarde> _meetwaarden = new ObservableCollection<Meetwaarde>();
        private bool _zichtbaar = true;
        /// <summary>
        /// Like Zichtbaar, a point starts active.
        /// </summary>
        private bool _actief = true;
        public string Code
        {
            get
            {
                return _code;
            }

            set
            {
                // Setters store and notify without comparing, so assigning the same value still
                // raises PropertyChanged.
                _code = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Code"));
            }
        }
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
        public int Positie
        {
            get
            {
                return _positie;
            }

            set
            {
                _positie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Positie"));
            }
        }
        /// <summary>
        /// The only property without notification, so assigning it updates no binding.
        /// </summary>
        public DateTime DatumGewijzigd { get; set; }
        public string Breedtegraad
        {
            get
            {
                return _breedtegraad;
            }

            set
            {
                _breedtegraad = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Breedtegraad"));
            }
        }
        public string Lengtegraad
        {
            get
            {
                return _lengtegraad;
            }

            set
            {
                _lengtegraad = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Lengtegraad"));
            }
        }
        public Color Kleur
        {
            get
            {
                return _kleur;
            }

            set
            {
                _kleur = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Kleur"));
            }
        }
        public ObservableCollection<Sensor> Sensoren
        {
            get
            {
                return _sensoren;
            }

            set
            {
                // A null value is stored as given, because the empty default only covers a fresh
                // instance. The same goes for Segmenten and Meetwaarden.
                _sensoren = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Sensoren"));
            }
        }
        public ObservableCollection<Segment> Segmenten
        {
            get
            {
                return _segmenten;
            }

            set
            {
                _segmenten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Segmenten"));
            }
        }
        public ObservableCollection<Meetwaarde> Meetwaarden
        {
            get
            {
                return _meetwaarden;
            }
            set
            {
                _meetwaarden = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Meetwaarden"));
            }
        }
        public bool Zichtbaar
        {
            get
            {
                return _zichtbaar;
            }

            set
            {
                // Zichtbaar and Actief are separate flags, and setting one leaves the other
                // untouched.
                _zichtbaar = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Zichtbaar"));
            }
        }
        public bool Actief
        {
            get
            {
                return _actief;
            }

            set
            {
                _actief = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Actief"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
