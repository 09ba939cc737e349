/*
 * Redraws the visible result drawing whenever the control changes size, so the drawings follow the
 * new dimensions. Only the selected tab is redrawn, and only if the active calculation tool has
 * that tab's animation switched on.
 */
using NGif;
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for ResultaatTab.xaml
    /// </summary>
    public partial class ResultaatTab : UserControl, INotifyPropertyChanged
    {
        private void GrafiekenGrootteUpdaten(object sender, SizeChangedEventArgs e)
        {
            // Without a view model there are no tool settings to check, so a resize does nothing.
            if (ViewModel != null)
            {

                // The cast gives null when no tab is selected, which the next check skips.
                TabItem aktieveTabItem = (TabItem)LoopControl.SelectedItem;

                if (aktieveTabItem != null)
                {
                    if (ViewModel.Static.Instellingen.ActieveRekentool.SchematiseringAnimatie)
                    {
                        if (aktieveTabItem.Equals(SchematiseringTab))
                        {
                            // Each tab's drawing is made first and its fill drawn after it.
                            SchematiseringTekenen(SchematiseringCanvas, new EventArgs());
                            SchematiseringVullingTekenen(SchematiseringCanvas);
                        }
                    }
                    if (ViewModel.Static.Instellingen.ActieveRekentool.DoorsnedenAnimatie)
                    {
                        if (aktieveTabItem.Equals(DoorsnedenTab))
                        {
                            DoorsnedenTekenen(this, new EventArgs());    // de tekeningen maken
                            DoorsnedenVullingTekenen();
                        }

                    }
                }
            }
            
            
        }
    }
}
