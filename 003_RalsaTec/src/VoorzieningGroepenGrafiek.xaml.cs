/*
 * Draws a stacked bar chart of per-group results on the Grafiek canvas, one column per entry in
 * the VoorzieningGroepen of the result set at index ResultaatNummer. GrafiekLoaded caches the view
 * model from DataContext. After that, a size change, or an Updaten call while UpToDate is false,
 * runs Tekenen, which clears the canvas and rebuilds it. Tekenen first finds a vertical maximum in
 * a mode chosen from the graph settings and colours the enclosing GroupBox for that mode. It then
 * lays out equal-width columns and stacks one rectangle per chart parameter on each, with a
 * tooltip giving the volume and often a depth in millimetres. Drawing happens only while
 * ResultaatNummer matches the result number in the view model's result settings.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;
using MahApps.Metro.Controls;
using Microsoft.CSharp.RuntimeBinder;
using Xceed.Wpf.Toolkit;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for VoorzieningGroepenGrafiek.xaml
    /// </summary>
    public partial class VoorzieningGroepenGrafiek : UserControl
    {
        /// <summary>
        /// Registered with a default of 0, so a control whose ResultaatNummer is never set draws
        /// the first entry of ResultatenCollectie, scales it by ReeksResultaatAs and reads
        /// parameters straight from each group's Resultaten rather than from a time step.
        /// </summary>
        public static readonly DependencyProperty ResultaatNummerProperty =
            DependencyProperty.Register("ResultaatNummer",
                typeof (int),
                typeof (VoorzieningGroepenGrafiek),
                new PropertyMetadata(0));

        /// <summary>
        /// Tekenen uses this value as the index into ResultatenCollectie and to choose the scaling
        /// settings: ReeksResultaatAs for 0, ResultaatAs for anything above 0.
        /// </summary>
        public int ResultaatNummer
        {
            get { return (int) GetValue(ResultaatNummerProperty); }
            set
            {
                SetValue(ResultaatNummerProperty, value);

                // WPF bindings and styles write the dependency property through SetValue directly
                // and bypass this setter, so PropertyChanged fires only when code assigns the
                // property through this wrapper.
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ResultaatNummer"));
            }
        }

        public VoorzieningGroepenGrafiek()
        {
            // In design mode the constructor returns before InitializeComponent, so the named
            // parts such as Grafiek and ScrollViewer are not created in the designer.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            InitializeComponent();
        }

        /// <summary>
        /// Cached from DataContext by GrafiekLoaded. While it is null, Tekenen does nothing, so a
        /// draw requested before the Loaded handler has run has no effect.
        /// </summary>
        private ViewModel ViewModel;
        private MainWindow MainWindow;
        /// <summary>
        /// Public flag read by Updaten: a false value makes the next Updaten call redraw. Tekenen
        /// sets it to true as soon as the result-number checks pass, even if the viewport then
        /// turns out to have no size yet.
        /// </summary>
        public bool UpToDate = true;

        /// <summary>
        /// Raised only by the ResultaatNummer setter, with that property name as its argument.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handler with the Loaded signature. Both casts use as, so a DataContext that is not a
        /// ViewModel, or a host window that is not a MainWindow, leaves the field null instead of
        /// throwing.
        /// </summary>
        private void GrafiekLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel = DataContext as ViewModel;
            MainWindow = Window.GetWindow(this) as MainWindow;
        }

        /// <summary>
        /// Handler with the SizeChanged signature. Every resize redraws, because column widths and
        /// bar heights are computed from the ScrollViewer's current ActualWidth and ActualHeight.
        /// </summary>
        private void GrafiekTekenen(object sender, SizeChangedEventArgs e)
        {
            Tekenen();
        }

        /// <summary>
        /// Redraws only when UpToDate is false, so callers can ask for a refresh without rebuilding
        /// a chart that is already current.
        /// </summary>
        public void Updaten()
        {
            if (UpToDate == false) Tekenen();
        }

        /// <summary>
        /// Rebuilds the whole chart in one pass: clear the canvas, find the vertical maximum, size
        /// the columns, then add a number label and stacked rectangles for each group. Nothing
        /// carries over between passes except UpToDate, the canvas width and the GroupBox colours.
        /// </summary>
        public void Tekenen()
        {
            // Any NullReferenceException or ArgumentException thrown anywhere in the pass is
            // caught and ignored by the catch blocks at the end. The canvas then keeps whatever
            // children had been added up to that point.
            try
            {
                if (ViewModel != null)
                {
                    // Draws only when this control's ResultaatNummer equals the result number
                    // chosen in the view model's settings and is not -1. Otherwise the canvas
                    // keeps its previous content and UpToDate keeps its value.
                    if (ViewModel.Input.ResultaatInstellingen.ResultaatNummer.Equals(ResultaatNummer))
                        if (!ResultaatNummer.Equals(-1))
                        {
                            // Set before the size check, so a pass made while the viewport is
                            // still zero-sized counts as current, and a later Updaten call will
                            // not redraw until something sets the flag back to false.
                            UpToDate = true;
                            Canvas grafiek = Grafiek;
                            // Cleared before the size check as well, so a zero-sized viewport ends
                            // the pass with an empty canvas.
                            grafiek.Children.Clear();

                            // The ScrollViewer's viewport, not the canvas, sets the available
                            // space. The canvas can grow wider than the viewport when the columns
                            // reach their minimum width.
                            double breedte = ScrollViewer.ActualWidth;
                            double hoogte = ScrollViewer.ActualHeight;

                            // ActualWidth and ActualHeight are 0 until layout has run, so drawing
                            // waits for a measured viewport.
                            if (breedte > 0 && hoogte > 0)
                            {
                                // Left edge of the next column on the canvas. It advances only
                                // after a group has actually been drawn.
                                double linker = 0;

                                // debiet is the running total of positive values stacked in the
                                // current column, and maximum is the value that maps to the full
                                // bar height. maximumcumulatief holds one result set's sum in the
                                // cross-set mode.
                                double debiet = 0,
                                       maximum = 0,
                                       maximumcumulatief = 0,
                                       breedtegrafieken = 0,
                                       hoogtegrafieken = 0;

                                // Parameter name summed in the modes that add up every group
                                // together with its Oppervlakken.
                                String ReferentieParameter = "Inl.nsl";

                                // Parameter name whose per-group value, plus the absolute Bal.dif,
                                // is compared to find the tallest single column.
                                String ReeksReferentieParameter = "Vrz.in";

                                // The groups of the result set at index ResultaatNummer. A null
                                // collection leaves the canvas empty; an empty one shows the
                                // message label further down.
                                ObservableCollection<VoorzieningResultaat> VoorzieningGroepenResultaten =
                                    ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen;
                                if (VoorzieningGroepenResultaten != null)
                                {
                                    if (VoorzieningGroepenResultaten.Count > 0)
                                    {
                                        // Result number 0 is scaled by ReeksResultaatAs and every
                                        // higher number by ResultaatAs. A setting value outside
                                        // the handled cases leaves maximum at 0.
                                        if (ResultaatNummer > 0)
                                        {
                                            // Three modes: 0 scales to the tallest single group, 1
                                            // to the sum over all groups of this result set, and 2
                                            // to the largest such sum over all result sets, which
                                            // gives different result sets one shared scale.
                                            switch (ViewModel.Static.GrafiekInstellingen.ResultaatAs)
                                            {
                                                case 0:
                                                    // Recolours the surrounding GroupBox, found as the
                                                    // parent of this control's parent Grid, with a
                                                    // background and border brush fixed for each mode.
                                                    // If the control sits in any other layout, the
                                                    // colour step is skipped and drawing continues.
                                                    if (Parent is Grid &&
                                                        (Parent as Grid).Parent is GroupBox)
                                                    {
                                                        ((Parent as Grid).Parent as GroupBox).Background =
                                                            (SolidColorBrush)
                                                            new BrushConverter().ConvertFrom("#CC4F81BD");
                                                        ((Parent as Grid).Parent as GroupBox).BorderBrush =
                                                            (SolidColorBrush)
                                                            new BrushConverter().ConvertFrom("#CC4F81BD");
                                                    }

                                                    // Mode 0: maximum becomes the largest value, over
                                                    // all groups, of Vrz.in plus the absolute Bal.dif
                                                    // when that parameter exists. Example: groups with
                                                    // (Vrz.in 4, Bal.dif −1) and (Vrz.in 6, no Bal.dif)
                                                    // give 5 and 6, so maximum is 6.
                                                    foreach (VoorzieningResultaat resultaat in
                                                        VoorzieningGroepenResultaten)
                                                    {
                                                        // A group without a Vrz.in parameter is left out of
                                                        // the maximum entirely, even if it carries Bal.dif.
                                                        if (
                                                            resultaat.Resultaten.Where(
                                                                Parameter =>
                                                                    Parameter.Naam.Equals(ReeksReferentieParameter))
                                                                .FirstOrDefault() != null)
                                                        {
                                                            // The absolute value is added, so a negative Bal.dif
                                                            // still raises the column's height rather than
                                                            // lowering it.
                                                            if (
                                                                resultaat.Resultaten.Where(
                                                                    Parameter => Parameter.Naam.Equals("Bal.dif"))
                                                                    .FirstOrDefault() != null)
                                                            {
                                                                if (
                                                                    resultaat.Resultaten.Where(
                                                                        Parameter =>
                                                                            Parameter.Naam.Equals(
                                                                                ReeksReferentieParameter))
                                                                        .FirstOrDefault().Double.Value +
                                                                    Math.Abs(
                                                                        resultaat.Resultaten.Where(
                                                                            Parameter =>
                                                                                Parameter.Naam.Equals("Bal.dif"))
                                                                            .FirstOrDefault().Double.Value) > maximum)
                                                                    maximum =
                                                                        resultaat.Resultaten.Where(
                                                                            Parameter =>
                                                                                Parameter.Naam.Equals(
                                                                                    ReeksReferentieParameter))
                                                                            .FirstOrDefault().Double.Value +
                                                                        Math.Abs(
                                                                            resultaat.Resultaten.Where(
                                                                                Parameter =>
                                                                                    Parameter.Naam.Equals("Bal.dif"))
                                                                                .FirstOrDefault().Double.Value);
                                                            }
                                                            else
                                                            {
                                                                // Without Bal.dif, Vrz.in alone is compared against
                                                                // the current maximum.
                                                                if (
                                                                    resultaat.Resultaten.Where(
                                                                        Parameter =>
                                                                            Parameter.Naam.Equals(
                                                                                ReeksReferentieParameter))
                                                                        .FirstOrDefault().Double.Value > maximum)
                                                                    maximum =
                                                                        resultaat.Resultaten.Where(
                                                                            Parameter =>
                                                                                Parameter.Naam.Equals(
                                                                                    ReeksReferentieParameter))
                                                                            .FirstOrDefault().Double.Value;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                // Mode 1 adds up rather than compares, so maximum
                                                // becomes the total over all groups of this result
                                                // set, including their Oppervlakken.
                                                case 1:
                                                    // Same GroupBox recolouring as in mode 0, with this
                                                    // mode's own brush.
                                                    if (Parent is Grid &&
                                                        (Parent as Grid).Parent is GroupBox)
                                                    {
                                                        ((Parent as Grid).Parent as GroupBox).Background =
                                                            (SolidColorBrush)
                                                            new BrushConverter().ConvertFrom("#CC60A917");
                                                        ((Parent as Grid).Parent as GroupBox).BorderBrush =
                                                            (SolidColorBrush)
                                                            new BrushConverter().ConvertFrom("#CC60A917");
                                                    }

                                                    // For each group the code adds: Inl.nsl from the
                                                    // last TijdVerloop entry, the absolute Bal.dif from
                                                    // the group's own Resultaten, and Inl.nsl from the
                                                    // last TijdVerloop entry of each Oppervlak. Example:
                                                    // a group with Inl.nsl 3, Bal.dif −2 and two
                                                    // Oppervlakken holding 1 and 4 adds 3 + 2 + 1 + 4 =
                                                    // 10.
                                                    foreach (VoorzieningResultaat resultaat in
                                                        VoorzieningGroepenResultaten)
                                                    {
                                                        if (
                                                            resultaat.TijdVerloop.LastOrDefault().Resultaten.Where(
                                                                Parameter =>
                                                                    Parameter.Naam.Equals(ReferentieParameter))
                                                                .FirstOrDefault() != null)
                                                        {
                                                            maximum += resultaat.TijdVerloop.LastOrDefault().Resultaten
                                                                .Where(Parameter => Parameter.Naam.Equals(ReferentieParameter))
                                                                .FirstOrDefault().Double.Value;
                                                            // Bal.dif is added only when the group also has
                                                            // Inl.nsl at its last time step. It is read from the
                                                            // group's overall Resultaten, not from that time
                                                            // step.
                                                            if (
                                                                resultaat.Resultaten.Where(
                                                                    Parameter => Parameter.Naam.Equals("Bal.dif"))
                                                                    .FirstOrDefault() != null)
                                                                maximum += Math.Abs(resultaat.Resultaten.Where(Parameter => Parameter.Naam.Equals("Bal.dif"))
                                                                        .FirstOrDefault().Double.Value);
                                                        }

                                                        // The Oppervlakken are added whether or not the
                                                        // group itself had Inl.nsl.
                                                        foreach (
                                                            Resultaat oppervlak in
                                                            resultaat.Oppervlakken
                                                            )
                                                        {
                                                            // An Oppervlak without Inl.nsl at its last time step
                                                            // adds nothing.
                                                            if (
                                                                oppervlak.TijdVerloop.LastOrDefault().Resultaten.Where(
                                                                    Parameter =>
                                                                        Parameter.Naam.Equals(ReferentieParameter))
                                                                    .FirstOrDefault() != null)
                                                                maximum +=
                                                                    oppervlak.TijdVerloop.LastOrDefault().Resultaten
                                                                        .Where(
                                                                            Parameter =>
                                                                                Parameter.Naam.Equals(
                                                                                    ReferentieParameter))
                                                                        .FirstOrDefault().Double.Value;
                                                        }
                                                    }
                                                    break;
                                                // Mode 2 computes the mode 1 style sum for every
                                                // result set and keeps the largest, so the columns
                                                // of different result sets are drawn to the same
                                                // scale.
                                                case 2:
                                                    // Same GroupBox recolouring as in the other modes,
                                                    // with this mode's own brush.
                                                    if (Parent is Grid &&
                                                        (Parent as Grid).Parent is GroupBox)
                                                    {
                                                        ((Parent as Grid).Parent as GroupBox).Background =
                                                            (SolidColorBrush)new BrushConverter().ConvertFrom("#CCE51400");
                                                        ((Parent as Grid).Parent as GroupBox).BorderBrush =
                                                            (SolidColorBrush)new BrushConverter().ConvertFrom("#CCE51400");
                                                    }

                                                    // Result sets whose Code is "n" are skipped. This
                                                    // loop walks each set's Voorzieningen rather than
                                                    // the VoorzieningGroepen used by the other modes.
                                                    foreach (Resultaten resultaten in ViewModel.Input.ResultatenCollectie.Where(Parameter => !Parameter.Code.Equals("n")))
                                                    {
                                                        // Reset for each result set, so each set's sum is
                                                        // compared to maximum on its own instead of being
                                                        // added across sets. Example: sets summing to 8 and
                                                        // 12 give maximum 12.
                                                        maximumcumulatief = 0;
                                                        // Each Voorziening contributes three things: Inl.nsl
                                                        // at its last time step, its absolute Bal.dif when
                                                        // it has that Inl.nsl, and Inl.nsl at the last time
                                                        // step of each of its Oppervlakken.
                                                        foreach (VoorzieningResultaat resultaat in resultaten.Voorzieningen)
                                                        {
                                                            if (
                                                                resultaat.TijdVerloop.LastOrDefault().Resultaten.Where(
                                                                    Parameter =>
                                                                        Parameter.Naam.Equals(ReferentieParameter))
                                                                    .FirstOrDefault() != null)
                                                            {
                                                                maximumcumulatief +=
                                                                    resultaat.TijdVerloop.LastOrDefault().Resultaten
                                                                        .Where(
                                                                            Parameter =>
                                                                                Parameter.Naam.Equals(
                                                                                    ReferentieParameter))
                                                                        .FirstOrDefault().Double.Value;
                                                                if (
                                                                    resultaat.Resultaten.Where(
                                                                        Parameter => Parameter.Naam.Equals("Bal.dif"))
                                                                        .FirstOrDefault() != null)
                                                                    maximumcumulatief +=
                                                                        Math.Abs(resultaat.Resultaten.Where(
                                                                            Parameter =>
                                                                                Parameter.Naam.Equals("Bal.dif"))
                                                                            .FirstOrDefault().Double.Value);
                                                            }
                                                                
                                                            foreach (
                                                                Resultaat oppervlak in
                                                                resultaat.Oppervlakken
                                                                )
                                                            {
                                                                if (
                                                                    oppervlak.TijdVerloop.LastOrDefault().Resultaten
                                                                        .Where(
                                                                            Parameter =>
                                                                                Parameter.Naam.Equals(
                                                                                    ReferentieParameter))
                                                                        .FirstOrDefault() != null)
                                                                    maximumcumulatief +=
                                                                        oppervlak.TijdVerloop.LastOrDefault()
                                                                            .Resultaten
                                                                            .Where(
                                                                                Parameter =>
                                                                                    Parameter.Naam.Equals(
                                                                                        ReferentieParameter))
                                                                            .FirstOrDefault().Double.Value;
                                                            }
                                                        }
                                                            
                                                        // Only the largest set sum is kept. Since maximum
                                                        // starts at 0, any positive sum replaces it.
                                                        if (maximumcumulatief > maximum)
                                                            maximum = maximumcumulatief;
                                                    }
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // Result number 0 offers two modes: 0 for the tallest
                                            // single group and 1 for the total over all groups.
                                            switch (ViewModel.Static.GrafiekInstellingen.ReeksResultaatAs)
                                            {
                                                case 0:
                                                    // Same GroupBox recolouring as in the ResultaatAs
                                                    // modes; this case shares its brush with ResultaatAs
                                                    // mode 0.
                                                    if (Parent is Grid &&
                                                        (Parent as Grid).Parent is GroupBox)
                                                    {
                                                        ((Parent as Grid).Parent as GroupBox).Background =
                                                            (SolidColorBrush)
                                                            new BrushConverter().ConvertFrom("#CC4F81BD");
                                                        ((Parent as Grid).Parent as GroupBox).BorderBrush =
                                                            (SolidColorBrush)
                                                            new BrushConverter().ConvertFrom("#CC4F81BD");
                                                    }

                                                    // Same rule as ResultaatAs mode 0: the largest
                                                    // Vrz.in plus absolute Bal.dif over the groups of
                                                    // this result set.
                                                    foreach (VoorzieningResultaat resultaat in
                                                        VoorzieningGroepenResultaten)
                                                    {
                                                        if (
                                                            resultaat.Resultaten.Where(
                                                                Parameter =>
                                                                    Parameter.Naam.Equals(ReeksReferentieParameter))
                                                                .FirstOrDefault() != null)
                                                        {
                                                            // A negative Bal.dif still raises the candidate
                                                            // value, because its absolute value is added.
                                                            if (
                                                                resultaat.Resultaten.Where(
                                                                    Parameter => Parameter.Naam.Equals("Bal.dif"))
                                                                    .FirstOrDefault() != null)
                                                            {
                                                                if (
                                                                    resultaat.Resultaten.Where(
                                                                        Parameter =>
                                                                            Parameter.Naam.Equals(
                                                                                ReeksReferentieParameter))
                                                                        .FirstOrDefault().Double.Value +
                                                                    Math.Abs(
                                                                        resultaat.Resultaten.Where(
                                                                            Parameter =>
                                                                                Parameter.Naam.Equals("Bal.dif"))
                                                                            .FirstOrDefault().Double.Value) > maximum)
                                                                    maximum =
                                                                        resultaat.Resultaten.Where(
                                                                            Parameter =>
                                                                                Parameter.Naam.Equals(
                                                                                    ReeksReferentieParameter))
                                                                            .FirstOrDefault().Double.Value +
                                                                        Math.Abs(
                                                                            resultaat.Resultaten.Where(
                                                                                Parameter =>
                                                                                    Parameter.Naam.Equals("Bal.dif"))
                                                                                .FirstOrDefault().Double.Value);
                                                            }
                                                            else
                                                            {
                                                                if (
                                                                    resultaat.Resultaten.Where(
                                                                        Parameter =>
                                                                            Parameter.Naam.Equals(
                                                                                ReeksReferentieParameter))
                                                                        .FirstOrDefault().Double.Value > maximum)
                                                                    maximum =
                                                                        resultaat.Resultaten.Where(
                                                                            Parameter =>
                                                                                Parameter.Naam.Equals(
                                                                                    ReeksReferentieParameter))
                                                                            .FirstOrDefault().Double.Value;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case 1:
                                                    // Same GroupBox recolouring, sharing its brush with
                                                    // ResultaatAs mode 1.
                                                    if (Parent is Grid &&
                                                        (Parent as Grid).Parent is GroupBox)
                                                    {
                                                        ((Parent as Grid).Parent as GroupBox).Background =
                                                            (SolidColorBrush)
                                                            new BrushConverter().ConvertFrom("#CC60A917");
                                                        ((Parent as Grid).Parent as GroupBox).BorderBrush =
                                                            (SolidColorBrush)
                                                            new BrushConverter().ConvertFrom("#CC60A917");
                                                    }

                                                    // Like ResultaatAs mode 1, except that every value
                                                    // comes from the group's and each Oppervlak's own
                                                    // Resultaten instead of the last TijdVerloop entry.
                                                    foreach (VoorzieningResultaat resultaat in
                                                        VoorzieningGroepenResultaten)
                                                    {
                                                        // A group without Inl.nsl adds nothing itself, but
                                                        // its Oppervlakken below are still counted.
                                                        if (
                                                            resultaat.Resultaten.Where(
                                                                Parameter =>
                                                                    Parameter.Naam.Equals(ReferentieParameter))
                                                                .FirstOrDefault() != null)
                                                        {
                                                            maximum +=
                                                                resultaat.Resultaten.Where(
                                                                    Parameter =>
                                                                        Parameter.Naam.Equals(ReferentieParameter))
                                                                    .FirstOrDefault().Double.Value;
                                                            // Bal.dif counts only for groups that have Inl.nsl,
                                                            // and only as an absolute value.
                                                            if (
                                                                resultaat.Resultaten.Where(
                                                                    Parameter => Parameter.Naam.Equals("Bal.dif"))
                                                                    .FirstOrDefault() != null)
                                                                    maximum +=
                                                                        Math.Abs(resultaat.Resultaten.Where(
                                                                            Parameter =>
                                                                                Parameter.Naam.Equals("Bal.dif"))
                                                                            .FirstOrDefault().Double.Value);
                                                        }

                                                        foreach (
                                                            Resultaat oppervlak in
                                                            resultaat.Oppervlakken
                                                            )
                                                        {
                                                            // An Oppervlak without Inl.nsl in its Resultaten
                                                            // adds nothing.
                                                            if (
                                                                oppervlak.Resultaten.Where(
                                                                    Parameter =>
                                                                        Parameter.Naam.Equals(ReferentieParameter))
                                                                    .FirstOrDefault() != null)
                                                                maximum +=
                                                                    oppervlak.Resultaten.Where(
                                                                        Parameter =>
                                                                            Parameter.Naam.Equals(ReferentieParameter))
                                                                        .FirstOrDefault().Double.Value;
                                                        }
                                                    }
                                                    break;
                                            }
                                        }

                                        // breedte is the horizontal extent. Each bar gets an equal
                                        // share of it after 5 px gaps between neighbours. Example:
                                        // 500 px and 4 groups give (500 − 3·5)/4 = 121.25.
                                        breedtegrafieken = (breedte - (VoorzieningGroepenResultaten.Count - 1)*5)/
                                                           VoorzieningGroepenResultaten.Count;

                                        // Columns never get narrower than 30 px; below that, the
                                        // canvas is widened past the viewport so the ScrollViewer
                                        // can scroll. Example: 100 px and 5 groups give (100 −
                                        // 20)/5 = 16, so each column becomes 30 px and the canvas
                                        // 5·30 + 4·5 = 170 px wide.
                                        if (breedtegrafieken <= 30)
                                        {
                                            breedtegrafieken = 30;
                                            // The widened width counts 30 px per column plus the 5
                                            // px gaps between neighbours, matching how linker
                                            // advances.
                                            Grafiek.Width = breedtegrafieken*VoorzieningGroepenResultaten.Count +
                                                            (VoorzieningGroepenResultaten.Count - 1)*5;
                                        }
                                        else
                                        {
                                            // Otherwise the canvas matches the viewport width,
                                            // which also undoes any widening left by an earlier
                                            // pass with a narrower viewport.
                                            Grafiek.Width = ScrollViewer.ActualWidth;
                                        }

                                        // Each group produces one column: a number label at the
                                        // bottom and one rectangle for each chart parameter that
                                        // has a positive value.
                                        foreach (VoorzieningResultaat VoorzieningGroepResultaat in VoorzieningGroepenResultaten)
                                        {
                                            // The group's Voorzieningen are found by matching
                                            // Groep.Omschrijving to the String of the third entry
                                            // in the group's Resultaten. The first match supplies
                                            // every Voorziening parameter used below.
                                            Voorziening EersteVoorziening =
     ViewModel.Input.Voorzieningen.Where(
         Parameter => Parameter.Groep.Omschrijving.Equals(VoorzieningGroepResultaat.Resultaten[2].String))
         .FirstOrDefault();
                                            // Both lookups use the same filter, so either both
                                            // find a Voorziening or neither does.
                                            Voorziening LaatsteVoorziening =
                                                ViewModel.Input.Voorzieningen.Where(
                                                    Parameter =>
                                                        Parameter.Groep.Omschrijving.Equals(
                                                            VoorzieningGroepResultaat.Resultaten[2].String)).LastOrDefault();

                                            // A group with no matching Voorziening draws nothing
                                            // and linker does not advance. The next group then
                                            // takes its slot, leaving unused width at the right of
                                            // the canvas.
                                            if ((EersteVoorziening != null) && (LaatsteVoorziening != null))
                                            {
                                                // Reference area from ref_opp, parsed with the
                                                // invariant culture. It stays 0 when the parameter
                                                // is missing or its text does not parse, and it is
                                                // the divisor for the depth in the two fallback
                                                // tooltip forms.
                                                double aaneengesloten = 0;

                                                 if (
                                                     EersteVoorziening.Parameters.Where(
                                                         Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault() !=
                                                     null)
                                                     double.TryParse(EersteVoorziening.Parameters.Where(
                                                         Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double,
                                                         NumberStyles.Any, CultureInfo.InvariantCulture,
                                                         out aaneengesloten);
                                                // Reset for each column, so stacking starts from the
                                                // base of every group.
                                                debiet = 0;

                                                // The label shows the integer of the group's #
                                                // parameter. Its 25 px height is the same band that
                                                // the bars start above and that is subtracted from
                                                // hoogte when scaling.
                                                Label reeks = new Label()
                                                {
                                                    Width = breedtegrafieken,
                                                    Height = 25,
                                                    HorizontalContentAlignment = HorizontalAlignment.Center,
                                                    HorizontalAlignment = HorizontalAlignment.Left,
                                                    VerticalAlignment = VerticalAlignment.Bottom,
                                                    Content = VoorzieningGroepResultaat.Resultaten.Where(Parameter => Parameter.Naam == "#").FirstOrDefault().Int.Value.ToString(),
                                                };
                                                // Placed at the column's left edge on the canvas
                                                // bottom, under where the bars begin.
                                                Canvas.SetLeft(reeks, linker);
                                                Canvas.SetBottom(reeks, 0);
                                                grafiek.Children.Add(reeks);

                                                // Only chart parameters flagged Voorziening are
                                                // drawn, in the order of BalansGrafiekParameters;
                                                // that order decides both the stacking and the
                                                // z-order.
                                                foreach (GrafiekParameter grafiekparameter in ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Voorziening))
                                                {
                                                    ResultaatParameter parameter = null;
                                                    // Result number 0 reads the group's own Resultaten.
                                                    // Any other number reads the TijdVerloop entry at
                                                    // the Tijdstip index chosen in the result settings.
                                                    if (ResultaatNummer.Equals(0))
                                                    {
                                                        parameter =
                                                            VoorzieningGroepResultaat.Resultaten.Where(
                                                                Parameter => Parameter.Naam.Equals(grafiekparameter.Naam)).FirstOrDefault();
                                                    }
                                                    else
                                                    {
                                                        parameter =
                                                            VoorzieningGroepResultaat.TijdVerloop[
                                                                ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(
                                                                    Parameter =>
                                                                        Parameter.Naam.Equals(grafiekparameter.Naam)).FirstOrDefault();
                                                    }

                                                    // A chart parameter missing from this group adds no
                                                    // bar and leaves debiet unchanged.
                                                    if (parameter != null)
                                                    {
                                                        // Zero and negative values draw nothing and are not
                                                        // added to debiet, so only positive amounts stack.
                                                        if (parameter.Double.Value > 0)
                                                        {
                                                            debiet += parameter.Double.Value;
                                                            // The height comes from the running total, not from
                                                            // this parameter alone, and it is scaled to the bar
                                                            // area above the 25 px label row. Example: values 2
                                                            // and 3, maximum 10, hoogte 325 give heights
                                                            // (2/10)·300 = 60 and (5/10)·300 = 150.
                                                            hoogtegrafieken = (debiet/maximum)*(hoogte - 25);

                                                            // Tooltip text: every branch shows the value in m³
                                                            // rounded to 2 decimals away from zero, and most add
                                                            // a depth in mm derived from the first Voorziening's
                                                            // parameters.
                                                            String message = string.Empty;

                                                            // HoogteRelatie selects the depth over afv_opp.
                                                            // Otherwise the depth comes from the element
                                                            // geometry, the porosity or the reference area, in
                                                            // that order of preference.
                                                            if (EersteVoorziening.Onderdeel.HoogteRelatie)
                                                            {
                                                                // Vrz.brg_sys shows only the volume, with no depth.
                                                                if (grafiekparameter.Naam.Equals("Vrz.brg_sys"))
                                                                {
                                                                    message = grafiekparameter.Omschrijving + ": " +
                                                                              Math.Round(parameter.Double.Value, 2,
                                                                                  MidpointRounding.AwayFromZero) + " m³";
                                                                }
                                                                else
                                                                {
                                                                    // Depth over afv_opp is value / area · 1000.
                                                                    // Example: 12 m³ over 400 gives 30 mm. Without
                                                                    // afv_opp, only the volume is shown.
                                                                    if (
                                                                EersteVoorziening.Parameters.Where(
                                                                    Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault() != null)
                                                                    {
                                                                        double AfvoerOppervlak = 0;
                                                                        // Parsed with the invariant culture; text that does
                                                                        // not parse leaves AfvoerOppervlak at 0.
                                                                        double.TryParse(
                                                                     EersteVoorziening.Parameters.Where(
                                                                         Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any,
                                                                     CultureInfo.InvariantCulture, out AfvoerOppervlak);
                                                                        message = grafiekparameter.Omschrijving + ": " + Math.Round(parameter.Double.Value, 2, MidpointRounding.AwayFromZero) + " m³" + " (" + Math.Round(parameter.Double.Value / AfvoerOppervlak * 1000, 2, MidpointRounding.AwayFromZero) + " mm)";
                                                                    }
                                                                    else
                                                                    { 
                                                                        message = grafiekparameter.Omschrijving + ": " + Math.Round(parameter.Double.Value, 2, MidpointRounding.AwayFromZero) + " m³";
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // When all four geometry parameters are present, the
                                                                // depth is found from the stored volume by solving a
                                                                // quadratic. This branch takes precedence over
                                                                // elm_por and ref_opp.
                                                                if (EersteVoorziening.Parameters.Where(Parameter => Parameter.Naam == "afl_tal").FirstOrDefault() != null
                                                                    && EersteVoorziening.Parameters.Where(Parameter => Parameter.Naam == "afr_tal").FirstOrDefault() != null
                                                                    && EersteVoorziening.Parameters.Where(Parameter => Parameter.Naam == "elm_len").FirstOrDefault() != null
                                                                    && EersteVoorziening.Parameters.Where(Parameter => Parameter.Naam == "elm_bre").FirstOrDefault() != null)
                                                                {
                                                                    double foppervlak = 0;
                                                                    // foppervlak is read from elm_len. The next three
                                                                    // parses pair elm_bre with fbinnenlengte, afl_tal
                                                                    // with fbinnenbreedte and afr_tal with
                                                                    // fbinnenhoogte, and the formula below uses these
                                                                    // variables as named here.
                                                                    double.TryParse(EersteVoorziening.Parameters.Where(Parameter => Parameter.Naam == "elm_len").FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out foppervlak);

                                                                    double fbinnenlengte = 0;
                                                                    double.TryParse(EersteVoorziening.Parameters.Where(Parameter => Parameter.Naam == "elm_bre").FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out fbinnenlengte);

                                                                    double fbinnenbreedte = 0;
                                                                    double.TryParse(EersteVoorziening.Parameters.Where(Parameter => Parameter.Naam == "afl_tal").FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out fbinnenbreedte);

                                                                    double fbinnenhoogte = 0;
                                                                    double.TryParse(EersteVoorziening.Parameters.Where(Parameter => Parameter.Naam == "afr_tal").FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out fbinnenhoogte);

                                                                    // With L = fbinnenlengte, A = foppervlak, s =
                                                                    // fbinnenbreedte + fbinnenhoogte and V the value,
                                                                    // this is the positive root h of L·A·h + L·s·h²/2 =
                                                                    // V, multiplied by 1000. Example: L 10, A 2, s 1 and
                                                                    // V 25 give (√(400 + 500) − 20)/10 = 1, shown as
                                                                    // 1000 mm.
                                                                    double fhoogte = (Math.Sqrt(fbinnenlengte*(fbinnenlengte*foppervlak*foppervlak + 2*parameter.Double.Value*fbinnenbreedte + 2*parameter.Double.Value*fbinnenhoogte)) - fbinnenlengte*foppervlak)/(fbinnenlengte*(fbinnenbreedte + fbinnenhoogte))*1000;

                                                                    // Numbers joined into strings are formatted with the
                                                                    // current culture, so the tooltip's decimal
                                                                    // separator follows the user's locale, unlike the
                                                                    // invariant parsing above.
                                                                    message = grafiekparameter.Omschrijving + ": " +
                                                                              Math.Round(parameter.Double.Value, 2, MidpointRounding.AwayFromZero) + " m³" + " (" +
                                                                              Math.Round(fhoogte, 2, MidpointRounding.AwayFromZero) + " mm)";
                                                                }
                                                                else
                                                                {
                                                                    // Without the full geometry, elm_por divides the
                                                                    // reference-area depth further by the porosity.
                                                                    // Example: 3 m³, ref_opp 100 and elm_por 0.3 give
                                                                    // 3/100/0.3·1000 = 100 mm.
                                                                    if (
                                                                        EersteVoorziening.Parameters.Where(
                                                                            Parameter => Parameter.Naam.Equals("elm_por"))
                                                                            .FirstOrDefault() != null)
                                                                    {
                                                                        double porositeit = 0;
                                                                        // Parsed with the invariant culture; text that does
                                                                        // not parse leaves porositeit at 0.
                                                                        double.TryParse(EersteVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out porositeit);
                                                                        message = grafiekparameter.Omschrijving + ": " + Math.Round(parameter.Double.Value, 2, MidpointRounding.AwayFromZero) + " m³" + " (" + Math.Round(parameter.Double.Value / aaneengesloten / porositeit * 1000, 2, MidpointRounding.AwayFromZero) + " mm)";
                                                                    }
                                                                    else
                                                                    {
                                                                        // Plain reference-area depth, value / ref_opp ·
                                                                        // 1000. Example: 2 m³ over 50 gives 40 mm.
                                                                        message = grafiekparameter.Omschrijving + ": " + Math.Round(parameter.Double.Value, 2, MidpointRounding.AwayFromZero) + " m³" + " (" + Math.Round(parameter.Double.Value / aaneengesloten * 1000, 2, MidpointRounding.AwayFromZero).ToString() + " mm)";
                                                                    }
                                                                }
                                                            }

                                                            // All rectangles of a column share the same left and
                                                            // bottom. Each is taller than the one before because
                                                            // its height comes from the running total, so later
                                                            // rectangles reach above earlier ones and are partly
                                                            // hidden behind them.
                                                            Rectangle balk = new Rectangle() { ToolTip = message, Width = breedtegrafieken, Height = hoogtegrafieken, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom, Fill = grafiekparameter.Kleur };
                                                            Canvas.SetLeft(balk, linker);
                                                            // Bars start 25 px above the canvas bottom, just
                                                            // above the number label.
                                                            Canvas.SetBottom(balk, 25);
                                                            // The z-index is the parameter list's count minus
                                                            // the parameter's index, so earlier parameters,
                                                            // which have the shorter cumulative bars, lie on
                                                            // top. Example: with 3 parameters the first gets 3
                                                            // and the last gets 1.
                                                            Panel.SetZIndex(balk, ViewModel.Static.BalansGrafiekParameters.Count - ViewModel.Static.BalansGrafiekParameters.IndexOf(grafiekparameter));
                                                            grafiek.Children.Add(balk);
                                                        }
                                                    }
                                                }

                                                // Moves on to the next column with a 5 px gap,
                                                // matching the gaps counted in the width formula.
                                                linker += breedtegrafieken + 5;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A result set with no groups shows this text filling the
                                        // whole viewport, width breedte and height hoogte.
                                        Label unavailable = new Label()
                                        {
                                            Content = "geen resultaten beschikbaar",
                                            Height = hoogte,
                                            Width = breedte,
                                            HorizontalContentAlignment = HorizontalAlignment.Center,
                                            VerticalContentAlignment = VerticalAlignment.Center,
                                            FontStyle = FontStyles.Italic
                                        };
                                        // The canvas width is not changed here, so it keeps the
                                        // width set by the previous pass.
                                        grafiek.Children.Add(unavailable);
                                    }
                                }
                            }
                        }
                }
            }
            catch (NullReferenceException)
            {
                
            }
            catch (ArgumentException)
            {
                
            }

        }

    }
}
