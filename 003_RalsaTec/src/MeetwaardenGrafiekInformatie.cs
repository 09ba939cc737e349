using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// What the measurement graphs share: the date lines between the drawn segments. A line at
    /// Positie stands for Datum, and each position unit to its right is one minute later.
    /// </summary>
    public class MeetwaardenGrafiekInformatie : INotifyPropertyChanged
    {
        private ObservableCollection<DatumLijn> _datumLijnen = new ObservableCollection<DatumLijn>();

        public ObservableCollection<DatumLijn> DatumLijnen
        {
            get { return _datumLijnen; }
            set
            {
                _datumLijnen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DatumLijnen"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
