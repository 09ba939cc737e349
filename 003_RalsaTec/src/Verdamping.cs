using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
  /// <summary>
  /// Omschrijving, Factor and both delete flags notify bindings, while Code does not. Factor is
  /// kept as text and starts at 1, so that a new series is saved with a factor the engine reads.
  /// </summary>
  public class Verdamping : INotifyPropertyChanged
  {
    private string _omschrijving = string.Empty;
    private string _factor = "1";
    private bool _verwijderen = false;
    private bool _verwijderenMogelijk = false;

    public string Code { get; set; }

    public string Omschrijving
    {
      get { return _omschrijving; }
      set
      {
        _omschrijving = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Omschrijving"));
      }
    }

    public string Factor
    {
      get { return _factor; }
      set
      {
        _factor = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Factor"));
      }
    }

    public bool Verwijderen
    {
      get { return _verwijderen; }
      set
      {
        _verwijderen = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Verwijderen"));
      }
    }

    public bool VerwijderenMogelijk
    {
      get { return _verwijderenMogelijk; }
      set
      {
        _verwijderenMogelijk = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VerwijderenMogelijk"));
      }
    }

    public ObservableCollection<VerdampingData> VerdampingData { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The list is created here so callers can add data points without a null check.
    /// </summary>
    public Verdamping()
    {
      VerdampingData = new ObservableCollection<VerdampingData>();
    }
  }
}
