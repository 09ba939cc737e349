/*
 * Holds one storm as a bindable object: each setter stores its value and raises PropertyChanged
 * with the property's name. No calculation is done here. Neerslag and NatteTijd are stored next to
 * the rows of BuiTabel and are not recomputed from them, so code that edits the table must update
 * those totals too.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A storm: a regular or extreme one from the default files, or a custom one. Neerslag is the
    /// total depth in mm and NatteTijd the minutes with rain; Datum is null when the custom storm
    /// has no date.
    /// </summary>
    public class Bui : INotifyPropertyChanged
    {
        private int _nummer;
        private string _naam;
        private string _code;
        private string _omschrijving;
        /// <summary>
        /// Plaats alone starts as an empty string. The other text fields stay null until set, so
        /// code that reads them must handle null.
        /// </summary>
        private string _plaats = string.Empty;
        /// <summary>
        /// Nullable so a storm without a date can be stored; a plain DateTime would force a default
        /// date instead.
        /// </summary>
        private DateTime? _datum;
        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _datumGewijzigd;
        /// <summary>
        /// Lat and Lng are kept as text. Nothing here parses or checks them, so a caller that needs
        /// numbers must parse them and handle bad text itself.
        /// </summary>
        private string _lat;
        private string _lng;
        private string _toelichting;
        private string _bron;
        private string _merk;
        private string _type;
        private int _versie;
        private double _neerslag;
        private int _natteTijd;
        /// <summary>
        /// Starts as an empty collection, so a new storm already has a table to bind to and add
        /// rows to. Changes to rows are reported by the collection; a replaced table is reported by
        /// the setter.
        /// </summary>
        private ObservableCollection<BuiData> _buiTabel = new ObservableCollection<BuiData>();

        public int Nummer
        {
            get { return _nummer; }
            set
            {
                _nummer = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Nummer"));
            }
        }

        public string Naam
        {
            get { return _naam; }
            set
            {
                _naam = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Naam"));
            }
        }

        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Code"));
            }
        }

        public string Omschrijving
        {
            get { return _omschrijving; }
            set
            {
                _omschrijving = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Omschrijving"));
            }
        }

        public string Plaats
        {
            get { return _plaats; }
            set
            {
                _plaats = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Plaats"));
            }
        }

        public DateTime? Datum
        {
            get { return _datum; }
            set
            {
                _datum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Datum"));
            }
        }

        public DateTime DatumGewijzigd
        {
            get { return _datumGewijzigd; }
            set
            {
                _datumGewijzigd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DatumGewijzigd"));
            }
        }

        public string Lat
        {
            get { return _lat; }
            set
            {
                _lat = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Lat"));
            }
        }

        public string Lng
        {
            get { return _lng; }
            set
            {
                _lng = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Lng"));
            }
        }

        public string Toelichting
        {
            get { return _toelichting; }
            set
            {
                _toelichting = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Toelichting"));
            }
        }

        public string Bron
        {
            get { return _bron; }
            set
            {
                _bron = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Bron"));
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

        public int Versie
        {
            get { return _versie; }
            set
            {
                _versie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Versie"));
            }
        }

        /// <summary>
        /// Neerslag is a double in mm, while each BuiData row holds an int in hundredths of a mm. A
        /// total built from the rows must therefore divide their sum by 100: rows of 150 and 250
        /// give 400, which is 4.0 mm.
        /// </summary>
        public double Neerslag
        {
            get { return _neerslag; }
            set
            {
                _neerslag = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Neerslag"));
            }
        }

        /// <summary>
        /// Counted in whole minutes, so a wet time worked out as a fraction must be rounded or
        /// truncated before it is assigned.
        /// </summary>
        public int NatteTijd
        {
            get { return _natteTijd; }
            set
            {
                _natteTijd = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NatteTijd"));
            }
        }

        /// <summary>
        /// Setting a new table raises PropertyChanged for BuiTabel only. Neerslag and NatteTijd
        /// keep their old values until they are set themselves.
        /// </summary>
        public ObservableCollection<BuiData> BuiTabel
        {
            get { return _buiTabel; }
            set
            {
                _buiTabel = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BuiTabel"));
            }
        }

        /// <summary>
        /// The event is null while no one listens, and each setter's ?.Invoke then does nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
