/*
 * Part of the main window that loads simulation output and makes animations: it reads relation and
 * height tables from the active simulation folder into the view model, and it turns a range of
 * result time steps into an animated GIF. For the GIF, AnimatieAanmaken shows the settings dialog
 * and prepares an empty temp folder, then a BackgroundWorker runs AnimatieMaken. AnimatieMaken
 * changes ResultaatInstellingen.Tijdstip, captures the window to PNG files through the dispatcher,
 * and joins those files into the GIF. The file also saves cross-section axis settings and redraws
 * the open cross-section tabs.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using MahApps.Metro.Controls;
using Microsoft.Maps.MapControl.WPF;
using NGif;
using Xceed.Wpf.Toolkit;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using MessageBox = System.Windows.MessageBox;
using Size = System.Windows.Size;
using Xceed.Wpf.Toolkit.Primitives;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        public void FoutControleSluiten()
        {
            FoutControle = null;
        }
        private void RelatiesInlezen()
        {
            // The collection is replaced before the tool type is checked, so for any other tool
            // type Relaties ends up empty instead of keeping earlier entries.
            ViewModel.Input.Relaties = new ObservableCollection<Relatie>();
            if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
            {

                var info = new DirectoryInfo(ViewModel.Static.Instellingen.ActieveSimulatie.Pad);
                var bestanden = info.GetFiles("cntr_rel_*.xml");
                foreach (var rb in bestanden)
                {
                    // Files whose name contains "vol" are ignored even though they match the
                    // pattern.
                    if (rb.Name.Contains("vol"))
                        continue;

                    var doc = new XmlDocument();
                    doc.Load(rb.FullName);
                    var nodelist = doc.SelectNodes("//Relaties//Gegevens_");
                    foreach (XmlNode node in nodelist)
                    {
                        // If an attribute is missing, the indexer returns null and reading Value
                        // throws, so each Gegevens_ node must carry all six attributes used here.
                        var rel_inter = node.Attributes["Rel_interactie"].Value;
                        var rel_drl = node.Attributes["Rel_drl"].Value;

                        // Only relations where the interaction or drl value is exactly the string
                        // "99" or "-99" are kept; text such as "099" is not matched.
                        if (!(rel_inter.Equals("99") || rel_inter.Equals("-99") || rel_drl.Equals("99") || rel_drl.Equals("-99")))
                            continue;

                        // A value that fails to parse leaves its field at 0 rather than skipping
                        // the relation.
                        int.TryParse(node.Attributes["Rel_nr"].Value, out int rel_nr);
                        int.TryParse(node.Attributes["Rel_van"].Value, out int rel_van);
                        int.TryParse(node.Attributes["Rel_naar"].Value, out int rel_naar);
                        int.TryParse(node.Attributes["Rel_type"].Value, out int rel_type);

                        ViewModel.Input.Relaties.Add(new Relatie() { Nummer = rel_nr, Van = rel_van, Naar = rel_naar, Type = rel_type });
                    }
                    // Only the first file that is not skipped is read, which is whichever one
                    // GetFiles returns first.
                    break;
                }
            }
        }

        /// <summary>
        /// Reads the height tables the engine writes (cntr_hgt_*.xml) into the HoogteRelaties of
        /// the facility whose description the table names.
        /// </summary>
        private void HoogteRelatiesInlezen()
        {
            // Every facility's list is reset first, so facilities without a table end up empty and
            // repeated calls do not add entries twice.
            foreach (Voorziening Voorziening in ViewModel.Input.Voorzieningen)
            {
                Voorziening.HoogteRelaties = new ObservableCollection<HoogteRelatie>();
            }

            foreach (FileInfo Bestand in new DirectoryInfo(ViewModel.Static.Instellingen.ActieveSimulatie.Pad).GetFiles("cntr_hgt_*.xml"))
            {
                XmlDocument XmlDocument = new XmlDocument();
                XmlDocument.Load(Bestand.FullName);
                // A missing Omschrijving node gives null, which no facility description equals, so
                // that file is skipped.
                string Omschrijving = XmlDocument.SelectSingleNode("//Omschrijving")?.InnerText;
                // The first facility with an equal description wins; two tables naming the same
                // facility both append to that one list.
                Voorziening Voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(Omschrijving)).FirstOrDefault();
                if (Voorziening == null)
                    continue;

                foreach (XmlNode Stap in XmlDocument.SelectNodes("//Volume_h/Stap"))
                {
                    // Values are parsed with the invariant culture, so '.' is the decimal
                    // separator; a missing child element or unparsable text throws and stops the
                    // whole read.
                    Voorziening.HoogteRelaties.Add(new HoogteRelatie
                    {
                        HoogteNAP = double.Parse(Stap["F_hoogte_NAP"].InnerText, CultureInfo.InvariantCulture),
                        Hoogte = double.Parse(Stap["F_hoogte"].InnerText, CultureInfo.InvariantCulture),
                        Volume = double.Parse(Stap["F_volume"].InnerText, CultureInfo.InvariantCulture),
                        WandOppervlak = double.Parse(Stap["F_oppervlak_hor"].InnerText, CultureInfo.InvariantCulture),
                        KopOppervlak = double.Parse(Stap["F_oppervlak_hor2"].InnerText, CultureInfo.InvariantCulture),
                        BodemOppervlak = double.Parse(Stap["F_oppervlak_vrt"].InnerText, CultureInfo.InvariantCulture),
                        Druk = double.Parse(Stap["F_druk"].InnerText, CultureInfo.InvariantCulture)
                    });
                }
            }
        }

        private void AnimatieAanmaken(object sender, RoutedEventArgs e)
        {
            // The upper time bound comes from the text in BuiParameters[1]; if the parse fails,
            // Maximum stays 0.
            int.TryParse(this.ViewModel.Input.BuiParameters[1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out int Maximum);

            var instellingen = new Animatie(Maximum) { DataContext = this.DataContext, Owner = this };
            if (instellingen.ShowDialog().Value)
            {
                var dir = Path.Combine(this.ViewModel.Static.Instellingen.ProjectenDirectory, "_animaties");
                var temp = Path.Combine(dir, "temp");
                
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // The temp folder is emptied because AnimatieMaken turns every file in it into a
                // frame, so frames left over from an earlier run would end up in the new GIF.
                if (!Directory.Exists(temp))
                {
                    Directory.CreateDirectory(temp);
                }
                else
                {
                    Directory.Delete(temp,true);
                    Directory.CreateDirectory(temp);
                }
                int.TryParse(instellingen.Tijdstip, out int t);
                if (t < 0)
                {
                    t = 0;
                }

                // The chosen start time is set here on the UI thread, before the worker starts
                // changing it.
                this.ViewModel.Input.ResultaatInstellingen.Tijdstip = t;
                var worker = new BackgroundWorker { WorkerReportsProgress = false };
                worker.DoWork += AnimatieMaken;
                worker.RunWorkerCompleted += (s, args) =>
                {
                    // This handler runs back on the UI thread, so an exception from AnimatieMaken
                    // is shown as a message instead of being lost.
                    if (args.Error != null)
                        MessageBox.Show(args.Error.Message);
                };
                worker.RunWorkerAsync(instellingen);
            }
        }
        private void AnimatieMaken(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; the window is only read or rendered inside
            // Dispatcher.Invoke.
            var instellingen = e.Argument as Animatie;
            var dir  = Path.Combine(this.ViewModel.Static.Instellingen.ProjectenDirectory , "_animaties");
            var temp = Path.Combine(dir, "temp");
            var file = Path.Combine(dir, instellingen.Bestand + ".gif");

            int.TryParse(instellingen.Tijdstip, out int Beginpunt);
            if (Beginpunt < 0)
            {
                Beginpunt = 0;
            }
            int.TryParse(instellingen.Duur, out int aantal);
            if (aantal < 0)
            {
                aantal = 0;
            }
            int.TryParse(instellingen.Tijdstap, out int interval);
            if (interval < 1)
            {
                interval = 1;
            }
            // Snelheid is not clamped; a failed parse gives a frame delay of 0.
            int.TryParse(instellingen.Snelheid, out int Snelheid);

            var Factor = 1;
            int.TryParse(this.ViewModel.Input.BuiParameters[1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out int Maximum);
            RenderTargetBitmap RTB = null;

            // Example: start 10, duration 50 and Maximum 40 give Max = 40.
            int Max = Beginpunt + aantal;
            if (Max > Maximum)
            {
                Max = Maximum;
            }
            var vol = false;

            // With start 10, Max 40 and step 15, frames are made at 10, 25 and 40, and vol becomes
            // true. With step 20, frames are made at 10 and 30 only, so the block below adds 40.
            // If the start is past Max, the loop makes no frames and only the frame at Max is
            // written.
            for (int i = Beginpunt; i <= Max; i+=interval)
            {
                this.ViewModel.Input.ResultaatInstellingen.Tijdstip = i;
                this.Dispatcher.Invoke(() =>
                {
                    // ApplicationIdle priority lets the binding and layout changes from the new
                    // Tijdstip run before the window is rendered. Factor 1 gives the window's own
                    // size at 96 dpi.
                    RTB = new RenderTargetBitmap((int)ActualWidth * Factor, (int)ActualHeight * Factor, 96 * Factor, 96 * Factor, PixelFormats.Pbgra32);
                    RTB.Render(this);
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(RTB));
                    // D4 zero-padding keeps the file names in time order for times up to 9999, for
                    // example 0025 before 0100.
                    using (FileStream stream = File.Create(Path.Combine(temp, i.ToString("D4") + ".png")))
                    {
                        encoder.Save(stream);
                    }
                    encoder = null;
                    RTB = null;
                }, DispatcherPriority.ApplicationIdle);
                if (i.Equals(Max))
                    vol = true;
            }

            if (!vol)
            {
                this.ViewModel.Input.ResultaatInstellingen.Tijdstip = Max;
                this.Dispatcher.Invoke(() =>
                {
                    RTB = new RenderTargetBitmap((int)ActualWidth * Factor, (int)ActualHeight * Factor, 96 * Factor, 96 * Factor, PixelFormats.Pbgra32);
                    RTB.Render(this);
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(RTB));
                    using (FileStream stream = File.Create(Path.Combine(temp, Max.ToString("D4") + ".png")))
                    {
                        encoder.Save(stream);
                    }
                    encoder = null;
                    RTB = null;
                }, DispatcherPriority.ApplicationIdle);
            }
            this.Dispatcher.Invoke(()=> {                
                var files = Directory.GetFiles(temp);
                AnimatedGifEncoder enc = new AnimatedGifEncoder();
                enc.Start(file);
                // NGif takes the delay in milliseconds per frame; SetRepeat(0) makes the GIF loop
                // endlessly.
                enc.SetDelay(Snelheid);
                enc.SetRepeat(0);
                foreach (var f in files)
                {
                    // Image.FromFile keeps each PNG locked until the image is finalized. The
                    // forced collections below free those locks so that the temp folder can be
                    // deleted.
                    enc.AddFrame(System.Drawing.Image.FromFile(f));
                }
                enc.Finish();
                enc = null;
            }, DispatcherPriority.ContextIdle);

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();

            if (Directory.Exists(temp))
            {
                Directory.Delete(temp, true);
            }

            // Opens the animations folder in the shell so the new GIF can be found.
            Process.Start(dir);
        }

        private void ProevenOverzichtOpenen(object sender, RoutedEventArgs e)
        {
            // Selects the test overview tab inside the location panel and the Proeven entry in the
            // menu.
            LocatieControl.SelectedItem = ProefOverzicht;
            Menu.SelectedItem = Proeven;
        }
        /// <summary>
        /// Runs on every text change: the three relative axis settings are saved to user settings
        /// each time, and then the drawings are refreshed.
        /// </summary>
        private void DoorsnedeParametersOpslaan(object sender, TextChangedEventArgs e)
        {
            Properties.Settings.Default.DakAsRelatief = ViewModel.Static.GrafiekInstellingen.DakAsRelatief;
            Properties.Settings.Default.MaaiveldAsRelatief = ViewModel.Static.GrafiekInstellingen.MaaiveldAsRelatief;
            Properties.Settings.Default.OndergrondAsRelatief = ViewModel.Static.GrafiekInstellingen.OndergrondAsRelatief;
            Properties.Settings.Default.Save();

            if (SimulatieActief)
            {
                if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                {
                    // Redraws the main cross-sections first, then walks every result tab inside
                    // the selected water balance tab.
                    DoorsnedenTekenen(sender, e);
                    if (WaterbalansControl.SelectedItem is TabItem waterbalans_item)
                    if (waterbalans_item.Content is TabControl loop_control)
                        foreach (TabItem resultaat_item in loop_control.Items)
                        {
                            var resultaat_tab = resultaat_item.Content as ResultaatTab;
                            if (resultaat_tab.LoopControl.SelectedItem is TabItem item)
                            {
                                if (ViewModel.Static.Instellingen.ActieveRekentool.DoorsnedenAnimatie)
                                {

                                    // Only result tabs whose inner LoopControl currently shows
                                    // DoorsnedenTab are redrawn, and only when the active tool has
                                    // DoorsnedenAnimatie set. The outline is drawn before the
                                    // fill.
                                    if (item.Equals(resultaat_tab.DoorsnedenTab))
                                    {
                                        resultaat_tab.DoorsnedenTekenen(resultaat_tab, new EventArgs());
                                        resultaat_tab.DoorsnedenVullingTekenen();
                                    }
                                }
                            }
                        }

                }

            }
        }
    }
}
