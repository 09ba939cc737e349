/*
 * Writes a toggle switch's checked state into the application settings, picking the setting by the
 * control's Name, then saves the settings.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;

namespace RalsaTec
{
    /// <summary>
    /// Logica voor MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        private void WeergaveParametersOpslaan(object sender, EventArgs e)
        {
            var toggle = sender as ToggleSwitch;
            // A toggle with any other Name matches no case, so no setting changes, although Save
            // below still runs.
            switch (toggle.Name)
            {
                case "GeografischeWeergaveProjectenToggle":
                    Properties.Settings.Default.GeografischeWeergaveProjecten = toggle.IsChecked.Value;
                    break;
                case "GeografischeWeergaveProevenToggle":
                    Properties.Settings.Default.GeografischeWeergaveProeven = toggle.IsChecked.Value;
                    break;
            }
            Properties.Settings.Default.Save();

        }
    }
}
