using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// The calculated steps of a discharge, each at its minute (Tijd) from the discharge's start.
    /// </summary>
    public class LozingBerekening : INotifyPropertyChanged
    {
        private ObservableCollection<LozingData> _lozingDataBerekening = new ObservableCollection<LozingData>();

        public ObservableCollection<LozingData> LozingDataBerekening
        {
            get { return _lozingDataBerekening; }
            set
            {
                _lozingDataBerekening = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LozingDataBerekening"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
