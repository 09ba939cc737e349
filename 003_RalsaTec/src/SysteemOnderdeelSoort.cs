/*
 * A component sort with a description, a code, a colour and its components. Only Kleur raises
 * PropertyChanged, and both Kleur and SysteemOnderdelen are null until assigned.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

namespace RalsaTec
{
    public class SysteemOnderdeelSoort : INotifyPropertyChanged
    {
        private SolidColorBrush _kleur;
        public string Omschrijving { get; set; }
        public string Code { get; set; }
        public SolidColorBrush Kleur
        {
            get
            {
                return _kleur;
            }

            set
            {
                // Replacing the brush notifies, but changing the Color of the current brush in
                // place raises nothing from this class.
                _kleur = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Kleur"));
            }
        }
        public ObservableCollection<SysteemOnderdeel> SysteemOnderdelen { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
