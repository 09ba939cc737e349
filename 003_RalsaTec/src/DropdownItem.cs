/*
 * A named entry with an on/off flag for bindings. Only Actief raises PropertyChanged, so a new
 * Naam is not pushed to the view.
 */
using System.ComponentModel;

namespace RalsaTec
{
    public class DropdownItem : INotifyPropertyChanged
    {
        private bool _actief = true;
        public string Naam { get; set; }
        public bool Actief
        {
            get
            {
                return _actief;
            }

            set
            {
                _actief = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Actief"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;



    }
}
