/*
 * Pairs a storm with a code and an on/off flag for binding; each setter raises PropertyChanged
 * with its property's name. Code is stored apart from Bui, and nothing here keeps it equal to
 * Bui.Code.
 */
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A storm chosen or not for the simulation.
    /// </summary>
    public class BuiParameter : INotifyPropertyChanged
    {
        private string _code;
        /// <summary>
        /// Null until set, so code that reads Bui must handle a parameter whose storm is not yet
        /// assigned.
        /// </summary>
        private Bui _bui;
        private bool _actief;

        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Code"));
            }
        }

        public Bui Bui
        {
            get { return _bui; }
            set
            {
                _bui = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Bui"));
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

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
