/*
 * Holds one legend row: a colour brush with its term, colour text and description.
 */
using System.Windows.Media;

namespace RalsaTec
{
    public class LegendaKleur
    {
        public SolidColorBrush Kleur { get; set; }
        public string Term { get; set; }
        public string RGB { get; set; }
        public string Omschrijving { get; set; }
    }
}
