using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for WatervraagGrafiek.xaml: the water demand that the selected facility
    /// group or facility serves, as the amount emptied per moment (Vrz.led1 plus Vrz.led2, as a
    /// facility carries its emptying, drawn as Vrz.led), with the moments after the chosen time
    /// veiled.
    /// </summary>
    public partial class WatervraagGrafiek : GrafiekBasis
    {
        public WatervraagGrafiek()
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
            IList<Resultaat> TijdVerloop = StaafGrafiek.GekozenVerloop(ViewModel, ResultaatNummer);

            if (TijdVerloop == null || TijdVerloop.Count.Equals(0))
            {
                StaafGrafiek.Leeg(Grafiek, "geen resultaten beschikbaar");
                return;
            }

            StaafGrafiek.Verloop(Grafiek, ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.led"))
                .Select(Parameter => Tuple.Create(Parameter, StaafGrafiek.PerMoment(TijdVerloop, "Vrz.led1").Zip(StaafGrafiek.PerMoment(TijdVerloop, "Vrz.led2"), (Led1, Led2) => Led1 + Led2).ToArray()))
                .ToList());

            // The series (result 0) has no moment to veil.
            if (ResultaatNummer > 0)
            {
                StaafGrafiek.Masker(Grafiek, ViewModel.Input.ResultaatInstellingen.Tijdstip, TijdVerloop.Count);
            }
        }
    }
}
