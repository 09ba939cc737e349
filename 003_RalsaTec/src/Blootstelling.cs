/*
 * Holds one exposure entry for binding. Actief, Aantal, Afstand, Inslikken and Inademen raise
 * PropertyChanged on every set, with no check for an unchanged value. Omschrijving, Code,
 * AfstandVariabel, Duur, Percentages and Limiet are plain properties, so bindings do not hear them
 * change.
 */
using System.ComponentModel;

namespace RalsaTec
{
	public class Blootstelling : INotifyPropertyChanged
	{
    private bool _actief = false;
    /// <summary>
    /// Aantal and Afstand are kept as text and start as empty strings rather than null, so a reader
    /// gets an empty string until a value is set.
    /// </summary>
    private string _aantal = string.Empty;
    private string _afstand = string.Empty;
    private double _inslikken = 0d;
    private double _inademen = 0d;

    public string Omschrijving { get; set; }
	  public string Code { get; set; }

    public bool Actief
    {
      get { return _actief; }
      set
      {
        _actief = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Actief"));
      }
    }
    public string Aantal
    {
      get { return _aantal; }
      set
      {
        _aantal = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Aantal"));
      }
    }
    public string Afstand
    {
      get { return _afstand; }
      set
      {
        _afstand = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Afstand"));
      }
    }
    public bool AfstandVariabel { get; set; }
    public double Inslikken
    {
	    get { return _inslikken; }
	    set
	    {
				_inslikken = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Inslikken"));
			}
		}
		public double Inademen
		{
			get { return _inademen; }
			set
			{
				_inademen = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Inademen"));
      }
		}
		public double Duur { get; set; }
    /// <summary>
    /// Percentages has no initializer and stays null until a caller assigns an array.
    /// </summary>
    public double[] Percentages { get; set; }
    public double Limiet { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;
	}
}
