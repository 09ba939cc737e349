/*
 * A colour scheme as a tree of plain data: scheme, then Rekentools, then groups, then sorts, with
 * each sort holding a colour. No level raises change events, and every collection is null until
 * assigned. Nothing here keeps Default set on one scheme only.
 */
using System.Collections.ObjectModel;

namespace RalsaTec
{
    public class Kleurenschema
    {
        public string Code { get; set; }
        public string Naam { get; set; }
        public bool Default { get; set; }
        public ObservableCollection<RekentoolKleurenschema> Rekentools { get; set; }
    }

    public class RekentoolKleurenschema
    {
        public string Code { get; set; }
        public ObservableCollection<GroepKleurenschema> Groepen { get; set; }
    }

    public class GroepKleurenschema
    {
        public string Omschrijving { get; set; }
        public string Code { get; set; }
        public ObservableCollection<SoortKleurenschema> Soorten { get; set; }
    }

    public class SoortKleurenschema
    {
        public string Omschrijving { get; set; }
        public string Code { get; set; }
        public System.Windows.Media.Color Kleur { get; set; }
    }
}
