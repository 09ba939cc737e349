using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;

namespace RalsaTec
{
    public partial class MainWindow
    {
        #region Grafiekinstellingen

        /// <summary>
        /// Binds the six sliders of the chart flyout to the chart settings they set, so a zoom with
        /// the mouse wheel moves its slider too. Each maximum is set before its binding, because a
        /// slider clips its value to its range and would write the clipped value back.
        /// </summary>
        private void GrafiekSchuivenKoppelen()
        {
            GrafiekSchuifKoppelen(RegulierHoeveelheidSlider, "RegulierHoeveelheid", 120);
            GrafiekSchuifKoppelen(ExtreemHoeveelheidSlider, "ExtreemHoeveelheid", 120);
            GrafiekSchuifKoppelen(AangepastHoeveelheidSlider, "AangepastHoeveelheid", 300);
            GrafiekSchuifKoppelen(ReeksAantalSlider, "ReeksAantal", 100);
            GrafiekSchuifKoppelen(ReeksVolumeSlider, "ReeksVolume", 150);
            GrafiekSchuifKoppelen(FlyoutGroepenSlider, "AantalGebieden", 10);
        }

        private void GrafiekSchuifKoppelen(Slider Schuif, string Instelling, int Maximum)
        {
            Schuif.Minimum = 1;
            Schuif.Maximum = Maximum;
            Schuif.IsSnapToTickEnabled = true;
            Schuif.TickFrequency = 1;
            Schuif.SetBinding(Slider.ValueProperty, new Binding
            {
                Source = ViewModel.Static,
                Path = new PropertyPath("GrafiekInstellingen." + Instelling),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        }

        /// <summary>
        /// The scale of the storm charts (mm/h over the full height): kept in the settings and
        /// redrawn on the storm tabs that are shown.
        /// </summary>
        private void BuienSliderUpdaten(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int Waarde = (int)Math.Round(e.NewValue);
            if (sender.Equals(RegulierHoeveelheidSlider))
            {
                ViewModel.Static.GrafiekInstellingen.RegulierHoeveelheid = Waarde;
                Properties.Settings.Default.RegulierHoeveelheid = Waarde;
            }
            else if (sender.Equals(ExtreemHoeveelheidSlider))
            {
                ViewModel.Static.GrafiekInstellingen.ExtreemHoeveelheid = Waarde;
                Properties.Settings.Default.ExtreemHoeveelheid = Waarde;
            }
            else if (sender.Equals(AangepastHoeveelheidSlider))
            {
                ViewModel.Static.GrafiekInstellingen.AangepastHoeveelheid = Waarde;
                Properties.Settings.Default.AangepastHoeveelheid = Waarde;
            }
            Properties.Settings.Default.Save();

            // The storm controls are built after the flyouts, so the first value set by the
            // binding arrives before there is anything to redraw.
            foreach (TabControl BuiControl in new TabControl[] { RegulierBuiControl, ExtreemBuiControl, AangepastBuiControl })
            {
                if (BuiControl?.SelectedItem is TabItem BuiItem && BuiItem.Content is BuiTab BuiTab)
                {
                    BuiTab.BuiGrafiekTekenen(BuiTab.BuiCanvas, e);
                }
            }
            if (sender.Equals(AangepastHoeveelheidSlider) && OnlineBuiCanvas != null)
            {
                OnlineBuiGrafiekTekenen(OnlineBuiCanvas, e);
            }
        }

        /// <summary>
        /// The number of events and the volume scale of the event charts, and the number of areas
        /// in the area chart: kept in the settings, after which the charts that show them are
        /// marked stale and the visible ones redrawn.
        /// </summary>
        private void ResultatenSliderUpdaten(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int Waarde = (int)Math.Round(e.NewValue);
            if (sender.Equals(ReeksAantalSlider))
            {
                ViewModel.Static.GrafiekInstellingen.ReeksAantal = Waarde;
                Properties.Settings.Default.ReeksAantal = Waarde;
            }
            else if (sender.Equals(ReeksVolumeSlider))
            {
                ViewModel.Static.GrafiekInstellingen.ReeksVolume = Waarde;
                Properties.Settings.Default.ReeksVolume = Waarde;
            }
            else if (sender.Equals(FlyoutGroepenSlider))
            {
                ViewModel.Static.GrafiekInstellingen.AantalGebieden = Waarde;
                Properties.Settings.Default.AantalGebieden = Waarde;
            }
            Properties.Settings.Default.Save();

            foreach (Gebeurtenissen GebeurtenissenWindow in GebeurtenissenWindows)
            {
                GebeurtenissenWindow.GebeurtenissenGrafiek.UpToDate = false;
                GebeurtenissenWindow.WaterOpStraatGrafiek.UpToDate = false;
                if (GebeurtenissenWindow.GrafiekenControl.SelectedItem is TabItem ActieveTab)
                {
                    if (ActieveTab.Equals(GebeurtenissenWindow.GebeurtenissenTab))
                    {
                        GebeurtenissenWindow.GebeurtenissenGrafiek.Tekenen();
                    }
                    else if (ActieveTab.Equals(GebeurtenissenWindow.WaterOpStraatTab))
                    {
                        GebeurtenissenWindow.WaterOpStraatGrafiek.Tekenen();
                    }
                }
            }

            // The area chart of the shown result tab, and its enlarged copy when that is open.
            if (WaterbalansControl?.SelectedItem is TabItem ResultaatGroep && ResultaatGroep.Content is TabControl ResultaatTabs)
            {
                if (ResultaatTabs.SelectedItem is TabItem ResultaatItem && ResultaatItem.Content is ResultaatTab ResultaatTab)
                {
                    if (ResultaatTab.FindName("GebiedenGrafiek") is GebiedenGrafiek Gebieden)
                    {
                        Gebieden.UpToDate[0] = false;
                        Gebieden.UpToDate[1] = false;
                    }
                    ResultaatTab.GrafiekenUpdaten(sender, e);
                }
            }
            if (GebiedenGrootFlyout != null && GebiedenGrootFlyout.IsOpen)
            {
                Grid GrootGrid = GebiedenGrootFlyout.Content as Grid;
                if (GrootGrid != null && GrootGrid.Children.Count > 0 && GrootGrid.Children[0] is GebiedenGrafiek GrootGebieden)
                {
                    GrootGebieden.Tekenen();
                }
            }
        }

        #endregion

        #region Overzichtselectie

        /// <summary>
        /// Writes which parameters of the active tool are selected for the overview to
        /// _defaults/&lt;tool code&gt;/overzicht.xml in the projects folder, one overzicht/parameter
        /// @onderdeel @code per selected parameter. Only runs after the selection has changed.
        /// </summary>
        private void OverzichtSelectieOpslaan()
        {
            if (OverzichtSelectieGewijzigd && SimulatieActief)
            {
                // Cleared first, so a failed write is not retried until the next change.
                OverzichtSelectieGewijzigd = false;

                // Kept per tool beside its defaults, where OverzichtSelectieLaden reads it.
                string OverzichtMap = System.IO.Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_defaults", ViewModel.Static.Instellingen.ActieveRekentool.Code);
                System.IO.Directory.CreateDirectory(OverzichtMap);
                using (XmlWriter Writer = XmlWriter.Create(System.IO.Path.Combine(OverzichtMap, "overzicht.xml")))
                {
                    Writer.WriteStartDocument();
                    Writer.WriteStartElement("overzicht");
                    foreach (SysteemOnderdeel SysteemOnderdeel in ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen)
                    {
                        foreach (SysteemOnderdeelParameter Parameter in SysteemOnderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.OverzichtSelectie))
                        {
                            Writer.WriteStartElement("parameter");
                            Writer.WriteAttributeString("onderdeel", SysteemOnderdeel.Omschrijving);
                            Writer.WriteAttributeString("code", Parameter.Code);
                            Writer.WriteEndElement();
                        }
                    }
                    Writer.WriteEndElement();
                    Writer.WriteEndDocument();
                }
            }
        }

        #endregion
    }
}
