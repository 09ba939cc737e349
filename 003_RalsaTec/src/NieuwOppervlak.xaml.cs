using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    public partial class NieuwOppervlak : MetroWindow
    {
        /// <summary>
        /// The new surface is built here and filled through the form bindings, and only this
        /// instance is added to the list on success.
        /// </summary>
        public Inloop AangepastOppervlak { get; set; }
        public NieuwOppervlak()
        {
            InitializeComponent();
            this.AangepastOppervlak = new Inloop();
        }
        private void Aanmaken(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)this.DataContext;

            bool Geldig = true;

            // Only TextBoxes directly in OppervlakGegevens are checked; a validation error stops
            // the scan at the first hit.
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
                // Names are compared with Equals, so the check is case-sensitive and "Dak" and
                // "dak" both get in.
                Inloop Adres = ViewModel.Input.InloopAangepast.Where(Parameter => Parameter.Omschrijving.Equals(this.AangepastOppervlak.Omschrijving)).FirstOrDefault();
                if (Adres == null)
                {
                    ViewModel.Input.InloopAangepast.Add(this.AangepastOppervlak);
                    // Setting DialogResult closes the window; on any error it stays open so the
                    // user can correct the entries.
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
            // This changes the window's shared MetroDialogOptions, so later dialogs on this window
            // keep the Theme scheme.
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await metroWindow.ShowMessageAsync(title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }
    }
}
