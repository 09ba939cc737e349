using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A helper of the control group by its description, and whether it is switched on.
    /// </summary>
    public class BestemmingActief : INotifyPropertyChanged
    {
        private string _helper = string.Empty;
        private bool _ingeschakeld;

        public string Helper
        {
            get { return _helper; }
            set
            {
                _helper = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Helper"));
            }
        }

        public bool Ingeschakeld
        {
            get { return _ingeschakeld; }
            set
            {
                _ingeschakeld = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Ingeschakeld"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
