/*
 * Holds one result step as two lists of named values plus a nested list of steps, each collection
 * replaceable through a setter that raises PropertyChanged under its own name.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// One time step of a result: its values, and the maxima up to that step. A surface result
    /// keeps its own time course in TijdVerloop.
    /// </summary>
    public class Resultaat : INotifyPropertyChanged
    {
        /// <summary>
        /// All three collections start empty, so a new result gives empty lists rather than null.
        /// </summary>
        private ObservableCollection<ResultaatParameter> _resultaten = new ObservableCollection<ResultaatParameter>();
        private ObservableCollection<ResultaatParameter> _maxima = new ObservableCollection<ResultaatParameter>();
        /// <summary>
        /// Recursive: each step in TijdVerloop is itself a Resultaat with its own TijdVerloop,
        /// empty unless filled.
        /// </summary>
        private ObservableCollection<Resultaat> _tijdVerloop = new ObservableCollection<Resultaat>();

        /// <summary>
        /// Replacing the collection raises PropertyChanged; adding to the existing one raises only
        /// its CollectionChanged.
        /// </summary>
        public ObservableCollection<ResultaatParameter> Resultaten
        {
            get { return _resultaten; }
            set
            {
                _resultaten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Resultaten"));
            }
        }

        public ObservableCollection<ResultaatParameter> Maxima
        {
            get { return _maxima; }
            set
            {
                _maxima = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Maxima"));
            }
        }

        public ObservableCollection<Resultaat> TijdVerloop
        {
            get { return _tijdVerloop; }
            set
            {
                _tijdVerloop = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TijdVerloop"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
