/*
 * One drawable part with a brush, a point collection and a Lijn flag; only Zichtbaar notifies
 * bindings, and it starts Visible.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace RalsaTec
{
  public class SchematiseringOnderdeel : INotifyPropertyChanged
  {
    private Visibility _zichtbaar = Visibility.Visible;

    public string Omschrijving { get; set; }
    public int Index { get; set; }
    public bool Lijn { get; set; }
    public SolidColorBrush Kleur { get; set; }
    public PointCollection Punten { get; set; }
    public Visibility Zichtbaar
    {
      get { return _zichtbaar; }
      set
      {
        _zichtbaar = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Zichtbaar"));
      }
    }
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Index 0 and Lijn false equal the type defaults, while Kleur and Punten are left null for the
    /// caller to fill.
    /// </summary>
    public SchematiseringOnderdeel()
    {
      Index = 0;
      Lijn = false;
    }
  }
}
