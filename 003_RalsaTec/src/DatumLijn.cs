using System;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A date line of a measurement graph: the horizontal position where the segment of Datum
    /// starts.
    /// </summary>
    public class DatumLijn : INotifyPropertyChanged
    {
        private double _positie;
        private DateTime _datum;

        public double Positie
        {
            get { return _positie; }
            set
            {
                _positie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Positie"));
            }
        }

        public DateTime Datum
        {
            get { return _datum; }
            set
            {
                _datum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Datum"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
