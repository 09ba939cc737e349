using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// The steps of a discharge handed on for storage, in Transfer.
    /// </summary>
    public class DatabaseLozingData : INotifyPropertyChanged
    {
        private ObservableCollection<LozingsEntry> _transfer = new ObservableCollection<LozingsEntry>();

        public ObservableCollection<LozingsEntry> Transfer
        {
            get { return _transfer; }
            set
            {
                _transfer = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Transfer"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
