/*
 * Groups two observable lists for one set of substance results, each created empty so a binding
 * sees a collection rather than null. Replacing either list raises PropertyChanged, while adding
 * to the existing list notifies through the collection itself.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// The substance results of one facility: the daily concentration course and the results per
    /// exposure.
    /// </summary>
    public class StofResultaat : INotifyPropertyChanged
    {
        /// <summary>
        /// Because these are initialised here, reading either property before any assignment gives
        /// an empty list.
        /// </summary>
        private ObservableCollection<Resultaat> _concentratieVerloop = new ObservableCollection<Resultaat>();
        private ObservableCollection<BlootstellingResultaat> _blootstellingResultaten = new ObservableCollection<BlootstellingResultaat>();

        public ObservableCollection<Resultaat> ConcentratieVerloop
        {
            get { return _concentratieVerloop; }
            set
            {
                // The new collection is stored as given, null included, and views bound to the old
                // one switch over only through this event.
                _concentratieVerloop = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ConcentratieVerloop"));
            }
        }

        public ObservableCollection<BlootstellingResultaat> BlootstellingResultaten
        {
            get { return _blootstellingResultaten; }
            set
            {
                _blootstellingResultaten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BlootstellingResultaten"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
