/*
 * Draws the destination arrows on the floor plan. For every group of voorzieningen, each
 * configured destination (lediging, extra lediging, afvoer, overstort, uitwisselen) that lies in a
 * different group and in a directly adjacent grid cell gets a coloured line and a triangular
 * arrowhead on the ground-level or underground canvas. BestemmingenTekenen first clears the shapes
 * drawn on an earlier call, recognised by their brush, so it can be called again to rebuild the
 * arrows from scratch. Grid positions come from the rectangles' Rij, Kolom and Niveau and are
 * scaled to the canvas's current size, and each shape's visibility is bound to a boolean on
 * Input.Plattegrond. PlattegrondSelectieEind ends a mouse selection on the plan, clears the
 * selection state and read-only flags for the shown level, and saves the simulation.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalsaTec
{
    public partial class Plattegrond : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Rebuilds all destination arrows. It removes the shapes drawn earlier, then walks every
        /// named group and works out for each destination code whether an arrow goes and where. It
        /// adds a line plus an arrowhead for each side where an origin rectangle touches a
        /// rectangle of the destination group. The canvases must already be laid out, because
        /// coordinates are scaled by ActualWidth and ActualHeight.
        /// </summary>
        public void BestemmingenTekenen()
        {
            // One removal list per level, filled while the canvases are enumerated. The shapes are
            // removed afterwards because changing Children inside the foreach would throw an
            // InvalidOperationException.
            List<UIElement>[] GrafiekObjectenLijst = new List<UIElement>[2] { new List<UIElement>(), new List<UIElement>() };
            // Index 0 is the ground-level canvas and index 1 the underground canvas; the removal
            // lists and both loops below use the same order.
            Canvas[] CanvasLijst = new Canvas[2] { PlattegrondCanvas, PlattegrondOndergrondsCanvas };
            for (int Niveau = 0; Niveau < 2; Niveau++)
            {
                // Every child of both canvases is examined, but only Line and Polygon shapes can
                // qualify for removal.
                foreach (UIElement GrafiekObject in CanvasLijst[Niveau].Children)
                {
                    // The exact runtime type is compared, so subclasses of Line or Polygon are
                    // never collected.
                    if (GrafiekObject.GetType().Equals(typeof(Line)))
                    {
                        // Lines with a square start cap are left in place. The lines this method
                        // adds keep the default flat cap, so they pass this test on the next call.
                        if (!(GrafiekObject as Line).StrokeStartLineCap.Equals(PenLineCap.Square))
                        {
                            // A line is removed only when its stroke is one of the brushes in
                            // BalansGrafiekParameters. Brushes compare by reference, so only
                            // shapes that were given that exact brush object match.
                            if (ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Kleur.Equals((GrafiekObject as Line).Stroke)).FirstOrDefault() != null)
                            {
                                GrafiekObjectenLijst[Niveau].Add(GrafiekObject);
                            }
                        }
                    }
                    if (GrafiekObject.GetType().Equals(typeof(Polygon)))
                    {
                        // Arrowheads are matched on their fill brush the same way. There is no cap
                        // test here, so any polygon filled with one of these brushes is removed.
                        if (ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Kleur.Equals((GrafiekObject as Polygon).Fill)).FirstOrDefault() != null)
                        {
                            GrafiekObjectenLijst[Niveau].Add(GrafiekObject);
                        }
                    }
                }
            }
            // Second pass: removes the collected shapes now that enumeration of Children has
            // finished.
            for(int Niveau = 0; Niveau < 2; Niveau++)
            {
                foreach(UIElement GrafiekObject in GrafiekObjectenLijst[Niveau])
                {
                    CanvasLijst[Niveau].Children.Remove(GrafiekObject);
                }
            }
            // Each group is treated as an origin. Groups whose Omschrijving is null, empty or only
            // white space are skipped and get no arrows.
            foreach(VoorzieningGroep GroepOorsprong in ViewModel.Input.VoorzieningGroepen)
            {
                if(!string.IsNullOrWhiteSpace(GroepOorsprong.Omschrijving))
                {
                    Canvas Canvas = null;
                    // The canvas is picked from the level of the group's first rectangle. Any
                    // level other than ground or underground leaves Canvas null, and the group is
                    // skipped.
                    if (GroepOorsprong.Rechthoeken[0].Niveau.Equals((int)SimulatieNiveau.Begane_grond))
                    {
                        Canvas = PlattegrondCanvas;
                    }
                    else if (GroepOorsprong.Rechthoeken[0].Niveau.Equals((int)SimulatieNiveau.Ondergrond))
                    {
                        Canvas = PlattegrondOndergrondsCanvas;
                    }
                    if(Canvas != null)
                    {
                        double Width = Canvas.ActualWidth;
                        double Height = Canvas.ActualHeight;
                        // Before the canvas has been laid out its actual size is 0, and every
                        // coordinate below would collapse to 0. Nothing is drawn for this group
                        // until the canvas has a size.
                        if(Width > 0 && Height > 0)
                        {
                            // Destination codes, one per arrow kind. Each code is also the name of
                            // the Voorziening parameter that holds the destination index, and the
                            // code plus _aan names its on/off switch.
                            string[] Bestemmingen = new string[] { "led", "led2", "drl", "drl2", "ovl" };
                            // Name of the boolean on Input.Plattegrond that toggles each kind. led
                            // and led2 share Lediging, so one toggle shows or hides both.
                            string[] BestemmingenNaam = new string[] { "Lediging", "Lediging", "Afvoer", "Overstort", "Uitwisselen" };
                            // Colour key per kind, looked up as "Vrz." plus the key in
                            // BalansGrafiekParameters. Entry 4 is overwritten below for overloop,
                            // and the array is created afresh for every group.
                            string[] Kleuren = new string[] { "led", "led", "drl", "drl", "ovl" };
                            for(int Index = 0; Index < Bestemmingen.Length; Index++)
                            {
                                // The same binding object is reused for the line and the arrowhead
                                // of this kind. Its path is resolved against the data context the
                                // shapes inherit from the canvas, and BoolVisibilityConverter
                                // turns the boolean into a Visibility.
                                Binding VisibilityBinding = new Binding
                                {
                                    Path = new PropertyPath("Input.Plattegrond." + BestemmingenNaam[Index]),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Converter = new BoolVisibilityConverter()
                                };
                                // Both values start empty for every kind. A kind is drawn only if
                                // some voorziening of the group supports it and WeergeefLijnen
                                // ends up true.
                                bool WeergeefLijnen = false;
                                Voorziening BestemmingOorsprong = null;
                                // All voorzieningen of the group are scanned. If more than one
                                // supports the same kind, the last one in Input.Voorzieningen
                                // becomes BestemmingOorsprong.
                                foreach (Voorziening Voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(GroepOorsprong)))
                                {
                                    //Belasting. Let op: geen andere functies zijn mogelijk. Er wordt op aanwezigheid gecontroleerd.
                                    if (Voorziening.Onderdeel.LedigingVariabel && Index.Equals(0))
                                    {
                                        // Lediging has no switch parameter, so a voorziening that
                                        // supports it always shows its arrow.
                                        BestemmingOorsprong = Voorziening;
                                        WeergeefLijnen = true;
                                    }

                                    //Belasting. Extra lediging.
                                    if (Voorziening.Onderdeel.ExtraLedigingVariabel && Index.Equals(1))
                                    {
                                        BestemmingOorsprong = Voorziening;
                                        // For extra lediging the led2_aan parameter decides. If
                                        // that parameter is absent, WeergeefLijnen keeps the value
                                        // it already had for this kind, which is false unless an
                                        // earlier voorziening set it.
                                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemmingen[Index] + "_aan")).FirstOrDefault() != null)
                                        {
                                            WeergeefLijnen = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemmingen[Index] + "_aan")).FirstOrDefault().Bool.Value;
                                        }
                                    }

                                    // Afvoer uses drl_aan as its switch, with the same handling of
                                    // a missing parameter as extra lediging.
                                    if (Voorziening.Onderdeel.DoorlaatVariabel && Index.Equals(2))
                                    {
                                        BestemmingOorsprong = Voorziening;
                                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemmingen[Index] + "_aan")).FirstOrDefault() != null)
                                        {
                                            WeergeefLijnen = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemmingen[Index] + "_aan")).FirstOrDefault().Bool.Value;
                                        }
                                    }

                                    // Index 3, named Overstort and coloured with the drl key, uses
                                    // drl2_aan as its switch in the same way.
                                    if (Voorziening.Onderdeel.ExtraDoorlaatVariabel && Index.Equals(3))
                                    {
                                        BestemmingOorsprong = Voorziening;
                                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemmingen[Index] + "_aan")).FirstOrDefault() != null)
                                        {
                                            WeergeefLijnen = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemmingen[Index] + "_aan")).FirstOrDefault().Bool.Value;
                                        }
                                    }

                                    //Belasting. Overloop.
                                    if (Voorziening.Onderdeel.OverloopVariabel && Index.Equals(4))
                                    {
                                        BestemmingOorsprong = Voorziening;
                                        // Overloop is shown by default. A wos_aan parameter
                                        // overrides that when present, so a missing switch leaves
                                        // the arrow visible.
                                        WeergeefLijnen = true;

                                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wos_aan")).FirstOrDefault() != null)
                                        {
                                            WeergeefLijnen = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wos_aan")).FirstOrDefault().Bool.Value;
                                        }

                                        // The overloop colour depends on the voorziening: mvd when
                                        // KoppelingMogelijk is set, otherwise ovl. Kleuren is
                                        // shared within the group, so the last overloop
                                        // voorziening scanned decides the colour.
                                        if (Voorziening.Onderdeel.KoppelingMogelijk)
                                        {
                                            Kleuren[Index] = "mvd";
                                        }
                                        else
                                        {
                                            Kleuren[Index] = "ovl";
                                        }

                                    }
                                    //Belasting. Nooduitlaat.
                                    if(Voorziening.Onderdeel.NooduitlaatMogelijk && Index.Equals(5))
                                    {
                                        BestemmingOorsprong = Voorziening;
                                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault() != null)
                                        {
                                            WeergeefLijnen = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault().Bool.Value;
                                        }
                                    }
                                }
                                // Nothing is drawn when no voorziening supports this kind or when
                                // its switch is off.
                                if (WeergeefLijnen && BestemmingOorsprong != null)
                                {
                                    // The parameter named after the code holds an index into
                                    // Input.Voorzieningen, and -1 means no destination is set. For
                                    // example, led = 7 points at Input.Voorzieningen[7].
                                    if(!BestemmingOorsprong.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemmingen[Index])).FirstOrDefault().Int.Equals(-1))
                                    {
                                        // The arrow targets the destination voorziening's group,
                                        // not the voorziening itself, because drawing works on the
                                        // group's grid rectangles.
                                        VoorzieningGroep BestemmingGroep = ViewModel.Input.Voorzieningen[BestemmingOorsprong.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemmingen[Index])).FirstOrDefault().Int.Value].Groep;
                                        // A destination inside the origin group draws nothing;
                                        // arrows only mark flow between two different groups.
                                        if (!GroepOorsprong.Equals(BestemmingGroep))
                                        {
                                            // Only rectangles with at least one non-zero Rand side
                                            // are checked. Each positive side is tested
                                            // separately, so one rectangle can get up to four
                                            // arrows, one per neighbouring destination cell.
                                            foreach (PlattegrondRechthoek Rechthoek in GroepOorsprong.Rechthoeken.Where(Parameter => !Parameter.Rand.Equals(new Thickness(0,0,0,0))))
                                            {
                                                // Left side: an arrow is drawn only if the
                                                // destination group has a rectangle in the same row
                                                // and on the same level, one column to the left.
                                                if (Rechthoek.Rand.Left > 0)
                                                {
                                                    int RechthoekBestemmingKolomIndex = -1;
                                                    if (BestemmingGroep.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij) && Parameter.Kolom.Equals(Rechthoek.Kolom - 1) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault() != null)
                                                    {
                                                        RechthoekBestemmingKolomIndex = Rechthoek.Kolom - 1;
                                                    }
                                                    // If the index is still -1, the neighbouring cell
                                                    // does not belong to the destination group and this
                                                    // side gets nothing.
                                                    if (!RechthoekBestemmingKolomIndex.Equals(-1))
                                                    {
                                                        // Cell c spans c/AantalKolommen to
                                                        // (c+1)/AantalKolommen of the width. The line runs
                                                        // at mid-row from the origin's left edge to three
                                                        // quarters into the neighbour. With 10 columns,
                                                        // width 500, Kolom 4, 8 rows, height 400 and Rij 2:
                                                        // X1 = 4/10*500 = 200, X2 = 3.75/10*500 = 187.5, and
                                                        // Y1 = Y2 = 2.5/8*400 = 125.
                                                        Line Line = new Line
                                                        {
                                                            X1 = (double)Rechthoek.Kolom / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                            X2 = (RechthoekBestemmingKolomIndex + 0.75) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                            Y1 = (Rechthoek.Rij + 0.5) / ViewModel.Input.Plattegrond.AantalRijen * Height,
                                                            Y2 = (Rechthoek.Rij + 0.5) / ViewModel.Input.Plattegrond.AantalRijen * Height,
                                                            Stroke = ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz." + Kleuren[Index])).FirstOrDefault().Kleur,
                                                            StrokeThickness = 1,
                                                            UseLayoutRounding = true
                                                        };
                                                        // Binding Visibility lets the Plattegrond toggle
                                                        // hide the line without redrawing.
                                                        Line.SetBinding(VisibilityProperty, VisibilityBinding);
                                                        // Z-index 10 draws the arrow above canvas children
                                                        // left at the default z-index of 0.
                                                        Canvas.SetZIndex(Line, 10);
                                                        // Aliased edges keep the 1-pixel line crisp instead
                                                        // of smoothing it across two pixel rows.
                                                        RenderOptions.SetEdgeMode(Line, EdgeMode.Aliased);
                                                        // The new line has the default flat start cap and
                                                        // the Vrz brush, so the clearing pass at the top
                                                        // removes it on the next call.
                                                        Canvas.Children.Add(Line);

                                                        // Left-pointing triangle with its base at three
                                                        // quarters of the neighbour cell and its tip at a
                                                        // quarter. In the example the base sits at x = 187.5
                                                        // with y from 112.5 to 137.5, and the tip is at x =
                                                        // 3.25/10*500 = 162.5, y = 125, so the line meets
                                                        // the base at its middle.
                                                        PointCollection Punten = new PointCollection()
                                                        {
                                                            new Point()
                                                            {
                                                                X = (RechthoekBestemmingKolomIndex + 0.75) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                                Y = (Rechthoek.Rij + 0.25) / ViewModel.Input.Plattegrond.AantalRijen * Height
                                                            },
                                                            new Point()
                                                            {
                                                                X = (RechthoekBestemmingKolomIndex + 0.25) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                                Y = (Rechthoek.Rij + 0.5) / ViewModel.Input.Plattegrond.AantalRijen * Height
                                                            },
                                                            new Point()
                                                            {
                                                                X = (RechthoekBestemmingKolomIndex + 0.75) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                                Y = (Rechthoek.Rij + 0.75) / ViewModel.Input.Plattegrond.AantalRijen * Height
                                                            }
                                                        };
                                                        // The arrowhead is filled with the same Vrz brush as
                                                        // the line, so the clearing pass recognises it by
                                                        // its Fill.
                                                        Polygon Pijl = new Polygon
                                                        {
                                                            Points = Punten,
                                                            HorizontalAlignment = HorizontalAlignment.Left,
                                                            VerticalAlignment = VerticalAlignment.Top,
                                                            Fill = ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz." + Kleuren[Index])).FirstOrDefault().Kleur,
                                                            UseLayoutRounding = true
                                                        };
                                                        Pijl.SetBinding(VisibilityProperty, VisibilityBinding);
                                                        Canvas.SetZIndex(Pijl, 10);
                                                        // The arrowhead keeps the default edge mode, so its
                                                        // slanted sides are antialiased, unlike the line.
                                                        RenderOptions.SetEdgeMode(Pijl, EdgeMode.Unspecified);
                                                        Canvas.Children.Add(Pijl);
                                                    }
                                                }
                                                // The right side mirrors the left: the neighbour
                                                // must be one column to the right in the same row
                                                // and on the same level.
                                                if (Rechthoek.Rand.Right > 0)
                                                {
                                                    int RechthoekBestemmingKolomIndex = -1;
                                                    if (BestemmingGroep.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij) && Parameter.Kolom.Equals(Rechthoek.Kolom + 1) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault() != null)
                                                    {
                                                        RechthoekBestemmingKolomIndex = Rechthoek.Kolom + 1;
                                                    }
                                                    if (!RechthoekBestemmingKolomIndex.Equals(-1))
                                                    {
                                                        // The line starts at the origin's right edge, Kolom
                                                        // + 1, and ends a quarter into the neighbour. With
                                                        // 10 columns, width 500 and Kolom 4: X1 = 5/10*500 =
                                                        // 250 and X2 = 5.25/10*500 = 262.5.
                                                        Line Line = new Line
                                                        {
                                                            X1 = ((double)Rechthoek.Kolom + 1) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                            X2 = (RechthoekBestemmingKolomIndex + 0.25) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                            Y1 = (Rechthoek.Rij + 0.5) / ViewModel.Input.Plattegrond.AantalRijen * Height,
                                                            Y2 = (Rechthoek.Rij + 0.5) / ViewModel.Input.Plattegrond.AantalRijen * Height,
                                                            Stroke = ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz." + Kleuren[Index])).FirstOrDefault().Kleur,
                                                            StrokeThickness = 1,
                                                            UseLayoutRounding = true
                                                        };
                                                        Line.SetBinding(VisibilityProperty, VisibilityBinding);
                                                        Canvas.SetZIndex(Line, 10);
                                                        RenderOptions.SetEdgeMode(Line, EdgeMode.Aliased);
                                                        Canvas.Children.Add(Line);

                                                        // Right-pointing triangle with its base at a quarter
                                                        // of the neighbour cell and its tip at three
                                                        // quarters, here at x = 262.5 and x = 287.5.
                                                        PointCollection Punten = new PointCollection()
                                                        {
                                                            new Point()
                                                            {
                                                                X = (RechthoekBestemmingKolomIndex + 0.25) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                                Y = (Rechthoek.Rij + 0.25) / ViewModel.Input.Plattegrond.AantalRijen * Height
                                                            },
                                                            new Point()
                                                            {
                                                                X = (RechthoekBestemmingKolomIndex + 0.75) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                                Y = (Rechthoek.Rij + 0.5) / ViewModel.Input.Plattegrond.AantalRijen * Height
                                                            },
                                                            new Point()
                                                            {
                                                                X = (RechthoekBestemmingKolomIndex + 0.25) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                                Y = (Rechthoek.Rij + 0.75) / ViewModel.Input.Plattegrond.AantalRijen * Height
                                                            }
                                                        };
                                                        Polygon Pijl = new Polygon
                                                        {
                                                            Points = Punten,
                                                            HorizontalAlignment = HorizontalAlignment.Left,
                                                            VerticalAlignment = VerticalAlignment.Top,
                                                            Fill = ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz." + Kleuren[Index])).FirstOrDefault().Kleur,
                                                            UseLayoutRounding = true
                                                        };
                                                        Pijl.SetBinding(VisibilityProperty, VisibilityBinding);
                                                        Canvas.SetZIndex(Pijl, 10);
                                                        RenderOptions.SetEdgeMode(Pijl, EdgeMode.Unspecified);
                                                        Canvas.Children.Add(Pijl);
                                                    }
                                                }
                                                // Top side: the neighbour must be one row up, in the
                                                // same column and on the same level.
                                                if (Rechthoek.Rand.Top > 0)
                                                {
                                                    int RechthoekBestemmingRijIndex = -1;
                                                    if (BestemmingGroep.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij - 1) && Parameter.Kolom.Equals(Rechthoek.Kolom) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault() != null)
                                                    {
                                                        RechthoekBestemmingRijIndex = Rechthoek.Rij - 1;
                                                    }
                                                    if (!RechthoekBestemmingRijIndex.Equals(-1))
                                                    {
                                                        // Vertical line at mid-column from the origin's top
                                                        // edge to three quarters into the cell above. With 8
                                                        // rows, height 400 and Rij 3: Y1 = 3/8*400 = 150 and
                                                        // Y2 = 2.75/8*400 = 137.5.
                                                        Line Line = new Line
                                                        {
                                                            X1 = (Rechthoek.Kolom + 0.5) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                            X2 = (Rechthoek.Kolom + 0.5) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                            Y1 = (double)Rechthoek.Rij / ViewModel.Input.Plattegrond.AantalRijen * Height,
                                                            Y2 = (RechthoekBestemmingRijIndex + 0.75) / ViewModel.Input.Plattegrond.AantalRijen * Height,
                                                            Stroke = ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz." + Kleuren[Index])).FirstOrDefault().Kleur,
                                                            StrokeThickness = 1,
                                                            UseLayoutRounding = true
                                                        };
                                                        Line.SetBinding(VisibilityProperty, VisibilityBinding);
                                                        Canvas.SetZIndex(Line, 10);
                                                        RenderOptions.SetEdgeMode(Line, EdgeMode.Aliased);
                                                        Canvas.Children.Add(Line);

                                                        // Upward triangle with its base at y = 137.5,
                                                        // spanning a quarter to three quarters of the column
                                                        // width, and its tip at 2.25/8*400 = 112.5.
                                                        PointCollection Punten = new PointCollection()
                                                        {
                                                            new Point()
                                                            {
                                                                X = (Rechthoek.Kolom + 0.25) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                                Y = (RechthoekBestemmingRijIndex + 0.75) / ViewModel.Input.Plattegrond.AantalRijen * Height
                                                            },
                                                            new Point()
                                                            {
                                                                X = (Rechthoek.Kolom + 0.5) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                                Y = (RechthoekBestemmingRijIndex + 0.25) / ViewModel.Input.Plattegrond.AantalRijen * Height
                                                            },
                                                            new Point()
                                                            {
                                                                X = (Rechthoek.Kolom + 0.75) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                                Y = (RechthoekBestemmingRijIndex + 0.75) / ViewModel.Input.Plattegrond.AantalRijen * Height
                                                            }
                                                        };
                                                        Polygon Pijl = new Polygon
                                                        {
                                                            Points = Punten,
                                                            HorizontalAlignment = HorizontalAlignment.Left,
                                                            VerticalAlignment = VerticalAlignment.Top,
                                                            Fill = ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz." + Kleuren[Index])).FirstOrDefault().Kleur,
                                                            UseLayoutRounding = true
                                                        };
                                                        Pijl.SetBinding(VisibilityProperty, VisibilityBinding);
                                                        Canvas.SetZIndex(Pijl, 10);
                                                        RenderOptions.SetEdgeMode(Pijl, EdgeMode.Unspecified);
                                                        Canvas.Children.Add(Pijl);
                                                    }
                                                }
                                                // Bottom side: the neighbour must be one row down,
                                                // in the same column and on the same level.
                                                if (Rechthoek.Rand.Bottom > 0)
                                                {
                                                    int RechthoekBestemmingRijIndex = -1;
                                                    if (BestemmingGroep.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij + 1) && Parameter.Kolom.Equals(Rechthoek.Kolom) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault() != null)
                                                    {
                                                        RechthoekBestemmingRijIndex = Rechthoek.Rij + 1;
                                                    }
                                                    if (!RechthoekBestemmingRijIndex.Equals(-1))
                                                    {
                                                        // The line starts at the origin's bottom edge, Rij +
                                                        // 1, and ends a quarter into the cell below. With
                                                        // Rij 3: Y1 = 4/8*400 = 200 and Y2 = 4.25/8*400 =
                                                        // 212.5.
                                                        Line Line = new Line
                                                        {
                                                            X1 = (Rechthoek.Kolom + 0.5) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                            X2 = (Rechthoek.Kolom + 0.5) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                            Y1 = ((double)Rechthoek.Rij + 1) / ViewModel.Input.Plattegrond.AantalRijen * Height,
                                                            Y2 = (RechthoekBestemmingRijIndex + 0.25) / ViewModel.Input.Plattegrond.AantalRijen * Height,
                                                            Stroke = ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz." + Kleuren[Index])).FirstOrDefault().Kleur,
                                                            StrokeThickness = 1,
                                                            UseLayoutRounding = true
                                                        };
                                                        Line.SetBinding(VisibilityProperty, VisibilityBinding);
                                                        Canvas.SetZIndex(Line, 10);
                                                        RenderOptions.SetEdgeMode(Line, EdgeMode.Aliased);
                                                        Canvas.Children.Add(Line);

                                                        // Downward triangle with its base at a quarter of
                                                        // the lower cell and its tip at three quarters, here
                                                        // at y = 212.5 and y = 237.5.
                                                        PointCollection Punten = new PointCollection()
                                                        {
                                                            new Point()
                                                            {
                                                                X = (Rechthoek.Kolom + 0.25) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                                Y = (RechthoekBestemmingRijIndex + 0.25) / ViewModel.Input.Plattegrond.AantalRijen * Height
                                                            },
                                                            new Point()
                                                            {
                                                                X = (Rechthoek.Kolom + 0.5) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                                Y = (RechthoekBestemmingRijIndex + 0.75) / ViewModel.Input.Plattegrond.AantalRijen * Height
                                                            },
                                                            new Point()
                                                            {
                                                                X = (Rechthoek.Kolom + 0.75) / ViewModel.Input.Plattegrond.AantalKolommen * Width,
                                                                Y = (RechthoekBestemmingRijIndex + 0.25) / ViewModel.Input.Plattegrond.AantalRijen * Height
                                                            }
                                                        };
                                                        Polygon Pijl = new Polygon
                                                        {
                                                            Points = Punten,
                                                            HorizontalAlignment = HorizontalAlignment.Left,
                                                            VerticalAlignment = VerticalAlignment.Top,
                                                            Fill = ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz." + Kleuren[Index])).FirstOrDefault().Kleur,
                                                            UseLayoutRounding = true
                                                        };
                                                        Pijl.SetBinding(VisibilityProperty, VisibilityBinding);
                                                        Canvas.SetZIndex(Pijl, 10);
                                                        RenderOptions.SetEdgeMode(Pijl, EdgeMode.Unspecified);
                                                        Canvas.Children.Add(Pijl);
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
        }

        /// <summary>
        /// Mouse-button handler that ends a selection or drag on the floor plan. It resets the
        /// mouse tracking state, releases read-only rectangles on the shown level and saves.
        /// </summary>
        private void PlattegrondSelectieEind(object sender, MouseButtonEventArgs e)
        {
            // The selected index of the level control is used directly as the Niveau value, so the
            // control's item order must match the level numbers stored on the rectangles.
            int Niveau = PlattegrondNiveauControl.SelectedIndex;
            // These assignments end mouse tracking, clear the stored mouse coordinates, and switch
            // off both group creation and group moving, whichever one the drag was doing.
            MuisActief = false;
            MuisLocatieX = null;
            MuisLocatieY = null;
            GroepAanmaken = false;
            GroepVerplaatsen = false;
            // Only rectangles on the current level that are still flagged AlleenLezen are touched;
            // rectangles on the other level keep their flag.
            foreach (PlattegrondRechthoek Rechthoek in ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Niveau) && Parameter.AlleenLezen))
            {
                Rechthoek.AlleenLezen = false;
            }
            // The simulation is marked changed before SimulatieOpslaan is called with this
            // handler's sender and event args, so every finished selection ends in that call.
            MainWindow.Window.SimulatieGewijzigd = true;
            MainWindow.Window.SimulatieOpslaan(sender, e);
        }

    }
}
