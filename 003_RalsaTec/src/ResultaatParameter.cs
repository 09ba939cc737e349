/*
 * Holds one named result value for binding. Each setter stores its value and then raises
 * PropertyChanged with the property name as a literal string, so a bound view refreshes.
 * StaafGrafiek.Waarde finds a parameter by Naam and reads Double, giving 0 when Double is null.
 * StaafGrafiek.Omschrijving reads String of the parameter named "Omschrijving".
 */
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A named result value. Only one of Double, Int and String is set for a given name.
    /// </summary>
    public class ResultaatParameter : INotifyPropertyChanged
    {
        private string _naam;
        private double? _double;
        private int? _int;
        private string _string;

        public string Naam
        {
            get { return _naam; }
            set
            {
                _naam = value;
                // The event name must match the property name exactly, or bindings to Naam stop
                // refreshing after a rename.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Naam"));
            }
        }

        public double? Double
        {
            get { return _double; }
            set
            {
                _double = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Double"));
            }
        }

        public int? Int
        {
            get { return _int; }
            set
            {
                _int = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Int"));
            }
        }

        public string String
        {
            get { return _string; }
            set
            {
                _string = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("String"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
