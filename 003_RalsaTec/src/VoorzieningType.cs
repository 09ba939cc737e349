using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A kind of facility as offered in a selection list, by its name.
    /// </summary>
    public class VoorzieningType : INotifyPropertyChanged
    {
        private string _naam;

        public string Naam
        {
            get { return _naam; }
            set
            {
                _naam = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Naam"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
