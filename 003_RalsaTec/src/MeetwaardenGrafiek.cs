using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace RalsaTec
{
    /// <summary>
    /// Draws the series as one or more frozen stroked geometries, one DrawingVisual each, exposed
    /// as visual children.
    /// </summary>
    class MeetwaardenGrafiek : FrameworkElement
    {
        private VisualCollection Collectie;

        /// <summary>
        /// de contsructor opent een array in datatype van meetwaarden
        /// als er namelijk over w kwaliteit van de data wordt geoordeeld, wordt hij slecht
        /// We proberen d.m.v. deze klasse dit op te lossen.
        /// </summary>
        /// <param name="Meetwaarden"></param>
        public MeetwaardenGrafiek(ObservableCollection<Meetwaarde> Meetwaarden, double CanvasHoogte, double MinimumAs, double MaximumAs, DateTime MinimumDatum, Binding KleurBinding)
        {
            //1 Maak de Collectie aan
            Collectie = new VisualCollection(this);
            //2 Maak de visigram aan
            DrawingVisual Visual = new DrawingVisual();

            //3a Maak de gemoetrie aan
            StreamGeometry Geometrie = new StreamGeometry();
            StreamGeometryContext nc = Geometrie.Open();
            int aantal = 0;
            DateTime di = default(DateTime);
            //4 Begin Loopje
            foreach (Meetwaarde TMW in Meetwaarden)
            {
                //als gat, dan afsluiten en een nieuwe beginnen
                if (!di.Equals(default(DateTime)))
                {
                    // A step of more than one minute ends the current line so gaps show as breaks;
                    // equal or earlier timestamps keep the line going.
                    if ((TMW.Datum - di).TotalMinutes > 1)
                    {
                        //we sluiten de geometrie af en tekenen hem met een pen die aan de kleur gebonden is
                        nc.Close();
                        // Freezing before drawing lets WPF use the geometry read-only.
                        Geometrie.Freeze();

                        using (DrawingContext dc = Visual.RenderOpen())
                        {
                            Pen p = new Pen() { Thickness = 6 };
                            // Each segment gets its own pen bound to KleurBinding, so a colour
                            // change reaches every segment.
                            BindingOperations.SetBinding(p, Pen.BrushProperty, KleurBinding);
                            dc.DrawGeometry(null, p, Geometrie);
                        }
                        Collectie.Add(Visual);
                        //4.9 begin een nieuwe visual met een nieuwe geometrie
                        Visual = new DrawingVisual();
                        Geometrie = new StreamGeometry();
                        nc = Geometrie.Open();
                        // Resetting to 0 makes the next point start a new figure instead of a line
                        // across the gap.
                        aantal = 0;

                    }
                }
                //4.1 Bereken de X-as en Y-as informatie
                double X = (TMW.Datum - MinimumDatum).TotalMinutes;
                // Normalises the level to 0..1 over the axis range, e.g. level 1.5 with axis 1..3
                // gives 0.25; equal minimum and maximum divides by zero.
                double Y = (TMW.WaterstandNAP - MinimumAs) / (MaximumAs - MinimumAs);
                //4.2 Start een pad
                if (aantal.Equals(0))
                {
                    // Y is flipped because screen Y grows downward: 0.25 on height 200 lands at
                    // 150.
                    nc.BeginFigure(new Point() { X = X, Y = (1 - Y) * CanvasHoogte }, true, false);
                }
                else
                {
                    //4.3 Ga naar het ptje
                    nc.LineTo(new Point() { X = X, Y = (1 - Y) * CanvasHoogte }, true, false);
                }
                //4.91 kijk of je over 7300 punten zit
                //als je dat zit, dan wordt er een nieuw stuk begonnen
                if (aantal > 7300)
                {
                    //we sluiten de geometrie af en tekenen hem met een pen die aan de kleur gebonden is
                    nc.Close();
                    Geometrie.Freeze();

                    using (DrawingContext dc = Visual.RenderOpen())
                    {
                        Pen p = new Pen() { Thickness = 6 };
                        BindingOperations.SetBinding(p, Pen.BrushProperty, KleurBinding);
                        dc.DrawGeometry(null, p, Geometrie);
                    }
                    Collectie.Add(Visual);
                    //4.9 begin een nieuwe visual met een nieuwe geometrie
                    Visual = new DrawingVisual();
                    Geometrie = new StreamGeometry();
                    nc = Geometrie.Open();
                    // The new segment starts on the point just drawn, so consecutive pieces join
                    // without a visible break.
                    nc.BeginFigure(new Point() { X = X, Y = (1 - Y) * CanvasHoogte }, true, false);
                    aantal = 0;
                }
                aantal++;
                di = TMW.Datum;
            }
            // A final segment of a single point is not drawn, and an empty series adds no visuals.
            if (aantal > 1)
            {
                //we sluiten de geometrie af en tekenen hem met een pen die aan de kleur gebonden is
                nc.Close();
                Geometrie.Freeze();

                using (DrawingContext dc = Visual.RenderOpen())
                {
                    Pen p = new Pen() { Thickness = 6 };
                    BindingOperations.SetBinding(p, Pen.BrushProperty, KleurBinding);
                    dc.DrawGeometry(null, p, Geometrie);
                }
                Collectie.Add(Visual);
            }
        }
        /// <summary>
        /// These two overrides make the collected visuals part of the visual tree so they render
        /// and hit-test.
        /// </summary>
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
