using System;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// One step of a discharge as handed on: its minute from the start, its date and its flow or
    /// quantity.
    /// </summary>
    public class LozingsEntry : INotifyPropertyChanged
    {
        private int _id;
        private int _minuut;
        private DateTime _datum;
        private double _debiet;

        public int Id
        {
            get { return _id; }
            set
            {
                _id = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Id"));
            }
        }

        public int Minuut
        {
            get { return _minuut; }
            set
            {
                _minuut = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Minuut"));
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

        public double Debiet
        {
            get { return _debiet; }
            set
            {
                _debiet = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Debiet"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
