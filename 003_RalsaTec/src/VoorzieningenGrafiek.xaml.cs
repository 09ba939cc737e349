using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for VoorzieningenGrafiek.xaml: the balance of every facility of one
    /// result as a stacked bar over the facility parameters, at the chosen moment (the series,
    /// result number 0, shows its totals).
    /// </summary>
    public partial class VoorzieningenGrafiek : GrafiekBasis
    {
        public VoorzieningenGrafiek()
        {
            // In design mode InitializeComponent is skipped, so Grafiek stays null there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                InitializeComponent();
            }
        }

        protected override Canvas Tekenvlak
        {
            get { return Grafiek; }
        }

        protected override void Tekenen(Canvas Grafiek)
        {
            var Namen = new List<string>();
            var Staven = new List<List<Tuple<GrafiekParameter, double>>>();
            double Maximum = 0;

            foreach (VoorzieningResultaat Voorziening in ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen)
            {
                IEnumerable<ResultaatParameter> Waarden = StaafGrafiek.Waarden(Voorziening.Resultaten, Voorziening.TijdVerloop, ResultaatNummer, ViewModel.Input.ResultaatInstellingen.Tijdstip);

                Namen.Add(StaafGrafiek.Omschrijving(Voorziening.Resultaten));
                Staven.Add(ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Voorziening)
                    .Select(Parameter => Tuple.Create(Parameter, StaafGrafiek.Waarde(Waarden, Parameter.Naam)))
                    .ToList());

                // The inflow plus the absolute balance difference is the height of the largest
                // bar.
                Maximum = Math.Max(Maximum, Math.Max(StaafGrafiek.Waarde(Waarden, "Vrz.in") + Math.Abs(StaafGrafiek.Waarde(Waarden, "Bal.dif")), StaafGrafiek.Som(Staven.Last())));
            }

            StaafGrafiek.Staven(Grafiek, Namen, Staven, Maximum, "m³");
        }
    }
}
