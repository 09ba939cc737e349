using System.ComponentModel;
using MahApps.Metro.Controls.Dialogs;

namespace RalsaTec
{
    /// <summary>
    /// The state of a change to the project settings: the progress dialog shown while it runs.
    /// </summary>
    public class ProjectSettings : INotifyPropertyChanged
    {
        private ProgressDialogController _input;

        public ProgressDialogController Input
        {
            get { return _input; }
            set
            {
                _input = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Input"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
