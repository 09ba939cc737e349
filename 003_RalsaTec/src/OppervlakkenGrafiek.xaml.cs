using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for OppervlakkenGrafiek.xaml: the balance of each surface that drains to
    /// the selected facility, one stacked bar per surface over the surface parameters, at the
    /// chosen moment (the series, result number 0, shows its totals). A selected group has no
    /// surfaces.
    /// </summary>
    public partial class OppervlakkenGrafiek : GrafiekBasis
    {
        public OppervlakkenGrafiek()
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
            int VoorzieningIndex = ViewModel.Input.ResultaatInstellingen.VoorzieningSelectie;

            if (!ViewModel.Input.ResultaatInstellingen.VoorzieningGroepSelectie.Equals(-1) || VoorzieningIndex < 0
                || VoorzieningIndex >= ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Count)
            {
                StaafGrafiek.Leeg(Grafiek, "geen oppervlakken");
                return;
            }

            var Namen = new List<string>();
            var Staven = new List<List<Tuple<GrafiekParameter, double>>>();
            double Maximum = 0;

            foreach (Resultaat Oppervlak in ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].Oppervlakken)
            {
                IEnumerable<ResultaatParameter> Waarden = StaafGrafiek.Waarden(Oppervlak.Resultaten, Oppervlak.TijdVerloop, ResultaatNummer, ViewModel.Input.ResultaatInstellingen.Tijdstip);

                Namen.Add(StaafGrafiek.Omschrijving(Oppervlak.Resultaten));
                Staven.Add(ViewModel.Static.BalansGrafiekParameters.Where(Parameter => !Parameter.Voorziening)
                    .Select(Parameter => Tuple.Create(Parameter, StaafGrafiek.Waarde(Waarden, Parameter.Naam)))
                    .ToList());

                // The rainfall on the surface is the height of the largest bar.
                Maximum = Math.Max(Maximum, Math.Max(StaafGrafiek.Waarde(Waarden, "Inl.nsl"), StaafGrafiek.Som(Staven.Last())));
            }

            StaafGrafiek.Staven(Grafiek, Namen, Staven, Maximum, "m³");
        }
    }
}
