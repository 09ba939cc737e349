/*
 * Builds, saves and reloads the default-parameter screens of the main window.
 * DefaultOnderdelenLaden makes one tab for each calculation tool of the Grietparameters type. Its
 * text boxes are bound two-way, by list position, to the BeginWaarde of each visible default
 * parameter. Tools with Stoffen also get a read-only table of monthly exposure percentages. Typing
 * in a box goes through StandaardParameterWijziging, which may set the shared
 * StandaardParametersGewijzigd flag, and closing the defaults flyout then writes each tool's
 * defaults to an XML file in the project's _defaults folder. StandaardParametersInlezen reads
 * those files back and stores the project that saving later writes to, so it has to run before the
 * first save.
 */
using MahApps.Metro;
using MahApps.Metro.Actions;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using NGif;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml;

namespace RalsaTec
{
    public partial class MainWindow : INotifyPropertyChanged
    {
        // Methods

        #region Grids
        private void GridScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // This copies the grid's horizontal scroll onto a separate ScrollViewer, and it relies
            // on a fixed visual tree. The grid's parent must be a Grid whose first child is a
            // Grid, and that Grid's third child must be the ScrollViewer. With any other layout an
            // `as` cast gives null and the next member access throws.
            DataGrid dataGrid = sender as DataGrid;
            Grid grid = dataGrid.Parent as Grid;
            Grid grid2 = grid.Children[0] as Grid;
            ScrollViewer scrollViewer = grid2.Children[2] as ScrollViewer;
            // Only the horizontal offset is copied, so the vertical position of the other viewer
            // stays where it is.
            scrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
        }
        #endregion
        #region Grietparameters
        private void DefaultOnderdelenLaden()
        {
            // Only tools of the Grietparameters type get a tab. Saving and reading use the same
            // filter, so each tab has at most one defaults file, named after the tool's Code.
            foreach (Rekentool Onderdelen in this.ViewModel.Static.Rekentools.Where(Parameter => Parameter.Type.Equals(BaseClass.MainWindowRekentoolOnderdeel.Grietparameters)))
            {
                TabItem tabitem = new TabItem()
                {
                    Header = Onderdelen.Code.ToUpper()
                };
                ControlsHelper.SetHeaderFontSize(tabitem, 16);
                this.DefaultsControl.Items.Add(tabitem);                

                // In the outer grid, row 0 holds the default-parameter group box. A second star
                // row is added only for Stoffen tools, and the two group boxes then share the
                // height equally.
                Grid grid = new Grid()
                {
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                    VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                };

                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Star),
                });
                grid.RowDefinitions.Add(new RowDefinition()
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                if (Onderdelen.Stoffen)
                {
                    grid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star),
                    });                    
                }             
                
                // The four columns hold the component description, the parameter description, a
                // 65-wide input box and a 55-wide unit label.
                Grid StandaardParametersGrid = new Grid()
                {
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                    VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                };

                StandaardParametersGrid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Star),
                });
                StandaardParametersGrid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Star),
                });
                StandaardParametersGrid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(65),
                });
                StandaardParametersGrid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(55),
                });

                // These hold the next free row and the first row of the current component's block.
                // Both are declared inside the tool loop, so they start at 0 on each tab.
                int SysteemOnderdeelParameterRijNummer = new int();
                int SysteemOnderdeelRijBegin = new int();
                foreach (SysteemOnderdeel SysteemOnderdeel in Onderdelen.SysteemOnderdelen)
                {
                    // A component with no parameter that is both visible and marked default adds
                    // no rows, no labels and no background.
                    if (SysteemOnderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Zichtbaar && Parameter.Default).Count() > 0)
                    {
                        // A 5-high spacer row separates component blocks, but none is added before
                        // the first block. Example: a first component with three parameters fills
                        // rows 0 to 2 and leaves the counter at 3. The next component adds spacer
                        // row 3, then both counter and RijBegin become 4.
                        if (SysteemOnderdeelParameterRijNummer > 0)
                        {
                            StandaardParametersGrid.RowDefinitions.Add(new RowDefinition()
                            {
                                Height = new GridLength(5),
                            });
                            SysteemOnderdeelParameterRijNummer++;

                            SysteemOnderdeelRijBegin = SysteemOnderdeelParameterRijNummer;
                        }
                        // The component description is placed only on the first row of its block,
                        // and this flag stops it from repeating on later rows.
                        bool OmschrijvingInGui = false;
                        foreach (SysteemOnderdeelParameter SysteemOnderdeelParameter in SysteemOnderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Zichtbaar && Parameter.Default))
                        {
                            // Each parameter gets a fixed 35-high row at the current counter. Its
                            // labels, input box and unit all use that row number.
                            StandaardParametersGrid.RowDefinitions.Add(new RowDefinition()
                            {
                                Height = new GridLength(35),
                            });

                            #region Omschrijvingen
                            if (OmschrijvingInGui == false)
                            {
                                Label OnderdeelOmschrijving = new Label()
                                {
                                    Content = SysteemOnderdeel.Omschrijving,
                                    FontWeight = FontWeights.SemiBold,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Margin = new Thickness(5, 0, 0, 0),
                                };
                                Grid.SetRow(OnderdeelOmschrijving, SysteemOnderdeelParameterRijNummer);
                                Grid.SetColumn(OnderdeelOmschrijving, 0);
                                StandaardParametersGrid.Children.Add(OnderdeelOmschrijving);

                                OmschrijvingInGui = true;
                            }
                            #endregion
                            #region Parameters
                            Label OnderdeelParameterOmschrijving = new Label()
                            {
                                Content = SysteemOnderdeelParameter.Omschrijving,                                                                
                                VerticalAlignment = VerticalAlignment.Center,
                            };
                            Grid.SetRow(OnderdeelParameterOmschrijving, SysteemOnderdeelParameterRijNummer);
                            Grid.SetColumn(OnderdeelParameterOmschrijving, 1);
                            StandaardParametersGrid.Children.Add(OnderdeelParameterOmschrijving);

                            // The path is built from the current positions of the tool, the
                            // component and the parameter in their lists, giving for example
                            // "Rekentools[2].SysteemOnderdelen[0].SysteemOnderdeelParameters[1].BeginWaarde".
                            // The binding resolves by position, so reordering any of those lists
                            // after the tab is built makes the box edit another item.
                            Binding Beginwaarde = new Binding()
                            {
                                Source = this.ViewModel.Static,
                                Path = new PropertyPath("Rekentools[" + this.ViewModel.Static.Rekentools.IndexOf(Onderdelen).ToString() + "].SysteemOnderdelen[" + Onderdelen.SysteemOnderdelen.IndexOf(SysteemOnderdeel) + "].SysteemOnderdeelParameters[" + SysteemOnderdeel.SysteemOnderdeelParameters.IndexOf(SysteemOnderdeelParameter) + "].BeginWaarde"),
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay,
                            };
                            // Because the trigger is PropertyChanged, DoubleValidation runs on
                            // every keystroke. Text it rejects is not written to BeginWaarde and
                            // the box shows a validation error.
                            Beginwaarde.ValidationRules.Add(new DoubleValidation());

                            TextBox PaarameterInvoer = new TextBox()
                            {
                                Width = 60,
                                HorizontalAlignment = HorizontalAlignment.Right,
                                VerticalAlignment = VerticalAlignment.Center,                                
                            };
                            Grid.SetRow(PaarameterInvoer, SysteemOnderdeelParameterRijNummer);
                            Grid.SetColumn(PaarameterInvoer, 2);
                            PaarameterInvoer.SetBinding(TextBox.TextProperty, Beginwaarde);
                            // TextChanged fires for any change to the text, including text pushed
                            // in by the binding, not only for typing.
                            PaarameterInvoer.TextChanged += StandaardParameterWijziging;
                            StandaardParametersGrid.Children.Add(PaarameterInvoer);

                            // The unit label reads Eenheid through the same index path as the
                            // input box, so it shows the unit of the parameter on that row.
                            Binding Eenheid = new Binding()
                            {
                                Source = this.ViewModel.Static,
                                Path = new PropertyPath("Rekentools[" + this.ViewModel.Static.Rekentools.IndexOf(Onderdelen).ToString() + "].SysteemOnderdelen[" + Onderdelen.SysteemOnderdelen.IndexOf(SysteemOnderdeel) + "].SysteemOnderdeelParameters[" + SysteemOnderdeel.SysteemOnderdeelParameters.IndexOf(SysteemOnderdeelParameter) + "].Eenheid"),
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay,
                            };

                            Label Eenheid_Omschrijving = new Label()
                            {
                                VerticalAlignment = VerticalAlignment.Center,
                                Margin = new Thickness(0, 0, 5, 0),
                            };
                            Eenheid_Omschrijving.SetBinding(Label.ContentProperty, Eenheid);

                            Grid.SetRow(Eenheid_Omschrijving, SysteemOnderdeelParameterRijNummer);
                            Grid.SetColumn(Eenheid_Omschrijving, 3);
                            StandaardParametersGrid.Children.Add(Eenheid_Omschrijving);
                            #endregion

                            // The counter moves on after every parameter. After the loop it points
                            // one row past the block, which is where the next spacer or the final
                            // star row goes.
                            SysteemOnderdeelParameterRijNummer++;
                        }

                        #region Achtergrond
                        // A dark panel is drawn behind each component's block. A ZIndex of -1
                        // keeps it behind the labels and boxes in the same cells, even though it
                        // is added after them.
                        Border SysteemOnderdeelAchtergrond = new Border()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF454545"),
                            Margin = new Thickness(0, 0, 5, 0)
                        };
                        Panel.SetZIndex(SysteemOnderdeelAchtergrond, -1);
                        Grid.SetRow(SysteemOnderdeelAchtergrond, SysteemOnderdeelRijBegin);
                        Grid.SetColumn(SysteemOnderdeelAchtergrond, 0);
                        // The span equals the number of rows the block used. With RijBegin 4 and
                        // the counter at 6, the panel spans rows 4 and 5.
                        if (SysteemOnderdeelParameterRijNummer - SysteemOnderdeelRijBegin > 0)
                        {
                            Grid.SetRowSpan(SysteemOnderdeelAchtergrond, SysteemOnderdeelParameterRijNummer - SysteemOnderdeelRijBegin);
                        }
                        // The panel covers all four columns, so the whole block is shaded.
                        Grid.SetColumnSpan(SysteemOnderdeelAchtergrond, 4);
                        StandaardParametersGrid.Children.Add(SysteemOnderdeelAchtergrond);
                        #endregion
                    }
                }

                GroupBox StandaardParameterGroupBox = new GroupBox()
                {
                    Header = "standaardparameters " + Onderdelen.Naam,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                    VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                };
                Grid.SetRow(StandaardParameterGroupBox, 0);

                // For Stoffen tools the two stacked group boxes each keep a 5 margin on the side
                // they share and 13 on every other side. Other tools use 13 on all sides.
                if (Onderdelen.Stoffen)
                {
                    StandaardParameterGroupBox.Margin = new Thickness(13, 13, 13, 5);

                    GroupBox BlootstellingsPercentageGroupBox = new GroupBox()
                    {
                        Header = "blootstellingspercentage aantal mensen per maand",
                        Margin = new Thickness(13, 5, 13, 13),
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                        VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                    };
                    Grid.SetRow(BlootstellingsPercentageGroupBox, 1);

                    #region Blootstelling
                    // The table's rows are the parameters of the first component whose
                    // Omschrijving is exactly "blootstelling". Each row shows a description and
                    // its Percentages.
                    Binding BlootstellingsPercentageItemsSource = new Binding()
                    {
                        Source = Onderdelen.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals("blootstelling")).FirstOrDefault(),
                        Path = new PropertyPath("SysteemOnderdeelParameters"),
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    };

                    DataGrid BlootstellingsPercentageDataGrid = new DataGrid()
                    {
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                        VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                        AutoGenerateColumns = false,
                        CanUserResizeColumns = false,
                        CanUserResizeRows = false,
                        CanUserReorderColumns = false,
                        CanUserSortColumns = false,
                        Margin = new Thickness(0, 0, 0, 0),
                        IsReadOnly = true,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Visible,
                        HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
                        Style = (Style)this.Resources["ResultatenTabel"],
                    };
                    BlootstellingsPercentageDataGrid.SetBinding(DataGrid.ItemsSourceProperty, BlootstellingsPercentageItemsSource);

                    // The description column is star-sized, so it takes the width left over after
                    // the fixed 50-wide month columns.
                    BlootstellingsPercentageDataGrid.Columns.Add(new DataGridTextColumn()
                    {
                        Header = "blootstelling",
                        Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                        Binding = new Binding()
                        {
                            Path = new PropertyPath("Omschrijving"),
                        },
                        HeaderStyle = (Style)this.Resources["OmschrijvingHeader"],
                        CellStyle = (Style)this.Resources["OmschrijvingCell"],
                    });

                    // There is one column per month, in MaandenLijst order. The header is the
                    // first three characters of the name over "(%)", so each month name needs at
                    // least three characters. The column binds to Percentages at the month's
                    // position in that list.
                    foreach (DropdownItem Maand in this.ViewModel.Input.MaandenLijst)
                    {
                        BlootstellingsPercentageDataGrid.Columns.Add(new DataGridTextColumn()
                        {
                            Header = Maand.Naam.Substring(0, 3) + Environment.NewLine + "(%)",
                            Width = 50,
                            Binding = new Binding()
                            {
                                Path = new PropertyPath("Percentages[" + this.ViewModel.Input.MaandenLijst.IndexOf(Maand).ToString() + "]"),
                            },
                            HeaderStyle = (Style)this.Resources["ResultatenHeader"],
                        });
                    }

                    BlootstellingsPercentageGroupBox.Content = BlootstellingsPercentageDataGrid;

                    grid.Children.Add(BlootstellingsPercentageGroupBox);
                    #endregion
                }
                else
                {
                    StandaardParameterGroupBox.Margin = new Thickness(13);
                }

                ScrollViewer ScrollParameters = new ScrollViewer()
                {
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                    VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                };

                // The star row is added after all fixed rows. This keeps the 35-high rows packed
                // at the top, with any spare height below them.
                StandaardParametersGrid.RowDefinitions.Add(new RowDefinition()
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                // The ScrollViewer lets the parameter rows scroll when together they are taller
                // than the group box.
                ScrollParameters.Content = StandaardParametersGrid;
                StandaardParameterGroupBox.Content = ScrollParameters;

                grid.Children.Add(StandaardParameterGroupBox);

                tabitem.Content = grid;
            }
        }        

        private void StandaardParameterWijziging(object sender, EventArgs e)
        {
            // The edit is marked as a change only when an Input model exists, an active simulation
            // with a Pad exists, SimulatieActief is true and WijzigingOverride is false. In every
            // other case the value still reaches BeginWaarde through the binding, but closing the
            // flyout writes nothing.
            if (this.ViewModel.Input != null)
            {
                if (this.ViewModel.Static.Instellingen.ActieveSimulatie != null && this.WijzigingOverride == false)
                {
                    if (this.SimulatieActief && this.ViewModel.Static.Instellingen.ActieveSimulatie.Pad != null)
                    {
                        this.StandaardParametersGewijzigd = true;
                    }
                }
            }
        }

        private void StandaardParametersOpslaan()
        {
            // Opslaan alleen als er daadwerkelijk iets is aangepast
            if (this.StandaardParametersGewijzigd)
            {
                // The flag is cleared before any file is written. If writing throws, the flag
                // stays false and the next close will not retry unless another edit sets it again.
                this.StandaardParametersGewijzigd = false;

                // This is the project stored by the most recent StandaardParametersInlezen call.
                // Saving therefore goes to the folder the defaults were last read from.
                Project Project = this.StandaardParametersProject;

                string DefaultsDirectory = System.IO.Path.Combine(Project.Pad, "_defaults");
                // The _defaults folder is created on the first save if it does not exist yet.
                if (Directory.Exists(DefaultsDirectory) == false)
                {
                    Directory.CreateDirectory(DefaultsDirectory);
                }

                foreach (Rekentool Onderdelen in this.ViewModel.Static.Rekentools.Where(Parameter => Parameter.Type.Equals(BaseClass.MainWindowRekentoolOnderdeel.Grietparameters)))
                {
                    // Each tool gets its own file, named after its Code. XmlWriter.Create replaces
                    // the content of an existing file instead of adding to it.
                    string DefaultsFile = System.IO.Path.Combine(DefaultsDirectory, Onderdelen.Code + ".xml");

                    using (XmlWriter writer = XmlWriter.Create(DefaultsFile))
                    {
                        // The file has a defaults root, one onderdeel element per component
                        // carrying an omschrijving attribute, and one parameter element per
                        // default parameter carrying code and beginwaarde.
                        // StandaardParametersInlezen looks up these exact names.
                        writer.WriteStartDocument();
                        writer.WriteStartElement("defaults");

                        // Every component is written, including one with no default parameters,
                        // which then becomes an empty onderdeel element.
                        foreach (SysteemOnderdeel SysteemOnderdeel in Onderdelen.SysteemOnderdelen)
                        {
                            writer.WriteStartElement("onderdeel");
                            writer.WriteAttributeString("omschrijving", SysteemOnderdeel.Omschrijving);

                            // Only Default is checked here, so hidden default parameters are saved
                            // too. The screen shows a parameter only when it is also Zichtbaar.
                            foreach (SysteemOnderdeelParameter SysteemOnderdeelParameter in SysteemOnderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Default))
                            {
                                writer.WriteStartElement("parameter");
                                writer.WriteAttributeString("code", SysteemOnderdeelParameter.Code);
                                // BeginWaarde is written as the stored string without
                                // reformatting. The reader parses it with the invariant culture;
                                // DoubleValidation keeps a comma decimal out of BeginWaarde.
                                writer.WriteAttributeString("beginwaarde", SysteemOnderdeelParameter.BeginWaarde);                          
                                writer.WriteEndElement();
                            }

                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                    }
                }
            }
        }

        private void DefaultsFlyoutSluiten(object sender, RoutedEventArgs e)
        {
            // Closing the defaults flyout is the only point shown where the defaults are saved,
            // and it writes only when the change flag is set.
            StandaardParametersOpslaan();
        }

        private void OnderdelenFlyoutSluiten(object sender, RoutedEventArgs e)
        {
            StandaardOnderdelenOpslaan();           
        }

        private void StandaardParametersInlezen(Project Project)
        {
            // The project is stored before anything that can fail. A later save then goes to this
            // project even when no defaults file exists or one fails to load.
            this.StandaardParametersProject = Project;
            try
            {
                string DefaultsDirectory = System.IO.Path.Combine(Project.Pad, "_defaults");

                // If the folder or a tool's file is missing, that tool's current BeginWaarde
                // values stay as they are.
                if (Directory.Exists(DefaultsDirectory))
                {
                    foreach (Rekentool Onderdelen in this.ViewModel.Static.Rekentools.Where(Parameter => Parameter.Type.Equals(BaseClass.MainWindowRekentoolOnderdeel.Grietparameters)))
                    {
                        string DefaultsFile = System.IO.Path.Combine(DefaultsDirectory, Onderdelen.Code + ".xml");

                        if (File.Exists(DefaultsFile))
                        {
                            XmlDocument document = new XmlDocument();
                            // Load throws XmlException for a malformed file. The outer handler
                            // catches it, which also stops reading the files of all tools after
                            // this one.
                            document.Load(DefaultsFile);

                            try
                            {
                                // The XPath picks onderdeel elements at any depth below a defaults
                                // element.
                                XmlNodeList Xml_SysteemOnderdelen = document.SelectNodes("//defaults//onderdeel");

                                foreach (XmlNode SysteemOnderdeel in Xml_SysteemOnderdelen)
                                {
                                    // Every child node is treated as a parameter. A child with no
                                    // beginwaarde or code attribute, or a node without attributes,
                                    // causes a NullReferenceException when its attribute values
                                    // are read.
                                    XmlNodeList Xml_SysteemOnderdeelParameters = SysteemOnderdeel.ChildNodes;

                                    foreach (XmlNode OnderdeelParameter in Xml_SysteemOnderdeelParameters)
                                    {
                                        double Beginwaarde;
                                        // A value that does not parse is skipped instead of being
                                        // loaded as "0". An empty value, which DoubleValidation
                                        // accepts, is loaded as empty. NumberStyles.Any also accepts
                                        // thousands separators and currency symbols.
                                        if (!double.TryParse(OnderdeelParameter.Attributes["beginwaarde"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Beginwaarde)
                                            && !String.IsNullOrWhiteSpace(OnderdeelParameter.Attributes["beginwaarde"].Value))
                                        {
                                            continue;
                                        }

                                        // The component is found by omschrijving and the parameter
                                        // by code, each with FirstOrDefault. A name that is not
                                        // found gives null and a NullReferenceException, which the
                                        // handler below catches; that ends the rest of this file
                                        // but not the files of other tools. The parsed value is
                                        // stored in invariant form, so "1.50" becomes "1.5". A
                                        // matching parameter is set whether or not it is Default
                                        // or Zichtbaar.
                                        Onderdelen.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Attributes["omschrijving"].Value)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(OnderdeelParameter.Attributes["code"].Value)).FirstOrDefault().BeginWaarde = String.IsNullOrWhiteSpace(OnderdeelParameter.Attributes["beginwaarde"].Value) ? String.Empty : Beginwaarde.ToString(CultureInfo.InvariantCulture);
                                    }
                                }
                            }
                            catch (NullReferenceException)
                            {
                                // Xml bestand is foutief
                            }
                        }
                    }
                }
            }
            catch (FileNotFoundException)
            {                
            }
            catch (XmlException)
            {                
            }
        }

        private void NeerslagReeksDatumLaden()
        {
            // The ReeksParameters entries are used by fixed position: entry 2 holds the rainfall
            // series, 3 the start date and 4 the end date.
            NeerslagReeks Reeks = this.ViewModel.Input.ReeksParameters[2].Reeks;

            // When no series is selected, the start and end dates are left unchanged.
            if (Reeks != null)
            {
                // An empty start date takes the series start. A start date before the series start
                // resets both dates to the full range of the series.
                if (this.ViewModel.Input.ReeksParameters[3].DateTime == null)
                {
                    this.ViewModel.Input.ReeksParameters[3].DateTime = Reeks.StartDatum;
                }
                else if (this.ViewModel.Input.ReeksParameters[3].DateTime < Reeks.StartDatum)
                {
                    this.ViewModel.Input.ReeksParameters[3].DateTime = Reeks.StartDatum;
                    this.ViewModel.Input.ReeksParameters[4].DateTime = Reeks.EindDatum;
                }

                // The end date is checked after the start date, using the values as they are by
                // now. Example: for a series running from S to E, a stored start before S with an
                // empty end first becomes S and E. The end is then E, so neither branch below
                // changes anything.
                if (this.ViewModel.Input.ReeksParameters[4].DateTime == null)
                {
                    this.ViewModel.Input.ReeksParameters[4].DateTime = Reeks.EindDatum;
                }
                else if (this.ViewModel.Input.ReeksParameters[4].DateTime > Reeks.EindDatum)
                {
                    this.ViewModel.Input.ReeksParameters[3].DateTime = Reeks.StartDatum;
                    this.ViewModel.Input.ReeksParameters[4].DateTime = Reeks.EindDatum;
                }
            }
        }
        #endregion
    }
}
