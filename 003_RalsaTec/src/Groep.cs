/*
 * A named list of projects. Replacing Projecten raises PropertyChanged, changes inside the list
 * are reported by the ObservableCollection itself, and a new Naam reports nothing.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    public class Groep : INotifyPropertyChanged
    {
        private ObservableCollection<Project> _projecten = new ObservableCollection<Project>();
        public string Naam { get; set; }
        public ObservableCollection<Project> Projecten
        {
            get
            {
                return _projecten;
            }

            set
            {
                _projecten = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Projecten"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
