/*
 * Draws the grid of Plattegrond onto one of two canvases and lets the user create, edit and delete
 * facility groups (VoorzieningGroep) built from selected grid cells. PlattegrondTekenen fills a
 * level's canvas once with one bound Border per PlattegrondRechthoek plus grid lines, so later
 * changes to a rectangle's colour, border, tooltip or z-order reach the screen through data
 * binding rather than a redraw. Creating and editing copy selected cells into a group through a
 * dialog, then recompute size parameters of the group's facilities from the cell count and
 * RasterLengte. Deleting removes the group's facilities and shifts the facility indexes held by
 * surfaces and destination parameters. All handlers work on ViewModel.Input and the shared
 * Plattegrond.Selectie, and after a change they redraw section lines and destinations and pass the
 * change to MainWindow.Window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using MahApps.Metro.Controls.Dialogs;

namespace RalsaTec
{
    public partial class Plattegrond
    {
        /// <summary>
        /// Handles a canvas event for one level: PlattegrondCanvas is level 0 and
        /// PlattegrondOndergrondsCanvas is level 1. The PlattegrondGetekend flag for that level
        /// makes the drawing happen once. It is set only after a draw with a positive size, so an
        /// event that arrives while the canvas still has zero width or height leaves the flag
        /// false, and a later event draws it.
        /// </summary>
        private void PlattegrondTekenen(object sender, System.EventArgs e)
        {
            if (ViewModel != null)
            {
                if (sender is Canvas)
                {
                    int Niveau = -1;
                    if ((Canvas)sender == PlattegrondCanvas)
                    {
                        Niveau = 0;
                    }
                    else if ((Canvas)sender == PlattegrondOndergrondsCanvas)
                    {
                        Niveau = 1;
                    }
                    // Children are cleared before drawing so that cells and lines are not stacked
                    // on top of earlier content.
                    if (PlattegrondGetekend[Niveau] == false)
                    {
                        ((Canvas)sender).Children.Clear();
                        double Width = ((Canvas)sender).ActualWidth;
                        double Height = ((Canvas)sender).ActualHeight;
                        // ActualWidth and ActualHeight are zero before layout. Drawing at that
                        // point would give zero-size cells, so the draw waits for a later event.
                        if ((Width > 0) && (Height > 0))
                        {
                            // CellVar names the Input.Plattegrond property that each cell's fill
                            // and border bindings read for this level: level 0 reads
                            // OndergrondseLaag and level 1 reads BovengrondseLaag. The switch
                            // compares the level as text, so any other level leaves CellVar empty.
                            string CellVar = string.Empty;
                            switch (Convert.ToString(Niveau))
                            {
                                case "0":
                                    {
                                        CellVar = "OndergrondseLaag";
                                        break;
                                    }
                                case "1":
                                    {
                                        CellVar = "BovengrondseLaag";
                                        break;
                                    }
                            }
                            // Only rectangles whose Niveau matches this canvas get a cell. Each
                            // cell is 1/AantalKolommen of the canvas width and 1/AantalRijen of
                            // its height. For example, an 800 by 600 canvas with 20 columns and 15
                            // rows gives cells of 40 by 40.
                            foreach (var Plattegrond in ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau == Niveau))
                            {
                                Border Cell = new Border()
                                {
                                    Width = Width / ViewModel.Input.Plattegrond.AantalKolommen,
                                    Height = Height / ViewModel.Input.Plattegrond.AantalRijen,
                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                    SnapsToDevicePixels = false,
                                    UseLayoutRounding = false,
                                };
                                // Position is the fraction of the grid before this cell times the
                                // canvas size, so Kolom 5 of 20 on an 800-wide canvas gives left
                                // 200. The cast to double avoids integer division, which would
                                // round every fraction below 1 down to 0.
                                Canvas.SetTop(Cell, Plattegrond.Rij / (double)ViewModel.Input.Plattegrond.AantalRijen * Height);
                                Canvas.SetLeft(Cell, Plattegrond.Kolom / (double)ViewModel.Input.Plattegrond.AantalKolommen * Width);
                                // Aliased edge mode draws cell edges without anti-aliasing.
                                // Together with pixel snapping and layout rounding turned off,
                                // adjacent cells at fractional positions meet without a blended
                                // edge.
                                RenderOptions.SetEdgeMode(Cell, EdgeMode.Aliased);
                                // KleurConverter receives its values by position: Alpha, Kleur,
                                // Arcering, the level property named by CellVar, and then the cell
                                // width and height. Reordering the Bindings.Add calls changes what
                                // the converter sees.
                                MultiBinding CellBrush = new MultiBinding()
                                {
                                    Converter = new KleurConverter(),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                };
                                CellBrush.Bindings.Add(new Binding()
                                {
                                    Source = Plattegrond,
                                    Path = new PropertyPath("Alpha"),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                });
                                CellBrush.Bindings.Add(new Binding()
                                {
                                    Source = Plattegrond,
                                    Path = new PropertyPath("Kleur"),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                });
                                Binding CellBorderBrush = new Binding()
                                {
                                    Source = Plattegrond,
                                    Path = new PropertyPath("RandKleur"),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                };
                                Binding CellHatchFill = new Binding()
                                {
                                    Source = Plattegrond,
                                    Path = new PropertyPath("Arcering"),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                };
                                Binding CellHatchBorderBrush = new Binding()
                                {
                                    Source = Plattegrond,
                                    Path = new PropertyPath("ArceringRand"),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                };
                                // This binding has no Source, so it resolves against the Border's
                                // inherited DataContext, which has to expose Input.Plattegrond.
                                // The same Binding object feeds both the fill multibinding and the
                                // border-thickness multibinding.
                                Binding Path = new Binding()
                                {
                                    Path = new PropertyPath("Input.Plattegrond." + CellVar),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                };
                                Binding RectangleBorderBrush = new Binding()
                                {
                                    Source = Plattegrond,
                                    Path = new PropertyPath("Rand"),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                };
                                CellBrush.Bindings.Add(CellHatchFill);
                                CellBrush.Bindings.Add(Path);
                                // Cell width and height are passed as constant sources computed at
                                // draw time, so the converter does not see later canvas resizes.
                                CellBrush.Bindings.Add(new Binding()
                                {
                                    Source = Width / ViewModel.Input.Plattegrond.AantalKolommen
                                });
                                CellBrush.Bindings.Add(new Binding()
                                {
                                    Source = Height / ViewModel.Input.Plattegrond.AantalRijen
                                });
                                // RandConverter receives Rand, ArceringRand and the level
                                // property, in that order, and produces the border thickness. The
                                // border colour comes separately, from RandKleur.
                                MultiBinding CellBorder = new MultiBinding()
                                {
                                    Converter = new RandConverter(),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                };
                                CellBorder.Bindings.Add(RectangleBorderBrush);
                                CellBorder.Bindings.Add(CellHatchBorderBrush);
                                CellBorder.Bindings.Add(Path);
                                Binding Tooltip = new Binding()
                                {
                                    Source = Plattegrond,
                                    Path = new PropertyPath("Tooltip"),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                };
                                Binding ZIndex = new Binding()
                                {
                                    Source = Plattegrond,
                                    Path = new PropertyPath("ZIndex"),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                };
                                // ZIndex is bound per rectangle, while the grid lines get a fixed
                                // ZIndex of 1. The rectangle's value therefore decides whether its
                                // cell draws above or below the lines.
                                Cell.SetBinding(Border.BackgroundProperty, CellBrush);
                                Cell.SetBinding(ToolTipProperty, Tooltip);
                                Cell.SetBinding(Border.BorderBrushProperty, CellBorderBrush);
                                Cell.SetBinding(Border.BorderThicknessProperty, CellBorder);
                                Cell.SetBinding(Panel.ZIndexProperty, ZIndex);
                                // Cells and grid lines share the same preview mouse handlers, so
                                // pressing or releasing on a line still starts or ends a
                                // selection.
                                Cell.PreviewMouseDown += PlattegrondSelectieStart;
                                Cell.PreviewMouseUp += PlattegrondSelectieEind;
                                ((Canvas)sender).Children.Add(Cell);
                            }
                            // Draws AantalRijen - 1 horizontal lines at the inner row boundaries
                            // only; the canvas edges get no line. With 15 rows on a 600-high
                            // canvas, the lines sit at y = 40, 80 and so on up to 560.
                            for (int i = 1, loopTo = ViewModel.Input.Plattegrond.AantalRijen - 1; i <= loopTo; i++)
                            {
                                Line Line = new Line()
                                {
                                    Stroke = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5"),
                                    StrokeStartLineCap = PenLineCap.Square,
                                    StrokeEndLineCap = PenLineCap.Square,
                                    StrokeThickness = 1d,
                                    X1 = 0d,
                                    X2 = Width,
                                    Y1 = i / (double)ViewModel.Input.Plattegrond.AantalRijen * Height,
                                    Y2 = i / (double)ViewModel.Input.Plattegrond.AantalRijen * Height
                                };
                                Panel.SetZIndex(Line, 1);
                                RenderOptions.SetEdgeMode(Line, EdgeMode.Aliased);
                                Line.PreviewMouseDown += PlattegrondSelectieStart;
                                Line.PreviewMouseUp += PlattegrondSelectieEind;
                                ((Canvas)sender).Children.Add(Line);
                            }
                            // Vertical lines are placed the same way, at the inner column
                            // boundaries.
                            for (int j = 1, loopTo1 = ViewModel.Input.Plattegrond.AantalKolommen - 1; j <= loopTo1; j++)
                            {
                                Line Line = new Line()
                                {
                                    Stroke = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5"),
                                    StrokeStartLineCap = PenLineCap.Square,
                                    StrokeEndLineCap = PenLineCap.Square,
                                    StrokeThickness = 1d,
                                    X1 = j / (double)ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                    X2 = j / (double)ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                    Y1 = 0d,
                                    Y2 = Height
                                };
                                Panel.SetZIndex(Line, 1);
                                RenderOptions.SetEdgeMode(Line, EdgeMode.Aliased);
                                Line.PreviewMouseDown += PlattegrondSelectieStart;
                                Line.PreviewMouseUp += PlattegrondSelectieEind;
                                ((Canvas)sender).Children.Add(Line);
                            }
                            // After the cells and lines are in place, the section lines, the fill
                            // of every facility group and the destinations are drawn. The flag is
                            // set last, after these calls.
                            DoorsnedenLijnenTekenen(sender, e);
                            PlattegrondGroepVullen(ViewModel.Input.VoorzieningGroepen);
                            BestemmingenTekenen();
                            PlattegrondGetekend[Niveau] = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets Cancel on every call, so any close request routed here is refused and the window
        /// object stays available.
        /// </summary>
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Creates a facility group from the selected cells. The level comes from the first
        /// selected rectangle, and only selected rectangles on that level are copied into the
        /// group, so selected cells on the other level are ignored. With nothing selected, a
        /// message asks the user to select an area instead.
        /// </summary>
        private void VoorzieningGroepAanmaken(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // At least one rectangle must be selected. Without this check, FirstOrDefault
                // below would yield null.
                if (ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Selectie).Count() > 0)
                {
                    int Niveau = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Selectie).FirstOrDefault().Niveau;
                    NieuwVoorzieningGroep NieuweVoorzieningGroep = new NieuwVoorzieningGroep(Niveau)
                    {
                        DataContext = DataContext,
                        Owner = this
                    };
                    // Nothing changes unless the dialog returns true. Cancelling leaves the grid
                    // and the selection as they were.
                    if (NieuweVoorzieningGroep.ShowDialog().Value)
                    {
                        Canvas PlattegrondNiveauCanvas = null;
                        if (Niveau.Equals(0))
                        {
                            PlattegrondNiveauCanvas = PlattegrondCanvas;
                        }
                        else if (Niveau.Equals(1))
                        {
                            PlattegrondNiveauCanvas = PlattegrondOndergrondsCanvas;
                        }
                        VoorzieningGroep Groep = NieuweVoorzieningGroep.VoorzieningGroep;
                        // The previous selection collection is kept before Selectie is replaced,
                        // so the groups that were selected can be redrawn afterwards.
                        ObservableCollection<VoorzieningGroep> LastSelection = ViewModel.Input.Plattegrond.Selectie;
                        foreach (PlattegrondRechthoek Plattegrond in ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Niveau) && Parameter.Selectie))
                        {
                            // The group gets new rectangle objects carrying only level, row and
                            // column. Selection flags and styling on the grid's own rectangles are
                            // therefore not shared with the group.
                            Groep.Rechthoeken.Add(new PlattegrondRechthoek()
                            {
                                Niveau = Plattegrond.Niveau,
                                Rij = Plattegrond.Rij,
                                Kolom = Plattegrond.Kolom
                            });
                        }
                        // After the group is registered with MainWindow.Window, its area
                        // parameters are filled from its cell count, and it becomes the single
                        // selected group.
                        MainWindow.Window.VoorzieningGroepToevoegen(Groep, null);
                        VoorzieningGroepOppervlakBerekenen(Groep);
                        ViewModel.Input.Plattegrond.Geselecteerd = true;
                        ViewModel.Input.Plattegrond.MultiGeselecteerd = false;
                        ViewModel.Input.Plattegrond.Selectie = new ObservableCollection<VoorzieningGroep>
                        {
                            Groep
                        };
                        // Both the old and the new selection go through PlattegrondGroepVullen, so
                        // each is redrawn after the selection change.
                        PlattegrondGroepVullen(LastSelection);
                        PlattegrondGroepVullen(ViewModel.Input.Plattegrond.Selectie);
                        DoorsnedenLijnenTekenen(sender, e);
                        BestemmingenTekenen();
                        // Selects the item that matches the new group by its position in
                        // VoorzieningGroepen.
                        GegevensControlPlattegrond.SelectedIndex = ViewModel.Input.VoorzieningGroepen.IndexOf(Groep);
                        // The simulation is updated and saved only while it is active.
                        if (MainWindow.Window.SimulatieActief)
                        {
                            MainWindow.Window.SimulatieWijziging(sender, e);
                            MainWindow.Window.SimulatieOpslaan(sender, e);
                        }
                    }
                }
                else
                {
                    // ShowMessage is started without being awaited, so the handler returns while
                    // the message is still shown.
                    ShowMessage("ONDERDEEL AANMAKEN", "Selecteer een gebied in de plattegrond.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// A drawn or imported group gets its area as when its cells change: the cell count times
        /// RasterLengte squared, for afv_opp and ref_opp alike.
        /// </summary>
        private void VoorzieningGroepOppervlakBerekenen(VoorzieningGroep Groep)
        {
            // When RasterLengte is null, the lifted comparison is false, so .Value below is read
            // only when it holds a positive number. For example, 12 cells with RasterLengte 0.5
            // give 12 × 0.5 × 0.5 = 3, stored as "3". The invariant culture keeps a decimal point,
            // so 0.25 is written "0.25" whatever the system locale.
            if (ViewModel.Input.Plattegrond.RasterLengte > 0)
            {
                foreach (Parameter Oppervlak in Groep.Voorzieningen.SelectMany(Parameter => Parameter.Parameters).Where(Parameter => Parameter.Naam.Equals("afv_opp") || Parameter.Naam.Equals("ref_opp")))
                {
                    Oppervlak.Double = (Groep.Rechthoeken.Count * ViewModel.Input.Plattegrond.RasterLengte.Value * ViewModel.Input.Plattegrond.RasterLengte.Value).ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Edits the cells of the first selected group. Selectie must hold at least one group,
        /// because every step reads Selectie[0]. The dialog receives a copy of the grid and of the
        /// group, and the live group changes only after the dialog returns true.
        /// </summary>
        private void VoorzieningGroepWijzigen(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // The grid copy gets fresh rectangles with only level, row and column, so
                // selecting cells in the dialog does not touch the grid's own rectangles.
                // Selectie, however, is passed as the same collection and is not copied.
                PlattegrondInstellingen PlattegrondTemp = new PlattegrondInstellingen
                {
                    AantalRijen = ViewModel.Input.Plattegrond.AantalRijen,
                    AantalKolommen = ViewModel.Input.Plattegrond.AantalKolommen,
                    Selectie = ViewModel.Input.Plattegrond.Selectie,
                    Rechthoeken = new ObservableCollection<PlattegrondRechthoek>()
                };
                foreach (var Rechthoek in ViewModel.Input.Plattegrond.Rechthoeken)
                {
                    PlattegrondTemp.Rechthoeken.Add(new PlattegrondRechthoek()
                    {
                        Niveau = Rechthoek.Niveau,
                        Rij = Rechthoek.Rij,
                        Kolom = Rechthoek.Kolom
                    });
                }
                // The group copy puts the group's existing rectangle objects, not copies, into a
                // new collection.
                VoorzieningGroep Groep = new VoorzieningGroep()
                {
                    Omschrijving = ViewModel.Input.Plattegrond.Selectie[0].Omschrijving,
                    Groep = ViewModel.Input.Plattegrond.Selectie[0].Groep,
                    Alpha = ViewModel.Input.Plattegrond.Selectie[0].Alpha,
                    Rechthoeken = new ObservableCollection<PlattegrondRechthoek>()
                };
                foreach (var Rechthoek in ViewModel.Input.Plattegrond.Selectie[0].Rechthoeken)
                {
                    Groep.Rechthoeken.Add(Rechthoek);
                }
                WijzigVoorzieningGroep GroepWijzigen = new WijzigVoorzieningGroep(PlattegrondTemp, Groep)
                {
                    DataContext = DataContext,
                    Owner = this
                };
                bool? Resultaat = GroepWijzigen.ShowDialog();
                if (Resultaat.Value)
                {
                    // The level chosen in the dialog decides which of the dialog's selected
                    // rectangles become the group's new cells. The old cells are cleared from the
                    // drawing through PlattegrondGroepLegen before the rectangle list is emptied.
                    int Niveau = GroepWijzigen.PlattegrondNiveauControl.SelectedIndex;
                    PlattegrondGroepLegen(ViewModel.Input.Plattegrond.Selectie);
                    ViewModel.Input.Plattegrond.Selectie[0].Rechthoeken.Clear();
                    foreach (var Rechthoek in GroepWijzigen.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Niveau) && Parameter.Selectie))
                    {
                        ViewModel.Input.Plattegrond.Selectie[0].Rechthoeken.Add(new PlattegrondRechthoek()
                        {
                            Niveau = Rechthoek.Niveau,
                            Rij = Rechthoek.Rij,
                            Kolom = Rechthoek.Kolom
                        });
                    }
                    // Recomputes the size parameters of each facility attached to the edited
                    // group. A parameter is written only when it is visible and RasterLengte is
                    // positive.
                    foreach (var Voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(ViewModel.Input.Plattegrond.Selectie[0])))
                    {
                        foreach (var Parameter in Voorziening.Parameters)
                        {
                            if (ViewModel.Input.Plattegrond.RasterLengte != null && ViewModel.Input.Plattegrond.RasterLengte > 0 && ViewModel.Input.Plattegrond.RasterLengte != null)
                            {
                                if (Parameter.Naam.Equals("afv_opp"))
                                {
                                    if (Parameter.Zichtbaar)
                                    {
                                        // Area is the cell count times RasterLengte squared,
                                        // computed the same way as in
                                        // VoorzieningGroepOppervlakBerekenen, and ref_opp receives
                                        // the same text.
                                        Parameter.Double = Convert.ToString((ViewModel.Input.Plattegrond.Selectie[0].Rechthoeken.Count * ViewModel.Input.Plattegrond.RasterLengte.Value * ViewModel.Input.Plattegrond.RasterLengte.Value), CultureInfo.InvariantCulture);
                                        Voorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = Parameter.Double;
                                    }
                                }
                                // Length uses the larger of two counts: the distinct rows and the
                                // distinct columns among the cells. For example, cells in rows 2
                                // to 4 and columns 5 to 10 give 3 rows and 6 columns, so with
                                // RasterLengte 0.5 the length is 6 × 0.5 × 1000 = 3000. Rows are
                                // counted, not spanned: cells only in rows 1 and 5 count as 2
                                // rows.
                                if (Parameter.Naam.Equals("elm_len") || Parameter.Naam.Equals("elm_len2"))
                                {
                                    if (Parameter.Zichtbaar)
                                    {
                                        List<int> NewRijen = new List<int>();
                                        List<int> NewKolommen = new List<int>();
                                        foreach (var item in ViewModel.Input.Plattegrond.Selectie[0].Rechthoeken)
                                        {
                                            if (!NewRijen.Contains(item.Rij))
                                            {
                                                NewRijen.Add(item.Rij);
                                            }
                                            if (!NewKolommen.Contains(item.Kolom))
                                            {
                                                NewKolommen.Add(item.Kolom);
                                            }
                                        }
                                        double Count = 0;
                                        if (NewRijen.Count > NewKolommen.Count)
                                        {
                                            Count = NewRijen.Count;
                                        }
                                        else
                                        {
                                            Count = NewKolommen.Count;
                                        }
                                        Count = (Count * ViewModel.Input.Plattegrond.RasterLengte.Value) * 1000d;
                                        Parameter.Double = Convert.ToString(Count, CultureInfo.InvariantCulture);
                                    }
                                }
                                // Width uses the smaller count, so the same cells give 3 × 0.5 ×
                                // 1000 = 1500. When the two counts are equal, the column count is
                                // used, which gives the same number.
                                if (Parameter.Naam.Equals("elm_bre") || Parameter.Naam.Equals("elm_bre2"))
                                {
                                    if (Parameter.Zichtbaar)
                                    {
                                        List<int> NewRijen = new List<int>();
                                        List<int> NewKolommen = new List<int>();
                                        foreach (var item in ViewModel.Input.Plattegrond.Selectie[0].Rechthoeken)
                                        {
                                            if (!NewRijen.Contains(item.Rij))
                                            {
                                                NewRijen.Add(item.Rij);
                                            }
                                            if (!NewKolommen.Contains(item.Kolom))
                                            {
                                                NewKolommen.Add(item.Kolom);
                                            }
                                        }
                                        double Count = 0;
                                        if (NewRijen.Count < NewKolommen.Count)
                                        {
                                            Count = NewRijen.Count;
                                        }
                                        else
                                        {
                                            Count = NewKolommen.Count;
                                        }
                                        Count = (Count * ViewModel.Input.Plattegrond.RasterLengte.Value) * 1000d;
                                        Parameter.Double = Convert.ToString(Count, CultureInfo.InvariantCulture);
                                    }
                                }
                            }
                        }
                    }
                    // Only the selection's fill is redrawn here, along with the section lines and
                    // the destinations.
                    DoorsnedenLijnenTekenen(sender, e);
                    PlattegrondGroepVullen(ViewModel.Input.Plattegrond.Selectie);
                    BestemmingenTekenen();
                    // The ovl parameter holds a facility index. Every facility whose ovl points at
                    // the first facility of the edited group gets its overflow length
                    // recalculated, and then that first facility itself is recalculated.
                    foreach (var Voorziening in ViewModel.Input.Voorzieningen)
                    {
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault() != null)
                        {
                            int? Vergelijking = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int;
                            if (Vergelijking.Equals(ViewModel.Input.Voorzieningen.IndexOf(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(ViewModel.Input.Plattegrond.Selectie[0])).FirstOrDefault())))
                            {
                                OverloopLengteBerekenen(Voorziening);
                            }
                        }
                    }
                    OverloopLengteBerekenen(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(ViewModel.Input.Plattegrond.Selectie[0])).FirstOrDefault());
                    // Unlike creation, an edit passes the change to the simulation and saves it
                    // without checking SimulatieActief.
                    MainWindow.Window.SimulatieWijziging(sender, e);
                    MainWindow.Window.SimulatieOpslaan(sender, e);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation first, using "onderdeel" for one group and "onderdelen" for more,
        /// then deletes every selected group. A null selection does nothing.
        /// </summary>
        private async void VoorzieningGroepenVerwijderen(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                if (ViewModel.Input.Plattegrond.Selectie != null)
                {
                    int Aantal = ViewModel.Input.Plattegrond.Selectie.Count;
                    string AantalString = "onderdeel";
                    if (Aantal > 1)
                    {
                        AantalString = "onderdelen";
                    }
                    MessageDialogResult VerwijderenDoorgaan = await ShowMessage(AantalString.ToUpper() + " VERWIJDEREN", "U staat op het punt " + Aantal + " " + AantalString + " te verwijderen." + Environment.NewLine + Environment.NewLine + "Wilt u doorgaan?", MessageDialogStyle.AffirmativeAndNegative);
                    if (VerwijderenDoorgaan.Equals(MessageDialogResult.Affirmative))
                    {
                        // The selection's drawing is cleared while its groups still exist, before
                        // they are removed.
                        PlattegrondGroepLegen(ViewModel.Input.Plattegrond.Selectie);
                        foreach (var Selectie in ViewModel.Input.Plattegrond.Selectie)
                        {
                            VoorzieningGroepVerwijderen(Selectie);
                        }
                        // After the removal nothing is selected, so the control's index and the
                        // selection flags are reset, and Selectie becomes a new empty collection.
                        GegevensControlPlattegrond.SelectedIndex = -1;
                        // Forces a full garbage collection after the removals and waits for
                        // pending finalizers.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        ViewModel.Input.Plattegrond.Geselecteerd = false;
                        ViewModel.Input.Plattegrond.MultiGeselecteerd = false;
                        ViewModel.Input.Plattegrond.Selectie = new ObservableCollection<VoorzieningGroep>();
                        // The simulation is updated and saved before the section lines and
                        // destinations are redrawn.
                        MainWindow.Window.SimulatieWijziging(sender, e);
                        MainWindow.Window.SimulatieOpslaan(sender, e);
                        DoorsnedenLijnenTekenen(sender, e);
                        BestemmingenTekenen();
                    }
                }
            }
        }

        /// <summary>
        /// Removes one group and everything that refers to it. The group's facilities are copied
        /// into a snapshot first, so removing them from Voorzieningen does not disturb the loop.
        /// Voorzieningen and VoorzieningGegevens are removed at the same index, which keeps the two
        /// lists aligned entry for entry.
        /// </summary>
        private void VoorzieningGroepVerwijderen(VoorzieningGroep Groep)
        {
            ObservableCollection<Voorziening> CurrentGroepVoorzieningen = new ObservableCollection<Voorziening>(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(Groep)));
            // These are the names of parameters that hold the index of another facility, so each
            // one has to be renumbered after a facility is removed.
            List<string> Bestemmings = new List<string>()
            {
                "led",
                "led2",
                "drl",
                "drl2",
                "ovl",
                "wos"
            };
            foreach (var VerwijderVoorziening in CurrentGroepVoorzieningen)
            {
                // The index is looked up again on each pass, so removals made earlier in this loop
                // are taken into account.
                int VoorzieningIndex = ViewModel.Input.Voorzieningen.IndexOf(VerwijderVoorziening);
                ViewModel.Input.Voorzieningen.RemoveAt(VoorzieningIndex);
                ViewModel.Input.VoorzieningGegevens.RemoveAt(VoorzieningIndex);
                // Surfaces refer to a facility by its index. The index is taken before removal and
                // matches the removed facility; surfaces of the facilities after it move down one.
                var CurrentVoorzieningOppervlaken = new ObservableCollection<Oppervlak>(ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Voorziening.Equals(VoorzieningIndex)));
                foreach (var Oppervlak in CurrentVoorzieningOppervlaken)
                {
                    ViewModel.Input.Oppervlakken.Remove(Oppervlak);
                }
                foreach (var Oppervlak in ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Voorziening > VoorzieningIndex))
                {
                    Oppervlak.Voorziening -= 1;
                }
                // For every remaining facility that has such a parameter, a reference to the
                // removed facility is pointed at the facility itself, using its index after the
                // removal. A reference above the removed index drops by one. For example, after
                // removing index 3, a facility now at index 4 with ovl 3 gets ovl 4, a value of 7
                // becomes 6, and a value of 2 stays 2.
                foreach (var Bestemming in Bestemmings)
                {
                    foreach (var Voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Where(SubParameter => SubParameter.Naam.Equals(Bestemming)).FirstOrDefault() != null))
                    {
                        int TempBestemming = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemming)).FirstOrDefault().Int.Value;
                        if (TempBestemming.Equals(VoorzieningIndex))
                        {
                            TempBestemming = ViewModel.Input.Voorzieningen.IndexOf(Voorziening);
                        }
                        else if (TempBestemming > VoorzieningIndex)
                        {
                            TempBestemming -= 1;
                        }
                        Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemming)).FirstOrDefault().Int = TempBestemming;
                    }
                }
            }
            // Every Gebied loses this group. A Gebied left with no groups is collected and then
            // removed in a separate loop, because removing from Gebieden while the query
            // enumerates it would throw.
            ObservableCollection<Gebied> VerwijderGebieden = new ObservableCollection<Gebied>();
            foreach (var Gebied in ViewModel.Input.Gebieden.Where(Parameter => Parameter.Groepen.Contains(Groep)))
            {
                Gebied.Groepen.Remove(Groep);
                if (Gebied.Groepen.Count.Equals(0))
                {
                    VerwijderGebieden.Add(Gebied);
                }
            }
            foreach (var VerwijderGebied in VerwijderGebieden)
            {
                ViewModel.Input.Gebieden.Remove(VerwijderGebied);
            }
            // The item is removed from GegevensControlPlattegrond at the group's index. That index
            // must be read before the group leaves VoorzieningGroepen, since IndexOf would return
            // -1 afterwards.
            GegevensControlPlattegrond.Items.RemoveAt(ViewModel.Input.VoorzieningGroepen.IndexOf(Groep));
            ViewModel.Input.VoorzieningGroepen.Remove(Groep);
            // The relation table is rebuilt last, after the facilities, surfaces, Gebied entries
            // and the group itself have been removed.
            RelatieTabelAanmaken();
        }
    }
}
