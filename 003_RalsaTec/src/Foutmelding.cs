/*
 * Keeps the two halves of one message line, its code and its text. Each half sits behind a
 * property that raises PropertyChanged with its own name on every set, even when the value is
 * unchanged.
 */
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A line of fouten.txt or waarschuwingen.txt: "code;bericht".
    /// </summary>
    public class Foutmelding : INotifyPropertyChanged
    {
        /// <summary>
        /// Both fields start null; nothing here splits a line into them.
        /// </summary>
        private string _code;
        private string _bericht;

        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Code"));
            }
        }

        public string Bericht
        {
            get { return _bericht; }
            set
            {
                _bericht = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Bericht"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
