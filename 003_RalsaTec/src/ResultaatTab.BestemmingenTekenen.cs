/*
 * Draws the overflow and drainage connections of one scheme component on a WPF canvas, and holds
 * two event handlers of ResultaatTab. BestemmingenTekenen finds the component's input record and
 * its visible schematic entry, and rescales the schematic coordinates to canvas pixels. It then
 * builds a red overflow polyline from the entry's second point and a black drainage polyline from
 * its third point, each ending in a small filled arrowhead. Destinations are resolved through the
 * parameters "ovl", "led" and "led2", whose integer values index either the component's own
 * destination list or the global input list. InformatieOpenen opens a help page chosen by
 * NeerslagReeks, and StapgrootteAanpassen asks for a new step size, stores it if it is positive,
 * then calls KWaardenBerekenen on the UI thread.
 */
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalsaTec
{
    public partial class ResultaatTab : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Only adds children to ActieveCanvas and removes none. Overloop enables the red overflow
        /// line; Lediging or ExtraLediging enables the black drainage line, and Lediging wins when
        /// both are set. Nothing is drawn when the component has no matching input record or no
        /// visible schematic entry.
        /// </summary>
        private void BestemmingenTekenen(Canvas ActieveCanvas, SysteemOnderdeel SysteemOnderdeel, bool Overloop, bool Lediging, bool ExtraLediging)
        {
            // Matching is by Omschrijving; with duplicate descriptions the first record in the
            // input list is used.
            var Voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault();

            if (Voorziening != null)
            {
                // Only a visible entry qualifies, so a hidden component draws neither line.
                var Schematisering = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(Voorziening.Omschrijving) && Parameter.Zichtbaar.Equals(Visibility.Visible)).FirstOrDefault();

                // ActualWidth and ActualHeight are 0 until the canvas has been laid out, in which
                // case every computed point collapses to the origin.
                var CanvasWidth = ActieveCanvas.ActualWidth;
                var CanvasHeight = ActieveCanvas.ActualHeight;

                // DeltaCanvas and MaxHoogte map a schematic Y to pixels as (Y - MaxHoogte) *
                // CanvasHeight / (1 - MaxHoogte), so the topmost point lands at 0 and Y = 1.0 at
                // the bottom. Example: MaxHoogte 0.2 and height 500 give DeltaCanvas 1.25, and Y
                // 0.6 maps to 0.4 * 500 * 1.25 = 250 px.
                var DeltaCanvas = 0.0;

                var MaxHoogte = 1.0;

                // Scans every entry, visible or not, so hiding a component does not change the
                // vertical scale.
                foreach (var SchematiseringOnderdeel in ViewModel.Static.Instellingen.ActieveRekentool.Schematisering)
                {
                    foreach (var Punt in SchematiseringOnderdeel.Punten)
                    {
                        // The comparison is strict and starts from 1.0; if no point lies below
                        // 1.0, DeltaCanvas stays 0 and every mapped Y becomes 0. DeltaCanvas is
                        // recomputed from the same point, so the two values always stay paired.
                        if (Punt.Y < MaxHoogte)
                        {
                            MaxHoogte = Punt.Y;

                            DeltaCanvas = 1 / (1 - Punt.Y);
                        }
                    }
                }

                if (Schematisering != null)
                {
                    // Punten[1] is where the overflow line starts and Punten[2] where the drainage
                    // line starts. The range from Punten[0].X to Punten[1].X is the horizontal
                    // span used below to test whether a destination sits directly above or below
                    // this component, so the entry needs at least three points.
                    var BegginX = Schematisering.Punten[1].X;
                    var BegginY = Schematisering.Punten[1].Y;

                    var EindX = Schematisering.Punten[2].X;
                    var EindY = Schematisering.Punten[2].Y;

                    // Each shape gets its own point collection, because a collection becomes the
                    // Points of the Polyline or Polygon it is assigned to.
                    var PolylinePoints = new PointCollection();

                    var LedigingPoints = new PointCollection();

                    var OverloopPijlPoints = new PointCollection();
                    var LedigingPijlPoints = new PointCollection();

                    Voorziening OverloopBestemming = null;

                    SchematiseringOnderdeel Bestemming = null;

                    if (Overloop)
                    {
                        // The integer value of "ovl" is an index. When OverloopBestemmingen has
                        // entries, it selects one there, which counts only if Actief and is then
                        // looked up by Omschrijving in the input list. When the list is empty, the
                        // index goes straight into ViewModel.Input.Voorzieningen; for example, ovl
                        // = 2 picks the third input record.
                        var OverloopParameter = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault();

                        if (OverloopParameter != null)
                        {
                            if (OverloopParameter.Int.HasValue)
                            {
                                if (Voorziening.OverloopBestemmingen.Count > 0)
                                {
                                    if (Voorziening.OverloopBestemmingen[OverloopParameter.Int.Value].Actief)
                                    {
                                        OverloopBestemming = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(Voorziening.OverloopBestemmingen[OverloopParameter.Int.Value].Omschrijving)).FirstOrDefault();
                                    }
                                }
                                else
                                {
                                    OverloopBestemming = ViewModel.Input.Voorzieningen[OverloopParameter.Int.Value];
                                }

                                if (OverloopBestemming != null)
                                {
                                    // The destination must also have a visible schematic entry,
                                    // otherwise no overflow line is drawn.
                                    Bestemming = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(OverloopBestemming.Omschrijving) && Parameter.Zichtbaar.Equals(Visibility.Visible)).FirstOrDefault();
                                }
                            }
                        }
                    }

                    if (Bestemming != null)
                    {
                        // The destination's first point is the target. Overflow lines end at
                        // EersteX * CanvasWidth + 25, and 15 px short of EersteY in the direction
                        // they arrive from.
                        var EersteX = Bestemming.Punten[0].X;
                        var EersteY = Bestemming.Punten[0].Y;

                        // The destination's first X lies strictly inside this component's span: a
                        // horizontal run at the start height, then a vertical drop or rise. A
                        // smaller Y is higher on the canvas, so BegginY < EersteY means the
                        // destination is lower and the line stops 15 px above it; otherwise it
                        // stops 15 px below it.
                        if (EersteX > Schematisering.Punten[0].X && EersteX < Schematisering.Punten[1].X)
                        {
                            if (BegginY < EersteY)
                            {
                                PolylinePoints.Add(new Point { X = BegginX * CanvasWidth, Y = BegginY * CanvasHeight * DeltaCanvas - MaxHoogte * DeltaCanvas * CanvasHeight });
                                PolylinePoints.Add(new Point { X = (EersteX * CanvasWidth) + 25, Y = (BegginY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) });
                                PolylinePoints.Add(new Point { X = (EersteX * CanvasWidth) + 25, Y = (EersteY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 15 });
                            }
                            else
                            {
                                PolylinePoints.Add(new Point { X = BegginX * CanvasWidth, Y = BegginY * CanvasHeight * DeltaCanvas - MaxHoogte * DeltaCanvas * CanvasHeight });
                                PolylinePoints.Add(new Point { X = (EersteX * CanvasWidth) + 25, Y = (BegginY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) });
                                PolylinePoints.Add(new Point { X = (EersteX * CanvasWidth) + 25, Y = (EersteY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) + 15 });
                            }
                        }
                        else
                        {
                            // In the remaining cases the line begins at the start point itself.
                            PolylinePoints.Add(new Point { X = BegginX * CanvasWidth, Y = BegginY * CanvasHeight * DeltaCanvas - MaxHoogte * DeltaCanvas * CanvasHeight });

                            // The start X falls inside the destination's span (EersteX,
                            // Punten[1].X], so the destination is directly above or below the
                            // start.
                            if (BegginX > EersteX && BegginX <= Bestemming.Punten[1].X)
                            {
                                // At equal heights the line detours 35 px upward, runs across to
                                // the destination's X + 25, and comes back down to 15 px above the
                                // destination.
                                if (EersteY.Equals(BegginY))
                                {
                                    PolylinePoints.Add(new Point { X = BegginX * CanvasWidth, Y = (BegginY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 35 });
                                    PolylinePoints.Add(new Point { X = (EersteX * CanvasWidth) + 25, Y = (BegginY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 35 });
                                    PolylinePoints.Add(new Point { X = (EersteX * CanvasWidth) + 25, Y = (EersteY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 15 });
                                }
                                else if (EersteY < BegginY)
                                {
                                    // The destination is higher: a single vertical segment up to
                                    // 15 px below the destination's Y.
                                    PolylinePoints.Add(new Point { X = BegginX * CanvasWidth, Y = (EersteY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) + 15 });
                                }
                                else if (EersteY > BegginY && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault() is null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led2")).FirstOrDefault() is null)
                                {
                                    PolylinePoints.Add(new Point { X = BegginX * CanvasWidth, Y = (EersteY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 15 });
                                }
                                else
                                {
                                    // The destination is lower and the component has a drainage
                                    // parameter: the line first steps 25 px right and then drops,
                                    // so its vertical part is offset from the start X.
                                    PolylinePoints.Add(new Point { X = (BegginX * CanvasWidth) + 25, Y = (BegginY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) });
                                    PolylinePoints.Add(new Point { X = (BegginX * CanvasWidth) + 25, Y = (EersteY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 15 });
                                }
                            }
                            else
                            {
                                // The destination is horizontally outside the start's range.
                                // Heights count as equal when their raw difference times
                                // CanvasHeight, without DeltaCanvas, is under 25 px; for example,
                                // a difference of 0.04 at height 500 gives 20 px and takes the 35
                                // px detour.
                                if (EersteY.Equals(BegginY) || (Math.Abs(EersteY - BegginY) * CanvasHeight) < 25)
                                {
                                    PolylinePoints.Add(new Point { X = BegginX * CanvasWidth, Y = (BegginY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 35 });
                                    PolylinePoints.Add(new Point { X = (EersteX * CanvasWidth) + 25, Y = (BegginY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 35 });
                                    PolylinePoints.Add(new Point { X = (EersteX * CanvasWidth) + 25, Y = (EersteY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 15 });
                                }
                                else if (EersteY < BegginY)
                                {
                                    // The destination is higher: the horizontal run overshoots the
                                    // height difference by 35% and then 25 px more, so it passes
                                    // above the destination before dropping onto it. Example:
                                    // BegginY 0.8 and EersteY 0.6 give 0.8 - 0.2 * 1.35 = 0.53,
                                    // which is above 0.6 on the canvas.
                                    PolylinePoints.Add(new Point { X = BegginX * CanvasWidth, Y = ((BegginY - ((BegginY - EersteY) * 1.35)) * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 25 });
                                    PolylinePoints.Add(new Point { X = (EersteX * CanvasWidth) + 25, Y = ((BegginY - ((BegginY - EersteY) * 1.35)) * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 25 });
                                    PolylinePoints.Add(new Point { X = (EersteX * CanvasWidth) + 25, Y = (EersteY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 15 });
                                }
                                else
                                {
                                    // The destination is lower: a horizontal run at the start
                                    // height to the destination's X + 25, then down to 15 px above
                                    // it.
                                    PolylinePoints.Add(new Point { X = (EersteX * CanvasWidth) + 25, Y = (BegginY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) });
                                    PolylinePoints.Add(new Point { X = (EersteX * CanvasWidth) + 25, Y = (EersteY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 15 });
                                }
                            }
                        }

                        // Red, 3 px wide. The aliased edge mode turns off anti-aliasing for the
                        // line, and for the arrow below.
                        var PijlenPolyline = new Polyline
                        {
                            Points = PolylinePoints,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Top,
                            Stroke = Brushes.Red,
                            StrokeThickness = 3
                        };

                        RenderOptions.SetEdgeMode(PijlenPolyline, EdgeMode.Aliased);

                        ActieveCanvas.Children.Add(PijlenPolyline);

                        // The arrowhead follows the last segment. Every branch above adds at least
                        // two points, so the index Count - 2 is valid.
                        var PToX = PolylinePoints.Last().X;
                        var PToY = PolylinePoints.Last().Y;

                        var PVanX = PolylinePoints[PolylinePoints.Count - 2].X;
                        var PVanY = PolylinePoints[PolylinePoints.Count - 2].Y;

                        double Richting = default;

                        // For a vertical last segment the triangle has a 20 px base across the
                        // endpoint and a tip 15 px beyond it; Richting 1 points down the canvas
                        // and -1 points up. The fourth point repeats the first.
                        if (PToX.Equals(PVanX))
                        {
                            if (PToY > PVanY)
                            {
                                Richting = 1;
                            }
                            else
                            {
                                Richting = -1;
                            }

                            OverloopPijlPoints.Add(new Point { X = PToX - 10, Y = PToY });
                            OverloopPijlPoints.Add(new Point { X = PToX + 10, Y = PToY });
                            OverloopPijlPoints.Add(new Point { X = PToX, Y = PToY + (Richting * 15) });
                            OverloopPijlPoints.Add(new Point { X = PToX - 10, Y = PToY });
                        }
                        else if (PToY.Equals(PVanY))
                        {
                            if (PToX > PVanX)
                            {
                                Richting = 1;
                            }
                            else
                            {
                                Richting = -1;
                            }

                            OverloopPijlPoints.Add(new Point { X = PToX, Y = PToY - 10 });
                            OverloopPijlPoints.Add(new Point { X = PToX, Y = PToY + 10 });
                            OverloopPijlPoints.Add(new Point { X = PToX + (Richting * 15), Y = PToY });
                            OverloopPijlPoints.Add(new Point { X = PToX, Y = PToY - 10 });
                        }

                        var PijlPolygon = new Polygon
                        {
                            Points = OverloopPijlPoints,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Top,
                            Fill = Brushes.Red
                        };

                        RenderOptions.SetEdgeMode(PijlPolygon, EdgeMode.Aliased);

                        ActieveCanvas.Children.Add(PijlPolygon);
                    }

                    // Both flags are plain bools, so the non-short-circuit | gives the same result
                    // as ||.
                    if (Lediging | ExtraLediging)
                    {
                        string BestemmingParameter = String.Empty;

                        ObservableCollection<Voorziening> Bestemmingen = null;

                        bool Variabel = false;

                        // Lediging is checked first, so with both flags set only the "led"
                        // destination is drawn.
                        if (Lediging)
                        {
                            BestemmingParameter = "led";

                            Bestemmingen = Voorziening.LedigingBestemmingen;

                            if (Voorziening.Onderdeel.LedigingVariabel)
                            {
                                Variabel = true;
                            }
                        }
                        else if (ExtraLediging)
                        {
                            BestemmingParameter = "led2";

                            Bestemmingen = Voorziening.ExtraLedigingBestemmingen;

                            // With variable extra drainage, the Bool of "led2_aan" decides. If
                            // that parameter is absent, Variabel stays false.
                            if (Voorziening.Onderdeel.ExtraLedigingVariabel)
                            {
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(BestemmingParameter + "_aan")).FirstOrDefault() != null)
                                {
                                    Variabel = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(BestemmingParameter + "_aan")).FirstOrDefault().Bool.Value;
                                }
                            }
                        }

                        // A drainage line is drawn only for a variable destination, or for the
                        // component whose Omschrijving is "tunnel".
                        if (Variabel || Voorziening.Omschrijving.Equals("tunnel"))
                        {
                            Voorziening LedigingBestemming = null;

                            // This resolves the index the same way as the overflow, using "led" or
                            // "led2". The parameter's Int is read without a check, so the
                            // parameter must exist and hold a value when this branch is reached.
                            if (Bestemmingen.Count > 0)
                            {
                                if (Bestemmingen[Voorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals(BestemmingParameter)).FirstOrDefault().Int.Value].Actief)
                                {
                                    LedigingBestemming = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(Bestemmingen[Voorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals(BestemmingParameter)).FirstOrDefault().Int.Value].Omschrijving)).FirstOrDefault();
                                }
                            }
                            else
                            {
                                LedigingBestemming = ViewModel.Input.Voorzieningen[Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(BestemmingParameter)).FirstOrDefault().Int.Value];
                            }
                            if (LedigingBestemming != null)
                            {
                                // Unlike the overflow destination, this lookup does not filter on
                                // visibility.
                                var LedigingOnderdeel = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(LedigingBestemming.Omschrijving)).FirstOrDefault();

                                if (LedigingOnderdeel != null)
                                {
                                    // Drainage lines end at BestemmingX * CanvasWidth + 5, 20 px
                                    // left of where overflow lines land, so both lines can reach
                                    // the same destination side by side.
                                    var BestemmingX = LedigingOnderdeel.Punten[0].X;
                                    var BestemmingY = LedigingOnderdeel.Punten[0].Y;

                                    // The destination's first X lies strictly inside this
                                    // component's span: a single vertical segment at the
                                    // destination's X, starting at the drainage height EindY
                                    // rather than at EindX.
                                    if (BestemmingX > Schematisering.Punten[0].X && BestemmingX < Schematisering.Punten[1].X)
                                    {
                                        if (EindY < BestemmingY)
                                        {
                                            LedigingPoints.Add(new Point { X = (BestemmingX * CanvasWidth) + 5, Y = (EindY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) });
                                            LedigingPoints.Add(new Point { X = (BestemmingX * CanvasWidth) + 5, Y = (BestemmingY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 15 });
                                        }
                                        else
                                        {
                                            LedigingPoints.Add(new Point { X = (BestemmingX * CanvasWidth) + 5, Y = (EindY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) });
                                            LedigingPoints.Add(new Point { X = (BestemmingX * CanvasWidth) + 5, Y = (BestemmingY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) + 15 });
                                        }
                                    }
                                    else
                                    {
                                        // In the remaining cases the line begins at the drainage
                                        // start point.
                                        LedigingPoints.Add(new Point { X = EindX * CanvasWidth, Y = EindY * CanvasHeight * DeltaCanvas - MaxHoogte * DeltaCanvas * CanvasHeight });

                                        // EindX lies inside the destination's span. Equal heights
                                        // detour 50 px up (the overflow detour uses 35 px);
                                        // otherwise a single vertical segment ends 15 px below or
                                        // above the destination.
                                        if (EindX > BestemmingX && EindX <= LedigingOnderdeel.Punten[1].X)
                                        {
                                            if (BestemmingY.Equals(EindY))
                                            {
                                                LedigingPoints.Add(new Point { X = EindX * CanvasWidth, Y = (EindY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 50 });
                                                LedigingPoints.Add(new Point { X = (BestemmingX * CanvasWidth) + 5, Y = (EindY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 50 });
                                                LedigingPoints.Add(new Point { X = (BestemmingX * CanvasWidth) + 5, Y = (BestemmingY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 15 });
                                            }
                                            else if (BestemmingY < EindY)
                                            {
                                                LedigingPoints.Add(new Point { X = EindX * CanvasWidth, Y = (BestemmingY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) + 15 });
                                            }
                                            else
                                            {
                                                LedigingPoints.Add(new Point { X = EindX * CanvasWidth, Y = (BestemmingY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 15 });
                                            }
                                        }
                                        else
                                        {
                                            if (BestemmingY < EindY)
                                            {
                                                // The destination is higher: the run overshoots by
                                                // 35% with no extra pixels. Example: EindY 0.9 and
                                                // BestemmingY 0.5 give 0.9 - 0.4 * 1.35 = 0.36,
                                                // above the destination, before the final drop.
                                                LedigingPoints.Add(new Point { X = EindX * CanvasWidth, Y = ((EindY - ((EindY - BestemmingY) * 1.35)) * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) });
                                                LedigingPoints.Add(new Point { X = (BestemmingX * CanvasWidth) + 5, Y = ((EindY - ((EindY - BestemmingY) * 1.35)) * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) });
                                                LedigingPoints.Add(new Point { X = (BestemmingX * CanvasWidth) + 5, Y = (BestemmingY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 15 });
                                            }
                                            else
                                            {
                                                // The destination is level or lower: a horizontal
                                                // run at EindY to the destination's X + 5, then a
                                                // vertical segment to 15 px above the destination.
                                                LedigingPoints.Add(new Point { X = (BestemmingX * CanvasWidth) + 5, Y = (EindY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) });
                                                LedigingPoints.Add(new Point { X = (BestemmingX * CanvasWidth) + 5, Y = (BestemmingY * CanvasHeight * DeltaCanvas) - (MaxHoogte * DeltaCanvas * CanvasHeight) - 15 });
                                            }
                                        }
                                    }

                                    // Black, 3 px wide. The line and its arrow both carry the
                                    // tooltip "lediging", which tells them apart from the red
                                    // overflow shapes.
                                    var LedigingPolyline = new Polyline
                                    {
                                        ToolTip = "lediging",
                                        Points = LedigingPoints,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Stroke = Brushes.Black,
                                        StrokeThickness = 3
                                    };

                                    RenderOptions.SetEdgeMode(LedigingPolyline, EdgeMode.Aliased);

                                    ActieveCanvas.Children.Add(LedigingPolyline);

                                    // The arrowhead is built exactly as for the overflow line, but
                                    // from the drainage points.
                                    var PToX = LedigingPoints.Last().X;
                                    var PToY = LedigingPoints.Last().Y;

                                    var PVanX = LedigingPoints[LedigingPoints.Count - 2].X;
                                    var PVanY = LedigingPoints[LedigingPoints.Count - 2].Y;

                                    double Richting = default;

                                    if (PToX.Equals(PVanX))
                                    {
                                        if (PToY > PVanY)
                                        {
                                            Richting = 1;
                                        }
                                        else
                                        {
                                            Richting = -1;
                                        }

                                        LedigingPijlPoints.Add(new Point { X = PToX - 10, Y = PToY });
                                        LedigingPijlPoints.Add(new Point { X = PToX + 10, Y = PToY });
                                        LedigingPijlPoints.Add(new Point { X = PToX, Y = PToY + (Richting * 15) });
                                        LedigingPijlPoints.Add(new Point { X = PToX - 10, Y = PToY });
                                    }
                                    else if (PToY.Equals(PVanY))
                                    {
                                        if (PToX > PVanX)
                                        {
                                            Richting = 1;
                                        }
                                        else
                                        {
                                            Richting = -1;
                                        }

                                        LedigingPijlPoints.Add(new Point { X = PToX, Y = PToY - 10 });
                                        LedigingPijlPoints.Add(new Point { X = PToX, Y = PToY + 10 });
                                        LedigingPijlPoints.Add(new Point { X = PToX + (Richting * 15), Y = PToY });
                                        LedigingPijlPoints.Add(new Point { X = PToX, Y = PToY - 10 });
                                    }

                                    var PijlPolygon = new Polygon
                                    {
                                        ToolTip = "lediging",
                                        Points = LedigingPijlPoints,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Fill = Brushes.Black
                                    };

                                    RenderOptions.SetEdgeMode(PijlPolygon, EdgeMode.Aliased);

                                    ActieveCanvas.Children.Add(PijlPolygon);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens a modeless help window owned by MainWindow, so it stays in front of the main
        /// window without blocking it.
        /// </summary>
        private void InformatieOpenen(object sender, RoutedEventArgs e)
        {
            if (NeerslagReeks)
            {
                // The page path is BaseDirectory/info/<tool Code>/reeks/info.html, and the title
                // includes the tool's Naam.
                var Venster = new HTML("waterbalans neerslagreeks informatie (" + ViewModel.Static.Instellingen.ActieveRekentool.Naam + ")", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info", ViewModel.Static.Instellingen.ActieveRekentool.Code, "reeks", "info.html"))
                {
                    Owner = MainWindow
                };

                Venster.Show();
            }
            else
            {
                // Without a rainfall series, the same path with "buien" in place of "reeks" is
                // used.
                var Venster = new HTML("waterbalans buien informatie (" + ViewModel.Static.Instellingen.ActieveRekentool.Naam + ")", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info", ViewModel.Static.Instellingen.ActieveRekentool.Code, "buien", "info.html"))
                {
                    Owner = MainWindow
                };

                Venster.Show();
            }
        }

        /// <summary>
        /// Returns as soon as the dialog is shown. All handling of the answer happens in the
        /// continuation.
        /// </summary>
        private void StapgrootteAanpassen(object sender, RoutedEventArgs e)
        {
            // The current KWaardeStap is prefilled in invariant culture, so it uses '.' as the
            // decimal separator. ContinueWith does not bring the continuation back to the UI
            // thread, so every UI call inside it goes through Dispatcher.Invoke.
            MainWindow.ShowInputAsync("STAPGROOTTE WIJZIGEN", "Geef een nieuwe stapgrootte (in meters) op.", new MetroDialogSettings() { DefaultText = KWaardeStap.ToString(CultureInfo.InvariantCulture) }).ContinueWith(Parameter =>
            {
                // A cancelled dialog gives a null result and, like blank input, ends with the
                // error message.
                if (!String.IsNullOrWhiteSpace(Parameter.Result))
                {
                    // The return value of TryParse is ignored: on failure Result stays 0, which
                    // the positive check below rejects. NumberStyles.Any with invariant culture
                    // reads ',' as a group separator, so "1,5" parses as 15.
                    double.TryParse(Parameter.Result, NumberStyles.Any, CultureInfo.InvariantCulture, out double Result);

                    // Only positive values are accepted; zero, negative and unparseable input all
                    // show the same message.
                    if (Result > 0)
                    {
                        // The field is assigned on the continuation's thread, before the
                        // recalculation is marshalled to the UI thread.
                        KWaardeStap = Result;

                        // Invoke blocks the continuation until KWaardenBerekenen has finished on
                        // the UI thread.
                        this.Dispatcher.Invoke(() =>
                        {
                            KWaardenBerekenen();
                        });
                    }
                    else
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            // The message task is kept in a local and never awaited, so the
                            // continuation ends without waiting for the dialog to close.
                            var Dummy = MainWindow.ShowMessage("STAPGROOTTE WIJZIGEN", "Geef een geldige stapgrootte op.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                        });
                    }
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        var Dummy = MainWindow.ShowMessage("STAPGROOTTE WIJZIGEN", "Geef een geldige stapgrootte op.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                    });
                }
            });
        }
    }
}
