/*
 * Represents one placed instance of a component in a group, with its parameters, height relations,
 * floor-plan position and three collections that refer to other Voorziening objects, so instances
 * link into a graph. Actief and the three destination collections raise PropertyChanged.
 * VoorzieningGroep and PlattegrondRechthoek are second names for Groep and Rechthoek, so a write
 * through either name changes the same value.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
  public class Voorziening : INotifyPropertyChanged, ICloneable
  {
    /// <summary>
    /// A new instance starts active.
    /// </summary>
    private bool _actief = true;
    private ObservableCollection<Voorziening> _ledigingBestemmingen = new ObservableCollection<Voorziening>();
    private ObservableCollection<Voorziening> _extraLedigingBestemmingen = new ObservableCollection<Voorziening>();
    private ObservableCollection<Voorziening> _overloopBestemmingen = new ObservableCollection<Voorziening>();
		
    public int Nummer { get; set; }
    public string Omschrijving { get; set; }
    public VoorzieningGroep Groep { get; set; }
		public SysteemOnderdeel Onderdeel { get; set; }
    public ObservableCollection<Parameter> Parameters { get; set; }
    public ObservableCollection<HoogteRelatie> HoogteRelaties { get; set; }
    public bool Actief
    {
      get { return _actief; }
      set
      {
        _actief= value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Actief"));
      }
    }
    public double AfkoppelPercentage { get; set; }
    /// <summary>
    /// The same group as Groep, under the name the floor plan uses.
    /// </summary>
    public VoorzieningGroep VoorzieningGroep
    {
      get { return Groep; }
      set { Groep = value; }
    }
    /// <summary>
    /// The input (Input) and output (Output) element of its group on the floor plan.
    /// </summary>
    public bool Input { get; set; }
    public bool Output { get; set; }
    public VoorzieningTypes VoorzieningType { get; set; }
    public Plattegrond Plattegrond { get; set; }
    public PlattegrondRechthoek Rechthoek { get; set; }
    public PlattegrondRechthoek PlattegrondRechthoek
    {
      get { return Rechthoek; }
      set { Rechthoek = value; }
    }
    public SysteemOnderdeelGroep SysteemOnderdeelGroep { get; set; }
    public SysteemOnderdeelSoort SysteemOnderdeelSoort { get; set; }
    /// <summary>
    /// The element number of the element this one is drawn under, or -1.
    /// </summary>
    public int ParentElementNummer { get; set; }
    /// <summary>
    /// Positions in floor-plan drawing units.
    /// </summary>
    public double OppervlakteLocatieX { get; set; }
    public double OppervlakteLocatieY { get; set; }
    public ObservableCollection<Voorziening> LedigingBestemmingen
    {
      get { return _ledigingBestemmingen; }
      set
      {
        _ledigingBestemmingen = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LedigingBestemmingen"));
      }
    }
    public ObservableCollection<Voorziening> ExtraLedigingBestemmingen
    {
      get { return _extraLedigingBestemmingen; }
      set
      {
        _extraLedigingBestemmingen = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ExtraLedigingBestemmingen"));
      }
    }
    public ObservableCollection<Voorziening> OverloopBestemmingen
    {
      get { return _overloopBestemmingen; }
      set
      {
        _overloopBestemmingen = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OverloopBestemmingen"));
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// MemberwiseClone copies fields only, so the clone shares the original's collections, Groep,
    /// Onderdeel and Rechthoek, and also its PropertyChanged subscribers. Adding a destination to
    /// the clone adds it to the original too.
    /// </summary>
    public object Clone()
    {
      return this.MemberwiseClone();
    }

    /// <summary>
    /// Its group and description, by which the floor plan's relation table finds the facility of
    /// a group (VoorzieningGroep.VoorzieningenToString).
    /// </summary>
    public override string ToString()
    {
      // A null Groep gives an empty prefix, because null concatenates as empty: Groep "A" with
      // Omschrijving "B" gives "A: B", and no group gives ": B".
      return Groep?.Omschrijving + ": " + Omschrijving;
    }

    public Voorziening()
    {
      Parameters = new ObservableCollection<Parameter>();
      HoogteRelaties = new ObservableCollection<HoogteRelatie>();
      // These setters replace the collections created by the field initializers; nothing has
      // subscribed to PropertyChanged yet, so the ?. call raises nothing.
      LedigingBestemmingen = new ObservableCollection<Voorziening>();
      ExtraLedigingBestemmingen = new ObservableCollection<Voorziening>();
      OverloopBestemmingen = new ObservableCollection<Voorziening>();
      // AfkoppelPercentage is set to 0, the same as the double default.
      AfkoppelPercentage = 0;
    }
  }
}
