using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;

namespace RalsaTec
{
    /// <summary>
    /// Creates a simulation folder Project.Pad\&lt;rekentool code&gt;\&lt;naam&gt; with its info.xml. When
    /// the caller hands in an existing simulation (one with a Pad), the same window renames or
    /// moves that folder instead and rewrites its info.xml; its rekentool then stays fixed.
    /// </summary>
    public partial class NieuwSimulatie : MetroWindow
    {
        public Groep Groep { get; set; }
        public Project Project { get; set; }
        public Simulatie Simulatie { get; set; }

        public NieuwSimulatie(Groep Groep, Project Project, Rekentool Rekentool)
        {
            InitializeComponent();
            this.Groep = Groep;
            this.Project = Project;
            this.Simulatie = new Simulatie { Rekentool = Rekentool };
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)this.DataContext;

            // The projects of the chosen group are offered, the selected project first.
            ProjectKeuze.ItemsSource = this.Groep != null ? this.Groep.Projecten : ViewModel.Static.Projecten;
            ProjectKeuze.SelectedItem = this.Project ?? ProjectKeuze.Items.Cast<Project>().FirstOrDefault();

            // Tools that work on tests keep their simulations in locations, not in projects. A new
            // simulation is offered only the tools the account opened; an existing one keeps its own.
            RekentoolKeuze.ItemsSource = ViewModel.Static.Rekentools.Where(Parameter => !Parameter.Proeven && (Parameter.Open || !string.IsNullOrEmpty(this.Simulatie.Pad))).ToList();
            RekentoolKeuze.SelectedItem = this.Simulatie.Rekentool;
            RekentoolKeuze.IsEnabled = string.IsNullOrEmpty(this.Simulatie.Pad);
        }

        private void Aanmaken(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)this.DataContext;
            Project Keuze = ProjectKeuze.SelectedItem as Project;
            Rekentool Rekentool = RekentoolKeuze.SelectedItem as Rekentool;

            if (Keuze == null || Rekentool == null)
            {
                this.ShowMessage("FOUT", "Kies een project en een rekentool.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
            else if (string.IsNullOrWhiteSpace(this.Simulatie.Naam))
            {
                this.ShowMessage("FOUT", "Ongeldige simulatienaam", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
            else
            {
                try
                {
                    string Pad = Path.Combine(Keuze.Pad, Rekentool.Code, this.Simulatie.Naam);

                    if (ViewModel.Static.ZwarteLijst.Contains(new DirectoryInfo(Pad).Name) || this.Simulatie.Naam.Contains("/"))
                    {
                        this.ShowMessage("FOUT", "Ongeldige simulatienaam.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                    }
                    // An existing folder is only a conflict when it is not the simulation's own, so
                    // a rename that changes letter case alone passes.
                    else if (Directory.Exists(Pad) && !Pad.Equals(this.Simulatie.Pad, StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.ShowMessage("FOUT", "\"" + this.Simulatie.Naam + "\" bestaat al.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(this.Simulatie.Pad))
                        {
                            Directory.CreateDirectory(Pad);
                            this.Simulatie.DatumAangemaakt = DateTime.Now;
                        }
                        else
                        {
                            // The detour through "_temp" lets a case-only rename through.
                            Directory.CreateDirectory(Path.GetDirectoryName(Pad));
                            Directory.Move(this.Simulatie.Pad, this.Simulatie.Pad + "_temp");
                            Directory.Move(this.Simulatie.Pad + "_temp", Pad);
                        }

                        // Filter and weight follow SimulatiesLaden: the active tool's simulations
                        // are shown in bold at the top.
                        this.Simulatie.Pad = Pad;
                        this.Simulatie.Groep = Keuze.Groep.Naam;
                        this.Simulatie.Project = Keuze.Naam;
                        this.Simulatie.Rekentool = Rekentool;
                        this.Simulatie.Filter = Rekentool.Equals(ViewModel.Static.Instellingen.ActieveRekentool);
                        this.Simulatie.FontWeight = this.Simulatie.Filter ? FontWeights.SemiBold : FontWeights.Normal;
                        this.Simulatie.DatumGewijzigd = DateTime.Now;
                        InfoSchrijven(Path.Combine(Pad, "info.xml"));

                        this.Project = Keuze;
                        this.DialogResult = true;
                    }
                }
                catch (PathTooLongException)
                {
                    this.ShowMessage("FOUT", "Simulatienaam te lang.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
                catch (IOException)
                {
                    // If the first move of a rename succeeded and the second failed, the folder is
                    // moved back from the "_temp" name.
                    if (!string.IsNullOrEmpty(this.Simulatie.Pad) && Directory.Exists(this.Simulatie.Pad + "_temp") && !Directory.Exists(this.Simulatie.Pad))
                    {
                        Directory.Move(this.Simulatie.Pad + "_temp", this.Simulatie.Pad);
                    }
                    this.ShowMessage("FOUT", "Sluit alle bestanden en mappen.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Writes every element SimulatiesLaden reads back, dates in the "yyyy MM dd HH:mm" form
        /// that SimulatieOpslaan also writes.
        /// </summary>
        private void InfoSchrijven(string Pad)
        {
            using (XmlWriter Writer = XmlWriter.Create(Pad))
            {
                Writer.WriteStartDocument();
                Writer.WriteStartElement("simulatie");
                Writer.WriteElementString("omschrijving", this.Simulatie.Omschrijving ?? string.Empty);
                Writer.WriteElementString("breedtegraad", this.Simulatie.Breedtegraad ?? string.Empty);
                Writer.WriteElementString("lengtegraad", this.Simulatie.Lengtegraad ?? string.Empty);
                Writer.WriteElementString("resultaten", this.Simulatie.Resultaten.ToString());
                Writer.WriteElementString("reeks_resultaten", this.Simulatie.ReeksResultaten.ToString());
                Writer.WriteElementString("buien_resultaten", this.Simulatie.BuienResultaten.ToString());
                Writer.WriteElementString("lozing_resultaten", this.Simulatie.LozingResultaten.ToString());
                Writer.WriteElementString("datum_aanmaak", this.Simulatie.DatumAangemaakt.ToString("yyyy MM dd HH:mm"));
                Writer.WriteElementString("datum_wijzig", this.Simulatie.DatumGewijzigd.ToString("yyyy MM dd HH:mm"));
                Writer.WriteElementString("datum_simulatie", this.Simulatie.DatumSimulatie.HasValue ? this.Simulatie.DatumSimulatie.Value.ToString("yyyy MM dd HH:mm") : string.Empty);
                Writer.WriteEndElement();
                Writer.WriteEndDocument();
            }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
            return await metroWindow.ShowMessageAsync(title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }
    }
}
