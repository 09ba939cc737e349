/*
 * Holds one corner's latitude and longitude as strings and raises PropertyChanged on every set.
 * Nothing parses or checks the text, so a caller that needs numbers must parse it and handle bad
 * input itself.
 */
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A corner of a location outline, as the text of its coordinates.
    /// </summary>
    public class Coordinaat : INotifyPropertyChanged
    {
        /// <summary>
        /// Both fields start as null until set.
        /// </summary>
        private string _breedtegraad;
        private string _lengtegraad;

        public string Breedtegraad
        {
            get { return _breedtegraad; }
            set
            {
                _breedtegraad = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Breedtegraad"));
            }
        }

        public string Lengtegraad
        {
            get { return _lengtegraad; }
            set
            {
                _lengtegraad = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Lengtegraad"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
