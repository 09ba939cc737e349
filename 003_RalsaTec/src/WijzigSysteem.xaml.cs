using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace RalsaTec
{
    /// <summary>
    /// Changes a system of a test location: its name, description, location, start and duration.
    /// The caller passes a copy; on success its folder has moved to the new name or location and
    /// its info.xml is rewritten.
    /// </summary>
    public partial class WijzigSysteem : MetroWindow, INotifyPropertyChanged
    {
        private Groep _groep;
        private Project _locatie;
        private readonly DateTime DatumBegin;
        private readonly string Duur;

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

        /// <summary>
        /// Set when the start or the duration changed: the results were made over the old period.
        /// </summary>
        public bool ResultatenVerwijderen { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public WijzigSysteem(Groep Groep, Project Locatie, Simulatie SysteemKopie)
        {
            this.Groep = Groep;
            this.Locatie = Locatie;
            Systeem = SysteemKopie;
            DatumBegin = SysteemKopie.DatumBegin;
            Duur = SysteemKopie.Duur;
            InitializeComponent();
        }

        private void Wijzigen(object sender, RoutedEventArgs e)
        {
            string Fout = NieuwSysteem.Controleren((ViewModel)DataContext, Systeem, Locatie);

            if (Fout != null)
            {
                ShowMessage("FOUT", Fout).ConfigureAwait(false);
                return;
            }

            string Pad = Path.Combine(Locatie.Pad, Systeem.Rekentool.Code, Systeem.Naam);

            if (!Pad.Equals(Systeem.Pad))
            {
                if (Directory.Exists(Pad) && !Pad.Equals(Systeem.Pad, StringComparison.InvariantCultureIgnoreCase))
                {
                    ShowMessage("FOUT", "\"" + Systeem.Naam + "\" bestaat al.").ConfigureAwait(false);
                    return;
                }

                try
                {
                    // Through a "_temp" name, as WijzigLocatie does, so that a change of case only
                    // also moves the folder.
                    Directory.Move(Systeem.Pad, Systeem.Pad + "_temp");
                    Directory.Move(Systeem.Pad + "_temp", Pad);
                }
                catch (IOException)
                {
                    // If the first move succeeded and the second failed, the folder is moved back
                    // from the "_temp" name.
                    if (Directory.Exists(Systeem.Pad + "_temp") && !Directory.Exists(Systeem.Pad))
                    {
                        Directory.Move(Systeem.Pad + "_temp", Systeem.Pad);
                    }
                    ShowMessage("FOUT", "Sluit alle bestanden en mappen.").ConfigureAwait(false);
                    return;
                }
            }

            Systeem.Pad = Pad;
            Systeem.Groep = Locatie.Groep.Naam;
            Systeem.Project = Locatie.Naam;
            Systeem.DatumGewijzigd = DateTime.Now;
            ResultatenVerwijderen = !Systeem.DatumBegin.Equals(DatumBegin) || !Equals(Systeem.Duur, Duur);
            NieuwSysteem.InfoSchrijven(Systeem);

            DialogResult = true;
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        public async Task<MessageDialogResult> ShowMessage(string title, string message)
        {
            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
            return await this.ShowMessageAsync(title, message, MessageDialogStyle.Affirmative, MetroDialogOptions);
        }
    }
}
