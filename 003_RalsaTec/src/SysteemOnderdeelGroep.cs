/*
 * A group of system components with its sorts, components and variants, plus display and state
 * flags. Only Actief and SysteemOnderdeelVarianten raise PropertyChanged. Zichtbaar, the texts,
 * Niveau, Peil and the other two collections are plain properties whose changes reach no binding.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    public class SysteemOnderdeelGroep : INotifyPropertyChanged
    {

        private bool _actief = true;
        /// <summary>
        /// Actief starts true, but the variants collection has no initial value and stays null
        /// until assigned, as do the other two collections.
        /// </summary>
        private ObservableCollection<SysteemOnderdeelVariant> _systeemOnderdeelVarianten;
        public bool Zichtbaar { get; set; }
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

        public string Omschrijving { get; set; }
        public string Code { get; set; }
        public int Niveau { get; set; }
        public bool Peil { get; set; }
        public ObservableCollection<SysteemOnderdeelSoort> SysteemOnderdeelSoorten { get; set; }
        public ObservableCollection<SysteemOnderdeel> SysteemOnderdelen { get; set; }
        public ObservableCollection<SysteemOnderdeelVariant> SysteemOnderdeelVarianten
        {
            get
            {
                return _systeemOnderdeelVarianten;
            }

            set
            {
                _systeemOnderdeelVarianten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SysteemOnderdeelVarianten"));
            }
        }

        public SysteemOnderdeelGroep()
        {
            // Zichtbaar starts true through the constructor, which runs after the field
            // initializers.
            Zichtbaar = true;
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
