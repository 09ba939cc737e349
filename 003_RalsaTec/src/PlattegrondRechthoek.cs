/*
 * Holds one cell of the floor-plan grid. It records where the cell sits (level, row, column),
 * which group and cell type it belongs to, and how it is drawn: fill, transparency, hatching,
 * border, tooltip and stacking order. Niveau, Rij, Kolom, Groep and RechthoekType are plain
 * properties without change events, so the view gets them when it first binds. Selectie,
 * AlleenLezen and the drawing properties each raise PropertyChanged under their own name, so the
 * screen follows later changes. Nothing here keeps Groep in step with that group's own Rechthoeken
 * list.
 */
using MahApps.Metro.Converters;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace RalsaTec
{
    public class PlattegrondRechthoek : INotifyPropertyChanged
    {
        private bool _selectie = false;
        private bool _alleenLezen = false;

        #region properties
        public int Niveau { get; set; }

        public int Rij { get; set; }

        public int Kolom { get; set; }

        /// <summary>
        /// The group the cell belongs to and what it shows.
        /// </summary>
        public VoorzieningGroep Groep { get; set; }

        public RechthoekTypes RechthoekType { get; set; }

        /// <summary>
        /// The same flag as Selectie.
        /// </summary>
        public bool Geselecteerd
        {
            // Geselecteerd has no setter, and the Selectie setter raises only "Selectie". A
            // binding to Geselecteerd is therefore not told when the selection changes and keeps
            // the value it read at binding time.
            get
            {
                return Selectie;
            }
        }

        //Eigenschappen waarvan het scherm op veranderingen moet wachten
        public bool Selectie
        {
            get
            {
                return _selectie;
            }
            set
            {
                // The setter raises the event even when the value does not change.
                _selectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Selectie"));
            }
        }
        public bool AlleenLezen
        {
            get
            {
                return _alleenLezen;
            }
            set
            {
                _alleenLezen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AlleenLezen"));
            }
        }

        /// <summary>
        /// Alpha starts at 1, while VoorzieningGroep.Alpha starts at 0; the setter takes any
        /// double.
        /// </summary>
        private double _alpha = 1;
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

        /// <summary>
        /// Each cell builds its own brush from an ARGB hex string with a new BrushConverter. The
        /// cast holds because that converter yields a SolidColorBrush for a colour string, and
        /// RandKleur gets its start value the same way.
        /// </summary>
        private Brush _kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
        public Brush Kleur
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

        private bool _arcering = false;
        public bool Arcering
        {
            get
            {
                return _arcering;
            }
            set
            {
                _arcering = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Arcering"));
            }
        }
        /// <summary>
        /// Rand and ArceringRand start at zero thickness on all four sides.
        /// </summary>
        private Thickness _rand = new Thickness(0);
        public Thickness Rand
        {
            get => _rand;
            set
            {
                _rand = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Rand"));
            }

        }

        private Brush _randKleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF727272");
        public Brush RandKleur
        {
            get
            {
                return _randKleur;
            }
            set
            {
                _randKleur = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RandKleur"));
            }
        }

        private Thickness _arceringRand = new Thickness(0);
        public Thickness ArceringRand
        {
            get
            {
                return _arceringRand;

            }
            set
            {
                _arceringRand = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ArceringRand"));
            }
        }

        /// <summary>
        /// Tooltip starts empty rather than null.
        /// </summary>
        private string _tooltip = string.Empty;
        public string Tooltip
        {
            get
            {
                return _tooltip;
            }
            set
            {
                _tooltip = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Tooltip"));
            }
        }

        /// <summary>
        /// The stacking order starts at 2 and the groundwater index at -1, and both setters accept
        /// any int.
        /// </summary>
        private int _zIndex = 2;
        public int ZIndex
        {
            get
            {
                return _zIndex;
            }
            set
            {
                _zIndex = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ZIndex"));
            }
        }

        private int _grondwaterIndex = -1;
        public int GrondwaterIndex
        {
            get
            {
                return _grondwaterIndex;
            }
            set
            {
                _grondwaterIndex = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GrondwaterIndex"));
            }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
