using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using MahApps.Metro.Controls;

namespace RalsaTec
{
    public partial class MainWindow
    {
        /// <summary>
        /// The result and substance tabs of the rainfall series (result number 0), kept so that
        /// they are added once.
        /// </summary>
        private TabItem ReeksResultaatTab;
        private TabItem ReeksStoffenTab;

        #region Exporteren

        /// <summary>
        /// Opens the export window on the open simulation. Its Exporteer button writes the chosen
        /// results to Excel in the simulation's export folder.
        /// </summary>
        private void ExportSelecteren(object sender, RoutedEventArgs e)
        {
            ExportSelectie ExportSelectie = new ExportSelectie { DataContext = DataContext, Owner = this };
            ExportSelectie.ShowDialog();
        }

        /// <summary>
        /// The export window works on the open simulation, so the simulation selected in the
        /// project's table must be the one that is open.
        /// </summary>
        private void SimulatiesExporteren(object sender, RoutedEventArgs e)
        {
            if (SimulatieTabel.SelectedItem is Simulatie Simulatie && Simulatie.Equals(ViewModel.Static.Instellingen.ActieveSimulatie))
            {
                ExportSelecteren(sender, e);
            }
            else
            {
                ShowMessage("EXPORTEER", "Open de simulatie om de resultaten te exporteren.").ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Exports the overflow events of every simulation of the project or group selected in
        /// the projects tree to gebeurtenissen.xlsx in each project folder, on a worker
        /// (GebeurtenissenExport) that reports its progress per simulation.
        /// </summary>
        private async void GebeurtenissenExporten(object sender, RoutedEventArgs e)
        {
            VoortgangsDialoog = await ShowProgressMessage("GEBEURTENISSEN EXPORTEREN", "Bezig met het exporteren.");

            // The worker reads each simulation without the dialogs of opening one.
            SimulatieOverride = true;

            BackgroundWorker ExportThread = new BackgroundWorker { WorkerReportsProgress = true };
            ExportThread.DoWork += GebeurtenissenExport;
            ExportThread.ProgressChanged += GebeurtenissenExporterenUpdate;
            ExportThread.RunWorkerCompleted += GebeurtenissenExporterenCompleet;
            ExportThread.RunWorkerAsync();
        }

        /// <summary>
        /// Saves the open simulation and puts a copy of its data (gegevens.xml) in its export
        /// folder, beside the Excel files of the export window, which leaves this file in place.
        /// </summary>
        private void ExporteerGegevens(object sender, RoutedEventArgs e)
        {
            if (ViewModel.Static.Instellingen.ActieveSimulatie == null)
            {
                return;
            }

            SimulatieOpslaan(sender, e);

            string Gegevens = Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "gegevens.xml");
            string ExportPad = Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "export");

            try
            {
                Directory.CreateDirectory(ExportPad);
                File.Copy(Gegevens, Path.Combine(ExportPad, "gegevens.xml"), true);
                Process.Start(ExportPad);
            }
            catch (IOException Fout)
            {
                ShowMessage("EXPORTEER", "De gegevens zijn niet geëxporteerd.\n\n" + Fout.Message).ConfigureAwait(false);
            }
        }

        #endregion

        #region Resultaattabs

        /// <summary>
        /// Builds the result and substance tabs of the rainfall series and of the regular and
        /// extreme storms, as AangepasteResultaatTabsAanmaken does for the custom storms. Result
        /// numbers follow ResultatenCollectie: 0 the series, then the regular storms from 1, then
        /// the extreme ones. Each tab is visible only while its series or storm is switched on.
        /// </summary>
        private void StandaardResultaatTabsAanmaken()
        {
            if (ReeksResultaatTab == null)
            {
                ReeksResultaatTab = ResultaatTabItem(new ResultaatTab() { ResultaatNummer = 0, NeerslagReeks = true }, "NEERSLAGREEKS", "Input.ReeksParameters[0].Bool");
                ReeksStoffenTab = ResultaatTabItem(new StofTab() { ResultaatNummer = 0, NeerslagReeks = true }, "NEERSLAGREEKS", "Input.ReeksParameters[0].Bool");

                // One tab in a tab control of its own, as the storm groups are, so that
                // ResultaatSelecteren finds it; the series comes first, as in StoffenControl.
                WaterbalansControl.Items.Insert(1, new TabItem { Header = "NEERSLAGREEKS", Content = Tabs(ReeksResultaatTab) });
                StoffenControl.Items.Insert(0, new TabItem { Header = "NEERSLAGREEKS", Content = Tabs(ReeksStoffenTab) });
            }

            ObservableCollection<BuiParameter>[] Buien = { ViewModel.Input.ReguliereBuien, ViewModel.Input.ExtremeBuien };
            string[] Paden = { "Input.ReguliereBuien[", "Input.ExtremeBuien[" };
            TabControl[] ResultaatControls = { ReguliereBuienTabControl, ExtremeBuienTabControl };
            TabControl[] StoffenControls = { StoffenReguliereBuienTabControl, StoffenExtremeBuienTabControl };
            int ResultaatNummer = 1;

            for (int i = 0; i < Buien.Length; i++)
            {
                ResultaatControls[i].Items.Clear();
                StoffenControls[i].Items.Clear();

                foreach (BuiParameter Stat in Buien[i])
                {
                    string Actief = Paden[i] + Buien[i].IndexOf(Stat).ToString() + "].Actief";
                    string Naam = (Stat.Bui?.Naam ?? Stat.Code)?.ToUpper();

                    ResultaatControls[i].Items.Add(ResultaatTabItem(new ResultaatTab() { ResultaatNummer = ResultaatNummer, NeerslagReeks = false }, Naam, Actief));
                    StoffenControls[i].Items.Add(ResultaatTabItem(new StofTab() { ResultaatNummer = ResultaatNummer }, Naam, Actief));
                    ResultaatNummer++;
                }
            }
        }

        private TabItem ResultaatTabItem(UserControl Inhoud, string Kop, string Zichtbaar)
        {
            TabItem Tab = new TabItem() { Header = Kop, Content = Inhoud };
            ControlsHelper.SetHeaderFontSize(Tab, 14);
            Tab.SetBinding(VisibilityProperty, new Binding()
            {
                Path = new PropertyPath(Zichtbaar),
                Mode = BindingMode.OneWay,
                Converter = new TabVisibilityConverter()
            });
            return Tab;
        }

        #endregion

        #region Grafiekparameters

        /// <summary>
        /// The balance parameters that the result charts draw, with their colours: the time
        /// charts (system, areas, course), the balance bars (facilities with Voorziening set,
        /// surfaces without) and the overview. Berging marks the stored water; Code names the
        /// colour that the floor plan's relation table gives a route (emptying, drain, supply
        /// from a coupling, overflow).
        /// </summary>
        private void GrafiekParametersVullen()
        {
            string[,] Parameters =
            {
                { "Inl.vcht", "bevochtiging oppervlak", "#A6A6A6", "" },
                { "Inl.vdp", "verdamping oppervlak", "#FFC000", "" },
                { "Inl.inf", "infiltratie oppervlak", "#C96009", "" },
                { "Inl.brg", "berging oppervlak", "#92D050", "" },
                { "Inl.ovl", "afstroming oppervlak", "#8EB4E3", "" },
                { "Vrz.vcht", "bevochtiging voorziening", "#7F7F7F", "" },
                { "Vrz.vdp", "verdamping voorziening", "#FFFF00", "" },
                { "Vrz.inf", "infiltratie voorziening", "#984807", "" },
                { "Vrz.led", "lediging", "#7030A0", "BALANS_GRAFIEK_LEDIGING_BEREIKBAAR_VOORZIENING" },
                { "Vrz.drl", "doorlaat", "#B3A2C7", "BALANS_GRAFIEK_DOORLAAT_INGESCHAKELD" },
                { "Vrz.mvd", "uitwisseling", "#4BACC6", "BALANS_GRAFIEK_AANVOER_VANUIT_KOPPELING" },
                { "Vrz.ovl", "overloop", "#E51400", "BALANS_GRAFIEK_OVERSTORT_OPGETREDEN" },
                { "Vrz.brg_sys", "berging voorziening", "#376092", "" },
                { "Vrz.brg_wos", "water op straat", "#558ED5", "" },
                { "Vrz.brg_lst", "wateroverlast", "#C00000", "" },
            };

            for (int i = 0; i < Parameters.GetLength(0); i++)
            {
                string Naam = Parameters[i, 0];
                bool Berging = Naam.Contains("brg");
                bool Voorziening = Naam.StartsWith("Vrz.");
                SolidColorBrush Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom(Parameters[i, 2]);
                ViewModel.Static.TijdGrafiekParameters.Add(new GrafiekParameter { Naam = Naam, Code = Parameters[i, 3], Omschrijving = Parameters[i, 1], Kleur = Kleur, Berging = Berging, Voorziening = Voorziening });
                ViewModel.Static.BalansGrafiekParameters.Add(new GrafiekParameter { Naam = Naam, Code = Parameters[i, 3], Omschrijving = Parameters[i, 1], Kleur = Kleur, Berging = Berging, Voorziening = Voorziening });

                // The surface runoff flows on into the facilities, so the overview leaves it out.
                if (!Naam.Equals("Inl.ovl"))
                {
                    ViewModel.Static.OverzichtGrafiekParameters.Add(new GrafiekParameter { Naam = Naam, Code = Parameters[i, 3], Omschrijving = Parameters[i, 1], Kleur = Kleur, Berging = Berging, Voorziening = Voorziening });
                }
            }
        }

        #endregion
    }
}
