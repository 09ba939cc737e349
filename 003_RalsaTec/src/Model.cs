/*
 * Data objects for a substance (Stof), its sources (Bron) and its threshold values (Grenswaarde).
 * Each Stof and Bron constructor seeds a fixed list of named Parameter entries. The constructor
 * arguments fill some of these entries, and the rest start at zero. A Stof links to its thresholds
 * and sources only through the Grenswaarden and Bronnen collections. Those collections are
 * ObservableCollections, so they raise change notifications when items are added or removed.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Media;

namespace RalsaTec
{
    public class Stof
    {
        public Stof(string Stof, string Eenheid, double Afname)
        {
            StofParameters = new ObservableCollection<Parameter>
            {
                new Parameter { Naam = "stof", String = Stof },
                new Parameter { Naam = "eenheid", String = Eenheid },
                new Parameter { Naam = "proces", Double = "0" },
                new Parameter { Naam = "prc_mean", Double = (Afname / 24 / 60).ToString(CultureInfo.InvariantCulture) },
                new Parameter { Naam = "prc_c0", Double = "0" },
                new Parameter { Naam = "prc_max", Double = "0" },
                new Parameter { Naam = "t_sz", Int = 0 },
                new Parameter { Naam = "t_mnd", Int = 0 },
                new Parameter { Naam = "t_wk", Int = 0 },
                new Parameter { Naam = "t_dag", Int = 0 },
            };
            // Code is the lowercased substance name, which gives a case-insensitive key for the
            // same text.
            Code = Stof.ToLower();
        }
        public string Naam { get; set; }
        public string Afkorting { get; set; }
        public string Code { get; set; }
        public bool BeginConcentratie { get; set; }
        public bool Kental { get; set; }
        /// <summary>
        /// The constructor never sets Grenswaarden or Bronnen, so both stay null until they are
        /// assigned.
        /// </summary>
        public ObservableCollection<Grenswaarde> Grenswaarden { get; set; }
        public ObservableCollection<Parameter> StofParameters { get; set; }
        public ObservableCollection<Bron> Bronnen { get; set; }
    }

    public class Bron
    {
        public Bron(string Omschrijving, int ProcesCode, int Dag)
        {
            BronParameters = new ObservableCollection<Parameter>
            {
                new Parameter { Naam = "omschrijving", String = Omschrijving },
                new Parameter { Naam = "code", Double = ProcesCode.ToString() },
                new Parameter { Naam = "mean", Double = "0" },
                new Parameter { Naam = "min", Double = "0" },
                new Parameter { Naam = "max", Double = "0" },
                new Parameter { Naam = "t_sz", Int = 0 },
                new Parameter { Naam = "t_mnd", Int = 0 },
                new Parameter { Naam = "t_wk", Int = 0 },
                new Parameter { Naam = "t_dag", Int = Dag },
            };
            Code = ProcesCode;
        }
        public string Naam { get; set; }
        public double Kental { get; set; }
        public int Code { get; set; }
        public ObservableCollection<Parameter> BronParameters { get; set; }
    }

    public class Grenswaarde
    {
        public int Waarde { get; set; }
        public double ZiektePercentage { get; set; }
        public string Header { get; set; }
        public SolidColorBrush Kleur { get; set; }
    }
}
