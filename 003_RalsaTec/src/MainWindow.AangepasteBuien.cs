/*
 * Manages the custom ("aangepast") rain events of the main window alongside the regular and
 * extreme ones. It reads custom event XML files from the project folder into the static view
 * model, builds a tab per event, and lets the user add new events through an input dialog. A reset
 * routine rebuilds the input model so every static event gets an inactive selection entry and a
 * result entry; result and substance tabs are then regenerated with index-based bindings into that
 * model. A background load fetches a list of online events, computes each one's table and totals,
 * and marks it installed, updatable or new by comparing codes and versions with the local custom
 * events. The custom event tab control keeps a hidden tab at index 0 and an add tab at index 1, so
 * event tabs start at index 2.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        //NIEUWE AANGEPASTE BUITABS
        private void SelecteerExtremeBui(object sender, EventArgs e)
        {
            // The row's position is taken as the tab index in ExtreemBuiControl unchanged, unlike
            // the custom handler below, which shifts it by two.
            DataGridRow Rij = (DataGridRow)sender;
            int RijIndex = Rij.GetIndex();

            // Both selections are queued on the dispatcher and run in order after the current
            // event finishes: the event-type tab (index 2) is switched first, then the row's event
            // tab is selected.
            Dispatcher.BeginInvoke((Action)(() => BuiTypeControl.SelectedIndex = 2));
            Dispatcher.BeginInvoke((Action)(() => ExtreemBuiControl.SelectedIndex = RijIndex));
        }

        private void SelecteerAangepasteBui(object sender, EventArgs e)
        {
            DataGridRow Rij = (DataGridRow)sender;
            int RijIndex = Rij.GetIndex();

            // Index 3 of BuiTypeControl is used for custom events, the counterpart of index 2 in
            // the extreme handler above.
            Dispatcher.BeginInvoke((Action)(() => BuiTypeControl.SelectedIndex = 3));            
            // The offset of two skips the hidden tab at index 0 and the "[+]" tab at index 1 that
            // AangepasteBuienInlezen places first; for example, row 0 selects tab 2, the first
            // custom event.
            Dispatcher.BeginInvoke((Action)(() => AangepastBuiControl.SelectedIndex = RijIndex + 2));
        }

        /// <summary>
        /// Rebuilds the input model from scratch so its selection and result lists match the static
        /// event collections as they are at the moment of the call.
        /// </summary>
        private void SchoonInputModel()
        {
            if (Plattegrond != null)
            {
                // The floor plan items are cleared through Dispatcher.Invoke, which blocks until
                // the UI thread has run the delegate, so this method can also be called from a
                // worker thread.
                Dispatcher.Invoke(new Action(delegate
                {
                    Plattegrond.GegevensControlPlattegrond.Items.Clear();
                    Plattegrond.GegevensControlPlattegrond.SelectedIndex = -1;
                })
                );
                // Forces a full collection and waits for finalizers, so objects released by
                // clearing the floor plan are reclaimed before the new model is built.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            // Replacing Input discards all earlier selections and results; everything below fills
            // the empty collections of the new model.
            ViewModel.Input = new InputModel();

            // The three arrays are parallel. Position i pairs a static event collection with its
            // selection list in Input, its result-code prefix in Type and its file-code prefix in
            // Resultaat, in the order regular, extreme, custom.
            ObservableCollection<Bui>[] Parameters = new ObservableCollection<Bui>[3]
            {
                ViewModel.Static.BuienRegulier,
                ViewModel.Static.BuienExtreem,
                ViewModel.Static.BuienAangepast
            };
            ObservableCollection<BuiParameter>[] CollectieParameters = new ObservableCollection<BuiParameter>[3]
            {
                ViewModel.Input.ReguliereBuien,
                ViewModel.Input.ExtremeBuien,
                ViewModel.Input.AangepasteBuien,
            };

            string[] Type = new string[3]
            {
                "r",
                "e",
                "a",
            };
            string[] Resultaat = new string[3]
            {
                "s",
                "e",
                "a",
            };

            // Results are appended in the order regular, extreme, custom.
            // AangepasteResultaatTabsAanmaken relies on this order when it numbers custom result
            // tabs after the regular and extreme counts.
            for (int i = 0; i < Parameters.Count(); i++)
            {
                foreach (Bui Parameter in Parameters[i])
                {
                    // Every static event gets exactly one selection entry keyed by its Code, so
                    // positions in CollectieParameters[i] match positions in Parameters[i].
                    CollectieParameters[i].Add(new BuiParameter()
                    {
                        Code = Parameter.Code,
                        Bui = Parameter,
                        Actief = false
                    });
                    // Regular and extreme results are keyed by a two-digit, zero-padded number.
                    // Regular event 7 gives Code "r07" and BestandCode "s_07"; extreme event 12
                    // gives "e12" and "e_12".
                    if (!Type[i].Equals("a"))
                    {
                        ViewModel.Input.ResultatenCollectie.Add(new Resultaten()
                        {
                            Code = Type[i] + Parameter.Nummer.ToString("D2"),
                            BestandCode = Resultaat[i] + "_" + Parameter.Nummer.ToString("D2")
                        });
                    }
                    else
                    {
                        // Custom events use their name as Code and their generated event Code in
                        // the file code, for example "a_F4240-7".
                        ViewModel.Input.ResultatenCollectie.Add(new Resultaten()
                        {
                            Code = Parameter.Naam,
                            BestandCode = Resultaat[i] + "_" + Parameter.Code
                        });
                    }
                }
            }

            // The tabs are rebuilt on the UI thread only after Input is complete, because
            // AangepasteResultaatTabsAanmaken builds bindings whose paths index into the final
            // Input.AangepasteBuien list.
            Dispatcher.Invoke(new Action(delegate
            {

                if (Plattegrond != null)
                {
                    Plattegrond.GegevensControlPlattegrond.Items.Clear();
                }
                StandaardResultaatTabsAanmaken();
                AangepasteResultaatTabsAanmaken();
            })
            );
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Reloads all custom events from the "_buien" folder under the project directory,
        /// resetting both the static list and the custom event tab control before reading.
        /// </summary>
        private void AangepasteBuienInlezen()
        {
            ViewModel.Static.BuienAangepast.Clear();
            AangepastBuiControl.Items.Clear();
            // Index 0 is an invisible placeholder tab. NieuweBui selects it after a cancelled or
            // rejected add when no custom event exists.
            AangepastBuiControl.Items.Add(new TabItem() { Visibility = Visibility.Hidden });
            // The "[+]" tab at index 1 is kept in the BuiToevoegen field so NieuweBui can
            // recognise when the user selects it.
            BuiToevoegen = new TabItem() { Header = "[+]" };
            ControlsHelper.SetHeaderFontSize(BuiToevoegen, 14);
            AangepastBuiControl.Items.Add(BuiToevoegen);
            string BuiTekenenDirectory = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_buien");
            if (Directory.Exists(BuiTekenenDirectory))
            {
                try
                {
                    // Every file in the folder is read, whatever its extension, and each is loaded
                    // as XML.
                    string[] BuiBestanden = Directory.GetFiles(BuiTekenenDirectory);

                    foreach (string BuiBestand in BuiBestanden)
                    {
                        XmlDocument BuiXML = new XmlDocument();
                        BuiXML.Load(BuiBestand);
                        // "//bui" picks the first bui element anywhere in the document; BuiInlezen
                        // receives the file path, that node and BuienAangepast as the target list.
                        XmlNode Bui = BuiXML.SelectSingleNode("//bui");
                        BuiInlezen(BuiBestand, Bui, ViewModel.Static.BuienAangepast, "aangepast");
                        // The binding source is the last entry of BuienAangepast, taken as the
                        // event just read. The header shows its Naam in upper case, and edits flow
                        // back to the event.
                        Binding NaamBinding = new Binding()
                        {
                            Source = ViewModel.Static.BuienAangepast.LastOrDefault(),
                            Path = new PropertyPath("Naam"),
                            Mode = BindingMode.TwoWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Converter = new UpperCaseConverter()
                        };
                        // BuiNummer is the event's 1-based position in BuienAangepast at this
                        // moment; for example, the third file read gives 3.
                        TabItem AangepasteBuienTabItem = new TabItem()
                        {
                            Content = new BuiTab() { BuiNummer = ViewModel.Static.BuienAangepast.Count, BuiType = "Aangepast", AlleenLezen = false }
                        };
                        ControlsHelper.SetHeaderFontSize(AangepasteBuienTabItem, 14);
                        AangepasteBuienTabItem.SetBinding(HeaderedContentControl.HeaderProperty, NaamBinding);
                        AangepastBuiControl.Items.Add(AangepasteBuienTabItem);
                    }
                }
                catch (FileNotFoundException Exception)
                {
                    // A missing file or malformed XML stops the loop at that file. Tabs for files
                    // read before it stay, and the message shows the exception text followed by
                    // its inner exception.
                    ShowMessage("BUIEN INLEZEN", Exception.Message + "\n\n" + Exception.InnerException, MessageDialogStyle.Affirmative);
                }
                catch (XmlException Exception)
                {
                    ShowMessage("BUIEN INLEZEN", Exception.Message + "\n\n" + Exception.InnerException, MessageDialogStyle.Affirmative);
                }
            }
            else
            {
                // A missing folder is created and no events are read, leaving only the two
                // placeholder tabs.
                Directory.CreateDirectory(BuiTekenenDirectory);
            }
        }

        /// <summary>
        /// SelectionChanged handler that starts the add-event flow when the "[+]" tab is chosen.
        /// </summary>
        private void NieuweBui(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from selectors nested inside the tabs, so events from
            // any other source are ignored.
            if (e.Source.Equals(AangepastBuiControl))
            {
                if (AangepastBuiControl.SelectedItem != null)
                {
                    if (AangepastBuiControl.SelectedItem.Equals(BuiToevoegen))
                    {
                        // The dialog result is handled in ContinueWith, which may run off the UI
                        // thread, so each branch that touches controls or view-model lists goes
                        // through Dispatcher.Invoke. Parameter.Result is null when the dialog is
                        // cancelled.
                        DialogManager.ShowInputAsync(this, "NIEUWE AANGEPASTE BUI", "Geef een buicode op (maximaal 6 karakters).").ContinueWith(Parameter =>
                        {
                            // Names are compared case-insensitively. A null Result never equals an
                            // existing name, so a cancelled dialog passes through to the null
                            // branch further down.
                            if (ViewModel.Static.BuienAangepast.Where((SubParameter) => SubParameter.Naam.Equals(Parameter.Result, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault() != null)
                            {
                                Dispatcher.Invoke(new Action(delegate
                                {
                                    ShowMessage("NIEUWE AANGEPASTE BUI", "Buicode '" + Parameter.Result + "' bestaat al.", MessageDialogStyle.Affirmative);
                                    // Selection is moved off the "[+]" tab: to the first custom
                                    // event (index 2) when one exists, else to the hidden tab at
                                    // index 0. While "[+]" stays selected, clicking it again
                                    // raises no SelectionChanged.
                                    if (ViewModel.Static.BuienAangepast.Count > 0)
                                    {
                                        AangepastBuiControl.SelectedIndex = 2;
                                    }
                                    else
                                    {
                                        AangepastBuiControl.SelectedIndex = 0;
                                    }
                                })
                                );
                            }
                            else if (Parameter.Result != null)
                            {
                                // The six-character limit counts the raw input: "regen12" (7
                                // characters) is rejected and "regen1" is accepted.
                                if (Parameter.Result.Length > 6)
                                {
                                    Dispatcher.Invoke(new Action(delegate
                                    {
                                        ShowMessage("NIEUWE AANGEPASTE BUI", "Buicode bevat te veel karakters.", MessageDialogStyle.Affirmative);
                                        if (ViewModel.Static.BuienAangepast.Count > 0)
                                        {
                                            AangepastBuiControl.SelectedIndex = 2;
                                        }
                                        else
                                        {
                                            AangepastBuiControl.SelectedIndex = 0;
                                        }
                                    })
                                    );
                                }
                                else
                                {
                                    Dispatcher.Invoke(new Action(delegate
                                    {
                                        // Whole seconds since the Unix epoch, taken from local
                                        // time, pass through an invariant-culture string round
                                        // trip and end up in an Int64 via an int cast.
                                        double.TryParse((DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds.ToString(CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out double Seconden);
                                        Int64 unixTimestamp = (int)Seconden;
                                        // The new code is that number in upper-case hex joined to
                                        // the user ID; for example, 1,000,000 seconds and user 7
                                        // give "F4240-7".
                                        string NieuweCode = unixTimestamp.ToString("X") + "-" + Properties.Settings.Default.GebruikerID.ToString();
                                        // Nummer is one above the highest existing number, or 1
                                        // when the list is empty because DefaultIfEmpty supplies
                                        // 0. The name is stored in lower case, and the table
                                        // starts with a single read-only zero row.
                                        Bui NieuweBui = new Bui()
                                        {
                                            Nummer = ViewModel.Static.BuienAangepast.Select(Overig => Overig.Nummer).DefaultIfEmpty().Max() + 1,
                                            Naam = Parameter.Result.ToLower(),
                                            Code = NieuweCode,
                                            Omschrijving = string.Empty,
                                            Lat = "0",
                                            Lng = "0",
                                            BuiTabel = new ObservableCollection<BuiData>() { new BuiData() { Tijd = 0, Neerslag = 0, NeerslagLSHa = 0, NeerslagCum = 0, AlleenLezen = true } },
                                            Neerslag = 0,
                                            NatteTijd = 0,
                                            Versie = 0
                                        };
                                        // The event is added to the static list, to
                                        // Input.AangepasteBuien as an inactive selection, and to
                                        // ResultatenCollectie with "a_" plus its code. These are
                                        // the same entries SchoonInputModel creates for loaded
                                        // events.
                                        ViewModel.Static.BuienAangepast.Add(NieuweBui);
                                        ViewModel.Input.AangepasteBuien.Add(new BuiParameter()
                                        {
                                            Code = NieuweBui.Code,
                                            Bui = NieuweBui,
                                            Actief = false
                                        });
                                        ViewModel.Input.ResultatenCollectie.Add(new Resultaten()
                                        {
                                            Code = NieuweBui.Naam,
                                            BestandCode = "a_" + NieuweCode
                                        });
                                        Binding NaamBinding = new Binding()
                                        {
                                            Source = NieuweBui,
                                            Path = new PropertyPath("Naam"),
                                            Mode = BindingMode.TwoWay,
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Converter = new UpperCaseConverter()
                                        };
                                        TabItem AangepasteBuienTabItem = new TabItem()
                                        {
                                            Content = new BuiTab() { BuiNummer = NieuweBui.Nummer, BuiType = "Aangepast", AlleenLezen = false }
                                        };
                                        ControlsHelper.SetHeaderFontSize(AangepasteBuienTabItem, 14);
                                        AangepasteBuienTabItem.SetBinding(HeaderedContentControl.HeaderProperty, NaamBinding);
                                        AangepastBuiControl.Items.Add(AangepasteBuienTabItem);
                                        // Selecting the new tab also moves the selection away from
                                        // "[+]".
                                        AangepastBuiControl.SelectedItem = AangepasteBuienTabItem;
                                        // The result tabs are rebuilt because their bindings
                                        // address Input.AangepasteBuien by index and must include
                                        // the new last entry.
                                        AangepasteResultaatTabsAanmaken();
                                    })
                                    );
                                }
                            }
                            else
                            {
                                Dispatcher.Invoke(new Action(delegate
                                {
                                    if (ViewModel.Static.BuienAangepast.Count > 0)
                                    {
                                        AangepastBuiControl.SelectedIndex = 2;
                                    }
                                    else
                                    {
                                        AangepastBuiControl.SelectedIndex = 0;
                                    }
                                })
                                );
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the result and substance tabs for custom events, one pair per entry of
        /// Input.AangepasteBuien, and binds the visibility of the two parent tabs to the combined
        /// selection state.
        /// </summary>
        private void AangepasteResultaatTabsAanmaken()
        {
            // Records whether a tab has been selected yet, so only the first active event becomes
            // the selected tab in both controls.
            bool EersteActief = false;
            AangepasteBuienTabControl.Items.Clear();
            StoffenAangepasteBuienTabControl.Items.Clear();
            // The converter receives the Bool of Input.BuiParameters[2] first, then each custom
            // event's Actief flag in list order, and turns these values into one visibility for
            // the parent tabs.
            MultiBinding ZichtbaarheidBinding = new MultiBinding()
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new AangepastVisibilityConverter()
            };
            // A binding without a Source resolves against the DataContext of the element it is set
            // on, so these paths start from the view model's Input property.
            ZichtbaarheidBinding.Bindings.Add(new Binding()
            {
                Path = new PropertyPath("Input.BuiParameters[2].Bool"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            foreach (BuiParameter Stat in ViewModel.Input.AangepasteBuien)
            {
                // The path holds the entry's current index, so the binding follows whatever sits
                // at that position; the tabs have to be rebuilt whenever the list changes.
                ZichtbaarheidBinding.Bindings.Add(new Binding()
                {
                    Path = new PropertyPath("Input.AangepasteBuien[" + ViewModel.Input.AangepasteBuien.IndexOf(Stat).ToString() + "].Actief"),
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
                Binding StatNaamBinding = new Binding()
                {
                    Source = Stat,
                    Path = new PropertyPath("Bui.Naam"),
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Converter = new UpperCaseConverter()
                };
                // The result number counts past all regular and extreme results. With 10 regular
                // events, 5 extreme events and this entry at index 0 it is 16, matching the order
                // in which SchoonInputModel fills ResultatenCollectie.
                TabItem AangepasteBuienTabItem = new TabItem()
                {
                    Content = new ResultaatTab() { ResultaatNummer = ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count + ViewModel.Input.AangepasteBuien.IndexOf(Stat) + 1, NeerslagReeks = false }
                };
                ControlsHelper.SetHeaderFontSize(AangepasteBuienTabItem, 14);
                AangepasteBuienTabItem.SetBinding(HeaderedContentControl.HeaderProperty, StatNaamBinding);
                // Each tab is shown or hidden by its own event's Actief flag through
                // TabVisibilityConverter.
                AangepasteBuienTabItem.SetBinding(VisibilityProperty, new Binding()
                {
                    Path = new PropertyPath("Input.AangepasteBuien[" + ViewModel.Input.AangepasteBuien.IndexOf(Stat).ToString() + "].Actief"),
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Converter = new TabVisibilityConverter()
                });
                AangepasteBuienTabControl.Items.Add(AangepasteBuienTabItem);

                TabItem StoffenTabItem = new TabItem()
                {
                    Content = new StofTab() { ResultaatNummer = ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count + ViewModel.Input.AangepasteBuien.IndexOf(Stat) + 1 }
                };
                ControlsHelper.SetHeaderFontSize(StoffenTabItem, 14);
                // The substance tab reuses the same name binding, so both headers follow the event
                // name.
                StoffenTabItem.SetBinding(HeaderedContentControl.HeaderProperty, StatNaamBinding);
                StoffenTabItem.SetBinding(VisibilityProperty, new Binding()
                {
                    Path = new PropertyPath("Input.AangepasteBuien[" + ViewModel.Input.AangepasteBuien.IndexOf(Stat).ToString() + "].Actief"),
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Converter = new TabVisibilityConverter()
                });
                StoffenAangepasteBuienTabControl.Items.Add(StoffenTabItem);

                // Only the first active event in list order is selected. If none is active, the
                // freshly cleared controls get no selection here.
                if (!EersteActief && Stat.Actief)
                {
                    AangepasteBuienTabControl.SelectedItem = AangepasteBuienTabItem;
                    StoffenAangepasteBuienTabControl.SelectedItem = StoffenTabItem;
                    EersteActief = true;
                }
            }
            // The same MultiBinding instance is applied to both parent tabs, so they are shown and
            // hidden together.
            AangepasteBuienTab.SetBinding(VisibilityProperty, ZichtbaarheidBinding);
            StoffenAangepasteBuienTab.SetBinding(VisibilityProperty, ZichtbaarheidBinding);
        }

        private void AangepasteBuienSelecteren(object sender, RoutedEventArgs e)
        {
            // The selection dialog shares this window's DataContext, so selections made in it act
            // directly on Input.AangepasteBuien.
            BuiSelectie Meerdere = new BuiSelectie()
            {
                DataContext = this.DataContext,
                Owner = this
            };
            if (Meerdere.ShowDialog() == true)
            {
                // After confirmation, the number of active custom events is written to three
                // labels in the form " (3)", and the simulation is flagged as changed.
                AangepasteBuienAantal.Content = " (" + ViewModel.Input.AangepasteBuien.Where((Parameter => Parameter.Actief == true)).Count().ToString() + ")";
                AangepasteBuienAantalDetail.Content = " (" + ViewModel.Input.AangepasteBuien.Where((Parameter => Parameter.Actief == true)).Count().ToString() + ")";
                AangepasteBuienAantalPlattegrond.Content = " (" + ViewModel.Input.AangepasteBuien.Where((Parameter => Parameter.Actief == true)).Count().ToString() + ")";
                SimulatieWijziging(sender, e);
            }
        }

        /// <summary>
        /// Runs as BackgroundWorker work, so entries are added to OnlineBuien through the
        /// dispatcher. Network failures, cancellations and malformed event files end the whole load
        /// silently, keeping the entries added so far.
        /// </summary>
        private async void OnlineBuienLaden(object sender, DoWorkEventArgs e)
        {
            try
            {
                List<string> OnlineBuien = new List<string>();
                using (var client = new WebClient())
                {
                    // The index file lists one event file name per line. Splitting on both CR and
                    // LF with empty entries removed accepts either line ending and skips blank
                    // lines.
                    OnlineBuien = new List<string>(client.DownloadString("http://rainfall-data.example/buien/buien.txt").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
                }
                int BuiIndex = 0;
                // Files are processed in sorted name order, so OnlineBuien fills in that order.
                foreach (string OnlineBui in OnlineBuien.OrderBy(Parameter => Parameter))
                {
                    System.Collections.ObjectModel.ObservableCollection<BuiData> BuiTabel = new System.Collections.ObjectModel.ObservableCollection<BuiData>();
                    int Neerslag = 0;
                    double NeerslagCum = 0;
                    int Tijd = 0;
                    int TijdVorig = 0;
                    int NatteTijd = 0;
                    XmlDocument BuiXML = new XmlDocument();
                    // With no resolver set, the downloaded XML cannot pull in external DTDs or
                    // entities.
                    BuiXML.XmlResolver = null;
                    using (var client = new WebClient())
                    {
                        BuiXML.LoadXml(client.DownloadString("http://rainfall-data.example/buien/" + OnlineBui));
                    }
                    XmlNode Bui = BuiXML.SelectSingleNode("//bui");
                    // A missing plaats, datum, lat or lng attribute raises a
                    // NullReferenceException that ends the whole load. Values that fail to parse
                    // leave the default date or zero coordinates instead.
                    string Plaats = Bui.Attributes["plaats"].Value;
                    DateTime.TryParse(Bui.Attributes["datum"].Value, out DateTime Datum);
                    double.TryParse(Bui.Attributes["lat"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double Lat);
                    double.TryParse(Bui.Attributes["lng"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double Lng);
                    // A step without a tijd or neerslag attribute ends the step loop; the rows
                    // added so far are kept and the event is still listed.
                    try
                    {
                        foreach (XmlNode BuiStap in Bui)
                        {
                            int.TryParse(BuiStap.Attributes["tijd"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Tijd);
                            int.TryParse(BuiStap.Attributes["neerslag"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Neerslag);
                            // Neerslag is counted in hundredths, since the running total adds
                            // Neerslag / 100. This starting value is kept only when time does not
                            // advance past the previous step.
                            double NeerslagLSHa = Neerslag / 3.6 * 10;
                            if (TijdVorig > 0)
                            {
                                if (Tijd - TijdVorig > 0)
                                {
                                    // Intensity over the step: Neerslag 50 at Tijd 600 after 300
                                    // gives 50 / 100 / 300 * 3600 = 6, then 6 / 3.6 * 10 ≈ 16.7.
                                    // Wet time grows by the step length only when the step has
                                    // rain.
                                    NeerslagLSHa = Neerslag / 100.0 / (Tijd - TijdVorig) * 3600 / 3.6 * 10;
                                    if (Neerslag > 0)
                                    {
                                        NatteTijd += Tijd - TijdVorig;
                                    }
                                }
                            }
                            else
                            {
                                // While no earlier step had a positive time, the step length is
                                // the time itself. A first step at Tijd 0 therefore gets intensity
                                // 0, and the next step is measured from 0.
                                if (Tijd > 0)
                                {
                                    NeerslagLSHa = Neerslag / 100.0 / Tijd * 3600 / 3.6 * 10;
                                }
                                else
                                {
                                    NeerslagLSHa = 0;
                                }
                                if (Neerslag > 0)
                                {
                                    NatteTijd += Tijd;
                                }
                            }
                            NeerslagCum += Neerslag / 100.0;
                            BuiTabel.Add(new BuiData() { Tijd = Tijd, Neerslag = Neerslag, NeerslagLSHa = NeerslagLSHa, NeerslagCum = NeerslagCum });
                            // TijdVorig stays 0 while the times are 0, so the first-step branch
                            // keeps applying until a positive time is seen.
                            TijdVorig = Tijd;
                        }
                    } catch (System.NullReferenceException) {}

                    string Status = "niet geïnstalleerd";
                    bool DownloadenMogelijk = true;
                    int Versie = 0;
                    try {
                        // A missing versie attribute or an unparsable value both leave Versie at
                        // 0.
                        int.TryParse(Bui.Attributes["versie"].Value, out Versie);
                    }
                    catch (System.NullReferenceException) {}

                    // Local events are matched on Code equal to the file name with ".xml" removed.
                    // The same version means installed and not offered for download, a different
                    // version offers an update, and no match means not installed.
                    if (ViewModel.Static.BuienAangepast.Where(Parameter => Parameter.Code.Equals(OnlineBui.Replace(".xml", ""))).FirstOrDefault() != null)
                    {
                        int BuiVersie = ViewModel.Static.BuienAangepast.Where(Parameter => Parameter.Code.Equals(OnlineBui.Replace(".xml", ""))).FirstOrDefault().Versie;
                        if (BuiVersie.Equals(Versie))
                        {
                            Status = "geïnstalleerd";
                            DownloadenMogelijk = false;
                        }
                        else
                        {
                            Status = "update beschikbaar";
                        }
                    }
                    Dispatcher.Invoke(new Action(delegate
                    {
                        ViewModel.Static.OnlineBuien.Add(new RalsaTec.OnlineBui()
                        {
                            Code = OnlineBui.Replace(".xml", ""),
                            Plaats = Plaats,
                            Datum = Datum,
                            Lat = Lat,
                            Lng = Lng,
                            Neerslag = NeerslagCum,
                            NatteTijd = NatteTijd,
                            BuiTabel = BuiTabel,
                            Versie = Versie,
                            Status = Status,
                            DownloadenMogelijk = DownloadenMogelijk
                        });
                    }));
                    ++BuiIndex;
                }
            }
            catch (System.Threading.Tasks.TaskCanceledException) {}
            catch (System.Net.WebException) {}
            catch (XmlException) {}
            catch (System.NullReferenceException) {}
        }

        /// <summary>
        /// Recomputes the status and download flag of every listed online event against the current
        /// local custom events, using the same rules as the initial load.
        /// </summary>
        private void OnlineBuienUpdaten()
        {
            foreach (OnlineBui Bui in ViewModel.Static.OnlineBuien)
            {
                string Status = "niet geïnstalleerd";
                bool DownloadenMogelijk = true;

                if (ViewModel.Static.BuienAangepast.Where(Parameter => Parameter.Code.Equals(Bui.Code)).FirstOrDefault() != null)
                {
                    if (ViewModel.Static.BuienAangepast.Where(Parameter => Parameter.Code.Equals(Bui.Code)).FirstOrDefault().Versie.Equals(Bui.Versie))
                    {
                        Status = "geïnstalleerd";
                        DownloadenMogelijk = false;
                    }
                    else
                    {
                        Status = "update beschikbaar";
                    }
                }
                Bui.Status = Status;
                Bui.DownloadenMogelijk = DownloadenMogelijk;
            }
        }

        private void OnlineBuiGrafiekTekenen(object sender, EventArgs e)
        {
            // Draws the selected online event's table on its canvas, passing the saved
            // AangepastHoeveelheid setting. When nothing is selected and the list has items, the
            // first row is selected instead.
            OnlineBui Bui = OnlineBuiTabel.SelectedItem as OnlineBui;
            if (Bui != null)
            {
                BuiTab.BuiTekenen(OnlineBuiCanvas, Bui.BuiTabel, Properties.Settings.Default.AangepastHoeveelheid);
            }
            else
            {
                if (OnlineBuiTabel.SelectedIndex.Equals(-1))
                {
                    if (ViewModel.Static.OnlineBuien.Count > 0)
                    {
                        OnlineBuiTabel.SelectedIndex = 0;
                    }
                }
            }
        }

        private void BuiGrafiekZoom(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // The mouse wheel delta adjusts the shared AangepastHoeveelheid value through
            // BuiTab.BerekenNieuwMaximum, which receives the current value, the delta and 300.
            ViewModel.Static.GrafiekInstellingen.AangepastHoeveelheid = BuiTab.BerekenNieuwMaximum(ViewModel.Static.GrafiekInstellingen.AangepastHoeveelheid, e.Delta, 300);
        }

        private void OnlineBuiSelecteren(object sender, EventArgs e)
        {
            // For a selected online event, the graph is redrawn and the map is centred on its
            // coordinates, which are 0,0 when they could not be parsed.
            OnlineBui Bui = OnlineBuiTabel.SelectedItem as OnlineBui;
            if (Bui != null)
            {
                OnlineBuiGrafiekTekenen(sender, e);
                OnlineBuiMap.Center = new Microsoft.Maps.MapControl.WPF.Location()
                {
                    Latitude = Bui.Lat,
                    Longitude = Bui.Lng
                };
            }
        }

        /// <summary>
        /// Copies the selected facility together with its data record, appends both, then flags the
        /// simulation as changed and saves it.
        /// </summary>
        private void VoorzieningKopieren(object sender, RoutedEventArgs e)
        {
            Voorziening VoorzieningSelectie = VoorzieningenTabel.SelectedItem as Voorziening;
            if (VoorzieningSelectie == null)
            {
                return;
            }
            // Groep is left null on the copy; Actief, AfkoppelPercentage and Onderdeel come from
            // the selection.
            Voorziening KopieVoorziening = new Voorziening()
            {
                Groep = null,
                Actief = VoorzieningSelectie.Actief,
                AfkoppelPercentage = VoorzieningSelectie.AfkoppelPercentage,
                Onderdeel = VoorzieningSelectie.Onderdeel
            };
            // VoorzieningGegevens runs parallel to Voorzieningen and is read at the grid's
            // selected position. The copy's record is appended together with the copy below, so
            // both lists stay aligned.
            GegevensCollectie GebruikteInput = ViewModel.Input.VoorzieningGegevens[VoorzieningenTabel.SelectedIndex];
            GegevensCollectie KopieInput = new GegevensCollectie()
            {
                Gegevens = new ObservableCollection<ResultaatParameter>()
            };
            // The suffix grows until the name is unused: copying "Put" when "Put kopie" already
            // exists yields "Put kopie kopie".
            string NaamSuffix = " kopie";

            while (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningSelectie.Omschrijving + NaamSuffix)).FirstOrDefault() != null)
            {
                NaamSuffix += " kopie";
            }

            KopieVoorziening.Omschrijving = VoorzieningSelectie.Omschrijving + NaamSuffix;

            if (VoorzieningenTabel.SelectedItem != null)
            {
                foreach (Parameter VoorzieningParameter in VoorzieningSelectie.Parameters)
                {
                    KopieVoorziening.Parameters.Add(new Parameter()
                    {
                        Naam = VoorzieningParameter.Naam,
                        String = VoorzieningParameter.String,
                        Double = VoorzieningParameter.Double,
                        Int = VoorzieningParameter.Int,
                        Bool = VoorzieningParameter.Bool,
                        Actief = VoorzieningParameter.Actief,
                        Zichtbaar = VoorzieningParameter.Zichtbaar,
                        Opslaan = VoorzieningParameter.Opslaan
                    });
                }
                foreach (ResultaatParameter VoorzieningGegeven in GebruikteInput.Gegevens)
                {
                    // The "omschrijving" data entry takes the new name so the record matches the
                    // copy's Omschrijving; other entries copy String, Double and Int unchanged.
                    if (VoorzieningGegeven.Naam.Equals("omschrijving"))
                    {
                        KopieInput.Gegevens.Add(new ResultaatParameter()
                        {
                            Naam = VoorzieningGegeven.Naam,
                            String = VoorzieningSelectie.Omschrijving + NaamSuffix,
                            Double = VoorzieningGegeven.Double,
                            Int = VoorzieningGegeven.Int
                        });
                    }
                    else
                    {
                        KopieInput.Gegevens.Add(new ResultaatParameter()
                        {
                            Naam = VoorzieningGegeven.Naam,
                            String = VoorzieningGegeven.String,
                            Double = VoorzieningGegeven.Double,
                            Int = VoorzieningGegeven.Int
                        });
                    }
                }

                ViewModel.Input.Voorzieningen.Add(KopieVoorziening);
                ViewModel.Input.VoorzieningGegevens.Add(KopieInput);
                SimulatieWijziging(sender, e);
                // The copy is saved right after being flagged as a change.
                SimulatieOpslaan(sender, e);
            }
        }

        private void OnlineBuienSelecteren(object sender, RoutedEventArgs e)
        {
            // Only events that are not installed or have an update (DownloadenMogelijk) are marked
            // for download.
            foreach (OnlineBui Bui in ViewModel.Static.OnlineBuien.Where(Parameter => Parameter.DownloadenMogelijk))
            {
                Bui.Downloaden = true;
            }
        }

        private void OnlineBuienDeselecteren(object sender, RoutedEventArgs e)
        {
            foreach (OnlineBui Bui in ViewModel.Static.OnlineBuien)
            {
                Bui.Downloaden = false;
            }
        }

        private async void OnlineBuienDownloaden(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless at least one online event is marked for download.
            if (ViewModel.Static.OnlineBuien.Where(Parameter => Parameter.Downloaden).Count() > 0)
            {
                // The progress dialog is kept in a field so the completion handler can close it.
                DownloadVoortgangsDialoog = await ShowProgressMessage("AANGEPASTE BUIEN", "Bezig met het downloaden.", MessageDialogStyle.Affirmative);
                BackgroundWorker DownloadThread = new BackgroundWorker()
                {
                    WorkerReportsProgress = false
                };
                // BuienDownloaden runs on a worker thread. Because the worker is started from the
                // UI thread, RunWorkerCompleted is raised back on it, and the dialog is closed
                // there.
                DownloadThread.DoWork += BuienDownloaden;
                DownloadThread.RunWorkerCompleted += BuienDownloadenCompleet;
                DownloadThread.RunWorkerAsync();
            }
        }
        private async void BuienDownloadenCompleet(object sender, RunWorkerCompletedEventArgs e)
        {
            await DownloadVoortgangsDialoog.CloseAsync();
        }
    }
}
