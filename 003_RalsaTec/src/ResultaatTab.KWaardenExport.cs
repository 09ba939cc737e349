/*
 * Exports measured water levels for the active measuring point to an Excel workbook, and keeps the
 * result tabs and cross-section drawings of this results tab in step. The export selects measured
 * values inside a time window derived from the simulation and its discharges. It reads pipe levels
 * and a pipe size from the active facility's parameters and turns them into two reference volumes
 * by linear interpolation in the facility's height relations. The same interpolation, applied to
 * each measured level, gives a height, a volume, an area and a fill percentage per row. The
 * workbook is saved under the simulation path, and the Excel COM objects are then released. The
 * selection handlers copy one tab control's index onto the other, and the drawing methods pass
 * direction 0 or 1 with a target canvas according to the selected cross-section tab.
 */
using MahApps.Metro.Controls;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for ResultaatTab.xaml
    /// </summary>
    public partial class ResultaatTab : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Refreshes the group chart or the subgroup chart only while the facility-group tab is
        /// shown, with index 0 selecting the group chart. It then copies the index onto
        /// MaximaControl so both tab controls show the same page.
        /// </summary>
        private void ResultaatControlSelectie(object sender, SelectionChangedEventArgs e)
        {
            if (GrafiekenControl.SelectedItem.Equals(VoorzieningGroepTab))
            {
                if ((sender as TabControl).SelectedIndex.Equals(0))
                {
                    VoorzieningGroepenGrafiek.Updaten();
                }
                else
                {
                    VoorzieningenSubGrafiek.Updaten();
                }
            }

            // Setting MaximaControl's index fires MaximaControlSelectie, which writes the same
            // index back; in WPF, setting an unchanged index raises no new SelectionChanged, so
            // the two handlers stop there.
            MaximaControl.SelectedIndex = (sender as TabControl).SelectedIndex;
        }

        /// <summary>
        /// Mirror of ResultaatControlSelectie: copies this control's index back onto
        /// ResultaatControl.
        /// </summary>
        private void MaximaControlSelectie(object sender, SelectionChangedEventArgs e)
        {
            ResultaatControl.SelectedIndex = (sender as TabControl).SelectedIndex;
        }

        private void KWaardenExporteren(object sender, RoutedEventArgs e)
        {
            // Excel runs hidden with alerts off, so no dialog appears during the export, and
            // SaveAs does not ask before replacing an existing file.
            Microsoft.Office.Interop.Excel.Application excel = new Microsoft.Office.Interop.Excel.Application();
            excel.Visible = false;
            excel.DisplayAlerts = false;

            Microsoft.Office.Interop.Excel.Workbook wb = excel.Workbooks.Add(Type.Missing);
            // Excel collections are 1-based, so index 1 is the first sheet of the new workbook.
            Microsoft.Office.Interop.Excel.Worksheet ws = wb.Worksheets[1];

            double SimulatieDuur = 0;

            // The duration is counted in minutes further on. If parsing fails, TryParse leaves 0,
            // and the window shrinks to the start instant alone. Example: "90" gives an end 90
            // minutes after DatumBegin.
            Double.TryParse(ViewModel.Static.Instellingen.ActieveSimulatie.Duur, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out SimulatieDuur);

            // Null when no measuring point is active; the else branch at the end handles that
            // case.
            Meetpunt Meetpunt = ViewModel.Static.Instellingen.ActieveProject.Meetpunten.Where(_Meetpunt => _Meetpunt.Actief.Equals(true)).FirstOrDefault();

            ObservableCollection<Meetwaarde> Meetwaarden = new ObservableCollection<Meetwaarde>();

            // Without an active measuring point nothing is written, and the hidden Excel instance
            // started above is closed.
            if (Meetpunt != null)
            {
                // When there are no discharges, or all of them are deleted, one window from
                // DatumBegin up to and including DatumBegin plus the duration is used.
                if (ViewModel.Static.Instellingen.ActieveProject.Lozingen.Count.Equals(0) || ViewModel.Static.Instellingen.ActieveProject.Lozingen.Where(_Lozing => _Lozing.IsVerwijderd.Equals(false)).Count().Equals(0))
                {
                    DateTime EindDatum = ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin.AddMinutes(SimulatieDuur);
                    Meetwaarden = new ObservableCollection<Meetwaarde>(Meetpunt.Meetwaarden.Where(_Meetwaarde => _Meetwaarde.Datum.Equals(ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin) || _Meetwaarde.Datum >= ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin && _Meetwaarde.Datum <= EindDatum));
                }
                else
                {
                    // Meetwaarden is replaced on every pass that has data, so the values of the
                    // last non-deleted discharge with data are the ones exported.
                    foreach (Lozing Lozing in ViewModel.Static.Instellingen.ActieveProject.Lozingen.Where(_Lozing => _Lozing.IsVerwijderd.Equals(false)))
                    {
                        if (Lozing.Data.Count > 0)
                        {
                            DateTime EindDatum;
                            // The search starts right after this discharge's position in the full
                            // list, deleted entries included, and then skips deleted or empty
                            // discharges.
                            Lozing VolgendeLozing = ViewModel.Static.Instellingen.ActieveProject.Lozingen.Skip(ViewModel.Static.Instellingen.ActieveProject.Lozingen.IndexOf(Lozing) + 1).Where(_Lozing => _Lozing.IsVerwijderd.Equals(false) && _Lozing.Data.Count > 0).FirstOrDefault();
                            if (VolgendeLozing != null)
                            {
                                // A discharge's window ends one minute before the first data point
                                // of the next discharge in the list that is not deleted and has
                                // data. The last such discharge runs until the end of the
                                // simulation.
                                EindDatum = VolgendeLozing.Data.FirstOrDefault().Datum.AddMinutes(-1);
                            }
                            else
                            {
                                EindDatum = ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin.AddMinutes(SimulatieDuur);
                            }

                            // Inclusive window from this discharge's first data point to
                            // EindDatum. Example: this discharge starts 10:00 and the next 12:00,
                            // so values from 10:00 to 11:59 are kept.
                            Meetwaarden = new ObservableCollection<Meetwaarde>(Meetpunt.Meetwaarden.Where(_Meetwaarde => _Meetwaarde.Datum >= Lozing.Data.FirstOrDefault().Datum && _Meetwaarde.Datum <= EindDatum));

                            if (Meetwaarden.Count > 0)
                            {
                                // Picks the last segment, in list order, that starts at or after
                                // this discharge's start. When none exists, no values are removed.
                                Segment SegmentLaatsteLoos = Meetpunt.Segmenten.Where(_Segment => _Segment.StartDatum >= Lozing.Data.FirstOrDefault().Datum).LastOrDefault();

                                if (SegmentLaatsteLoos != null)
                                {
                                    // Values inside the date range of every other segment are
                                    // removed, leaving only those in the chosen segment or outside
                                    // every segment.
                                    foreach (Segment Segment in Meetpunt.Segmenten)
                                    {
                                        if (!Segment.Equals(SegmentLaatsteLoos))
                                        {
                                            // The matches are copied first because removing items
                                            // from Meetwaarden while a Where over it is still
                                            // enumerating would throw.
                                            ObservableCollection<Meetwaarde> Meetwaarden2 = new ObservableCollection<Meetwaarde>(Meetwaarden.Where(_Meetwaarde => _Meetwaarde.Datum >= Segment.StartDatum && _Meetwaarde.Datum <= Segment.EindDatum));

                                            foreach (Meetwaarde Meetwaarde in Meetwaarden2)
                                            {
                                                Meetwaarden.Remove(Meetwaarde);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The first active facility supplies the well count, the parameters and the
                // height-relation table used for all interpolations below.
                Voorziening Voorziening = ViewModel.Input.Voorzieningen.FirstOrDefault(_Voorziening => _Voorziening.Actief.Equals(true));
                double BuisNiveauLaag = 0;
                double BuisNiveauHoog = 0;

                // Reads buisNiveauLaag1 to buisNiveauLagN and keeps the lowest and highest. At i =
                // 0 both take the first value, so the zero start cannot win. Example: 1.2, 0.8,
                // 1.5 gives Laag 0.8 and Hoog 1.5.
                for (int i = 0; i < Voorziening.Onderdeel.Putten; i++)
                {
                    double _BuisNiveauLaag = 0;

                    Double.TryParse(Voorziening.Parameters.Where(_Parameter => _Parameter.Definition.Equals("buisNiveauLaag" + (i + 1))).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _BuisNiveauLaag);

                    if (_BuisNiveauLaag < BuisNiveauLaag || i.Equals(0))
                    {
                        BuisNiveauLaag = _BuisNiveauLaag;
                    }

                    if (_BuisNiveauLaag > BuisNiveauHoog || i.Equals(0))
                    {
                        BuisNiveauHoog = _BuisNiveauLaag;
                    }
                }

                double BuisMaat = 0;
                int Ovaal = 0;

                // Both shape flags stay 0 when their parameter is absent; a nonzero ovaal takes
                // precedence over rechthoek.
                if (Voorziening.Parameters.Where(_Parameter => _Parameter.Definition.Equals("ovaal")).FirstOrDefault() != null)
                {
                    Ovaal = Voorziening.Parameters.Where(_Parameter => _Parameter.Definition.Equals("ovaal")).FirstOrDefault().Int.Value;
                }

                int Rechthoek = 0;

                if (Voorziening.Parameters.Where(_Parameter => _Parameter.Definition.Equals("rechthoek")).FirstOrDefault() != null)
                {
                    Rechthoek = Voorziening.Parameters.Where(_Parameter => _Parameter.Definition.Equals("rechthoek")).FirstOrDefault().Int.Value;
                }

                // For round pipes the diameter is used, for rectangular pipes rechthoekB, and for
                // oval pipes ovaalH. The loop overwrites BuisMaat on each pass, so the value of
                // the last well that has the parameter is the one kept.
                if (Ovaal.Equals(0))
                {
                    for (int i = 0; i < Voorziening.Onderdeel.Putten; i++)
                    {
                        if (Rechthoek.Equals(0))
                        {
                            if(Voorziening.Parameters.Where(_Parameter => _Parameter.Definition.Equals("buisDiameter" + (i + 1))).FirstOrDefault() != null)
                            {
                                // A value that fails to parse sets BuisMaat to 0, because TryParse
                                // always writes its out argument.
                                Double.TryParse(Voorziening.Parameters.Where(_Parameter => _Parameter.Definition.Equals("buisDiameter" + (i + 1))).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out BuisMaat);
                            }
                        }
                        else
                        {
                            if (Voorziening.Parameters.Where(_Parameter => _Parameter.Definition.Equals("rechthoekB" + (i + 1))).FirstOrDefault() != null)
                            {
                                Double.TryParse(Voorziening.Parameters.Where(_Parameter => _Parameter.Definition.Equals("rechthoekB" + (i + 1))).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out BuisMaat);
                            }
                        }
                    }
                }
                else
                {
                    if (Voorziening.Parameters.Where(_Parameter => _Parameter.Definition.Equals("ovaalH")).FirstOrDefault() != null)
                    {
                        Double.TryParse(Voorziening.Parameters.Where(_Parameter => _Parameter.Definition.Equals("ovaalH")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out BuisMaat);
                    }
                }
                
                double Fractie = 0;
                // The neighbours come from the row order, with the first row taken as lowest and
                // the last as highest, so the table must be sorted by ascending HoogteNAP. The
                // target is the highest pipe level plus BuisMaat divided by 1000.
                HoogteRelatie OnderRelatie = Voorziening.HoogteRelaties.Where(_HoogteRelatie => _HoogteRelatie.HoogteNAP <= BuisNiveauHoog + (BuisMaat / 1000)).LastOrDefault();
                HoogteRelatie BovenRelatie = Voorziening.HoogteRelaties.Where(_HoogteRelatie => _HoogteRelatie.HoogteNAP >= BuisNiveauHoog + ((BuisMaat / 1000))).FirstOrDefault();

                ObservableCollection<HoogteRelatie> HoogteRelaties = new ObservableCollection<HoogteRelatie>(Voorziening.HoogteRelaties.Where(_HoogteRelatie => _HoogteRelatie.HoogteNAP.Equals(BuisNiveauHoog + (BuisMaat / 1000))));

                // On an exact match, both neighbours have the target height, so Fractie becomes 0
                // and that row's volume is used as it is.
                if (HoogteRelaties.Count > 0)
                {
                    OnderRelatie = HoogteRelaties.FirstOrDefault();
                }

                // Above the highest row there is no upper neighbour, so the last row is used as
                // both ends. Fractie then becomes 0 and the top row's values are returned
                // unchanged. Below the lowest row, the first row is used the same way.
                if(BovenRelatie == null && BuisNiveauHoog + (BuisMaat / 1000) >= Voorziening.HoogteRelaties.LastOrDefault().HoogteNAP)
                {
                    BovenRelatie = Voorziening.HoogteRelaties.LastOrDefault();
                }
                if (OnderRelatie == null && BuisNiveauHoog + (BuisMaat / 1000) <= Voorziening.HoogteRelaties.FirstOrDefault().HoogteNAP)
                {
                    OnderRelatie = Voorziening.HoogteRelaties.FirstOrDefault();
                }

                if (BovenRelatie.HoogteNAP.Equals(OnderRelatie.HoogteNAP) == false)
                {
                    // Linear interpolation. Example: Hoog 1.5 and BuisMaat 400 give a target of
                    // 1.9. With rows at 1.8 (volume 10) and 2.0 (volume 14), Fractie is 0.5 and
                    // BovenkantBuisVolume is 12.
                    Fractie = ((BuisNiveauHoog + (BuisMaat / 1000)) - OnderRelatie.HoogteNAP) / (BovenRelatie.HoogteNAP - OnderRelatie.HoogteNAP);
                }
                else
                {
                    Fractie = 0;
                }
                            
                double BovenkantBuisVolume = OnderRelatie.Volume + ((BovenRelatie.Volume - OnderRelatie.Volume) * Fractie);

                // The same lookup and interpolation follow for the lowest pipe level, with no pipe
                // size added, giving the volume that serves as the 0% point.
                Fractie = 0;

                OnderRelatie = Voorziening.HoogteRelaties.Where(_HoogteRelatie => _HoogteRelatie.HoogteNAP <= BuisNiveauLaag).LastOrDefault();
                BovenRelatie = Voorziening.HoogteRelaties.Where(_HoogteRelatie => _HoogteRelatie.HoogteNAP >= BuisNiveauLaag).FirstOrDefault();

                HoogteRelaties = new ObservableCollection<HoogteRelatie>(Voorziening.HoogteRelaties.Where(_HoogteRelatie => _HoogteRelatie.HoogteNAP.Equals(BuisNiveauLaag)));
                if (HoogteRelaties.Count > 0)
                {
                    OnderRelatie = HoogteRelaties.FirstOrDefault();
                }

                if (BovenRelatie == null && BuisNiveauLaag >= Voorziening.HoogteRelaties.LastOrDefault().HoogteNAP)
                {
                    BovenRelatie = Voorziening.HoogteRelaties.LastOrDefault();
                }
                if (OnderRelatie == null && BuisNiveauLaag <= Voorziening.HoogteRelaties.FirstOrDefault().HoogteNAP)
                {
                    OnderRelatie = Voorziening.HoogteRelaties.FirstOrDefault();
                }

                if (BovenRelatie.HoogteNAP.Equals(OnderRelatie.HoogteNAP) == false)
                {
                    Fractie = (BuisNiveauLaag - OnderRelatie.HoogteNAP) / (BovenRelatie.HoogteNAP - OnderRelatie.HoogteNAP);
                }
                else
                {
                    Fractie = 0;
                }


                double WaterNiveauLaagVolume = OnderRelatie.Volume + ((BovenRelatie.Volume - OnderRelatie.Volume) * Fractie);

                // Row 1 holds the headers, and data starts at row 2, tracked by k.
                ws.Cells[1, 1] = "datum";
                ws.Cells[1, 2] = "waterstand (m+NAP)";
                ws.Cells[1, 3] = "waterstand (m+sensor)";
                ws.Cells[1, 4] = "vulling (%)";
                ws.Cells[1, 5] = "delta tijd";
                ws.Cells[1, 6] = "delta tijd som";
                ws.Cells[1, 7] = "volume";
                ws.Cells[1, 8] = "oppervlak";

                int k = 2;
                
                foreach (Meetwaarde Meetwaarde in Meetwaarden)
                {
                    // Each measured level goes through the same neighbour search, exact-match rule
                    // and edge fallbacks as the two reference volumes.
                    OnderRelatie = Voorziening.HoogteRelaties.Where(_HoogteRelatie => _HoogteRelatie.HoogteNAP <= Meetwaarde.WaterstandNAP).LastOrDefault();
                    BovenRelatie = Voorziening.HoogteRelaties.Where(_HoogteRelatie => _HoogteRelatie.HoogteNAP >= Meetwaarde.WaterstandNAP).FirstOrDefault();
                    HoogteRelaties = new ObservableCollection<HoogteRelatie>(Voorziening.HoogteRelaties.Where(_HoogteRelatie => _HoogteRelatie.HoogteNAP.Equals(Meetwaarde.WaterstandNAP)));
                    Fractie = 0;

                    if (HoogteRelaties.Count > 0)
                    {
                        OnderRelatie = HoogteRelaties.FirstOrDefault();
                    }

                    if (BovenRelatie == null && Meetwaarde.WaterstandNAP >= Voorziening.HoogteRelaties.LastOrDefault().HoogteNAP)
                    {
                        BovenRelatie = Voorziening.HoogteRelaties.LastOrDefault();
                    }
                    if (OnderRelatie == null && Meetwaarde.WaterstandNAP <= Voorziening.HoogteRelaties.FirstOrDefault().HoogteNAP)
                    {
                        OnderRelatie = Voorziening.HoogteRelaties.FirstOrDefault();
                    }

                    if (BovenRelatie.HoogteNAP.Equals(OnderRelatie.HoogteNAP) == false)
                    {
                        Fractie = (Meetwaarde.WaterstandNAP - OnderRelatie.HoogteNAP) / (BovenRelatie.HoogteNAP - OnderRelatie.HoogteNAP);
                    }
                    else
                    {
                        Fractie = 0;
                    }

                    double Hoogte = OnderRelatie.Hoogte + ((BovenRelatie.Hoogte - OnderRelatie.Hoogte) * Fractie);
                    double Volume = OnderRelatie.Volume + ((BovenRelatie.Volume - OnderRelatie.Volume) * Fractie);
                    // The area is the interpolated wall area plus the interpolated bottom area,
                    // each taken with the same Fractie.
                    double Oppervlak = (OnderRelatie.WandOppervlak + ((BovenRelatie.WandOppervlak - OnderRelatie.WandOppervlak) * Fractie)) + (OnderRelatie.BodemOppervlak + ((BovenRelatie.BodemOppervlak - OnderRelatie.BodemOppervlak) * Fractie));

                    double DeltaTijd = 0;
                    // DeltaTijdSom counts seconds since the first exported value. DeltaTijd counts
                    // seconds since the previous one and is 0 on the first row. Example: values at
                    // 10:00 and 10:05 give 300 and 300 on row 3.
                    double DeltaTijdSom = (Meetwaarde.Datum - Meetwaarden.FirstOrDefault().Datum).TotalSeconds;

                    // IndexOf searches from the start of the list on every row and returns the
                    // first equal item.
                    if (Meetwaarden.IndexOf(Meetwaarde) > 0)
                    {
                        DeltaTijd = (Meetwaarde.Datum - Meetwaarden[(Meetwaarden.IndexOf(Meetwaarde)) - 1].Datum).TotalSeconds;
                    }

                    ws.Cells[k, 1] = Meetwaarde.Datum;
                    ws.Cells[k, 2] = Meetwaarde.WaterstandNAP;
                    ws.Cells[k, 3] = Hoogte;
                    // Fill is the volume's position between the low-level volume (0%) and the
                    // pipe-top volume (100%), truncated toward zero by the int cast. Example: low
                    // 4, top 12, volume 8 gives 50. Levels outside that range give values below 0
                    // or above 100.
                    ws.Cells[k, 4] = ((int)((Volume - WaterNiveauLaagVolume) / (BovenkantBuisVolume - WaterNiveauLaagVolume) * 100)).ToString();
                    // These columns are written as strings formatted with the invariant culture,
                    // so the decimal separator is a point whatever the machine's locale.
                    ws.Cells[k, 5] = DeltaTijd.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    ws.Cells[k, 6] = DeltaTijdSom.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    ws.Cells[k, 7] = Volume.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    ws.Cells[k, 8] = Oppervlak.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    k++;
                }

                ws = null;

                // The file lands at the simulation path, then export, then kwaarden.xlsx. The
                // folder is created first because SaveAs does not create missing directories.
                String Pad = Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "export");
                String Bestand = Path.Combine(Pad, "kwaarden.xlsx");

                if (Directory.Exists(Pad) == false)
                {
                    Directory.CreateDirectory(Pad);
                }

                // If SaveAs or Close throws, the exception is swallowed, and the code still goes
                // on to quit Excel.
                try
                {
                    wb.SaveAs(Bestand, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, XlSaveAsAccessMode.xlNoChange, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                    wb.Close();
                    Marshal.ReleaseComObject(wb);
                    wb = null;
                }
                catch (Exception)
                {

                }
                
                try
                {
                    // Quit closes the application, and ReleaseComObject drops this runtime
                    // wrapper's reference so the Excel process can end.
                    excel.Quit();
                    Marshal.ReleaseComObject(excel);
                    excel = null;
                }
                catch (Exception)
                {

                }

                // Wrappers created along the way, such as the Workbooks and Cells objects, are
                // released only when their finalizers run. Two collect and wait passes let those
                // finalizers run and then reclaim what they freed.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            else
            {
                // The unused workbook is closed and both COM objects are released without saving.
                wb.Close();
                Marshal.ReleaseComObject(wb);
                excel.Quit();
                Marshal.ReleaseComObject(excel);
            }
        }

        /// <summary>
        /// Index 0 (overview) draws direction 0 and 1 on the two overview canvases. Index 1 draws
        /// only direction 0, and index 2 only direction 1, each on its own canvas. Any other index
        /// draws nothing.
        /// </summary>
        public void DoorsnedenTekenen(object sender, EventArgs e)
        {
            if (DoorsnedenControl.SelectedIndex.Equals(0))
            {
                MainWindow.Window.DoorsnedeTekenen(0, OverzichtNoordZuidCanvas);
                MainWindow.Window.DoorsnedeTekenen(1, OverzichtOostWestCanvas);
            }
            else if(DoorsnedenControl.SelectedIndex.Equals(1))
            {
                MainWindow.Window.DoorsnedeTekenen(0, NoordZuidCanvas);
            }
            else if (DoorsnedenControl.SelectedIndex.Equals(2))
            {
                MainWindow.Window.DoorsnedeTekenen(1, OostWestCanvas);
            }            
        }

        /// <summary>
        /// Uses the same index-to-canvas mapping as DoorsnedenTekenen, but calls this control's
        /// DoorsnedeVullingTekenen instead of the main window's drawing method.
        /// </summary>
        public void DoorsnedenVullingTekenen()
        {
            if (DoorsnedenControl.SelectedIndex.Equals(0))
            {
                DoorsnedeVullingTekenen(0, OverzichtNoordZuidCanvas);
                DoorsnedeVullingTekenen(1, OverzichtOostWestCanvas);
            }
            else if (DoorsnedenControl.SelectedIndex.Equals(1))
            {
                DoorsnedeVullingTekenen(0, NoordZuidCanvas);
            }
            else if (DoorsnedenControl.SelectedIndex.Equals(2))
            {
                DoorsnedeVullingTekenen(1, OostWestCanvas);
            }
        }
    }
}
