/*
 * Handles a click on a system-part tab by deselecting every part shown as a tab, then selecting
 * the part matching the clicked tab and showing its data page. Tabs and list entries are linked
 * only by header text against Omschrijving, compared case-insensitively.
 */
using Microsoft.Maps.MapControl.WPF;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : INotifyPropertyChanged
    {
        #region personalised events

        private void SysteemOnderdeelSelecteren(object sender, MouseButtonEventArgs e)
        {
            var Onderdeel = sender as TabItem;
            // Stays 0 if the clicked tab is not among OnderdeelControl's children, so the first
            // entry is then selected.
            int index = 0;
            int count = 0;
            foreach (var Child in OnderdeelControl.Children)
            {
                // Only children whose exact type is TabItem are reset; derived or other child
                // types are skipped.
                if (Child.GetType().Equals(typeof(TabItem)))
                {
                    var ActiefTab = Child as TabItem;
                    count = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.IndexOf(ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(ActiefTab.Header.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault());
                    ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen[count].Selectie = false;
                    ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen[count].IndicatorZichtbaar = System.Windows.Visibility.Collapsed;
                }
                if (Child.Equals(Onderdeel))
                {
                    index = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.IndexOf(ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(Onderdeel.Header.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault());
                }
            }
            // Set after the loop because the loop also resets the clicked part, so this leaves it
            // as the only selected one.
            ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen[index].Selectie = true;
            ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen[index].IndicatorZichtbaar = System.Windows.Visibility.Visible;
            // The tab's grid row serves as the page index, e.g. a tab in row 2 shows page 2 of
            // GegevensControl.
            GegevensControl.SelectedIndex = Grid.GetRow(Onderdeel);
            GegevensGroupBox.Header = "gegevens " + Onderdeel.Header;
        }

        #endregion personalised events
    }
}
