/*
 * Visibility switches for the result charts, each raising PropertyChanged under its own name so a
 * bound chart shows or hides when its value changes. Only Overzicht starts Visible, and the other
 * five start Collapsed. The setters are independent: showing one chart does not hide the others,
 * so code that wants one chart at a time must collapse the rest itself.
 */
using System.ComponentModel;
using System.Windows;

namespace RalsaTec
{
    public class ResultaatGrafieken : INotifyPropertyChanged
    {
        /// <summary>
        /// Collapsed, unlike Hidden, also frees the layout space, so charts that start collapsed
        /// take no room until shown.
        /// </summary>
        private Visibility _overzicht = Visibility.Visible;
        public Visibility Overzicht
        {
            get => _overzicht;
            set
            {
                // Any Visibility value is stored and announced, even one equal to the current
                // value.
                _overzicht = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Overzicht"));
            }
        }


        private Visibility _gebieden = Visibility.Collapsed;
        public Visibility Gebieden
        {
            get => _gebieden;
            set
            {
                _gebieden = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Gebieden"));
            }
        }

        private Visibility _waterstand = Visibility.Collapsed;
        public Visibility Waterstand
        {
            get => _waterstand;
            set
            {
                _waterstand = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Waterstand"));
            }
        }

        private Visibility _doorlatendheid = Visibility.Collapsed;
        public Visibility Doorlatendheid
        {
            get => _doorlatendheid;
            set
            {
                _doorlatendheid = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Doorlatendheid"));
            }
        }

        private Visibility _watervraag = Visibility.Collapsed;
        public Visibility Watervraag
        {
            get => _watervraag;
            set
            {
                _watervraag = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Watervraag"));
            }
        }

        private Visibility _waterOpStraat = Visibility.Collapsed;
        public Visibility WaterOpStraat
        {
            get => _waterOpStraat;
            set
            {
                _waterOpStraat = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WaterOpStraat"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
