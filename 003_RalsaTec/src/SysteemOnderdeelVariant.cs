/*
 * A component variant with texts, a colour, a default flag and starting values, which can be
 * copied through ICloneable. Only Kleur raises PropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

namespace RalsaTec
{
    public class SysteemOnderdeelVariant : INotifyPropertyChanged, ICloneable
    {

        private SolidColorBrush _kleur;
        public string Code { get; set; }
        public string Omschrijving { get; set; }
        public string Soort { get; set; }
        public string SoortMin { get; set; }
        public SolidColorBrush Kleur
        {
            get
            {
                return _kleur;
            }

            set
            {
                _kleur = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Kleur"));
            }
        }
        public bool Default { get; set; }
        public ObservableCollection<SysteemOnderdeel> BeginWaarden { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy, so the clone shares the Kleur brush and the
            // BeginWaarden collection with the original. The event field is copied too, so the
            // original's subscribers also receive the clone's notifications.
            return MemberwiseClone();
        }
    }
}
