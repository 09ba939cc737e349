/*
 * Holds one discharge for data binding: every property setter stores its value and then raises
 * PropertyChanged with the property's name, with no check against the old value, so assigning an
 * equal value still notifies. Subscribers see the new value, because the field is written before
 * the event is raised.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A discharge of a test location, read from lozingen/<code>.xml: its start, its description
    /// and its steps.
    /// </summary>
    public class Lozing : INotifyPropertyChanged
    {
        private string _code;
        private string _omschrijving;
        private DateTime _datum;
        private DateTime _datumGewijzigd;
        private bool _isVerwijderd;
        /// <summary>
        /// Starts empty rather than null, so a discharge without steps can be enumerated at once;
        /// adding or removing steps raises the collection's own events, while only replacing the
        /// whole collection raises "Data".
        /// </summary>
        private ObservableCollection<LozingData> _data = new ObservableCollection<LozingData>();

        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Code"));
            }
        }

        public string Omschrijving
        {
            get { return _omschrijving; }
            set
            {
                _omschrijving = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Omschrijving"));
            }
        }

        public DateTime Datum
        {
            get { return _datum; }
            set
            {
                _datum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Datum"));
            }
        }

        public DateTime DatumGewijzigd
        {
            get { return _datumGewijzigd; }
            set
            {
                _datumGewijzigd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DatumGewijzigd"));
            }
        }

        /// <summary>
        /// LozingVerwijderen sets this to true after deleting the discharge's file and before
        /// removing its tab and list entry.
        /// </summary>
        public bool IsVerwijderd
        {
            get { return _isVerwijderd; }
            set
            {
                _isVerwijderd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsVerwijderd"));
            }
        }

        public ObservableCollection<LozingData> Data
        {
            get { return _data; }
            set
            {
                _data = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Data"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
