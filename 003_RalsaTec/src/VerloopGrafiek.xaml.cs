using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for VerloopGrafiek.xaml: the course of the selected facility group or
    /// facility, one line per time parameter with the amount of each moment (where the
    /// cumulative chart stacks the running totals), and the moments after the chosen time
    /// veiled.
    /// </summary>
    public partial class VerloopGrafiek : GrafiekBasis
    {
        public VerloopGrafiek()
        {
            // In design mode InitializeComponent is skipped, so Grafiek stays null there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                InitializeComponent();
            }
        }

        /// <summary>
        /// The veil is redrawn while this is false.
        /// </summary>
        public bool MaskerUpToDate = false;

        protected override Canvas Tekenvlak
        {
            get { return Grafiek; }
        }

        public override void Updaten()
        {
            if (!UpToDate)
            {
                Tekenen();
            }
            else if (!MaskerUpToDate && ViewModel != null && Getoond)
            {
                MaskerTekenen(Grafiek);
            }
        }

        protected override void Tekenen(Canvas Grafiek)
        {
            IList<Resultaat> TijdVerloop = StaafGrafiek.GekozenVerloop(ViewModel, ResultaatNummer);

            if (TijdVerloop == null || TijdVerloop.Count.Equals(0))
            {
                StaafGrafiek.Leeg(Grafiek, "geen resultaten beschikbaar");
                return;
            }

            StaafGrafiek.Verloop(Grafiek, ViewModel.Static.TijdGrafiekParameters
                .Select(Parameter => Tuple.Create(Parameter, StaafGrafiek.PerMoment(TijdVerloop, Parameter.Naam)))
                .ToList());

            MaskerTekenen(Grafiek);
        }

        private void MaskerTekenen(Canvas Grafiek)
        {
            IList<Resultaat> TijdVerloop = StaafGrafiek.GekozenVerloop(ViewModel, ResultaatNummer);

            // The series (result 0) has no moment to veil.
            if (TijdVerloop != null && ResultaatNummer > 0)
            {
                MaskerUpToDate = true;
                StaafGrafiek.Masker(Grafiek, ViewModel.Input.ResultaatInstellingen.Tijdstip, TijdVerloop.Count);
            }
        }
    }
}
