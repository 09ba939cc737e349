using System;
using System.Windows;
using System.Windows.Media;

namespace RalsaTec
{
    /// <summary>
    /// Basistype voor een neerslagdatapunt
    /// </summary>
    public class NeerslagDataPunt
    {
        /// <summary>
        /// Het jaartal
        /// </summary>
        public int Jaar { get; set; }

        /// <summary>
        /// De maand
        /// </summary>
        public int Maand { get; set; }

        /// <summary>
        /// Index naar de dataset
        /// </summary>
        public int Index { get; set; }
    }

    /// <summary>
    /// Basistype voor een neerslaggebeurtenis
    /// </summary>
    public class NeerslagGebeurtenis
    {
        /// <summary>
        /// De hoeveelheid mm neerslag in de gebeurtenis 
        /// </summary>
        public double Neerslag { get; set; }

        /// <summary>
        /// De datum van de gebeurtenis
        /// </summary>
        public string Datum { get; set; }

        /// <summary>
        /// De tijdstap waarop de neerslaggebeurtenis ingaat.
        /// </summary>
        public int TijdStap { get; set; }

        /// <summary>
        /// De netto duur van de neerslaggebeurtenis
        /// </summary>
        public int NettoDuur { get; set; }

        /// <summary>
        /// De bruto duur van de neerslaggebeurtenis
        /// </summary>
        public int BrutoDuur { get; set; }
    }

    /// <summary>
    /// Basistype voor verdamping data
    /// </summary>
    public class VerdampingData
    {
        /// <summary>
        /// Default constructor voor verdamping data
        /// </summary>
        public VerdampingData()
        {
            // Both fields start at defined values, so a new instance never has a null month and
            // holds no evaporation until it is filled in.
            Maand = string.Empty;
            Verdamping = 0.0;
        }

        /// <summary>
        /// Maand waarop de verdamping betrekking heeft
        /// </summary>
        public string Maand { get; set; }

        /// <summary>
        /// Hoeveelheid verdamping in de betreffende Maand
        /// </summary>
        public double Verdamping { get; set; }
    }

    /// <summary>
    /// Describes a calculation tool type by name, with flags for whether it uses an element, a
    /// first well and a second well.
    /// </summary>
    public class RekentoolType
    {
        public string Naam { get; set; }
        public bool Element { get; set; }
        public bool EerstePut { get; set; }
        public bool TweedePut { get; set; }
    }

    /// <summary>
    /// Describes a line in the schematic: no arrowhead, aliased edges and visible by default.
    /// </summary>
    public class SchematiseringIndicator
    {
        public SchematiseringIndicator()
        {
            this.Pijl = false;
            // EdgeMode.Aliased draws the polyline without anti-aliasing, giving sharp edges. The
            // property name matches the enum value.
            this.Aliased = EdgeMode.Aliased;
            this.Zichtbaar = Visibility.Visible;
        }

        public string Omschrijving { get; set; }
        /// <summary>
        /// Punten has no default and stays null until assigned.
        /// </summary>
        public PointCollection Punten { get; set; }
        public bool Pijl { get; set; }
        public EdgeMode Aliased { get; set; }
        public Visibility Zichtbaar { get; set; }
    }

    public class GrafiekParameter
    {
        /// <summary>
        /// All three series flags start off. Kleur has no default and stays null until assigned.
        /// </summary>
        public GrafiekParameter()
        {
            this.Voorziening = false;
            this.Neerslag = false;
            this.Berging = false;
        }

        public string Naam { get; set; }
        public string Code { get; set; }
        public string Omschrijving { get; set; }
        public bool Voorziening { get; set; }
        public bool Neerslag { get; set; }
        public bool Berging { get; set; }
        public SolidColorBrush Kleur { get; set; }
    }

    /// <summary>
    /// Holds one session's date, duration and simulation counts.
    /// </summary>
    public class Sessie
    {
        public DateTime Datum { get; set; }
        public int Duur { get; set; }
        /// <summary>
        /// AantalSimulaties is not created here and stays null until assigned.
        /// </summary>
        public SimulatieAantal AantalSimulaties { get; set; }
    }

    public class SimulatieAantal
    {
        /// <summary>
        /// Every counter starts at zero. This is already the default for int, so the assignments
        /// only make the starting state explicit.
        /// </summary>
        public SimulatieAantal()
        {
            this.Bekeken = 0;
            this.Infiltratieproeven = 0;
            this.Perceel = 0;
            this.WaterOpStraat = 0;
            this.C2200 = 0;
            this.Varianten = 0;
            this.Benutten = 0;
            this.Fontein = 0;
            this.Wijk = 0;
            this.Tunnelbak = 0;
        }

        public int Bekeken { get; set; }
        public int Infiltratieproeven { get; set; }
        public int Perceel { get; set; }
        public int WaterOpStraat { get; set; }
        public int C2200 { get; set; }
        public int Varianten { get; set; }
        public int Benutten { get; set; }
        public int Fontein { get; set; }
        public int Wijk { get; set; }
        public int Tunnelbak { get; set; }
    }
}
