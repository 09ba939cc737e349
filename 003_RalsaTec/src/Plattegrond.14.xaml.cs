#region libraries
using System;
using System.Globalization;
using System.Linq;
using System.Diagnostics;
using Microsoft.Win32;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Excel = Microsoft.Office.Interop.Excel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security;
using System.Threading.Tasks;
using Microsoft.Maps.MapControl.WPF;
using static RalsaTec.DataClasses;
#endregion

namespace RalsaTec
{
	public partial class Plattegrond : MetroWindow, INotifyPropertyChanged
	{

		/// <summary>
		/// Runs on the UI thread. The file dialog, the grid-size prompt, the progress dialog and
		/// the background import are chained so that each step starts only after the previous one
		/// has finished.
		/// </summary>
		private async void KnopImporteren(object Sender, RoutedEventArgs e)
		{
		
			// dialoogvenster
			Microsoft.Win32.OpenFileDialog PlattegrondBestand = new Microsoft.Win32.OpenFileDialog()
			{
				Title = "Selecteer het Excel bestand.",
				DefaultExt = ".xlsx",
				Filter = "Excel-bestanden (.xlsx)|*.xlsx"
			};
			// toon dialoogvenster
			if (PlattegrondBestand.ShowDialog() == true)
			{
				// vraag de rasterlengte
				Task.Run(() => Dispatcher.Invoke(() => MainWindow.Window.ShowInputAsync("plattegrond importeren", "Tik de rasterlengte in, waarmee de tekening is gemaakt.\r\n(Laat leeg voor 1 raster = 16 pixels)\r\n(ervaring: Milaan = 24 pixels en Milaangrid = 15 pixels)"))).ContinueWith(async Parameter =>
				{
					// An empty or whitespace answer sets RasterLengte to null and does not start
					// an import.
					if (!string.IsNullOrWhiteSpace(Parameter.Result))
					{
						double n;
						// TryParse leaves n at 0 when the text cannot be read as a number. The
						// invariant culture means only a dot is accepted as the decimal separator,
						// so "24,5" gives 0.
						double.TryParse(Parameter.Result, NumberStyles.Any, CultureInfo.InvariantCulture, out n);
						ViewModel.Input.Plattegrond.RasterLengte = n;
						// Only a positive grid length starts the import, so 0, negative and
						// unreadable input all stop here.
						if (n > 0)
							await Dispatcher.BeginInvoke(new Action(async () =>
							{
								// The controller is kept in a field so the progress and completion
								// handlers, which run later on the UI thread, can reach the same
								// dialog.
								MahApps.Metro.Controls.Dialogs.ProgressDialogController VoortgangsDialoog = await ShowProgressMessage("IMPORTEREN", "Bezig met het importeren vanuit Excel.");
								this.VoortgangsDialoog = VoortgangsDialoog;

								// maak achtergrond proces
								System.ComponentModel.BackgroundWorker ImportThread = new System.ComponentModel.BackgroundWorker()
								{
									WorkerReportsProgress = true
								};
								// voeg subprocessen toe
								ImportThread.DoWork += ImporteerPlattegrond;
								// ProgressChanged and RunWorkerCompleted are raised on the thread
								// that called RunWorkerAsync, which is the UI thread here. This
								// lets those handlers touch the dialog and the DataContext
								// directly.
								ImportThread.ProgressChanged += ImportThreadUpdate;
								ImportThread.RunWorkerCompleted += ImportThreadCompleet;
								// start het achtergrond proces
								ImportThread.RunWorkerAsync(PlattegrondBestand.FileName);
							}));
					}
					else { ViewModel.Input.Plattegrond.RasterLengte = null; }
				});
			}

		}

		/// <summary>
		/// Updates the progress bar from the worker's percentage, but only while the dialog is
		/// still open.
		/// </summary>
		private void ImportThreadUpdate(object sender, ProgressChangedEventArgs e)
		{
			if (VoortgangsDialoog.IsOpen)
			{
				// The worker reports 0–100 and the dialog expects 0–1. For example, 45 becomes
				// 0.45.
				VoortgangsDialoog.SetProgress(e.ProgressPercentage / 100d);
			}
		}

		/// <summary>
		/// Closes the progress dialog and rebinds the window once the worker has ended.
		/// </summary>
		private async void ImportThreadCompleet(object sender, RunWorkerCompletedEventArgs e)
		{
			// The bar is set back to zero before closing, so a reopened dialog does not start at
			// the previous value.
			VoortgangsDialoog.SetProgress(0);
			await VoortgangsDialoog.CloseAsync();
			// The field is cleared so later progress events have no dialog to update.
			VoortgangsDialoog = null;
			Importeren = 0;
			// The DataContext is set to null and then back to the view model. Setting the same
			// instance again would not make WPF re-evaluate its bindings, so the imported data
			// would not show.
			DataContext = null;
			DataContext = ViewModel;
		}

		/// <summary>
		/// Builds a "Regelen en besturen" group of helper elements for the elements in
		/// OorsprongGroep that carry a "led" or "led2" parameter. The group is added only when at
		/// least one helper qualifies.
		/// </summary>
		private void ImporteerHelpersMaken(VoorzieningGroep OorsprongGroep)
		{
			// An element counts as a helper source when any of its parameters is named "led" or
			// "led2".
			List<Voorziening> Helpers = ViewModel.PlattegrondVoorzieningen.Where(Parameter => Parameter.Groep.Equals(OorsprongGroep) && Parameter.Parameters.Where(SubParameter => (SubParameter.Naam.Equals("led")) || (SubParameter.Naam.Equals("led2"))).Count() > 0).ToList();
			if (0 != Helpers.Count)
			{
				// These five names are used, in this order, as the single parameter name of the
				// helper created at the same position in Helpers.
				string[] Bestemmingen = { "alg", "hand", "tel", "puls", "maat" };
				VoorzieningGroep Bestemming = new VoorzieningGroep()
				{
					Code = "R",
					Omschrijving = "Regelen en besturen",
					Soort = ViewModel.SysteemOnderdeelSoorten.Where(Id => Id.Code.Equals("R")).First()
				};
				// n counts every helper in Helpers, including skipped ones, so a helper's
				// parameter name depends on its position in the list and not on how many were
				// added. A helper past the fifth position that qualifies has no name in
				// Bestemmingen and throws.
				int n = 0;
				foreach (Voorziening Helper in Helpers)
				{
					// When Set_Bst_Actief is null, no helper is available. Otherwise a helper is
					// available only if no entry matches its description while switched on, and no
					// entry matches its description followed by "1" or "2", whether switched on or
					// not.
					bool Beschikbaar = ViewModel.InputSettingsMijlpaal.Set_Bst_Actief != null ? ViewModel.InputSettingsMijlpaal.Set_Bst_Actief.Where(ActiefParameter => (ActiefParameter.Helper.Equals(Helper.Omschrijving) && ActiefParameter.Ingeschakeld) || ActiefParameter.Helper.Equals(Helper.Omschrijving + "1") || ActiefParameter.Helper.Equals(Helper.Omschrijving + "2")).Count() == 0 : false;
					// Only elements whose description ends in "H" become helpers.
					if ((Helper.Omschrijving.EndsWith("H")) && (Beschikbaar))
					{
						Bestemming.Voorzieningen.Add(new Voorziening()
						{
							ParentElementNummer = MainWindow.Window.PlattegrondVoorzieningGroepen.Count > 1 ? MainWindow.Window.PlattegrondVoorzieningGroepen[MainWindow.Window.PlattegrondVoorzieningGroepen.Count - 2].ElementNummer : -1,
							Omschrijving = Helper.Omschrijving,
							VoorzieningType = VoorzieningTypes.Helper,
							Groep = Bestemming,
							Plattegrond = this,
							Parameters = new List<Parameter>()
									{
										new Parameter()
										{
											Naam = Bestemmingen[n],
											Type = ParameterTypen.ComboBox,
											Waarde = "nvt",
											Keuzes = "nvt|0:zonder voorkeur|1:laagste voorkeur|2:middelste voorkeur|3:hoogste voorkeur",
											Actief=false
										}
									},
							OppervlakteLocatieX = 40,
							OppervlakteLocatieY = 4
						});
					}
					// n is advanced outside the if, so skipped helpers still use up a name from
					// Bestemmingen.
					n += 1;
				}
				if (Bestemming.Voorzieningen.Count > 0)
				{
					// Two screen rectangles are added, one on level 0 and one on level 1. Their
					// row is 0 when the helper group is shown and 1 otherwise.
					Bestemming.Rechthoeken = new ObservableCollection<PlattegrondRechthoek>()
						{
							new PlattegrondRechthoek(){ Niveau=0, Rij=ViewModel.ToonHulpGroep?0:1, Kolom=0, Groep=Bestemming, RechthoekType=RechthoekTypes.Beeldscherm },
							new PlattegrondRechthoek(){ Niveau=1, Rij=ViewModel.ToonHulpGroep?0:1, Kolom=0, Groep=Bestemming, RechthoekType=RechthoekTypes.Beeldscherm }
						};

					// The group is added only when it holds at least one helper, so no empty
					// control group is created.
					VoorzieningGroepToevoegen(Bestemming, OorsprongGroep);
				}
			}
		}

		/// <summary>
		/// For each helper in a group, copies the value of the matching parameter from the first
		/// element in that group that has one.
		/// </summary>
		private void ImporteerHelpersVerbinden(VoorzieningGroep Bestemming)
		{
			if (0 != Bestemming.Voorzieningen.Count(SubParameter => SubParameter.VoorzieningType == VoorzieningTypes.Helper))
			{
				ObservableCollection<Voorziening> Helpers = new ObservableCollection<Voorziening>(Bestemming.Voorzieningen.Where(Id => Id.VoorzieningType == VoorzieningTypes.Helper).OrderBy(Order => Order.Omschrijving));
				// The second OrderBy replaces the first as the primary key. Because LINQ sorting
				// is stable, the elements end up ordered by row, and within a row by column in
				// descending order.
				ObservableCollection<Voorziening> OorsprongVoorzieningen = new ObservableCollection<Voorziening>(ViewModel.PlattegrondVoorzieningen.Where(Parameter => Parameter.Groep.Equals(Bestemming)).OrderByDescending(SubParameter => SubParameter.PlattegrondRechthoek.Kolom).OrderBy(SubParameter => SubParameter.PlattegrondRechthoek.Rij));
				foreach (Voorziening Helper in Helpers)
				{				
					foreach (Voorziening OorsprongVoorziening in OorsprongVoorzieningen)
					{
						// Every "H" in the helper's description is removed to get the parameter
						// name that is looked up. For example, "pulsH" becomes "puls".
						Parameter ActieveBestemming = OorsprongVoorziening.Parameters == null ? null : OorsprongVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Helper.Omschrijving.Replace("H", string.Empty))).FirstOrDefault();
						if (ActieveBestemming != null)
						{
							// The choice that starts with "0:" followed by the helper's current
							// value is renumbered to "2:" before the value is replaced. With the
							// default value "nvt", the text "0:nvt" would be rewritten as "2:nvt".
							Helper.Parameters[0].Keuzes = Helper.Parameters[0].Keuzes.Replace(string.Format("0:{0}", Helper.Parameters[0].Waarde), string.Format("2:{0}", Helper.Parameters[0].Waarde));
							Helper.Parameters[0].Waarde = ActieveBestemming.Waarde;
							// Only the first element in row order that has the parameter sets the
							// helper's value.
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs on the worker thread. Reads sheet "Blad1" and builds one group for each new top
		/// description found in the grid. Changes to window collections are deferred to the
		/// Dispatcher block at the end.
		/// </summary>
		public void ImporteerPlattegrond(object sender, DoWorkEventArgs e)
		{
			// voeg tevens alle noodzakelijke informatie toe, zoals het installatiedeel, het type onderdeel, de regeling, de soort onderdeel en de groep.
			Excel.Worksheet Plattegrond = new Excel.Application().Workbooks.Open(e.Argument.ToString()).Sheets["Blad1"] as Excel.Worksheet;
			// Cell B2 holds the number of columns and B3 the number of rows. Both are converted to
			// int implicitly, so the cells must hold numbers.
			int AantalKolommen = Plattegrond.Cells[2, 2].Value;
			int AantalRijen = Plattegrond.Cells[3, 2].Value;
			// The loop visits every combination of row and column once. For example, 25 columns
			// and 2 rows give 50 passes.
			int AantalRegels = AantalKolommen * AantalRijen;
			// A grid length of 0 falls back to 16 pixels per grid unit.
			double Raster = ViewModel.Input.Plattegrond.RasterLengte != 0d ? ViewModel.Input.Plattegrond.RasterLengte.Value : 16d;
			double ApparatuurHoogte = ViewModel.InputSettingsMijlpaal.ApparatuurHoogte;
			double TussenRuimteOpDeTekening = 5d;
			double TussenRuimteTussenElementgroepen = 5d;
			double NaamHoogte = ViewModel.InputSettingsMijlpaal.NaamHoogte;
			double OmschrijvingHoogte = ViewModel.InputSettingsMijlpaal.OmschrijvingHoogte;
			// Height of the first two elements in drawing units. For example, 40 + 10 + 8 + 5 =
			// 63.
			double Hoogte = ApparatuurHoogte + NaamHoogte + OmschrijvingHoogte + TussenRuimteOpDeTekening;
			ObservableCollection<VoorzieningGroep> VoorzieningGroepen = new ObservableCollection<VoorzieningGroep>();
			for (int n=0;n<AantalRegels;n++)
			{
				// n is split into row and column. With 25 columns, n = 37 gives Rij 1 and Kolom
				// 12.
				int Rij = Math.DivRem(n, AantalKolommen, out int Kolom);
				// Each block of ten columns is a level, and the ones digit of the column shifts
				// the row down by nine sheet rows for each step. For Kolom 12, f is 1 and the
				// remainder is 2, so Rij becomes 1 + 18 = 19 and Niveau becomes 1.
				int f = Math.DivRem(Kolom, 10, out int Niveau);
				Rij += Niveau * 9;
				Niveau = f;
				if ((Plattegrond.Cells[Rij + 5, Kolom + 1].Value != null) || ((Plattegrond.Cells[12, Kolom + 1] != null)))
				{
					// groep
					string BovengrondsOmschrijving = Plattegrond.Cells[Rij + 1, Kolom + 2].Value != null ? Plattegrond.Cells[Rij + 1, Kolom + 2].Value.ToString() : string.Empty;
					// The top element uses column Kolom+2 and the lower element uses column
					// Kolom+3. Description, group code and kind code sit two sheet rows apart, at
					// Rij+1, Rij+3 and Rij+5.
					string BovengrondsGroep = Plattegrond.Cells[Rij + 3, Kolom + 2].Value != null ? Plattegrond.Cells[Rij + 3, Kolom + 2].Value.ToString() : string.Empty;
					string BovengrondsSoort = Plattegrond.Cells[Rij + 5, Kolom + 2].Value != null ? Plattegrond.Cells[Rij + 5, Kolom + 2].Value.ToString() : string.Empty;
					string OndergrondsOmschrijving = Plattegrond.Cells[Rij + 1, Kolom + 3].Value != null ? Plattegrond.Cells[Rij + 1, Kolom + 3].Value.ToString() : string.Empty;
					string OndergrondsGroep = Plattegrond.Cells[Rij + 3, Kolom + 3].Value != null ? Plattegrond.Cells[Rij + 3, Kolom + 3].Value.ToString() : string.Empty;
					string OndergrondsSoort = Plattegrond.Cells[Rij + 5, Kolom + 3].Value != null ? Plattegrond.Cells[Rij + 5, Kolom + 3].Value.ToString() : string.Empty;
					// A position without a top description creates nothing.
					if (!string.IsNullOrEmpty(BovengrondsOmschrijving))
					{
						// Groups are unique by description, so a repeated description later in the
						// grid is skipped together with all of its sheet data.
						if (0 == VoorzieningGroepen.Where(Parameter => Parameter.Omschrijving.Equals(BovengrondsOmschrijving)).Count())
						{
							var OdvOorsprong = "";
							VoorzieningGroepen.Add(new VoorzieningGroep()
							{
								Omschrijving = string.Format("{0}", BovengrondsOmschrijving),
								Gemaakt = DateTime.Now,
								Gewijzigd = DateTime.Now,
								Plattegrond = this,
								Works = MainWindow.Window.WorksCollectieve.Count>0 ? MainWindow.Window.WorksCollectieve[0] : null,
								Groep = ViewModel.SysteemOnderdeelGroepen.Where(Parameter => Parameter.Code.Equals(BovengrondsGroep)).Count() > 0 ? ViewModel.SysteemOnderdeelGroepen.Where(Parameter => Parameter.Code.Equals(BovengrondsGroep)).First() : null,
								Soort = ViewModel.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Code.Equals(BovengrondsSoort)).Count() > 0 ? ViewModel.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Code.Equals(BovengrondsSoort)).First() : null,
								Voorzieningen = new ObservableCollection<Voorziening>()
								{
									new Voorziening()
									{
										// Each group starts with six elements in a fixed order:
										// two top elements, two horizontal placement elements, and
										// two lower elements. Indexes used further down depend on
										// this order.
										Omschrijving = BovengrondsOmschrijving,
										VoorzieningType = VoorzieningTypes.Apparatuur,
										ApparatuurHoogte = ApparatuurHoogte,
										RechthoekHoogte = Hoogte / Raster,
										ElementPlaatsing = Orientation.Vertical,
										ParentElementNummer = MainWindow.Window.PlattegrondVoorzieningGroepen.Count > 1 ? MainWindow.Window.PlattegrondVoorzieningGroepen[MainWindow.Window.PlattegrondVoorzieningGroepen.Count - 2].ElementNummer : -1,
										Plattegrond = this,
										Parameters = new List<Parameter>()
									},
									new Voorziening()
									{
										Omschrijving = BovengrondsOmschrijving,
										VoorzieningType = VoorzieningTypes.Apparatuur,
										ApparatuurHoogte = ApparatuurHoogte,
										RechthoekHoogte = Hoogte / Raster,
										ElementPlaatsing = Orientation.Vertical,
										ParentElementNummer = MainWindow.Window.PlattegrondVoorzieningGroepen.Count > 1 ? MainWindow.Window.PlattegrondVoorzieningGroepen[MainWindow.Window.PlattegrondVoorzieningGroepen.Count - 2].ElementNummer : -1,
										Plattegrond = this,
										Parameters = new List<Parameter>()
									},
									new Voorziening() {VoorzieningType = VoorzieningTypes.Plaatsing, ElementPlaatsing = Orientation.Horizontal },
									new Voorziening() {VoorzieningType = VoorzieningTypes.Plaatsing, ElementPlaatsing = Orientation.Horizontal },
									new Voorziening()
									{
										Omschrijving = OndergrondsOmschrijving,
										VoorzieningType = VoorzieningTypes.Apparatuur,
										ApparatuurHoogte = ApparatuurHoogte,
										ElementPlaatsing = Orientation.Vertical,
										ParentElementNummer = MainWindow.Window.PlattegrondVoorzieningGroepen.Count > 1 ? MainWindow.Window.PlattegrondVoorzieningGroepen[MainWindow.Window.PlattegrondVoorzieningGroepen.Count - 2].ElementNummer : -1,
										Plattegrond = this,
										Parameters = new List<Parameter>()
									},
									new Voorziening()
									{
										Omschrijving = OndergrondsOmschrijving,
										VoorzieningType = VoorzieningTypes.Apparatuur,
										ApparatuurHoogte = ApparatuurHoogte,
										ElementPlaatsing = Orientation.Vertical,
										ParentElementNummer = MainWindow.Window.PlattegrondVoorzieningGroepen.Count > 1 ? MainWindow.Window.PlattegrondVoorzieningGroepen[MainWindow.Window.PlattegrondVoorzieningGroepen.Count - 2].ElementNummer : -1,
										Plattegrond = this,
										Parameters = new List<Parameter>()
									}
									},
									Rechthoeken = new ObservableCollection<PlattegrondRechthoek>()
									{
										new PlattegrondRechthoek(){ Niveau=0, Rij=0, Kolom=0, RechthoekType=RechthoekTypes.Apparatuur, RechthoekPlaatsing=Orientation.Vertical },
										new PlattegrondRechthoek(){ Niveau=0, Rij=1, Kolom=0, RechthoekType=RechthoekTypes.Apparatuur, RechthoekPlaatsing=Orientation.Vertical},
										new PlattegrondRechthoek(){ Niveau=0, Rij=2, Kolom=0, RechthoekType=RechthoekTypes.Plaatsing, RechthoekPlaatsing=Orientation.Horizontal },
										new PlattegrondRechthoek(){ Niveau=0, Rij=2, Kolom=1, RechthoekType=RechthoekTypes.Plaatsing, RechthoekPlaatsing=Orientation.Horizontal },
										new PlattegrondRechthoek(){ Niveau=0, Rij=5, Kolom=0, RechthoekType=RechthoekTypes.Apparatuur, RechthoekPlaatsing=Orientation.Vertical },
										new PlattegrondRechthoek(){ Niveau=0, Rij=6, Kolom=0, RechthoekType=RechthoekTypes.Apparatuur, RechthoekPlaatsing=Orientation.Vertical},

										new PlattegrondRechthoek(){ Niveau=1, Rij=0, Kolom=0, RechthoekType=RechthoekTypes.Apparatuur, RechthoekPlaatsing=Orientation.Vertical },
										new PlattegrondRechthoek(){ Niveau=1, Rij=1, Kolom=0, RechthoekType=RechthoekTypes.Apparatuur, RechthoekPlaatsing=Orientation.Vertical},
										new PlattegrondRechthoek(){ Niveau=1, Rij=2, Kolom=0, RechthoekType=RechthoekTypes.Plaatsing, RechthoekPlaatsing=Orientation.Horizontal },
										new PlattegrondRechthoek(){ Niveau=1, Rij=2, Kolom=1, RechthoekType=RechthoekTypes.Plaatsing, RechthoekPlaatsing=Orientation.Horizontal },
										new PlattegrondRechthoek(){ Niveau=1, Rij=5, Kolom=0, RechthoekType=RechthoekTypes.Apparatuur, RechthoekPlaatsing=Orientation.Vertical },
										new PlattegrondRechthoek(){ Niveau=1, Rij=6, Kolom=0, RechthoekType=RechthoekTypes.Apparatuur, RechthoekPlaatsing=Orientation.Vertical},
									}
							});
							// Range.Column returns the first column of a multi-cell range, so the
							// index used below is (Kolom+2) − Kolom − 2 = 0 for both cells. Both
							// parameters are added to the first element.
							foreach (Excel.Range SubItem in Plattegrond.Range[Plattegrond.Cells[8, Kolom + 2], Plattegrond.Cells[8, Kolom + 3]].Cells)
							{
								VoorzieningGroepen.Last().Voorzieningen[Plattegrond.Range[Plattegrond.Cells[8, Kolom + 2], Plattegrond.Cells[8, Kolom + 3]].Cells.Column - Kolom - 2].Parameters.Add(new Parameter()
								{
									Naam = VoorzieningGroepen.Last().Voorzieningen[Plattegrond.Range[Plattegrond.Cells[8, Kolom + 2], Plattegrond.Cells[8, Kolom + 3]].Cells.Column - Kolom - 2].Omschrijving.Replace(VoorzieningGroepen.Last().Voorzieningen[Plattegrond.Range[Plattegrond.Cells[8, Kolom + 2], Plattegrond.Cells[8, Kolom + 3]].Cells.Column - Kolom - 2].Omschrijving, SubItem.Value != null ? SubItem.Value.ToString() : string.Empty),
									Type = Plattegrond.Range[Plattegrond.Cells[9, 1], Plattegrond.Cells[9, 1]].Cells.Value != null ? ParameterType(Plattegrond.Range[Plattegrond.Cells[9, 1], Plattegrond.Cells[9, 1]].Cells.Value.ToString()) : ParameterTypen.None,
									Waarde = ParseData(SubItem.Value, ParameterValues.Value),
									Keuzes = Plattegrond.Range[Plattegrond.Cells[9, Kolom + 2], Plattegrond.Cells[9, Kolom + 3]].Cells.Value != null ? Plattegrond.Range[Plattegrond.Cells[9, Kolom + 2], Plattegrond.Cells[9, Kolom + 3]].Cells.Value.ToString() : string.Empty,
									Actief = ParseBooleanData(SubItem.Value),
									Voorziening = VoorzieningGroepen.Last().Voorzieningen[Plattegrond.Range[Plattegrond.Cells[8, Kolom + 2], Plattegrond.Cells[8, Kolom + 3]].Cells.Column - Kolom - 2]
								});
							}
							// afvoeren
							foreach (string Onderdeel in ViewModel.Onderdelen.Where(SubParameter => SubParameter.Verbinding == Verbindingen.AfvoerInwendig).Select(SubParameter => SubParameter.Code))
							{
								// Discharge parameters are read from row 8 of column Kolom+1 and
								// are always added to the last element of the group.
								foreach (Excel.Range SubItem in Plattegrond.Range[Plattegrond.Cells[8, Kolom + 1], Plattegrond.Cells[8, Kolom + 1]].Cells)
								{
									// "niks" stands in for an empty cell, so an empty cell never
									// matches a part code.
									if ((SubItem.Value?.ToString() ?? "niks").Equals(Onderdeel))
									{
										// Row 9 holds the discharge targets separated by "|". An
										// empty cell gives a single "00".
										string[] AfvoerData = Plattegrond.Range[Plattegrond.Cells[9, Kolom + 1], Plattegrond.Cells[9, Kolom + 1]].Cells.Value != null ? Plattegrond.Range[Plattegrond.Cells[9, Kolom + 1], Plattegrond.Cells[9, Kolom + 1]].Cells.Value.ToString().Split('|') : new string[1] { "00" };
										string[] Afvoer = new string[AfvoerData.Length];
										for (int i=0;i<AfvoerData.Length;i++)
										{
											 // A target is replaced by "00" when a discharge
											 // parameter with this name and that exact value
											 // already exists on the element.
											 Afvoer[i]=(VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Where(Parameter => Parameter.Naam.Equals("AFVOER_" + Onderdeel) && AfvoerData[i].Equals(Parameter.Waarde)).FirstOrDefault() == null) ? AfvoerData[i] : "00";
										}
										Parameter AfvoerParameter = new Parameter()
										{
											Naam = "AFVOER_" + Onderdeel,
											Type = Plattegrond.Range[Plattegrond.Cells[9, 1], Plattegrond.Cells[9, 1]].Cells.Value != null ? ParameterType(Plattegrond.Range[Plattegrond.Cells[9, 1], Plattegrond.Cells[9, Kolom + 1]].Cells.Value.ToString()) : ParameterTypen.None,
											Waarde = AfvoerData.Length == 1?AfvoerData.First():string.Join("|",Afvoer),
											Keuzes = VoorzieningGroeep(AfvoerData[0]) != null ? VoorzieningGroeep(AfvoerData[0]).Omschrijving + "|" + VoorzieningGroeep(AfvoerData[1]).Omschrijving : string.Empty,
											Actief = ParseBooleanData(SubItem.Value),
											Voorziening = VoorzieningGroepen.Last().Voorzieningen.Last()
										};
										VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Add(AfvoerParameter);
									}
								}
							}
							// AfvoerWater
							if (VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Where(Id => Id.Naam.Contains("AFVOER")).Count() == 0)
							{
								// Ensures the last element always has a discharge parameter. Later
								// code that looks for names containing "AFVOER" then always finds
								// one.
								Parameter AfvoerParameter = new Parameter()
								{
									Naam = "AFVOER_None",
									Actief = ParseBooleanData("-"),
									Keuzes = " | ",
									Waarde = "-|-",
									Type = ParameterTypen.ComboBox,
									Voorziening = VoorzieningGroepen.Last().Voorzieningen.Last()
								};
								VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Add(AfvoerParameter);
							}

							// overloop
							foreach (string Onderdeel in ViewModel.Onderdelen.Where(SubParameter => SubParameter.Verbinding == Verbindingen.Overloop).Select(SubParameter => SubParameter.Code))
							{
								// OdvOorsprong and Sneltoets start again for every overflow part
								// code.
								OdvOorsprong = "";
								int Sneltoets = 0;
								foreach (Excel.Range SubItem in Plattegrond.Range[Plattegrond.Cells[8, Kolom + 1], Plattegrond.Cells[8, Kolom + 1]].Cells)
								{
									if ((SubItem.Value?.ToString() ?? "niks").Equals(Onderdeel))
									{
										string OverloopOorsprong = Plattegrond.Range[Plattegrond.Cells[9, Kolom + 1], Plattegrond.Cells[9, Kolom + 1]].Cells.Value != null ? Plattegrond.Range[Plattegrond.Cells[9, Kolom + 1], Plattegrond.Cells[9, Kolom + 1]].Cells.Value.ToString() : "00";
										// Whether the overflow is active is decided before the
										// value is remapped. The "00" check must also come before
										// the "nvt" check: reversing them would turn "nvt" into
										// "00" and then into "U5".
										bool Ovl_Actief = !OverloopOorsprong.Equals("nvt");
										if (OverloopOorsprong.Equals("00")) { OverloopOorsprong = "U5"; }
										if (OverloopOorsprong.Equals("nvt")) { OverloopOorsprong = "00"; }
										string OverloopBestemming = "00";
										if (VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Where(Parameter => Parameter.Naam.Equals("OVL_" + Onderdeel)).FirstOrDefault() == null)
										{
											// The destination is looked up only when the element
											// has no overflow parameter for this code yet. A null
											// or "nvt" answer gives "00".
											OdvOorsprong = ODV_OORSPRONG(VoorzieningGroepen.Last(), Kolom + 1);
											OverloopBestemming = OdvOorsprong == null ? "00" : OdvOorsprong == "nvt" ? "00" : OdvOorsprong;
										}
										Parameter OvlParameter = new Parameter()
										{
											Naam = "OVL_" + Onderdeel,
											Type = ParameterTypen.Switch,
											Waarde = OverloopOorsprong,
											Keuzes = VoorzieningGroeep(OverloopOorsprong)!=null ? VoorzieningGroeep(OverloopOorsprong).Omschrijving + "|" + VoorzieningGroeep(OverloopBestemming)?.Omschrijving : string.Empty,
											Actief = Ovl_Actief,
											Voorziening = VoorzieningGroepen.Last().Voorzieningen.Last()
										};
										VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Add(OvlParameter);
									}
									else if (SubItem.Row == 8 && SubItem.Value?.ToString().StartsWith("OVL_") == true)
									{
										string SubOnderdeel = SubItem.Value?.ToString().Replace("OVL_",string.Empty);
										string OverloopOorsprong = Plattegrond.Range[Plattegrond.Cells[9, Kolom + 1], Plattegrond.Cells[9, Kolom + 1]].Cells.Value != null ? Plattegrond.Range[Plattegrond.Cells[9, Kolom + 1], Plattegrond.Cells[9, Kolom + 1]].Cells.Value.ToString() : "00";
										bool Ovl_Actief = !OverloopOorsprong.Equals("nvt");
										if (OverloopOorsprong.Equals("00")) { OverloopOorsprong = "U5"; }
										if (OverloopOorsprong.Equals("nvt")) { OverloopOorsprong = "00"; }
										string OverloopBestemming = "00";
										if (VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Where(Parameter => Parameter.Naam.Equals("OVL_" + Onderdeel)).FirstOrDefault() != null)
										{
											Parameter ActieveOvl = VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Where(Parameter => Parameter.Naam.Equals("OVL_" + Onderdeel)).FirstOrDefault();
											// An existing parameter with the same name gets a
											// numeric suffix before the new one is added. For
											// example, "OVL_x" becomes "OVL_x0" and the next one
											// becomes "OVL_x1", so the newest entry keeps the
											// plain name.
											ActieveOvl.Naam = ActieveOvl.Naam.Replace(string.Concat("OVL_", Onderdeel), string.Concat("OVL_", Onderdeel, Sneltoets.ToString()));
											Sneltoets += 1;
										}
										OdvOorsprong = ODV_OORSPRONG(VoorzieningGroepen.Last(), Kolom + 1);
										OverloopBestemming = OdvOorsprong == null ? "00" : OdvOorsprong == "nvt" ? "00" : OdvOorsprong;

										Parameter OvlParameter = new Parameter()
										{
											Naam = "OVL_" + Onderdeel ,
											Type = ParameterTypen.ComboBox,
											Waarde = VoorzieningGroeep(OverloopOorsprong) != null ? VoorzieningGroeep(OverloopOorsprong).Omschrijving: VoorzieningGroeep(OverloopBestemming).Omschrijving,
											Keuzes = VoorzieningGroeep(OverloopOorsprong) != null ? VoorzieningGroeep(OverloopOorsprong).Omschrijving + "|" + VoorzieningGroeep(OverloopBestemming).Omschrijving : string.Empty,
											Actief = Ovl_Actief,
											Voorziening = VoorzieningGroepen.Last().Voorzieningen.Last()
										};
										VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Add(OvlParameter);
									}
								}
							}
							// OverloopWater
							if (VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Where(Id => Id.Naam.StartsWith("OVL")).Count() == 0)
							{
								// Ensures the last element always has an overflow parameter, even
								// when no row-8 cell matched.
								Parameter OvlParameter = new Parameter()
								{
									Naam = "OVL_None",
									Type = ParameterTypen.ComboBox,
									Waarde = "-|-",
									Keuzes = " | ",
									Actief = false,
									Voorziening = VoorzieningGroepen.Last().Voorzieningen.Last()
								};
								VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Add(OvlParameter);
							}
							string[] Bestemmingen = { "alg", "hand", "tel", "puls", "maat" };
							foreach (Excel.Range SubItem in Plattegrond.Range[Plattegrond.Cells[10, Kolom + 1], Plattegrond.Cells[10, Kolom + 5]].Cells)
							{
								// The range's Column is always Kolom+1, so the index is 0 for all
								// five cells and every parameter in this loop is named "alg".
								string Bestemming = Bestemmingen[Plattegrond.Range[Plattegrond.Cells[10, Kolom + 1], Plattegrond.Cells[10, Kolom + 5]].Cells.Column - Kolom - 1];
								VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Add(new Parameter()
								{
									Naam = Bestemming,
									Type = ParameterTypen.Switch,
									Waarde = (SubItem.Value != null && (SubItem.Value is bool)) ? SubItem.Value?.ToString().ToLower() : "niet actief",
									Keuzes = Plattegrond.Range[Plattegrond.Cells[10, Kolom + 1], Plattegrond.Cells[10, Kolom + 5]].Cells.Value != null ? Plattegrond.Range[Plattegrond.Cells[10, Kolom + 1], Plattegrond.Cells[10, Kolom + 5]].Cells.Value.ToString() : string.Empty,
									Actief = (SubItem.Value != null && (SubItem.Value is bool)) && (bool)SubItem.Value,
									Voorziening = VoorzieningGroepen.Last().Voorzieningen.Last()
								});
							}
							// Row 11 gives names ending in "_aan" and row 12 gives names ending in
							// "_uit". As above, the range's Column makes every name start with
							// "alg".
							foreach (Excel.Range SubItem in Plattegrond.Range[Plattegrond.Cells[11, Kolom + 1], Plattegrond.Cells[12, Kolom + 5]].Cells)
							{
								string Bestemming = Bestemmingen[Plattegrond.Range[Plattegrond.Cells[11, Kolom + 1], Plattegrond.Cells[12, Kolom + 5]].Cells.Column - Kolom - 1];
								VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Add(new Parameter()
								{
									Naam = string.Format("{0}_{1}", Bestemming, SubItem.Row == 11 ? "aan" : "uit"),
									Type = ParameterTypen.Switch,
									Waarde = SubItem.Value != null ? SubItem.Value.ToString().ToLower() : "niet actief",
									Keuzes = Plattegrond.Range[Plattegrond.Cells[11 + (SubItem.Row - 11), Kolom + 1], Plattegrond.Cells[12 - (SubItem.Row - 11), Kolom + 5]].Cells.Value != null ? Plattegrond.Range[Plattegrond.Cells[11 + (SubItem.Row - 11), Kolom + 1], Plattegrond.Cells[12 - (SubItem.Row - 11), Kolom + 5]].Cells.Value.ToString() : string.Empty,
									Actief = SubItem.Value != null ? (bool)SubItem.Value : false,
									Voorziening = VoorzieningGroepen.Last().Voorzieningen.Last()
								});
							}
							// Row 13 holds parameter names. Row 14 in the same column holds the
							// value and row 15 holds the choices.
							foreach (Excel.Range SubItem in Plattegrond.Range[Plattegrond.Cells[13, Kolom + 1], Plattegrond.Cells[13, Kolom + 3]].Cells)
							{
								VoorzieningGroepen.Last().Voorzieningen.Last().Parameters.Add(new Parameter()
								{
									Naam = SubItem.Value.ToString(),
									Type = ParameterTypen.ComboBox,
									Waarde = Plattegrond.Range[Plattegrond.Cells[14, Kolom + 1 + (SubItem.Column - Kolom - 1)], Plattegrond.Cells[14, Kolom + 1 + (SubItem.Column - Kolom - 1)]].Cells.Value != null ? Plattegrond.Range[Plattegrond.Cells[14, Kolom + 1 + (SubItem.Column - Kolom - 1)], Plattegrond.Cells[14, Kolom + 1 + (SubItem.Column - Kolom - 1)]].Cells.Value.ToString() : string.Empty,
									Keuzes = Plattegrond.Range[Plattegrond.Cells[15, Kolom + 1 + (SubItem.Column - Kolom - 1)], Plattegrond.Cells[15, Kolom + 1 + (SubItem.Column - Kolom - 1)]].Cells.Value != null ? Plattegrond.Range[Plattegrond.Cells[15, Kolom + 1 + (SubItem.Column - Kolom - 1)], Plattegrond.Cells[15, Kolom + 1 + (SubItem.Column - Kolom - 1)]].Cells.Value.ToString() : string.Empty,
									Actief = true,
									Voorziening = VoorzieningGroepen.Last().Voorzieningen.Last()
								});
							}
							// From here on, the height leaves out the equipment part. Because
							// Hoogte is declared outside the loop, every group built after the
							// first one also uses this reduced height.
							Hoogte = NaamHoogte + OmschrijvingHoogte + TussenRuimteOpDeTekening;
							foreach (Excel.Range SubItem in Plattegrond.Range[Plattegrond.Cells[Rij + 7, Kolom + 2], Plattegrond.Cells[Rij + 7, Kolom + 2]].Cells)
							{
								string Soort = SubItem.Value?.ToString();
								string Oorspronkelijkeumschrijving = Plattegrond.Cells[Rij + 1, Kolom + 2].Value != null ? Plattegrond.Cells[Rij + 1, Kolom + 2].Value.ToString() : string.Empty;
								// Known kind codes get a fixed description. Any other code gets
								// the original description followed by "2" when the code contains
								// "1", and by "1" otherwise.
								string Nieuweomschrijving = Soort.Equals("amal") ? "Spuiwater afvoeren" : Soort.Equals("aalg") ? "Water afvoeren" : Soort.Equals("ofan") ? "ELP vaandel" : Soort.Equals("srol1") ? "Rol 1" : (Soort.Equals("scnt2") || Soort.Equals("scon2")) ? "Cntr-onbkd 1" : Soort.Equals("lpom1") ? "Pomp 1" : Soort.Equals("lpom2") ? "Pomp 2" : Soort.Equals("nset1") ? "Vlotter 1" : Soort.Equals("nset2") ? "Vlotter 2" : Soort.Equals("asdl1") ? "SD-lade 1" : Soort.Equals("lstrE1") ? "SD-lade 1" : Soort.Equals("asdl2") ? "SD-lade 2" : Soort.Equals("lstrE2") ? "SD-lade 2" : $"{Oorspronkelijkeumschrijving} {(Soort.Contains("1") ? "2" : "1")}";
								string Oorsprongsoortomschrijving = ViewModel.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Code.Equals(Soort)).Select(Parameter => Parameter.Omschrijving).FirstOrDefault();
								// The code with the highest value among kinds that share the
								// original kind's description is used. When there is none, the
								// code falls back to the top or lower kind code when the new
								// description equals that element's description, and otherwise to
								// the code from the sheet.
								string Nieuwesoortomschrijving = ViewModel.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Omschrijving.Equals(Oorsprongsoortomschrijving)).Count() > 0 ? ViewModel.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Omschrijving.Equals(Oorsprongsoortomschrijving)).OrderByDescending(SubParameter => SubParameter.Code).First().Code : Nieuweomschrijving == BovengrondsOmschrijving ? BovengrondsSoort : Nieuweomschrijving == OndergrondsOmschrijving ? OndergrondsSoort : Soort;
								// The element at index SubItem.Column − (Kolom+1) is renamed. This
								// is index 1 for column Kolom+2.
								VoorzieningGroepen.Last().Voorzieningen[SubItem.Column - (Kolom + 1)].Omschrijving = Nieuweomschrijving;
								VoorzieningGroepen.Last().Voorzieningen[SubItem.Column - (Kolom + 1)].ApparatuurHoogte = ApparatuurHoogte;
								VoorzieningGroepen.Last().Voorzieningen[SubItem.Column - (Kolom + 1)].RechthoekHoogte = Hoogte / Raster;
								// A new element is added only when the renamed description is not
								// already present, which keeps descriptions within a group unique.
								if (VoorzieningGroepen.Last().Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(Nieuweomschrijving)).Count() == 0)
								{
									VoorzieningGroepen.Last().Voorzieningen.Add(new Voorziening()
									{
										Omschrijving = Nieuweomschrijving,
										VoorzieningType = VoorzieningTypes.Apparatuur,
										ApparatuurHoogte = ApparatuurHoogte,
										RechthoekHoogte = Hoogte / Raster,
										ElementPlaatsing = Orientation.Vertical,
										ParentElementNummer = MainWindow.Window.PlattegrondVoorzieningGroepen.Count > 1 ? MainWindow.Window.PlattegrondVoorzieningGroepen[MainWindow.Window.PlattegrondVoorzieningGroepen.Count - 2].ElementNummer : -1,
										Plattegrond = this,
										VoorzieningGroep = VoorzieningGroepen.Last().Voorzieningen.Last().VoorzieningGroep,
										SysteemOnderdeelGroep = VoorzieningGroepen.Last().Voorzieningen.Last().SysteemOnderdeelGroep,
										SysteemOnderdeelSoort = (SysteemOnderdeelSoort)ViewModel.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Code.Equals(Nieuwesoortomschrijving)).FirstOrDefault()
									});
								}
								foreach (Excel.Range SubSubItem in Plattegrond.Range[Plattegrond.Cells[Rij + 8, SubItem.Column], Plattegrond.Cells[Rij + 9, SubItem.Column]].Cells)
								{
									// The target element is chosen by index: the parameter count
									// of the element that has the new description. The Value of
									// row Rij+7 must not be empty, because it is converted to
									// text.
									VoorzieningGroepen.Last().Voorzieningen[VoorzieningGroepen.Last().Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(Nieuweomschrijving)).FirstOrDefault().Parameters.Count].Parameters.Add(new Parameter()
									{
										Naam = SubSubItem.Value?.ToString(),
										Type = ParameterTypen.ToggleSwitch,
										Waarde = SubSubItem.Value?.ToString() + "-" + Plattegrond.Range[Plattegrond.Cells[Rij + 7, SubItem.Column], Plattegrond.Cells[Rij + 7, SubItem.Column]].Cells.Value.ToString().ToLower(),
										Keuzes = Plattegrond.Range[Plattegrond.Cells[Rij + 7, SubItem.Column], Plattegrond.Cells[Rij + 9, SubItem.Column - 1]].Cells.Value != null ? Plattegrond.Range[Plattegrond.Cells[Rij + 7, SubItem.Column], Plattegrond.Cells[Rij + 9, SubItem.Column - 1]].Cells.Value.ToString() : string.Empty,
										Actief = true,
										Voorziening = VoorzieningGroepen.Last().Voorzieningen[VoorzieningGroepen.Last().Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(Nieuweomschrijving)).FirstOrDefault().Parameters.Count]
									});
								}
							}
							// A value in row Rij+22 marks the group as used on several floor
							// plans. Without one, the input becomes "-1,-1" and the marker is
							// hidden.
							foreach(Excel.Range SubItem in Plattegrond.Range[Plattegrond.Cells[Rij + 22, Kolom + 1], Plattegrond.Cells[Rij + 22, Kolom + 1]].Cells)
							{
								VoorzieningGroepen.Last().MeerderePlattegronden = SubItem.Value != null ? Visibility.Visible : Visibility.Collapsed;
								VoorzieningGroepen.Last().MeerPlattegrondInvoer = SubItem.Value != null ? SubItem.Value.ToString() : "-1,-1";
							}
						}
					}
				}
			}
			// First throws when no group is described as "Bediening". This step runs before the
			// groups are sorted and added to the window.
			ImporteerHelpersMaken(VoorzieningGroepen.Where(Id => Id.Omschrijving.Equals("Bediening")).First());
			// Adding groups to the window's collections and linking helpers has to happen on the
			// UI thread, because those collections are bound to the view.
			Dispatcher.Invoke(() =>
			{
				// Groups are added in order of description, not in the order they appear in the
				// sheet.
				VoorzieningGroepen = new ObservableCollection<VoorzieningGroep>(VoorzieningGroepen.OrderBy(Parameter => Parameter.Omschrijving));
				foreach (VoorzieningGroep Parameter in VoorzieningGroepen)
				{
					MainWindow.Window.VoorzieningGroepToevoegen(Parameter, null);
					// Helpers are linked only after the group has been added, because the lookup
					// reads ViewModel.PlattegrondVoorzieningen.
					ImporteerHelpersVerbinden(Parameter);
				}
				PlattegrondGroepVullen(VoorzieningGroepen);
			});
		}
	}
}
