/*
 * Holds one failed parameter of the pre-run check together with its messages. Each property raises
 * PropertyChanged with its own name whenever it is set, so a bound list of failures refreshes. The
 * setters compare nothing, so writing the same value again still notifies.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A parameter that failed the check before a run, with its messages. Type 1 is an error, 0 a
    /// warning.
    /// </summary>
    public class Fout : INotifyPropertyChanged
    {
        /// <summary>
        /// Nummer is stored exactly as given; nothing here keeps it unique or in sequence.
        /// </summary>
        private int _nummer;
        private Parameter _parameter;
        private int _type;
        /// <summary>
        /// Starts as an empty list so messages can be added at once. Adding to a List raises no
        /// notification; only replacing the whole list through Meldingen does.
        /// </summary>
        private List<Foutmelding> _meldingen = new List<Foutmelding>();

        public int Nummer
        {
            get { return _nummer; }
            set
            {
                _nummer = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Nummer"));
            }
        }

        public Parameter Parameter
        {
            get { return _parameter; }
            set
            {
                _parameter = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Parameter"));
            }
        }

        public int Type
        {
            get { return _type; }
            set
            {
                _type = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Type"));
            }
        }

        public List<Foutmelding> Meldingen
        {
            get { return _meldingen; }
            set
            {
                _meldingen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Meldingen"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
