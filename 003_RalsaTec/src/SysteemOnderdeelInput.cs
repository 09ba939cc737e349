using System.ComponentModel;

namespace RalsaTec
{
  /// <summary>
  /// One input of a component: the kind of value it stands for (Type, such as "Diameter" or
  /// "Uitlaat") and the GUID of the facility parameter that holds it.
  /// </summary>
  public class SysteemOnderdeelInput : INotifyPropertyChanged
  {
    private string _type = string.Empty;
    private string _parameterGUID = string.Empty;

    public string Type
    {
      get { return _type; }
      set
      {
        _type = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Type"));
      }
    }
    public string ParameterGUID
    {
      get { return _parameterGUID; }
      set
      {
        _parameterGUID = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ParameterGUID"));
      }
    }
    public event PropertyChangedEventHandler PropertyChanged;
  }
}
