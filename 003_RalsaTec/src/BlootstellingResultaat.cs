/*
 * Holds the results of one exposure as a bindable object. Every property is a field plus a setter
 * that stores the value and raises PropertyChanged with the property's name, so WPF bindings
 * refresh. Nothing is computed here: whatever produces the results fills the numbers and the
 * lists, and the view only reads them. The lists are ObservableCollections, so adding or removing
 * entries reaches a bound view without the list being replaced.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// The results of one exposure (activity) for a substance. The three illness lists hold one
    /// value per month and then the total, null where there is none.
    /// </summary>
    public class BlootstellingResultaat : INotifyPropertyChanged
    {
        private string _omschrijving;
        private bool _actief;
        /// <summary>
        /// The collections start empty rather than null, so a view can bind to them before any
        /// result exists. Assigning null through a setter would undo that.
        /// </summary>
        private ObservableCollection<GrenswaardeResultaat> _grenswaardeResultaten = new ObservableCollection<GrenswaardeResultaat>();
        /// <summary>
        /// Entries are double? so a month with no value stays null and is told apart from a real 0.
        /// </summary>
        private ObservableCollection<double?> _ziektegevallen = new ObservableCollection<double?>();
        private ObservableCollection<double?> _ziektegevallenExtra = new ObservableCollection<double?>();
        private ObservableCollection<double?> _ziektegevallenRelatief = new ObservableCollection<double?>();
        private int _afstand;
        private int _aantal;
        private double _dagen;
        private double _relatiefRisico;
        private double _normaal;
        private double _zwemwaternorm;
        private double _ziektefactor;
        /// <summary>
        /// A WPF panel kept in the model for a tooltip. As a WPF element it belongs to the thread
        /// that created it and can have only one parent at a time.
        /// </summary>
        private StackPanel _ziektefactorTooltip;

        /// <summary>
        /// Every setter raises PropertyChanged on each assignment, even when the new value equals
        /// the old one. The string passed must stay equal to the property name, or bindings on that
        /// property stop updating.
        /// </summary>
        public string Omschrijving
        {
            get { return _omschrijving; }
            set
            {
                _omschrijving = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Omschrijving"));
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

        /// <summary>
        /// Replacing the whole collection raises PropertyChanged for this property. Changes inside
        /// the current collection are reported by the collection itself.
        /// </summary>
        public ObservableCollection<GrenswaardeResultaat> GrenswaardeResultaten
        {
            get { return _grenswaardeResultaten; }
            set
            {
                _grenswaardeResultaten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GrenswaardeResultaten"));
            }
        }

        public ObservableCollection<double?> Ziektegevallen
        {
            get { return _ziektegevallen; }
            set
            {
                _ziektegevallen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Ziektegevallen"));
            }
        }

        public ObservableCollection<double?> ZiektegevallenExtra
        {
            get { return _ziektegevallenExtra; }
            set
            {
                _ziektegevallenExtra = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ZiektegevallenExtra"));
            }
        }

        public ObservableCollection<double?> ZiektegevallenRelatief
        {
            get { return _ziektegevallenRelatief; }
            set
            {
                _ziektegevallenRelatief = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ZiektegevallenRelatief"));
            }
        }

        /// <summary>
        /// Afstand and Aantal are whole numbers, so a fractional result must be rounded or
        /// truncated before it is assigned.
        /// </summary>
        public int Afstand
        {
            get { return _afstand; }
            set
            {
                _afstand = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Afstand"));
            }
        }

        public int Aantal
        {
            get { return _aantal; }
            set
            {
                _aantal = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Aantal"));
            }
        }

        /// <summary>
        /// The days per year above the three highest limits.
        /// </summary>
        public double Dagen
        {
            // The value is stored as given; nothing here checks that it fits within the days of a
            // year.
            get { return _dagen; }
            set
            {
                _dagen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Dagen"));
            }
        }

        public double RelatiefRisico
        {
            get { return _relatiefRisico; }
            set
            {
                _relatiefRisico = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RelatiefRisico"));
            }
        }

        public double Normaal
        {
            get { return _normaal; }
            set
            {
                _normaal = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Normaal"));
            }
        }

        public double Zwemwaternorm
        {
            get { return _zwemwaternorm; }
            set
            {
                _zwemwaternorm = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Zwemwaternorm"));
            }
        }

        /// <summary>
        /// Ziektefactor and ZiektefactorTooltip are set apart. A caller that changes the factor
        /// must also replace the tooltip if the tooltip shows the factor.
        /// </summary>
        public double Ziektefactor
        {
            get { return _ziektefactor; }
            set
            {
                _ziektefactor = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Ziektefactor"));
            }
        }

        public StackPanel ZiektefactorTooltip
        {
            get { return _ziektefactorTooltip; }
            set
            {
                _ziektefactorTooltip = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ZiektefactorTooltip"));
            }
        }

        /// <summary>
        /// The event is null until a binding subscribes. The ?.Invoke in each setter then does
        /// nothing, so the object also works without a view.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
