/*
 * Collects, for one limit value, its substance events and two counts. Each value sits behind a
 * property that raises PropertyChanged with its own name on every set, even when the value is
 * unchanged.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// The exceedances of one limit value of a substance.
    /// </summary>
    public class GrenswaardeResultaat : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts empty. Adding or removing items notifies bound lists through the collection
        /// itself, while replacing the whole collection notifies through StofGebeurtenissen.
        /// </summary>
        private ObservableCollection<StofGebeurtenis> _stofGebeurtenissen = new ObservableCollection<StofGebeurtenis>();
        /// <summary>
        /// Both counts are doubles stored as given. Nothing here derives them from
        /// StofGebeurtenissen, so they need not agree with its Count.
        /// </summary>
        private double _aantalDagen;
        private double _aantalBlootstellingen;

        public ObservableCollection<StofGebeurtenis> StofGebeurtenissen
        {
            get { return _stofGebeurtenissen; }
            set
            {
                _stofGebeurtenissen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StofGebeurtenissen"));
            }
        }

        public double AantalDagen
        {
            get { return _aantalDagen; }
            set
            {
                _aantalDagen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AantalDagen"));
            }
        }

        public double AantalBlootstellingen
        {
            get { return _aantalBlootstellingen; }
            set
            {
                _aantalBlootstellingen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AantalBlootstellingen"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
