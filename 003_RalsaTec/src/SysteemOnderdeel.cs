/*
 * Describes one kind of system component as capability flags, model names, lists of destination
 * numbers and nested collections of shapes, parameters, substances, indicators and inputs. Only
 * Omschrijving, Selectie, IndicatorZichtbaar and Errors raise PropertyChanged; every other member
 * is a plain property whose changes bindings do not see. The constructor sets the starting values:
 * nearly every flag false, a few true, and most collections created empty, so they can be
 * enumerated without a null check, with the exceptions noted below.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace RalsaTec
{
	public class SysteemOnderdeel : INotifyPropertyChanged
	{
		private string _omschrijving = string.Empty;
		private bool _selectie = false;
		/// <summary>
		/// Hidden keeps the indicator's layout space while it is invisible, unlike Collapsed, so
		/// showing it does not shift neighbouring elements.
		/// </summary>
		private Visibility _indicatorZichtbaar = Visibility.Hidden;
		/// <summary>
		/// Errors is three-state, true, false or null, and starts false.
		/// </summary>
		private bool? _errors = false;

		public string Omschrijving
		{
			get { return _omschrijving; }
			set
			{
				_omschrijving = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Omschrijving"));
			}
		}
	  public bool Selectie
	  {
		  get { return _selectie; }
		  set
		  {
			  _selectie = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Selectie"));
			}
		}
	  public string Code { get; set; }
	  public bool Snelkeuze { get; set; }
	  public bool Inloop { get; set; }
	  public bool Zichtbaar { get; set; }
	  public bool Actief { get; set; }
	  public bool Toevoegen { get; set; }
	  public Visibility IndicatorZichtbaar
	  {
		  get { return _indicatorZichtbaar; }
		  set
		  {
			  _indicatorZichtbaar = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IndicatorZichtbaar"));
			}
		}
	  public bool? Errors
	  {
		  get { return _errors; }
		  set
		  {
		    _errors = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Errors"));
			}
		}
	  public bool Voorziening { get; set; }
	  public bool Oppervlak { get; set; }
		public string StofType { get; set; }
	  public bool ReferentieOppervlak { get; set; }
	  public bool AfkoppelenMogelijk { get; set; }
	  public bool Schakelbaar { get; set; }
	  public bool OppervlakkenMogelijk { get; set; }
    public bool GrondverbeteringMogelijk { get; set; }
		public bool Grondverbetering { get; set; }
	  public bool GroenDakMogelijk { get; set; }
		public bool GroenDak { get; set; }
		public bool Voeding { get; set; }
		public bool VastOppervlak { get; set; }
		public string TopLaag { get; set; }
	  public bool LedigingSchakelbaar { get; set; }
	  public bool LedigingVariabel { get; set; }
	  public bool ExtraLedigingVariabel { get; set; }
	  public bool OverloopVariabel { get; set; }
    public bool DoorlaatVariabel { get; set; }
    public bool ExtraDoorlaatVariabel { get; set; }
    /// <summary>
    /// The three destination lists hold integers and are created empty by the constructor, so an
    /// Add works straight away.
    /// </summary>
    public List<int> LedigingBestemmingen { get; set; }
    public List<int> ExtraLedigingBestemmingen { get; set; }
    public List<int> OverloopBestemmingen { get; set; }
    public bool LedigingKnijpen { get; set; }
	  public bool ExtraLedigingKnijpen { get; set; }
	  public bool OverloopKnijpen { get; set; }
		public bool VormVariabel { get; set; }
		public bool KoppelingMogelijk { get; set; }
		public bool NooduitlaatMogelijk { get; set; }
    public bool DoorlaatMogelijk { get; set; }
    public bool ExtraDoorlaatMogelijk { get; set; }
    public bool DoorlaatKlepMogelijk { get; set; }
    public bool ExtraDoorlaatKlepMogelijk { get; set; }
    public bool PositieMogelijk { get; set; }
    public bool FoutieveAansluitingenMogelijk { get; set; }
		public bool Fontein { get; set; }
    public bool Blootstelling { get; set; }
		public bool Verontreiniging { get; set; }
		public int Putten { get; set; }
    public bool HoogteRelatie { get; set; }
    public bool Watervraag { get; set; }
    public string OverloopModel { get; set; }
    public string DoorlaatModel { get; set; }
    public string BestemmingModel { get; set; }
    /// <summary>
    /// Kleur is not set by the constructor and stays null until assigned.
    /// </summary>
    public SolidColorBrush Kleur { get; set; }
    public ObservableCollection<DropdownItem> Vormen { get; set; }
    public ObservableCollection<DropdownItem> PutVormen { get; set; }
    public ObservableCollection<SysteemOnderdeelParameter> PutParameters { get; set; }
    /// <summary>
    /// Oppervlakken holds SysteemOnderdeel objects, so a component can carry other components of
    /// its own type beneath it.
    /// </summary>
    public ObservableCollection<SysteemOnderdeel> Oppervlakken { get; set; }
		/// <summary>
		/// SysteemOnderdeelParameters, unlike PutParameters, is not created by the constructor and
		/// is null until assigned.
		/// </summary>
		public ObservableCollection<SysteemOnderdeelParameter> SysteemOnderdeelParameters { get; set; }
		public ObservableCollection<Stof> Stoffen { get; set; }
    /// <summary>
    /// Indicatoren is also left null by the constructor.
    /// </summary>
    public ObservableCollection<SchematiseringIndicator> Indicatoren { get; set; }
    /// <summary>
    /// The component's inputs, each naming the facility parameter that holds it by its GUID.
    /// </summary>
    public ObservableCollection<SysteemOnderdeelInput> Input { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Most assignments here repeat the bool default of false; the ones that change a starting
    /// value are the flags set true and the new collections.
    /// </summary>
    public SysteemOnderdeel()
    {
      Voorziening = false;
      Oppervlak = false;
      StofType = string.Empty;
      ReferentieOppervlak = false;
      // AfkoppelenMogelijk is the only flag ending in Mogelijk that starts true.
      AfkoppelenMogelijk = true;
      Schakelbaar = false;
      OppervlakkenMogelijk = false;
      GrondverbeteringMogelijk = false;
      Grondverbetering = false;
      GroenDakMogelijk = false;
      GroenDak = false;
      Voeding = false;
      VastOppervlak = false;
			TopLaag = string.Empty;
      LedigingSchakelbaar = false;
      LedigingVariabel = false;
      ExtraLedigingVariabel = false;
      OverloopVariabel = false;
      DoorlaatVariabel = false;
      ExtraDoorlaatVariabel = false;
      LedigingKnijpen = false;
      ExtraLedigingKnijpen = false;
      OverloopKnijpen = false;
			VormVariabel = false;
			KoppelingMogelijk = false;
			NooduitlaatMogelijk = false;
      DoorlaatMogelijk = false;
      ExtraDoorlaatMogelijk = false;
      DoorlaatKlepMogelijk = false;
      ExtraDoorlaatKlepMogelijk = false;
      PositieMogelijk = false;
      FoutieveAansluitingenMogelijk = false;
      Fontein = false;
      Blootstelling = false;
			Verontreiniging = false;
			Snelkeuze = false;
      Inloop = false;
			// Zichtbaar, Actief and Toevoegen start true, unlike the other flags, so a caller has
			// to clear them to turn them off.
			Zichtbaar = true;
			Actief = true;
      Toevoegen = true;
			Putten = 0;
      HoogteRelatie = false;
      Watervraag = false;
      LedigingBestemmingen = new List<int>();
      ExtraLedigingBestemmingen = new List<int>();
      OverloopBestemmingen = new List<int>();
      Vormen = new ObservableCollection<DropdownItem>();
      PutVormen = new ObservableCollection<DropdownItem>();
      PutParameters = new ObservableCollection<SysteemOnderdeelParameter>();
			Oppervlakken = new ObservableCollection<SysteemOnderdeel>();
			Stoffen = new ObservableCollection<Stof>();
      Input = new ObservableCollection<SysteemOnderdeelInput>();
      // OverloopModel and BestemmingModel start empty, but DoorlaatModel and Code get no value and
      // stay null, so string calls on them need a null check.
      OverloopModel = string.Empty;
      BestemmingModel = string.Empty;
    }
	}
}
