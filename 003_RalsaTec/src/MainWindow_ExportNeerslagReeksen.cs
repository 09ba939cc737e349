/*
 * Builds one tab per set of rainfall series, lists each set's series in a grid with export
 * checkboxes, and exports the checked series to semicolon-separated CSV files.
 * NeerslagReeksenInlezen rebuilds the tabs and turns folders under the two series roots into sets.
 * It then hands every .r15, .r05, .r10 and .r60 file found one folder deep to
 * NeerslagReeksInlezen. Each set tab's buttons call the select, deselect and export handlers with
 * that set captured. Export opens a progress dialog held in VoortgangsDialoog and runs
 * ExporteerNeerslagReeksen on a BackgroundWorker; ExporteerNeerslagReeksenCompleet then closes
 * that same dialog, reports the outcome and opens the export folder.
 */
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Path = System.IO.Path;

namespace RalsaTec
{
    /// <summary>
    /// Window Class die de View vormt, enkel de gebruikersinteractie werken hier af
    /// Patroon is MVVM
    /// </summary>
    public partial class MainWindow
    {
        #region Neerslag Reeksen

        /// <summary>
        /// DEZE FUNCTIE INLEZEN VAN DE NEERSLAGREEKSEN
        /// </summary>
        private void NeerslagReeksenInlezen()
        {
            // Any exception in the rebuild stops the rest of it and is shown in the message at the
            // end instead of propagating; a tab control with no first item is one such case.
            try
            {
                //eerste gekopieerd
                TabItem Eerste = NeerslagReeksenControl.Items[0] as TabItem;

                // Clearing, then re-adding only the first tab, lets this method run again without
                // duplicating set tabs; every later tab is rebuilt from the set list below.
                NeerslagReeksenControl.Items.Clear();
                NeerslagReeksenControl.Items.Add(Eerste);

                // A set is a folder of series: each folder in the default directory's "reeksen"
                // and in the projects directory's "_reeksen" that is not a set yet becomes one.
                foreach (string Map in new string[] { Path.Combine(ViewModel.Static.Instellingen.DefaultDirectory, "reeksen"), Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_reeksen") }.Where(Directory.Exists))
                {
                    // Path.GetFileName on a folder path yields its last segment, which becomes the
                    // set code. The comparison is case-sensitive, so a folder whose name exactly
                    // matches an existing code in either root is skipped and one set serves both
                    // roots, while names that differ only in case become separate sets.
                    foreach (string SetCode in Directory.GetDirectories(Map).Select(Path.GetFileName).Where(Code => !ViewModel.Static.NeerslagReeksenSets.Any(Parameter => Parameter.Code.Equals(Code))))
                    {
                        ViewModel.Static.NeerslagReeksenSets.Add(new NeerslagReeksenSet { Code = SetCode });
                    }
                }

                // Every set in the shared list gets a tab, including sets that were already in the
                // list before this call.
                foreach (NeerslagReeksenSet Set in ViewModel.Static.NeerslagReeksenSets)
                {
                    // The series list starts empty on each rebuild, so the grid keeps nothing from
                    // an earlier rebuild.
                    Set.NeerslagReeksen.Clear();

                    // Header text is upper-cased and each underscore doubled, because content
                    // presenters that recognise access keys treat a single underscore as a
                    // mnemonic marker and hide it; a code reeks_a shows as REEKS_A.
                    TabItem TabSet = new TabItem { Header = Set.Code.ToUpper().Replace("_", "__") };
                    MahApps.Metro.Controls.ControlsHelper.SetHeaderFontSize(TabSet, 14.0);
                    NeerslagReeksenControl.Items.Add(TabSet);

                    // Each set tab holds its own inner tab control, which here gets a single
                    // OVERZICHT tab.
                    TabControl SetTabControl = new TabControl();
                    TabSet.Content = SetTabControl;

                    // TAB OVERZICHT -----------------

                    TabItem Overzicht = new TabItem { Header = "OVERZICHT" };
                    MahApps.Metro.Controls.ControlsHelper.SetHeaderFontSize(Overzicht, 14.0);
                    SetTabControl.Items.Add(Overzicht);

                    GroupBox Gbox = new GroupBox { Header = "neerslagreeksen overzicht" };
                    Overzicht.Content = Gbox;

                    // The event setter routes every hyperlink click inside the grid cells to
                    // GridHyperlinkOpenen; the style is attached only to the hyperlink column used
                    // for AWS sets.
                    Style HyperlinkStyle = new Style();
                    HyperlinkStyle.Setters.Add(new EventSetter(Hyperlink.ClickEvent, new RoutedEventHandler(GridHyperlinkOpenen)));

                    // Row 0 takes the remaining height for the grid, and row 1 is a 50-pixel strip
                    // for the three buttons in the 175-pixel columns 0 to 2; column 3 absorbs the
                    // remaining width.
                    Grid Gridje = new Grid();
                    Gridje.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                    Gridje.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(50) });
                    Gridje.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(175) });
                    Gridje.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(175) });
                    Gridje.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(175) });
                    Gridje.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                    // With FrozenColumnCount 2, the checkbox and code columns stay in view while
                    // scrolling sideways. Sorting, reordering and resizing are off, so the column
                    // layout stays as built here.
                    DataGrid Rekenstations = new DataGrid
                    {
                        AutoGenerateColumns = false,
                        Margin = new Thickness(5),
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Style = (Style)Resources["TextTabel"],
                        CanUserResizeColumns = false,
                        CanUserResizeRows = false,
                        CanUserReorderColumns = false,
                        CanUserSortColumns = false,
                        FrozenColumnCount = 2,
                        IsReadOnly = true,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Visible
                    };
                    Grid.SetRow(Rekenstations, 0);
                    Grid.SetColumn(Rekenstations, 0);
                    // Spanning all four columns gives the grid the full width above the button
                    // row.
                    Grid.SetColumnSpan(Rekenstations, 4);

                    // The TwoWay binding with the PropertyChanged trigger writes each checkbox
                    // change straight into the series' Exporteren flag, which the export filters
                    // on and the select buttons set.
                    Rekenstations.Columns.Add(new DataGridCheckBoxColumn()
                    {
                        Header = string.Empty,
                        Width = 30,
                        MinWidth = 30,
                        IsReadOnly = false,
                        Binding = new Binding("Exporteren") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                        ElementStyle = (Style)FindResource("MetroDataGridCheckBox")
                    });

                    Rekenstations.Columns.Add(new DataGridTextColumn { Header = "code", Width = 150, Binding = new Binding("Code") });
                    Rekenstations.Columns.Add(new DataGridTextColumn() { Header = "locatie", Width = 150, Binding = new Binding("Locatie") });
                    Rekenstations.Columns.Add(new DataGridTextColumn() { Header = "versie", Width = 75, Binding = new Binding("Versie") });
                    // Dates show as eight digits, for example 20200131, whatever the culture.
                    Rekenstations.Columns.Add(new DataGridTextColumn() { Header = "start datum", Width = 150, Binding = new Binding("StartDatum") { StringFormat = "{0:yyyyMMdd}" } });
                    Rekenstations.Columns.Add(new DataGridTextColumn() { Header = "eind datum", Width = 150, Binding = new Binding("EindDatum") { StringFormat = "{0:yyyyMMdd}" } });
                    Rekenstations.Columns.Add(new DataGridTextColumn() { Header = "tijdfactor", Width = 100, Binding = new Binding("TijdFactor") });
                    Rekenstations.Columns.Add(new DataGridTextColumn() { Header = "type", Width = 125, Binding = new Binding("Type") });
                    Rekenstations.Columns.Add(new DataGridTextColumn() { Header = "omschrijving", Width = new DataGridLength(1, DataGridLengthUnitType.Star), Binding = new Binding("Omschrijving") });
                    // The check is case-sensitive and matches AWS anywhere in the code. Such sets
                    // show Bron as link text whose target is BronURL; other sets show Bron as
                    // plain text.
                    if (Set.Code.Contains("AWS"))
                    {
                        Rekenstations.Columns.Add(new DataGridHyperlinkColumn() { Header = "bron", Width = 100, ContentBinding = new Binding("Bron"), Binding = new Binding("BronURL"), ElementStyle = HyperlinkStyle });
                    }
                    else
                    {
                        Rekenstations.Columns.Add(new DataGridTextColumn() { Header = "bron", Width = 100, Binding = new Binding("Bron") });
                    }

                    // Binding with an explicit Source keeps the grid on this set's NeerslagReeksen
                    // collection, independent of any DataContext.
                    Rekenstations.SetBinding(ItemsControl.ItemsSourceProperty, new Binding() { Source = Set, Path = new PropertyPath("NeerslagReeksen"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay });
                    // The row style builds on the MahApps row style, so the look stays, and it
                    // adds the SelecteerNeerslagReeks double-click handler to each row.
                    Rekenstations.RowStyle = new Style(typeof(DataGridRow), (Style)FindResource("MetroDataGridRow"));
                    Rekenstations.RowStyle.Setters.Add(new EventSetter(DataGridRow.MouseDoubleClickEvent, new System.Windows.Input.MouseButtonEventHandler(SelecteerNeerslagReeks)));
                    Gridje.Children.Add(Rekenstations);

                    Button ExportButton = new Button
                    {
                        Style = (Style)FindResource("BlauweKnop"),
                        Margin = new Thickness(5),
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch
                    };
                    // The buttons sit in row 1: export in column 0, select all in column 1 and
                    // deselect in column 2.
                    Grid.SetRow(ExportButton, 1);
                    Grid.SetColumn(ExportButton, 0);

                    Button SelecteerButton = new Button
                    {
                        Style = (Style)FindResource("MetroFlatButton"),
                        Margin = new Thickness(5),
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch
                    };
                    Grid.SetRow(SelecteerButton, 1);
                    Grid.SetColumn(SelecteerButton, 1);

                    Button DeselecteerButton = new Button
                    {
                        Style = (Style)FindResource("MetroFlatButton"),
                        Margin = new Thickness(5),
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch
                    };
                    Grid.SetRow(DeselecteerButton, 1);
                    Grid.SetColumn(DeselecteerButton, 2);

                    StackPanel Export = new StackPanel
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Orientation = Orientation.Horizontal
                    };
                    StackPanel Selecteer = new StackPanel
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Orientation = Orientation.Horizontal
                    };
                    StackPanel Deselecteer = new StackPanel
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Orientation = Orientation.Horizontal
                    };

                    Rectangle IconE = new Rectangle 
                    { 
                        Width = 15,
                        Height = 15,
                    };
                    // Binding Fill to the Foreground of the nearest Button ancestor gives the icon
                    // the button's text colour; the VisualBrush opacity mask cuts the icon shape
                    // from the named resource. The other two icons are built the same way.
                    IconE.SetBinding(Shape.FillProperty, new Binding("Foreground") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Button), 1) });                   
                    IconE.OpacityMask = new VisualBrush
                    {
                        Stretch = System.Windows.Media.Stretch.Fill,
                        Visual = (Visual)FindResource("appbar_office_excel")
                    };

                    Rectangle IconA = new Rectangle
                    {
                        Width = 15,
                        Height = 15,
                    };
                    IconA.SetBinding(Shape.FillProperty, new Binding("Foreground") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Button), 1) });
                    IconA.OpacityMask = new VisualBrush
                    {
                        Stretch = System.Windows.Media.Stretch.Fill,
                        Visual = (Visual)FindResource("appbar_check")
                    };

                    Rectangle IconD = new Rectangle
                    {
                        Width = 15,
                        Height = 15,
                    };
                    IconD.SetBinding(Shape.FillProperty, new Binding("Foreground") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Button), 1) });
                    IconD.OpacityMask = new VisualBrush
                    {
                        Stretch = System.Windows.Media.Stretch.Fill,
                        Visual = (Visual)FindResource("appbar_undo")
                    };

                    TextBlock TextE = new TextBlock
                    {
                        Margin = new Thickness(8, 0, 0, 0),
                        VerticalAlignment = VerticalAlignment.Center,
                        Text = "EXPORTEREN"
                    };
                    TextBlock TextA = new TextBlock
                    {
                        Margin = new Thickness(8, 0, 0, 0),
                        VerticalAlignment = VerticalAlignment.Center,
                        Text = "ALLES SELECTEREN"
                    };
                    TextBlock TextD = new TextBlock
                    {
                        Margin = new Thickness(8, 0, 0, 0),
                        VerticalAlignment = VerticalAlignment.Center,
                        Text = "DESELECTEREN"
                    };

                    Export.Children.Add(IconE);
                    Export.Children.Add(TextE);

                    Selecteer.Children.Add(IconA);
                    Selecteer.Children.Add(TextA);

                    Deselecteer.Children.Add(IconD);
                    Deselecteer.Children.Add(TextD);

                    ExportButton.Content = Export;
                    SelecteerButton.Content = Selecteer;
                    DeselecteerButton.Content = Deselecteer;

                    // Each lambda captures the loop's Set; since C# 5 a foreach variable is new on
                    // each pass, so each tab's buttons act on their own set. The handlers get a
                    // fresh RoutedEventArgs instead of the click's own args.
                    ExportButton.Click += (sender, e) => NeerslagReeksenExporteren(sender, new RoutedEventArgs(), Set);
                    SelecteerButton.Click += (sender, e) => NeerslagReeksenSelecteren(sender, new RoutedEventArgs(), Set);
                    DeselecteerButton.Click += (sender, e) => NeerslagReeksenDeselecteren(sender, new RoutedEventArgs(), Set);

                    Gridje.Children.Add(ExportButton);
                    Gridje.Children.Add(SelecteerButton);
                    Gridje.Children.Add(DeselecteerButton);

                    Gbox.Content = Gridje;
                }

                // Series files are collected only from the direct subfolders of the two roots, the
                // same folders that became sets above; files lying in a root itself or deeper than
                // one level are not read. The order is root, then folder, then extension r15, r05,
                // r10, r60.
                List<string> AlleBestanden = new List<string>();

                string PathAlgemeen = Path.Combine(ViewModel.Static.Instellingen.DefaultDirectory, "reeksen");
                if (Directory.Exists(PathAlgemeen))
                {
                    foreach (string Dir in Directory.GetDirectories(PathAlgemeen))
                    {
                        AlleBestanden.AddRange(Directory.GetFiles(Dir, "*.r15"));
                        AlleBestanden.AddRange(Directory.GetFiles(Dir, "*.r05"));
                        AlleBestanden.AddRange(Directory.GetFiles(Dir, "*.r10"));
                        AlleBestanden.AddRange(Directory.GetFiles(Dir, "*.r60"));
                    }
                }
                
                string PathNeerslagReeksen = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_reeksen");
                if (Directory.Exists(PathNeerslagReeksen))
                {
                    foreach (string Dir in Directory.GetDirectories(PathNeerslagReeksen))
                    {
                        AlleBestanden.AddRange(Directory.GetFiles(Dir, "*.r15"));
                        AlleBestanden.AddRange(Directory.GetFiles(Dir, "*.r05"));
                        AlleBestanden.AddRange(Directory.GetFiles(Dir, "*.r10"));
                        AlleBestanden.AddRange(Directory.GetFiles(Dir, "*.r60"));
                    }
                }

                foreach (string Bestand in AlleBestanden)
                {
                    // Each collected path is passed to NeerslagReeksInlezen in the order built
                    // above.
                    NeerslagReeksInlezen(Bestand);
                }
            }
            catch (Exception ex)
            {
                // The dialog task is not awaited, so the method returns while the message is still
                // open. A null InnerException adds nothing to the text, because string
                // concatenation turns null into an empty string.
                ShowMessage("NEERSLAGREEKSEN INLEZEN", ex.Message + "\n\n" + ex.InnerException, MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// OPEN BRON NEERSLAGREEKS OP INTERNET
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridHyperlinkOpenen(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the Hyperlink clicked in the AWS bron column; its NavigateUri
            // comes from the BronURL binding, and Process.Start receives its absolute URI string.
            Hyperlink Link = e.OriginalSource as Hyperlink;
            Process.Start(Link.NavigateUri.AbsoluteUri);
        }

        /// <summary>
        /// NEERSLAGREEKS EXPORTEREN NAAR CSV
        /// </summary>
        /// <param name="sender">vooral het aangeklikte item</param>
        /// <param name="e">click event args</param> 
        private async void NeerslagReeksenExporteren(object sender, RoutedEventArgs e, NeerslagReeksenSet Set)
        {
            // The progress dialog is awaited before the worker starts, so VoortgangsDialoog is set
            // by the time ExporteerNeerslagReeksen and ExporteerNeerslagReeksenCompleet read it.
            VoortgangsDialoog = await ShowProgressMessage("EXPORTEER", "Bezig met het exporteren naar Excel.", MessageDialogStyle.Affirmative);

            // DoWork runs on a thread-pool thread. RunWorkerCompleted is raised back on the UI
            // thread, because the worker is started from it. The set goes in as the worker
            // argument.
            BackgroundWorker ExportThread = new BackgroundWorker { WorkerReportsProgress = false };
            ExportThread.DoWork += ExporteerNeerslagReeksen;
            ExportThread.RunWorkerCompleted += ExporteerNeerslagReeksenCompleet;
            ExportThread.RunWorkerAsync(Set);
        }

        /// <summary>
        /// SELECTEREN VAN ALLE NEERSLAGREEKSEN (4)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NeerslagReeksenSelecteren(object sender, RoutedEventArgs e, NeerslagReeksenSet Set)
        {
            // This sets the flag on every series of this set only; other sets keep their
            // selection.
            foreach (NeerslagReeks Reeks in Set.NeerslagReeksen)
            {
                Reeks.Exporteren = true;
            }
        }

        /// <summary>
        /// DESELECTEREN VAN ALLE NEERSLAGREEKSEN (4)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NeerslagReeksenDeselecteren(object sender, RoutedEventArgs e, NeerslagReeksenSet Set)
        {
            // This clears the flag on every series of this set only, leaving the other sets
            // unchanged.
            foreach (NeerslagReeks Reeks in Set.NeerslagReeksen)
            {
                Reeks.Exporteren = false;
            }
        }

        /// <summary>
        /// Runs after ExporteerNeerslagReeksen finishes or throws; in both cases the dialog is
        /// closed first.
        /// </summary>
        private async void ExporteerNeerslagReeksenCompleet(object sender, RunWorkerCompletedEventArgs e)
        {
            // sluiten van de dialog
            await VoortgangsDialoog.CloseAsync();

            // e.Error holds any exception thrown in DoWork. Reading e.Result in that case would
            // rethrow it, so Result is used only in the success branch.
            if (e.Error != null)
            {
                await ShowMessage("EXPORTEER", "Er is een fout opgetreden bij het exporteren.", MessageDialogStyle.Affirmative);
            }
            else
            {
                await ShowMessage("EXPORTEER", "Neerslagreeksen geëxporteerd naar Excel.", MessageDialogStyle.Affirmative);
                // Process.Start is given the export folder path that the worker put in e.Result.
                Process.Start(e.Result.ToString());
            }
        }

        /// <summary>
        /// Runs on the worker thread with the set as e.Argument. For each checked series it reads
        /// the file, splits the header from the body, and rebuilds the values into one CSV row per
        /// day; sub-hourly series also get a file of hour totals.
        /// </summary>
        private void ExporteerNeerslagReeksen(object sender, DoWorkEventArgs e)
        {
            // Exports always go under the projects root's _reeksen folder for the set code, even
            // for sets found only under the default root.
            string ExportPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_reeksen", (e.Argument as NeerslagReeksenSet).Code);
            string ExportMap = Path.Combine(ExportPad, "export");
            // The result is set before any work, so on success the completion handler gets the
            // folder path.
            e.Result = ExportMap;

            if (!Directory.Exists(ExportPad))
            {
                Directory.CreateDirectory(ExportPad);
            }
            if (!Directory.Exists(ExportMap))
            {
                Directory.CreateDirectory(ExportMap);
            }

            // Totaal and Voortgang drive the progress bar: with 4 checked series it shows 0, 0.25,
            // 0.5 and 0.75 before each file. With none checked the loop body never runs, and only
            // the folders are created.
            int Totaal = (e.Argument as NeerslagReeksenSet).NeerslagReeksen.Where(Parameter => Parameter.Exporteren == true).Count();
            int Voortgang = 0;
            foreach (NeerslagReeks Reeks in (e.Argument as NeerslagReeksenSet).NeerslagReeksen.Where(Parameter => Parameter.Exporteren == true))
            {
                VoortgangsDialoog.SetProgress((double)Voortgang / Totaal);

                // Both files are named after the series code and are overwritten on each export; a
                // 60-minute series never gets the _uur file.
                string PathMetWaarden = Path.Combine(ExportMap, Reeks.Code + ".csv");
                string PathMetWaardenUur = Path.Combine(ExportMap, Reeks.Code + "_uur.csv");

                // Totaalvand counts the intervals within the current day, Tijdvak is the interval
                // length in minutes, and Factor is the divisor read from the header.
                int Totaalvand = 0;
                int Tijdvak = 0;
                int Factor = 0;

                string tijdvak = string.Empty;

                // Extension matching ignores case. An extension outside these four leaves
                // Tijdvak at 0.
                if (System.IO.Path.GetExtension(Reeks.Pad).Equals(".r15", StringComparison.OrdinalIgnoreCase))
                {
                    Tijdvak = 15;
                    tijdvak = "15 minuten";
                }
                else if (System.IO.Path.GetExtension(Reeks.Pad).Equals(".r05", StringComparison.OrdinalIgnoreCase))
                {
                    Tijdvak = 5;
                    tijdvak = "5 minuten";
                }
                else if (System.IO.Path.GetExtension(Reeks.Pad).Equals(".r10", StringComparison.OrdinalIgnoreCase))
                {
                    Tijdvak = 10;
                    tijdvak = "10 minuten";
                }
                else if (System.IO.Path.GetExtension(Reeks.Pad).Equals(".r60", StringComparison.OrdinalIgnoreCase))
                {
                    Tijdvak = 60;
                    tijdvak = "60 minuten";
                }

                // Intervalstappen is the number of intervals per hour: 15 gives 4, 5 gives 12, 10
                // gives 6 and 60 gives 1. A Tijdvak of 0 throws DivideByZeroException here, which
                // ends the whole export and reaches the completion handler as e.Error.
                int Intervalstappen = 60 / Tijdvak;

                string strHeader = string.Empty;
                string strBody = string.Empty;
                using (StreamReader Reader = new StreamReader(Reeks.Pad))
                {
                    // Only the first line is the header; everything after it is read as one string
                    // of values.
                    strHeader = Reader.ReadLine();
                    strBody = Reader.ReadToEnd();
                }

                char[] Scheidingsteken = new char[] { '*' };
                // Spaces are removed before splitting on '*' and empty pieces are dropped, so
                // field indexes count only non-empty fields. For a header a*b*100*xyz20200101, the
                // factor is 100 and the date is 20200101.
                string[] SplitHeader = strHeader.Replace(" ", "").Split(Scheidingsteken, StringSplitOptions.RemoveEmptyEntries);

                string sjabloonDatum = string.Empty;
                try
                {
                    // A header with fewer than three fields, or with a non-numeric third field,
                    // leaves Factor at 0.
                    int.TryParse(SplitHeader[2], NumberStyles.Any, CultureInfo.InvariantCulture, out Factor);
                }
                catch (IndexOutOfRangeException)
                {
                    // totale factor niet beschikbaar..
                }
                try
                {
                    // The template date is the last eight characters of the fourth field; with
                    // fewer than four fields it stays empty.
                    sjabloonDatum = SplitHeader[3].Substring(SplitHeader[3].Length - 8);
                }
                catch (IndexOutOfRangeException)
                {
                    // sjabloondatum niet beschikbaar..
                }

                char[] ScheidingstekenBody = new char[] { ' ', '\r', '\n' };
                // Values may be spread over several lines and spaces; splitting on spaces and line
                // breaks gives one token per value, in file order.
                string[] ReekswaardenArray = strBody.Split(ScheidingstekenBody, StringSplitOptions.RemoveEmptyEntries);

                int.TryParse(sjabloonDatum.PadRight(8).Substring(0, 4), out int Year);
                int.TryParse(sjabloonDatum.PadRight(8).Substring(4, 2), out int Month);
                int.TryParse(sjabloonDatum.PadRight(8).Substring(6), out int Day);

                // A date that is empty or not exactly yyyyMMdd leaves SjabloonDatum at
                // DateTime.MinValue, so the rows then start at 00010101.
                DateTime.TryParseExact(sjabloonDatum, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime SjabloonDatum);

                DateTime NewDatum = SjabloonDatum;
                StringBuilder sb = new StringBuilder();
                StringBuilder sbUur = new StringBuilder();
                double Uurwaarde = 0;
                // Each row starts with its date and gets one ';'-separated value per interval; the
                // hour row gets one value per completed hour.
                string NewLinePerTijdvak = NewDatum.ToString("yyyyMMdd");
                string NewLinePerUur = NewDatum.ToString("yyyyMMdd");
                foreach (string item in ReekswaardenArray)
                {
                    // A token that does not parse counts as 0, so it is written as a dry interval.
                    double.TryParse(item, NumberStyles.Any, CultureInfo.InvariantCulture, out double gelezenWaarde);

                    // A positive value is divided by Factor, counted as one interval and added to
                    // the running hour sum.
                    if (gelezenWaarde > 0)
                    {
                        NewLinePerTijdvak += ";" + (gelezenWaarde / Factor).ToString(CultureInfo.InvariantCulture);
                        Totaalvand++;
                        Uurwaarde += gelezenWaarde;

                        // Every Intervalstappen intervals the hour sum is divided by Factor,
                        // written and reset. For 60-minute series no hour row is built, since each
                        // interval already is an hour.
                        if ((Totaalvand % Intervalstappen).Equals(0) && !Tijdvak.Equals(60))
                        {
                            NewLinePerUur += ";" + (Uurwaarde / Factor).ToString(CultureInfo.InvariantCulture);
                            Uurwaarde = 0;
                        }
                    }
                    else if (gelezenWaarde.Equals(0))
                    {
                        NewLinePerTijdvak += ";0";
                        Totaalvand++;

                        if ((Totaalvand % Intervalstappen).Equals(0) && !Tijdvak.Equals(60))
                        {
                            NewLinePerUur += ";" + (Uurwaarde / Factor).ToString(CultureInfo.InvariantCulture);
                            Uurwaarde = 0;
                        }
                    }
                    else
                    {
                        // A negative value is a run of dry intervals: -3 writes three zeros, and
                        // since the loop runs while i is below the absolute value, -2.5 gives
                        // three. With 15 minutes, Factor 100 and tokens 20 0 -1 40, the row gets
                        // ;0.2;0;0;0.4, and at the fourth interval the hour row gets ;0.6.
                        for (int i = 0; i < Math.Abs(gelezenWaarde); i++)
                        {
                            NewLinePerTijdvak += ";0";
                            Totaalvand++;

                            if ((Totaalvand % Intervalstappen).Equals(0) && !Tijdvak.Equals(60))
                            {
                                NewLinePerUur += ";" + (Uurwaarde / Factor).ToString(CultureInfo.InvariantCulture);
                                Uurwaarde = 0;
                            }

                            // A long run can end the day partway through, so the row is closed
                            // here and the remaining zeros start the next date.
                            if (Totaalvand.Equals(24 * Intervalstappen))
                            {
                                sb.AppendLine(NewLinePerTijdvak);
                                sbUur.AppendLine(NewLinePerUur);
                                Totaalvand = 0;
                                NewDatum = NewDatum.AddDays(1);
                                NewLinePerTijdvak = NewDatum.ToString("yyyyMMdd");
                                NewLinePerUur = NewDatum.ToString("yyyyMMdd");
                            }
                        }
                    }

                    // A day row is written only when exactly 24 × Intervalstappen values have been
                    // counted: 96 for 15 minutes, 24 for 60 minutes. The counter is checked after
                    // each item and, within a run of dry intervals, after each interval.
                    if (Totaalvand.Equals(24 * Intervalstappen))
                    {
                        sb.AppendLine(NewLinePerTijdvak);
                        sbUur.AppendLine(NewLinePerUur);
                        Totaalvand = 0;
                        NewDatum = NewDatum.AddDays(1);
                        NewLinePerTijdvak = NewDatum.ToString("yyyyMMdd");
                        NewLinePerUur = NewDatum.ToString("yyyyMMdd");
                    }
                }

                // Only completed days are written; intervals counted after the last full day
                // appear in neither file.
                File.WriteAllText(PathMetWaarden, sb.ToString());

                // The hour file is written only for the 5, 10 and 15-minute series, whose hour row
                // was filled above.
                if (!Tijdvak.Equals(60))
                {
                    File.WriteAllText(PathMetWaardenUur, sbUur.ToString());
                }

                // Voortgang advances only after the files are written, so the progress value
                // counts finished series.
                Voortgang++;
            }
        }
        #endregion
    }
}
