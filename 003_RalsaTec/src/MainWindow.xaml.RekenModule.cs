/*
 * Derives dimension parameters of a facility (Voorziening) from its other named parameters: a
 * reference area (ref_opp) and a storage or discharge expressed per unit of that area. Parameters
 * are found by name, taking the first match; their values are strings read and written with the
 * invariant culture. Each result is also copied to the numeric Double of the
 * ViewModel.Input.VoorzieningGegevens entry at the facility's index in
 * ViewModel.Input.Voorzieningen, so the two lists are treated as parallel. The pond, wadi and
 * crate calculations share the DimensiesAanwezig, DimensieWaarde, BergingSchrijven and
 * DimensieSchrijven helpers. The tunnel calculation also pushes its area to the facilities that
 * name the tunnel as their top layer.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Win32;

namespace RalsaTec
{
  public partial class MainWindow
  {
    /// <summary>
    /// Acts only when the active tool is of type Grondgebruik and the facility's group code is "S"
    /// with kind code "b". It then sets brg_bak to the height between mvd_niv and bod_niv in mm.
    /// For example, levels 1.0 and 0.2 give 800. Unlike the helpers below, it writes only the
    /// parameter and not the VoorzieningGegevens entry.
    /// </summary>
    private void PutDimensiesBerekenen(Voorziening Voorziening)
    {
      if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
      {
        if (Voorziening.Groep.Groep.Code.Equals("S") && Voorziening.Groep.Soort.Code.Equals("b"))
        {
          // Both levels must be present. A value that does not parse leaves its variable at 0,
          // because TryParse sets the out value to 0 on failure.
          if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault() != null)
          {
            var MvdNiveau = 0d;
            double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MvdNiveau);
            var Bodemniveau = 0d;
            double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Bodemniveau);
            var Toplaag = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault();
            // Multiplying by 1000 turns the difference in metres into mm.
            Toplaag.Double = ((MvdNiveau - Bodemniveau) * 1000).ToString(CultureInfo.InvariantCulture);
          }
        }
      }

    }
    /// <summary>
    /// Pond: a facility with two slopes (elm_tal, elm_tal2), a ground level and a bottom level.
    /// Its volume follows Formules.VolumeVijver over the depth mvd_niv - bod_niv (m); ref_opp
    /// becomes elm_len * elm_bre and brg_bak that volume in mm over ref_opp. Returns false, and
    /// changes nothing, for any other facility.
    /// </summary>
    private bool VijverDimensiesBerekenen(Voorziening Voorziening)
    {
      // All eight names must be present. Otherwise the method returns before anything is written.
      if (!DimensiesAanwezig(Voorziening, "elm_len", "elm_bre", "elm_tal", "elm_tal2", "mvd_niv", "bod_niv", "ref_opp", "brg_bak"))
      {
        return false;
      }
      double Lengte = DimensieWaarde(Voorziening, "elm_len");
      double Breedte = DimensieWaarde(Voorziening, "elm_bre");
      // Example: levels 1.0 and 0.2 give a depth of 0.8 m.
      double Diepte = DimensieWaarde(Voorziening, "mvd_niv") - DimensieWaarde(Voorziening, "bod_niv");
      // A depth of zero or less skips the formula, so the storage becomes 0.
      double Volume = Diepte > 0 ? Formules.VolumeVijver(Lengte, Breedte, DimensieWaarde(Voorziening, "elm_tal"), DimensieWaarde(Voorziening, "elm_tal2"), Diepte) : 0;
      // For example, a volume of 8 m3 over 10 m by 2 m gives ref_opp 20 and brg_bak 400 mm.
      BergingSchrijven(Voorziening, "brg_bak", Lengte * Breedte, Volume);
      return true;
    }

    /// <summary>
    /// Wadi: a facility with one slope elm_tal and a depth elm_hoo (mm). Its volume is the
    /// trapezium of Formules.VolumeTrapezium filled to that depth; ref_opp becomes elm_len *
    /// elm_bre and brg_wos, the storage above ground, that volume in mm over ref_opp.
    /// </summary>
    private bool WadiDimensiesBerekenen(Voorziening Voorziening)
    {
      // All six names must be present. Otherwise nothing is written.
      if (!DimensiesAanwezig(Voorziening, "elm_len", "elm_bre", "elm_tal", "elm_hoo", "ref_opp", "brg_wos"))
      {
        return false;
      }
      double Lengte = DimensieWaarde(Voorziening, "elm_len");
      double Breedte = DimensieWaarde(Voorziening, "elm_bre");
      // elm_hoo is kept in mm, so 300 becomes 0.3 m here. The same value is passed both as the
      // trapezium's height and as its fill level.
      double Diepte = DimensieWaarde(Voorziening, "elm_hoo") / 1000d;
      // Example: 10 m by 2 m, slope 3, depth 0.3 m gives (2 + 3 * 0.3) * 0.3 * 10 = 8.7 m3.
      double Volume = Formules.VolumeTrapezium(Lengte, Breedte, Diepte, DimensieWaarde(Voorziening, "elm_tal"), 0, Diepte);
      // Continuing the example above, 8.7 m3 over 20 m2 gives brg_wos 435 mm.
      BergingSchrijven(Voorziening, "brg_wos", Lengte * Breedte, Volume);
      return true;
    }

    /// <summary>
    /// Crate: a box of elm_len by elm_bre (m) and elm_hoo (mm) with porosity elm_por. ref_opp
    /// becomes elm_len * elm_bre and brg_bak the pore volume in mm over ref_opp.
    /// </summary>
    private bool KratDimensiesBerekenen(Voorziening Voorziening)
    {
      // All six names must be present. Otherwise nothing is written.
      if (!DimensiesAanwezig(Voorziening, "elm_len", "elm_bre", "elm_hoo", "elm_por", "ref_opp", "brg_bak"))
      {
        return false;
      }
      double Lengte = DimensieWaarde(Voorziening, "elm_len");
      double Breedte = DimensieWaarde(Voorziening, "elm_bre");
      // The height is converted from mm to m, so 400 becomes 0.4.
      double Hoogte = DimensieWaarde(Voorziening, "elm_hoo") / 1000d;
      // Example: 2 m by 1 m by 0.4 m at porosity 0.95 holds 0.76 m3, which is 380 mm over 2 m2.
      double Volume = Formules.VolumeRechthoekStaand(Lengte, Breedte, Hoogte, Hoogte) * DimensieWaarde(Voorziening, "elm_por");
      BergingSchrijven(Voorziening, "brg_bak", Lengte * Breedte, Volume);
      return true;
    }

    /// <summary>
    /// True only when every name has at least one matching parameter. An empty name list gives
    /// true.
    /// </summary>
    private bool DimensiesAanwezig(Voorziening Voorziening, params string[] Namen)
    {
      return Namen.All(Naam => Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Naam)).FirstOrDefault() != null);
    }

    /// <summary>
    /// The parameter's value read with the invariant culture; text that does not parse counts as 0.
    /// </summary>
    private double DimensieWaarde(Voorziening Voorziening, string Naam)
    {
      // Only the first parameter with the name is read; later duplicates are ignored. With
      // NumberStyles.Any under the invariant culture, a comma is a group separator, so "0,5" reads
      // as 5.
      double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Naam)).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double Waarde);
      return Waarde;
    }

    /// <summary>
    /// Writes the area to ref_opp and the volume as mm over that area to Berging, on the parameter
    /// and, as TunnelDimensiesBerekenen does, in the facility's VoorzieningGegevens entry. An area
    /// of zero or less gives a storage of 0.
    /// </summary>
    private void BergingSchrijven(Voorziening Voorziening, string Berging, double Oppervlak, double Volume)
    {
      // ref_opp is written first, and the storage that follows is computed over the same area.
      DimensieSchrijven(Voorziening, "ref_opp", Oppervlak);
      // The storage is the volume divided by the area and times 1000, i.e. mm of water over the
      // area.
      DimensieSchrijven(Voorziening, Berging, Oppervlak > 0 ? Volume / Oppervlak * 1000 : 0);
    }

    /// <summary>
    /// The first parameter with the name gets the value as text; the matching entry in
    /// VoorzieningGegevens gets it as a number. The entry is updated only when the facility is
    /// found in Voorzieningen at an index that exists in VoorzieningGegevens. If that entry lacks
    /// the name, it is left alone.
    /// </summary>
    private void DimensieSchrijven(Voorziening Voorziening, string Naam, double Waarde)
    {
      // The parameter must exist. The callers ensure this through DimensiesAanwezig.
      Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Naam)).FirstOrDefault().Double = Waarde.ToString(CultureInfo.InvariantCulture);
      int Index = ViewModel.Input.Voorzieningen.IndexOf(Voorziening);
      if (Index >= 0 && Index < ViewModel.Input.VoorzieningGegevens.Count)
      {
        ResultaatParameter Gegeven = ViewModel.Input.VoorzieningGegevens[Index].Gegevens.Where(Parameter => Parameter.Naam.Equals(Naam)).FirstOrDefault();
        if (Gegeven != null)
        {
          Gegeven.Double = Waarde;
        }
      }
    }
    /// <summary>
    /// Computes the tunnel's area and writes it to afv_opp and ref_opp. It then derives the mean
    /// water level brg_wos from niv_wos and rescales the dependent facilities to the new area.
    /// Unlike the helpers above, it writes the VoorzieningGegevens entries directly, by index.
    /// </summary>
    private void TunnelDimensiesBerekenen(Voorziening Voorziening)
    {
      // All nine inputs must be present. The writes below also expect afv_opp, ref_opp and brg_wos
      // on the facility and on its VoorzieningGegevens entry.
      if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_bre")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afl_len")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afr_len")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ove_len")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ext_opp")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afl_tal")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afr_tal")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("niv_wos")).FirstOrDefault() != null)
      {
        var ElementLengte = 0d;
        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out ElementLengte);
        var ElementBreedte = 0d;
        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_bre")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out ElementBreedte);
        var AansluitvakLengteLinks = 0d;
        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afl_len")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out AansluitvakLengteLinks);
        var AansluitvakLengteRechts = 0d;
        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afr_len")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out AansluitvakLengteRechts);
        var AansluitvakAantalLinks = 0d;
        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afl_tal")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out AansluitvakAantalLinks);
        var AansluitvakAantalRechts = 0d;
        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afr_tal")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out AansluitvakAantalRechts);
        var OverbruggingLengte = 0d;
        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ove_len")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out OverbruggingLengte);
        var Extra = 0d;
        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ext_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Extra);
        var TunnelWaterstand = 0d;
        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("niv_wos")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out TunnelWaterstand);

        // The area is the width times (element length + both connector lengths − bridged length),
        // plus the extra area. For example, width 2, length 10, connectors 1 and 1, bridged 2 and
        // extra 5 give 2 × 10 + 5 = 25.
        var OpppervlakTotaalVoorVerderop = ElementBreedte * (ElementLengte + AansluitvakLengteLinks + AansluitvakLengteRechts - OverbruggingLengte) + Extra;

        var AfvoerendOppervlak = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault();
        // The entry is taken at the same index as the facility in Voorzieningen. Both afv_opp and
        // ref_opp get the same area.
        ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening)].Gegevens.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double = OpppervlakTotaalVoorVerderop;
        AfvoerendOppervlak.Double = OpppervlakTotaalVoorVerderop.ToString(CultureInfo.InvariantCulture);
        var Referentieoppervlak = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault();
        ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening)].Gegevens.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = OpppervlakTotaalVoorVerderop;
        Referentieoppervlak.Double = OpppervlakTotaalVoorVerderop.ToString(CultureInfo.InvariantCulture);

        // An area of zero or less gives a water level of 0, so there is no division by it.
        if (OpppervlakTotaalVoorVerderop > 0)
        {
          // niv_wos is in mm and is converted to metres. The volume is the level times the width
          // times (length + level / 2 × the total number of connectors). For example, 200 mm,
          // width 2, length 10 and two connectors give 0.2 × 2 × (10 + 0.1 × 2) = 4.08. Over an
          // area of 25, this is 163.2 mm.
          var GemiddeldeWaterstand = TunnelWaterstand / 1000d * ElementBreedte * (ElementLengte + TunnelWaterstand / 1000d / 2 * (AansluitvakAantalLinks + AansluitvakAantalRechts)) / OpppervlakTotaalVoorVerderop * 1000;
          ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening)].Gegevens.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double = GemiddeldeWaterstand;
          Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double = GemiddeldeWaterstand.ToString(CultureInfo.InvariantCulture);
        }
        else
        {
          ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening)].Gegevens.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double = 0;
          Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double = (0).ToString(CultureInfo.InvariantCulture);
        }

        // Every facility whose Onderdeel.TopLaag equals this tunnel's Omschrijving receives the
        // tunnel's area as its ref_opp. Its per-area values are then recomputed over that area.
        foreach (var Voorziening2 in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.TopLaag.Equals(Voorziening.Omschrijving)))
        {
          ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening2)].Gegevens.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = OpppervlakTotaalVoorVerderop;
          Voorziening2.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = OpppervlakTotaalVoorVerderop.ToString(CultureInfo.InvariantCulture);

          // inh_bak, when present, becomes brg_bak as the total over the area times 1000. For
          // example, 5 over 25 gives 200.
          if (Voorziening2.Parameters.Where(Parameter => Parameter.Naam.Equals("inh_bak")).FirstOrDefault() != null)
          {
            var Totaal = 0d;
            double.TryParse(Voorziening2.Parameters.Where(Parameter => Parameter.Naam.Equals("inh_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Totaal);

            if (OpppervlakTotaalVoorVerderop > 0)
            {
              ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening2)].Gegevens.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = Totaal / OpppervlakTotaalVoorVerderop * 1000;
              Voorziening2.Parameters.Where(SubParameter => SubParameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = (Totaal / OpppervlakTotaalVoorVerderop * 1000).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
              ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening2)].Gegevens.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = 0;
              Voorziening2.Parameters.Where(SubParameter => SubParameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = (0).ToString(CultureInfo.InvariantCulture);
            }
          }

          // cap_led, when present, becomes deb_led with the same scaling as inh_bak.
          if (Voorziening2.Parameters.Where(Parameter => Parameter.Naam.Equals("cap_led")).FirstOrDefault() != null)
          {
            var Totaal = 0d;
            double.TryParse(Voorziening2.Parameters.Where(Parameter => Parameter.Naam.Equals("cap_led")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Totaal);

            if (OpppervlakTotaalVoorVerderop > 0)
            {
              ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening2)].Gegevens.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = Totaal / OpppervlakTotaalVoorVerderop * 1000;
              Voorziening2.Parameters.Where(SubParameter => SubParameter.Naam.Equals("deb_led")).FirstOrDefault().Double = (Totaal / OpppervlakTotaalVoorVerderop * 1000).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
              ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening2)].Gegevens.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = 0;
              Voorziening2.Parameters.Where(SubParameter => SubParameter.Naam.Equals("deb_led")).FirstOrDefault().Double = (0).ToString(CultureInfo.InvariantCulture);
            }
          }
        }
      }
    }
  }
}
