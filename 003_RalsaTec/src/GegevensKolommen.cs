/*
 * Holds 22 independent show-or-hide flags as WPF Visibility values, all starting at Visible, so
 * that a view can bind an element's visibility to each one. Every setter stores the new value
 * first and then raises PropertyChanged with the property's own name; that event is what makes a
 * bound element re-read the property. Reading a property has no side effect. No flag depends on
 * another, and the class needs no order of calls.
 */
using System.Windows;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RalsaTec
{
    /// <summary>
    /// Implements INotifyPropertyChanged so that WPF bindings subscribe to PropertyChanged. Without
    /// the interface and the event, a binding would read each flag once and miss every later
    /// change.
    /// </summary>
    public class GegevensKolommen : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields hold the current state. Assigning one of them directly skips the event,
        /// so code that must refresh a bound view has to go through the property instead.
        /// </summary>
        private Visibility _afkoppelPercentage = Visibility.Visible;
        private Visibility _afvoerendOppervlak = Visibility.Visible;
        private Visibility _referentieOppervlak = Visibility.Visible;
        private Visibility _bevochtiging = Visibility.Visible;
        private Visibility _berging = Visibility.Visible;
        private Visibility _ledigingsCapaciteit = Visibility.Visible;
        private Visibility _ledigingsCapaciteit2 = Visibility.Visible;
        private Visibility _overloopCapaciteit = Visibility.Visible;
        private Visibility _overlastCapaciteit = Visibility.Visible;
        private Visibility _verdampingsFactor = Visibility.Visible;
        private Visibility _vorm = Visibility.Visible;
        private Visibility _lengte = Visibility.Visible;
        private Visibility _breedte = Visibility.Visible;
        private Visibility _hoogte = Visibility.Visible;
        private Visibility _talud = Visibility.Visible;
        private Visibility _laagDikte = Visibility.Visible;
        private Visibility _porositeit = Visibility.Visible;
        private Visibility _doorlatendheidHorizontaal = Visibility.Visible;
        private Visibility _doorlatendheidVerticaal = Visibility.Visible;
        private Visibility _maaiveldNiveau = Visibility.Visible;
        private Visibility _overloopLengte = Visibility.Visible;
        private Visibility _waterOpStraat = Visibility.Visible;

        /// <summary>
        /// Every setter in this class does the same two steps: store, then notify. A handler that
        /// reads the property during the event therefore already sees the new value. The event is
        /// raised even when the new value equals the old one, because no comparison is made.
        /// </summary>
        public Visibility AfkoppelPercentage
        {
            get { return _afkoppelPercentage; }
            // The name in PropertyChangedEventArgs is a plain string and must match the property
            // name exactly. If a rename misses the string, bindings on the new name stop getting
            // updates. The ?. operator skips the raise while the event is null, which is the case
            // when nobody has subscribed.
            set { _afkoppelPercentage = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AfkoppelPercentage")); }
        }

        public Visibility AfvoerendOppervlak
        {
            get { return _afvoerendOppervlak; }
            set { _afvoerendOppervlak = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AfvoerendOppervlak")); }
        }

        public Visibility ReferentieOppervlak
        {
            get { return _referentieOppervlak; }
            set { _referentieOppervlak = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ReferentieOppervlak")); }
        }

        public Visibility Bevochtiging
        {
            get { return _bevochtiging; }
            set { _bevochtiging = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Bevochtiging")); }
        }

        public Visibility Berging
        {
            get { return _berging; }
            set { _berging = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Berging")); }
        }

        public Visibility LedigingsCapaciteit
        {
            get { return _ledigingsCapaciteit; }
            set { _ledigingsCapaciteit = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LedigingsCapaciteit")); }
        }

        public Visibility LedigingsCapaciteit2
        {
            get { return _ledigingsCapaciteit2; }
            // LedigingsCapaciteit2 has its own field and its own event name. Hiding
            // LedigingsCapaciteit therefore leaves this flag, and anything bound to it, unchanged.
            set { _ledigingsCapaciteit2 = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LedigingsCapaciteit2")); }
        }

        public Visibility OverloopCapaciteit
        {
            get { return _overloopCapaciteit; }
            set { _overloopCapaciteit = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OverloopCapaciteit")); }
        }

        public Visibility OverlastCapaciteit
        {
            get { return _overlastCapaciteit; }
            set { _overlastCapaciteit = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OverlastCapaciteit")); }
        }

        public Visibility VerdampingsFactor
        {
            get { return _verdampingsFactor; }
            set { _verdampingsFactor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VerdampingsFactor")); }
        }

        public Visibility Vorm
        {
            get { return _vorm; }
            set { _vorm = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Vorm")); }
        }

        public Visibility Lengte
        {
            get { return _lengte; }
            set { _lengte = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Lengte")); }
        }

        public Visibility Breedte
        {
            get { return _breedte; }
            set { _breedte = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Breedte")); }
        }

        public Visibility Hoogte
        {
            get { return _hoogte; }
            set { _hoogte = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Hoogte")); }
        }

        /// <summary>
        /// LaagDikte and Talud are declared here in the opposite order from their backing fields.
        /// Declaration order has no effect on behaviour or on the events raised.
        /// </summary>
        public Visibility LaagDikte
        {
            get { return _laagDikte; }
            set { _laagDikte = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LaagDikte")); }
        }

        public Visibility Talud
        {
            get { return _talud; }
            set { _talud = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Talud")); }
        }

        public Visibility Porositeit
        {
            get { return _porositeit; }
            set { _porositeit = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Porositeit")); }
        }

        public Visibility DoorlatendheidHorizontaal
        {
            get { return _doorlatendheidHorizontaal; }
            set { _doorlatendheidHorizontaal = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DoorlatendheidHorizontaal")); }
        }

        public Visibility DoorlatendheidVerticaal
        {
            get { return _doorlatendheidVerticaal; }
            set { _doorlatendheidVerticaal = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DoorlatendheidVerticaal")); }
        }

        public Visibility MaaiveldNiveau
        {
            get { return _maaiveldNiveau; }
            set { _maaiveldNiveau = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MaaiveldNiveau")); }
        }

        public Visibility OverloopLengte
        {
            get { return _overloopLengte; }
            // The brace layout differs from the other setters, but the steps are the same: store
            // the value, then raise the event under the name "OverloopLengte".
            set { _overloopLengte = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OverloopLengte"));
            }
        }

        public Visibility WaterOpStraat
        {
            get { return _waterOpStraat; }
            set
            {
                // The value is assigned before the event is raised, so a listener that reads
                // WaterOpStraat while handling the event gets the new value, not the old one.
                _waterOpStraat = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WaterOpStraat"));
            }
        }

        /// <summary>
        /// Null until a listener subscribes. WPF attaches its handler when a binding to an instance
        /// is set up, so a setter call made before that only stores the value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
