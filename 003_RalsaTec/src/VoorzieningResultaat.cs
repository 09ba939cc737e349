/*
 * Holds the results of one facility or group as six observable collections, each created empty,
 * and four scalar values. Every setter stores its value and raises PropertyChanged under its own
 * property name, so bindings refresh when a whole collection or value is replaced. Items added to
 * or removed from an existing collection notify through that collection instead. Nothing here
 * computes a value, so whatever fills an instance sets every property itself.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// The results of one facility or facility group: its summary values, its time course, its
    /// surfaces and its events.
    /// </summary>
    public class VoorzieningResultaat : INotifyPropertyChanged
    {
        /// <summary>
        /// Each collection starts empty, so a view that binds before results arrive sees no items
        /// rather than null. TijdVerloop and Oppervlakken both hold Resultaat items but are
        /// separate lists.
        /// </summary>
        private ObservableCollection<ResultaatParameter> _resultaten = new ObservableCollection<ResultaatParameter>();
        private ObservableCollection<Resultaat> _tijdVerloop = new ObservableCollection<Resultaat>();
        private ObservableCollection<Resultaat> _oppervlakken = new ObservableCollection<Resultaat>();
        private ObservableCollection<Gebeurtenis> _overloopGebeurtenissen = new ObservableCollection<Gebeurtenis>();
        private ObservableCollection<OpStraatGebeurtenis> _waterOpStraatGebeurtenissen = new ObservableCollection<OpStraatGebeurtenis>();
        private ObservableCollection<StofResultaat> _stofResultaten = new ObservableCollection<StofResultaat>();
        /// <summary>
        /// The tooltip starts at null and the numbers at 0 until a caller sets them.
        /// </summary>
        private string _toolTip;
        private double _overlast;
        private double _maximumOverlast;
        /// <summary>
        /// This is an int, so the moment of the maximum is a whole minute; its default of 0 looks
        /// the same as a maximum found at minute 0.
        /// </summary>
        private int _maximumOverlastTijdstip;

        public ObservableCollection<ResultaatParameter> Resultaten
        {
            get { return _resultaten; }
            set
            {
                // A replacement collection is stored as given, null included, and only this event
                // tells bound views to rebind to it.
                _resultaten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Resultaten"));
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

        public ObservableCollection<Resultaat> Oppervlakken
        {
            get { return _oppervlakken; }
            set
            {
                _oppervlakken = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Oppervlakken"));
            }
        }

        public ObservableCollection<Gebeurtenis> OverloopGebeurtenissen
        {
            get { return _overloopGebeurtenissen; }
            set
            {
                _overloopGebeurtenissen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OverloopGebeurtenissen"));
            }
        }

        public ObservableCollection<OpStraatGebeurtenis> WaterOpStraatGebeurtenissen
        {
            get { return _waterOpStraatGebeurtenissen; }
            set
            {
                _waterOpStraatGebeurtenissen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WaterOpStraatGebeurtenissen"));
            }
        }

        /// <summary>
        /// One entry per substance, in the order of InputModel.Stoffen.
        /// </summary>
        public ObservableCollection<StofResultaat> StofResultaten
        {
            get { return _stofResultaten; }
            set
            {
                // StofResultaat carries no substance key of its own, so a replacement list must
                // keep one entry per substance in the stated order for the entries to be matched
                // by position.
                _stofResultaten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StofResultaten"));
            }
        }

        public string ToolTip
        {
            get { return _toolTip; }
            set
            {
                _toolTip = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ToolTip"));
            }
        }

        /// <summary>
        /// The water on the street plus nuisance summed over the facilities of a group at the
        /// current time step.
        /// </summary>
        public double Overlast
        {
            get { return _overlast; }
            set
            {
                // Setting Overlast does not update MaximumOverlast or its minute; a caller that
                // tracks the peak sets those separately.
                _overlast = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Overlast"));
            }
        }

        public double MaximumOverlast
        {
            get { return _maximumOverlast; }
            set
            {
                _maximumOverlast = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MaximumOverlast"));
            }
        }

        /// <summary>
        /// The minute of MaximumOverlast.
        /// </summary>
        public int MaximumOverlastTijdstip
        {
            get { return _maximumOverlastTijdstip; }
            set
            {
                // The minute is stored apart from MaximumOverlast, so a caller changing the
                // maximum must set both, or the minute keeps pointing at the earlier peak.
                _maximumOverlastTijdstip = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MaximumOverlastTijdstip"));
            }
        }

        /// <summary>
        /// Null until a handler subscribes; the ?. calls in the setters raise nothing before then.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
