/*
 * A rain event offered for download, with descriptive metadata, its data table and three UI state
 * values. Only Status, Downloaden and DownloadenMogelijk raise PropertyChanged, so changes to the
 * metadata reach no binding.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    public class OnlineBui : INotifyPropertyChanged
    {
        /// <summary>
        /// Status starts empty and both flags start false. The two flags are independent, so
        /// Downloaden can be set true while DownloadenMogelijk is false.
        /// </summary>
        private string _status = string.Empty;
        private bool _downloaden = false;
        private bool _downloadenMogelijk = false;

        public string Code { get; set; }
        public string Plaats { get; set; }
        /// <summary>
        /// Datum is nullable, so an event without a date is allowed.
        /// </summary>
        public DateTime? Datum { get; set; }
        public int Versie { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        public string Bron { get; set; }
        public string Merk { get; set; }
        public string Type { get; set; }
        public string Toelichting { get; set; }
        public double Neerslag { get; set; }
        public int NatteTijd { get; set; }
        /// <summary>
        /// BuiTabel stays null until assigned, and as a plain property it gives no notification
        /// when replaced.
        /// </summary>
        public ObservableCollection<BuiData> BuiTabel { get; set; }
        public string Status
        {
            get
            {
                return _status;
            }

            set
            {
                _status = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Status"));
            }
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
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Downloaden"));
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
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DownloadenMogelijk"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
