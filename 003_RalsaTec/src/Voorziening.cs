using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
  /// <summary>
  /// The destination collections hold other Voorziening instances by reference, not by number.
  /// </summary>
  public class Voorziening : INotifyPropertyChanged, ICloneable
  {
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
    /// MemberwiseClone is shallow. The clone shares Parameters, HoogteRelaties, the destination
    /// collections, Groep and Onderdeel with the original, so edits to them appear on both. The
    /// clone also receives the PropertyChanged handlers subscribed at the moment it is cloned.
    /// </summary>
    public object Clone()
    {
      return this.MemberwiseClone();
    }

    /// <summary>
    /// These setters raise PropertyChanged, but no handler can be attached yet during construction.
    /// </summary>
    public Voorziening()
    {
      Parameters = new ObservableCollection<Parameter>();
      HoogteRelaties = new ObservableCollection<HoogteRelatie>();
      LedigingBestemmingen = new ObservableCollection<Voorziening>();
      ExtraLedigingBestemmingen = new ObservableCollection<Voorziening>();
      OverloopBestemmingen = new ObservableCollection<Voorziening>();
      AfkoppelPercentage = 0;
    }
  }
}
