/*
 * Draws and maintains a two-level floor-plan window: index 0 is the above-ground canvas and index
 * 1 the underground canvas, and the same two-pass loop serves both levels. WindowLoaded takes the
 * ViewModel from DataContext, draws both plans, builds the colour legend and then the relation
 * table, so every later method that reads ViewModel needs the window to have loaded first. The
 * section-line methods draw dashed cross-hairs at the selected row and column on both canvases,
 * then ask the main window and the selected result tab to redraw their sections. Area and section
 * changes reach the shared main window through MainWindow.Window, which marks graphs stale and
 * saves an active simulation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

using Microsoft.Maps.MapControl.WPF;

using Microsoft.Win32;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for Plattegrond.xaml
    /// </summary>
    public partial class Plattegrond : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Stays null until WindowLoaded casts the DataContext; if the DataContext is not a
        /// ViewModel the cast yields null and every method that reads it fails.
        /// </summary>
        private ViewModel ViewModel = null;

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, so bindings
        /// refresh each time; it starts as true through _bovengronds.
        /// </summary>
        public bool Bovengronds {
            get { return _bovengronds; }
            set {
                _bovengronds = value;
                if (PropertyChanged != null) {
                    PropertyChanged(this, new PropertyChangedEventArgs("Bovengronds"));
                }
            }
        }
        /// <summary>
        /// Works like Bovengronds: the backing field starts as true and each set notifies bindings
        /// under the name "Ondergronds".
        /// </summary>
        public bool Ondergronds {
            get { return _ondergronds; }
            set {
                _ondergronds = value;
                if (PropertyChanged != null) {
                    PropertyChanged(this, new PropertyChangedEventArgs("Ondergronds"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private Point? MuisLocatieX = null;
        private Point? MuisLocatieY = null;
        private bool MuisActief = false;
        private bool GroepAanmaken = false;
        private bool GroepVerplaatsen = false;
        private bool PlattegrondSelectieNieuw = false;

        public bool BestemmingSelecteren = false;
        public Parameter BestemmingParameter = null;
        public Parameter BestemmingWaardeParameter = null;
        public BestemmingKiezen BestemmingKiezenWindow;

        private ProgressDialogController VoortgangsDialoog;
        // Import state; ImportThreadCompleet sets it back to 0 when an import has ended.
        private int Importeren = 0;

        private Microsoft.Office.Interop.Excel.Application ExcelApplicatie;
        private Microsoft.Office.Interop.Excel.Workbook Werkboek;
        private Microsoft.Office.Interop.Excel.Worksheet BovengrondsSheet;
        private Microsoft.Office.Interop.Excel.Worksheet OndergrondsSheet;
        private Microsoft.Office.Interop.Excel.Worksheet BestemmingenSheet;

        private bool[] PlattegrondGetekend = new bool[2];
        private bool _bovengronds = true;
        private bool _ondergronds = true;
        private readonly bool IndexerenOverride = false;    //Als de rekentool deze cellen alsnog wilt indexeren terwijl dit voor deze berekening niet nodig is, dan kan dit middels het zetten van deze parameter op true (voor testdoeleinden)

        public Plattegrond(MainWindow MainWindow)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the steps in a fixed order: the plans are drawn first, then the level tab is
        /// chosen, then the legend and relation table are built, and all of these depend on
        /// ViewModel.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel = DataContext as ViewModel;

            //Plattegronden tekenen
            for (int i = 0; i < 2; i++) {
                // Maps the loop index to a canvas, 0 to above ground and 1 to underground, the
                // same mapping DoorsnedenLijnenTekenen uses.
                Canvas Canvas = null;
                if (i.Equals(0)) {
                    Canvas = PlattegrondCanvas;
                }
                else if (i.Equals(1)) {
                    Canvas = PlattegrondOndergrondsCanvas;
                }

                // Calls the drawing handler directly with an empty EventArgs, the same signature
                // it has when wired to an event.
                PlattegrondTekenen(Canvas, new EventArgs());
            }
            // When the above-ground level is switched off, shows the underground plan (index 1) at
            // start instead of the default tab.
            if (!Bovengronds) { PlattegrondNiveauControl.SelectedIndex = 1; }

            //Legenda laden
            LegendaLaden();

            // The relation table can only be built once ViewModel is set here; the call that
            // follows Show comes before this handler.
            RelatieTabelAanmaken();
        }

        /// <summary>
        /// Walks every area tab whose content is a TabControl, and the casts expect each inner tab
        /// to hold a ResultaatTab; both UpToDate flags are cleared before Updaten so the graph is
        /// recomputed rather than kept.
        /// </summary>
        private void GebiedenWijzigen(object sender, RoutedEventArgs e)
        {
            if (MainWindow.Window != null) {
                foreach (TabItem GebiedTab in MainWindow.Window.WaterbalansControl.Items) {
                    if (GebiedTab.Content is TabControl) {
                        foreach (TabItem ResultaatTab in (GebiedTab.Content as TabControl).Items) {
                            (ResultaatTab.Content as RalsaTec.ResultaatTab).GebiedenGrafiek.UpToDate[0] = false;
                            (ResultaatTab.Content as RalsaTec.ResultaatTab).GebiedenGrafiek.UpToDate[1] = false;
                            (ResultaatTab.Content as RalsaTec.ResultaatTab).GebiedenGrafiek.Updaten();
                        }
                    }
                }
                // Redraws the enlarged graph only while its flyout is open, and expects the
                // flyout's Grid to hold the GebiedenGrafiek as its first child.
                if (MainWindow.Window.GebiedenGrootFlyout.IsOpen) {
                    (((MainWindow.Window.GebiedenGrootFlyout).Content as Grid).Children[0] as GebiedenGrafiek).Tekenen();
                }

                // An active simulation is first flagged as changed and then saved, so the change
                // made here is stored with it.
                if (MainWindow.Window.SimulatieActief) {
                    MainWindow.Window.SimulatieGewijzigd = true;
                    MainWindow.Window.SimulatieOpslaan(sender, new RoutedEventArgs());
                }
            }
        }

        /// <summary>
        /// Lays out four columns: a star-width column for the group label, 85 pixels for the type
        /// name, 45 pixels for the colour swatch and a 5-pixel margin; Rij counts rows and only
        /// advances once per type.
        /// </summary>
        private void LegendaLaden()
        {
            int Rij = 0;
            Grid LegendaGrid = new Grid();
            LegendaGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            LegendaGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(85) });
            LegendaGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(45) });
            LegendaGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(5) });

            foreach (SysteemOnderdeelGroep Groep in ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen) {
                LegendaGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });
                // The group label starts in column 0 and spans three columns, so it sits on the
                // same 35-pixel row as the group's first type.
                Label Omschrijving = new Label() { Margin = new Thickness(5, 0, 0, 0), Content = Groep.Omschrijving, FontWeight = FontWeights.SemiBold, VerticalAlignment = VerticalAlignment.Center };
                Grid.SetRow(Omschrijving, Rij);
                Grid.SetColumn(Omschrijving, 0);
                Grid.SetColumnSpan(Omschrijving, 3);
                LegendaGrid.Children.Add(Omschrijving);

                foreach (SysteemOnderdeelSoort Soort in Groep.SysteemOnderdeelSoorten) {
                    // The first type reuses the row added for its group, and each later type adds
                    // its own row; for example, a group with three types takes three rows.
                    if (Groep.SysteemOnderdeelSoorten.IndexOf(Soort) > 0) {
                        LegendaGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });
                    }

                    Label Naam = new Label() { Content = Soort.Omschrijving, VerticalAlignment = VerticalAlignment.Center };
                    Grid.SetRow(Naam, Rij);
                    Grid.SetColumn(Naam, 1);
                    LegendaGrid.Children.Add(Naam);
                    // Two-way binding to Soort.Kleur, so the swatch follows every colour change on
                    // the type without the legend being rebuilt.
                    Binding BindingBackground = new Binding() { Source = Soort, Path = new PropertyPath("Kleur"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                    Border Kleur = new Border() { Margin = new Thickness(5), HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
                    Kleur.SetBinding(Border.BackgroundProperty, BindingBackground);
                    Grid.SetRow(Kleur, Rij);
                    Grid.SetColumn(Kleur, 2);
                    LegendaGrid.Children.Add(Kleur);

                    Rij++;
                }
            }

            // A final star row takes up the remaining height; Rij is raised so the background
            // spans it too, for example two groups with 2 and 1 types give Rij 3, then 4 rows
            // under the background.
            LegendaGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            Rij++;
            Border GridRand = new Border() { Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#e6e6e6")), HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
            // A Z-index of -1 keeps the grey background behind the labels and swatches it covers.
            Panel.SetZIndex(GridRand, -1);
            Grid.SetColumnSpan(GridRand, 3);
            Grid.SetRowSpan(GridRand, Rij);
            LegendaGrid.Children.Add(GridRand);
            LegendaScroll.Content = LegendaGrid;
        }

        /// <summary>
        /// For each rectangle of each group, finds the plan rectangle at the same row and column on
        /// the level of the group's first rectangle, and colours it with the group type's colour
        /// unless it is selected.
        /// </summary>
        public void PlattegrondKleurenAanpassen()
        {
            foreach (VoorzieningGroep Groep in ViewModel.Input.VoorzieningGroepen) {
                foreach (PlattegrondRechthoek SelectieRechthoek in Groep.Rechthoeken) {
                    // Expects a matching plan rectangle for every group rectangle; FirstOrDefault
                    // returns null otherwise and the Selectie read below would throw.
                    PlattegrondRechthoek Rechthoek = (from Parameter in ViewModel.Input.Plattegrond.Rechthoeken where Parameter.Niveau.Equals(Groep.Rechthoeken[0].Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom) select Parameter).FirstOrDefault();
                    if (!Rechthoek.Selectie) {
                        Rechthoek.Kleur = Groep.Soort.Kleur;
                    }
                }
            }
        }

        /// <summary>
        /// Saves an active simulation before redrawing the section lines; when no main window
        /// exists, nothing happens at all.
        /// </summary>
        public void DoorsnedenWijzigen(object sender, EventArgs e)
        {
            if (MainWindow.Window != null) {
                if (MainWindow.Window.SimulatieActief) {
                    MainWindow.Window.SimulatieGewijzigd = true;
                    MainWindow.Window.SimulatieOpslaan(sender, new RoutedEventArgs());
                }
                DoorsnedenLijnenTekenen(sender, e);
            }
        }

        /// <summary>
        /// Unlike DoorsnedenWijzigen, this dereferences MainWindow.Window without a null check, so
        /// the main window must already exist when it is called.
        /// </summary>
        public void DoorsnedenLijnenTekenen(object sender, EventArgs e)
        {
            //Doorsnedelijnen instellen
            for (int i = 0; i < 2; i++) {
                int Index = i;
                Canvas Canvas = null;
                if (Index.Equals(0)) {
                    Canvas = PlattegrondCanvas;
                }
                else if (Index.Equals(1)) {
                    Canvas = PlattegrondOndergrondsCanvas;
                }

                if (Canvas != null) {
                    double Breedte = Canvas.ActualWidth;
                    double Hoogte = Canvas.ActualHeight;

                    // A canvas that has not been laid out yet has zero size and is skipped,
                    // because lines with zero coordinates would be meaningless.
                    if (Breedte > 0 && Hoogte > 0) {
                        // Old lines are gathered first and removed afterwards, because removing
                        // from Children while enumerating it throws an InvalidOperationException.
                        List<UIElement> OudeDoorsnedeLijnen = new List<UIElement>();
                        foreach(UIElement element in Canvas.Children) {
                            if (element.GetType().Equals(typeof(Line))) {
                                // A section line is recognised only by its black stroke and square
                                // start cap, so any other Line drawn with these two properties is
                                // also removed here.
                                if ((element as Line).Stroke.Equals(Brushes.Black) && (element as Line).StrokeStartLineCap.Equals(PenLineCap.Square)) {
                                    OudeDoorsnedeLijnen.Add(element);
                                }
                            }
                        }

                        foreach(UIElement element in OudeDoorsnedeLijnen) {
                            Canvas.Children.Remove(element);
                        }

                        // Puts the line at the centre of the selected column, counted from 1: with
                        // KolomSelectie 3, AantalKolommen 10 and a width of 500 it gives (2.5 /
                        // 10) * 500 = 125.
                        Line LijnKolom = new Line() { Stroke = Brushes.Black, StrokeStartLineCap = PenLineCap.Square, StrokeEndLineCap = PenLineCap.Square, StrokeThickness = 1, StrokeDashArray = { 4, 4 }, X1 = ((ViewModel.Input.Plattegrond.KolomSelectie - 0.5) / ViewModel.Input.Plattegrond.AantalKolommen) * Breedte, X2 = ((ViewModel.Input.Plattegrond.KolomSelectie - 0.5) / ViewModel.Input.Plattegrond.AantalKolommen) * Breedte, Y1 = 1, Y2 = Hoogte - 1 };
                        // A Z-index of 2 draws the line above the plan, and aliased edges keep the
                        // 1-pixel dashes sharp.
                        Panel.SetZIndex(LijnKolom, 2);
                        RenderOptions.SetEdgeMode(LijnKolom, EdgeMode.Aliased);
                        // Presses and releases on the line are passed to the same selection
                        // handlers the plan uses.
                        LijnKolom.PreviewMouseDown += new MouseButtonEventHandler(PlattegrondSelectieStart);
                        LijnKolom.PreviewMouseUp += new MouseButtonEventHandler(PlattegrondSelectieEind);
                        Canvas.Children.Add(LijnKolom);
                        // Horizontal counterpart of the column line, placed at the centre of the
                        // selected row across the width of the canvas.
                        Line LijnRij = new Line() { Stroke = Brushes.Black, StrokeStartLineCap = PenLineCap.Square, StrokeEndLineCap = PenLineCap.Square, StrokeThickness = 1, StrokeDashArray = { 4, 4 }, X1 = 1, X2 = Breedte - 1, Y1 = ((ViewModel.Input.Plattegrond.RijSelectie - 0.5) / ViewModel.Input.Plattegrond.AantalRijen) * Hoogte, Y2 = ((ViewModel.Input.Plattegrond.RijSelectie - 0.5) / ViewModel.Input.Plattegrond.AantalRijen) * Hoogte };
                        Panel.SetZIndex(LijnRij, 2);
                        RenderOptions.SetEdgeMode(LijnRij, EdgeMode.Aliased);
                        LijnRij.PreviewMouseDown += new MouseButtonEventHandler(PlattegrondSelectieStart);
                        LijnRij.PreviewMouseUp += new MouseButtonEventHandler(PlattegrondSelectieEind);
                        Canvas.Children.Add(LijnRij);
                    }
                }
            }

            //Doorsneden tekenen
            MainWindow.Window.DoorsnedenTekenen(sender, e);

            // The selected result tab redraws only when the selected area tab index is above 0 and
            // its TabControl has a selected item; tab 0 is skipped.
            ResultaatTab ResultaatTab = null;
            if (MainWindow.Window.WaterbalansControl.SelectedItem is TabItem GebiedenTab && MainWindow.Window.WaterbalansControl.SelectedIndex > 0) {
                TabControl ResultaatControl = (GebiedenTab.Content as TabControl);
                if (ResultaatControl.SelectedItem is TabItem ResultaatItem) {
                    ResultaatTab = ResultaatItem.Content as ResultaatTab;
                    ResultaatTab.DoorsnedenTekenen(this, new EventArgs());
                    ResultaatTab.DoorsnedenVullingTekenen();
                }
            }
        }

    }
}
