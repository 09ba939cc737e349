using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// The data fields of one surface or facility, in the order of InputModel.GegevensOppervlak or
    /// GegevensVoorziening.
    /// </summary>
    public class GegevensCollectie : INotifyPropertyChanged
    {
        private ObservableCollection<ResultaatParameter> _gegevens = new ObservableCollection<ResultaatParameter>();

        public ObservableCollection<ResultaatParameter> Gegevens
        {
            get { return _gegevens; }
            set
            {
                _gegevens = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Gegevens"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
