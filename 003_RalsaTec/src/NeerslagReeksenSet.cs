/*
 * Holds one rain-series set for binding: its code, the allowed account levels, its series and
 * three counts. Each setter stores the value, then raises PropertyChanged with that property's
 * name, so bound views refresh.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A set of rain series, with the account levels that may download it and the counts shown in
    /// its tab: installed, up to date and online.
    /// </summary>
    public class NeerslagReeksenSet : INotifyPropertyChanged
    {
        private string _code;
        /// <summary>
        /// Starts as an empty array, not null, so a set whose levels are never assigned lists none.
        /// </summary>
        private int[] _niveau = new int[0];
        /// <summary>
        /// Replacing the list raises NeerslagReeksen; adding or removing series is reported by the
        /// collection itself.
        /// </summary>
        private ObservableCollection<NeerslagReeks> _neerslagReeksen = new ObservableCollection<NeerslagReeks>();
        private int _geinstalleerd;
        private int _upToDate;
        private int _totaal;

        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Code"));
            }
        }

        public int[] Niveau
        {
            get { return _niveau; }
            set
            {
                _niveau = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Niveau"));
            }
        }

        public ObservableCollection<NeerslagReeks> NeerslagReeksen
        {
            get { return _neerslagReeksen; }
            set
            {
                _neerslagReeksen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NeerslagReeksen"));
            }
        }

        /// <summary>
        /// The three counts are only stored as given. Nothing here derives them from
        /// NeerslagReeksen, so code that changes the series must set them again.
        /// </summary>
        public int Geinstalleerd
        {
            get { return _geinstalleerd; }
            set
            {
                _geinstalleerd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Geinstalleerd"));
            }
        }

        public int UpToDate
        {
            get { return _upToDate; }
            set
            {
                _upToDate = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UpToDate"));
            }
        }

        public int Totaal
        {
            get { return _totaal; }
            set
            {
                _totaal = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Totaal"));
            }
        }

        /// <summary>
        /// Names are passed as strings, so renaming a property means changing its string too.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
