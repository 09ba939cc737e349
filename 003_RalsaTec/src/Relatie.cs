/*
 * Holds one relation as four integers with change notification, each setter raising
 * PropertyChanged under its own name. The class is not sealed: RelatieResultaat extends it with a
 * time course.
 */
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A relation between two facilities from cntr_rel_*.xml: its number, the facility numbers it
    /// runs from and to, and its type.
    /// </summary>
    public class Relatie : INotifyPropertyChanged
    {
        /// <summary>
        /// All four start at 0 until set.
        /// </summary>
        private int _nummer;
        /// <summary>
        /// Van and Naar hold facility numbers as read, not positions in a list; nothing here checks
        /// that they exist or differ.
        /// </summary>
        private int _van;
        private int _naar;
        private int _type;

        public int Nummer
        {
            get { return _nummer; }
            set
            {
                _nummer = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Nummer"));
            }
        }

        public int Van
        {
            get { return _van; }
            set
            {
                _van = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Van"));
            }
        }

        public int Naar
        {
            get { return _naar; }
            set
            {
                _naar = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Naar"));
            }
        }

        /// <summary>
        /// A plain int rather than an enum, so any value read is accepted as is.
        /// </summary>
        public int Type
        {
            get { return _type; }
            set
            {
                _type = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Type"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
