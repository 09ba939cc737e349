/*
 * A single water-level reading at a moment in time, carrying the level in two forms and an event
 * mark, each raising PropertyChanged under its own name when set.
 */
using System;
using System.ComponentModel;

namespace RalsaTec
{
    public class Meetwaarde : INotifyPropertyChanged
    {
        private DateTime _datum;
        /// <summary>
        /// Waterstand and WaterstandNAP are stored separately and nothing here converts one into
        /// the other, so they agree only if the caller sets both.
        /// </summary>
        private double _waterstand;
        private double _waterstandNAP;
        /// <summary>
        /// Unlike the numeric fields, the event mark starts null rather than empty, so a reading
        /// never given a mark has a null Event.
        /// </summary>
        private string _event;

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

        public double Waterstand
        {
            get
            {
                return _waterstand;
            }

            set
            {
                _waterstand = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Waterstand"));
            }
        }

        public double WaterstandNAP
        {
            get
            {
                return _waterstandNAP;
            }

            set
            {
                _waterstandNAP = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WaterstandNAP"));
            }
        }

        /// <summary>
        /// The event mark of the reading; "S" marks the start of a discharge.
        /// </summary>
        public string Event
        {
            get
            {
                return _event;
            }

            set
            {
                _event = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Event"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
