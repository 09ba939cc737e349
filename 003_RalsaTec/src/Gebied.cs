/*
 * Holds an area with a code, a chart flag and a set of groups. Its Groepen setter also builds a
 * comma-separated text of the group descriptions for display. That text is rebuilt only when the
 * whole collection is assigned. Adding to or removing from the current collection, or changing a
 * group's Omschrijving, leaves GroepenString as it was.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    public class Gebied : INotifyPropertyChanged
    {
        private string _code = string.Empty;
        private ObservableCollection<VoorzieningGroep> _groepen = new ObservableCollection<VoorzieningGroep>();
        private string _groepenString = string.Empty;
        private bool _grafiek = true;
        public string Code
        {
            get
            {
                return _code;
            }

            set
            {
                _code = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Code"));
            }
        }
        public ObservableCollection<VoorzieningGroep> Groepen
        {
            get
            {
                return _groepen;
            }

            set
            {
                _groepen = value;
                _groepenString = string.Empty;
                // Builds the text from scratch: groups described "A", "B", "C" give "A, B, C", a
                // single group gives its description alone, and an empty collection leaves the
                // text empty.
                foreach (VoorzieningGroep groep in _groepen)
                {
                    if (_groepen.IndexOf(groep).Equals(0))
                    {
                        _groepenString = groep.Omschrijving;
                    }
                    else
                    {
                        _groepenString = _groepenString + ", " + groep.Omschrijving;
                    }
                }
                // Both events fire after the text is built, so a handler of either one already
                // reads the new GroepenString.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Groepen"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GroepenString"));
            }
        }
        public string GroepenString
        {
            get
            {
                return _groepenString;
            }

            set
            {
                // A value set here replaces the built text until Groepen is next assigned.
                _groepenString = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GroepenString"));
            }
        }
        public bool Grafiek
        {
            get
            {
                return _grafiek;
            }

            set
            {
                _grafiek = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Grafiek"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
