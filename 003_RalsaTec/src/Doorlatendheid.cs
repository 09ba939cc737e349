/*
 * Holds one row of the table as a bindable object: each setter stores the value and raises
 * PropertyChanged with the property's name. No value is derived here. KWaarde, DeltaKWaarde,
 * DeltaTijd and SomDeltaTijd are stored as given, so the code that fills the rows must keep them
 * consistent with Datum and Volume.
 */
using System;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A row of the permeability table of a measuring field: the fill, level, area and volume at a
    /// time, and the K-value in metres per day derived from the change in volume.
    /// </summary>
    public class Doorlatendheid : INotifyPropertyChanged
    {
        /// <summary>
        /// Not nullable, so a row whose date is never set holds DateTime.MinValue.
        /// </summary>
        private DateTime _datum;
        private double _vulling;
        /// <summary>
        /// Waterstand and WaterstandNAP are separate fields; setting one does not update the other.
        /// </summary>
        private double _waterstand;
        private double _waterstandNAP;
        /// <summary>
        /// Oppervlak and Volume are stored apart, so changing Oppervlak or Waterstand does not
        /// recompute Volume.
        /// </summary>
        private double _oppervlak;
        private double _volume;
        private double _kWaarde;
        private double _deltaKWaarde;
        /// <summary>
        /// DeltaTijd and SomDeltaTijd are independent fields; assigning DeltaTijd leaves
        /// SomDeltaTijd unchanged.
        /// </summary>
        private double _deltaTijd;
        private double _somDeltaTijd;

        public DateTime Datum
        {
            get { return _datum; }
            set
            {
                _datum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Datum"));
            }
        }

        public double Vulling
        {
            get { return _vulling; }
            set
            {
                _vulling = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Vulling"));
            }
        }

        public double Waterstand
        {
            get { return _waterstand; }
            set
            {
                _waterstand = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Waterstand"));
            }
        }

        public double WaterstandNAP
        {
            get { return _waterstandNAP; }
            set
            {
                _waterstandNAP = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WaterstandNAP"));
            }
        }

        public double Oppervlak
        {
            get { return _oppervlak; }
            set
            {
                _oppervlak = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Oppervlak"));
            }
        }

        public double Volume
        {
            get { return _volume; }
            set
            {
                _volume = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Volume"));
            }
        }

        /// <summary>
        /// Assigning KWaarde raises only its own notification; DeltaKWaarde is not touched.
        /// </summary>
        public double KWaarde
        {
            get { return _kWaarde; }
            set
            {
                _kWaarde = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("KWaarde"));
            }
        }

        public double DeltaKWaarde
        {
            get { return _deltaKWaarde; }
            set
            {
                _deltaKWaarde = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DeltaKWaarde"));
            }
        }

        public double DeltaTijd
        {
            get { return _deltaTijd; }
            set
            {
                _deltaTijd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DeltaTijd"));
            }
        }

        public double SomDeltaTijd
        {
            get { return _somDeltaTijd; }
            set
            {
                _somDeltaTijd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SomDeltaTijd"));
            }
        }

        /// <summary>
        /// The event is null while no view listens; each setter's ?.Invoke then skips raising it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
