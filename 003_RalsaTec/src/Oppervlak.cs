/*
 * Holds one runoff surface as bindable values: a description, two flags, the facility index and
 * the surface's parameter list, each setter raising PropertyChanged under its own name.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A runoff surface of the simulation. Voorziening is the index of the facility it drains to,
    /// or -1 for all. Inloop marks the standard surfaces from the runoff library.
    /// </summary>
    public class Oppervlak : INotifyPropertyChanged
    {
        private string _omschrijving;
        private bool _inloop;
        private bool _snelkeuze;
        /// <summary>
        /// Defaults to 0, not -1, so a new surface points at the facility with index 0 until
        /// Voorziening is set; -1 must be assigned to mean all.
        /// </summary>
        private int _voorziening;
        /// <summary>
        /// Starts as an empty collection, so a new surface never gives null here; replacing the
        /// whole list raises PropertyChanged, while adding to or removing from it raises only the
        /// collection's own change events.
        /// </summary>
        private ObservableCollection<Parameter> _parameters = new ObservableCollection<Parameter>();

        public string Omschrijving
        {
            get { return _omschrijving; }
            set
            {
                _omschrijving = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Omschrijving"));
            }
        }

        public bool Inloop
        {
            get { return _inloop; }
            set
            {
                _inloop = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Inloop"));
            }
        }

        public bool Snelkeuze
        {
            get { return _snelkeuze; }
            set
            {
                _snelkeuze = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Snelkeuze"));
            }
        }

        public int Voorziening
        {
            get { return _voorziening; }
            set
            {
                _voorziening = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Voorziening"));
            }
        }

        public ObservableCollection<Parameter> Parameters
        {
            get { return _parameters; }
            set
            {
                _parameters = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Parameters"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
