/*
 * Holds show-or-hide state for 20 result columns, each a WPF Visibility whose setter stores the
 * value and then raises PropertyChanged under the property's name. Not every flag starts Visible:
 * 7 start Collapsed and 13 start Visible. The constructor lists all 20 names in Volgorde in
 * property order, with the Basis and Extra names directly after VoorzieningGeledigd and the
 * Primair, Secundair and Tertiair names directly after VoorzieningDoorlaat. The list and the flags
 * are separate state, and no code here keeps them in step.
 */
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;

namespace RalsaTec
{
    public class ResultaatKolommen : INotifyPropertyChanged
    {
        /// <summary>
        /// The list is replaceable and mutable, and changing it raises no event. Nothing checks for
        /// duplicates or for names without a matching property.
        /// </summary>
        public List<string> Volgorde { get; set; }
        public ResultaatKolommen()
        {
            // The entries are the exact names of the 20 properties below, in the same order. A
            // rename has to be made in both places, or the string no longer matches its property.
            Volgorde = new List<string>() {
                "VoorzieningGroep",
                "VoorzieningOmschrijving",
                "VoorzieningKenmerken",
                "VoorzieningInloop",
                "VoorzieningBevochtigd",
                "VoorzieningVerdampt",
                "VoorzieningGeinfiltreerd",
                "VoorzieningGeledigd",
                "VoorzieningGeledigdBasis",
                "VoorzieningGeledigdExtra",
                "VoorzieningGeborgen",
                "VoorzieningOvergelopen",
                "VoorzieningUitgewisseld",
                "VoorzieningDoorlaat",
                "VoorzieningDoorlaatPrimair",
                "VoorzieningDoorlaatSecundair",
                "VoorzieningDoorlaatTertiair",
                "VoorzieningOpStraat",
                "VoorzieningOverlast",
                "VoorzieningNoodUitlaat"
            };
        }

        /// <summary>
        /// Raised only by the flag setters. It stays null until something subscribes, and the ?.
        /// calls below skip it while it is null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Collapsed, not Hidden: in WPF an element bound to a Collapsed value takes no layout
        /// space, while Hidden would leave an empty gap. Counting the initializers, Groep,
        /// Kenmerken, GeledigdBasis, GeledigdExtra, DoorlaatPrimair, DoorlaatSecundair and
        /// DoorlaatTertiair start Collapsed. That is 7 of 20, so a fresh instance shows 13 columns.
        /// </summary>
        private Visibility _voorzieningGroep            = Visibility.Collapsed;
        private Visibility _voorzieningOmschrijving     = Visibility.Visible;
        private Visibility _voorzieningKenmerken        = Visibility.Collapsed;
        private Visibility _voorzieningInloop           = Visibility.Visible;
        private Visibility _voorzieningBevochtigd       = Visibility.Visible;
        private Visibility _voorzieningVerdampt         = Visibility.Visible;
        private Visibility _voorzieningGeinfiltreerd    = Visibility.Visible;
        private Visibility _voorzieningGeledigd         = Visibility.Visible;
        /// <summary>
        /// GeledigdBasis and GeledigdExtra start Collapsed while VoorzieningGeledigd starts
        /// Visible. Each is its own flag, so showing one of them changes none of the others.
        /// </summary>
        private Visibility _voorzieningGeledigdBasis    = Visibility.Collapsed;
        private Visibility _voorzieningGeledigdExtra    = Visibility.Collapsed;
        private Visibility _voorzieningGeborgen         = Visibility.Visible;
        private Visibility _voorzieningOvergelopen      = Visibility.Visible;
        /// <summary>
        /// VoorzieningUitgewisseld, VoorzieningInloop, VoorzieningGroep, VoorzieningOmschrijving
        /// and VoorzieningKenmerken have no counterpart in OverzichtKolommen. Their state exists
        /// only in this class.
        /// </summary>
        private Visibility _voorzieningUitgewisseld     = Visibility.Visible;
        private Visibility _voorzieningDoorlaat         = Visibility.Visible;
        /// <summary>
        /// The three Doorlaat sub-flags start Collapsed while VoorzieningDoorlaat starts Visible.
        /// They are set independently of it and of each other.
        /// </summary>
        private Visibility _voorzieningDoorlaatPrimair  = Visibility.Collapsed;
        private Visibility _voorzieningDoorlaatSecundair = Visibility.Collapsed;
        private Visibility _voorzieningDoorlaatTertiair = Visibility.Collapsed;
        private Visibility _voorzieningOpStraat         = Visibility.Visible;
        private Visibility _voorzieningOverlast         = Visibility.Visible;
        private Visibility _voorzieningNoodUitlaat      = Visibility.Visible;

        public Visibility VoorzieningGroep
        {
            get { return _voorzieningGroep; }
            // Store, then notify, as in every setter here. The event also fires when the value is
            // unchanged, since there is no comparison.
            set { _voorzieningGroep = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGroep")); }
        }
        public Visibility VoorzieningOmschrijving
        {
            get { return _voorzieningOmschrijving; }
            set { _voorzieningOmschrijving = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningOmschrijving")); }
        }
        public Visibility VoorzieningKenmerken
        {
            get { return _voorzieningKenmerken; }
            set { _voorzieningKenmerken = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningKenmerken")); }
        }
        public Visibility VoorzieningInloop
        {
            get { return _voorzieningInloop; }
            set { _voorzieningInloop = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningInloop")); }
        }
        public Visibility VoorzieningBevochtigd
        {
            get { return _voorzieningBevochtigd; }
            set { _voorzieningBevochtigd = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningBevochtigd")); }
        }
        public Visibility VoorzieningVerdampt
        {
            get { return _voorzieningVerdampt; }
            set { _voorzieningVerdampt = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningVerdampt")); }
        }
        public Visibility VoorzieningGeinfiltreerd
        {
            get { return _voorzieningGeinfiltreerd; }
            set { _voorzieningGeinfiltreerd = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGeinfiltreerd")); }
        }
        public Visibility VoorzieningGeledigd
        {
            get { return _voorzieningGeledigd; }
            set { _voorzieningGeledigd = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGeledigd")); }
        }
        /// <summary>
        /// Setting this to Visible raises only "VoorzieningGeledigdBasis". A view bound to
        /// VoorzieningGeledigd or VoorzieningGeledigdExtra gets no event from it.
        /// </summary>
        public Visibility VoorzieningGeledigdBasis
        {
            get { return _voorzieningGeledigdBasis; }
            set { _voorzieningGeledigdBasis = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGeledigdBasis")); }
        }
        public Visibility VoorzieningGeledigdExtra
        {
            get { return _voorzieningGeledigdExtra; }
            set { _voorzieningGeledigdExtra = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGeledigdExtra")); }
        }
        public Visibility VoorzieningGeborgen
        {
            get { return _voorzieningGeborgen; }
            set { _voorzieningGeborgen = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGeborgen")); }
        }
        public Visibility VoorzieningOvergelopen
        {
            get { return _voorzieningOvergelopen; }
            set { _voorzieningOvergelopen = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningOvergelopen")); }
        }
        public Visibility VoorzieningUitgewisseld
        {
            get { return _voorzieningUitgewisseld; }
            set { _voorzieningUitgewisseld = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningUitgewisseld")); }
        }
        public Visibility VoorzieningDoorlaat
        {
            get { return _voorzieningDoorlaat; }
            set { _voorzieningDoorlaat = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningDoorlaat")); }
        }
        /// <summary>
        /// The event name must match the property name exactly. The same holds for the Secundair
        /// and Tertiair setters that follow.
        /// </summary>
        public Visibility VoorzieningDoorlaatPrimair
        {
            get { return _voorzieningDoorlaatPrimair; }
            set { _voorzieningDoorlaatPrimair = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningDoorlaatPrimair")); }
        }
        public Visibility VoorzieningDoorlaatSecundair
        {
            get { return _voorzieningDoorlaatSecundair; }
            set { _voorzieningDoorlaatSecundair = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningDoorlaatSecundair")); }
        }
        public Visibility VoorzieningDoorlaatTertiair
        {
            get { return _voorzieningDoorlaatTertiair; }
            // As the last of the three Doorlaat sub-flags, its setter raises only its own name.
            // Showing all three takes three separate assignments.
            set { _voorzieningDoorlaatTertiair = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningDoorlaatTertiair")); }
        }
        public Visibility VoorzieningOpStraat
        {
            get { return _voorzieningOpStraat; }
            set { _voorzieningOpStraat = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningOpStraat")); }
        }
        public Visibility VoorzieningOverlast
        {
            get { return _voorzieningOverlast; }
            set { _voorzieningOverlast = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningOverlast")); }
        }
        /// <summary>
        /// This is the last property and also the last name in Volgorde. A new column added after
        /// it needs a property here and an entry appended to the list in the constructor.
        /// </summary>
        public Visibility VoorzieningNoodUitlaat
        {
            get { return _voorzieningNoodUitlaat; }
            set { _voorzieningNoodUitlaat = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningNoodUitlaat")); }
        }
    }
}
