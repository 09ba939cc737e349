using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

using MahApps.Metro.Controls;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow
    {
        #region Rekentools

        /// <summary>
        /// Reads the calculation tools of rekentools.xml (in the default folder) into
        /// Static.Rekentools, in the order of the file. Of a tool only its code, name, type and
        /// flags are read: Open, Alpha, Slot and Niveau keep their start values, so a tool stays
        /// closed until OpenRalsatec opens it for the account's level. Its lists (components,
        /// schematic, location types, component groups) and its result views are read by
        /// RekentoolLijstenLezen. Its tile image is images/&lt;code&gt;.png. The default colour
        /// scheme follows the colours of the land-use tools' kinds.
        /// </summary>
        private void RekentoolsInlezen(string Pad)
        {
            XmlDocument Document = new XmlDocument();
            Document.Load(Pad);

            foreach (XmlElement Element in Document.SelectNodes("//rekentools/Rekentool"))
            {
                Rekentool Tegel = new Rekentool()
                {
                    Code = Element.GetAttribute("Code"),
                    Naam = Element.GetAttribute("Naam"),
                    Type = int.Parse(Element.GetAttribute("Type")),
                    Proeven = Element.GetAttribute("Proeven").Equals("True"),
                    MultiVoorziening = Element.GetAttribute("MultiVoorziening").Equals("True"),
                    Locatie = Element.GetAttribute("Locatie").Equals("True"),
                    SchematiseringAnimatie = Element.GetAttribute("SchematiseringAnimatie").Equals("True"),
                    DoorsnedenAnimatie = Element.GetAttribute("DoorsnedenAnimatie").Equals("True"),
                };
                if (Element.HasAttribute("LocatieZoom"))
                {
                    Tegel.LocatieZoom = int.Parse(Element.GetAttribute("LocatieZoom"));
                }
                Tegel.Tegel = new BitmapImage(new Uri("pack://application:,,,/images/" + Tegel.Code + ".png"));
                RekentoolLijstenLezen(Tegel, Element);

                ViewModel.Static.Rekentools.Add(Tegel);
            }

            // The default scheme has the empty code, the start value of the saved scheme code, so
            // it is the one selected until the user picks another.
            Kleurenschema Standaard = new Kleurenschema { Code = string.Empty, Naam = "standaard", Default = true, Rekentools = new ObservableCollection<RekentoolKleurenschema>() };
            foreach (Rekentool Tegel in ViewModel.Static.Rekentools.Where(Parameter => Parameter.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik)))
            {
                Standaard.Rekentools.Add(new RekentoolKleurenschema
                {
                    Code = Tegel.Code,
                    Groepen = new ObservableCollection<GroepKleurenschema>(Tegel.SysteemOnderdeelGroepen.Select(Groep => new GroepKleurenschema
                    {
                        Code = Groep.Code,
                        Omschrijving = Groep.Omschrijving,
                        Soorten = new ObservableCollection<SoortKleurenschema>(Groep.SysteemOnderdeelSoorten.Select(Soort => new SoortKleurenschema { Code = Soort.Code, Omschrijving = Soort.Omschrijving, Kleur = Soort.Kleur.Color }))
                    }))
                });
            }
            ViewModel.Static.Kleurenschemas.Add(Standaard);
        }

        /// <summary>
        /// Each child element of Element names a list property of Onderdeel; its children become
        /// the items of that list, read by RekentoolItemLezen. A property that is no list (a tool's
        /// ResultaatGrafieken) becomes the item that the element itself describes.
        /// </summary>
        private static void RekentoolLijstenLezen(object Onderdeel, XmlElement Element)
        {
            foreach (XmlElement Lijst in Element.ChildNodes.OfType<XmlElement>())
            {
                PropertyInfo Eigenschap = Onderdeel.GetType().GetProperty(Lijst.Name);
                if (!typeof(IList).IsAssignableFrom(Eigenschap.PropertyType))
                {
                    Eigenschap.SetValue(Onderdeel, RekentoolItemLezen(Lijst, Eigenschap.PropertyType));
                    continue;
                }
                IList Items = (IList)Activator.CreateInstance(Eigenschap.PropertyType);

                foreach (XmlElement Item in Lijst.ChildNodes.OfType<XmlElement>())
                {
                    Items.Add(RekentoolItemLezen(Item, Eigenschap.PropertyType.GetGenericArguments()[0]));
                }

                Eigenschap.SetValue(Onderdeel, Items);
            }
        }

        /// <summary>
        /// A new item of this class whose properties take the attributes of the same name: a
        /// colour as #AARRGGBB, points as "x,y x,y ..." (fractions of the drawing), any other value
        /// in the invariant culture. Its own lists follow from its child elements.
        /// </summary>
        private static object RekentoolItemLezen(XmlElement Element, Type Klasse)
        {
            object Item = Activator.CreateInstance(Klasse);

            foreach (XmlAttribute Attribuut in Element.Attributes)
            {
                PropertyInfo Eigenschap = Klasse.GetProperty(Attribuut.Name);

                if (Eigenschap.PropertyType.Equals(typeof(SolidColorBrush)))
                {
                    Eigenschap.SetValue(Item, new SolidColorBrush((Color)ColorConverter.ConvertFromString(Attribuut.Value)));
                }
                else if (Eigenschap.PropertyType.Equals(typeof(PointCollection)))
                {
                    Eigenschap.SetValue(Item, PointCollection.Parse(Attribuut.Value));
                }
                else
                {
                    Eigenschap.SetValue(Item, TypeDescriptor.GetConverter(Eigenschap.PropertyType).ConvertFromInvariantString(Attribuut.Value));
                }
            }

            RekentoolLijstenLezen(Item, Element);
            return Item;
        }

        #endregion
    }
}
