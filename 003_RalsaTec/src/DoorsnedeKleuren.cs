using System.ComponentModel;
using System.Windows.Media;

namespace RalsaTec
{
    /// <summary>
    /// The fills of the cross-sections and the schematic: the soil under the ground level and the
    /// gravel bed (cunet) of the facilities.
    /// </summary>
    public class DoorsnedeKleuren : INotifyPropertyChanged
    {
        private Brush _bodem = new SolidColorBrush(Color.FromRgb(205, 175, 135));
        private Brush _cunet = new SolidColorBrush(Color.FromRgb(170, 170, 170));

        public Brush Bodem
        {
            get { return _bodem; }
            set
            {
                _bodem = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Bodem"));
            }
        }

        public Brush Cunet
        {
            get { return _cunet; }
            set
            {
                _cunet = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Cunet"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
