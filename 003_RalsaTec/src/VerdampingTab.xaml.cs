using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for VerdampingTab.xaml: one evaporation series with its description,
    /// factor and monthly values in mm. A series that is not read-only is written when it is made
    /// and after an edit to _verdampingen/&lt;Code&gt;.xml in the projects folder, in the form that
    /// VerdampingInlezen and the engine read.
    /// </summary>
    public partial class VerdampingTab : UserControl, INotifyPropertyChanged
    {
        private ViewModel ViewModel;
        private Verdamping _verdamping = null;
        private bool VerdampingAangepast = false;

        public event PropertyChangedEventHandler PropertyChanged;

        public VerdampingTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// "Standaard" for a series of the default folder, "Aangepast" for one of the projects folder.
        /// </summary>
        public string Type { get; set; }

        public string Code { get; set; }

        public bool AlleenLezen { get; set; }

        /// <summary>
        /// A series just made in NieuweVerdamping, not yet written.
        /// </summary>
        public bool Nieuw { get; set; }

        public Verdamping Verdamping
        {
            get { return _verdamping; }
            set { _verdamping = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Verdamping")); }
        }

        private void VerdampingTabLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel = (ViewModel)DataContext;
            Verdamping = ViewModel.Static.Verdampingen.Where(Parameter => Parameter.Code.Equals(Code)).FirstOrDefault();
            // Showing the series fills the text boxes, which is no edit; a new series is written at
            // once with its start values, so a simulation can choose it unedited.
            VerdampingAangepast = Nieuw;
            Nieuw = false;
            VerdampingOpslaan(sender, e);
        }

        private void ParameterAangepast(object sender, EventArgs e)
        {
            VerdampingAangepast = true;
        }

        /// <summary>
        /// Called on every LostFocus, but it writes only after an edit: the root "Verdamping" with
        /// "omschrijving" and "factor", and per month a "Maand" with the month name and its
        /// "Hoogte" in mm, in the invariant culture.
        /// </summary>
        private void VerdampingOpslaan(object sender, RoutedEventArgs e)
        {
            if (VerdampingAangepast && !AlleenLezen && Verdamping != null)
            {
                string Folder = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_verdampingen");
                Directory.CreateDirectory(Folder);
                using (XmlWriter writer = XmlWriter.Create(Path.Combine(Folder, Code + ".xml")))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Verdamping");
                    writer.WriteAttributeString("omschrijving", Verdamping.Omschrijving);
                    writer.WriteAttributeString("factor", Verdamping.Factor);
                    foreach (VerdampingData Data in Verdamping.VerdampingData)
                    {
                        writer.WriteStartElement("Maand");
                        writer.WriteElementString("Maand", Data.Maand);
                        writer.WriteElementString("Hoogte", Data.Verdamping.ToString(CultureInfo.InvariantCulture));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
                VerdampingAangepast = false;
            }
        }
    }
}
