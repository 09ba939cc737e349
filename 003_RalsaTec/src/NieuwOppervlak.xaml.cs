/*
 * Builds a dialog for defining a custom surface (Inloop). The constructor creates an empty Inloop
 * and fills the grid with labelled text boxes bound two-way to it. On create, Aanmaken rejects the
 * input if any binding has a validation error, derives the name from the two type fields, and adds
 * the object to the view model's InloopAangepast list only when no surface with that name exists.
 * Errors appear as MahApps message dialogs that are not awaited, so the window stays open for
 * correction.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RalsaTec
{
    public partial class NieuwOppervlak : MetroWindow
    {
        /// <summary>
        /// The surface being edited. The text boxes use this instance as their binding source, and
        /// it is the same object added to the list on success.
        /// </summary>
        public Inloop AangepastOppervlak { get; set; }
        public NieuwOppervlak()
        {
            InitializeComponent();
            // Must be created before GegevensOpbouwen, because every binding takes this instance
            // as its Source.
            this.AangepastOppervlak = new Inloop();
            GegevensOpbouwen(OppervlakGegevens, this.AangepastOppervlak);
        }

        /// <summary>
        /// The form rows, as label and binding path: the surface type, the runoff type and the
        /// eight numbers that inloop.xml stores (Parameters[1] to [8]).
        /// </summary>
        private static readonly string[,] Velden = new string[,]
        {
            { "oppervlak", "TypeOppervlak" },
            { "afstroming", "TypeAfstroming" },
            { "afstromingsfactor (-)", "Parameters[1].Double" },
            { "vochtberging (mm)", "Parameters[2].Double" },
            { "oppervlakteberging (mm)", "Parameters[3].Double" },
            { "infiltratie maximaal (mm/h)", "Parameters[4].Double" },
            { "infiltratie minimaal (mm/h)", "Parameters[5].Double" },
            { "infiltratie afname (1/h)", "Parameters[6].Double" },
            { "infiltratie herstel (1/h)", "Parameters[7].Double" },
            { "verdampingsfactor (-)", "Parameters[8].Double" }
        };

        /// <summary>
        /// Fills the OppervlakGegevens grid of this window and of WijzigOppervlak with a text box
        /// per field, bound to the surface; the numbers get DoubleValidation, which the buttons
        /// check before accepting.
        /// </summary>
        internal static void GegevensOpbouwen(Grid OppervlakGegevens, Inloop Oppervlak)
        {
            // Labels size to their content and text boxes take the remaining width. Definitions
            // are appended, so calling this twice on one grid would double the rows and columns.
            OppervlakGegevens.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            OppervlakGegevens.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            for (int Rij = 0; Rij < Velden.GetLength(0); Rij++)
            {
                // One fixed 35-pixel row per entry of Velden, so row index Rij also selects the
                // label and the binding path.
                OppervlakGegevens.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });

                Label Label = new Label() { Content = Velden[Rij, 0], VerticalAlignment = VerticalAlignment.Center };
                Grid.SetRow(Label, Rij);
                OppervlakGegevens.Children.Add(Label);

                // The path comes from the second column, e.g. row 2 gives "Parameters[1].Double".
                // Setter exceptions become validation errors, and the source updates on every
                // keystroke.
                Binding Binding = new Binding(Velden[Rij, 1])
                {
                    Source = Oppervlak,
                    ValidatesOnExceptions = true,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Mode = BindingMode.TwoWay
                };
                // Rows 0 and 1 are the two free-text types, so only rows 2 to 9 get the numeric
                // rule.
                if (Rij > 1)
                {
                    Binding.ValidationRules.Add(new DoubleValidation());
                }

                TextBox Tekstvak = new TextBox() { Width = 150, Margin = new Thickness(5, 0, 5, 0), VerticalAlignment = VerticalAlignment.Center };
                Tekstvak.SetBinding(TextBox.TextProperty, Binding);
                Grid.SetRow(Tekstvak, Rij);
                Grid.SetColumn(Tekstvak, 1);
                OppervlakGegevens.Children.Add(Tekstvak);
            }
        }

        /// <summary>
        /// A surface is known by "oppervlak afstroming", as inloop.xml is read back; the name is
        /// set from the two types before it is checked.
        /// </summary>
        internal static void OmschrijvingBepalen(Inloop Oppervlak)
        {
            // E.g. "dak" and "open" give "dak open". A null type concatenates as empty, giving
            // "dak ".
            Oppervlak.Omschrijving = Oppervlak.TypeOppervlak + " " + Oppervlak.TypeAfstroming;
            // Slot 0 holds the name and is separate from the eight numbers in slots 1 to 8.
            Oppervlak.Parameters[0].String = Oppervlak.Omschrijving;
        }
        private void Aanmaken(object sender, RoutedEventArgs e)
        {
            // The window's DataContext must be a ViewModel, or this cast throws.
            ViewModel ViewModel = (ViewModel)this.DataContext;

            bool Geldig = true;

            // Only text boxes are checked and labels are skipped. The loop stops at the first
            // binding with an error.
            var Textboxen = this.OppervlakGegevens.Children.OfType<TextBox>();
            foreach (var Parameter in Textboxen) {
                var Binding = Parameter.GetBindingExpression(TextBox.TextProperty);
                if (Binding.HasValidationError)
                {
                    Geldig = false;
                    break;
                }
            }

            if (Geldig)
            {
                // The name must be derived first, because the duplicate check compares
                // Omschrijving.
                OmschrijvingBepalen(this.AangepastOppervlak);
                // String.Equals is case-sensitive, so "Dak open" and "dak open" count as different
                // surfaces.
                Inloop Bestaand = ViewModel.Input.InloopAangepast.Where(Parameter => Parameter.Omschrijving.Equals(this.AangepastOppervlak.Omschrijving)).FirstOrDefault();
                if (Bestaand == null)
                {
                    ViewModel.Input.InloopAangepast.Add(this.AangepastOppervlak);
                    // Closes the dialog and reports true to the caller of ShowDialog.
                    this.DialogResult = true;
                }
                else { this.ShowMessage("FOUT", "\"" + this.AangepastOppervlak.Omschrijving + "\" " + "\nbestaat al.", MessageDialogStyle.Affirmative).ConfigureAwait(false); }
            }
            else { this.ShowMessage("FOUT", "Vul de gegevens \ncorrect in.", MessageDialogStyle.Affirmative).ConfigureAwait(false); }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        public async System.Threading.Tasks.Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            // Uses the Theme colour scheme on the window's shared dialog options before each
            // message.
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await metroWindow.ShowMessageAsync(title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }
    }
}
