using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A report table of a rekentool. It reports on the settings it was last updated with, so a
    /// view bound through Instellingen refreshes when Update is called.
    /// </summary>
    public class RaportTabel : INotifyPropertyChanged
    {
        private Instellingen _instellingen;

        public Instellingen Instellingen
        {
            get { return _instellingen; }
        }

        public void Update(Instellingen Instellingen)
        {
            _instellingen = Instellingen;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Instellingen"));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
