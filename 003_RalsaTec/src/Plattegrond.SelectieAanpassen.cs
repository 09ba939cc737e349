/*
 * Redraws the outlines of floor-plan cells when a selection of provision groups changes. Cells of
 * the previously selected groups get a thin grey outline, and cells of the newly selected groups
 * get a thick black one. Each cell gets a border only on the sides where the group's shape ends,
 * so every group is drawn as one outlined region rather than a grid of boxes. The matching cell on
 * the plan level of the group's first cell is updated, and so is a same-position cell on another
 * level, which takes the outline as its hatching border.
 */
using System;
using System.Linq;
using System.Windows;
using System.IO.Compression;
using System.Data;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using MahApps.Metro.Controls.Dialogs;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Media;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for Plattegrond.xaml
    /// </summary>
    public partial class Plattegrond : INotifyPropertyChanged
    {
        /// <summary>
        /// The old groups are restyled first and the new ones second. A group in both sets
        /// therefore ends with the thick selected style.
        /// </summary>
        private void PlattegrondSelectieAanpassen(ObservableCollection<VoorzieningGroep> SelectieOudGroep, ObservableCollection<VoorzieningGroep> SelectieNieuwGroep)
        {
            // When the plan is in Berging mode the method returns without changing any cell.
            if (!ViewModel.Input.Plattegrond.Berging)
            {
                // A null old selection is skipped, so the first selection can be drawn with
                // nothing to reset.
                if(SelectieOudGroep != null)
                {
                    foreach (VoorzieningGroep SelectieOud in SelectieOudGroep)
                    {
                        foreach (PlattegrondRechthoek SelectieRechthoek in SelectieOud.Rechthoeken)
                        {
                            // The level of the group's first cell is used for every cell in the
                            // group, which assumes a group lies on a single level.
                            PlattegrondRechthoek AanpassenRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(SelectieOud.Rechthoeken[0].Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).FirstOrDefault();
                            // This takes the first cell at the same row and column on any other
                            // level; that cell carries the hatching outline.
                            PlattegrondRechthoek ArcheringRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => !Parameter.Niveau.Equals(SelectieOud.Rechthoeken[0].Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).FirstOrDefault();
                            // The thickness starts at zero on all sides, and only the edges found
                            // below are set.
                            Thickness RandInstelling = new Thickness(0);
                            // A side gets a border when the cell is on the grid edge, or when the
                            // first group owning the neighbouring cell on the same level is not
                            // this group. It also gets one when no group owns that neighbour,
                            // because FirstOrDefault then yields null.
                            if (SelectieRechthoek.Rij.Equals(0) || SelectieOud != ViewModel.Input.VoorzieningGroepen.Where(SubParameter => SubParameter.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(SelectieRechthoek.Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij - 1) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).Count() > 0).FirstOrDefault())
                            {
                                RandInstelling.Top = 1;
                            }
                            // The bottom edge is row AantalRijen - 1. For example, with 5 rows, a
                            // cell in row 4 always gets a bottom border.
                            if (SelectieRechthoek.Rij.Equals(ViewModel.Input.Plattegrond.AantalRijen - 1) || SelectieOud != ViewModel.Input.VoorzieningGroepen.Where(SubParameter => SubParameter.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(SelectieRechthoek.Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij + 1) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).Count() > 0).FirstOrDefault())
                            {
                                RandInstelling.Bottom = 1;
                            }
                            // The left check mirrors the top check, using column 0 and the cell at
                            // Kolom - 1.
                            if (SelectieRechthoek.Kolom.Equals(0) || SelectieOud != ViewModel.Input.VoorzieningGroepen.Where(SubParameter => SubParameter.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(SelectieRechthoek.Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom - 1)).Count() > 0).FirstOrDefault())
                            {
                                RandInstelling.Left = 1;
                            }
                            // Example: in a 4-column grid, a cell at row 0, column 2 whose bottom
                            // and right neighbours are in this group and whose left neighbour is
                            // in another group gets Top and Left set to 1, giving
                            // Thickness(1,1,0,0).
                            if (SelectieRechthoek.Kolom.Equals(ViewModel.Input.Plattegrond.AantalKolommen - 1) || SelectieOud != ViewModel.Input.VoorzieningGroepen.Where(SubParameter => SubParameter.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(SelectieRechthoek.Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom + 1)).Count() > 0).FirstOrDefault())
                            {
                                RandInstelling.Right = 1;
                            }
                            // The same thickness goes on the group's own cell object and on the
                            // plan cell, so both stay in step.
                            SelectieRechthoek.Rand = RandInstelling;
                            AanpassenRechthoek.Rand = RandInstelling;
                            // Deselected cells get a mid-grey outline, which sets them apart from
                            // the black used for the current selection below.
                            AanpassenRechthoek.RandKleur = (SolidColorBrush)new BrushConverter().ConvertFrom(@"#FF727272");
                            // The plan cell takes the group's Alpha, so the fill opacity follows
                            // the group.
                            AanpassenRechthoek.Alpha = SelectieOud.Alpha;
                            // The other-level cell gets the outline as ArceringRand and in the
                            // same grey, matching the main cell.
                            ArcheringRechthoek.ArceringRand = RandInstelling;
                            ArcheringRechthoek.RandKleur = (SolidColorBrush)new BrushConverter().ConvertFrom(@"#FF727272");
                        }
                    }
                }
                // This pass is the same as the one above, except that it uses width 3 and black.
                foreach (VoorzieningGroep SelectieNieuw in SelectieNieuwGroep)
                {
                    foreach (PlattegrondRechthoek SelectieRechthoek in SelectieNieuw.Rechthoeken)
                    {
                        PlattegrondRechthoek AanpassenRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(SelectieNieuw.Rechthoeken[0].Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).FirstOrDefault();
                        PlattegrondRechthoek ArcheringRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => !Parameter.Niveau.Equals(SelectieNieuw.Rechthoeken[0].Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).FirstOrDefault();
                        Thickness RandInstelling = new Thickness(0);
                        // The neighbour test is the same as for the old groups, so a cell's
                        // outline sides match between both passes and only width and colour
                        // differ.
                        if (SelectieRechthoek.Rij.Equals(0) || SelectieNieuw != ViewModel.Input.VoorzieningGroepen.Where(SubParameter => SubParameter.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(SelectieRechthoek.Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij - 1) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).Count() > 0).FirstOrDefault())
                        {
                            RandInstelling.Top = 3;
                        }
                        if (SelectieRechthoek.Rij.Equals(ViewModel.Input.Plattegrond.AantalRijen - 1) || SelectieNieuw != ViewModel.Input.VoorzieningGroepen.Where(SubParameter => SubParameter.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(SelectieRechthoek.Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij + 1) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).Count() > 0).FirstOrDefault())
                        {
                            RandInstelling.Bottom = 3;
                        }
                        if (SelectieRechthoek.Kolom.Equals(0) || SelectieNieuw != ViewModel.Input.VoorzieningGroepen.Where(SubParameter => SubParameter.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(SelectieRechthoek.Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom - 1)).Count() > 0).FirstOrDefault())
                        {
                            RandInstelling.Left = 3;
                        }
                        if (SelectieRechthoek.Kolom.Equals(ViewModel.Input.Plattegrond.AantalKolommen - 1) || SelectieNieuw != ViewModel.Input.VoorzieningGroepen.Where(SubParameter => SubParameter.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(SelectieRechthoek.Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom + 1)).Count() > 0).FirstOrDefault())
                        {
                            RandInstelling.Right = 3;
                        }
                        SelectieRechthoek.Rand = RandInstelling;
                        AanpassenRechthoek.Rand = RandInstelling;
                        // Selected cells use opaque black. Because this pass runs last, it
                        // overrides the grey set above for any shared cell.
                        AanpassenRechthoek.RandKleur = (SolidColorBrush)new BrushConverter().ConvertFrom(@"#FF000000");
                        AanpassenRechthoek.Alpha = SelectieNieuw.Alpha;
                        ArcheringRechthoek.ArceringRand = RandInstelling;
                        ArcheringRechthoek.RandKleur = (SolidColorBrush)new BrushConverter().ConvertFrom(@"#FF000000");
                    }
                }
            }
        }
    }
}
