/*
 * Draws the results as one black polyline of log-scaled averages. The constructor does all the
 * work once. For each Resultaat it sums the values that are present, takes Log10 of that sum
 * divided by 24, and maps the result between the two reference bounds onto the canvas. It appends
 * each point to a StreamGeometry and cuts the line into frozen DrawingVisual chunks. The two
 * overrides hand those chunks to WPF for rendering.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace RalsaTec
{
    internal class ConcentratieGrafiek : FrameworkElement
    {
        /// <summary>
        /// Holds the chunk visuals; constructing it with this makes the element their visual
        /// parent.
        /// </summary>
        VisualCollection Collectie;

        public ConcentratieGrafiek(ObservableCollection<Resultaat> ConcentratieVerloop, double CanvasBreedte, double CanvasHoogte, double BeginReferentieHoogte, double EindReferentieHoogte)
        {
            Collectie = new VisualCollection(this);

            DrawingVisual dv = new DrawingVisual();

            StreamGeometry SG = new StreamGeometry();

            StreamGeometryContext sgc;

            sgc = SG.Open();

            int counter = 0;

            foreach (Resultaat item in ConcentratieVerloop)
            {
                double Totaal = 0;

                foreach (ResultaatParameter RP in item.Resultaten)
                {
                    if (RP.Double.HasValue)
                    {
                        Totaal += RP.Double.Value;
                    }
                }

                // Null values add nothing to Totaal, but the divisor stays 24 either way.
                double Gemiddelde = Totaal / 24;

                double Logaritme = Math.Log10(Gemiddelde);

                // Bounds 0 and 3 with an average of 100 give 2/3, so the point sits a third of the
                // way down. Log10 of zero is negative infinity, which the clamp pins to an edge.
                double ReferentieHoogte = (Logaritme - BeginReferentieHoogte) / (EindReferentieHoogte - BeginReferentieHoogte);

                if (ReferentieHoogte < 0)
                    ReferentieHoogte = 0;
                if (ReferentieHoogte > 1)
                    ReferentieHoogte = 1;

                // IndexOf over Count puts the first point at x = 0 and the last at (Count−1)/Count
                // of the width; 4 results give 0, 0.25, 0.5 and 0.75.
                double PositieBreedte = (double)ConcentratieVerloop.IndexOf(item) / (double)ConcentratieVerloop.Count;

                if (counter.Equals(0))
                {
                    sgc.BeginFigure(new Point()
                    {
                        X = PositieBreedte * CanvasBreedte,
                        Y = (1 - ReferentieHoogte) * CanvasHoogte
                    }, true, false);
                }
                else
                {
                    sgc.LineTo(new Point()
                    {
                        X = PositieBreedte * CanvasBreedte,
                        Y= (1 - ReferentieHoogte) * CanvasHoogte
                    }, true, false);
                }

                counter++;

                // After 7300 points the figure is drawn into its own visual and a new figure
                // starts at this same point, so the line stays continuous; counter restarts at 1
                // because that start point already counts.
                if (counter > 7300)
                {
                    sgc.Close();
                    SG.Freeze();
                    using (DrawingContext dc = dv.RenderOpen())
                    {
                        Pen p = new Pen(Brushes.Black, 1);
                        dc.DrawGeometry(null, p, SG);
                    }

                    Collectie.Add(dv);

                    dv = new DrawingVisual();

                    SG = new StreamGeometry();

                    sgc = SG.Open();

                    sgc.BeginFigure(new Point()
                    {
                        X = PositieBreedte * CanvasBreedte,
                        Y = (1 - ReferentieHoogte) * CanvasHoogte
                    }, true, false);

                    counter = 1;
                }
            }
            // A figure with only its start point has no segment, so a single leftover point or an
            // empty collection adds no visual.
            if (counter > 1)
            {
                sgc.Close();
                SG.Freeze();
                using (DrawingContext dc = dv.RenderOpen())
                {
                    Pen p = new Pen(Brushes.Black, 1);
                    dc.DrawGeometry(null, p, SG);
                }

                Collectie.Add(dv);
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return Collectie[index];
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return Collectie.Count;
            }
        }
    }
}
