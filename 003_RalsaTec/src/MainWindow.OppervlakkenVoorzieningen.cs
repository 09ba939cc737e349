/*
 * Handles the main window's events for input validation, schematic drawing, rainfall series,
 * custom runoff entries and facilities. Validation walks the enabled text boxes of a grid and
 * folds what their bindings report into a component's three-state Errors flag. The two schematic
 * handlers find the first facility whose component allows coupling and follow its "ovl" index to a
 * second facility. They then move points of schematic parts found by description and call
 * SchematiseringTekenen to redraw. The runoff and facility handlers open dialogs or edit the
 * shared ViewModel lists, keep the runoff list sorted by description, and then call the save and
 * reload helpers. After a completed change they clear the selection flags that the two selection
 * handlers set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Management;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using System.Xml.Serialization;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Win32;
using Path = System.IO.Path;
using Point = System.Windows.Point;
using Window = System.Windows.Window;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        #region Validatie

        /// <summary>
        /// Sets SysteemOnderdeel.Errors from the text boxes directly inside the sender, which must
        /// be a Grid. Errors starts at true. A binding validation error sets it to null, and an
        /// empty required value sets it to false only while it is still true. Once it is null, no
        /// empty field can turn it back to false, but a later validation error still turns false
        /// into null. Example: an empty required field followed by an invalid one ends as null.
        /// </summary>
        private void SysteemOnderdeelFouten(object sender, RoutedEventArgs e, SysteemOnderdeel SysteemOnderdeel)
        {
            // Only direct children are inspected, so text boxes nested in inner panels are not
            // reached. A sender that is not a Grid leaves Grid null, and the loop then throws.
            Grid Grid = sender as Grid;
            SysteemOnderdeel.Errors = true;

            // Valideren welke inputvlakken op het scherm zichtbaar zijn
            for (int i = 0; i < Grid.Children.Count; i++)
            {
                if (Grid.Children[i] is TextBox)
                {
                    TextBox TextBox = Grid.Children[i] as TextBox;

                    // Disabled boxes are skipped, so switched-off inputs never affect the result.
                    if (TextBox.IsEnabled)
                    {
                        // A box with no binding on Text returns null here and is ignored.
                        BindingExpression Bindingexpressie = TextBox.GetBindingExpression(TextBox.TextProperty);
                        
                        if (Bindingexpressie != null)
                        {
                            if (Bindingexpressie.HasValidationError)
                            {
                                // A failed validation rule outranks the empty-field checks below,
                                // which test Errors != null before they write false.
                                SysteemOnderdeel.Errors = null;
                            }
                            else
                            {
                                // ResolvedSource is the object the binding path ends on. It
                                // decides which check applies: a facility or surface Parameter, a
                                // fountain Parameter, or a pollution or exposure item.
                                Parameter Parameter = Bindingexpressie.ResolvedSource as Parameter;
                                // The facility is matched by comparing its description with the
                                // component's description. With no match, Voorziening is null and
                                // control falls through to the fountain, pollution and exposure
                                // branches.
                                Voorziening Voorziening = ViewModel.Input.Voorzieningen.Where(SubParameter => SubParameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault();

                                if (Parameter != null && Voorziening != null)                                                                    
                                {
                                    if (Voorziening.Actief)
                                    {
                                        // Kijken of het parameter beheerd wordt door de voorziening zelf of door een oppervlak in de voorziening
                                        bool OppervlakParameter = false;

                                        // Every surface in the input list is checked, not only
                                        // those of this facility, so a parameter owned by any
                                        // surface counts.
                                        foreach (Oppervlak Oppervlak in ViewModel.Input.Oppervlakken)
                                        {
                                            if (Oppervlak.Parameters.Contains(Parameter))
                                            {
                                                OppervlakParameter = true;
                                            }
                                        }

                                        // The non-short-circuit | evaluates both Contains calls,
                                        // and the combined result is the same as with ||.
                                        if (Voorziening.Parameters.Contains(Parameter) | OppervlakParameter)
                                        {
                                            if (Parameter.Double != null)
                                            {
                                                // Parameter.Double holds the value as text, so an
                                                // empty string means nothing was entered. Optional
                                                // parameters may stay empty without effect.
                                                if (Parameter.Double.Equals(string.Empty) && !Parameter.Optioneel)
                                                {
                                                    // Writing false only while Errors is true keeps an
                                                    // earlier null from a validation error.
                                                    if (SysteemOnderdeel.Errors != null && SysteemOnderdeel.Errors.Value)
                                                    {
                                                        SysteemOnderdeel.Errors = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Vlak actief toetsen
                                        SysteemOnderdeel.Errors = true;
                                    }
                                }

                                else if (SysteemOnderdeel.Fontein && ViewModel.Input.FonteinParameters.Contains(Parameter))
                                {
                                    // Fountain parameters count only when the component is marked
                                    // as a fountain, and the same empty-and-required rule applies
                                    // to them.
                                    if (Parameter.Double != null)
                                    {
                                        if (Parameter.Double.Equals(string.Empty) && !Parameter.Optioneel)
                                        {
                                            if (SysteemOnderdeel.Errors != null && SysteemOnderdeel.Errors.Value)
                                            {
                                                SysteemOnderdeel.Errors = false;
                                            }
                                        }
                                    }
                                }
                                
                                else
                                {
                                    // CNU  testen
                                    if (SysteemOnderdeel.Verontreiniging)
                                    {              
                                        // Pollution items are matched by description against the
                                        // component's parameters. An empty Aantal counts as
                                        // missing, and there is no optional exemption here.
                                        Verontreiniging Verontreiniging = Bindingexpressie.ResolvedSource as Verontreiniging;

                                        if (Verontreiniging != null)
                                        {                                        
                                                if (SysteemOnderdeel.SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Omschrijving.Equals(Verontreiniging.Omschrijving)).FirstOrDefault() != null)
                                            {
                                                if (Verontreiniging.Aantal != null)
                                                {
                                                    if (Verontreiniging.Aantal.Equals(string.Empty))
                                                    {
                                                        if (SysteemOnderdeel.Errors != null && SysteemOnderdeel.Errors.Value)
                                                        {
                                                            SysteemOnderdeel.Errors = false;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }       
                                    
                                    // Blootstelling testen
                                    else if (SysteemOnderdeel.Blootstelling)
                                    {
                                        // Exposure items use the same description match as
                                        // pollution items.
                                        Blootstelling Blootstelling = Bindingexpressie.ResolvedSource as Blootstelling;

                                        if (Blootstelling != null)
                                        {
                                                if (SysteemOnderdeel.SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Omschrijving.Equals(Blootstelling.Omschrijving)).FirstOrDefault() != null)
                                            {
                                                // Inactive exposure items are skipped. An empty
                                                // distance counts only when AfstandVariabel is set,
                                                // while an empty count counts in every case.
                                                if (Blootstelling.Actief)
                                                {
                                                    if (Blootstelling.Afstand != null)
                                                    {
                                                        if (Blootstelling.Afstand.Equals(string.Empty) && Blootstelling.AfstandVariabel)
                                                        {
                                                            if (SysteemOnderdeel.Errors != null && SysteemOnderdeel.Errors.Value)
                                                            {
                                                                SysteemOnderdeel.Errors = false;
                                                            }
                                                        }
                                                    }

                                                    if (Blootstelling.Aantal != null)
                                                    {
                                                        if (Blootstelling.Aantal.Equals(string.Empty))
                                                        {            
                                                            if (SysteemOnderdeel.Errors != null && SysteemOnderdeel.Errors.Value)
                                                            {
                                                                SysteemOnderdeel.Errors = false;
                                                            }
                                                        }                                                     
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                
                            }
                        }               
                    }
                }
            }
        }

        #endregion

        #region Schematisering


        // Schematisering aanpassen obv schakelen riool
        private void SchematiseringSchakelen(object sender, RoutedEventArgs e)
        {
            // KoppelingCode names the switch that is read only inside the SimulatieActief block;
            // "lst_aan" drives every other step of this method.
            string KoppelingCode = "wos_aan";
            // Terras is the first facility whose component allows coupling. When there is none,
            // the method does nothing, not even the redraw.
            Voorziening Terras = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.KoppelingMogelijk).FirstOrDefault();

            if (Terras != null)
            {
                // The coupling facility's "ovl" parameter holds an index into Voorzieningen, and
                // that facility becomes Gras. The parameter must exist and have a value, otherwise
                // this line throws.
                Voorziening Gras = ViewModel.Input.Voorzieningen[Terras.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value];

                SchematiseringOnderdeel GrasWosSchematisering;
                SchematiseringOnderdeel RioolSchematisering;
                SchematiseringOnderdeel RioolAfvoer;

                Parameter OvlaakParameter;

                // Schematic parts are looked up by description. The "<Gras description> wos" part
                // supplies the Y level that the sewer discharge line moves to.
                GrasWosSchematisering = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(Gras.Omschrijving + " wos")).FirstOrDefault();
                RioolSchematisering = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals("riool")).FirstOrDefault();
                RioolAfvoer = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals("riool afvoer")).FirstOrDefault();

                OvlaakParameter = Gras.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault();

                if (OvlaakParameter != null)
                {
                    // With "lst_aan" off, Gras's own "ovl" index is cleared. With it on, the index
                    // is reset to the BeginWaarde of the "ovl" parameter of the system component
                    // that has Gras's description. TryParse leaves 0 when that text is not an
                    // integer, so an empty value gives 0.
                    if (!Terras.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault().Bool.Value)
                    {
                        OvlaakParameter.Int = null;
                    }
                    else
                    {
                        int Overlaat;
                        Int32.TryParse(ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(Gras.Omschrijving)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals("ovl")).FirstOrDefault().BeginWaarde, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Overlaat);
                        OvlaakParameter.Int = Overlaat;
                    }
                }

                // During a simulation, the overflow level "elm_ovl" is copied into the result data
                // at Terras's index, which relies on VoorzieningGegevens sharing its indices with
                // Voorzieningen. With the coupling switch off, that entry is set to null.
                if (SimulatieActief)
                {
                    if (Terras.Parameters.Where(Parameter => Parameter.Naam.Equals(KoppelingCode)).FirstOrDefault().Bool.Value)
                    {
                        double Overloop;
                        // The invariant culture makes "0.25" parse as 0.25 whatever the system
                        // culture is, and unparsable text gives 0.
                        Double.TryParse(Terras.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_ovl")).FirstOrDefault().Double, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Overloop);
                        ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Terras)].Gegevens.Where(Parameter => Parameter.Naam.Equals("elm_ovl")).FirstOrDefault().Double = Overloop;
                    }
                    else
                    {
                        ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Terras)].Gegevens.Where(Parameter => Parameter.Naam.Equals("elm_ovl")).FirstOrDefault().Double = null;
                    }
                }

                // With "lst_aan" on, the discharge line is shown, its points 2 and 3 move to the Y
                // of point 1 of the Gras wos part while keeping their X, and the first indicator
                // of the "riool" component takes these points. With it off, the line is collapsed
                // and the indicator takes the plain "riool" part's points.
                if (Terras.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault().Bool.Value)
                {
                    RioolAfvoer.Zichtbaar = Visibility.Visible;

                    // Point is a struct, so a new Point is written into the list instead of
                    // changing Y on a copy.
                    RioolAfvoer.Punten[2] = new Point() { X = RioolAfvoer.Punten[2].X, Y = GrasWosSchematisering.Punten[1].Y };
                    RioolAfvoer.Punten[3] = new Point() { X = RioolAfvoer.Punten[3].X, Y = GrasWosSchematisering.Punten[1].Y };

                    ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals("riool")).FirstOrDefault().Indicatoren[0].Punten = RioolAfvoer.Punten;
                }

                else
                {
                    RioolAfvoer.Zichtbaar = Visibility.Collapsed;

                    ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals("riool")).FirstOrDefault().Indicatoren[0].Punten = RioolSchematisering.Punten;
                }

                // Redraws after the points have changed, passing on the same sender and arguments.
                SchematiseringTekenen(sender, e);
            }
        }

        // Schematisering aanpassen obv schalen terrasingang
        private void SchematiseringSchalen(object sender, RoutedEventArgs e)
        {
            // Works on the same coupling facility and "ovl" target as SchematiseringSchakelen, but
            // rescales heights instead of switching lines.
            Voorziening TerrasVoorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.KoppelingMogelijk).FirstOrDefault();
            // Both values stay 0 when their text does not parse, which keeps the scale factor at
            // 1.
            double brg_wos = 0;
            double mvd_niv = 0;

            if (TerrasVoorziening != null)
            {
                Double.TryParse(TerrasVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out brg_wos);
                Double.TryParse(TerrasVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out mvd_niv);

                double VerhoudingHoogteBreedte = 1.0;

                // The factor is 1 + mvd_niv / brg_wos and is used only for a positive width, so
                // there is no division by zero. Example: brg_wos 2 and mvd_niv 1 give 1.5, and
                // brg_wos 0 gives 1.
                if (brg_wos > 0)
                {
                    VerhoudingHoogteBreedte = VerhoudingHoogteBreedte + (mvd_niv / brg_wos);
                }

                // As in SchematiseringSchakelen, "ovl" on the coupling facility must hold a valid
                // index into Voorzieningen.
                Voorziening GrasVoorziening = ViewModel.Input.Voorzieningen[TerrasVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value];

                SchematiseringOnderdeel GrasSchematisering = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(GrasVoorziening.Omschrijving)).FirstOrDefault();
                SchematiseringOnderdeel GrasWosSchematisering = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(GrasVoorziening.Omschrijving + " wos")).FirstOrDefault();
                SchematiseringOnderdeel TerrasWosSchematisering = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(TerrasVoorziening.Omschrijving + " wos")).FirstOrDefault();
                // The cunet name drops the last eight characters of the Gras description and
                // appends " cunet". A description shorter than eight characters makes Remove
                // throw.
                SchematiseringOnderdeel GrasCunetSchematisering = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(GrasVoorziening.Omschrijving.Remove(GrasVoorziening.Omschrijving.Length - 8) + " cunet")).FirstOrDefault();

                // TerrasHoogte and TerrasBreedte are the first indicators of the system components
                // named after the Gras part and its cunet part.
                SchematiseringIndicator TerrasHoogte = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(GrasVoorziening.Omschrijving)).FirstOrDefault().Indicatoren.FirstOrDefault();
                SchematiseringIndicator TerrasBreedte = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(GrasVoorziening.Omschrijving.Remove(GrasVoorziening.Omschrijving.Length - 8) + " cunet")).FirstOrDefault().Indicatoren.FirstOrDefault();

                // Schaling uitvoeren
                GrasWosSchematisering.Punten[2] = new Point() { X = GrasWosSchematisering.Punten[2].X, Y = GrasWosSchematisering.Punten[1].Y + (TerrasWosSchematisering.Punten[2].Y - TerrasWosSchematisering.Punten[1].Y) * VerhoudingHoogteBreedte};
                // Each new Y is point 1 of the Gras wos part plus the Terras wos height between
                // its points 1 and 2, times the factor. None of these inputs is changed here, so
                // repeated calls give the same result instead of compounding. Example: base 0.40,
                // Terras span 0.10 and factor 1.5 give 0.55.
                GrasWosSchematisering.Punten[3] = new Point() { X = GrasWosSchematisering.Punten[3].X, Y = GrasWosSchematisering.Punten[1].Y + (TerrasWosSchematisering.Punten[2].Y - TerrasWosSchematisering.Punten[1].Y) * VerhoudingHoogteBreedte };

                // The Gras part moves to that same level, with its points 2 and 3 placed a further
                // 0.015 along Y.
                GrasSchematisering.Punten[0] = new Point() { X = GrasSchematisering.Punten[0].X, Y = GrasWosSchematisering.Punten[1].Y + (TerrasWosSchematisering.Punten[2].Y - TerrasWosSchematisering.Punten[1].Y) * VerhoudingHoogteBreedte };
                GrasSchematisering.Punten[1] = new Point() { X = GrasSchematisering.Punten[1].X, Y = GrasWosSchematisering.Punten[1].Y + (TerrasWosSchematisering.Punten[2].Y - TerrasWosSchematisering.Punten[1].Y) * VerhoudingHoogteBreedte };
                GrasSchematisering.Punten[2] = new Point() { X = GrasSchematisering.Punten[2].X, Y = GrasWosSchematisering.Punten[1].Y + (TerrasWosSchematisering.Punten[2].Y - TerrasWosSchematisering.Punten[1].Y) * VerhoudingHoogteBreedte + 0.015 };
                GrasSchematisering.Punten[3] = new Point() { X = GrasSchematisering.Punten[3].X, Y = GrasWosSchematisering.Punten[1].Y + (TerrasWosSchematisering.Punten[2].Y - TerrasWosSchematisering.Punten[1].Y) * VerhoudingHoogteBreedte + 0.015 };
                GrasSchematisering.Punten[4] = new Point() { X = GrasSchematisering.Punten[4].X, Y = GrasWosSchematisering.Punten[1].Y + (TerrasWosSchematisering.Punten[2].Y - TerrasWosSchematisering.Punten[1].Y) * VerhoudingHoogteBreedte };

                // The cunet part hangs from point 3 of the Gras part just updated, with its points
                // 2 and 3 placed 0.065 further. It must therefore run after the Gras points are
                // set.
                GrasCunetSchematisering.Punten[0] = new Point() { X = GrasCunetSchematisering.Punten[0].X, Y = GrasSchematisering.Punten[3].Y };
                GrasCunetSchematisering.Punten[1] = new Point() { X = GrasCunetSchematisering.Punten[1].X, Y = GrasSchematisering.Punten[3].Y };
                GrasCunetSchematisering.Punten[2] = new Point() { X = GrasCunetSchematisering.Punten[2].X, Y = GrasSchematisering.Punten[3].Y + 0.065 };
                GrasCunetSchematisering.Punten[3] = new Point() { X = GrasCunetSchematisering.Punten[3].X, Y = GrasSchematisering.Punten[3].Y + 0.065 };
                GrasCunetSchematisering.Punten[4] = new Point() { X = GrasCunetSchematisering.Punten[4].X, Y = GrasSchematisering.Punten[3].Y };
             
                // These two reads happen before TerrasBreedte.Punten is replaced below, so
                // TerrasHoogte receives TerrasBreedte's previous points 1 and 0.
                TerrasHoogte.Punten[2] = TerrasBreedte.Punten[1];
                TerrasHoogte.Punten[3] = TerrasBreedte.Punten[0];

                TerrasBreedte.Punten = GrasCunetSchematisering.Punten;         
            }

            // The redraw also runs when no coupling facility exists.
            SchematiseringTekenen(sender, e);
        }

        #endregion

        #region Neerslagreeks

        // De grid view van neerslagreeksen in de simulaties en het event selecteren
        private void SelecteerNeerslagReeks(object sender, EventArgs e)
        {
            // The sender must be a DataGridRow. Its index selects a tab in the inner TabControl of
            // the selected outer tab, shifted by one, so row 0 selects tab 1.
            DataGridRow DataGridRow = (DataGridRow)sender;
            // The outer selected item must be a TabItem whose Content is a TabControl, otherwise
            // the deferred action throws when it runs.
            var RijIndex = DataGridRow.GetIndex();

            // OnInitialized, de binding wordt niet direct geinitialiseerd. Hier met delay starten.
            Dispatcher.BeginInvoke((Action)(() => ((NeerslagReeksenControl.SelectedItem as TabItem).Content as TabControl).SelectedIndex = (RijIndex + 1)));
        }

        #endregion

        #region Oppervlakken 

        // Event om gekozen waarden voor inloop aangepast toe te voegen aan de tabel.
        private void OppervlakAangepastAanmaken(object sender, RoutedEventArgs e)
        {
            // The dialog shares this window's DataContext, so it works on the same ViewModel
            // lists.
            NieuwOppervlak NieuwOppervlak = new NieuwOppervlak
            {
                DataContext = this.DataContext,
                Owner = this,
            };

            // Only an accepted dialog leads to the re-sort, save and reload; a false result leaves
            // everything as it is.
            if (NieuwOppervlak.ShowDialog().Value)
            {
                // The items are copied in description order, then the existing collection is
                // cleared and refilled. Anything bound to InloopAangepast therefore keeps the same
                // collection instance and sees the new order.
                ObservableCollection<Inloop> Inlopen = new ObservableCollection<Inloop>(ViewModel.Input.InloopAangepast.OrderBy(Parameter => Parameter.Omschrijving));

                ViewModel.Input.InloopAangepast.Clear();

                foreach (Inloop Inloop in Inlopen)
                {
                    ViewModel.Input.InloopAangepast.Add(Inloop);
                }

                OppervlakkenAangepastOpslaan();
                OppervlakkenAangepastLaden(SimulatieActief);

                // Clears the flag that InloopSelecteren sets when a cell is selected.
                ViewModel.Static.Instellingen.InloopSelectie = false;
            }
        }

        // Event om gekozen waarden voor inloop aangepast te verwijderen te verwijderen uit de tabel.
        private void OppervlakAangepastVerwijderen(object sender, RoutedEventArgs e)
        {
            // IndexOf runs before the null check. With nothing selected it gives -1, but that
            // value is then never used.
            Inloop InloopAangepastItem = InloopAangepastTabel.SelectedItem as Inloop;
            int InloopAangepastIndex = ViewModel.Input.InloopAangepast.IndexOf(InloopAangepastItem);

            if (InloopAangepastTabel.SelectedItem != null)
            {
                // When another row follows the removed one and its TypeOppervlak is blank, it
                // takes the removed row's type, so the type text stays in the list. Example: for
                // rows A "Dak" and B blank, removing A leaves B with "Dak".
                if (!InloopAangepastIndex.Equals(ViewModel.Input.InloopAangepast.Count - 1))
                {
                    Inloop Inloop = ViewModel.Input.InloopAangepast[InloopAangepastIndex + 1];
                    if (string.IsNullOrWhiteSpace(Inloop.TypeOppervlak))
                    {
                        Inloop.TypeOppervlak = InloopAangepastItem.TypeOppervlak;
                    }
                }
                ViewModel.Input.InloopAangepast.RemoveAt(InloopAangepastIndex);

                OppervlakkenAangepastOpslaan();
                OppervlakkenAangepastLaden(SimulatieActief);

                // Besides saving and reloading the surfaces, removal also marks the simulation as
                // changed and saves it.
                SimulatieWijziging(sender, e);
                SimulatieOpslaan(sender, e);

                ViewModel.Static.Instellingen.InloopSelectie = false;
            }
        }

        // Selectie gemaakt met inlopen
        private void InloopSelecteren(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
            // Any change of cell selection marks a runoff row as selected. The create, delete,
            // copy and edit handlers clear the flag after they finish.
            ViewModel.Static.Instellingen.InloopSelectie = true;
        }

        // Event om gekozen waarden voor inloop aangepast te kopieren te kopieren te kopieren 
        private void OppervlakAangepastKopieren(object sender, RoutedEventArgs e)
        {
            // Copies the selected runoff entry into a new Inloop with a unique TypeAfstroming,
            // then re-sorts, saves and reloads as creation does.
            Inloop InloopAangepastKopie1 = InloopAangepastTabel.SelectedItem as Inloop;

            if (InloopAangepastTabel.SelectedItem != null)
            {
                // The copy's runoff type starts at the original's. " kopie" is appended to
                // the type and both descriptions until no existing item has the same runoff type.
                // For example, with "A" and "A kopie" present, the copy becomes "A kopie kopie".
                // Each pass rebuilds the name from the original and appends the suffix n times.
                var InloopKopie = new Inloop() { TypeAfstroming = InloopAangepastKopie1.TypeAfstroming };
                var n = 0;

                // The original is itself in the list, so the first check always matches and the
                // loop runs at least once. That matters because Omschrijving and the name in
                // Parameters[0] are assigned only inside the loop. Only TypeAfstroming is checked
                // for uniqueness, not the description.
                while (ViewModel.Input.InloopAangepast.Where(Parameter => Parameter.TypeAfstroming.Equals(InloopKopie.TypeAfstroming)).FirstOrDefault() != null)
                {
                    n = n + 1;

                    // Type inloop kopie kopie
                    InloopKopie.TypeAfstroming = InloopAangepastKopie1.TypeAfstroming;

                    // Omschrijving kopie kopie
                    InloopKopie.Omschrijving = InloopAangepastKopie1.Omschrijving;
                    InloopKopie.Parameters[0].String = InloopAangepastKopie1.Parameters[0].String;

                    for (int i = 0; i < n; i++)
                    {
                        InloopKopie.TypeAfstroming = InloopKopie.TypeAfstroming + " kopie";
                        InloopKopie.Omschrijving = InloopKopie.Omschrijving + " kopie";
                        InloopKopie.Parameters[0].String = InloopKopie.Parameters[0].String + " kopie";
                    }

                }

                // Index 0 holds the text name copied above, and the remaining parameters copy
                // their Double values one by one. A new Inloop must already hold at least as many
                // parameters as the original, because they are indexed, not added.
                for (int i = 1; i < InloopAangepastKopie1.Parameters.Count; i++)
                {
                    InloopKopie.Parameters[i].Double = InloopAangepastKopie1.Parameters[i].Double;
                }

                ViewModel.Input.InloopAangepast.Add(InloopKopie);

                ObservableCollection<Inloop> Inlopen = new ObservableCollection<Inloop>(ViewModel.Input.InloopAangepast.OrderBy(Parameter => Parameter.Omschrijving));

                ViewModel.Input.InloopAangepast.Clear();

                foreach (Inloop Inloop in Inlopen)
                {
                    ViewModel.Input.InloopAangepast.Add(Inloop);
                }

                OppervlakkenAangepastOpslaan();
                OppervlakkenAangepastLaden(SimulatieActief);

                ViewModel.Static.Instellingen.InloopSelectie = false;
            }
        }

        // Event om gekozen waarden voor inloop aangepast te wijzigen te wijzigen te wijzigen
        private void OppervlakAangepastWijzigen(object sender, RoutedEventArgs e)
        {
            Inloop InloopAangepastWijzig = InloopAangepastTabel.SelectedItem as Inloop;

            if (InloopAangepastTabel.SelectedItem != null)
            {
                // The dialog receives a separate Inloop with the same type, description, name and
                // values, together with the original's list index, so it edits this copy rather
                // than the selected entry.
                Inloop Inloop = new Inloop() { TypeAfstroming = InloopAangepastWijzig.TypeAfstroming };
                Inloop.Omschrijving = InloopAangepastWijzig.Omschrijving;
                Inloop.Parameters[0].String = InloopAangepastWijzig.Parameters[0].String;

                for (int i = 1; i < InloopAangepastWijzig.Parameters.Count; i++)
                {
                    Inloop.Parameters[i].Double = InloopAangepastWijzig.Parameters[i].Double;
                }

                WijzigOppervlak WijzigOppervlak = new WijzigOppervlak(Inloop, ViewModel.Input.InloopAangepast.IndexOf(InloopAangepastWijzig))
                {
                    DataContext = this.DataContext,
                    Owner = this
                };

                bool? Gelukt = WijzigOppervlak.ShowDialog();

                // On an accepted dialog the list is re-sorted by description in place, the
                // surfaces are saved and reloaded, and the simulation is marked changed and saved.
                if (Gelukt.Value)
                {
                    ObservableCollection<Inloop> Inlopen = new ObservableCollection<Inloop>(ViewModel.Input.InloopAangepast.OrderBy(Parameter => Parameter.Omschrijving));

                    ViewModel.Input.InloopAangepast.Clear();

                    foreach (Inloop Inloop3 in Inlopen)
                    {
                        ViewModel.Input.InloopAangepast.Add(Inloop3);
                    }

                    OppervlakkenAangepastOpslaan();
                    OppervlakkenAangepastLaden(SimulatieActief);

                    SimulatieWijziging(sender, e);
                    SimulatieOpslaan(sender, e);

                    ViewModel.Static.Instellingen.InloopSelectie = false;
                }
            }

            
        }

        #endregion

        #region Voorzieningen

        // Event om gekozen waarden voor voorzieningen toe te voegen aan de tabel.
        private void VoorzieningAanmaken(object sender, RoutedEventArgs e)
        {
            // The creation dialog works on the shared DataContext. On acceptance the simulation is
            // marked changed and saved, and the selection flag is cleared.
            NieuwVoorziening NieuwVoorziening = new NieuwVoorziening()
            {
                DataContext = this.DataContext,
                Owner = this,
            };

            if (NieuwVoorziening.ShowDialog().Value)
            {
                SimulatieWijziging(sender, e);
                SimulatieOpslaan(sender, e);

                ViewModel.Static.Instellingen.VoorzieningSelectie = false;
            }
        }

        // Selectie gemaakt met voorzieningen
        private void VoorzieningSelecteren(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
            // Set by any cell selection in the facilities table and cleared after a completed
            // create, edit or delete.
            ViewModel.Static.Instellingen.VoorzieningSelectie = true;
        }

        // Event om de gekozen voorziening te wijzigen.
        private void VoorzieningWijzigen(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no row is selected or the selected item is not a Voorziening.
            Voorziening VoorzieningSelectie = VoorzieningenTabel.SelectedItem as Voorziening;
            if (VoorzieningSelectie == null)
            {
                return;
            }

            // The window edits a copy with copies of the parameters, so cancelling leaves the
            // facility as it was; on success the window puts the copy at the same index.
            Voorziening VoorzieningKopie = VoorzieningSelectie.Clone() as Voorziening;
            // Each parameter becomes a new Parameter with its eleven listed properties copied, so
            // edits to the copy do not reach the original's parameter objects.
            VoorzieningKopie.Parameters = new ObservableCollection<Parameter>(VoorzieningSelectie.Parameters.Select(Parameter => new Parameter()
            {
                Naam = Parameter.Naam,
                Code = Parameter.Code,
                Omschrijving = Parameter.Omschrijving,
                String = Parameter.String,
                Double = Parameter.Double,
                Bool = Parameter.Bool,
                Int = Parameter.Int,
                Actief = Parameter.Actief,
                Zichtbaar = Parameter.Zichtbaar,
                Opslaan = Parameter.Opslaan,
                Optioneel = Parameter.Optioneel
            }));
            // The index is taken before the dialog opens. It is given to the dialog and later used
            // to find the paired data entry.
            int VoorzieningIndex = ViewModel.Input.Voorzieningen.IndexOf(VoorzieningSelectie);

            WijzigVoorziening WijzigVoorziening = new WijzigVoorziening(VoorzieningKopie, VoorzieningIndex)
            {
                DataContext = this.DataContext,
                Owner = this
            };

            if (WijzigVoorziening.ShowDialog().Value)
            {
                // The paired data entry keeps the facility's name, as VoorzieningKopieren does.
                ResultaatParameter Omschrijving = ViewModel.Input.VoorzieningGegevens[VoorzieningIndex].Gegevens.Where(Parameter => Parameter.Naam.Equals("omschrijving")).FirstOrDefault();
                // Without an "omschrijving" entry the name update is skipped. The new name is
                // taken from the edited copy.
                if (Omschrijving != null)
                {
                    Omschrijving.String = VoorzieningKopie.Omschrijving;
                }

                SimulatieWijziging(sender, e);
                SimulatieOpslaan(sender, e);

                ViewModel.Static.Instellingen.VoorzieningSelectie = false;
            }
        }

        // Event om de gekozen voorziening te verwijderen.
        private async void VoorzieningVerwijderen(object sender, RoutedEventArgs e)
        {
            // As an async void event handler, this returns to its caller at the await, and the
            // rest runs once the user answers.
            Voorziening VoorzieningSelectie = VoorzieningenTabel.SelectedItem as Voorziening;
            if (VoorzieningSelectie == null)
            {
                return;
            }

            // Only an affirmative answer continues; any other result leaves every list unchanged.
            MessageDialogResult Verwijderen = await ShowMessage("VOORZIENING VERWIJDEREN", "Wilt u \"" + VoorzieningSelectie.Omschrijving + "\" verwijderen?", MessageDialogStyle.AffirmativeAndNegative);
            if (!Verwijderen.Equals(MessageDialogResult.Affirmative))
            {
                return;
            }

            // Voorzieningen and VoorzieningGegevens are parallel lists and lose the same index.
            int VoorzieningIndex = ViewModel.Input.Voorzieningen.IndexOf(VoorzieningSelectie);
            // The index is read before removal, because after RemoveAt the selected facility is no
            // longer in the list.
            ViewModel.Input.Voorzieningen.RemoveAt(VoorzieningIndex);
            ViewModel.Input.VoorzieningGegevens.RemoveAt(VoorzieningIndex);

            // Surfaces and destinations refer to a facility by its index. The facility's own
            // standard surfaces go with it, and every higher index moves down by one. A
            // destination that was the removed facility becomes the facility's own index, which
            // means no destination.
            foreach (Oppervlak Oppervlak in ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Voorziening.Equals(VoorzieningIndex)).ToList())
            {
                // ToList takes a snapshot, so removing from Oppervlakken does not disturb the
                // enumeration.
                ViewModel.Input.Oppervlakken.Remove(Oppervlak);
            }
            // Only surfaces above the removed index are shifted down, in both the standard and the
            // custom list.
            foreach (Oppervlak Oppervlak in ViewModel.Input.Oppervlakken.Concat(ViewModel.Input.OppervlakkenAangepast).Where(Parameter => Parameter.Voorziening > VoorzieningIndex))
            {
                Oppervlak.Voorziening -= 1;
            }
            foreach (Voorziening Voorziening in ViewModel.Input.Voorzieningen)
            {
                // Destination parameters are the seven listed names that have a value. IndexOf
                // here gives the facility's index after removal. Example: after removing index 2,
                // a facility now at 1 with "led" 2 gets 1, and one with "wos" 3 gets 2.
                foreach (Parameter Bestemming in Voorziening.Parameters.Where(Parameter => new string[] { "led", "led2", "drl", "drl2", "drl3", "ovl", "wos" }.Contains(Parameter.Naam) && Parameter.Int.HasValue))
                {
                    if (Bestemming.Int.Value.Equals(VoorzieningIndex))
                    {
                        Bestemming.Int = ViewModel.Input.Voorzieningen.IndexOf(Voorziening);
                    }
                    else if (Bestemming.Int.Value > VoorzieningIndex)
                    {
                        Bestemming.Int -= 1;
                    }
                }
            }

            // Marks the simulation changed and saves it, as the create and edit handlers do.
            SimulatieWijziging(sender, e);
            SimulatieOpslaan(sender, e);

            ViewModel.Static.Instellingen.VoorzieningSelectie = false;
        }

        #endregion
    }
}
