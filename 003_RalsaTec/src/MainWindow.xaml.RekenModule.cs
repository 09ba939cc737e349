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
    /// Only for active calculation tool type 2 and group S with kind b. The storage height brg_bak
    /// is set from the ground level minus the bottom level.
    /// </summary>
    private void PutDimensiesBerekenen(Voorziening Voorziening)
    {
      if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(2))
      {
        if (Voorziening.Groep.Groep.Code.Equals("S") && Voorziening.Groep.Soort.Code.Equals("b"))
        {
          // Runs only when both levels exist. brg_bak is not checked and must exist.
          if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault() != null)
          {
            var Diepte = 0d;
            // Despite its name, Diepte holds the ground level mvd_niv.
            double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Diepte);
            var Bodemniveau = 0d;
            double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Bodemniveau);
            var Toplaag = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault();
            // The difference is multiplied by 1000, so levels are taken in metres and the height
            // is stored in mm. Example: (2.5 - 1.0) * 1000 = 1500. Unparseable levels count as 0.
            Toplaag.Double = ((Diepte - Bodemniveau) * 1000).ToString(CultureInfo.InvariantCulture);
          }
        }
      }

    }
    private void TunnelDimensiesBerekenen(Voorziening Voorziening)
    {
      // The whole calculation is skipped unless all nine input parameters exist. afv_opp, ref_opp
      // and brg_wos are not checked here, so they must also exist on the tunnel and in its
      // VoorzieningGegevens entry.
      if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_bre")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afl_len")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afr_len")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ove_len")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ext_opp")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afl_tal")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afr_tal")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("niv_wos")).FirstOrDefault() != null)
      {
        var ElementLengte = 0d;
        // A value that TryParse cannot read becomes 0, and the calculation carries on with it.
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

        // Drained area = width times (element length + both connecting spans - bridged length)
        // plus the extra area. Example: 10*(100+20+30-5)+50 = 1500. A result of zero or less is
        // kept here and handled by the guards below.
        var OpppervlakTotaalVoorVerderop = ElementBreedte * (ElementLengte + AansluitvakLengteLinks + AansluitvakLengteRechts - OverbruggingLengte) + Extra;

        var Referentieoppervlak = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault();
        // Each value is written twice: as a number into the matching VoorzieningGegevens entry,
        // looked up by the facility's position in Voorzieningen, and as an invariant-culture
        // string on the parameter itself. Both copies must be updated together.
        ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening)].Gegevens.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double = OpppervlakTotaalVoorVerderop;
        Referentieoppervlak.Double = OpppervlakTotaalVoorVerderop.ToString(CultureInfo.InvariantCulture);
        var HalveLangstLijn = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault();
        // ref_opp gets the same area as afv_opp, so the tunnel's own reference area equals its
        // drained area.
        ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening)].Gegevens.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = OpppervlakTotaalVoorVerderop;
        HalveLangstLijn.Double = OpppervlakTotaalVoorVerderop.ToString(CultureInfo.InvariantCulture);

        // Only a positive area is divided by, and the level falls back to 0 otherwise.
        if (OpppervlakTotaalVoorVerderop > 0)
        {
          // Mean water level in mm over the drained area: level converted to metres, times the
          // wetted plan area (element length plus a level/2 strip per connection on each side),
          // divided by the area, back to mm. Example: level 500, width 10, length 100, one
          // connection each side gives 0.5*10*(100+0.25*2)/1000*1000 = 502.5.
          var GemiddeldeWaterstand = TunnelWaterstand / 1000d * ElementBreedte * (ElementLengte + TunnelWaterstand / 1000d / 2 * (AansluitvakAantalLinks + AansluitvakAantalRechts)) / OpppervlakTotaalVoorVerderop * 1000;
          ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening)].Gegevens.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double = GemiddeldeWaterstand;
          Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double = GemiddeldeWaterstand.ToString(CultureInfo.InvariantCulture);
        }
        else
        {
          ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening)].Gegevens.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double = 0;
          Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double = (0).ToString(CultureInfo.InvariantCulture);
        }

        // Facilities whose TopLaag matches this tunnel's Omschrijving sit beneath it. Each
        // receives the tunnel's area as its reference area, and its storage and capacity are
        // rescaled against that area.
        foreach (var Voorziening2 in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.TopLaag.Equals(Voorziening.Omschrijving)))
        {
          ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening2)].Gegevens.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = OpppervlakTotaalVoorVerderop;
          Voorziening2.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = OpppervlakTotaalVoorVerderop.ToString(CultureInfo.InvariantCulture);

          // inh_bak and cap_led are each optional on a lower facility. When one is present,
          // brg_bak or deb_led respectively must also exist.
          if (Voorziening2.Parameters.Where(Parameter => Parameter.Naam.Equals("inh_bak")).FirstOrDefault() != null)
          {
            var Totaal = 0d;
            double.TryParse(Voorziening2.Parameters.Where(Parameter => Parameter.Naam.Equals("inh_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Totaal);

            // A zero or negative area writes 0 instead of dividing.
            if (OpppervlakTotaalVoorVerderop > 0)
            {
              // Storage height in mm = content / area * 1000. Example: 300 / 1500 * 1000 = 200.
              ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening2)].Gegevens.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = Totaal / OpppervlakTotaalVoorVerderop * 1000;
              Voorziening2.Parameters.Where(SubParameter => SubParameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = (Totaal / OpppervlakTotaalVoorVerderop * 1000).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
              ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening2)].Gegevens.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = 0;
              Voorziening2.Parameters.Where(SubParameter => SubParameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = (0).ToString(CultureInfo.InvariantCulture);
            }
          }

          if (Voorziening2.Parameters.Where(Parameter => Parameter.Naam.Equals("cap_led")).FirstOrDefault() != null)
          {
            var Totaal = 0d;
            double.TryParse(Voorziening2.Parameters.Where(Parameter => Parameter.Naam.Equals("cap_led")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Totaal);

            if (OpppervlakTotaalVoorVerderop > 0)
            {
              // Discharge per area = capacity / area * 1000. Example: 15 / 1500 * 1000 = 10.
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
