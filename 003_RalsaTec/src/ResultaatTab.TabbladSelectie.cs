/*
 * Handles a selection change on the result tab control. It first stores the selected tab index in
 * the view model's result settings. When the schematisation or cross-section tab becomes active,
 * it queues a redraw of that tab's drawing and fill, provided the active tool's animation setting
 * for that view is on. Without a view model nothing is stored or drawn.
 */
#region Import 
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
#endregion

namespace RalsaTec
{
    public partial class ResultaatTab : UserControl, INotifyPropertyChanged
    {
        #region Selectiewijzigen
        /// <summary>
        /// Selecteer tabblad bij wijzigen
        /// </summary>
        private void LoopControlSelectie(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                // Status ophalen
                TabItem Tabblad = (TabItem)LoopControl.SelectedItem;
                // SelectedIndex is -1 when no tab is selected, and that value is stored as well,
                // because this runs before the null check below.
                ViewModel.Input.ResultaatInstellingen.ResultaatTab = LoopControl.SelectedIndex;

                // Schematisering
                if(Tabblad != null)
                {
                    // Compares against the named tab items, so only these two tabs trigger
                    // drawing; any other tab only updates the stored index.
                    if (Tabblad.Equals(SchematiseringTab))
                    {
                        // Tekening wijzigen met vertraging
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Schematisering tekenen, als ingeschakeld
                            if (ViewModel.Static.Instellingen.ActieveRekentool.SchematiseringAnimatie)
                            {
                                // Queued at ContextIdle, so this runs after pending
                                // higher-priority work such as layout. The animation setting is
                                // read at run time, not at selection time.
                                SchematiseringTekenen(SchematiseringCanvas, new EventArgs());
                                SchematiseringVullingTekenen(SchematiseringCanvas);
                            }
                        }), DispatcherPriority.ContextIdle, null);
                    }

                    // Doorsneden
                    else if (Tabblad.Equals(DoorsnedenTab))
                    {
                        // Tekening wijzigen met vertraging
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Doorsneden tekenen, als ingeschakeld
                            if (ViewModel.Static.Instellingen.ActieveRekentool.DoorsnedenAnimatie)
                            {
                                // Called with this control as sender and empty event args, unlike
                                // the schematisation branch, which passes its canvas.
                                DoorsnedenTekenen(this, new EventArgs());
                                DoorsnedenVullingTekenen();
                            }
                        }), DispatcherPriority.ContextIdle, null);
                    }
                }
            }
        }
        #endregion
    }
}
