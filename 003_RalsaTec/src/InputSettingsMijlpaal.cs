using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// The milestone input settings. Set_Bst_Actief lists which helpers of the control group are
    /// switched on; it stays null until set, and while it is null no helper is offered.
    /// </summary>
    public class InputSettingsMijlpaal : INotifyPropertyChanged
    {
        private ObservableCollection<BestemmingActief> _set_Bst_Actief;

        public ObservableCollection<BestemmingActief> Set_Bst_Actief
        {
            get { return _set_Bst_Actief; }
            set
            {
                _set_Bst_Actief = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Set_Bst_Actief"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
