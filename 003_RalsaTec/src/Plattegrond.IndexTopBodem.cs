/*
 * Two click handlers re-index the facilities of every group above or below the group selected in
 * VoorzieningGroepenTabel. Each one first checks whether the active simulation already has
 * results. If it does, a dialog warns that results will be removed and asks the user to continue.
 * The handler then gathers the positions in ViewModel.Input.Voorzieningen of all facilities in the
 * groups before (IndexTop) or after (IndexBodem) the selected one. It passes them to Indexeren
 * with the first or last group index and a factor of -1 or 1.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Maps.MapControl.WPF.Core;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

using Location = Microsoft.Maps.MapControl.WPF.Location;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for Plattegrond.xaml
    /// </summary>
    public partial class Plattegrond : MetroWindow, INotifyPropertyChanged
    {
        #region UI Thread

        #region Indexeren

        private async void IndexTop(object sender, RoutedEventArgs e)
        {
            // Set inside the dialog continuation; because the continuation task itself is awaited,
            // the value is final before the check below.
            Boolean Doorgaan = false;

            if (ViewModel.Static.Instellingen.ActieveSimulatie.Resultaten)
            {
                await ShowMessage("INDEXERING WIJZIGEN", "U staat op het punt resultaten te verwijderen." + Environment.NewLine + Environment.NewLine + "Wilt u doorgaan?", MessageDialogStyle.AffirmativeAndNegative).ContinueWith
                (
                    delegate (Task<MessageDialogResult> Parameter)
                    {
                        // Result does not block here because ContinueWith runs only after the
                        // dialog task has finished; any answer other than Affirmative leaves
                        // Doorgaan false and nothing changes.
                        if (Parameter.Result.Equals(MessageDialogResult.Affirmative))
                        {
                            Doorgaan = true;
                        }
                    }
                );
            }
            else
            {
                Doorgaan = true;
            }

            if (Doorgaan)
            {
                //Primaire voorziening
                Int32 Factor = -1;
                VoorzieningGroep PrimaireVoorzieningGroep = VoorzieningGroepenTabel.SelectedItem as VoorzieningGroep;
                Int32 PrimaireVoorzieningGroepIndex = ViewModel.Input.VoorzieningGroepen.IndexOf(PrimaireVoorzieningGroep);

                //Secundaire voorziening
                Int32 SecundaireVoorzieningGroepIndex = 0; //EERSTE GROEP

                List<Int32> SecundaireVoorzieningen = new List<Int32>();

                // Only groups strictly before the selected one are scanned; with groups A, B, C, D
                // and C selected (index 2), g takes 0 and 1, so the facilities of A and B are
                // collected, and with A selected nothing is collected.
                for (Int32 g = 0; g < PrimaireVoorzieningGroepIndex; g++)
                {
                    VoorzieningGroep SecundaireVoorzieningGroep = ViewModel.Input.VoorzieningGroepen[g];

                    foreach (Voorziening Voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(SecundaireVoorzieningGroep)))
                    {
                        // Stores the facility's position in the full Voorzieningen list, not its
                        // position within its group.
                        SecundaireVoorzieningen.Add(ViewModel.Input.Voorzieningen.IndexOf(Voorziening));
                    }
                }

                // Skips Indexeren when there is nothing to re-index, e.g. when the top group is
                // selected.
                if (SecundaireVoorzieningen.Count > 0)
                {
                    // Target is group 0 with factor -1; IndexBodem mirrors this with the last
                    // group and +1.
                    Indexeren(SecundaireVoorzieningGroepIndex, SecundaireVoorzieningen, Factor);
                }
            }
        }

        private async void IndexBodem(object sender, RoutedEventArgs e)
        {
            // Same confirmation flow as IndexTop: only an Affirmative answer, or a simulation
            // without results, lets the re-indexing run.
            Boolean Doorgaan = false;

            if (ViewModel.Static.Instellingen.ActieveSimulatie.Resultaten)
            {
                await ShowMessage("INDEXERING WIJZIGEN", "U staat op het punt resultaten te verwijderen." + Environment.NewLine + Environment.NewLine + "Wilt u doorgaan?", MessageDialogStyle.AffirmativeAndNegative).ContinueWith
                (
                    delegate (Task<MessageDialogResult> Parameter)
                    {
                        if (Parameter.Result.Equals(MessageDialogResult.Affirmative))
                        {
                            Doorgaan = true;
                        }
                    }
                );
            }
            else
            {
                Doorgaan = true;
            }

            if (Doorgaan)
            {
                //Primaire voorziening
                Int32 Factor = 1;
                VoorzieningGroep PrimaireVoorzieningGroep = VoorzieningGroepenTabel.SelectedItem as VoorzieningGroep;
                Int32 PrimaireVoorzieningGroepIndex = ViewModel.Input.VoorzieningGroepen.IndexOf(PrimaireVoorzieningGroep);

                //Secundaire voorziening
                Int32 SecundaireVoorzieningGroepIndex = ViewModel.Input.VoorzieningGroepen.Count - 1; //LAATSTE GROEP

                List<Int32> SecundaireVoorzieningen = new List<Int32>();

                // Scans from the group after the selected one to the end; with A, B, C, D and C
                // selected, only D's facilities are collected and the target group index is 3.
                for (Int32 g = PrimaireVoorzieningGroepIndex + 1; g < ViewModel.Input.VoorzieningGroepen.Count; g++)
                {
                    VoorzieningGroep SecundaireVoorzieningGroep = ViewModel.Input.VoorzieningGroepen[g];

                    foreach (Voorziening Voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(SecundaireVoorzieningGroep)))
                    {
                        SecundaireVoorzieningen.Add(ViewModel.Input.Voorzieningen.IndexOf(Voorziening));
                    }
                }

                // Selecting the last group leaves the list empty, so Indexeren is not called.
                if (SecundaireVoorzieningen.Count > 0)
                {
                    Indexeren(SecundaireVoorzieningGroepIndex, SecundaireVoorzieningen, Factor);
                }
            }
        }

        #endregion
        #endregion
    }
}
