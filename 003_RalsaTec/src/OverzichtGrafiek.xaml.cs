using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for OverzichtGrafiek.xaml: the water-balance overview, one stacked bar per
    /// result that was read (series, storms, discharge) at the chosen moment, split over the
    /// overview parameters. The absolute chart shares one scale in m³; the percentage chart shows
    /// each bar as a share of its rainfall.
    /// </summary>
    public partial class OverzichtGrafiek : GrafiekBasis
    {
        public OverzichtGrafiek()
        {
            // In design mode InitializeComponent is skipped, so Grafiek stays null there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                InitializeComponent();
            }
        }

        /// <summary>
        /// Set on the chart of the percentage tab.
        /// </summary>
        public bool Procentueel { get; set; }

        protected override Canvas Tekenvlak
        {
            get { return Grafiek; }
        }

        /// <summary>
        /// The overview belongs to no single result.
        /// </summary>
        protected override bool Getoond
        {
            get { return true; }
        }

        protected override void Tekenen(Canvas Grafiek)
        {
            var Namen = new List<string>();
            var Staven = new List<List<Tuple<GrafiekParameter, double>>>();
            double Maximum = Procentueel ? 100 : 0;

            foreach (Resultaten Resultaat in ViewModel.Input.ResultatenCollectie.Where(Parameter => Parameter.Som != null && Parameter.Som.Count > 0))
            {
                var Som = Resultaat.Som[StaafGrafiek.Moment(ViewModel.Input.ResultaatInstellingen.Tijdstip, Resultaat.Som.Count)].Resultaten;

                // The rainfall plus the absolute balance difference is the whole volume, as in
                // the system chart.
                double Totaal = StaafGrafiek.Waarde(Som, "Inl.nsl") + Math.Abs(StaafGrafiek.Waarde(Som, "Bal.dif"));

                Namen.Add(Resultaat.Code);
                Staven.Add(ViewModel.Static.OverzichtGrafiekParameters
                    .Select(Parameter => Tuple.Create(Parameter, Procentueel ? (Totaal > 0 ? StaafGrafiek.Waarde(Som, Parameter.Naam) / Totaal * 100 : 0) : StaafGrafiek.Waarde(Som, Parameter.Naam)))
                    .ToList());

                if (!Procentueel)
                {
                    Maximum = Math.Max(Maximum, Math.Max(Totaal, StaafGrafiek.Som(Staven.Last())));
                }
            }

            StaafGrafiek.Staven(Grafiek, Namen, Staven, Maximum, Procentueel ? "%" : "m³");
        }
    }
}
