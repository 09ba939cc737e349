/*
 * Describes one series by its start and end dates, text coordinates, source, version and factors,
 * and carries its data points. Only Exporteren raises PropertyChanged, so a binding sees changes
 * to that flag alone.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
  public class NeerslagReeks : INotifyPropertyChanged
  {
    private bool _exporteren = false;

    public bool Exporteren
    {
      get { return _exporteren; }
      set
      {
        _exporteren = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Exporteren"));
      }
    }
    public string Pad { get; set; }
    public string ID { get; set; }
    public string Code { get; set; }
    public DateTime StartDatum { get; set; }
    public DateTime EindDatum { get; set; }
    public string TijdFactor { get; set; }
    public string Type { get; set; }
    public string Locatie { get; set; }
    /// <summary>
    /// Both coordinates are stored as strings and nothing here parses or checks them.
    /// </summary>
    public string Breedtegraad { get; set; }
    public string Lengtegraad { get; set; }
    public string Omschrijving { get; set; }
    public string Bron { get; set; }
    public string BronURL { get; set; }
    public int Versie { get; set; }
    public int NeerslagFactor { get; set; }
    /// <summary>
    /// No constructor creates this collection, so it is null until a caller assigns one.
    /// </summary>
    public ObservableCollection<NeerslagDataPunt> NeerslagDataPunten { get; set; }
    public event PropertyChangedEventHandler PropertyChanged;
  }
}
