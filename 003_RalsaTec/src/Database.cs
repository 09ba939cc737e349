using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A database of a project, by its name: the file Data\&lt;Naam&gt;.db in the group's folder.
    /// </summary>
    public class Database : INotifyPropertyChanged
    {
        private string _naam;

        public string Naam
        {
            get { return _naam; }
            set
            {
                _naam = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Naam"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
