using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Controls;

namespace RalsaTec
{
    public partial class MainWindow
    {
        /// <summary>
        /// Runs as BackgroundWorker work. Every online storm marked for download is saved as
        /// _buien/&lt;code&gt;.xml in the projects folder, where the custom storms live; then the
        /// custom storms are read again and the online list gets its new status. A network failure
        /// ends the work, and the completion handler closes the dialog.
        /// </summary>
        private void BuienDownloaden(object sender, DoWorkEventArgs e)
        {
            string BuienPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_buien");
            if (!Directory.Exists(BuienPad))
            {
                Directory.CreateDirectory(BuienPad);
            }

            // An online storm is a custom storm file as BuiOpslaan writes it, named after its code.
            foreach (OnlineBui Bui in ViewModel.Static.OnlineBuien.Where(Parameter => Parameter.Downloaden).ToList())
            {
                using (var client = new WebClient())
                {
                    client.DownloadFile("http://rainfall-data.example/buien/" + Bui.Code + ".xml", Path.Combine(BuienPad, Bui.Code + ".xml"));
                }
                Bui.Downloaden = false;
            }

            Dispatcher.Invoke(() =>
            {
                AangepasteBuienInlezen();
                OnlineBuienUpdaten();
            });
        }

        /// <summary>
        /// Selection changes inside the storm tabs bubble up here too, so only a switch of the tabs
        /// themselves counts. Opening the online storms draws the selected one, or selects the first.
        /// </summary>
        private void BuiTabSchakelen(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source.Equals(BuiTypeControl) && OnlineAangepasteBuien.Equals(BuiTypeControl.SelectedItem))
            {
                OnlineBuiGrafiekTekenen(OnlineBuiCanvas, e);
            }
        }
    }
}
