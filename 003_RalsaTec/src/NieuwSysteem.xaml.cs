using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace RalsaTec
{
    /// <summary>
    /// Creates a system of a test location: a simulation folder &lt;locatie&gt;/&lt;rekentool&gt;/&lt;naam&gt;
    /// with the info.xml that SimulatiesLaden reads, including the start and the duration of the
    /// measurement it is run over.
    /// </summary>
    public partial class NieuwSysteem : MetroWindow, INotifyPropertyChanged
    {
        private Groep _groep;
        private Project _locatie;

        public Groep Groep
        {
            get { return _groep; }
            set
            {
                _groep = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Groep"));
            }
        }

        public Project Locatie
        {
            get { return _locatie; }
            set
            {
                _locatie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Locatie"));
            }
        }

        public Simulatie Systeem { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The location and its group are those selected in the tree; the system starts with the
        /// location's tool.
        /// </summary>
        public NieuwSysteem(Groep Groep, Project Locatie)
        {
            this.Groep = Groep;
            this.Locatie = Locatie;
            Systeem = new Simulatie { Rekentool = Locatie?.Rekentool, DatumBegin = DateTime.Today };
            InitializeComponent();
        }

        private void Aanmaken(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)DataContext;
            // As SysteemOpenen, only a tool the account opened is taken.
            string Fout = Systeem.Rekentool?.Open == false ? "Toegang tot '" + Systeem.Rekentool.Naam + "'-tegel geweigerd." : Controleren(ViewModel, Systeem, Locatie);

            if (Fout != null)
            {
                ShowMessage("FOUT", Fout).ConfigureAwait(false);
            }
            else
            {
                string Pad = Path.Combine(Locatie.Pad, Systeem.Rekentool.Code, Systeem.Naam);

                if (Directory.Exists(Pad))
                {
                    ShowMessage("FOUT", "\"" + Systeem.Naam + "\" bestaat al.").ConfigureAwait(false);
                }
                else
                {
                    Directory.CreateDirectory(Pad);
                    File.Create(Path.Combine(Pad, "logboek.txt")).Dispose();

                    Systeem.Pad = Pad;
                    Systeem.Groep = Locatie.Groep.Naam;
                    Systeem.Project = Locatie.Naam;
                    // As in SimulatiesLaden: systems of the active tool are marked and listed first.
                    Systeem.Filter = Systeem.Rekentool.Equals(ViewModel.Static.Instellingen.ActieveRekentool);
                    Systeem.FontWeight = Systeem.Filter ? FontWeights.SemiBold : FontWeights.Normal;
                    Systeem.DatumAangemaakt = DateTime.Now;
                    Systeem.DatumGewijzigd = DateTime.Now;
                    InfoSchrijven(Systeem);

                    DialogResult = true;
                }
            }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            if (Groep == null)
            {
                Groep = Locatie?.Groep ?? ((ViewModel)DataContext).Static.LocatieGroepen[0];
            }
        }

        /// <summary>
        /// A system needs a location, a tool of the test locations, a valid folder name and a
        /// duration of whole minutes above zero. Gives what is wrong, or null.
        /// </summary>
        internal static string Controleren(ViewModel ViewModel, Simulatie Systeem, Project Locatie)
        {
            if (Locatie == null)
            {
                return "Kies een locatie.";
            }

            if (Systeem.Rekentool == null || !Systeem.Rekentool.Proeven)
            {
                return "Kies een rekentool voor proeven.";
            }

            if (string.IsNullOrWhiteSpace(Systeem.Naam) || Systeem.Naam.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || Systeem.Naam.Equals("NUL") || ViewModel.Static.ZwarteLijst.Contains(Systeem.Naam))
            {
                return "Ongeldige systeemnaam.";
            }

            if (!int.TryParse(Systeem.Duur, NumberStyles.Integer, CultureInfo.InvariantCulture, out int Duur) || Duur <= 0)
            {
                return "Ongeldige duur (minuten).";
            }

            return null;
        }

        /// <summary>
        /// Writes info.xml of the system from its properties, with the dates as the rest of the
        /// program writes them ("yyyy MM dd HH:mm").
        /// </summary>
        internal static void InfoSchrijven(Simulatie Systeem)
        {
            using (XmlWriter Xml = XmlWriter.Create(Path.Combine(Systeem.Pad, "info.xml")))
            {
                Xml.WriteStartDocument();
                Xml.WriteStartElement("simulatie");
                Xml.WriteElementString("omschrijving", Systeem.Omschrijving ?? string.Empty);
                Xml.WriteElementString("breedtegraad", Systeem.Breedtegraad ?? string.Empty);
                Xml.WriteElementString("lengtegraad", Systeem.Lengtegraad ?? string.Empty);
                Xml.WriteElementString("resultaten", Systeem.Resultaten.ToString());
                Xml.WriteElementString("reeks_resultaten", Systeem.ReeksResultaten.ToString());
                Xml.WriteElementString("buien_resultaten", Systeem.BuienResultaten.ToString());
                Xml.WriteElementString("lozing_resultaten", Systeem.LozingResultaten.ToString());
                Xml.WriteElementString("datum_aanmaak", Systeem.DatumAangemaakt.ToString("yyyy MM dd HH:mm"));
                Xml.WriteElementString("datum_wijzig", Systeem.DatumGewijzigd.ToString("yyyy MM dd HH:mm"));
                Xml.WriteElementString("datum_simulatie", Systeem.DatumSimulatie?.ToString("yyyy MM dd HH:mm") ?? string.Empty);
                Xml.WriteElementString("datum_begin", Systeem.DatumBegin.ToString("yyyy MM dd HH:mm"));
                Xml.WriteElementString("duur", Systeem.Duur);
                Xml.WriteEndElement();
                Xml.WriteEndDocument();
            }
        }

        public async Task<MessageDialogResult> ShowMessage(string title, string message)
        {
            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
            return await this.ShowMessageAsync(title, message, MessageDialogStyle.Affirmative, MetroDialogOptions);
        }
    }
}
