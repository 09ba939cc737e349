using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// The selected group, project and database: the paths of the group's data file and of the
    /// project's database, and their positions in the lists.
    /// </summary>
    public class Stad : INotifyPropertyChanged
    {
        private string _actieveGroepPad;
        private string _activeProjectPad;
        private int _actieveGroepIndex;
        private int _actieveProjectIndex;
        private int _actieveDatabaseIndex;

        public string ActieveGroepPad
        {
            get => _actieveGroepPad;
            set
            {
                _actieveGroepPad = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ActieveGroepPad"));
            }
        }

        public string ActiveProjectPad
        {
            get => _activeProjectPad;
            set
            {
                _activeProjectPad = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ActiveProjectPad"));
            }
        }

        public int ActieveGroepIndex
        {
            get => _actieveGroepIndex;
            set
            {
                _actieveGroepIndex = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ActieveGroepIndex"));
            }
        }

        public int ActieveProjectIndex
        {
            get => _actieveProjectIndex;
            set
            {
                _actieveProjectIndex = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ActieveProjectIndex"));
            }
        }

        public int ActieveDatabaseIndex
        {
            get => _actieveDatabaseIndex;
            set
            {
                _actieveDatabaseIndex = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ActieveDatabaseIndex"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
