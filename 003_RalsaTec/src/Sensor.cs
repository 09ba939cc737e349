/*
 * Holds the details of one sensor of a measuring point for binding: codes and make, the date from
 * which it applies, whether its readings are air-pressure compensated, and its gravity, levels and
 * depths. Each setter stores the value and raises PropertyChanged with the property name. The
 * numeric fields are strings, so whatever text is typed is stored as it is, including empty or
 * non-numeric text.
 */
using System;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A sensor of a measuring point from its placing date on. The levels and depths are kept as
    /// the text typed.
    /// </summary>
    public class Sensor : INotifyPropertyChanged
    {
        private string _code;
        /// <summary>
        /// A new Sensor has DateTime.MinValue here until Datum is set.
        /// </summary>
        private DateTime _datum;
        private string _merk;
        private string _type;
        private string _serienummer;
        /// <summary>
        /// _iD, _code and _serienummer are stored independently, and none of them is checked for
        /// uniqueness.
        /// </summary>
        private string _iD;
        /// <summary>
        /// Starts false for a new Sensor, because bool fields default to false.
        /// </summary>
        private bool _luchtdrukGecompenseerd;
        /// <summary>
        /// Stored as text, so "1,02" and "1.02" are each kept exactly as typed; which decimal
        /// separator is valid is not decided here.
        /// </summary>
        private string _soortelijkGewicht;
        private string _referentieNiveau;
        private string _installatieDiepte;
        /// <summary>
        /// SensorDiepte and InstallatieDiepte are kept apart, and no relation between them is
        /// enforced.
        /// </summary>
        private string _sensorDiepte;
        private string _hoogteCorrectie;

        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Code"));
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

        public string Merk
        {
            get { return _merk; }
            set
            {
                _merk = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Merk"));
            }
        }

        public string Type
        {
            get { return _type; }
            set
            {
                _type = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Type"));
            }
        }

        public string Serienummer
        {
            get { return _serienummer; }
            set
            {
                _serienummer = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Serienummer"));
            }
        }

        public string ID
        {
            get { return _iD; }
            set
            {
                _iD = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ID"));
            }
        }

        public bool LuchtdrukGecompenseerd
        {
            get { return _luchtdrukGecompenseerd; }
            set
            {
                _luchtdrukGecompenseerd = value;
                // The event name is a literal, so renaming the property also needs this string
                // changed, or bindings stop updating.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LuchtdrukGecompenseerd"));
            }
        }

        public string SoortelijkGewicht
        {
            get { return _soortelijkGewicht; }
            set
            {
                _soortelijkGewicht = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SoortelijkGewicht"));
            }
        }

        public string ReferentieNiveau
        {
            get { return _referentieNiveau; }
            set
            {
                _referentieNiveau = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ReferentieNiveau"));
            }
        }

        public string InstallatieDiepte
        {
            get { return _installatieDiepte; }
            set
            {
                _installatieDiepte = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InstallatieDiepte"));
            }
        }

        public string SensorDiepte
        {
            get { return _sensorDiepte; }
            set
            {
                _sensorDiepte = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SensorDiepte"));
            }
        }

        public string HoogteCorrectie
        {
            get { return _hoogteCorrectie; }
            set
            {
                _hoogteCorrectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HoogteCorrectie"));
            }
        }

        /// <summary>
        /// Null until a listener subscribes; while it is null, the ?.Invoke calls in the setters
        /// raise nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
