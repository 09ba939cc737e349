/*
 * Lets the user end a destination choice with a button instead of a selection, writing the outcome
 * into two Parameter objects passed in by the caller. Each button handler sets a letter code on
 * BestemmingParameter and an index on BestemmingWaardeParameter, calls
 * MainWindow.Window.BestemmingKiezenSluiten and then closes the window; the closing handler resets
 * Plattegrond.BestemmingSelecteren on the main window and drops both references.
 */
using MahApps.Metro.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for BestemmingKiezen.xaml
    /// </summary>
    public partial class BestemmingKiezen : MetroWindow
    {
        public BestemmingKiezen(string Title, Parameter BestemmingParameter, Parameter Parameter, int VoorzieningIndex)
        {
            // InitializeComponent comes first because it creates Bericht and SysteemUitKnop, which
            // are used just below.
            this.InitializeComponent();

            this.Title = Title.ToUpper();
            this.Bericht.Content = "selecteer een bestemming in de plattegrond";
            this.BestemmingParameter = BestemmingParameter;
            this.BestemmingWaardeParameter = Parameter;
            this.VoorzieningIndex = VoorzieningIndex;

            // Only an exact "drl" name disables the SysteemUit button, so SysteemUit cannot be
            // reached for that parameter.
            if (Parameter.Naam.Equals("drl") == true)
            {
                this.SysteemUitKnop.IsEnabled = false;
            }
        }

        private int VoorzieningIndex = -1;

        private Parameter BestemmingParameter = null;
        private Parameter BestemmingWaardeParameter = null;

        /// <summary>
        /// voert acties uit wanneer het formulier gesloten wordt
        /// </summary>
        private void Sluiten(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MainWindow.Window.Plattegrond.BestemmingSelecteren = false;
            this.BestemmingParameter = null;
            this.BestemmingWaardeParameter = null;
        }

        /// <summary>
        /// voert acties uit wanneer op de systeem uit knop gedrukt wordt
        /// </summary>
        private void SysteemUit(object sender, RoutedEventArgs e)
        {
            // Both parameters are written before Close because the Sluiten handler sets both
            // fields to null; -1 is stored as the index in this case.
            if (this.BestemmingWaardeParameter.Naam.Equals("led") == true)
            {
                this.BestemmingParameter.String = "R";
            }
            else
            {
                this.BestemmingParameter.String = "O";
            }

            this.BestemmingWaardeParameter.Int = -1;
            MainWindow.Window.BestemmingKiezenSluiten();
            this.Close();
        }

        /// <summary>
        /// voert acties uit wanneer op de geen knop gedrukt wordt
        /// </summary>
        private void Geen(object sender, RoutedEventArgs e)
        {
            // Here the test is Contains on BestemmingParameter, so a name such as "drl_2" also
            // gets "K"; SysteemUit instead tests Equals on the other parameter's name.
            if (this.BestemmingParameter.Naam.Contains("drl") == true)
            {
                this.BestemmingParameter.String = "K";
            }
            else
            {
                this.BestemmingParameter.String = "E";
            }

            this.BestemmingWaardeParameter.Int = this.VoorzieningIndex;
            MainWindow.Window.BestemmingKiezenSluiten();
            this.Close();
        }
    }
}
