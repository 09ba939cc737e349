/*
 * One step of a discharge series: an integer time, a date, a volume and a flow, each raising
 * PropertyChanged under its own name when set.
 */
using System;
using System.ComponentModel;

namespace RalsaTec
{
    public class LozingData : INotifyPropertyChanged
    {
        /// <summary>
        /// All four fields start at their defaults, zero and the default DateTime. Nothing here
        /// derives one value from another or checks that they agree.
        /// </summary>
        private int _tijd;
        private DateTime _datum;
        private double _volume;
        private double _debiet;

        public int Tijd
        {
            get
            {
                return _tijd;
            }

            set
            {
                // Setters raise the event even when the new value equals the old one.
                _tijd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Tijd"));
            }
        }

        public DateTime Datum
        {
            get
            {
                return _datum;
            }

            set
            {
                _datum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Datum"));
            }
        }

        public double Volume
        {
            get
            {
                return _volume;
            }

            set
            {
                _volume = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Volume"));
            }
        }

        public double Debiet
        {
            get
            {
                return _debiet;
            }

            set
            {
                _debiet = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Debiet"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
