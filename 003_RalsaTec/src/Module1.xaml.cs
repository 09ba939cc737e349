/*
 * Draws arrowed routes on a canvas, from one SysteemOnderdeel's schematic element to the schematic
 * elements of its destinations. The component is matched by description to a Voorziening in the
 * input and to a visible SchematiseringOnderdeel, whose stored points are fractions of the canvas
 * size. The red route (tooltip "overloop") follows the 'ovl' parameter, and up to two black routes
 * (tooltip "lediging") follow 'led' and 'led2'. Each route is built as a list of pixel points,
 * drawn as a polyline and ended with a filled triangular arrowhead. All shapes share one binding
 * to the component's IndicatorZichtbaar. Shapes are only appended to the canvas; nothing on it is
 * removed.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalsaTec
{
    public partial class MainWindow
    {
        /// <summary>
        /// Adds the routes for one component. Nothing is drawn unless a matching Voorziening, a
        /// Schematisering and a visible own schematic element all exist. Further down, a failed
        /// lookup skips only the route it belongs to, and the remaining routes are still tried.
        /// </summary>
        private void BestemmingenTekenen(Canvas ActieveCanvas, SysteemOnderdeel SysteemOnderdeel)
        {
            // Position of the component in SysteemOnderdelen; it becomes the indexer in the
            // binding path below, so the path addresses the item at this position.
            var IndicatorIndex = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.IndexOf(SysteemOnderdeel);
            // One Binding instance is set on every shape this method creates; WPF lets a binding
            // be applied to several targets, so all lines and arrows of this component take their
            // Visibility from the same IndicatorZichtbaar value.
            Binding visibility = new Binding()
            {
                Source = ViewModel.Static,
                Path = new PropertyPath("Instellingen.ActieveRekentool.SysteemOnderdelen[" + IndicatorIndex.ToString() + "]" + ".IndicatorZichtbaar"),
                ValidatesOnExceptions = true,
                UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.TwoWay
            };

            // Exact, case-sensitive description match; if descriptions repeat, the first
            // Voorziening in the list is used.
            Voorziening Voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault();
            if (ViewModel.Static.Instellingen.ActieveRekentool.Schematisering != null && Voorziening != null)
            {
                //Overstortbestemming tekenen
                SchematiseringOnderdeel SchematiseringOnderdeelEigenVoorziening = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering
                    .Where(Parameter => Parameter.Omschrijving.Equals(Voorziening.Omschrijving) && Parameter.Zichtbaar.Equals(Visibility.Visible)).FirstOrDefault();

                // Schematic points are fractions of the canvas, and every coordinate below is
                // multiplied by these sizes. Before the canvas has been laid out both sizes are 0,
                // so all scaled coordinates collapse to 0 and only the fixed pixel offsets remain.
                double BreedteCanvas = ActieveCanvas.ActualWidth;
                double HoogteCanvas = ActieveCanvas.ActualHeight;

                if (SchematiseringOnderdeelEigenVoorziening != null)
                {
                    // Punten[1] is where the red route starts and Punten[2] where the black routes
                    // start; Punten[0].X and Punten[1].X also serve as this element's horizontal
                    // span when testing whether a destination lies within it.
                    double XEigen = SchematiseringOnderdeelEigenVoorziening.Punten[1].X;
                    double YEigen = SchematiseringOnderdeelEigenVoorziening.Punten[1].Y;
                    double Xlinks = SchematiseringOnderdeelEigenVoorziening.Punten[2].X;
                    double Ylinks = SchematiseringOnderdeelEigenVoorziening.Punten[2].Y;

                    // Line and arrow points in canvas pixels; the two black-route collections are
                    // replaced on every loop pass.
                    PointCollection PointsLed = new PointCollection();
                    PointCollection PointsLedEnOverloop = new PointCollection();
                    PointCollection PointsLedPijl = new PointCollection();
                    PointCollection PointsLedEnOverloopPijl = new PointCollection();
                    // The red route is on by default and is switched off only by a 'wos_aan'
                    // parameter whose Bool is false; the black-route loop below ignores this flag.
                    bool Wos_Aan = true;
                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wos_aan")).FirstOrDefault() != null)
                    {
                        // Bool.Value is read directly, so a 'wos_aan' parameter must carry a Bool
                        // value.
                        Wos_Aan = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wos_aan")).FirstOrDefault().Bool.Value;
                    }
                    if (Wos_Aan)
                    {
                        //Eventuele overstort
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault() != null)
                        {
                            // The Int of the 'ovl' parameter selects the destination; without a
                            // parameter or an Int, no red route is drawn.
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int != null)
                            {
                                Voorziening OverloopBestemming = null;
                                // With a non-empty OverloopBestemmingen the Int indexes that list,
                                // the entry must be Actief and is then resolved to a Voorziening
                                // by description; with an empty list the same Int indexes
                                // ViewModel.Input.Voorzieningen directly. Either way the Int must
                                // be a valid index. Example: ovl = 2 with an empty list picks
                                // Voorzieningen[2]; with a non-empty list it picks
                                // OverloopBestemmingen[2], and if that entry is inactive
                                // OverloopBestemming stays null.
                                if (Voorziening.OverloopBestemmingen.Count > 0)
                                {
                                    if (Voorziening.OverloopBestemmingen[Voorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value].Actief)
                                    {
                                        OverloopBestemming = ViewModel.Input.Voorzieningen
                                            .Where(Parameter => Parameter.Omschrijving.Equals(Voorziening.OverloopBestemmingen[Voorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value].Omschrijving)).FirstOrDefault();
                                    }
                                }
                                else
                                {
                                    OverloopBestemming = ViewModel.Input.Voorzieningen[Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value];
                                }

                                if (OverloopBestemming != null)
                                {
                                    // Only a visible schematic element can receive the red route;
                                    // its Punten[0] is the point the route ends beside.
                                    SchematiseringOnderdeel SchematiseringOnderdeelOverloopbestemming = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering
                                        .Where(Parameter => Parameter.Omschrijving.Equals(OverloopBestemming.Omschrijving) && Parameter.Zichtbaar.Equals(Visibility.Visible)).FirstOrDefault();
                                    if (SchematiseringOnderdeelOverloopbestemming != null)
                                    {
                                        double XOverloopBestemming = SchematiseringOnderdeelOverloopbestemming.Punten[0].X;
                                        double YOverloopBestemming = SchematiseringOnderdeelOverloopbestemming.Punten[0].Y;
                                        // Case 1, the destination X lies strictly inside this
                                        // element's own span: the route runs horizontally at the
                                        // start height to 25 px right of the destination X, then
                                        // vertically. Canvas Y grows downward, so YEigen <
                                        // YOverloopBestemming means the destination is lower and
                                        // the line stops 15 px above it; otherwise it stops 15 px
                                        // below it.
                                        if (XOverloopBestemming > SchematiseringOnderdeelEigenVoorziening.Punten[0].X && XOverloopBestemming < SchematiseringOnderdeelEigenVoorziening.Punten[1].X)
                                        {
                                            if (YEigen < YOverloopBestemming)
                                            {
                                                PointsLedEnOverloop.Add(new Point() { X = XEigen * BreedteCanvas, Y = YEigen * HoogteCanvas });
                                                // The 15 px gap (10 * 1.5) equals the arrowhead
                                                // length added later, so on a vertical approach the
                                                // arrow's tip reaches the destination's Y exactly.
                                                PointsLedEnOverloop.Add(new Point() { X = (XOverloopBestemming * BreedteCanvas) + (25 * 1), Y = (YEigen * HoogteCanvas) });
                                                PointsLedEnOverloop.Add(new Point() { X = (XOverloopBestemming * BreedteCanvas) + (25 * 1), Y = (YOverloopBestemming * HoogteCanvas) - (10 * 1.5) });
                                            }
                                            else
                                            {
                                                PointsLedEnOverloop.Add(new Point() { X = XEigen * BreedteCanvas, Y = YEigen * HoogteCanvas });
                                                PointsLedEnOverloop.Add(new Point() { X = (XOverloopBestemming * BreedteCanvas) + (25 * 1), Y = YEigen * HoogteCanvas });
                                                PointsLedEnOverloop.Add(new Point() { X = (XOverloopBestemming * BreedteCanvas) + (25 * 1), Y = (YOverloopBestemming * HoogteCanvas) + (10 * 1.5) });
                                            }
                                        }
                                        else
                                        {
                                            // Case 2, the destination lies outside the own span:
                                            // the route always starts at the own point, and the
                                            // following points depend on where that point sits
                                            // relative to the destination.
                                            PointsLedEnOverloop.Add(new Point() { X = XEigen * BreedteCanvas, Y = YEigen * HoogteCanvas });
                                            // Sub-case: the start X lies after the destination's
                                            // Punten[0].X and no further than its Punten[1].X, so
                                            // the destination is directly above or below the
                                            // start.
                                            if (XEigen > XOverloopBestemming && XEigen <= SchematiseringOnderdeelOverloopbestemming.Punten[1].X)
                                            {
                                                // At exactly equal heights the route climbs 35 px,
                                                // crosses to 25 px right of the destination X and
                                                // comes back down to end 15 px above the
                                                // destination.
                                                if (YOverloopBestemming.Equals(YEigen))
                                                {
                                                    PointsLedEnOverloop.Add(new Point() { X = XEigen * BreedteCanvas, Y = (YEigen * HoogteCanvas) - 35 });
                                                    PointsLedEnOverloop.Add(new Point() { X = (XOverloopBestemming * BreedteCanvas) + (25 * 1), Y = (YEigen * HoogteCanvas) - 35 });
                                                    PointsLedEnOverloop.Add(new Point() { X = (XOverloopBestemming * BreedteCanvas) + (25 * 1), Y = (YOverloopBestemming * HoogteCanvas) - (10 * 1.5) });
                                                }
                                                else if (YOverloopBestemming < YEigen)
                                                {
                                                    // Destination higher: one vertical segment up to 15
                                                    // px below it.
                                                    PointsLedEnOverloop.Add(new Point() { X = XEigen * BreedteCanvas, Y = (YOverloopBestemming * HoogteCanvas) + (10 * 1.5) });
                                                }
                                                else
                                                {
                                                    // Destination lower: a straight drop is used only
                                                    // when the Voorziening has neither a 'led' nor a
                                                    // 'led2' parameter; otherwise the route first steps
                                                    // 25 px right of the start and then drops to 15 px
                                                    // above the destination.
                                                    if (YOverloopBestemming > YEigen &&
                                                        Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault() == null &&
                                                        Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led2")).FirstOrDefault() == null)
                                                    {
                                                        PointsLedEnOverloop.Add(new Point() { X = XEigen * BreedteCanvas, Y = (YOverloopBestemming * HoogteCanvas) - (10 * 1.5) });
                                                    }
                                                    else
                                                    {
                                                        PointsLedEnOverloop.Add(new Point() { X = (XEigen * BreedteCanvas) + (25 * 1), Y = YEigen * HoogteCanvas });
                                                        PointsLedEnOverloop.Add(new Point() { X = (XEigen * BreedteCanvas) + (25 * 1), Y = (YOverloopBestemming * HoogteCanvas) - (10 * 1.5) });
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Sub-case: the start is outside the destination's
                                                // span. Heights that are equal, or less than 25 px
                                                // apart on screen, get the same 35 px up-and-over
                                                // detour. Example: with HoogteCanvas = 400, YEigen =
                                                // 0.50 and YOverloopBestemming = 0.45 are 20 px
                                                // apart, so the detour is taken.
                                                if (YOverloopBestemming.Equals(YEigen) ||
                                                    (Math.Abs(YOverloopBestemming - YEigen) * HoogteCanvas < 25))
                                                {
                                                    PointsLedEnOverloop.Add(new Point() { X = XEigen * BreedteCanvas, Y = (YEigen * HoogteCanvas) - 35 });
                                                    PointsLedEnOverloop.Add(new Point() { X = (XOverloopBestemming * BreedteCanvas) + (25 * 1), Y = (YEigen * HoogteCanvas) - 35});
                                                    PointsLedEnOverloop.Add(new Point() { X = (XOverloopBestemming * BreedteCanvas) + (25 * 1), Y = (YOverloopBestemming * HoogteCanvas) - (10 * 1.5) });
                                                }
                                                else if (YOverloopBestemming < YEigen)
                                                {
                                                    // Destination higher: the horizontal leg runs above
                                                    // the destination, at the start height minus 1.35
                                                    // times the height gap and another 25 px, and the
                                                    // line then comes down onto the destination.
                                                    // Example: YEigen = 0.6, YOverloopBestemming = 0.4,
                                                    // HoogteCanvas = 500 gives 0.6 - 0.2 * 1.35 = 0.33,
                                                    // so 165 - 25 = 140 px, then down to 200 - 15 = 185
                                                    // px.
                                                    PointsLedEnOverloop.Add(new Point() { X = XEigen * BreedteCanvas, Y = (YEigen - ((YEigen - YOverloopBestemming) * 1.35)) * HoogteCanvas - (25 * 1)});
                                                    PointsLedEnOverloop.Add(new Point() { X = (XOverloopBestemming * BreedteCanvas) + (25 * 1), Y = (YEigen - ((YEigen - YOverloopBestemming) * 1.35)) * HoogteCanvas - (25 * 1 )});
                                                    PointsLedEnOverloop.Add(new Point() { X = (XOverloopBestemming * BreedteCanvas) + (25 * 1), Y = (YOverloopBestemming * HoogteCanvas) - (10 * 1.5) });
                                                }
                                                else
                                                {
                                                    // Destination lower: across at the start height to
                                                    // 25 px right of the destination X, then down to 15
                                                    // px above it.
                                                    PointsLedEnOverloop.Add(new Point() { X = (XOverloopBestemming * BreedteCanvas) + (25 * 1), Y = YEigen*HoogteCanvas });
                                                    PointsLedEnOverloop.Add(new Point() { X = (XOverloopBestemming * BreedteCanvas) + (25 * 1), Y = (YOverloopBestemming * HoogteCanvas) - (10 * 1.5) });
                                                }
                                                
                                            }
                                        }
                                        // Red 3 px line. Every branch above leaves at least two
                                        // points, and the arrowhead code below relies on that when
                                        // it reads the second-to-last point.
                                        Polyline PolyLineLedenOverloop = new Polyline
                                        {
                                            ToolTip = "overloop",
                                            Points = PointsLedEnOverloop,
                                            HorizontalAlignment = HorizontalAlignment.Left,
                                            VerticalAlignment = VerticalAlignment.Top,
                                            Stroke = System.Windows.Media.Brushes.Red,
                                            StrokeThickness = 3
                                        };
                                        // Aliased edges draw the axis-aligned segments without
                                        // anti-aliased blurring.
                                        RenderOptions.SetEdgeMode(PolyLineLedenOverloop, EdgeMode.Aliased);
                                        // Shares the component's visibility binding, so this line
                                        // shows and hides with the component's indicator.
                                        PolyLineLedenOverloop.SetBinding(Polyline.VisibilityProperty, visibility);
                                        ActieveCanvas.Children.Add(PolyLineLedenOverloop);

                                        //Richting naar overzijde
                                        double MiddelXOverloop = PointsLedEnOverloop.LastOrDefault().X;
                                        // The arrowhead is placed on the last segment: its end
                                        // point is the arrow's base and the point before it gives
                                        // the direction of travel.
                                        double MiddelYOverloop = PointsLedEnOverloop.LastOrDefault().Y;
                                        double XOverloop = PointsLedEnOverloop[PointsLedEnOverloop.Count - 2].X;
                                        double YOverloop = PointsLedEnOverloop[PointsLedEnOverloop.Count - 2].Y;

                                        double PijlRichting = 0;
                                        // Vertical last segment: a triangle with a 20 px wide base
                                        // at the end point and its tip 15 px further down
                                        // (direction 1) or up (-1). Example: a segment from y =
                                        // 100 to y = 185 gives direction 1 and a tip at y = 200.
                                        if (MiddelXOverloop.Equals(XOverloop))
                                        {
                                            if (MiddelYOverloop > YOverloop)
                                            {
                                                PijlRichting = 1;
                                            }
                                            else
                                            {
                                                PijlRichting = -1;
                                            }
                                            PointsLedEnOverloopPijl.Add(new Point() { X = MiddelXOverloop - (10), Y = MiddelYOverloop });
                                            PointsLedEnOverloopPijl.Add(new Point() { X = MiddelXOverloop + (10), Y = MiddelYOverloop });
                                            PointsLedEnOverloopPijl.Add(new Point() { X = MiddelXOverloop, Y = MiddelYOverloop + (PijlRichting * 15) });
                                            // The fourth point repeats the first, closing the
                                            // outline explicitly.
                                            PointsLedEnOverloopPijl.Add(new Point() { X = MiddelXOverloop - (10), Y = MiddelYOverloop });
                                        }
                                        else if (MiddelYOverloop.Equals(YOverloop))
                                        {
                                            // Horizontal last segment: a 20 px tall base with the
                                            // tip 15 px to the right (1) or left (-1). If the last
                                            // segment is neither vertical nor horizontal, no arrow
                                            // points are added and the polygon has nothing to
                                            // draw.
                                            if (MiddelXOverloop > XOverloop)
                                            {
                                                PijlRichting = 1;
                                            }
                                            else
                                            {
                                                PijlRichting = -1;
                                            }
                                            PointsLedEnOverloopPijl.Add(new Point() { X = MiddelXOverloop, Y = MiddelYOverloop - (10) });
                                            PointsLedEnOverloopPijl.Add(new Point() { X = MiddelXOverloop, Y = MiddelYOverloop + (10) });
                                            PointsLedEnOverloopPijl.Add(new Point() { X = MiddelXOverloop + (PijlRichting * 15), Y = MiddelYOverloop });
                                            PointsLedEnOverloopPijl.Add(new Point() { X = MiddelXOverloop, Y = MiddelYOverloop - (10) });
                                        }

                                        // Filled red arrow with the same tooltip and visibility
                                        // binding as its line.
                                        Polygon PolyPijlLedenOverloop = new Polygon
                                        {
                                            ToolTip = "overloop",
                                            Points = PointsLedEnOverloopPijl,
                                            HorizontalAlignment = HorizontalAlignment.Left,
                                            VerticalAlignment = VerticalAlignment.Top,
                                            Fill = Brushes.Red
                                        };
                                        RenderOptions.SetEdgeMode(PolyPijlLedenOverloop, EdgeMode.Aliased);
                                        PolyPijlLedenOverloop.SetBinding(Polygon.VisibilityProperty, visibility);
                                        ActieveCanvas.Children.Add(PolyPijlLedenOverloop);
                                    }
                                }
                            }
                        }
                    }
                    // Two passes draw the black routes: pass 0 uses the 'led' parameter with
                    // LedigingBestemmingen, pass 1 uses 'led2' with ExtraLedigingBestemmingen.
                    // Both run whether or not the red route was drawn.
                    for (int i = 0; i < 2; i++)
                    {
                        // New collections are needed on each pass: the first pass's Polyline and
                        // Polygon keep referencing the collections they were given, so adding to
                        // those again would reshape the shapes already on the canvas.
                        PointsLed = new PointCollection();
                        PointsLedPijl = new PointCollection();
                        // Pass 0 is always enabled; pass 1 stays off unless a 'led2_aan' parameter
                        // is present and its Bool is true.
                        bool Lediging_Aan = false;
                        string BestemmingParameter = string.Empty;
                        ObservableCollection<Voorziening> Bestemmingen = null;
                        if (i.Equals(0))
                        {
                            Lediging_Aan = true;
                            BestemmingParameter = "led";
                            Bestemmingen = Voorziening.LedigingBestemmingen;
                        }
                        else if (i.Equals(1))
                        {
                            BestemmingParameter = "led2";
                            Bestemmingen = Voorziening.ExtraLedigingBestemmingen;

                            // As with 'wos_aan', a present 'led2_aan' parameter must carry a Bool
                            // value, because Bool.Value is read directly.
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(BestemmingParameter + "_aan")).FirstOrDefault() != null)
                            {
                                Lediging_Aan = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(BestemmingParameter + "_aan")).FirstOrDefault().Bool.Value;
                            }
                        }
                        // The flow comes from 'deb_led' or 'deb_led2' as text and is parsed with
                        // the invariant culture, so '.' is the decimal separator; a missing
                        // parameter or unparsable text leaves 0.
                        double Deb_Led = 0;
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("deb_" + BestemmingParameter)).FirstOrDefault() != null)
                        {
                            double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("deb_" + BestemmingParameter)).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Deb_Led);
                        }
                        // A route is drawn only when its pass is enabled and its flow is non-zero;
                        // negative flows still draw.
                        if (Lediging_Aan && !Deb_Led.Equals(0))
                        {
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(BestemmingParameter)).FirstOrDefault() != null)
                            {
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(BestemmingParameter)).FirstOrDefault().Int != null)
                                {
                                    Voorziening LedigingBestemming = null;
                                    // Destination resolution mirrors the red route: index into
                                    // Bestemmingen when it has entries, where the entry must be
                                    // Actief; otherwise index into ViewModel.Input.Voorzieningen.
                                    // The Int must be a valid index into whichever list is used.
                                    if (Bestemmingen.Count > 0)
                                    {
                                        if (Bestemmingen[Voorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals(BestemmingParameter)).FirstOrDefault().Int.Value].Actief)
                                        {
                                            LedigingBestemming = ViewModel.Input.Voorzieningen
                                                .Where(Parameter => Parameter.Omschrijving.Equals(Bestemmingen[Voorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals(BestemmingParameter)).FirstOrDefault().Int.Value].Omschrijving)).FirstOrDefault();
                                        }
                                    }
                                    else
                                    {
                                        LedigingBestemming = ViewModel.Input.Voorzieningen[Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(BestemmingParameter)).FirstOrDefault().Int.Value];
                                    }

                                    if (LedigingBestemming != null)
                                    {
                                        // Unlike the red route's target, this lookup matches on
                                        // description alone and does not require the element to be
                                        // visible.
                                        SchematiseringOnderdeel SchematiseringOnderdeelLedigingbestemming = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering
                                            .Where(Parameter => Parameter.Omschrijving.Equals(LedigingBestemming.Omschrijving)).FirstOrDefault();
                                        if (SchematiseringOnderdeelLedigingbestemming != null)
                                        {
                                            double XLedigingBestemming = SchematiseringOnderdeelLedigingbestemming.Punten[0].X;
                                            double YLedigingBestemming = SchematiseringOnderdeelLedigingbestemming.Punten[0].Y;
                                            // Case 1, destination X strictly inside the own span:
                                            // the line has only two points. It starts directly in
                                            // the destination's column, 5 px (10 * 0.5) right of
                                            // its X, at the Punten[2] height, and runs vertically
                                            // to 15 px (25 * 0.6) above or below the destination.
                                            if (XLedigingBestemming > SchematiseringOnderdeelEigenVoorziening.Punten[0].X && XLedigingBestemming < SchematiseringOnderdeelEigenVoorziening.Punten[1].X)
                                            {
                                                if (Ylinks < YLedigingBestemming)
                                                {
                                                    PointsLed.Add(new Point() { X = (XLedigingBestemming * BreedteCanvas) + (10 * 0.5), Y = Ylinks * HoogteCanvas });
                                                    PointsLed.Add(new Point() { X = (XLedigingBestemming * BreedteCanvas) + (10 * 0.5), Y = (YLedigingBestemming * HoogteCanvas)  - 25 * 0.6});
                                                }
                                                else
                                                {
                                                    PointsLed.Add(new Point() { X = (XLedigingBestemming * BreedteCanvas) + (10 * 0.5), Y = Ylinks * HoogteCanvas });
                                                    PointsLed.Add(new Point() { X = (XLedigingBestemming * BreedteCanvas) + (10 * 0.5), Y = (YLedigingBestemming * HoogteCanvas) + 25 * 0.6 });
                                                }
                                            }
                                            else
                                            {
                                                // Case 2: the route starts at Punten[2].
                                                PointsLed.Add(new Point() { X = Xlinks * BreedteCanvas, Y = Ylinks * HoogteCanvas });
                                                // Start X within the destination's span. This
                                                // follows the red route's pattern, but the detour
                                                // for equal heights climbs 50 px, and a lower
                                                // destination always gets a straight drop.
                                                if (Xlinks > XLedigingBestemming && Xlinks <= SchematiseringOnderdeelLedigingbestemming.Punten[1].X)
                                                {
                                                    if (YLedigingBestemming.Equals(Ylinks))
                                                    {
                                                        PointsLed.Add(new Point() { X = Xlinks * BreedteCanvas, Y = (Ylinks * HoogteCanvas) - 50 });
                                                        PointsLed.Add(new Point() { X = (XLedigingBestemming * BreedteCanvas) + (10 *0.5), Y = (Ylinks * HoogteCanvas) - 50 });
                                                        PointsLed.Add(new Point() { X = (XLedigingBestemming * BreedteCanvas) + (10 * 0.5), Y = (YLedigingBestemming * HoogteCanvas) - 25 * 0.6 });
                                                    }
                                                    else if (YLedigingBestemming < Ylinks)
                                                    {
                                                        // Destination higher: straight up to 15 px below it.
                                                        PointsLed.Add(new Point() { X = Xlinks * BreedteCanvas, Y = (YLedigingBestemming * HoogteCanvas) + 25 * 0.6 });
                                                    }
                                                    else
                                                    {
                                                        // Destination lower: straight down to 15 px above
                                                        // it.
                                                        PointsLed.Add(new Point() { X = Xlinks * BreedteCanvas, Y = (YLedigingBestemming * HoogteCanvas) - 25 * 0.6 });
                                                    }
                                                }
                                                else
                                                {
                                                    // Start outside the destination's span and
                                                    // destination higher: the horizontal leg runs at the
                                                    // start height minus 1.35 times the gap, with no
                                                    // extra pixel offset. Example: Ylinks = 0.8,
                                                    // YLedigingBestemming = 0.5, HoogteCanvas = 400
                                                    // gives 0.8 - 0.3 * 1.35 = 0.395, i.e. 158 px, then
                                                    // down to 200 - 15 = 185 px.
                                                    if (YLedigingBestemming < Ylinks)
                                                    {
                                                        PointsLed.Add(new Point() { X = Xlinks * BreedteCanvas, Y = (Ylinks - ((Ylinks - YLedigingBestemming) * 1.35)) * HoogteCanvas });
                                                        PointsLed.Add(new Point() { X = (XLedigingBestemming * BreedteCanvas) + (10 * 0.5), Y = (Ylinks - ((Ylinks - YLedigingBestemming) * 1.35)) * HoogteCanvas });
                                                        PointsLed.Add(new Point() { X = (XLedigingBestemming * BreedteCanvas) + (10 * 0.5), Y = (YLedigingBestemming * HoogteCanvas) - 25 * 0.6 });
                                                    }
                                                    else
                                                    {
                                                        // Destination lower or at equal height: across at
                                                        // the start height, then vertically to 15 px above
                                                        // the destination; at equal height this last leg
                                                        // points 15 px upward, and so does the arrow.
                                                        PointsLed.Add(new Point() { X = (XLedigingBestemming * BreedteCanvas) + (10 * 0.5), Y = Ylinks * HoogteCanvas });
                                                        PointsLed.Add(new Point() { X = (XLedigingBestemming * BreedteCanvas) + (10 * 0.5), Y = (YLedigingBestemming * HoogteCanvas) - 25 * 0.6 });
                                                    }
                                                }
                                            }
                                            // Black 3 px line; as with the red route, every branch
                                            // above leaves at least two points.
                                            Polyline PolyLineLedenOverloop = new Polyline
                                            {
                                                ToolTip = "lediging",
                                                Points = PointsLed,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                VerticalAlignment = VerticalAlignment.Top,
                                                Stroke = System.Windows.Media.Brushes.Black,
                                                StrokeThickness = 3
                                            };
                                            RenderOptions.SetEdgeMode(PolyLineLedenOverloop, EdgeMode.Aliased);
                                            // Same component binding as every other shape, so all
                                            // routes of the component toggle together.
                                            PolyLineLedenOverloop.SetBinding(Polyline.VisibilityProperty, visibility);
                                            ActieveCanvas.Children.Add(PolyLineLedenOverloop);

                                            //Richting naar overzijde
                                            double MiddelXLedigingbestemming = PointsLed.LastOrDefault().X;
                                            // The arrowhead is built exactly as for the red route,
                                            // from the last two points of this pass's line.
                                            double MiddelYLedigingbestemming = PointsLed.LastOrDefault().Y;
                                            double XLedigingbestemming = PointsLed[PointsLed.Count - 2].X;
                                            double YLedigingbestemming = PointsLed[PointsLed.Count - 2].Y;

                                            double PijlRichting = 0;
                                            // A vertical last segment gives a 20 px wide base and
                                            // a tip 15 px along the travel direction; a horizontal
                                            // one gives a 20 px tall base; any other slope leaves
                                            // the arrow empty.
                                            if (MiddelXLedigingbestemming.Equals(XLedigingbestemming))
                                            {
                                                if (MiddelYLedigingbestemming > YLedigingbestemming)
                                                {
                                                    PijlRichting = 1;
                                                }
                                                else
                                                {
                                                    PijlRichting = -1;
                                                }
                                                PointsLedPijl.Add(new Point() { X = MiddelXLedigingbestemming - (10), Y = MiddelYLedigingbestemming });
                                                PointsLedPijl.Add(new Point() { X = MiddelXLedigingbestemming + (10), Y = MiddelYLedigingbestemming });
                                                PointsLedPijl.Add(new Point() { X = MiddelXLedigingbestemming, Y = MiddelYLedigingbestemming + (PijlRichting * 15) });
                                                PointsLedPijl.Add(new Point() { X = MiddelXLedigingbestemming - (10), Y = MiddelYLedigingbestemming });
                                            }
                                            else if (MiddelYLedigingbestemming.Equals(YLedigingbestemming))
                                            {
                                                if (MiddelXLedigingbestemming > XLedigingbestemming)
                                                {
                                                    PijlRichting = 1;
                                                }
                                                else
                                                {
                                                    PijlRichting = -1;
                                                }
                                                PointsLedPijl.Add(new Point() { X = MiddelXLedigingbestemming, Y = MiddelYLedigingbestemming - (10) });
                                                PointsLedPijl.Add(new Point() { X = MiddelXLedigingbestemming, Y = MiddelYLedigingbestemming + (10) });
                                                PointsLedPijl.Add(new Point() { X = MiddelXLedigingbestemming + (PijlRichting * 15), Y = MiddelYLedigingbestemming });
                                                PointsLedPijl.Add(new Point() { X = MiddelXLedigingbestemming, Y = MiddelYLedigingbestemming - (10) });
                                            }

                                            // Filled black arrow with the "lediging" tooltip.
                                            Polygon PolyPijlLedenLedigingbestemming = new Polygon
                                            {
                                                ToolTip = "lediging",
                                                Points = PointsLedPijl,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                VerticalAlignment = VerticalAlignment.Top,
                                                Fill = Brushes.Black
                                            };
                                            RenderOptions.SetEdgeMode(PolyPijlLedenLedigingbestemming, EdgeMode.Aliased);
                                            PolyPijlLedenLedigingbestemming.SetBinding(Polygon.VisibilityProperty, visibility);
                                            // Each enabled pass adds one line and one arrow, so a
                                            // component can end up with up to three routes on the
                                            // canvas.
                                            ActieveCanvas.Children.Add(PolyPijlLedenLedigingbestemming);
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
