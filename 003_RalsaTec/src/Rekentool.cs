/*
 * Rekentool describes one calculation tool: its name and code, images, system component groups,
 * schematisation, the column, chart and report table set-ups for its views, and a set of booleans
 * and ints that switch its behaviour. The constructor fixes defaults for the switches, while the
 * column, chart and report objects are created by field initialisers. Only the component groups,
 * the column and chart sets, the report tables, Open and Alpha raise PropertyChanged; the other
 * properties are plain auto-properties, so bound controls pick up their values only when they
 * first read them.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;

namespace RalsaTec
{
  public class Rekentool : INotifyPropertyChanged
  {
    /// <summary>
    /// Not set by the constructor, so it stays null until assigned, as do SysteemOnderdelen,
    /// Schematisering and Typen.
    /// </summary>
    private ObservableCollection<SysteemOnderdeelGroep> _systeemOnderdeelGroepen;
    private bool _open = false;
    /// <summary>
    /// Alpha starts at 0.3 and notifies on change; Open starts false.
    /// </summary>
    private double _alpha = 0.3;

    /// <summary>
    /// Created per instance, so two tools never share column, chart or report objects unless one is
    /// assigned to the other through the setters.
    /// </summary>
    private OverzichtKolommen _overzichtKolommen = new OverzichtKolommen();
    private ResultaatKolommen _resultaatKolommen = new ResultaatKolommen();
    private ResultaatGrafieken _resultaatGrafieken = new ResultaatGrafieken();
    private GegevensKolommen _gegevensKolommen = new GegevensKolommen();
    private RaportTabel _raportInkomendePerUurTabel = new RaportTabel();
    private RaportTabel _raportInkomendePerUurMetLoostijdenTabel = new RaportTabel();
    private RaportTabel _raportUitgaandeRCPCPerUurTabel = new RaportTabel();

    /// <summary>
    /// Values of Type: the land-use tools, whose groups and kinds get a colour in a colour scheme.
    /// </summary>
    public static class Soort
    {
      public const int Grondgebruik = 2;
    }

    public string Naam { get; set; }
    public string Code { get; set; }
    public string OverloopModel { get; set; }
    public int VoorzieningSelectie { get; set; }
    public int VoorzieningLocatie { get; set; }
    public BitmapImage Tegel { get; set; }
    public BitmapImage SchematiseringImage { get; set; }
    /// <summary>
    /// Replacing the whole group collection raises SysteemOnderdeelGroepen. Edits to its items
    /// raise only the collection's own CollectionChanged.
    /// </summary>
    public ObservableCollection<SysteemOnderdeelGroep> SysteemOnderdeelGroepen
    {
      get { return _systeemOnderdeelGroepen; }
      set
      {
        _systeemOnderdeelGroepen = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SysteemOnderdeelGroepen"));
      }
    }
    public ObservableCollection<SysteemOnderdeel> SysteemOnderdelen { get; set; }
    public ObservableCollection<SchematiseringOnderdeel> Schematisering { get; set; }

    public OverzichtKolommen OverzichtKolommen
    {
      get { return _overzichtKolommen; }
      set
      {
        _overzichtKolommen = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OverzichtKolommen"));
      }
    }

    public ResultaatKolommen ResultaatKolommen
    {
      get { return _resultaatKolommen; }
      set
      {
        _resultaatKolommen = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ResultaatKolommen"));
      }
    }

    public ResultaatGrafieken ResultaatGrafieken
    {
      get { return _resultaatGrafieken; }
      set
      {
        _resultaatGrafieken = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ResultaatGrafieken"));
      }
    }

    public GegevensKolommen GegevensKolommen
    {
      get { return _gegevensKolommen; }
      set
      {
        _gegevensKolommen = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GegevensKolommen"));
      }
    }

    /// <summary>
    /// The report tables, updated whenever the floor plan's groups are replaced.
    /// </summary>
    public RaportTabel RaportInkomendePerUurTabel
    {
      get { return _raportInkomendePerUurTabel; }
      set
      {
        _raportInkomendePerUurTabel = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RaportInkomendePerUurTabel"));
      }
    }

    public RaportTabel RaportInkomendePerUurMetLoostijdenTabel
    {
      get { return _raportInkomendePerUurMetLoostijdenTabel; }
      set
      {
        _raportInkomendePerUurMetLoostijdenTabel = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RaportInkomendePerUurMetLoostijdenTabel"));
      }
    }

    public RaportTabel RaportUitgaandeRCPCPerUurTabel
    {
      get { return _raportUitgaandeRCPCPerUurTabel; }
      set
      {
        _raportUitgaandeRCPCPerUurTabel = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RaportUitgaandeRCPCPerUurTabel"));
      }
    }

    /// <summary>
    /// Auto-properties from here on don't raise PropertyChanged. Changing them after a view has
    /// bound shows nothing until the view reads them again.
    /// </summary>
    public bool Slot { get; set; }
    public int[] Niveau { get; set; }

    public bool Open
    {
      get { return _open; }
      set
      {
        _open = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Open"));
      }
    }

    public double Alpha
    {
      get { return _alpha; }
      set
      {
        _alpha = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Alpha"));
      }
    }

		public bool MultiVoorziening { get; set; }
    public bool OppervlakKoppeling { get; set; }
    /// <summary>
    /// Type is 0 after construction, which differs from Soort.Grondgebruik (2), so a new tool is
    /// not one of those tools until Type is set.
    /// </summary>
    public int Type { get; set; }
    public bool Proeven { get; set; }
    public bool Stoffen { get; set; }
    public bool Reeks { get; set; }
    public bool Buien { get; set; }
    public bool Locatie { get; set; }
    public int LocatieZoom { get; set; }
    public int LocatieMode { get; set; }
    public Visibility OppervlakkenZichtbaar { get; set; }
    public Visibility SchematiseringZichtbaar { get; set; }
    public bool SchematiseringAnimatie { get; set; }
    public bool DoorsnedenAnimatie { get; set; }
    public bool SchematiseringOverride { get; set; }
    public bool Bovengronds { get; set; }
    public bool Ondergronds { get; set; }
    public ObservableCollection<RekentoolType> Typen { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;

    public Rekentool()
    {
      // Each tool gets its own new six-element array. Changing an element affects only this
      // instance, but the setter lets a caller replace the array entirely.
      Niveau = new[] { 0, 1, 2, 3, 4, 10 };
      Slot = false;
      Type = 0;
      Proeven = false;
      Stoffen = false;
      // Reeks, Buien, Bovengronds and Ondergronds start true; every other boolean switch starts
      // false.
      Reeks = true;
      Buien = true;
      Locatie = false;
      LocatieZoom = 0;
      LocatieMode = 0;
			MultiVoorziening = false;
			OppervlakKoppeling = false;
      // Both visibilities start Visible, so surfaces and schematisation are shown until a caller
      // hides them.
      OppervlakkenZichtbaar = Visibility.Visible;
      SchematiseringZichtbaar = Visibility.Visible;
      SchematiseringAnimatie = false;
      DoorsnedenAnimatie = false;
      SchematiseringOverride = false;
      // VoorzieningSelectie starts at 0 while VoorzieningLocatie starts at -1, outside any
      // zero-based index.
      VoorzieningSelectie = 0;
      VoorzieningLocatie = -1;
      Bovengronds = true;
      Ondergronds = true;
    }
  }
}
