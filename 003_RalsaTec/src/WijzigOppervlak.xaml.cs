/*
 * Dialog that edits one surface entry (Inloop) stored at a given position in the view model's
 * InloopAangepast list. The constructor keeps the entry and its position and has
 * NieuwOppervlak.GegevensOpbouwen fill OppervlakGegevens for it. When the window loads, an empty
 * TypeOppervlak is taken from the nearest earlier entry. Wijzigen writes the entry back only if
 * all textboxes are valid and no other position already uses its description; errors appear as
 * MahApps message dialogs.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for WijzigOppervlak.xaml
    /// </summary>
    public partial class WijzigOppervlak : MetroWindow
    {
        public Inloop AangepastOppervlak { get; set; }
        /// <summary>
        /// Overwritten by the constructor; used both as the list slot to replace and as the start
        /// of the backward type search.
        /// </summary>
        private int OppervlakIndex = -1;

        public WijzigOppervlak(Inloop ActiefOppervlak, int OppervlakNummer)
        {
            InitializeComponent();
            this.AangepastOppervlak = ActiefOppervlak;
            OppervlakIndex = OppervlakNummer;
            NieuwOppervlak.GegevensOpbouwen(OppervlakGegevens, this.AangepastOppervlak);
        }

        private void Wijzigen(object sender, RoutedEventArgs e)
        {
            var vm = (ViewModel)this.DataContext;
            bool IsValid = true;

            // Only direct TextBox children of the panel are checked; the first validation error
            // ends the scan.
            var _textboxs = OppervlakGegevens.Children.OfType<TextBox>();
            foreach (var textboxitem in _textboxs)
            {
                var bindingExpression = textboxitem.GetBindingExpression(TextBox.TextProperty);
                if (bindingExpression.HasValidationError)
                {
                    IsValid = false;
                    break;
                }
            }

            if (IsValid)
            {
                NieuwOppervlak.OmschrijvingBepalen(AangepastOppervlak);
                // Controleer of er een nieuw gebied of bestaande gebied aangepast wordt
                var _bestaand = vm.Input.InloopAangepast.Where(Parameter => Parameter.Omschrijving.Equals(AangepastOppervlak.Omschrijving)).FirstOrDefault();

                if (_bestaand == null)
                {
                    vm.Input.InloopAangepast[OppervlakIndex] = AangepastOppervlak;
                    this.DialogResult = true;
                }
                else
                {
                    // Example: editing position 2 with a match at position 2 means the entry kept
                    // its own description and is replaced; a match at position 0 is a clash.
                    if (vm.Input.InloopAangepast.IndexOf(_bestaand).Equals(OppervlakIndex))
                    {
                        vm.Input.InloopAangepast[OppervlakIndex] = AangepastOppervlak;
                        this.DialogResult = true;
                    }
                    else
                    {
                        // The dialog is not awaited, so the window stays open for correction.
                        var _ = ShowMessage("FOUT", "\"" + AangepastOppervlak.Omschrijving + "\" \nbestaat al.", MessageDialogStyle.Affirmative);
                    }
                }
            }   
            else
            {
                var _ = ShowMessage("FOUT", "Vul de gegevens \ncorrect in.", MessageDialogStyle.Affirmative);
            } 
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            // Closes the window without touching the list.
            this.DialogResult = false;
        }

        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            // Changes this window's shared dialog options, so later dialogs keep this scheme.
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await DialogManager.ShowMessageAsync(metroWindow, title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            var vm = (ViewModel)this.DataContext;

            if (string.IsNullOrWhiteSpace(AangepastOppervlak.TypeOppervlak))
            {
                // Zoek het type oppervlak op in de andere of is de eerste
                for (int i = OppervlakIndex; i >= 0; i--)
                {
                    var _type = vm.Input.InloopAangepast[i].TypeOppervlak;
                    if (string.IsNullOrWhiteSpace(_type))
                        continue;
                    else
                    {
                        AangepastOppervlak.TypeOppervlak = _type;
                        break;
                    }
                }
            }
        }
    }
}
