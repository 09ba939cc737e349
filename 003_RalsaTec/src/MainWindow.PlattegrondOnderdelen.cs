/*
 * Builds the tabbed editor for the default parameters of floor-plan parts in code: one top tab per
 * calculation tool of type Grondgebruik, inside it a BOVENGRONDS/ONDERGRONDS tab pair, and inside
 * those one tab per visible part group with a DataGrid of that group's variants. Grid rows come
 * from the group's variant collection. The parameter columns come from the group's parts,
 * deduplicated by description, with one 100-pixel column per Default parameter, bound into each
 * row's BeginWaarden. A header strip above each grid repeats those parameter columns as 100-pixel
 * slots and labels each part across the span of its parameters, so both layouts depend on the same
 * parameter order. Selection, double-click, scroll and button events go to MainWindow handlers
 * such as OnderdeelSelecteren and GridScrollChanged, and the first top tab is selected at the end.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Controls = System.Windows.Controls;

namespace RalsaTec
{
    public partial class MainWindow
    {
        #region Methods

        /// <summary>
        /// Bouwt de tabbladen op om de standaardparameters van plattegrondonderdelen in te kunnen voeren.
        /// </summary>
        private void PlattegrondOnderdelenLaden()
        {
            // Each matching tool gets its own complete tab tree; the iterations share only
            // ViewModel.Static as a binding source and the handler methods.
            foreach (Rekentool Rekentool in ViewModel.Static.Rekentools.Where(Parameter => Parameter.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik)))
            {
                //Tabitem bepalen middels systeemcode
                Controls.TabItem TabOnderdeelGroep = new Controls.TabItem
                {
                    Header = Rekentool.Code.ToUpper()
                };
                // ControlsHelper is the MahApps attached-property helper for header font size; the
                // same 16-point size is set on every nested tab level below.
                ControlsHelper.SetHeaderFontSize(TabOnderdeelGroep, 16);
                // The tab is added while still empty; its content is assigned only at the end of
                // this iteration, once the whole group box has been filled.
                OnderdelenControl.Items.Add(TabOnderdeelGroep);

                GroupBox GroupOnderdelen = new GroupBox
                {
                    Header = "standaardparameters " + Rekentool.Naam,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Margin = new Thickness(13)
                };
                // Row 0 takes all remaining height for the nested tabs and row 1 is a fixed
                // 50-pixel button bar; the five equal star columns give each of the five buttons
                // one fifth of the width.
                Grid GridOnderdelen = new Grid();
                GridOnderdelen.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                GridOnderdelen.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
                GridOnderdelen.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                GridOnderdelen.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                GridOnderdelen.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                GridOnderdelen.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                GridOnderdelen.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                Controls.TabControl TabControlGroup = new Controls.TabControl();

                Grid.SetRow(TabControlGroup, 0);
                Grid.SetColumn(TabControlGroup, 0);
                // Spanning all five columns puts the nested tab control above the full width of
                // the button bar.
                Grid.SetColumnSpan(TabControlGroup, 5);
                GridOnderdelen.Children.Add(TabControlGroup);

                //KNOPPEN ONDEDELEN
                Binding BindingKnoppen = new Binding
                {
                    Source = ViewModel.Static,
                    Path = new PropertyPath("Instellingen.OnderdeelSelectie"),
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                // Create and the colour-scheme button use BlauweKnop, the other three use
                // MetroFlatButton; FindResource throws if a key is missing. BindingKnoppen, built
                // just above, reads ViewModel.Static.Instellingen.OnderdeelSelectie and is
                // attached only to copy, edit and delete, so those three are enabled only while
                // that value is true, while create and colour scheme stay enabled.
                Button ButtonCreate = new Button
                {
                    Style = (Style)FindResource("BlauweKnop"),
                    Margin = new Thickness(5),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };

                Grid.SetRow(ButtonCreate, 1);
                Grid.SetColumn(ButtonCreate, 0);

                Button ButtonCopy = new Button
                {
                    Style = (Style)FindResource("MetroFlatButton"),
                    Margin = new Thickness(5),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };

                Grid.SetRow(ButtonCopy, 1);
                Grid.SetColumn(ButtonCopy, 1);

                Button ButtonEdit = new Button
                {
                    Style = (Style)FindResource("MetroFlatButton"),
                    Margin = new Thickness(5),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };

                Grid.SetRow(ButtonEdit, 1);
                Grid.SetColumn(ButtonEdit, 2);

                Button ButtonDelete = new Button
                {
                    Style = (Style)FindResource("MetroFlatButton"),
                    Margin = new Thickness(5),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };

                Grid.SetRow(ButtonDelete, 1);
                Grid.SetColumn(ButtonDelete, 3);

                Button ButtonDeleteID = new Button
                {
                    Style = (Style)FindResource("BlauweKnop"),
                    Margin = new Thickness(5),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };

                Grid.SetRow(ButtonDeleteID, 1);
                Grid.SetColumn(ButtonDeleteID, 4);

                //DataContext for buttons
                ButtonCopy.SetBinding(Button.IsEnabledProperty, BindingKnoppen);
                ButtonEdit.SetBinding(Button.IsEnabledProperty, BindingKnoppen);
                ButtonDelete.SetBinding(Button.IsEnabledProperty, BindingKnoppen);

                //Events for buttons
                ButtonCreate.Click += OnderdeelAanmaken;
                ButtonCopy.Click += OnderdeelKopieren;
                // OnderdeelWijzigen is also attached as a MouseButtonEventHandler in the row style
                // below. For one method to serve both delegates, its second parameter must be
                // RoutedEventArgs or a base type of it.
                ButtonEdit.Click += OnderdeelWijzigen;
                ButtonDelete.Click += OnderdeelVerwijderen;
                // The fifth button carries the KLEURENSCHEMA text and the brush icon, and calls
                // KleurenschemaWijzigen.
                ButtonDeleteID.Click += KleurenschemaWijzigen;

                //Content for buttons
                StackPanel StackPanelButtonCreate = new StackPanel { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Orientation = Orientation.Horizontal };
                // Each button's content is a horizontal panel holding a 15x15 icon followed by a
                // text label.
                StackPanel StackPanelButtonCopy = new StackPanel { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Orientation = Orientation.Horizontal };
                StackPanel StackPanelButtonEdit = new StackPanel { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Orientation = Orientation.Horizontal };
                StackPanel StackPanelButtonDelete = new StackPanel { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Orientation = Orientation.Horizontal };
                StackPanel StackPanelButtonDeleteID = new StackPanel { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Orientation = Orientation.Horizontal };

                Rectangle RectangleCreate = new Rectangle
                {
                    Width = 15,
                    Height = 15
                };
                // The icon is a plain rectangle filled with the enclosing Button's Foreground
                // through an ancestor lookup. That lookup only resolves once the panel has been
                // placed in the button's Content further down, after which the icon follows
                // whatever foreground the button style sets.
                RectangleCreate.SetBinding(Shape.FillProperty, new Binding { Path = new PropertyPath("Foreground"), RelativeSource = new RelativeSource { AncestorType = typeof(Button) } });
                // The vector resource serves only as an opacity mask, stretched to fill the 15x15
                // rectangle, so its shape cuts out the foreground fill.
                RectangleCreate.OpacityMask = new VisualBrush { Stretch = System.Windows.Media.Stretch.Fill, Visual = (Visual)FindResource("appbar_page_add") };

                Rectangle RectangleCopy = new Rectangle
                {
                    Width = 15,
                    Height = 15
                };
                RectangleCopy.SetBinding(Shape.FillProperty, new Binding { Path = new PropertyPath("Foreground"), RelativeSource = new RelativeSource { AncestorType = typeof(Button) } });
                RectangleCopy.OpacityMask = new VisualBrush { Stretch = System.Windows.Media.Stretch.Fill, Visual = (Visual)FindResource("appbar_page_copy") };

                Rectangle RectangleEdit = new Rectangle
                {
                    Width = 15,
                    Height = 15
                };
                RectangleEdit.SetBinding(Shape.FillProperty, new Binding { Path = new PropertyPath("Foreground"), RelativeSource = new RelativeSource { AncestorType = typeof(Button) } });
                RectangleEdit.OpacityMask = new VisualBrush { Stretch = System.Windows.Media.Stretch.Fill, Visual = (Visual)FindResource("appbar_page_edit") };

                Rectangle RectangleDelete = new Rectangle
                {
                    Width = 15,
                    Height = 15
                };
                RectangleDelete.SetBinding(Shape.FillProperty, new Binding { Path = new PropertyPath("Foreground"), RelativeSource = new RelativeSource { AncestorType = typeof(Button) } });
                RectangleDelete.OpacityMask = new VisualBrush { Stretch = System.Windows.Media.Stretch.Fill, Visual = (Visual)FindResource("appbar_page_delete") };

                Rectangle RectangleDeleteID = new Rectangle
                {
                    Width = 15,
                    Height = 15
                };
                RectangleDeleteID.SetBinding(Shape.FillProperty, new Binding { Path = new PropertyPath("Foreground"), RelativeSource = new RelativeSource { AncestorType = typeof(Button) } });
                RectangleDeleteID.OpacityMask = new VisualBrush { Stretch = System.Windows.Media.Stretch.Fill, Visual = (Visual)FindResource("appbar_draw_brush") };

                // The 8-pixel left margin separates each label from its icon.
                TextBlock TextBlockCreate = new TextBlock
                {
                    Margin = new Thickness(8, 0, 0, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = "NIEUW"
                };
                TextBlock TextBlockCopy = new TextBlock
                {
                    Margin = new Thickness(8, 0, 0, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = "KOPIEREN"
                };
                TextBlock TextBlockEdit = new TextBlock
                {
                    Margin = new Thickness(8, 0, 0, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = "WIJZIGEN"
                };
                TextBlock TextBlockDelete = new TextBlock
                {
                    Margin = new Thickness(8, 0, 0, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = "VERWIJDEREN"
                };
                TextBlock TextBlockDeleteID = new TextBlock
                {
                    Margin = new Thickness(8, 0, 0, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = "KLEURENSCHEMA"
                };

                // Icon is added before text in each panel, so the icon sits on the left.
                StackPanelButtonCreate.Children.Add(RectangleCreate);
                StackPanelButtonCreate.Children.Add(TextBlockCreate);
                StackPanelButtonCopy.Children.Add(RectangleCopy);
                StackPanelButtonCopy.Children.Add(TextBlockCopy);
                StackPanelButtonEdit.Children.Add(RectangleEdit);
                StackPanelButtonEdit.Children.Add(TextBlockEdit);
                StackPanelButtonDelete.Children.Add(RectangleDelete);
                StackPanelButtonDelete.Children.Add(TextBlockDelete);
                StackPanelButtonDeleteID.Children.Add(RectangleDeleteID);
                StackPanelButtonDeleteID.Children.Add(TextBlockDeleteID);

                // Placing the panels inside the buttons lets the icons' Foreground ancestor
                // bindings find their Button.
                ButtonCreate.Content = StackPanelButtonCreate;
                ButtonCopy.Content = StackPanelButtonCopy;
                ButtonEdit.Content = StackPanelButtonEdit;
                ButtonDelete.Content = StackPanelButtonDelete;
                ButtonDeleteID.Content = StackPanelButtonDeleteID;

                // The buttons already carry their row 1 and column 0 to 4 positions, so adding
                // them fills the bar from left to right.
                GridOnderdelen.Children.Add(ButtonCreate);
                GridOnderdelen.Children.Add(ButtonCopy);
                GridOnderdelen.Children.Add(ButtonEdit);
                GridOnderdelen.Children.Add(ButtonDelete);
                GridOnderdelen.Children.Add(ButtonDeleteID);

                //Categorieen TabPanel
                string[] Groepen = new string[] { "BOVENGRONDS", "ONDERGRONDS" };

                // Sublevel is both the index into Groepen and the Niveau value that groups are
                // matched against: 0 gives BOVENGRONDS, 1 gives ONDERGRONDS.
                for (int Sublevel = 0; Sublevel < 2; Sublevel++)
                {
                    Controls.TabItem TabOnderdeelCategory = new Controls.TabItem
                    {
                        Header = Groepen[Sublevel]
                    };
                    ControlsHelper.SetHeaderFontSize(TabOnderdeelCategory, 16);
                    TabControlGroup.Items.Add(TabOnderdeelCategory);

                    Controls.TabControl InnerTabControlGroup = new Controls.TabControl();
                    // Selector.SelectionChanged is a bubbling routed event, so this handler also
                    // receives selection changes raised by the DataGrids nested in these tabs, not
                    // only tab switches.
                    InnerTabControlGroup.SelectionChanged += OnderdeelVariantSelecteren; //ONDERDEEL VARIANT SELECTERING
                    // Only groups whose Niveau equals Sublevel, whose Omschrijving is not exactly
                    // "transport" (case-sensitive Equals), and that are Zichtbaar get a subtab
                    // below.
                    TabOnderdeelCategory.Content = InnerTabControlGroup;

                    //Tabs
                    foreach (SysteemOnderdeelGroep Group in Rekentool.SysteemOnderdeelGroepen.Where(Parameter => Parameter.Niveau.Equals(Sublevel) && !Parameter.Omschrijving.Equals("transport") && Parameter.Zichtbaar))
                    {
                        //Achtergrondkleuren instellen
                        foreach (SysteemOnderdeelVariant Variant in Group.SysteemOnderdeelVarianten.Where(Parameter => Parameter.Kleur == null))
                        {
                            // A variant without a Kleur takes the Kleur of the first
                            // SysteemOnderdeelSoort whose Code equals the variant's Soort; without
                            // such a match it keeps null. This writes to the model objects, so the
                            // colour remains after this method returns.
                            if (Group.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Code.Equals(Variant.Soort)).FirstOrDefault() != null)
                            {
                                Variant.Kleur = Group.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Code.Equals(Variant.Soort)).FirstOrDefault().Kleur;
                            }
                        }

                        // One subtab per group, titled with the upper-cased group description.
                        Controls.TabItem TabOnderdeelSubcategory = new Controls.TabItem
                        {
                            Header = Group.Omschrijving.ToUpper()
                        };
                        ControlsHelper.SetHeaderFontSize(TabOnderdeelSubcategory, 16);
                        InnerTabControlGroup.Items.Add(TabOnderdeelSubcategory);

                        //BINDINGS ASSIGN
                        Binding BindingItemsSource = new Binding()
                        {
                            Source = Group,
                            Path = new PropertyPath("SysteemOnderdeelVarianten"),
                            Mode = BindingMode.TwoWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        };

                        // These setters carry no Source, so each styled cell resolves Kleur on its
                        // own row item, the variant. That turns the 30-pixel first column into a
                        // colour swatch per variant.
                        Setter SetterBackground = new Setter
                        {
                            Property = DataGrid.BackgroundProperty,
                            Value = new Binding { Path = new PropertyPath("Kleur"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                        };

                        Setter SetterBorderBrush = new Setter
                        {
                            Property = DataGrid.BorderBrushProperty,
                            Value = new Binding { Path = new PropertyPath("Kleur"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged }
                        };

                        // The style targets DataGridCell and is attached only to the first column,
                        // so only the swatch cells are coloured.
                        Style BindingCellStyle = new Style { TargetType = typeof(DataGridCell) };
                        BindingCellStyle.Setters.Add(SetterBackground);
                        BindingCellStyle.Setters.Add(SetterBorderBrush);

                        // IsReadOnly prevents in-place editing of every cell. FrozenColumnCount 3
                        // keeps swatch, soort and variant in view while the parameter columns
                        // scroll sideways. Resources[...] looks only in this window's own
                        // dictionary and returns null for a missing key, unlike FindResource,
                        // which also searches further up and throws.
                        DataGrid DataGridOnderdelen = new DataGrid
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch,
                            AutoGenerateColumns = false,
                            CanUserResizeColumns = false,
                            CanUserResizeRows = false,
                            CanUserReorderColumns = false,
                            CanUserSortColumns = false,
                            Margin = new Thickness(0, 0, 0, 0),
                            IsReadOnly = true,
                            FrozenColumnCount = 3,
                            VerticalScrollBarVisibility = ScrollBarVisibility.Visible,
                            HorizontalScrollBarVisibility = ScrollBarVisibility.Visible,
                            Style = (Style)Resources["ResultatenTabel"],
                            SelectionMode = DataGridSelectionMode.Single
                        };

                        // Rows come from the group's SysteemOnderdeelVarianten, so each row's
                        // DataContext is one variant, and every column binding below is resolved
                        // against it.
                        DataGridOnderdelen.SetBinding(DataGrid.ItemsSourceProperty, BindingItemsSource);
                        // With single selection mode, at most one row is selected when
                        // OnderdeelSelecteren runs.
                        DataGridOnderdelen.SelectedCellsChanged += OnderdeelSelecteren;

                        // Column order matters: these three are the frozen ones, so parameter
                        // column k, counted from 0, ends up at grid index 3 + k.
                        DataGridOnderdelen.Columns.Add(new DataGridTextColumn { Header = string.Empty, Width = 30, MinWidth = 30, CellStyle = BindingCellStyle });
                        DataGridOnderdelen.Columns.Add(new DataGridTextColumn { Header = "soort", Width = 150, MinWidth = 150, HeaderStyle = (Style)Resources["OmschrijvingHeader"], CellStyle = (Style)Resources["OmschrijvingCell"], Binding = new Binding("SoortMin") });
                        DataGridOnderdelen.Columns.Add(new DataGridTextColumn { Header = "variant", Width = new DataGridLength(1, DataGridLengthUnitType.Star), MinWidth = 150, HeaderStyle = (Style)Resources["OmschrijvingHeader"], CellStyle = (Style)Resources["OmschrijvingCell"], Binding = new Binding("Omschrijving") });

                        // Basing the row style on MetroDataGridRow keeps the MahApps row look
                        // while adding the double-click that opens the same edit handler as the
                        // WIJZIGEN button.
                        Style RowStyle = new Style { TargetType = typeof(DataGridRow), BasedOn = (Style)FindResource("MetroDataGridRow") };
                        EventSetter EventSetterDoubleClick = new EventSetter { Event = MouseDoubleClickEvent, Handler = new MouseButtonEventHandler(OnderdeelWijzigen) };
                        RowStyle.Setters.Add(EventSetterDoubleClick);
                        DataGridOnderdelen.RowStyle = RowStyle;

                        //Plattegrondonderdelen bepalen

                        ObservableCollection<SysteemOnderdeel> Onderdelen = new ObservableCollection<SysteemOnderdeel>();
                        // Onderdelen holds parts that are unique by description, and Parameters
                        // holds their Default parameters in order. ParameterPositions is a
                        // parallel list that holds, for each entry of Parameters, its position
                        // among its own part's Default parameters.
                        ObservableCollection<SysteemOnderdeelParameter> Parameters = new ObservableCollection<SysteemOnderdeelParameter>();
                        List<int> ParameterPositions = new List<int>();

                        foreach (SysteemOnderdeel Onderdeel in Group.SysteemOnderdelen)
                        {
                            // First occurrence wins: a later part with an equal Omschrijving
                            // (ordinal Equals) is skipped together with all of its parameters, so
                            // it adds no columns.
                            int SamenstellingAantal = Onderdelen.Where(Parameter => Parameter.Omschrijving.Equals(Onderdeel.Omschrijving)).Count();

                            if (SamenstellingAantal.Equals(0))//Testen op bestaat reeds
                            {
                                Onderdelen.Add(Onderdeel);

                                int ParameterPosition = 0;

                                // The position restarts at 0 for each part and counts only Default
                                // parameters. For example, part A with defaults p and q plus part
                                // B with default r give Parameters [p, q, r] and
                                // ParameterPositions [0, 1, 0].
                                foreach (SysteemOnderdeelParameter SubParameter in Onderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Default))
                                {
                                    Parameters.Add(SubParameter);
                                    ParameterPositions.Add(ParameterPosition);
                                    ParameterPosition++;
                                }
                            }
                        }

                        //Simpele invoervelden
                        foreach (SysteemOnderdeelParameter Parameter in Parameters)
                        {
                            // The header is DefaultOmschrijving when it is not blank, otherwise
                            // Omschrijving, plus the unit in brackets on a second line when
                            // Eenheid is not blank, e.g. "diepte" and "m" become "diepte\n(m)".
                            string HeaderCol = string.Empty;

                            if (!string.IsNullOrWhiteSpace(Parameter.DefaultOmschrijving))
                            {
                                HeaderCol += Parameter.DefaultOmschrijving;
                            }
                            else
                            {
                                HeaderCol += Parameter.Omschrijving;
                            }

                            if (!string.IsNullOrWhiteSpace(Parameter.Eenheid))
                            {
                                HeaderCol += Environment.NewLine + "(" + Parameter.Eenheid + ")";
                            }

                            // Finds the kept part that owns this parameter, then its index in the
                            // full Group.SysteemOnderdelen list, duplicates included. With [A, B,
                            // A2, C], where A2 shares A's description, C is the third kept part
                            // but gets index 3.
                            SysteemOnderdeel PlattegrondOnderdeel = Onderdelen.Where(SubParameter => SubParameter.SysteemOnderdeelParameters.Contains(Parameter)).FirstOrDefault();
                            int GeselecteerdOnderdeelIndex = Group.SysteemOnderdelen.IndexOf(PlattegrondOnderdeel);
                            // IndexOf gives the parameter's place in Parameters, and the parallel
                            // list turns that into its position inside its own part: for r in the
                            // example above, index 2 maps to 0.
                            int GeselecteerdParameterIndex = ParameterPositions.ElementAt(Parameters.IndexOf(Parameter));

                            // For "elm_vrm" the cell value comes from VormConverter, which
                            // receives the part's Vormen (with an explicit Source) first and the
                            // row's BeginWaarde second, in the order the bindings are added.
                            if (Parameter.Code.Equals("elm_vrm"))
                            {
                                MultiBinding BindingDefaultValue = new MultiBinding()
                                {
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Converter = new VormConverter()
                                };

                                Binding BindingVormen = new Binding
                                {
                                    Source = PlattegrondOnderdeel,
                                    Path = new PropertyPath("Vormen"),
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Mode = BindingMode.TwoWay,
                                };

                                // This path starts at the row's variant, e.g. part index 3 and
                                // parameter position 1 give
                                // "BeginWaarden[3].SysteemOnderdeelParameters[1].BeginWaarde".
                                // Each variant therefore needs BeginWaarden entries at the same
                                // indices as Group.SysteemOnderdelen; a failing WPF binding path
                                // produces no value rather than an exception.
                                Binding BindingBeginWaarde = new Binding
                                {
                                    Path = new PropertyPath("BeginWaarden[" + GeselecteerdOnderdeelIndex + "].SysteemOnderdeelParameters[" + GeselecteerdParameterIndex + "].BeginWaarde"),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                };

                                BindingDefaultValue.Bindings.Add(BindingVormen);
                                BindingDefaultValue.Bindings.Add(BindingBeginWaarde);

                                // Parameter columns are a fixed 100 pixels, matching the 100-pixel
                                // slots of the header strip built below.
                                DataGridOnderdelen.Columns.Add(new DataGridTextColumn { Header = HeaderCol, MinWidth = 100, Width = 100, HeaderStyle = (Style)Resources["ResultatenHeader"], Binding = BindingDefaultValue });
                            }
                            else
                            {
                                // Same index path as in the "elm_vrm" branch, bound directly
                                // without a converter.
                                Binding BindingDefaultValue = new Binding
                                {
                                    Path = new PropertyPath("BeginWaarden[" + GeselecteerdOnderdeelIndex + "].SysteemOnderdeelParameters[" + GeselecteerdParameterIndex + "].BeginWaarde"),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                };

                                DataGridOnderdelen.Columns.Add(new DataGridTextColumn { Header = HeaderCol, MinWidth = 100, Width = 100, HeaderStyle = (Style)Resources["ResultatenHeader"], Binding = BindingDefaultValue });
                            }
                        }

                        // Each subtab holds a 25-pixel header strip in row 0 above the DataGrid in
                        // row 1.
                        Grid GridOnderdeelEigenschaap = new Grid
                        {
                            Margin = new Thickness(3)
                        };
                        GridOnderdeelEigenschaap.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
                        GridOnderdeelEigenschaap.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                        GridOnderdeelEigenschaap.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                        Grid.SetRow(DataGridOnderdelen, 1);
                        Grid.SetColumn(DataGridOnderdelen, 0);

                        Grid GridParametersHeader = new Grid();
                        GridParametersHeader.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                        // With more than 6 parameters, the left part of the header is fixed at 355
                        // pixels and the parameter area takes the rest. With 6 or fewer, the
                        // parameter area is exactly Count times 100 (4 parameters give 400) and
                        // the left part stretches.
                        if (Parameters.Count > 6)
                        {
                            GridParametersHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(355) });
                            GridParametersHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        }
                        else
                        {
                            GridParametersHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                            GridParametersHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Parameters.Count * 100) });
                        }

                        // A 14-pixel third column closes the strip on the right and is filled with
                        // the dark header colour below.
                        GridParametersHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });

                        // BorderHeader0 and BorderHeader2 paint the first and third header columns
                        // dark; column 1 is left for the scrollable parameter labels. A new
                        // BrushConverter parses the ARGB string for each border.
                        Border BorderHeader0 = new Border
                        {
                            Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FF252525")
                        };
                        Grid.SetRow(BorderHeader0, 0);
                        Grid.SetColumn(BorderHeader0, 0);
                        GridParametersHeader.Children.Add(BorderHeader0);

                        Border BorderHeader2 = new Border
                        {
                            Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FF252525")
                        };
                        Grid.SetRow(BorderHeader2, 0);
                        Grid.SetColumn(BorderHeader2, 2);
                        GridParametersHeader.Children.Add(BorderHeader2);

                        // The scroll bars are hidden, so labels wider than column 1 are clipped
                        // rather than given their own scroll bar.
                        ScrollViewer ScrollViewerParameters = new ScrollViewer
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch,
                            VerticalScrollBarVisibility = ScrollBarVisibility.Hidden,
                            HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden
                        };
                        Grid.SetRow(ScrollViewerParameters, 0);
                        Grid.SetColumn(ScrollViewerParameters, 1);

                        Grid GridParameters = new Grid();
                        GridParameters.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                        // One 100-pixel slot per parameter, the same count and widths as the
                        // DataGrid's parameter columns, so slot k lines up with data column 3 + k
                        // when both are at the same horizontal offset.
                        foreach (SysteemOnderdeelParameter Parameter in Parameters)
                        {
                            GridParameters.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
                        }

                        ScrollViewerParameters.Content = GridParameters;

                        // PositionParameter is the first slot not yet taken by a part's band.
                        int PositionParameter = 0;

                        foreach (SysteemOnderdeel Onderdeel in Onderdelen)
                        {
                            // A part without Default parameters added no columns; it is skipped
                            // because its band would need a column span of 0, which Grid rejects
                            // with an exception.
                            if (!Onderdeel.SysteemOnderdeelParameters.Any(Parameter => Parameter.Default))
                            {
                                continue;
                            }

                            // Each band is three layered elements over the same slots: a dark
                            // background, a blue overlay inset 2.5 pixels on each side so
                            // neighbouring bands show a 5-pixel dark gap, and the label on top,
                            // since children added later draw above earlier ones.
                            Border BorderHeader = new Border
                            {
                                Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FF252525")
                            };

                            Grid.SetRow(BorderHeader, 0);
                            Grid.SetColumn(BorderHeader, PositionParameter);
                            Grid.SetColumnSpan(BorderHeader, Onderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Default).Count());
                            GridParameters.Children.Add(BorderHeader);

                            Border BorderHeaderBackground = new Border
                            {
                                Margin = new Thickness(2.5, 0, 2.5, 0),
                                Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#CC4F81BD")
                            };

                            Grid.SetRow(BorderHeaderBackground, 0);
                            Grid.SetColumn(BorderHeaderBackground, PositionParameter);
                            Grid.SetColumnSpan(BorderHeaderBackground, Onderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Default).Count());
                            GridParameters.Children.Add(BorderHeaderBackground);

                            Label Header = new Label
                            {
                                Content = Onderdeel.Omschrijving.ToUpper(),
                                HorizontalContentAlignment = HorizontalAlignment.Center,
                                VerticalContentAlignment = VerticalAlignment.Center,
                                FontWeight = FontWeights.SemiBold//header vet gemaakt
                            };

                            Grid.SetRow(Header, 0);
                            Grid.SetColumn(Header, PositionParameter);
                            Grid.SetColumnSpan(Header, Onderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Default).Count());
                            GridParameters.Children.Add(Header);

                            // Moving on by this part's Default count keeps the bands in step with
                            // the columns: A with 2, B with 0 and C with 3 give A slots 0 to 1, B
                            // skipped, and C slots 2 to 4, five slots in total, equal to
                            // Parameters.Count.
                            PositionParameter += Onderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Default).Count();
                        }

                        // ScrollChanged bubbles up from the DataGrid's internal ScrollViewer, so a
                        // handler on the DataGrid receives the grid's scrolling in
                        // GridScrollChanged.
                        DataGridOnderdelen.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(GridScrollChanged));

                        GridParametersHeader.Children.Add(ScrollViewerParameters);
                        // The header strip keeps the default Grid.Row of 0; the DataGrid was
                        // placed in row 1 above.
                        GridOnderdeelEigenschaap.Children.Add(GridParametersHeader); //positie 0
                        GridOnderdeelEigenschaap.Children.Add(DataGridOnderdelen); //positie 1

                        TabOnderdeelSubcategory.Content = GridOnderdeelEigenschaap;
                    }
                }

                // The content is assigned only now, once the grid with its nested tabs and buttons
                // is complete.
                GroupOnderdelen.Content = GridOnderdelen;
                TabOnderdeelGroep.Content = GroupOnderdelen;
            }

            // Opens the first tool's tab once all top tabs exist.
            OnderdelenControl.SelectedIndex = 0;
        }

        #endregion		
    }
}
