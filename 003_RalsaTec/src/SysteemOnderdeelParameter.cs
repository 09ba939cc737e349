/*
 * Describes one parameter of a component, with text codes, a unit, a starting value kept as a
 * string, and limit and percentage data. BeginWaarde, Zichtbaar and OverzichtSelectie notify
 * bindings; the rest are plain properties.
 */
using System.ComponentModel;

namespace RalsaTec
{
  public class SysteemOnderdeelParameter : INotifyPropertyChanged
  {
    private bool _zichtbaar = true;
    private bool _overzichtSelectie = false;
    private string _beginWaarde = string.Empty;

    public string Omschrijving { get; set; }
    public string DefaultOmschrijving { get; set; }
    public string Code { get; set; }
    public string ParameterCode { get; set; }
    public string Eenheid { get; set; }
    public string BeginWaarde
    {
      get { return _beginWaarde; }
      set
      {
        _beginWaarde = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BeginWaarde"));
      }
    }
    public double Limiet { get; set; }
    /// <summary>
    /// Percentages is not created and stays null until assigned; Limiet, Percentages and
    /// AfstandVariabel also appear on Blootstelling.
    /// </summary>
    public double[] Percentages { get; set; }
    public bool Zichtbaar
    {
      get { return _zichtbaar; }
      set
      {
        _zichtbaar = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Zichtbaar"));
      }
    }
    public bool AlleenLezen { get; set; }
    public bool Actief { get; set; }
    public bool Opslaan { get; set; }
    public bool Default { get; set; }
    public bool Optioneel { get; set; }
    public bool AfstandVariabel { get; set; }
    public string ToolTip { get; set; }
    public bool OverzichtSelectie
    {
      get { return _overzichtSelectie; }
      set
      {
        _overzichtSelectie = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OverzichtSelectie"));
      }
    }
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// New parameters start active, saved and with AfstandVariabel true, while AlleenLezen, Default
    /// and Optioneel start false and ToolTip is empty rather than null.
    /// </summary>
    public SysteemOnderdeelParameter()
    {
      AlleenLezen = false;
      Actief = true;
      Opslaan = true;
      Default = false;
      Optioneel = false;
      AfstandVariabel = true;
      ToolTip = string.Empty;
    }
  }
}
