/*
 * Holds one input value and what is needed to show and keep it: name, code and description, one
 * slot per kind of value, display and storage flags, a control type with its choices, and the
 * identifiers GUID, Definition and ParameterCode. Each property is a plain stored field whose
 * setter raises PropertyChanged under its own name; no setter parses, checks or converts, so the
 * slots do not influence one another and the caller decides which one to read.
 */
using System;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A named input value. Double holds the number as invariant text, as typed; Bool, Int and
    /// DateTime are null while unset. Reeks, Set and Verdamping hold the choice of a series, series
    /// set or evaporation. Like SysteemOnderdeelParameter, a new parameter starts active, visible
    /// and saved, with empty text.
    /// </summary>
    public class Parameter : INotifyPropertyChanged
    {
        private string _naam;
        private string _code;
        private string _omschrijving;
        /// <summary>
        /// Starts as an empty string rather than null, unlike the other text fields, so a new
        /// parameter can be read and compared as text without a null check.
        /// </summary>
        private string _double = string.Empty;
        /// <summary>
        /// Null until assigned; it has no empty default like _double.
        /// </summary>
        private string _string;
        /// <summary>
        /// Nullable so that unset stays distinct from false, 0 or a real date; a reader checks
        /// HasValue before using the value.
        /// </summary>
        private bool? _bool;
        private int? _int;
        private DateTime? _dateTime;
        private bool _actief = true;
        private bool _zichtbaar = true;
        private bool _opslaan = true;
        /// <summary>
        /// Unlike the three flags above it starts false, so a new parameter is not optional until
        /// marked so.
        /// </summary>
        private bool _optioneel;
        private NeerslagReeks _reeks;
        private NeerslagReeksenSet _set;
        private Verdamping _verdamping;
        /// <summary>
        /// Defaults to ParameterTypen.None, the first member of that enum, so a new parameter has
        /// no control kind until Type is set.
        /// </summary>
        private ParameterTypen _type;
        private string _waarde;
        /// <summary>
        /// Null until set, so a parameter without choices has no text to split.
        /// </summary>
        private string _keuzes;
        private Voorziening _voorziening;
        private string _gUID;
        private string _definition;
        private string _parameterCode;

        public string Naam
        {
            get { return _naam; }
            set
            {
                // Raises the event on every assignment, also of an equal value; the same holds for
                // every setter in this class.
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

        public string Double
        {
            get { return _double; }
            set
            {
                // Stores the text as is: text that is no number, or that uses a comma as decimal
                // separator, is kept and announced without complaint, so parsing and its failure
                // are left to the reader.
                _double = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Double"));
            }
        }

        public string String
        {
            get { return _string; }
            set
            {
                _string = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("String"));
            }
        }

        public bool? Bool
        {
            get { return _bool; }
            set
            {
                // Setting null returns the value to unset and also raises the event, so a bound
                // control can show the cleared state.
                _bool = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Bool"));
            }
        }

        public int? Int
        {
            get { return _int; }
            set
            {
                _int = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Int"));
            }
        }

        public DateTime? DateTime
        {
            get { return _dateTime; }
            set
            {
                _dateTime = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DateTime"));
            }
        }

        public bool Actief
        {
            get { return _actief; }
            set
            {
                _actief = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Actief"));
            }
        }

        public bool Zichtbaar
        {
            get { return _zichtbaar; }
            set
            {
                _zichtbaar = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Zichtbaar"));
            }
        }

        public bool Opslaan
        {
            get { return _opslaan; }
            set
            {
                _opslaan = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Opslaan"));
            }
        }

        public bool Optioneel
        {
            get { return _optioneel; }
            set
            {
                _optioneel = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Optioneel"));
            }
        }

        /// <summary>
        /// These three selections are independent; setting one does not clear the others.
        /// </summary>
        public NeerslagReeks Reeks
        {
            get { return _reeks; }
            set
            {
                _reeks = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Reeks"));
            }
        }

        public NeerslagReeksenSet Set
        {
            get { return _set; }
            set
            {
                _set = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Set"));
            }
        }

        public Verdamping Verdamping
        {
            get { return _verdamping; }
            set
            {
                _verdamping = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Verdamping"));
            }
        }

        public ParameterTypen Type
        {
            get { return _type; }
            set
            {
                _type = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Type"));
            }
        }

        /// <summary>
        /// A separate text value next to Double and String; nothing here keeps it in step with
        /// them.
        /// </summary>
        public string Waarde
        {
            get { return _waarde; }
            set
            {
                _waarde = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Waarde"));
            }
        }

        /// <summary>
        /// The choices of a combo box, separated by "|".
        /// </summary>
        public string Keuzes
        {
            get { return _keuzes; }
            set
            {
                _keuzes = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Keuzes"));
            }
        }

        public Voorziening Voorziening
        {
            get { return _voorziening; }
            set
            {
                _voorziening = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Voorziening"));
            }
        }

        public string GUID
        {
            // Kept as text; its format is not checked on assignment.
            get { return _gUID; }
            set
            {
                _gUID = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GUID"));
            }
        }

        public string Definition
        {
            get { return _definition; }
            set
            {
                _definition = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Definition"));
            }
        }

        public string ParameterCode
        {
            get { return _parameterCode; }
            set
            {
                _parameterCode = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ParameterCode"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
