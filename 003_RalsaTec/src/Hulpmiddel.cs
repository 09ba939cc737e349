using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A tool of the input by its code (such as "METROSTATIONS"), and whether it is switched on.
    /// </summary>
    public class Hulpmiddel : INotifyPropertyChanged
    {
        private string _code = string.Empty;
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
