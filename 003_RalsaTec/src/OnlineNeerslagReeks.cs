/*
 * Holds descriptive data for one series entry in plain auto-properties, which raise no change
 * event. Only Status, Downloaden and DownloadenMogelijk have backing fields and raise
 * PropertyChanged, so only changes to those three reach a bound view.
 */
using System;
using System.ComponentModel;

namespace RalsaTec
{
    public class OnlineNeerslagReeks : INotifyPropertyChanged
    {
        /// <summary>
        /// Starting values: Status is an empty string rather than null, and both flags are false
        /// until a caller sets them.
        /// </summary>
        string _status = string.Empty;
        bool _downloaden = false;
        bool _downloadenMogelijk = false;
        /// <summary>
        /// These are auto-properties, so assigning one after a view has bound to it does not
        /// refresh the view.
        /// </summary>
        public string Code { get; set; }
        public string Extensie { get; set; }
        public DateTime StartDatum { get; set; }
        public DateTime EindDatum { get; set; }
        public string TijdFactor { get; set; }
        public string Type { get; set; }
        public string Locatie { get; set; }
        public string Omschrijving { get; set; }
        public NeerslagReeksenSet Set { get; set; }
        public int Versie { get; set; }
        public string Status
        {
            get { return _status; }
            set { _status = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Status")); }
        }
        public bool Downloaden
        {
            get
            {
                return _downloaden;
            }
            set
            {
                _downloaden = value;
                // The value is stored before the notification, the same order used in Status.
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Downloaden"));
            }
        }
        public bool DownloadenMogelijk
        {
            get
            {
                return _downloadenMogelijk;
            }
            set
            {
                _downloadenMogelijk = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("DownloadenMogelijk"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
