/*
 * Checks a typed description and, when it passes, builds a new facility with one Parameter per
 * parameter of the active tool's first facility part, plus a matching data entry, and appends both
 * to the input lists. Aanmaken does this work. A rejection shows a dialog through ShowMessage and
 * leaves the window open. Success or Annuleren sets DialogResult, which closes the window. Nothing
 * is written to disk here.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace RalsaTec
{
    /// <summary>
    /// Adds a facility of the active tool under a new description. Its parameters start at the
    /// start values of the tool's facility part and are held as reading gegevens.xml holds them;
    /// its data entry in VoorzieningGegevens is added at the same index.
    /// </summary>
    public partial class NieuwVoorziening : MetroWindow
    {
        /// <summary>
        /// The parameters that hold a choice as a whole number, as SimulatieLezen reads them; any
        /// name containing "vrm" is a shape choice too.
        /// </summary>
        private static readonly string[] KeuzeParameters = new string[] { "led", "led2", "ovl", "drl", "drl2", "wos", "elm_pos", "fou_aan", "dbt_hgt_led", "dbt_hgt_led2", "dbt_hgt_ovl" };

        public NieuwVoorziening()
        {
            InitializeComponent();
        }

        private void Aanmaken(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)this.DataContext;
            // Trimming means surrounding spaces never count, so " Put " is checked and stored as
            // "Put".
            string Omschrijving = OmschrijvingTekst.Text.Trim();

            // The same rules as WijzigVoorziening: a description is required, may not be a number
            // and may not be in use.
            if (string.IsNullOrWhiteSpace(Omschrijving))
            {
                // The dialog task is not awaited, so the handler returns at once with DialogResult
                // unset and the window stays open for a correction.
                this.ShowMessage("FOUT", "Vul een \nomschrijving in.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
            else if (double.TryParse(Omschrijving, NumberStyles.Any, CultureInfo.InvariantCulture, out double Getal))
            {
                // Any text that parses as a number under NumberStyles.Any and the invariant
                // culture is refused, such as "7" or "12e3".
                this.ShowMessage("FOUT", "Vul een geldige \nomschrijving in.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
            else if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(Omschrijving)).FirstOrDefault() != null)
            {
                // Equals compares case-sensitively, so "Put" and "put" can both exist.
                this.ShowMessage("FOUT", "\"" + Omschrijving + "\" \nbestaat al.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
            else
            {
                // Only the first part flagged Voorziening is used; any later one is ignored.
                SysteemOnderdeel Onderdeel = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Voorziening).FirstOrDefault();
                Voorziening Voorziening = new Voorziening()
                {
                    Omschrijving = Omschrijving,
                    Groep = null,
                    Actief = true,
                    Onderdeel = Onderdeel
                };

                foreach (SysteemOnderdeelParameter OnderdeelParameter in Onderdeel.SysteemOnderdeelParameters)
                {
                    Parameter Parameter = new Parameter()
                    {
                        Naam = OnderdeelParameter.Code,
                        Actief = OnderdeelParameter.Actief,
                        Zichtbaar = OnderdeelParameter.Zichtbaar,
                        Opslaan = OnderdeelParameter.Opslaan,
                        Optioneel = OnderdeelParameter.Optioneel
                    };

                    // The bool test runs first, so a start value of "True" or "false" becomes Bool
                    // even on a choice code.
                    if (bool.TryParse(OnderdeelParameter.BeginWaarde, out bool Waar))
                    {
                        Parameter.Bool = Waar;
                    }
                    else if (KeuzeParameters.Contains(OnderdeelParameter.Code) || OnderdeelParameter.Code.Contains("vrm"))
                    {
                        // A start value that does not parse leaves Keuze at 0, so "abc" gives Int
                        // 0.
                        int.TryParse(OnderdeelParameter.BeginWaarde, NumberStyles.Any, CultureInfo.InvariantCulture, out int Keuze);
                        Parameter.Int = Keuze;
                    }
                    else if (OnderdeelParameter.Code.Equals("typ_opp") || OnderdeelParameter.Code.Equals("type") || OnderdeelParameter.Code.Contains("num") || OnderdeelParameter.Code.Contains("bst"))
                    {
                        // Because the choice test comes first, a code containing both "vrm" and
                        // "num" ends up as Int, not String.
                        Parameter.String = OnderdeelParameter.BeginWaarde;
                    }
                    else
                    {
                        // Every other start value is kept as its unparsed text; it is read as a
                        // number only when the data entry is built below.
                        Parameter.Double = OnderdeelParameter.BeginWaarde;
                    }

                    Voorziening.Parameters.Add(Parameter);
                }

                // The data entry holds the description, the disconnection percentage and every
                // data field of GegevensVoorziening, with the facility's value where it has one.
                GegevensCollectie Gegevens = new GegevensCollectie()
                {
                    Gegevens = new ObservableCollection<ResultaatParameter>()
                    {
                        new ResultaatParameter() { Naam = "omschrijving", String = Omschrijving },
                        new ResultaatParameter() { Naam = "afkoppelpercentage", Double = Voorziening.AfkoppelPercentage }
                    }
                };
                foreach (ResultaatParameter Gegeven in ViewModel.Input.GegevensVoorziening)
                {
                    ResultaatParameter Kopie = new ResultaatParameter() { Naam = Gegeven.Naam };
                    Parameter Parameter = Voorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals(Gegeven.Naam)).FirstOrDefault();
                    // A data field gets a number only when a parameter with the same name holds
                    // parseable text in Double, e.g. "0.25" gives 0.25. Otherwise the copy is
                    // added without a Double.
                    if (Parameter != null && double.TryParse(Parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double Waarde))
                    {
                        Kopie.Double = Waarde;
                    }
                    Gegevens.Gegevens.Add(Kopie);
                }

                // Both lists are appended at the end in the same step, so Voorzieningen[i] and
                // VoorzieningGegevens[i] stay paired. This is where Aanmaken changes the input, so
                // a rejected description leaves both lists untouched.
                ViewModel.Input.Voorzieningen.Add(Voorziening);
                ViewModel.Input.VoorzieningGegevens.Add(Gegevens);
                this.DialogResult = true;
            }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow Venster = this;
            // This sets the window's own options object, so the Theme scheme also holds for any
            // later dialog of this window.
            Venster.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await DialogManager.ShowMessageAsync(Venster, title, message, dialogStyle, Venster.MetroDialogOptions);
        }
    }
}
