using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A row of a storm table: the end time in minutes and the rain in hundredths of a mm since the
    /// row before, with the intensity in l/s/ha and the running total in mm.
    /// </summary>
    public class BuiData : INotifyPropertyChanged
    {
        private int _tijd;
        private int _neerslag;
        private double _neerslagLSHa;
        private double _neerslagCum;
        private bool _alleenLezen;

        public int Tijd
        {
            get { return _tijd; }
            set
            {
                _tijd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Tijd"));
            }
        }

        public int Neerslag
        {
            get { return _neerslag; }
            set
            {
                _neerslag = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Neerslag"));
            }
        }

        public double NeerslagLSHa
        {
            get { return _neerslagLSHa; }
            set
            {
                _neerslagLSHa = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NeerslagLSHa"));
            }
        }

        public double NeerslagCum
        {
            get { return _neerslagCum; }
            set
            {
                _neerslagCum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NeerslagCum"));
            }
        }

        public bool AlleenLezen
        {
            get { return _alleenLezen; }
            set
            {
                _alleenLezen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AlleenLezen"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
