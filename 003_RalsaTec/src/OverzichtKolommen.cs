/*
 * Holds show-or-hide state for 17 summary columns: six with an Oppervlak prefix and eleven with a
 * Voorziening prefix. Each is a WPF Visibility that starts at Visible, and each setter raises
 * PropertyChanged under its own name. The constructor fills Volgorde with the same 17 names in the
 * same order as the properties, so each entry can be matched by string to a property of this
 * class. The list and the flags are separate state: editing Volgorde changes no flag and raises no
 * event, and setting a flag leaves the list untouched.
 */
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;

namespace RalsaTec
{
    public class OverzichtKolommen : INotifyPropertyChanged
    {
        /// <summary>
        /// The public setter lets a caller replace the whole list, and neither replacing nor
        /// editing it raises PropertyChanged. Nothing here checks that entries are unique or that
        /// each one names an existing property.
        /// </summary>
        public List<string> Volgorde { get; set; }
        public OverzichtKolommen()
        {
            // Each entry is spelled exactly like a property name below, so a renamed property
            // needs the same rename here or the entry stops matching. The blank line separates the
            // six Oppervlak names from the eleven Voorziening names. A new column needs both a
            // property and an entry in this list.
            Volgorde = new List<string>() {
                "OppervlakNeerslag",
                "OppervlakBevochtigd",
                "OppervlakVerdampt",
                "OppervlakGeinfiltreerd",
                "OppervlakGeborgen",
                "OppervlakAfgestroomd",

                "VoorzieningNeerslag",
                "VoorzieningBevochtigd",
                "VoorzieningVerdampt",
                "VoorzieningGeinfiltreerd",
                "VoorzieningGeledigd",
                "VoorzieningGeborgen",
                "VoorzieningOvergelopen",
                "VoorzieningDoorlaat",
                "VoorzieningOpStraat",
                "VoorzieningOverlast",
                "VoorzieningNoodUitlaat"
            };
        }

        /// <summary>
        /// Raised by every flag setter, never by Volgorde. It is null until a binding or other
        /// listener subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// All six Oppervlak flags start Visible, so a new instance shows every column until a
        /// setter hides one.
        /// </summary>
        private Visibility _oppervlakNeerslag = Visibility.Visible;
        private Visibility _oppervlakBevochtigd = Visibility.Visible;
        private Visibility _oppervlakVerdampt = Visibility.Visible;
        private Visibility _oppervlakGeinfiltreerd = Visibility.Visible;
        private Visibility _oppervlakGeborgen = Visibility.Visible;
        private Visibility _oppervlakAfgestroomd = Visibility.Visible;

        /// <summary>
        /// The eleven Voorziening fields also start Visible, so a fresh instance has all 17 flags
        /// visible.
        /// </summary>
        private Visibility _voorzieningNeerslag = Visibility.Visible;
        private Visibility _voorzieningBevochtigd = Visibility.Visible;
        private Visibility _voorzieningVerdampt = Visibility.Visible;
        private Visibility _voorzieningGeinfiltreerd = Visibility.Visible;
        private Visibility _voorzieningGeledigd = Visibility.Visible;
        private Visibility _voorzieningGeborgen = Visibility.Visible;
        private Visibility _voorzieningOvergelopen = Visibility.Visible;
        private Visibility _voorzieningDoorlaat = Visibility.Visible;
        private Visibility _voorzieningOpStraat = Visibility.Visible;
        private Visibility _voorzieningOverlast = Visibility.Visible;
        private Visibility _voorzieningNoodUitlaat = Visibility.Visible;

        /// <summary>
        /// In this class the setters are written before the getters. Accessor order has no effect
        /// on behaviour.
        /// </summary>
        public Visibility OppervlakNeerslag
        {
            // The value is stored before the event is raised, so a handler sees the new value. The
            // event fires even if the value did not change.
            set { _oppervlakNeerslag = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OppervlakNeerslag")); }
            get { return _oppervlakNeerslag; }
        }
        public Visibility OppervlakBevochtigd
        {
            set { _oppervlakBevochtigd = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OppervlakBevochtigd")); }
            get { return _oppervlakBevochtigd; }
        }
        public Visibility OppervlakVerdampt
        {
            set { _oppervlakVerdampt = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OppervlakVerdampt")); }
            get { return _oppervlakVerdampt; }
        }
        public Visibility OppervlakGeinfiltreerd
        {
            set { _oppervlakGeinfiltreerd = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OppervlakGeinfiltreerd")); }
            get { return _oppervlakGeinfiltreerd; }
        }
        public Visibility OppervlakGeborgen
        {
            set { _oppervlakGeborgen = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OppervlakGeborgen")); }
            get { return _oppervlakGeborgen; }
        }
        public Visibility OppervlakAfgestroomd
        {
            set { _oppervlakAfgestroomd = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OppervlakAfgestroomd")); }
            get { return _oppervlakAfgestroomd; }
        }

        /// <summary>
        /// VoorzieningNeerslag and OppervlakNeerslag are separate fields with separate event names.
        /// Hiding one never hides the other.
        /// </summary>
        public Visibility VoorzieningNeerslag
        {
            set { _voorzieningNeerslag = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningNeerslag")); }
            get { return _voorzieningNeerslag; }
        }
        public Visibility VoorzieningBevochtigd
        {
            set { _voorzieningBevochtigd = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningBevochtigd")); }
            get { return _voorzieningBevochtigd; }
        }
        public Visibility VoorzieningVerdampt
        {
            set { _voorzieningVerdampt = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningVerdampt")); }
            get { return _voorzieningVerdampt; }
        }
        public Visibility VoorzieningGeinfiltreerd
        {
            set { _voorzieningGeinfiltreerd = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGeinfiltreerd")); }
            get { return _voorzieningGeinfiltreerd; }
        }
        public Visibility VoorzieningGeledigd
        {
            set { _voorzieningGeledigd = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGeledigd")); }
            get { return _voorzieningGeledigd; }
        }
        public Visibility VoorzieningGeborgen
        {
            set { _voorzieningGeborgen = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGeborgen")); }
            get { return _voorzieningGeborgen; }
        }
        public Visibility VoorzieningOvergelopen
        {
            set { _voorzieningOvergelopen = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningOvergelopen")); }
            get { return _voorzieningOvergelopen; }
        }
        public Visibility VoorzieningDoorlaat
        {
            // The event name string must stay equal to the property name, because nameof is not
            // used. A mismatch silently leaves bound elements stale.
            set { _voorzieningDoorlaat = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningDoorlaat")); }
            get { return _voorzieningDoorlaat; }
        }
        public Visibility VoorzieningOpStraat
        {
            set { _voorzieningOpStraat = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningOpStraat")); }
            get { return _voorzieningOpStraat; }
        }
        public Visibility VoorzieningOverlast
        {
            set { _voorzieningOverlast = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningOverlast")); }
            get { return _voorzieningOverlast; }
        }
        public Visibility VoorzieningNoodUitlaat
        {
            // This is the last property and also the last name in Volgorde. Adding a column after
            // it means appending both a property here and an entry at the end of the list.
            set { _voorzieningNoodUitlaat = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningNoodUitlaat")); }
            get { return _voorzieningNoodUitlaat; }
        }
    }
}
