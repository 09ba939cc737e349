/*
 * Imports a floor plan from an Excel workbook and adds helper entries for it. The button handler
 * picks an .xlsx file and asks for the grid length. When that length is positive, it shows a
 * progress dialog and passes the file name to a BackgroundWorker whose handlers live elsewhere in
 * the class. ImporteerHelpersMaken builds a new "R" group of helpers from the origin group's
 * entries that carry a "led" or "led2" parameter. ImporteerHelpersVerbinden then copies each
 * helper's value from the first matching entry of a group.
 */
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
#endregion

namespace RalsaTec
{
	public partial class Plattegrond : MetroWindow, INotifyPropertyChanged
	{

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
					// Blank or whitespace input skips the import entirely and resets RasterLengte
					// to null.
					if (!string.IsNullOrWhiteSpace(Parameter.Result))
					{
						double n;
						// TryParse leaves n at 0 when the text cannot be read as a number. A
						// decimal comma is read as a dot, so "24,5" gives 24.5.
						double.TryParse(Parameter.Result.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out n);
						// The value is stored even when it is 0 or negative, but the background
						// import below only starts for a positive length.
						ViewModel.Input.Plattegrond.RasterLengte = n;
						if (n > 0)
							await Dispatcher.BeginInvoke(new Action(async () =>
							{
								// This runs on the UI thread through BeginInvoke, because the
								// dialog and the worker's ProgressChanged and RunWorkerCompleted
								// events belong to that thread.
								MahApps.Metro.Controls.Dialogs.ProgressDialogController VoortgangsDialoog = await ShowProgressMessage("IMPORTEREN", "Bezig met het importeren vanuit Excel.");
								this.VoortgangsDialoog = VoortgangsDialoog;

								// maak achtergrond proces
								System.ComponentModel.BackgroundWorker ImportThread = new System.ComponentModel.BackgroundWorker()
								{
									WorkerReportsProgress = true
								};
								// voeg subprocessen toe
								ImportThread.DoWork += ImporteerPlattegrond;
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

		private void ImporteerHelpersMaken(VoorzieningGroep OorsprongGroep)
		{
			// Candidates are entries of the origin group having at least one parameter named
			// exactly "led" or "led2".
			List<Voorziening> Helpers = ViewModel.PlattegrondVoorzieningen.Where(Parameter => Parameter.Groep.Equals(OorsprongGroep) && Parameter.Parameters.Where(SubParameter => (SubParameter.Naam.Equals("led")) || (SubParameter.Naam.Equals("led2"))).Count() > 0).ToList();
			if (0 != Helpers.Count)
			{
				string[] Bestemmingen = { "alg", "hand", "tel", "puls", "maat" };
				VoorzieningGroep Bestemming = new VoorzieningGroep()
				{
					Code = "R",
					Omschrijving = "Regelen en besturen",
					Soort = ViewModel.SysteemOnderdeelSoorten.Where(Id => Id.Code.Equals("R")).First()
				};
				// n counts every candidate, added or not, so a helper's parameter name follows its
				// position in Helpers. For example, if the first two candidates are skipped, the
				// third gets "tel". A candidate at position 5 or later would index past
				// Bestemmingen.
				int n = 0;
				foreach (Voorziening Helper in Helpers)
				{
					// A helper is available only when Set_Bst_Actief exists and no entry refers to
					// this name as enabled, or to the name with "1" or "2" appended. A null list
					// makes every candidate unavailable.
					bool Beschikbaar = ViewModel.InputSettingsMijlpaal.Set_Bst_Actief != null ? ViewModel.InputSettingsMijlpaal.Set_Bst_Actief.Where(ActiefParameter => (ActiefParameter.Helper.Equals(Helper.Omschrijving) && ActiefParameter.Ingeschakeld) || ActiefParameter.Helper.Equals(Helper.Omschrijving + "1") || ActiefParameter.Helper.Equals(Helper.Omschrijving + "2")).Count() == 0 : false;
					if ((Helper.Omschrijving.EndsWith("H")) && (Beschikbaar))
					{
						// The parent is the element number of the second-to-last group in the
						// window's list, or -1 when that list has one group or none.
						Bestemming.Voorzieningen.Add(new Voorziening()
						{
							ParentElementNummer = MainWindow.Window.PlattegrondVoorzieningGroepen.Count > 1 ? MainWindow.Window.PlattegrondVoorzieningGroepen[MainWindow.Window.PlattegrondVoorzieningGroepen.Count - 2].ElementNummer : -1,
							Omschrijving = Helper.Omschrijving,
							VoorzieningType = VoorzieningTypes.Helper,
							Groep = Bestemming,
							Plattegrond = this,
							Parameters = new ObservableCollection<Parameter>()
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
					n += 1;
				}
				if (Bestemming.Voorzieningen.Count > 0)
				{
					// The group gets one screen rectangle on each of levels 0 and 1. Their row is
					// 0 when ToonHulpGroep is set, otherwise 1.
					Bestemming.Rechthoeken = new ObservableCollection<PlattegrondRechthoek>()
						{
							new PlattegrondRechthoek(){ Niveau=0, Rij=ViewModel.ToonHulpGroep?0:1, Kolom=0, Groep=Bestemming, RechthoekType=RechthoekTypes.Beeldscherm },
							new PlattegrondRechthoek(){ Niveau=1, Rij=ViewModel.ToonHulpGroep?0:1, Kolom=0, Groep=Bestemming, RechthoekType=RechthoekTypes.Beeldscherm }
						};

					MainWindow.Window.VoorzieningGroepToevoegen(Bestemming, OorsprongGroep);
				}
			}
		}

		private void ImporteerHelpersVerbinden(VoorzieningGroep Bestemming)
		{
			if (0 != Bestemming.Voorzieningen.Count(SubParameter => SubParameter.VoorzieningType == VoorzieningTypes.Helper))
			{
				ObservableCollection<Voorziening> Helpers = new ObservableCollection<Voorziening>(Bestemming.Voorzieningen.Where(Id => Id.VoorzieningType == VoorzieningTypes.Helper).OrderBy(Order => Order.Omschrijving));
				// LINQ OrderBy is stable, so the second sort makes row the primary key. Within a
				// row, entries keep the descending column order.
				ObservableCollection<Voorziening> OorsprongVoorzieningen = new ObservableCollection<Voorziening>(ViewModel.PlattegrondVoorzieningen.Where(Parameter => Parameter.Groep.Equals(Bestemming)).OrderByDescending(SubParameter => SubParameter.PlattegrondRechthoek.Kolom).OrderBy(SubParameter => SubParameter.PlattegrondRechthoek.Rij));
				foreach (Voorziening Helper in Helpers)
				{				
					foreach (Voorziening OorsprongVoorziening in OorsprongVoorzieningen)
					{
						// Replace removes every "H" from the helper's name, so "ledH" looks for a
						// parameter named "led".
						Parameter ActieveBestemming = OorsprongVoorziening.Parameters == null ? null : OorsprongVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Helper.Omschrijving.Replace("H", string.Empty))).FirstOrDefault();
						if (ActieveBestemming != null)
						{
							// This uses the helper's old value before it is overwritten. With the
							// initial "nvt", the text "0:nvt" does not occur in the choices, so
							// Keuzes stays unchanged.
							Helper.Parameters[0].Keuzes = Helper.Parameters[0].Keuzes.Replace(string.Format("0:{0}", Helper.Parameters[0].Waarde), string.Format("2:{0}", Helper.Parameters[0].Waarde));
							Helper.Parameters[0].Waarde = ActieveBestemming.Waarde;
							// Only the first matching entry in row and column order supplies the
							// value.
							break;
						}
					}
				}
			}
		}
	}
}
