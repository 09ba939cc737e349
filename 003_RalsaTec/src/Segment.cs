/*
 * Describes one imported block of readings for binding: its start and end date, its source file
 * and a delete mark. Each setter stores the value and raises PropertyChanged with the property
 * name, so a list that shows segments updates at once.
 */
using System;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A block of imported readings of a measuring point: the period it covers and the file it came
    /// from.
    /// </summary>
    public class Segment : INotifyPropertyChanged
    {
        /// <summary>
        /// The two dates are stored as given, and neither setter compares StartDatum with
        /// EindDatum.
        /// </summary>
        private DateTime _startDatum;
        private DateTime _eindDatum;
        private string _bestand;
        private bool _verwijderen;

        public DateTime StartDatum
        {
            get { return _startDatum; }
            set
            {
                _startDatum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StartDatum"));
            }
        }

        public DateTime EindDatum
        {
            get { return _eindDatum; }
            set
            {
                _eindDatum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("EindDatum"));
            }
        }

        public string Bestand
        {
            get { return _bestand; }
            set
            {
                _bestand = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Bestand"));
            }
        }

        /// <summary>
        /// Marked for deletion in VerwijderMeetwaarden.
        /// </summary>
        public bool Verwijderen
        {
            get { return _verwijderen; }
            set
            {
                // Setting the mark removes nothing here; the setter only stores the flag and
                // raises the event.
                _verwijderen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Verwijderen"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
