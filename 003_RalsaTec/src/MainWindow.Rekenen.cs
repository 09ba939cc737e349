using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        #region Rekenen

        /// <summary>
        /// De rekenkern en het statistiekprogramma, zoals RalsaTec.csproj ze als resource insluit.
        /// </summary>
        private const string RekenkernResource = "RalsaTec.perceel.exe";
        private const string StatistiekResource = "RalsaTec.DalveNex.exe";

        /// <summary>
        /// Runs the open simulation. Without Gecontroleerd the error check comes first, and with
        /// errors or warnings its window opens instead; its SIMULEREN button calls this again with
        /// Gecontroleerd set. The run reads the simulation back from its folder, so open changes
        /// are saved first, and a save that is refused (invalid input) stops the run.
        /// </summary>
        public void SimulatieRekenenStarten(bool Gecontroleerd)
        {
            if (!Gecontroleerd && !FoutControleUitvoeren())
            {
                return;
            }

            SimulatieOpslaan(this, new RoutedEventArgs());

            if (SimulatieGewijzigd)
            {
                return;
            }

            // In a series run SimulatiesRekenen runs this list instead of the tree selection.
            ReeksSimulatieLijst.Clear();
            ReeksSimulatieLijst.Add(ViewModel.Static.Instellingen.ActieveSimulatie);
            ReeksBerekening = true;

            SimulatiesStarten(ProjectenBoom);
        }

        /// <summary>
        /// Runs every simulation of the project or group selected in the projects tree.
        /// </summary>
        private void SimulatiesUitvoeren(object sender, RoutedEventArgs e)
        {
            SimulatiesStarten(ProjectenBoom);
        }

        /// <summary>
        /// Starts SimulatiesRekenen on a worker with the tree whose selection it runs. The
        /// simulations are read without their old results (SimulatieOverride), which
        /// SimulatiesRekenenCompleet resets.
        /// </summary>
        private async void SimulatiesStarten(TreeView Boom)
        {
            SimulatieOverride = true;

            VoortgangsDialoog = await ShowProgressMessage("SIMULATIES UITVOEREN", "Bezig met het simuleren.", MessageDialogStyle.Affirmative);

            BackgroundWorker RekenThread = new BackgroundWorker() { WorkerReportsProgress = true };
            RekenThread.DoWork += new DoWorkEventHandler(SimulatiesRekenen);
            RekenThread.ProgressChanged += new ProgressChangedEventHandler(SimulatiesRekenenUpdate);
            RekenThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SimulatiesRekenenCompleet);
            RekenThread.RunWorkerAsync(Boom);
        }

        /// <summary>
        /// Runs on the worker of SimulatiesRekenen for the active simulation. The engines read
        /// gegevens.xml, so the input as SimulatiesRekenen has just set it (series dates and storm
        /// duration) is saved first. Then the engine writes its results into the simulation
        /// folder, and the statistics program adds its statistics where the engine wrote
        /// concentrations. A failed engine puts the simulation in Mislukt (ExecuteResourceExe),
        /// and then the statistics are not computed.
        /// </summary>
        private void Rekenen(object sender, DoWorkEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                SimulatieGewijzigd = true;
                SimulatieOpslaan(this, new RoutedEventArgs());
            }));

            ExecuteResourceExe(RekenkernResource);

            if (!Mislukt.Contains(VoortgangSimulatie))
            {
                ExecuteResourceExe(StatistiekResource);
            }

            //Aantal keren gerekend opslaan.
            Properties.Settings.Default.AantalSimulaties += 1;
            Properties.Settings.Default.Save();
        }

        #endregion Rekenen
    }
}
