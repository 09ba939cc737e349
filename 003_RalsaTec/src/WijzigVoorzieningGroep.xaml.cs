/*
 * Lets the user mark which grid cells of a floor plan belong to the provision group being edited,
 * on an above-ground and an underground level, by dragging rectangles with the mouse.
 * PlattegrondTekenen builds each level's canvas once: a bound Border per cell, inner grid lines,
 * and then PlattegrondGroepVullen paints every existing group, so that other groups show their
 * colour and outline while this group's cells start selected. A mouse press
 * (PlattegrondSelectieStart) fixes an anchor cell and a target state, mouse moves
 * (PlattegrondSelectieWijzigen) apply that state to the rectangle between anchor and pointer, and
 * a release or PlattegrondSelectieForceerEind ends the drag. The handlers share the mouse fields
 * and each cell's Selectie and AlleenLezen flags, where AlleenLezen marks the cells changed in the
 * current drag. Wijzigen closes with a positive result only when at least one cell is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for WijzigVoorzieningGroep.xaml
    /// </summary>
    public partial class WijzigVoorzieningGroep : MetroWindow
    {
        #region Attributen (Properties)

        /// <summary>
        /// Cast from the DataContext each time a canvas is drawn. The mouse handlers read grid
        /// counts and groups from it, so they rely on a drawing having happened first.
        /// </summary>
        private ViewModel ViewModel;
        /// <summary>
        /// Holds the cells (Rechthoeken) whose Selectie flags carry the result of this window.
        /// </summary>
        public PlattegrondInstellingen Plattegrond { get; set; }
        /// <summary>
        /// The group being edited. Other groups are told apart from it only by comparing
        /// Omschrijving.
        /// </summary>
        public VoorzieningGroep Groep { get; set; }

        #endregion
        #region Attributen (Class)

        /// <summary>
        /// Both fields hold the same press point. Row indices are taken from the Y of MuisLocatieY
        /// and column indices from the X of MuisLocatieX. Both are null outside a drag.
        /// </summary>
        private Point? MuisLocatieX = null;
        private Point? MuisLocatieY = null;
        /// <summary>
        /// True from press to release or forced end. Mouse moves change nothing while it is false.
        /// </summary>
        private bool MuisActief = false;

        /// <summary>
        /// Set only when the pressed cell was free or belonged to this group, so a drag that starts
        /// on another group's cell changes nothing.
        /// </summary>
        private bool GroepAanmaken = false;

        /// <summary>
        /// The state a drag writes into cells: the opposite of the pressed cell's Selectie, so
        /// pressing a selected cell starts a deselecting drag.
        /// </summary>
        private bool PlattegrondSelectieNieuw = false;
        /// <summary>
        /// A level whose flag is set is not drawn again; the flag is set only after a drawing at
        /// nonzero canvas size.
        /// </summary>
        private bool[] PlattegrondGetekend = new bool[2]; // (2) 0: Bovengronds, 1: Ondergronds.

        #endregion
        #region Constructor

        public WijzigVoorzieningGroep(PlattegrondInstellingen PlattegrondInstellingen, VoorzieningGroep VoorzieningGroep)
        {
            // Only stores the settings and group; nothing is drawn until the canvases raise their
            // drawing event.
            InitializeComponent();
            this.Plattegrond = PlattegrondInstellingen;
            this.Groep = VoorzieningGroep;
        }

        #endregion
        #region Events

        /// <summary>
        /// Event wanneer het venster wordt gesloten met de knop "Wijzigen".
        /// </summary>
        private void Wijzigen(object sender, RoutedEventArgs e)
        {
            // Counts selected cells on both levels. Setting DialogResult to true closes the window
            // when it was opened as a dialog.
            if (this.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Selectie).Count() > 0)
            {
                this.DialogResult = true;
            }
            else
            {
                // The message task is not awaited and the window stays open, so the user can still
                // make a selection.
                ShowMessage("ONDERDEEL WIJZIGEN", "Selecteer een gebied in de plattegrond.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Event wanneer het venster wordt gesloten met de knop "Annuleren".
        /// </summary>
        private void Annuleren(object sender, RoutedEventArgs e)
        {
            // Closes with a negative result; selections already made on the cells are not undone
            // here.
            this.DialogResult = false;
        }

        /// <summary>
        /// Methode om berichtvensters te tonen.
        /// </summary>
        /// <param name="title">Titel van het venster.</param>
        /// <param name="message">Inhoud van het venster.</param>
        /// <param name="dialogStyle">Stijl van het berichtenvenster.</param>
        /// <returns>Resultaat van het bericht. (OK, Annuleren, etc.)</returns>
        public async System.Threading.Tasks.Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow window = this;
            // The accented scheme is written into this window's own MetroDialogOptions, so later
            // dialogs on the window use it too.
            window.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
            // Returns whichever button the user chose, as reported by the MahApps dialog.
            return await DialogManager.ShowMessageAsync(window, title, message, dialogStyle, window.MetroDialogOptions);
        }

        /// <summary>
        /// Event wanneer de plattegrond wordt getekend.
        /// </summary>
        private void PlattegrondTekenen(object sender, EventArgs e)
        {
            // Refreshed on every call; the mouse handlers use this field.
            this.ViewModel = (ViewModel)this.DataContext;

            // The local Plattegrond is the canvas, while this.Plattegrond still means the floor
            // plan settings.
            Canvas Plattegrond = sender as Canvas;
            if (Plattegrond != null)
            {
                // 0 for the above-ground canvas and 1 for the underground one. The sender is
                // expected to be one of these two, since the value indexes PlattegrondGetekend.
                int Niveau = -1;
                if (Plattegrond.Equals(this.PlattegrondCanvas))
                {
                    Niveau = 0; // Bovengronds.
                }
                else if (Plattegrond.Equals(this.PlattegrondOndergrondsCanvas))
                {
                    Niveau = 1; // Ondergronds.
                }

                if (!PlattegrondGetekend[Niveau])
                {
                    // Cleared first so that a new drawing does not stack on top of earlier
                    // children.
                    Plattegrond.Children.Clear();

                    double CanvasWidth = Plattegrond.ActualWidth;
                    double CanvasHeight = Plattegrond.ActualHeight;

                    // At zero size the cells would get no area, so nothing is drawn and the flag
                    // stays false; a later call then draws the level.
                    if (CanvasWidth > 0 && CanvasHeight > 0)
                    {
                        // Names the layer property of Input.Plattegrond that both converters
                        // receive for this canvas.
                        string Bron = string.Empty;
                        if (Plattegrond.Equals(this.PlattegrondCanvas))
                        {
                            Bron = "OndergrondseLaag";
                        }
                        else if (Plattegrond.Equals(this.PlattegrondOndergrondsCanvas))
                        {
                            Bron = "BovengrondseLaag";
                        }

                        // Vul achtergrond met DataBinding.
                        IEnumerable<PlattegrondRechthoek> Rechthoeken = this.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Niveau));

                        // One Border per cell of this level, sized as the canvas divided by the
                        // column and row counts.
                        foreach (PlattegrondRechthoek Rechthoek in Rechthoeken)
                        {
                            Border Vak = new Border() { Width = CanvasWidth / this.Plattegrond.AantalKolommen, Height = CanvasHeight / this.Plattegrond.AantalRijen, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FF727272")), SnapsToDevicePixels = false, UseLayoutRounding = false };

                            // Position is the cell's share of the canvas: row 2 of 6 on a 300-high
                            // canvas gives top 100, and column 3 of 10 on a 400-wide canvas gives
                            // left 120.
                            Canvas.SetTop(Vak, (double)Rechthoek.Rij / (double)this.Plattegrond.AantalRijen * CanvasHeight);
                            Canvas.SetLeft(Vak, (double)Rechthoek.Kolom / (double)this.Plattegrond.AantalKolommen * CanvasWidth);
                            RenderOptions.SetEdgeMode(Vak, EdgeMode.Aliased);

                            // KleurConverter turns the cell's Alpha, Kleur and Arcering, the layer
                            // property and the cell size into the background. Bindings without a
                            // Source resolve against the DataContext that the Border inherits once
                            // added to the canvas.
                            MultiBinding Achtergrond = new MultiBinding() { Converter = new KleurConverter(), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                            Achtergrond.Bindings.Add(new Binding() { Source = Rechthoek, Path = new PropertyPath("Alpha"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                            Achtergrond.Bindings.Add(new Binding() { Source = Rechthoek, Path = new PropertyPath("Kleur"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                            Achtergrond.Bindings.Add(new Binding() { Source = Rechthoek, Path = new PropertyPath("Arcering"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                            Achtergrond.Bindings.Add(new Binding() { Path = new PropertyPath("Input.Plattegrond." + Bron), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                            // Cell width and height are passed as fixed sources, computed from the
                            // view model's counts at drawing time.
                            Achtergrond.Bindings.Add(new Binding() { Source = (CanvasWidth / this.ViewModel.Input.Plattegrond.AantalKolommen) });
                            Achtergrond.Bindings.Add(new Binding() { Source = (CanvasHeight / this.ViewModel.Input.Plattegrond.AantalRijen) });

                            // RandConverter turns the cell's Rand and ArceringRand and the layer
                            // property into the border thickness.
                            MultiBinding BorderMarge = new MultiBinding() { Converter = new RandConverter(), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                            BorderMarge.Bindings.Add(new Binding() { Source = Rechthoek, Path = new PropertyPath("Rand"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                            BorderMarge.Bindings.Add(new Binding() { Source = Rechthoek, Path = new PropertyPath("ArceringRand"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                            BorderMarge.Bindings.Add(new Binding() { Path = new PropertyPath("Input.Plattegrond." + Bron), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

                            Binding Tooltip = new Binding() { Source = Rechthoek, Path = new PropertyPath("Tooltip"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                            // The bound ZIndex lets PlattegrondGroepVullen put other groups' cells
                            // (2) above the grid lines (1), while this group's cells (0) stay
                            // below them.
                            Binding Prioriteit = new Binding() { Source = Rechthoek, Path = new PropertyPath("ZIndex"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };

                            Vak.SetBinding(Border.BackgroundProperty, Achtergrond);
                            Vak.SetBinding(Border.ToolTipProperty, Tooltip);
                            Vak.SetBinding(Border.BorderThicknessProperty, BorderMarge);
                            Vak.SetBinding(Panel.ZIndexProperty, Prioriteit);

                            // The cells get the press and release handlers, and so do the grid
                            // lines below, so a press on either shape starts a selection.
                            Vak.PreviewMouseDown += new MouseButtonEventHandler(PlattegrondSelectieStart);
                            Vak.PreviewMouseUp += new MouseButtonEventHandler(PlattegrondSelectieEind);

                            // Added in row-and-column order of Rechthoeken; the ZIndex bindings,
                            // not this order, decide what covers what.
                            Plattegrond.Children.Add(Vak);
                        }

                        // Teken raster.
                        for (int RijNummer = 1; RijNummer < this.Plattegrond.AantalRijen; RijNummer++)
                        {
                            // Only inner lines are drawn: 6 rows on a 300-high canvas give 5
                            // horizontal lines at 50, 100, 150, 200 and 250.
                            Line Rij = new Line()
                            {
                                Stroke = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFE5E5E5")),
                                StrokeStartLineCap = PenLineCap.Square,
                                StrokeEndLineCap = PenLineCap.Square,
                                StrokeThickness = 1.0,
                                X1 = 0,
                                X2 = CanvasWidth,
                                Y1 = ((double)RijNummer / (double)this.Plattegrond.AantalRijen) * CanvasHeight,
                                Y2 = ((double)RijNummer / (double)this.Plattegrond.AantalRijen) * CanvasHeight
                            };

                            // Grid lines sit at ZIndex 1, between this group's cells and other
                            // groups' cells.
                            Panel.SetZIndex(Rij, 1);
                            RenderOptions.SetEdgeMode(Rij, EdgeMode.Aliased);

                            Rij.PreviewMouseDown += new MouseButtonEventHandler(PlattegrondSelectieStart);
                            Rij.PreviewMouseUp += new MouseButtonEventHandler(PlattegrondSelectieEind);
                            Plattegrond.Children.Add(Rij);
                        }

                        for (int KolomNummer = 1; KolomNummer < this.Plattegrond.AantalKolommen; KolomNummer++)
                        {
                            // Vertical lines follow the same rule: 10 columns on a 400-wide canvas
                            // give 9 lines, every 40 units.
                            Line Kolom = new Line()
                            {
                                Stroke = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFE5E5E5")),
                                StrokeStartLineCap = PenLineCap.Square,
                                StrokeEndLineCap = PenLineCap.Square,
                                StrokeThickness = 1.0,
                                X1 = ((double)KolomNummer / (double)this.Plattegrond.AantalKolommen) * CanvasWidth,
                                X2 = ((double)KolomNummer / (double)this.Plattegrond.AantalKolommen) * CanvasWidth,
                                Y1 = 0,
                                Y2 = CanvasHeight
                            };

                            Panel.SetZIndex(Kolom, 1);
                            RenderOptions.SetEdgeMode(Kolom, EdgeMode.Aliased);

                            Kolom.PreviewMouseDown += new MouseButtonEventHandler(PlattegrondSelectieStart);
                            Kolom.PreviewMouseUp += new MouseButtonEventHandler(PlattegrondSelectieEind);
                            Plattegrond.Children.Add(Kolom);
                        }

                        // Groups of both levels are painted after each level is drawn.
                        // PlattegrondGroepVullen finds each group's cells by that group's own
                        // level.
                        foreach (VoorzieningGroep Selectie in this.ViewModel.Input.VoorzieningGroepen)
                        {
                            PlattegrondGroepVullen(Selectie);
                        }

                        // Set only after a complete drawing, so the level is not rebuilt and its
                        // cell states are not reset on later calls.
                        PlattegrondGetekend[Niveau] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Event bij het starten met een selectie.
        /// </summary>
        private void PlattegrondSelectieStart(object sender, MouseButtonEventArgs e)
        {
            // The level comes from the level selector, not from the sender, which can be a cell or
            // a grid line.
            int Niveau = this.PlattegrondNiveauControl.SelectedIndex;
            Canvas Plattegrond = null;
            if (Niveau.Equals(0))
            {
                Plattegrond = this.PlattegrondCanvas;
            }
            else if (Niveau.Equals(1))
            {
                Plattegrond = this.PlattegrondOndergrondsCanvas;
            }

            // The drag starts even if the checks below fail; GroepAanmaken then stays false and
            // moves change nothing.
            this.MuisActief = true;
            // Both fields get the same point, measured relative to the canvas of the selected
            // level.
            this.MuisLocatieX = e.GetPosition(Plattegrond);
            this.MuisLocatieY = e.GetPosition(Plattegrond);

            double CanvasWidth = Plattegrond.ActualWidth;
            double CanvasHeight = Plattegrond.ActualHeight;

            // A pixel position becomes a grid index by flooring its share of the canvas: y 260 on
            // a 300-high canvas with 6 rows gives floor(5.2) = 5, and x 125 on a 400-wide canvas
            // with 10 columns gives floor(3.125) = 3.
            int Rij = (int)Math.Floor(MuisLocatieY.Value.Y * this.ViewModel.Input.Plattegrond.AantalRijen / CanvasHeight);
            int Kolom = (int)Math.Floor(MuisLocatieX.Value.X * this.ViewModel.Input.Plattegrond.AantalKolommen / CanvasWidth);

            // Only a press that lands on an existing cell of this level does anything more.
            if (this.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Niveau) && Parameter.Rij.Equals(Rij) && Parameter.Kolom.Equals(Kolom)).FirstOrDefault() != null)
            {
                // The target state is the negation of the pressed cell's state. The drag then
                // proceeds only if no group holds a cell at this level, row and column, or if the
                // first group holding it has the same Omschrijving as the edited group.
                this.PlattegrondSelectieNieuw = !this.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Niveau) && Parameter.Rij.Equals(Rij) && Parameter.Kolom.Equals(Kolom)).FirstOrDefault().Selectie;

                // Controleer of het vak vrij is of bij deze groep hoort.
                if (this.ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Niveau) && SubParameter.Rij.Equals(Rij) && SubParameter.Kolom.Equals(Kolom)).Count() > 0).Count().Equals(0)
                    || this.ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Niveau) && SubParameter.Rij.Equals(Rij) && SubParameter.Kolom.Equals(Kolom)).Count() > 0).FirstOrDefault().Omschrijving
                    .Equals(this.Groep.Omschrijving))
                {
                    // Begin selectie.
                    foreach (PlattegrondRechthoek Rechthoek in this.Plattegrond.Rechthoeken.Where(Parameter => !Parameter.Niveau.Equals(Niveau) && Parameter.Selectie))
                    {
                        // Selected cells on the other level are reset to the unselected look, so a
                        // new drag keeps the selection on one level at a time.
                        Rechthoek.Selectie = false;
                        Rechthoek.AlleenLezen = false;
                        Rechthoek.Alpha = 1.0;
                        Rechthoek.Kleur = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FFFFFF"));
                    }

                    // Lets PlattegrondSelectieWijzigen apply the rectangle on later mouse moves.
                    this.GroepAanmaken = true;

                    PlattegrondRechthoek SelectieRechthoek = this.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Niveau) && Parameter.Rij.Equals(Rij) && Parameter.Kolom.Equals(Kolom)).FirstOrDefault();
                    // The pressed cell always flips, because the target is its own negated state.
                    // It is marked AlleenLezen so the move handler treats it as already changed in
                    // this drag.
                    if (!SelectieRechthoek.AlleenLezen)
                    {
                        SelectieRechthoek.Selectie = this.PlattegrondSelectieNieuw;
                        SelectieRechthoek.AlleenLezen = true;

                        if (SelectieRechthoek.Selectie)
                        {
                            // Selected look is Alpha 0 with colour #FFE5E5E5, and the unselected
                            // look is Alpha 1 with #00FFFFFF. PlattegrondGroepVullen uses the same
                            // selected look for this group's cells.
                            SelectieRechthoek.Alpha = 0.0;
                            SelectieRechthoek.Kleur = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFE5E5E5"));
                        }
                        else
                        {
                            SelectieRechthoek.Alpha = 1.0;
                            SelectieRechthoek.Kleur = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FFFFFF"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event bij het eindigen van een selectie.
        /// </summary>
        private void PlattegrondSelectieEind(object sender, MouseButtonEventArgs e)
        {
            // Ends the drag on the selected level. Selections are kept; only the AlleenLezen marks
            // are cleared so every cell can change in the next drag.
            int Niveau = this.PlattegrondNiveauControl.SelectedIndex;

            this.MuisActief = false;
            this.MuisLocatieX = null;
            this.MuisLocatieY = null;

            // Mouse moves change nothing until the next accepted press.
            this.GroepAanmaken = false;
            
            // Only the current level is cleared. A drag never marks cells on the other level,
            // since the move handler only touches the selected level.
            foreach (PlattegrondRechthoek Rechthoek in this.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Niveau) && Parameter.AlleenLezen))
            {
                Rechthoek.AlleenLezen = false;
            }
        }

        /// <summary>
        /// Event bij de verplaatsing van de muis over het plattegrondgebied.
        /// </summary>
        private void PlattegrondSelectieWijzigen(object sender, MouseEventArgs e)
        {
            // The canvas is picked from the level selector, just as in PlattegrondSelectieStart.
            int Niveau = this.PlattegrondNiveauControl.SelectedIndex;
            Canvas Plattegrond = null;
            if (Niveau.Equals(0))
            {
                Plattegrond = this.PlattegrondCanvas;
            }
            else if (Niveau.Equals(1))
            {
                Plattegrond = this.PlattegrondOndergrondsCanvas;
            }

            // Pointer position relative to the selected level's canvas; the pointer cell comes
            // from it below.
            Point Muis = e.GetPosition(Plattegrond);

            double CanvasWidth = Plattegrond.ActualWidth;
            double CanvasHeight = Plattegrond.ActualHeight;

            int Rij;
            int Kolom;

            // Pointer cell, computed by the same flooring as the anchor cell in
            // PlattegrondSelectieStart.
            Kolom = (int)Math.Floor(Muis.X * this.ViewModel.Input.Plattegrond.AantalKolommen / CanvasWidth);
            Rij = (int)Math.Floor(Muis.Y * this.ViewModel.Input.Plattegrond.AantalRijen / CanvasHeight);

            // Outside a drag the computed cell is not used.
            if (this.MuisActief)
            {
                // Anchor cell, recomputed from the stored press point on every move.
                int SelectieRijMinimum = (int)Math.Floor(MuisLocatieY.Value.Y * this.ViewModel.Input.Plattegrond.AantalRijen / CanvasHeight);
                int SelectieKolomMinimum = (int)Math.Floor(MuisLocatieX.Value.X * this.ViewModel.Input.Plattegrond.AantalKolommen / CanvasWidth);
                // False when the press was on another group's cell, so such a drag changes
                // nothing.
                if (this.GroepAanmaken)
                {
                    int Minimum_Rij = 0;
                    int Maximum_Rij = 0;
                    int Minimum_Kolom = 0;
                    int Maximum_Kolom = 0;

                    // Bounds hold in either drag direction: anchor at row 2, column 3 with the
                    // pointer at row 5, column 1 gives rows 2 to 5 and columns 1 to 3.
                    if (Rij > SelectieRijMinimum)
                    {
                        Minimum_Rij = SelectieRijMinimum;
                        Maximum_Rij = Rij;
                    }
                    else
                    {
                        Minimum_Rij = Rij;
                        Maximum_Rij = SelectieRijMinimum;
                    }

                    if (Kolom > SelectieKolomMinimum)
                    {
                        Minimum_Kolom = SelectieKolomMinimum;
                        Maximum_Kolom = Kolom;
                    }
                    else
                    {
                        Minimum_Kolom = Kolom;
                        Maximum_Kolom = SelectieKolomMinimum;
                    }

                    // Every cell of this level is checked on each mouse move, both inside and
                    // outside the rectangle.
                    IEnumerable<PlattegrondRechthoek> Rechthoeken = this.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Niveau));
                    foreach (PlattegrondRechthoek Rechthoek in Rechthoeken)
                    {
                        // Cells held by a group with another Omschrijving are skipped entirely, by
                        // the same rule as in PlattegrondSelectieStart.
                        if (this.ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Niveau) && SubParameter.Rij.Equals(Rechthoek.Rij) && SubParameter.Kolom.Equals(Rechthoek.Kolom)).Count() > 0).Count().Equals(0)
                        ||this.ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Niveau) && SubParameter.Rij.Equals(Rechthoek.Rij) && SubParameter.Kolom.Equals(Rechthoek.Kolom)).Count() > 0).FirstOrDefault().Omschrijving.Equals(this.Groep.Omschrijving))
                        {
                            // Inclusive bounds, so the anchor cell and the pointer cell are always
                            // part of the rectangle.
                            if (Rechthoek.Rij >= Minimum_Rij && Rechthoek.Rij <= Maximum_Rij
                                && Rechthoek.Kolom >= Minimum_Kolom && Rechthoek.Kolom <= Maximum_Kolom)
                            {
                                // Only cells not yet changed in this drag and not already in the
                                // target state are changed and marked. Other cells stay unmarked,
                                // so shrinking the rectangle leaves them alone.
                                if (!Rechthoek.AlleenLezen && Rechthoek.Selectie != this.PlattegrondSelectieNieuw)
                                {
                                    Rechthoek.Selectie = this.PlattegrondSelectieNieuw;
                                    Rechthoek.AlleenLezen = true;

                                    // Same two looks as for the pressed cell in
                                    // PlattegrondSelectieStart.
                                    if (Rechthoek.Selectie)
                                    {
                                        Rechthoek.Alpha = 0.0;
                                        Rechthoek.Kleur = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFE5E5E5"));
                                    }
                                    else
                                    {
                                        Rechthoek.Alpha = 1.0;
                                        Rechthoek.Kleur = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FFFFFF"));
                                    }
                                }
                            }
                            else
                            {
                                // A cell that was inside the rectangle earlier in this drag but is
                                // outside it now gets the opposite state back. Only cells whose
                                // state this drag changed are marked, so cells that already had
                                // the drag value are left as they were.
                                if (Rechthoek.AlleenLezen)
                                {
                                    // A cell was only marked when it differed from the target, so
                                    // the negated target is the state it had before the drag.
                                    Rechthoek.Selectie = !this.PlattegrondSelectieNieuw;
                                    Rechthoek.AlleenLezen = false;

                                    if (Rechthoek.Selectie)
                                    {
                                        Rechthoek.Alpha = 0.0;
                                        Rechthoek.Kleur = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFE5E5E5"));
                                    }
                                    else
                                    {
                                        Rechthoek.Alpha = 1.0;
                                        Rechthoek.Kleur = (SolidColorBrush)(new BrushConverter().ConvertFrom("#00FFFFFF"));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vul plattegrond met de selectie aan de hand van een bestaande groep.
        /// </summary>
        private void PlattegrondGroepVullen(VoorzieningGroep Selectie)
        {
            // Only cells listed in the group are touched. An empty group skips the loop, so its
            // first element is never read.
            foreach (PlattegrondRechthoek SelectieRechthoek in Selectie.Rechthoeken)
            {
                // Every cell of a group is looked up on the level of the group's first cell, so a
                // group's cells are treated as lying on one level.
                PlattegrondRechthoek Rechthoek = this.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Selectie.Rechthoeken[0].Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).FirstOrDefault();
                // The edited group is recognised by Omschrijving. Its cells start selected with
                // the selected look, no tooltip, no outline and ZIndex 0, below the grid lines.
                if (Selectie.Omschrijving.Equals(this.Groep.Omschrijving))
                {
                    Rechthoek.Kleur = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFE5E5E5"));
                    Rechthoek.Tooltip = null;
                    Rechthoek.ZIndex = 0;
                    Rechthoek.Alpha = 0.0;
                    Rechthoek.Rand = new System.Windows.Thickness(0.0);
                    Rechthoek.Selectie = true;
                    Rechthoek.AlleenLezen = false;
                }
                else
                {
                    // Cells of other groups show that group's kind colour, alpha and description.
                    // ZIndex 2 puts them above the grid lines, and they start unselected.
                    Rechthoek.Kleur = Selectie.Soort.Kleur;
                    Rechthoek.Tooltip = Selectie.Omschrijving;
                    Rechthoek.ZIndex = 2;
                    Rechthoek.Alpha = Selectie.Alpha;
                    Rechthoek.Selectie = false;
                    Rechthoek.AlleenLezen = false;
                    // The outline goes on the sides that lie on the group's bounding box. For a
                    // group spanning rows 2 to 4 and columns 1 to 3, the cell at row 2, column 1
                    // gets Top and Left, and the cell at row 3, column 2 gets none.
                    System.Windows.Thickness Marge = new System.Windows.Thickness(0.0);
                    if (SelectieRechthoek.Rij.Equals(Selectie.Rechthoeken.Min(Parameter => Parameter.Rij)))
                    {
                        Marge.Top = 1.0;
                    }
                    if (SelectieRechthoek.Rij.Equals(Selectie.Rechthoeken.Max(Parameter => Parameter.Rij)))
                    {
                        Marge.Bottom = 1.0;
                    }
                    if (SelectieRechthoek.Kolom.Equals(Selectie.Rechthoeken.Min(Parameter => Parameter.Kolom)))
                    {
                        Marge.Left = 1.0;
                    }
                    if (SelectieRechthoek.Kolom.Equals(Selectie.Rechthoeken.Max(Parameter => Parameter.Kolom)))
                    {
                        Marge.Right = 1.0;
                    }
                    // Replaces any earlier outline, so a cell painted by several groups keeps the
                    // last group's outline.
                    Rechthoek.Rand = Marge;

                }
            }
        }

        /// <summary>
        /// Event om de selectie geforceerd af te breken.
        /// </summary>
        private void PlattegrondSelectieForceerEind(object sender, MouseEventArgs e)
        {
            // Does the same as PlattegrondSelectieEind, but clears AlleenLezen on every cell of
            // the level instead of only the marked ones, which leaves the same result.
            int Niveau = this.PlattegrondNiveauControl.SelectedIndex;

            this.MuisActief = false;
            this.MuisLocatieX = null;
            this.MuisLocatieY = null;

            // Mouse moves change nothing until the next accepted press.
            this.GroepAanmaken = false;

            foreach (PlattegrondRechthoek Rechthoek in this.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Niveau)))
            {
                Rechthoek.AlleenLezen = false;
            }
        }

        /// <summary>
        /// Event wanneer het venster is geladen.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Opens on the level from the edited group's Groep.Niveau. The selector's index (0 or
            // 1) also picks the canvas that the mouse handlers use.
            this.PlattegrondNiveauControl.SelectedIndex = this.Groep.Groep.Niveau;
        }

        #endregion
    }
}
