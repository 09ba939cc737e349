/*
 * Filters the project tree (ProjectenBoom) and the Proeven tree (ProevenBoom) to the calculation
 * tool picked from a tile, and draws arrowheads on canvas point paths. FilterSelecteren checks
 * that the directory the tool needs is set, stores the tool as ActieveRekentool, shows its tile
 * image, then runs ProjectenFilteren and ProevenFilteren. Both passes read that stored tool, so it
 * must be set before they run. Each pass rebuilds every matched simulation list with the tool's
 * simulations first and bolds the tree items that hold any of them. BestemmingPijlTekenen stands
 * apart: it adds a small triangle at the start or end of a point path on a given canvas.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

using Microsoft.Win32;
using Microsoft.Maps.MapControl.WPF;
using System.Windows.Shapes;
using System.Windows.Media.Effects;
using Xceed.Wpf.Toolkit;

using NGif;
using Formatting = System.Xml.Formatting;
using Path = System.IO.Path;
using System.ComponentModel;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Adds a filled triangle marking one end of the path Punten: the last point when Eind is
        /// true, otherwise the first. The direction comes from the neighbouring point, so Punten
        /// needs at least two points; the index Count - 2 is read even when Eind is false.
        /// </summary>
        private void BestemmingPijlTekenen(Canvas ActieveCanvas, Brush Kleur, PointCollection Punten, bool Eind)
        {
            PointCollection BestemmingPijlPad = new PointCollection();
            double BestemmingX, BestemmingY, RichtingX, RichtingY, RichtingRotatie;
            Polygon BestemmingPijl;

            // Defaults are for the end arrow: the tip sits at the last point, and the
            // second-to-last point gives the direction of travel.
            BestemmingX = Punten.LastOrDefault().X;
            BestemmingY = Punten.LastOrDefault().Y;

            RichtingX = Punten[Punten.Count - 2].X;
            RichtingY = Punten[Punten.Count - 2].Y;

            RichtingRotatie = 0;

            // For the start arrow, the first point is the base and the second point the reference,
            // so the tip points away from the rest of the path.
            if (!Eind)
            {
                BestemmingX = Punten.FirstOrDefault().X;
                BestemmingY = Punten.FirstOrDefault().Y;

                RichtingX = Punten[1].X;
                RichtingY = Punten[1].Y;
            }

            // Vertical segment: a base 10 wide across X and a tip 8 beyond in Y. Example end
            // arrow, last (100,50) and previous (100,20): 50 > 20 gives +1, so the points are
            // (95,50), (105,50), (100,58), (95,50). For a start arrow with first (100,20) and
            // second (100,50), the sign is -1 and the tip lands at (100,12). Equals compares
            // doubles exactly, so an X that is only slightly off counts as not vertical.
            if (BestemmingX.Equals(RichtingX))
            {
                if (BestemmingY > RichtingY)
                {
                    RichtingRotatie = 1;
                }
                else
                {
                    RichtingRotatie = -1;
                }

                BestemmingPijlPad.Add(new Point(BestemmingX - 5, BestemmingY));
                BestemmingPijlPad.Add(new Point(BestemmingX + 5, BestemmingY));
                BestemmingPijlPad.Add(new Point(BestemmingX, BestemmingY + RichtingRotatie * 8));
                // The first point is repeated to close the outline.
                BestemmingPijlPad.Add(new Point(BestemmingX - 5, BestemmingY));
            }
            else if (BestemmingY.Equals(RichtingY))
            {
                if (BestemmingX > RichtingX)
                {
                    RichtingRotatie = 1;
                }
                else
                {
                    RichtingRotatie = -1;
                }

                BestemmingPijlPad.Add(new Point(BestemmingX, BestemmingY - 5));
                BestemmingPijlPad.Add(new Point(BestemmingX, BestemmingY + 5));
                BestemmingPijlPad.Add(new Point(BestemmingX + RichtingRotatie * 8, BestemmingY));
                BestemmingPijlPad.Add(new Point(BestemmingX, BestemmingY - 5));
            }

            BestemmingPijl = new Polygon()
            {
                Points = BestemmingPijlPad,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Fill = Kleur
            };

            // EdgeMode.Unspecified keeps the default anti-aliased edges. ZIndex 0 puts the arrow
            // on the default layer, so siblings with a higher ZIndex draw over it.
            RenderOptions.SetEdgeMode(BestemmingPijl, EdgeMode.Unspecified);
            System.Windows.Controls.Panel.SetZIndex(BestemmingPijl, 0);
            ActieveCanvas.Children.Add(BestemmingPijl);
        }

        /// <summary>
        /// Click handler for a tool Tile. The tile's Title must match a Rekentool's Naam exactly,
        /// and that tool's Proeven flag decides whether the Proeven or the Projecten directory is
        /// required.
        /// </summary>
        private void FilterSelecteren(object sender, RoutedEventArgs e)
        {
            var Rekentool = (Tile)sender;
            if (ViewModel.Static.Rekentools.Where(Parameter => Parameter.Naam.Equals(Rekentool.Title)).FirstOrDefault().Proeven)
            {
                // Without the needed directory, the flyout at index 0 opens and a message is
                // shown. The dialog task is not awaited, so the handler returns at once, and
                // ActieveRekentool and both trees stay as they were.
                if (string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ProevenDirectory))
                {
                    ToggleFlyout(0);
                    ShowMessage("PROEVENMAP", "Selecteer een proevenmap.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                    return;
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ProjectenDirectory))
                {
                    ToggleFlyout(0);
                    ShowMessage("PROJECTENMAP", "Selecteer een projectenmap.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                    return;
                }
            }
            
            // Looked up again by the same title. This stored value is what both filter passes and
            // the menu choice below read.
            ViewModel.Static.Instellingen.ActieveRekentool = ViewModel.Static.Rekentools.Where(Parameter => Parameter.Naam.Equals(Rekentool.Title)).FirstOrDefault();

            try
            {
                // Visibility is set before the image is assigned, so a tile image hidden after an
                // earlier failure shows again. If assigning Tegel throws IOException, the image is
                // hidden and the rest of the selection still goes on.
                ModelType.Visibility = System.Windows.Visibility.Visible;
                ModelType.Source = ViewModel.Static.Instellingen.ActieveRekentool.Tegel;
            }
            catch (IOException)
            {
                ModelType.Visibility = System.Windows.Visibility.Hidden;
            }
            
            // Both trees are filtered whatever kind of tool was picked, so neither keeps emphasis
            // from a previous tool.
            ProjectenFilteren();
            ProevenFilteren();
            SluitSpecifiekeTabs();
            SimulatieActief = false;

            // Switches the menu to the tab matching the tool's kind, the same choice as the
            // directory check above.
            if (ViewModel.Static.Instellingen.ActieveRekentool.Proeven)
            {
                Menu.SelectedItem = Proeven;
            }
            else
            {
                Menu.SelectedItem = Projecten;
            }
        }

        /// <summary>
        /// Walks the top level of ProjectenBoom, which may hold projects directly or group folders
        /// with projects under them. Paths are built from the headers and matched against Projecten
        /// by exact, case-sensitive string comparison. Only these two levels are visited.
        /// </summary>
        private void ProjectenFilteren()
        {
            foreach (TreeViewItem MapSelectie in ProjectenBoom.Items)
            {
                // Reset first, so an item bolded for an earlier tool loses the bold unless it
                // holds simulations of the current one.
                MapSelectie.FontWeight = FontWeights.Normal;
                string ProjectPad = string.Empty;
                string Folder = string.Empty;

                // Items placed straight in the TreeView have the TreeView as Parent, giving
                // ProjectenDirectory\Header. The else branch prefixes the parent item's header
                // instead.
                if (MapSelectie.Parent.Equals(ProjectenBoom))
                {
                    ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, MapSelectie.Header.ToString());
                }
                else
                {
                    Folder = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, (MapSelectie.Parent as TreeViewItem).Header.ToString());
                    ProjectPad = Path.Combine(Folder, MapSelectie.Header.ToString());
                }

                Groep FilterGroep = null;
                // A match means the item is itself a project. No match means the item is treated
                // as a group folder in the else branch below.
                var Project = ViewModel.Static.Projecten.Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();

                if (Project != null)
                {
                    FilterGroep = Project.Groep;
                }
                else
                {
                    FilterGroep = ViewModel.Static.Groepen.Where(Parameter => Parameter.Naam.Equals(MapSelectie.Header.ToString())).FirstOrDefault();
                }

                if (Project != null)
                {
                    // Filter marks the active tool's simulations and SemiBold highlights them. All
                    // others are reset, so switching tools clears the previous marks.
                    foreach (Simulatie Simulatie in Project.Simulaties)
                    {
                        if (Simulatie.Rekentool.Equals(ViewModel.Static.Instellingen.ActieveRekentool))
                        {
                            Simulatie.Filter = true;
                            Simulatie.FontWeight = FontWeights.SemiBold;
                        }
                        else
                        {
                            Simulatie.Filter = false;
                            Simulatie.FontWeight = FontWeights.Normal;
                        }
                    }

                    // Replaces the list with a new sorted collection: Filter true before false,
                    // then newest DatumGewijzigd first. Example: tool A simulations modified on
                    // days 3 and 1 and a tool B one on day 5 end up ordered A day 3, A day 1, B
                    // day 5.
                    Project.Simulaties = new ObservableCollection<Simulatie>(Project.Simulaties.OrderByDescending(Parameter => Parameter.Filter).ThenByDescending(Parameter => Parameter.DatumGewijzigd));

                    // Equals the number of simulations that were just given Filter true.
                    var Count = Project.Simulaties.Where(Parameter => Parameter.Rekentool.Equals(ViewModel.Static.Instellingen.ActieveRekentool)).Count();

                    if (Count > 0)
                    {
                        // Scans the top level again for the item whose path equals the project's
                        // path. Here that is MapSelectie itself, unless two headers produce the
                        // same path.
                        foreach (TreeViewItem Map in ProjectenBoom.Items)
                        {
                            string Pad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, Map.Header.ToString());

                            if (Pad.Equals(Project.Pad))
                            {
                                Map.FontWeight = System.Windows.FontWeights.SemiBold;
                            }
                        }
                    }
                }
                else
                {
                    // Group folder: each child header is appended to ProjectenDirectory\Group. For
                    // example, group "Noord" with child "Dijk A" gives
                    // ProjectenDirectory\Noord\Dijk A.
                    foreach (TreeViewItem WaterschapSelectie in MapSelectie.Items)
                    {
                        // Each child is reset before its own check, like the top-level reset
                        // above.
                        WaterschapSelectie.FontWeight = FontWeights.Normal;
                        Folder = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, MapSelectie.Header.ToString());
                        ProjectPad = Path.Combine(Folder, WaterschapSelectie.Header.ToString());

                        Project = ViewModel.Static.Projecten.Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();

                        if (Project != null)
                        {
                            foreach (Simulatie Simulatie in Project.Simulaties)
                            {
                                if (Simulatie.Rekentool.Equals(ViewModel.Static.Instellingen.ActieveRekentool))
                                {
                                    Simulatie.Filter = true;
                                    Simulatie.FontWeight = FontWeights.SemiBold;
                                }
                                else
                                {
                                    Simulatie.Filter = false;
                                    Simulatie.FontWeight = FontWeights.Normal;
                                }
                            }

                            Project.Simulaties = new ObservableCollection<Simulatie>(Project.Simulaties.OrderByDescending(Parameter => Parameter.Filter).ThenByDescending(Parameter => Parameter.DatumGewijzigd));

                            var Count = Project.Simulaties.Where(Parameter => Parameter.Rekentool.Equals(ViewModel.Static.Instellingen.ActieveRekentool)).Count();

                            if (Count > 0)
                            {
                                // Searches the whole two-level tree for the child with the
                                // project's path and bolds both that child and its group. As a
                                // result, a group shows bold whenever any of its projects has
                                // simulations of the tool.
                                foreach (TreeViewItem Waterschap in ProjectenBoom.Items)
                                {
                                    string Project1 = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, Waterschap.Header.ToString());

                                    foreach (TreeViewItem Map in Waterschap.Items)
                                    {
                                        string Project2 = Path.Combine(Project1, Map.Header.ToString());

                                        if (Project2.Equals(Project.Pad))
                                        {
                                            Waterschap.FontWeight = FontWeights.SemiBold;
                                            Map.FontWeight = FontWeights.SemiBold;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pass as ProjectenFilteren, applied to ProevenBoom with Locaties, LocatieGroepen and
        /// ProevenDirectory in place of the project data. A change to one pass normally needs the
        /// same change in the other.
        /// </summary>
        private void ProevenFilteren()
        {
            foreach (TreeViewItem MapSelectie in ProevenBoom.Items)
            {
                MapSelectie.FontWeight = FontWeights.Normal;
                string LocatiePad = string.Empty;
                string Folder = string.Empty;

                if (MapSelectie.Parent.Equals(ProevenBoom))
                {
                    LocatiePad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, MapSelectie.Header.ToString());
                }
                else
                {
                    Folder = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, (MapSelectie.Parent as TreeViewItem).Header.ToString());
                    LocatiePad = Path.Combine(Folder, MapSelectie.Header.ToString());
                }

                Groep FilterGroep = null;
                var Locatie = ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(LocatiePad)).FirstOrDefault();

                if (Locatie != null)
                {
                    FilterGroep = Locatie.Groep;
                }
                else
                {
                    FilterGroep = ViewModel.Static.LocatieGroepen.Where(Parameter => Parameter.Naam.Equals(MapSelectie.Header.ToString())).FirstOrDefault();
                }

                if (Locatie != null)
                {
                    foreach (Simulatie Simulatie in Locatie.Simulaties)
                    {
                        if (Simulatie.Rekentool.Equals(ViewModel.Static.Instellingen.ActieveRekentool))
                        {
                            Simulatie.Filter = true;
                            Simulatie.FontWeight = FontWeights.SemiBold;
                        }
                        else
                        {
                            Simulatie.Filter = false;
                            Simulatie.FontWeight = FontWeights.Normal;
                        }
                    }

                    // Same ordering rule as the project lists: the active tool's simulations come
                    // first, newest DatumGewijzigd first within each part.
                    Locatie.Simulaties = new ObservableCollection<Simulatie>(Locatie.Simulaties.OrderByDescending(Parameter => Parameter.Filter).ThenByDescending(Parameter => Parameter.DatumGewijzigd));

                    var Count = Locatie.Simulaties.Where(Parameter => Parameter.Rekentool.Equals(ViewModel.Static.Instellingen.ActieveRekentool)).Count();

                    if (Count > 0)
                    {
                        foreach (TreeViewItem Map in ProevenBoom.Items)
                        {
                            string Pad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, Map.Header.ToString());

                            if (Pad.Equals(Locatie.Pad))
                            {
                                Map.FontWeight = System.Windows.FontWeights.SemiBold;
                            }
                        }
                    }
                }
                else
                {
                    // A top-level item with no matching Locatie is treated as a group, and its
                    // children are matched as ProevenDirectory\Group\Child.
                    foreach (TreeViewItem WaterschapSelectie in MapSelectie.Items)
                    {
                        WaterschapSelectie.FontWeight = FontWeights.Normal;
                        Folder = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, MapSelectie.Header.ToString());
                        LocatiePad = Path.Combine(Folder, WaterschapSelectie.Header.ToString());

                        Locatie = ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(LocatiePad)).FirstOrDefault();

                        if (Locatie != null)
                        {
                            foreach (Simulatie Simulatie in Locatie.Simulaties)
                            {
                                if (Simulatie.Rekentool.Equals(ViewModel.Static.Instellingen.ActieveRekentool))
                                {
                                    Simulatie.Filter = true;
                                    Simulatie.FontWeight = FontWeights.SemiBold;
                                }
                                else
                                {
                                    Simulatie.Filter = false;
                                    Simulatie.FontWeight = FontWeights.Normal;
                                }
                            }

                            Locatie.Simulaties = new ObservableCollection<Simulatie>(Locatie.Simulaties.OrderByDescending(Parameter => Parameter.Filter).ThenByDescending(Parameter => Parameter.DatumGewijzigd));

                            var Count = Locatie.Simulaties.Where(Parameter => Parameter.Rekentool.Equals(ViewModel.Static.Instellingen.ActieveRekentool)).Count();

                            if (Count > 0)
                            {
                                // Bolds the group and the child whose combined path equals
                                // Locatie.Pad, so the group stays bold while any of its locations
                                // holds the tool's simulations.
                                foreach (TreeViewItem Waterschap in ProevenBoom.Items)
                                {
                                    string Project1 = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, Waterschap.Header.ToString());

                                    foreach (TreeViewItem Map in Waterschap.Items)
                                    {
                                        string Project2 = Path.Combine(Project1, Map.Header.ToString());

                                        if (Project2.Equals(Locatie.Pad))
                                        {
                                            Waterschap.FontWeight = FontWeights.SemiBold;
                                            Map.FontWeight = FontWeights.SemiBold;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
