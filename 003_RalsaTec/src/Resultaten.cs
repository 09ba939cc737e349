/*
 * Groups the results of one run for binding: the facilities, facility groups and relations, and
 * three sum lists. The three detail collections start as empty ObservableCollections, so items can
 * be added before anything is read. The sum lists stay null until they are assigned. Each setter
 * stores the new value and raises PropertyChanged with the property name. Replacing a collection
 * raises that event, while adding to or removing from a collection is reported by the collection
 * itself. StaafGrafiek.GekozenVerloop indexes VoorzieningGroepen and Voorzieningen by the selected
 * indexes and checks each index against Count first.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// The results of one run of a simulation: the series (code "n", files "r"), a storm or a
    /// discharge. Som, OpenbaarSom and ParticulierSom are null until its result files are read.
    /// </summary>
    public class Resultaten : INotifyPropertyChanged
    {
        private string _code;
        private string _bestandCode;
        private bool _export;
        private string _toolTip;
        /// <summary>
        /// Starts empty rather than null, so the Count checks in StaafGrafiek.GekozenVerloop work
        /// before any result is read.
        /// </summary>
        private ObservableCollection<VoorzieningResultaat> _voorzieningen = new ObservableCollection<VoorzieningResultaat>();
        private ObservableCollection<VoorzieningResultaat> _voorzieningGroepen = new ObservableCollection<VoorzieningResultaat>();
        private ObservableCollection<RelatieResultaat> _relaties = new ObservableCollection<RelatieResultaat>();
        /// <summary>
        /// Null, not empty, until results are read, so code that reads Som must check for null
        /// first.
        /// </summary>
        private ObservableCollection<Resultaat> _som;
        private ObservableCollection<Resultaat> _openbaarSom;
        private ObservableCollection<Resultaat> _particulierSom;

        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Code"));
            }
        }

        /// <summary>
        /// The code in the result file names, such as "r", "s_05", or "a_" and the code of a custom
        /// storm.
        /// </summary>
        public string BestandCode
        {
            get { return _bestandCode; }
            set
            {
                _bestandCode = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BestandCode"));
            }
        }

        public bool Export
        {
            get { return _export; }
            set
            {
                _export = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Export"));
            }
        }

        public string ToolTip
        {
            get { return _toolTip; }
            set
            {
                _toolTip = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ToolTip"));
            }
        }

        public ObservableCollection<VoorzieningResultaat> Voorzieningen
        {
            get { return _voorzieningen; }
            set
            {
                // Assigning a new collection replaces the one a view binds to. The event tells the
                // view to rebind, because the old collection's change notifications no longer
                // apply.
                _voorzieningen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Voorzieningen"));
            }
        }

        public ObservableCollection<VoorzieningResultaat> VoorzieningGroepen
        {
            get { return _voorzieningGroepen; }
            set
            {
                _voorzieningGroepen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGroepen"));
            }
        }

        public ObservableCollection<RelatieResultaat> Relaties
        {
            get { return _relaties; }
            set
            {
                _relaties = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Relaties"));
            }
        }

        public ObservableCollection<Resultaat> Som
        {
            get { return _som; }
            set
            {
                // Assigning null here returns the sums to the unread state.
                _som = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Som"));
            }
        }

        public ObservableCollection<Resultaat> OpenbaarSom
        {
            get { return _openbaarSom; }
            set
            {
                _openbaarSom = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OpenbaarSom"));
            }
        }

        public ObservableCollection<Resultaat> ParticulierSom
        {
            get { return _particulierSom; }
            set
            {
                _particulierSom = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ParticulierSom"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
