using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A relation of the simulation (see Relatie) with the flow over it per time step ("Dbt_act"
    /// and "Dbt_vol").
    /// </summary>
    public class RelatieResultaat : INotifyPropertyChanged
    {
        private int _nummer;
        private int _van;
        private int _naar;
        private int _type;
        private ObservableCollection<Resultaat> _tijdVerloop = new ObservableCollection<Resultaat>();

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

        public int Type
        {
            get { return _type; }
            set
            {
                _type = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Type"));
            }
        }

        public ObservableCollection<Resultaat> TijdVerloop
        {
            get { return _tijdVerloop; }
            set
            {
                _tijdVerloop = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TijdVerloop"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
