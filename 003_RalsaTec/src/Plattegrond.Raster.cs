/*
 * Code-behind for the floor-plan window that changes the cell grid and writes derived values into
 * facilities. Grid resizing keeps three things in step: the grid's cells on both levels, the cells
 * held by facility groups, and the row and column selection. After a resize it redraws both
 * canvases and tells the main window to re-run and save the simulation. The other handlers open an
 * input dialog and act in its continuation, which runs apart from the UI thread. Some of them
 * marshal back with Dispatcher.Invoke before touching controls. Other handlers cover screenshots,
 * new groups built from the selection, level values for selected groups, and sizes derived from
 * the cell length.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace RalsaTec
{
    public partial class Plattegrond : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Asks for a resolution factor and then renders the window at that multiple. Any positive
        /// whole number goes ahead. A non-numeric entry fails TryParse, leaves Factor at 0 and is
        /// dropped, and a cancelled dialog gives a null result and is ignored.
        /// </summary>
        private void ScreenshotMaken(object sender, RoutedEventArgs e)
        {
            DialogManager.ShowInputAsync(this, "SCHERMDUMP MAKEN", "Geef een resolutie factor op (1-10).", null).ContinueWith(Parameter =>
            {
                if (Parameter.Result != null)
                {
                    int Factor;
                    int.TryParse(Parameter.Result, out Factor);

                    if (Factor > 0)
                    {
                        // The continuation is not bound to the UI thread, so rendering the window
                        // has to be marshalled back through the Dispatcher.
                        Dispatcher.Invoke(() =>
                        {
                            Screenshot(Factor);
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Writes a PNG of the current window into a "_screenshots" folder under the projects
        /// directory and creates that folder on first use.
        /// </summary>
        private void Screenshot(int Factor)
        {
            string ScreenshotDirectory = System.IO.Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_screenshots");
            // The file name is a timestamp to the second. A second shot in the same second reuses
            // the name, and File.Create truncates the existing file.
            string ScreenshotFile = System.IO.Path.Combine(ScreenshotDirectory, DateTime.Now.ToString("yyyyMMdd HHmmss") + ".png");

            if (!Directory.Exists(ScreenshotDirectory))
            {
                Directory.CreateDirectory(ScreenshotDirectory);
            }

            // Pixel size and DPI are both scaled by Factor, so the layout is unchanged but
            // sharper. For example, a 1200×800 window at factor 3 becomes a 3600×2400 bitmap at
            // 288 DPI.
            RenderTargetBitmap Screenshot = new RenderTargetBitmap(((int)ActualWidth) * Factor, ((int)ActualHeight) * Factor, 96 * Factor, 96 * Factor, PixelFormats.Pbgra32);
            Screenshot.Render(this);

            PngBitmapEncoder Encoder = new PngBitmapEncoder();
            Encoder.Frames.Add(BitmapFrame.Create(Screenshot));

            using (Stream ScreenshotStream = File.Create(ScreenshotFile))
            {
                Encoder.Save(ScreenshotStream);
            }
        }

        /// <summary>
        /// Creates a new area whose groups are the current floor-plan selection, under a code the
        /// user enters.
        /// </summary>
        private void PlattegrondGroeperen(object sender, RoutedEventArgs e)
        {
            DialogManager.ShowInputAsync(this, "NIEUWE GROEP", "Geef een groepcode op.", null).ContinueWith(Parameter =>
            {
                // Codes are compared case-insensitively, so "a1" clashes with an existing "A1". A
                // cancelled dialog yields null, which matches no code, so it falls through to the
                // null check below and nothing happens.
                if (ViewModel.Input.Gebieden.Where(SubParameter => SubParameter.Code.Equals(Parameter.Result, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault() != null)
                {
                    Dispatcher.Invoke(() =>
                    {
                        ShowMessage("NIEUWE GROEP", "Groepcode \"" + Parameter.Result + "\" bestaat al.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                    });
                }
                else if (Parameter.Result != null)
                {
                    Dispatcher.Invoke(() =>
                    {
                        // The selection is copied into a new collection, so later selection
                        // changes do not alter the area's groups.
                        ViewModel.Input.Gebieden.Add(new Gebied { Code = Parameter.Result, Groepen = new ObservableCollection<VoorzieningGroep>(ViewModel.Input.Plattegrond.Selectie) });
                        // Re-sorting by code replaces the collection instance rather than sorting
                        // in place. The table's binding then has to be refreshed by hand on the
                        // next line to show the new instance.
                        ViewModel.Input.Gebieden = new ObservableCollection<Gebied>(ViewModel.Input.Gebieden.OrderBy(SubParameter => SubParameter.Code));
                        GebiedenTabel.GetBindingExpression(System.Windows.Controls.ItemsControl.ItemsSourceProperty).UpdateTarget();
                        ShowMessage("NIEUWE GROEP", "Groep \"" + Parameter.Result + "\" toegevoegd.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                        // Runs the normal area-change handling once the new area is in the list.
                        GebiedenWijzigen(sender, e);
                    });
                }
            });
        }

        /// <summary>
        /// The four row and column buttons step by 1, or by 5 while the left Ctrl key is held. The
        /// right Ctrl key is not checked.
        /// </summary>
        private void RasterRijVerwijderen(object sender, RoutedEventArgs e)
        {
            int Waarde = -1;

            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                Waarde = -5;
            }

            RasterGrootteAanpassen(Waarde, true, false);
        }

        private void RasterRijToevoegen(object sender, RoutedEventArgs e)
        {
            int Waarde = 1;

            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                Waarde = 5;
            }

            RasterGrootteAanpassen(Waarde, true, false);
        }

        private void RasterKolomVerwijderen(object sender, RoutedEventArgs e)
        {
            int Waarde = -1;

            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                Waarde = -5;
            }

            RasterGrootteAanpassen(Waarde, false, true);
        }

        private void RasterKolomToevoegen(object sender, RoutedEventArgs e)
        {
            int Waarde = 1;

            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                Waarde = 5;
            }

            RasterGrootteAanpassen(Waarde, false, true);
        }

        /// <summary>
        /// Resizes the grid by Waarde rows or columns; each caller sets exactly one of Rij or
        /// Kolom. The count is changed first, because the removal filter and the new cell indices
        /// below are both computed from the updated count. It then fixes the selection, redraws
        /// both levels and notifies the main window.
        /// </summary>
        private void RasterGrootteAanpassen(int Waarde, bool Rij, bool Kolom)
        {
            if (Rij)
            {
                ViewModel.Input.Plattegrond.AantalRijen += Waarde;
            }
            if (Kolom)
            {
                ViewModel.Input.Plattegrond.AantalKolommen += Waarde;
            }

            if (Waarde < 0)
            {
                // The cells to remove are copied into a separate collection first, so that
                // removing them from the grid does not change a sequence that is still being
                // enumerated. A cell goes if its row or column now lies outside the grid.
                ObservableCollection<PlattegrondRechthoek> Rechthoeken = new ObservableCollection<PlattegrondRechthoek>(ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Rij >= ViewModel.Input.Plattegrond.AantalRijen || Parameter.Kolom >= ViewModel.Input.Plattegrond.AantalKolommen));

                foreach (PlattegrondRechthoek Rechthoek in Rechthoeken)
                {
                    // Finds the first group that holds a cell at the same row, column and level.
                    // Only that group has the cell removed.
                    VoorzieningGroep Groep = ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Rij.Equals(Rechthoek.Rij)).Where(SubParameter => SubParameter.Kolom.Equals(Rechthoek.Kolom)).Where(SubParameter => SubParameter.Niveau.Equals(Rechthoek.Niveau)).Count() > 0).FirstOrDefault();

                    if (Groep != null)
                    {
                        // The group is matched by coordinates, not by reference, so the group's
                        // own cell object is looked up again and that object is removed.
                        PlattegrondRechthoek SubRechthoek = Groep.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij) && Parameter.Kolom.Equals(Rechthoek.Kolom) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault();
                        Groep.Rechthoeken.Remove(SubRechthoek);
                    }

                    ViewModel.Input.Plattegrond.Rechthoeken.Remove(Rechthoek);
                }
            }
            else if (Waarde > 0)
            {
                // Each added cell is created on both levels, 0 and 1, so the two canvases stay in
                // step. A new row gets a cell in every column, a new column one in every row.
                for (int i = 0; i < Waarde; i++)
                {
                    for (int j = 0; Rij && j < ViewModel.Input.Plattegrond.AantalKolommen; j++)
                    {
                        // With Waarde new rows, the indices run down from the new count. For
                        // example, going from 10 to 15 rows adds rows 14, 13, 12, 11 and 10,
                        // across every column.
                        ViewModel.Input.Plattegrond.Rechthoeken.Add(new PlattegrondRechthoek { Niveau = 0, Rij = ViewModel.Input.Plattegrond.AantalRijen - i - 1, Kolom = j });
                        ViewModel.Input.Plattegrond.Rechthoeken.Add(new PlattegrondRechthoek { Niveau = 1, Rij = ViewModel.Input.Plattegrond.AantalRijen - i - 1, Kolom = j });
                    }

                    for (int j = 0; Kolom && j < ViewModel.Input.Plattegrond.AantalRijen; j++)
                    {
                        ViewModel.Input.Plattegrond.Rechthoeken.Add(new PlattegrondRechthoek { Niveau = 0, Rij = j, Kolom = ViewModel.Input.Plattegrond.AantalKolommen - i - 1 });
                        ViewModel.Input.Plattegrond.Rechthoeken.Add(new PlattegrondRechthoek { Niveau = 1, Rij = j, Kolom = ViewModel.Input.Plattegrond.AantalKolommen - i - 1 });
                    }
                }
            }

            // If the selected row or column now lies beyond the grid, it is pulled back to the new
            // count. Otherwise the cross sections are redrawn through the main window.
            if (ViewModel.Input.Plattegrond.RijSelectie > ViewModel.Input.Plattegrond.AantalRijen || ViewModel.Input.Plattegrond.KolomSelectie > ViewModel.Input.Plattegrond.AantalKolommen)
            {
                if (ViewModel.Input.Plattegrond.RijSelectie >= ViewModel.Input.Plattegrond.AantalRijen)
                {
                    ViewModel.Input.Plattegrond.RijSelectie = ViewModel.Input.Plattegrond.AantalRijen;
                }
                if (ViewModel.Input.Plattegrond.KolomSelectie >= ViewModel.Input.Plattegrond.AantalKolommen)
                {
                    ViewModel.Input.Plattegrond.KolomSelectie = ViewModel.Input.Plattegrond.AantalKolommen;
                }
            }
            else
            {
                MainWindow.Window.DoorsnedenTekenen(this, new RoutedEventArgs());
            }

            // Index 0 is the above-ground canvas and index 1 the underground one. Its drawn flag
            // is reset so that PlattegrondTekenen redraws it.
            for (int i = 0; i < 2; i++)
            {
                PlattegrondGetekend[i] = false;

                Canvas _PlattegrondCanvas = null;

                if (i.Equals(0))
                {
                    _PlattegrondCanvas = PlattegrondCanvas;
                }
                else if (i.Equals(1))
                {
                    _PlattegrondCanvas = PlattegrondOndergrondsCanvas;
                }

                PlattegrondTekenen(_PlattegrondCanvas, new EventArgs());
            }

            // The change is reported before the save, so the saved simulation includes the resized
            // grid.
            MainWindow.Window.SimulatieWijziging(this, new RoutedEventArgs());
            MainWindow.Window.SimulatieOpslaan(this, new RoutedEventArgs());
        }

        private void SimulatieWijziging(object sender, EventArgs e)
        {
            MainWindow.Window.SimulatieWijziging(sender, e);
        }

        /// <summary>
        /// Writes one ground-level value into the visible "mvd_niv" parameter of every facility in
        /// the selected groups. A comma decimal is accepted because it is turned into a dot, and an
        /// entry that does not parse is written as "0".
        /// </summary>
        private void MaaiveldNiveausOpgeven(object sender, RoutedEventArgs e)
        {
            DialogManager.ShowInputAsync(this, "MAAIVELDNIVEAU OPGEVEN", "Geef een maaiveldniveau (mNAP) op voor de geselecteerde onderdelen.", null).ContinueWith(Parameter =>
            {
                if (Parameter.Result != null)
                {
                    double WaardeDouble;
                    double.TryParse(Parameter.Result.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out WaardeDouble);

                    foreach (VoorzieningGroep Groep in ViewModel.Input.Plattegrond.Selectie)
                    {
                        // Facilities are matched to the group through their Groep property.
                        // Facilities that lack the parameter, or have it hidden, are left alone.
                        foreach (Voorziening Vrz in ViewModel.Input.Voorzieningen.Where(SubParameter => SubParameter.Groep.Equals(Groep)))
                        {
                            if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                            {
                                if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("mvd_niv")).FirstOrDefault().Zichtbaar)
                                {
                                    Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double = WaardeDouble.ToString(CultureInfo.InvariantCulture);
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Follows the same steps as the ground-level handler, but targets the visible "brg_wos"
        /// parameter of facilities in the selected groups.
        /// </summary>
        private void WaterOpStraatNiveausOpgeven(object sender, RoutedEventArgs e)
        {
            DialogManager.ShowInputAsync(this, "WATER OP STRAAT NIVEAU OPGEVEN", "Geef een water op straat niveau (mNAP) op voor de geselecteerde onderdelenen.", null).ContinueWith(Parameter =>
            {
                if (Parameter.Result != null)
                {
                    double WaardeDouble;
                    double.TryParse(Parameter.Result.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out WaardeDouble);

                    foreach (VoorzieningGroep Groep in ViewModel.Input.Plattegrond.Selectie)
                    {
                        foreach (Voorziening Vrz in ViewModel.Input.Voorzieningen.Where(SubParameter => SubParameter.Groep.Equals(Groep)))
                        {
                            if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("brg_wos")).FirstOrDefault() != null)
                            {
                                if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("brg_wos")).FirstOrDefault().Zichtbaar)
                                {
                                    Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("brg_wos")).FirstOrDefault().Double = WaardeDouble.ToString(CultureInfo.InvariantCulture);
                                }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Stores the cell length and, when it is positive, derives area, length and width
        /// parameters for each group's facilities from the group's cells. The dialog is pre-filled
        /// with the current value, and blank input changes nothing.
        /// </summary>
        private void RasterLengteOpgeven(object sender, RoutedEventArgs e)
        {
            string HuidigeWaarde = string.Empty;

            if (ViewModel.Input.Plattegrond.RasterLengte.HasValue)
            {
                HuidigeWaarde = ViewModel.Input.Plattegrond.RasterLengte.Value.ToString(CultureInfo.InvariantCulture);
            }

            DialogManager.ShowInputAsync(this, "RASTERLENGTE OPGEVEN", "Geef een rasterlengte (m) op per cell.", new MetroDialogSettings { DefaultText = HuidigeWaarde }).ContinueWith(Parameter =>
            {
                if (!string.IsNullOrWhiteSpace(Parameter.Result))
                {
                    double WaardeDouble;
                    double.TryParse(Parameter.Result.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out WaardeDouble);

                    // The length is stored even when it is zero or does not parse to a number,
                    // which gives 0. The derived sizes below are only written for values above
                    // zero.
                    ViewModel.Input.Plattegrond.RasterLengte = WaardeDouble;

                    if (WaardeDouble > 0)
                    {
                        foreach (VoorzieningGroep Groep in ViewModel.Input.VoorzieningGroepen)
                        {
                            // Only groups whose first cell is on level 0 get derived sizes; a
                            // group whose cells a smaller grid removed has none.
                            if (Groep.Rechthoeken.Count > 0 && Groep.Rechthoeken[0].Niveau.Equals(0))
                            {
                                // Collect the distinct rows and columns that the group's cells
                                // occupy.
                                List<int> Rijen = new List<int>();
                                List<int> Kolommen = new List<int>();

                                foreach (PlattegrondRechthoek Rechthoek in Groep.Rechthoeken)
                                {
                                    if (!Rijen.Contains(Rechthoek.Rij))
                                    {
                                        Rijen.Add(Rechthoek.Rij);
                                    }
                                    if (!Kolommen.Contains(Rechthoek.Kolom))
                                    {
                                        Kolommen.Add(Rechthoek.Kolom);
                                    }
                                }

                                double AantalRijenDouble = 0;
                                double AantalKolommenDouble = 0;

                                // The larger of the two counts always becomes the length and the
                                // smaller the width, whatever the orientation. For example, rows
                                // {2,3} and columns {4,5,6} give a length of 3 and a width of 2.
                                if (Rijen.Count > Kolommen.Count)
                                {
                                    AantalRijenDouble = Rijen.Count;
                                    AantalKolommenDouble = Kolommen.Count;
                                }
                                else
                                {
                                    AantalRijenDouble = Kolommen.Count;
                                    AantalKolommenDouble = Rijen.Count;
                                }

                                // The area counts the group's actual cells, not its bounding box.
                                // With 6 cells and a length of 2.5, that is 6 × 2.5 × 2.5 = 37.5.
                                double WaardeOppervlakDouble = Groep.Rechthoeken.Count * WaardeDouble * WaardeDouble;

                                foreach (Voorziening Vrz in ViewModel.Input.Voorzieningen.Where(SubParameter => SubParameter.Groep.Equals(Groep)))
                                {
                                    if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("afv_opp")).FirstOrDefault() != null)
                                    {
                                        if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("afv_opp")).FirstOrDefault().Zichtbaar)
                                        {
                                            Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("afv_opp")).FirstOrDefault().Double = WaardeOppervlakDouble.ToString(CultureInfo.InvariantCulture);
                                            // "ref_opp" is set to the same area whenever "afv_opp"
                                            // exists and is visible. Its own visibility is not
                                            // checked.
                                            Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = WaardeOppervlakDouble.ToString(CultureInfo.InvariantCulture);
                                        }
                                    }

                                    if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_len")).FirstOrDefault() != null)
                                    {
                                        if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_len")).FirstOrDefault().Zichtbaar)
                                        {
                                            // Both length parameters are the longer side times
                                            // 1000 times the cell length. With 3 and 2.5 that
                                            // gives 7500, and the width parameters give 2 × 1000 ×
                                            // 2.5 = 5000.
                                            Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_len")).FirstOrDefault().Double = ((AantalRijenDouble * 1000) * WaardeDouble).ToString(CultureInfo.InvariantCulture);
                                        }
                                    }
                                    if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_len2")).FirstOrDefault() != null)
                                    {
                                        if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_len2")).FirstOrDefault().Zichtbaar)
                                        {
                                            Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_len2")).FirstOrDefault().Double = ((AantalRijenDouble * 1000) * WaardeDouble).ToString(CultureInfo.InvariantCulture);
                                        }
                                    }
                                    if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_bre")).FirstOrDefault() != null)
                                    {
                                        if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_bre")).FirstOrDefault().Zichtbaar)
                                        {
                                            Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_bre")).FirstOrDefault().Double = ((AantalKolommenDouble * 1000) * WaardeDouble).ToString(CultureInfo.InvariantCulture);
                                        }
                                    }
                                    if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_bre2")).FirstOrDefault() != null)
                                    {
                                        if (Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_bre2")).FirstOrDefault().Zichtbaar)
                                        {
                                            Vrz.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_bre2")).FirstOrDefault().Double = ((AantalKolommenDouble * 1000) * WaardeDouble).ToString(CultureInfo.InvariantCulture);
                                        }
                                    }
                                }
                            }
                        }

                        // Runs after all groups have new sizes, so the overflow lengths use the
                        // updated values.
                        OverloopLengtesBerekenen();
                    }
                }
            });
        }

        /// <summary>
        /// Recomputes the overflow length for each facility in the input, one at a time, through
        /// OverloopLengteBerekenen.
        /// </summary>
        private void OverloopLengtesBerekenen()
        {
            foreach (Voorziening Vrz in ViewModel.Input.Voorzieningen)
            {
                OverloopLengteBerekenen(Vrz);
            }
        }
    }
}
