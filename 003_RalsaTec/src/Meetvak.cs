using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A measuring field as offered in a selection list, by the code of its measuring point.
    /// </summary>
    public class Meetvak : INotifyPropertyChanged
    {
        private string _meetpunt;

        public string Meetpunt
        {
            get { return _meetpunt; }
            set
            {
                _meetpunt = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Meetpunt"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
