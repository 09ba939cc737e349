using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;

namespace RalsaTec
{
    /// <summary>
    /// Plattegrond ontwerpen
    /// 
    /// plattegrond wordt gezien als raster met gegeven cordinaten.
    /// Vanuit excel importeren.
    /// 
    /// of stelsel invullen
    /// Scherm aanpassingen checkboxes neer zetten en naar blok.
    /// Validaties.
    /// Grafische feedback aan gebruiker.
    /// </summary>
    public partial class Plattegrond : MetroWindow
    {
        #region VAR

        private async void PlattegrondImporteren(object sender, RoutedEventArgs e)
        {
            var PlattegrondBestand = new OpenFileDialog()
            {
                // https://www.loc.gov/preservation/digital/formats/fdd/fdd000393.shtml
                Filter = "Excel (*.xlsx)|*.xlsx|Excel 97-2003 (*.xls)|*.xls"
            };

            // ShowDialog returns false when the user cancels.
            if ((bool)PlattegrondBestand.ShowDialog())
            {
                var BeginWaarde = string.Empty;
                // The invariant culture writes a dot, which the parse below reads with the
                // invariant culture.
                if (ViewModel.Input.Plattegrond.RasterLengte.HasValue) BeginWaarde = ViewModel.Input.Plattegrond.RasterLengte.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                await MahApps.Metro.Controls.Dialogs.DialogManager.ShowInputAsync(this, "IMPORTEREN", "Geef een rasterlengte (m) op per cell.", new MetroDialogSettings() { DefaultText = BeginWaarde }).ContinueWith(async InputTask =>
                {
                    var Invoer = await InputTask;
                    // The comma swap means the number is parsed with the invariant culture, so "2,5"
                    // becomes "2.5" and reads as a decimal whatever the current culture's decimal
                    // separator. If the dialog is cancelled, Invoer is null and TryParse gets
                    // null, so it fails without throwing.
                    bool IsGetal = double.TryParse(Invoer?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double gLengte);
                    // A cancelled dialog is checked before the parse result so that cancelling
                    // shows no error message.
                    if (Invoer == null)
                    {
                        return;
                    }
                    else if (!IsGetal)
                    {
                        await DialogManager.ShowMessageAsync(this, "IMPORTEREN", $"{Invoer} komt niet overeen met een getal in meters, gebruik punt of komma als desimaalteken");
                        return;
                    }
                    ViewModel.Input.Plattegrond.RasterLengte = gLengte;
                    
                }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
            }
        }
        #endregion
    }
}
