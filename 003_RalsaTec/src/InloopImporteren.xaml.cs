using System.Windows;
using MahApps.Metro.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Lists the runoff surfaces of the other simulations (Input.InloopLijst) to tick the ones to
    /// import; surfaces already among the simulation's own cannot be ticked. The caller imports the
    /// ticked ones when the dialog returns true.
    /// </summary>
    public partial class InloopImporteren : MetroWindow
    {
        public InloopImporteren()
        {
            InitializeComponent();
        }

        private void Importeren(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
