/*
 * Writes simulation results to Excel workbooks, and optionally to two text files, in an "export"
 * folder under the active simulation's path. The Export button closes the dialog and shows a
 * MahApps progress dialog on the owner window. It then starts a BackgroundWorker whose DoWork
 * handler, ExporteerBladen, drives a hidden Excel instance and reports progress back to the
 * dialog. The Excel application, workbooks, sheets and writers live in fields so that
 * ExportThreadCompleet can close and release them after a failure. On success it opens the export
 * folder instead. WindowLoaded must run first, because it takes the ViewModel from the DataContext
 * that every export step reads.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using MahApps.Metro.Controls;
using Microsoft.Office.Interop.Excel;
using MahApps.Metro.Controls.Dialogs;
using System.Threading.Tasks;
using System.Globalization;

namespace RalsaTec
{
	public partial class ExportSelectie
	{
		/// <summary>
		/// Set from DataContext in WindowLoaded; every settings and results lookup in the export
		/// goes through it, so it is null until the window has loaded.
		/// </summary>
		private ViewModel ViewModel;
		/// <summary>
		/// The four export flags are read on the worker thread by ExporteerBladen and again by
		/// ExportThreadCompleet to decide which resources to clean up.
		/// </summary>
		public bool OverzichtExport { get; set; }
		public bool AangepasteBuienExport { get; set; }
		public bool ProefExport { get; set; }
		public bool WaterstandenExport { get; set; }
		/// <summary>
		/// Assigned before the worker starts, so ExportThreadUpdate and ExportThreadCompleet can
		/// always reach it.
		/// </summary>
		private ProgressDialogController VoortgangsDialoog;
		/// <summary>
		/// Kept as fields rather than locals so the completion handler can still quit Excel and
		/// release these COM objects when the worker throws part way.
		/// </summary>
		private Microsoft.Office.Interop.Excel.Application ExcelApplicatie = null;
		private Microsoft.Office.Interop.Excel.Workbook Werkboek = null;
		private Microsoft.Office.Interop.Excel.Workbook OverzichtWerkboek = null;
		private Microsoft.Office.Interop.Excel.Worksheet OverzichtSheet = null;
		private Microsoft.Office.Interop.Excel.Worksheet InfoSheet = null;
		/// <summary>
		/// Opened only when WaterstandenExport is set; they receive one line per time step for the
		/// element and cunet files.
		/// </summary>
		private StreamWriter ElementWriter = null;
		private StreamWriter CunetWriter = null;

		public ExportSelectie()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Setting DialogResult closes a window opened with ShowDialog; the export then continues
		/// through the Owner window's dialogs.
		/// </summary>
		private void Exporteer(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			this.ExporteerNaarExcel(sender, e);
		}

		private void Annuleren(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		/// <summary>
		/// The Owner must be a MetroWindow; with any other owner the cast gives null and the next
		/// line throws. The colour scheme is set on the owner's own dialog options, so it also
		/// applies to later dialogs on that window.
		/// </summary>
		public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
		{
			MetroWindow metroWindow = this.Owner as MetroWindow;
			metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;

			return await metroWindow.ShowMessageAsync(title, message, dialogStyle, metroWindow.MetroDialogOptions);
		}

		/// <summary>
		/// Passes false as the cancelable flag, so the progress dialog has no cancel button and the
		/// worker runs to the end or to an exception.
		/// </summary>
		public async Task<ProgressDialogController> ShowProgressMessage(string title, string message, MessageDialogStyle dialogStyle)
		{
			MetroWindow metroWindow = this.Owner as MetroWindow;
			metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;

			return await metroWindow.ShowProgressAsync(title, message, false, metroWindow.MetroDialogOptions);
		}

		/// <summary>
		/// The progress dialog is awaited before the worker is created, which guarantees
		/// VoortgangsDialoog is set before any progress or completion event. Started from the UI
		/// thread, the BackgroundWorker raises ProgressChanged and RunWorkerCompleted back on that
		/// thread, so the handlers may touch the dialog directly.
		/// </summary>
		private async void ExporteerNaarExcel(object sender, RoutedEventArgs e)
		{
			this.VoortgangsDialoog = await ShowProgressMessage("EXPORTEER", "Bezig met het exporteren naar Excel.", MessageDialogStyle.Affirmative);
			BackgroundWorker ExportThread = new BackgroundWorker();
			ExportThread.WorkerReportsProgress = true;
			ExportThread.DoWork += ExporteerBladen;
			ExportThread.ProgressChanged += ExportThreadUpdate;
			ExportThread.RunWorkerCompleted += ExportThreadCompleet;
			ExportThread.RunWorkerAsync();
		}

		private void ExportThreadUpdate(object sender, ProgressChangedEventArgs e)
		{
			// The worker reports whole percentages from 0 to 100, while SetProgress takes a
			// fraction; for example, 45 becomes 0.45.
			this.VoortgangsDialoog.SetProgress(e.ProgressPercentage / 100.0);
		}

		private async void ExportThreadCompleet(object sender, RunWorkerCompletedEventArgs e)
		{
			await this.VoortgangsDialoog.CloseAsync();

			// e.Error is non-null when ExporteerBladen threw; each cleanup step is wrapped
			// separately so that a null field (an object that was never created) or a failed Close
			// does not stop the remaining releases.
			if (e.Error != null)
			{
				// The sheet references are dropped before their workbook is closed and released.
				this.InfoSheet = null;
				this.OverzichtSheet = null;
				try
				{
					Werkboek.Close();
					System.Runtime.InteropServices.Marshal.ReleaseComObject(this.Werkboek);
					this.Werkboek = null;
				}
				catch (Exception exception)
				{
				}

				// The overview workbook exists only when OverzichtExport was set, so it is
				// released only in that case.
				if (OverzichtExport)
				{
					try
					{
						OverzichtWerkboek.Close();
						System.Runtime.InteropServices.Marshal.ReleaseComObject(OverzichtWerkboek);
						OverzichtWerkboek = null;
					}
					catch (Exception exception)
					{
					}
				}
				// The null-conditional calls cover a failure that happened before the writers were
				// opened.
				if (WaterstandenExport)
				{
					ElementWriter?.Close();
					ElementWriter = null;
					CunetWriter?.Close();
					CunetWriter = null;
				}

				try
				{
					// Quitting and releasing the application is what lets the hidden Excel process
					// end.
					this.ExcelApplicatie.Quit();
					System.Runtime.InteropServices.Marshal.ReleaseComObject(ExcelApplicatie);
					this.ExcelApplicatie = null;
				}
				catch (Exception exception)
				{
				}
				// Two collect-and-wait rounds let COM wrappers that are still pending finalization
				// be released, so no reference keeps Excel alive.
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
				GC.WaitForPendingFinalizers();

				//Foutmelding
				await ShowMessage("EXPORTEER", "Er is een fout opgetreden bij het exporteren.", MessageDialogStyle.Affirmative);
			}
			else
			{
				await ShowMessage("EXPORTEER", "Resultaten geëxporteerd naar Excel.", MessageDialogStyle.Affirmative);
				// This is the same folder ExporteerBladen wrote to; passing a directory to
				// Process.Start opens it in the shell.
				string ExportPad = Path.Combine(this.ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "export");
				System.Diagnostics.Process.Start(ExportPad);
			}
		}

		/// <summary>
		/// Runs on the worker thread. It clears the export folder, counts the sheets for the
		/// progress bar and starts hidden Excel. It then builds one workbook per result entry that
		/// has voorzieningen, filling the overview sheet and text files along the way. It saves the
		/// selected workbooks and finally quits Excel. Any exception rethrown here reaches
		/// ExportThreadCompleet as e.Error.
		/// </summary>
		private void ExporteerBladen(object sender, DoWorkEventArgs e)
		{
			#region Folder + Bestand
			//Pad naar Excel bestand
			string ExportPad = Path.Combine(this.ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "export");

			//Check basisfolder indien deze niet bestaat
			if (!Directory.Exists(ExportPad))
			{
				// An existing folder is emptied except for gegevens.xml. Files that cannot be
				// deleted, for example ones still open elsewhere, are skipped silently, and
				// subfolders are left untouched.
				Directory.CreateDirectory(ExportPad);
			}
			else
			{
				DirectoryInfo di = new DirectoryInfo(ExportPad);
				foreach (FileInfo file in di.GetFiles())
				{
					if (!file.Name.Equals("gegevens.xml"))
					{
						try
						{
							File.Delete(file.FullName);
						}
						catch (Exception exception)
						{
						}
					}
				}
			}
			#endregion

			#region Applicatie
			this.ExcelApplicatie = new Microsoft.Office.Interop.Excel.Application();
			// Excel stays invisible, and with alerts off SaveAs overwrites existing files without
			// prompting.
			this.ExcelApplicatie.Visible = false;
			this.ExcelApplicatie.DisplayAlerts = false;
			#endregion

			#region Aantal bladen
			int Teller = 0;

			//Aantal bladen voorzieningen
			int AantalBladen = 0;
			// AantalBladen is used only as the divisor of the progress percentage. It counts
			// voorzieningen of exported entries, plus those of entries whose BestandCode contains
			// "a" or "l" when the matching flags are set. An entry matching several filters is
			// counted once per filter; for example, two exported entries with three voorzieningen
			// each give 6.
			foreach (Resultaten Resultaten in this.ViewModel.Input.ResultatenCollectie.Where(Parameter => Parameter.Export))
			{
				if (Resultaten.Voorzieningen.Count > 0)
				{
					foreach (VoorzieningResultaat VoorzieningResultaat in Resultaten.Voorzieningen)
					{
						AantalBladen += 1;
					}
				}
			}
			//Aangepaste buienreeksen
			if (AangepasteBuienExport)
			{
				foreach (Resultaten Resultaten in this.ViewModel.Input.ResultatenCollectie.Where(Parameter => Parameter.BestandCode.Contains("a")))
				{
					if (Resultaten.Voorzieningen.Count > 0)
					{
						foreach (VoorzieningResultaat VoorzieningResultaat in Resultaten.Voorzieningen)
						{
							AantalBladen += 1;
						}
					}
				}
			}
			//Regionale metingen
			if (WaterstandenExport)
			{
				// StreamWriter on a path creates or overwrites the file, so each export starts
				// these text files empty.
				ElementWriter = new StreamWriter(Path.Combine(ExportPad, "element.txt"));
				CunetWriter = new StreamWriter(Path.Combine(ExportPad, "cunet.txt"));
			}
			if (ProefExport || WaterstandenExport)
			{
				foreach (Resultaten Resultaten in this.ViewModel.Input.ResultatenCollectie.Where(Parameter => Parameter.BestandCode.Contains("l")))
				{
					if (Resultaten.Voorzieningen.Count > 0)
					{
						foreach (VoorzieningResultaat VoorzieningResultaat in Resultaten.Voorzieningen)
						{
							AantalBladen += 1;
						}
					}
				}
			}
			#endregion

			// StartIndex is subtracted from Counter when a time-series column is placed. Only
			// parameters with Counter above 4 are written, so with 4 the fifth parameter lands in
			// column 1. With Proeven it is 3, which puts that parameter in column 2 and leaves
			// column 1 for "Datum".
			int StartIndex = 4;
			if (this.ViewModel.Static.Instellingen.ActieveRekentool.Proeven)
			{
				StartIndex = 3;
			}

			string OverzichtBestand = Path.Combine(ExportPad, string.Format("{0}_overzicht.xlsx", this.ViewModel.Static.Instellingen.ActieveSimulatie.Naam));
			// VorigePlaats is the current row on the overview sheet; OverzichtResultaat counts the
			// entries with voorzieningen already handled and fixes where the next block starts.
			int VorigePlaats = 0;
			int OverzichtResultaat = 0;
			#region Werkboek Overzicht
			if (OverzichtExport)
			{
				this.OverzichtWerkboek = this.ExcelApplicatie.Workbooks.Add();
				OverzichtSheet = (Worksheet)OverzichtWerkboek.Sheets[1];
			}
			#endregion
			// Every entry with voorzieningen gets a workbook and an overview block, even when the
			// save check below later skips writing it to disk.
			foreach (Resultaten Resultaten in this.ViewModel.Input.ResultatenCollectie)
			{
				if (Resultaten.Voorzieningen.Count > 0)
				{
					string Naam = Resultaten.Code;
					if (this.ViewModel.Static.Instellingen.ActieveRekentool.Proeven)
					{
						// With Proeven, the file name part is the text between the first '[' and
						// the next ']', with ", " replaced by "_"; for example, "X [A, B]" gives
						// "A_B". The Code must contain '[' or indexing [1] throws.
						Naam = Naam.Split('[')[1].Split(']')[0].Replace(", ", "_");
					}
					string XlsBestand = Path.Combine(ExportPad, string.Format("{0}_{1}.xlsx", this.ViewModel.Static.Instellingen.ActieveSimulatie.Naam, Naam));

					#region Sheet bestand aanmaken + resset
					// The new workbook's default first sheet is kept as InfoSheet only so it can
					// be deleted before saving, leaving just the sheets added below.
					this.Werkboek = this.ExcelApplicatie.Workbooks.Add();
					this.InfoSheet = (Worksheet)Werkboek.Sheets[1];
					#endregion
					#region Overzicht Setup
					if (OverzichtExport)
					{
						// A block of n voorzieningen uses a code row, a header row, a unit row and
						// an "einde simulatie" row. These are followed by n result rows, a
						// "maxima" label row and n maxima rows. That is 5 + 2n rows plus one blank
						// row, hence 6 + 2n; with n = 3, the first block uses rows 1 to 11 and the
						// second starts at row 13. The start comes from this entry's own n times
						// the number of earlier blocks.
						VorigePlaats = OverzichtResultaat * (6 + Resultaten.Voorzieningen.Count * 2) + 1;

						OverzichtSheet.Cells[VorigePlaats, 1] = Resultaten.Code;
						OverzichtSheet.Cells[VorigePlaats, 5] = "Voorziening";
						OverzichtSheet.Cells[VorigePlaats, 22] = "Inloopmodel";
						VorigePlaats += 1;

						OverzichtSheet.Cells[VorigePlaats, 1] = "#";
						OverzichtSheet.Cells[VorigePlaats, 2] = "Groep";
						OverzichtSheet.Cells[VorigePlaats, 3] = "Onderdeel";
						OverzichtSheet.Cells[VorigePlaats, 4] = "Kenmerken";
						OverzichtSheet.Cells[VorigePlaats, 5] = "Inloop";
						OverzichtSheet.Cells[VorigePlaats, 6] = "Bevochtigd";
						OverzichtSheet.Cells[VorigePlaats, 7] = "Verdampt";
						OverzichtSheet.Cells[VorigePlaats, 8] = "Geïnfiltreerd";
						OverzichtSheet.Cells[VorigePlaats, 9] = "Geledigd";
						OverzichtSheet.Cells[VorigePlaats, 10] = "Geledigd_1";
						OverzichtSheet.Cells[VorigePlaats, 11] = "Geledigd_2";
						OverzichtSheet.Cells[VorigePlaats, 12] = "Geborgen";
						OverzichtSheet.Cells[VorigePlaats, 13] = "Overgelopen";
						OverzichtSheet.Cells[VorigePlaats, 14] = "Uitgewisseld";
						OverzichtSheet.Cells[VorigePlaats, 15] = "Doorlaat";
						OverzichtSheet.Cells[VorigePlaats, 16] = "Doorlaat_1";
						OverzichtSheet.Cells[VorigePlaats, 17] = "Doorlaat_2";
						OverzichtSheet.Cells[VorigePlaats, 18] = "Doorlaat_3";
						OverzichtSheet.Cells[VorigePlaats, 19] = "Op Straat";
						OverzichtSheet.Cells[VorigePlaats, 20] = "Overlast";
						OverzichtSheet.Cells[VorigePlaats, 21] = "Nooduitlaat";
						OverzichtSheet.Cells[VorigePlaats, 22] = "Neerslag";
						OverzichtSheet.Cells[VorigePlaats, 23] = "Bevochtigd";
						OverzichtSheet.Cells[VorigePlaats, 24] = "Verdampt";
						OverzichtSheet.Cells[VorigePlaats, 25] = "Geïnfiltreerd";
						OverzichtSheet.Cells[VorigePlaats, 26] = "Geborgen";
						OverzichtSheet.Cells[VorigePlaats, 27] = "Overgelopen";
						OverzichtSheet.Cells[VorigePlaats, 28] = "Balans";
						VorigePlaats += 1;

						OverzichtSheet.Cells[VorigePlaats, 5] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 6] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 7] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 8] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 9] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 10] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 11] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 12] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 13] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 14] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 15] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 16] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 17] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 18] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 19] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 20] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 21] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 22] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 23] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 24] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 25] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 26] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 27] = "m3";
						OverzichtSheet.Cells[VorigePlaats, 28] = "m3";
						VorigePlaats += 1;

						OverzichtSheet.Cells[VorigePlaats, 1] = "einde simulatie";
						VorigePlaats += 1;
						// Entries with BestandCode "r" get no maxima section. The label goes n
						// rows below the first result row, e.g. row 8 when the block starts at row
						// 1 with n = 3.
						if (!Resultaten.BestandCode.Equals("r"))
						{
							OverzichtSheet.Cells[VorigePlaats + Resultaten.Voorzieningen.Count, 1] = "maxima";
						}
					}
					#endregion
					#region Sheet resultaten + generieke headers
					// Adding After the last sheet keeps the sheets in creation order behind the
					// default sheet.
					Worksheet RekenBlad = Werkboek.Sheets.Add(After: Werkboek.Sheets[Werkboek.Sheets.Count]);
					RekenBlad.Name = "resultaten";
					RekenBlad.Cells[1, 1] = "#";
					RekenBlad.Cells[1, 2] = "groep";
					RekenBlad.Cells[1, 3] = "onderdeel";
					#endregion
					#region Sheet waterstanden
					Worksheet WaterstandBlad = null;
					// The waterstanden sheet has Datum, Element and Cunet in columns 1 to 3, then
					// one column per meetpunt from column 4 in list order.
					if (ProefExport)
					{
						WaterstandBlad = Werkboek.Sheets.Add(After: Werkboek.Sheets[Werkboek.Sheets.Count]);
						WaterstandBlad.Name = "waterstanden";
						WaterstandBlad.Cells[1, 1] = "Datum";
						WaterstandBlad.Cells[1, 2] = "Element";
						WaterstandBlad.Cells[1, 3] = "Cunet";
						foreach (Meetpunt Meetpunt in this.ViewModel.Static.Instellingen.ActieveProject.Meetpunten)
						{
							WaterstandBlad.Cells[1, 4 + (this.ViewModel.Static.Instellingen.ActieveProject.Meetpunten.IndexOf(Meetpunt))] = Meetpunt.Code;
						}
					}
					#endregion

					#region Resultaten
					// MeetpuntWaarden is shared by all voorzieningen of this entry. Slot 0
					// collects the line for voorziening index 1 (element.txt) and slot 1 the line
					// for index 2 (cunet.txt): a date followed by ";" and the computed level.
					string[] MeetpuntWaarden = new string[2];
					foreach (VoorzieningResultaat VoorzieningResultaat in Resultaten.Voorzieningen)
					{
						// Rows start at 2 under the header row. Resultaten[0] must hold an Int
						// value, and Resultaten[1] and [2] supply group and part.
						RekenBlad.Cells[Resultaten.Voorzieningen.IndexOf(VoorzieningResultaat) + 2, 1] = VoorzieningResultaat.Resultaten[0].Int.Value;
						RekenBlad.Cells[Resultaten.Voorzieningen.IndexOf(VoorzieningResultaat) + 2, 2] = VoorzieningResultaat.Resultaten[1].String;
						RekenBlad.Cells[Resultaten.Voorzieningen.IndexOf(VoorzieningResultaat) + 2, 3] = VoorzieningResultaat.Resultaten[2].String;

						#region Overzicht bestand
						if (OverzichtExport)
						{
							// Each parameter goes into column index + 1 of the current result row,
							// using its Double, else its Int, else its String.
							if (VoorzieningResultaat.Resultaten != null)
							{
								foreach (ResultaatParameter ResultaatParameter in VoorzieningResultaat.Resultaten)
								{
									if (ResultaatParameter.Double.HasValue)
									{
										OverzichtSheet.Cells[VorigePlaats, VoorzieningResultaat.Resultaten.IndexOf(ResultaatParameter) + 1] = ResultaatParameter.Double.Value;
									}
									else if (ResultaatParameter.Int.HasValue)
									{
										OverzichtSheet.Cells[VorigePlaats, VoorzieningResultaat.Resultaten.IndexOf(ResultaatParameter) + 1] = ResultaatParameter.Int.Value;
									}
									else
									{
										OverzichtSheet.Cells[VorigePlaats, VoorzieningResultaat.Resultaten.IndexOf(ResultaatParameter) + 1] = ResultaatParameter.String;
									}
								}
								if (!Resultaten.BestandCode.Equals("r"))
								{
									// The maxima come from the last time step. They are written n
									// + 1 rows below the current result row; with a block at row 1
									// and n = 3, results on rows 5 to 7 put maxima on rows 9 to
									// 11.
									foreach (ResultaatParameter ResultaatParameter in VoorzieningResultaat.TijdVerloop.LastOrDefault().Maxima)
									{
										if (ResultaatParameter.Double.HasValue)
										{
											OverzichtSheet.Cells[VorigePlaats + (Resultaten.Voorzieningen.Count + 1), VoorzieningResultaat.TijdVerloop.LastOrDefault().Maxima.IndexOf(ResultaatParameter) + 1] = ResultaatParameter.Double.Value;
										}
										else if (ResultaatParameter.Int.HasValue)
										{
											OverzichtSheet.Cells[VorigePlaats + (Resultaten.Voorzieningen.Count + 1), VoorzieningResultaat.TijdVerloop.LastOrDefault().Maxima.IndexOf(ResultaatParameter) + 1] = ResultaatParameter.Int.Value;
										}
										else
										{
											OverzichtSheet.Cells[VorigePlaats + (Resultaten.Voorzieningen.Count + 1), VoorzieningResultaat.TijdVerloop.LastOrDefault().Maxima.IndexOf(ResultaatParameter) + 1] = ResultaatParameter.String;
										}
									}
								}
								VorigePlaats += 1;
							}
						}
						#endregion

						// Detailed sheets are written when the entry is marked Export. They are
						// also written when aangepaste buien are selected and the entry's index
						// lies between R + E + 1 and R + E + A, or when Proef or Waterstanden is
						// selected and the index is at least R + E + A + 1. Here R, E and A are
						// the regular, extreme and adjusted rain counts; with R = 10, E = 5 and A
						// = 3, the range is 16 to 18 and the last group starts at 19.
						if (Resultaten.Export || (AangepasteBuienExport && this.ViewModel.Input.ResultatenCollectie.IndexOf(Resultaten) >= this.ViewModel.Static.BuienRegulier.Count + this.ViewModel.Static.BuienExtreem.Count + 1 && this.ViewModel.Input.ResultatenCollectie.IndexOf(Resultaten) <= this.ViewModel.Static.BuienRegulier.Count + this.ViewModel.Static.BuienExtreem.Count + this.ViewModel.Static.BuienAangepast.Count)
							|| ((ProefExport || WaterstandenExport) && this.ViewModel.Input.ResultatenCollectie.IndexOf(Resultaten) >= this.ViewModel.Static.BuienRegulier.Count + this.ViewModel.Static.BuienExtreem.Count + this.ViewModel.Static.BuienAangepast.Count + 1))
						{
							#region Bestand
                            // StartingRow restarts at 2 for each voorziening, below the header row
                            // of the sheet being filled.
                            int StartingRow = 2;
                            // Entries with BestandCode "r" export overflow events; all others
                            // export the minute-by-minute time series.
                            if (Resultaten.BestandCode.Equals("r"))
							{
								if (VoorzieningResultaat.OverloopGebeurtenissen != null)
								{
                                    Worksheet OverloopBlad = Werkboek.Sheets.Add(After: Werkboek.Sheets[Werkboek.Sheets.Count]);

									if (string.IsNullOrWhiteSpace(VoorzieningResultaat.Resultaten[2].String))
									{
										// Excel rejects duplicate sheet names and names longer
										// than 31 characters; such a name raises a COM error that
										// ends the export through ExportThreadCompleet.
										OverloopBlad.Name = VoorzieningResultaat.Resultaten[0].Int.ToString();
									}
									else
									{
										OverloopBlad.Name = VoorzieningResultaat.Resultaten[0].Int.ToString() + " - " + VoorzieningResultaat.Resultaten[2].String;
									}
									OverloopBlad.Cells[1, 1] = "O_frq";
									OverloopBlad.Cells[1, 2] = "O_dat";
									OverloopBlad.Cells[1, 3] = "O_time";
									OverloopBlad.Cells[1, 4] = "N_ref_M1dT";
									OverloopBlad.Cells[1, 5] = "N_ref_M2dT";
									OverloopBlad.Cells[1, 6] = "N_ref_M4dT";
									OverloopBlad.Cells[1, 7] = "N_ref_vol";
									OverloopBlad.Cells[1, 8] = "N_ref_dnt";
									OverloopBlad.Cells[1, 9] = "N_ref_dbr";
									OverloopBlad.Cells[1, 10] = "O_M1dT";
									OverloopBlad.Cells[1, 11] = "O_M2dT";
									OverloopBlad.Cells[1, 12] = "O_M4dT";
									OverloopBlad.Cells[1, 13] = "O_vol";
									OverloopBlad.Cells[1, 14] = "O_dnt";
									OverloopBlad.Cells[1, 15] = "O_dbr";
									OverloopBlad.Cells[1, 16] = "Vul_ref";
									OverloopBlad.Cells[1, 17] = "O_wos";
									OverloopBlad.Cells[1, 18] = "O_lst";
									OverloopBlad.Cells[1, 19] = "D_wos";
									OverloopBlad.Cells[1, 20] = "D_lst";

									// One row per event in list order, with the 20 columns
									// matching the headers above.
									foreach (Gebeurtenis Gebeurtenis in VoorzieningResultaat.OverloopGebeurtenissen)
									{
										OverloopBlad.Cells[StartingRow, 1] = Gebeurtenis.O_frq;
										OverloopBlad.Cells[StartingRow, 2] = Gebeurtenis.O_dat;
										OverloopBlad.Cells[StartingRow, 3] = Gebeurtenis.O_time;
										OverloopBlad.Cells[StartingRow, 4] = Gebeurtenis.N_ref_M1dT;
										OverloopBlad.Cells[StartingRow, 5] = Gebeurtenis.N_ref_M2dT;
										OverloopBlad.Cells[StartingRow, 6] = Gebeurtenis.N_ref_M4dT;
										OverloopBlad.Cells[StartingRow, 7] = Gebeurtenis.N_ref_vol;
										OverloopBlad.Cells[StartingRow, 8] = Gebeurtenis.N_ref_dnt;
										OverloopBlad.Cells[StartingRow, 9] = Gebeurtenis.N_ref_dbr;
										OverloopBlad.Cells[StartingRow, 10] = Gebeurtenis.O_M1dT;
										OverloopBlad.Cells[StartingRow, 11] = Gebeurtenis.O_M2dT;
										OverloopBlad.Cells[StartingRow, 12] = Gebeurtenis.O_M4dT;
										OverloopBlad.Cells[StartingRow, 13] = Gebeurtenis.O_vol;
										OverloopBlad.Cells[StartingRow, 14] = Gebeurtenis.O_dnt;
										OverloopBlad.Cells[StartingRow, 15] = Gebeurtenis.O_dbr;
										OverloopBlad.Cells[StartingRow, 16] = Gebeurtenis.Vul_ref;
										OverloopBlad.Cells[StartingRow, 17] = Gebeurtenis.O_wos;
										OverloopBlad.Cells[StartingRow, 18] = Gebeurtenis.O_lst;
										OverloopBlad.Cells[StartingRow, 19] = Gebeurtenis.D_wos;
										OverloopBlad.Cells[StartingRow, 20] = Gebeurtenis.D_lst;
										StartingRow += 1;
									}
								}
							}
							else
							{
								// Voorzieningen without time steps get no time-series sheet.
								if (VoorzieningResultaat.TijdVerloop.Count > 0)
								{
                                    Worksheet RekenTijdBlad = Werkboek.Sheets.Add(After: Werkboek.Sheets[Werkboek.Sheets.Count]);
									RekenTijdBlad.Name = VoorzieningResultaat.Resultaten[0].Int.ToString();

									int VoorzieningIndex = Resultaten.Voorzieningen.IndexOf(VoorzieningResultaat);
									// The input Voorziening is taken at the same position as the
									// result, so both lists must be in the same order.
									Voorziening Voorziening = this.ViewModel.Input.Voorzieningen[VoorzieningIndex];

									int ResultaatTeller = 0;
									foreach (Resultaat Resultaat in VoorzieningResultaat.TijdVerloop)
									{
										// ResultaatTeller restarts for every sheet, so the bar
										// shows progress within one sheet scaled by AantalBladen.
										// With 4 sheets of 1000 steps, step 500 gives 500 / 4000 ×
										// 100 = 12.5, reported as 13. The cap keeps the value at
										// 100 or below.
										double progressPercentage = ((double)ResultaatTeller / (double)(AantalBladen * VoorzieningResultaat.TijdVerloop.Count)) * 100.0;
										if (progressPercentage > 100)
										{
											progressPercentage = 100;
										}
										(sender as BackgroundWorker).ReportProgress((int)Math.Round(progressPercentage, 0));

										// Counter is the 1-based position of the parameter within
										// the time step, advanced only when time-series columns
										// are being written.
										int Counter = 1;
										// Time steps are one minute apart from DatumBegin; the
										// position is found by IndexOf on the time series.
										DateTime Datum = this.ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin.AddMinutes(VoorzieningResultaat.TijdVerloop.IndexOf(Resultaat));

										if (this.ViewModel.Static.Instellingen.ActieveRekentool.Proeven)
										{
											if (ProefExport)
											{
												// The header row is filled only while the first data
												// row is being written.
												if (StartingRow.Equals(2))
												{
													RekenTijdBlad.Cells[StartingRow - 1, Counter] = "Datum";
												}
												WaterstandBlad.Cells[StartingRow, Counter] = Datum.ToString("yyyyMMdd HH:mm");
												RekenTijdBlad.Cells[StartingRow, Counter] = Datum.ToString("yyyyMMdd HH:mm");
											}
											if (WaterstandenExport)
											{
												// Only voorzieningen at index 1 and 2 feed the two
												// text files; each time step starts their line with
												// the date.
												if (VoorzieningIndex > 0)
												{
													MeetpuntWaarden[VoorzieningIndex - 1] = Datum.ToString("dd-MM-yyyy HH:mm");
												}
											}
										}
										foreach (ResultaatParameter ResultaatParameter in Resultaat.Resultaten)
										{
											#region Waterstand indien proef
											// For parameter "Vrz.brg_sys", storage is divided by
											// the "elm_por" porosity (0 when the string does not
											// parse) to get a volume. That volume is then
											// interpolated linearly between the nearest height
											// relations. For example, relations (0, 1.0) and (10,
											// 2.0), a value of 2 and porosity 0.4 give volume 5,
											// ratio 0.5 and level 1.5.
											if (this.ViewModel.Static.Instellingen.ActieveRekentool.Proeven && ResultaatParameter.Naam.Equals("Vrz.brg_sys"))
											{
												if (Voorziening.HoogteRelaties.Count > 0)
												{
													double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double Porositeit);
													double Volume = ResultaatParameter.Double.Value / Porositeit;
													HoogteRelatie OnderRelatie = Voorziening.HoogteRelaties.Where(Parameter => Parameter.Volume <= Volume).LastOrDefault();
													HoogteRelatie BovenRelatie = Voorziening.HoogteRelaties.Where(Parameter => Parameter.Volume >= Volume).FirstOrDefault();

													// When several relations share the lower volume, the
													// first of them is used; an exact volume match gives
													// ratio 0 and the lower height.
													ObservableCollection<HoogteRelatie> Leeglopers = new ObservableCollection<HoogteRelatie>(Voorziening.HoogteRelaties.Where(Parameter => Parameter.Volume.Equals(OnderRelatie.Volume)));
													if (Leeglopers.Count > 0)
													{
														OnderRelatie = Leeglopers.FirstOrDefault();
													}
													double Ratio = 0.0;
													if (!BovenRelatie.Volume.Equals(OnderRelatie.Volume))
													{
														Ratio = (Volume - OnderRelatie.Volume) / (BovenRelatie.Volume - OnderRelatie.Volume);
													}
													double WaterNAP = OnderRelatie.HoogteNAP + ((BovenRelatie.HoogteNAP - OnderRelatie.HoogteNAP) * Ratio);
													if (ProefExport)
													{
														// Voorziening 1 lands in column 2 (Element) and
														// voorziening 2 in column 3 (Cunet).
														WaterstandBlad.Cells[StartingRow, VoorzieningIndex + 1] = WaterNAP;
													}
													if (WaterstandenExport && VoorzieningIndex > 0)
													{
														// ToString uses the current culture, so the decimal
														// separator in the text files follows the machine
														// settings.
														MeetpuntWaarden[VoorzieningIndex - 1] += ";" + WaterNAP.ToString();
													}
												}
											}
											#endregion
											// Time-series columns are written when not in proef
											// mode, or in proef mode only when ProefExport is set;
											// the first four parameters are always skipped.
											if (!this.ViewModel.Static.Instellingen.ActieveRekentool.Proeven || (this.ViewModel.Static.Instellingen.ActieveRekentool.Proeven && ProefExport))
											{
												if (Counter > 4)
												{
													if (StartingRow.Equals(2))
													{
														RekenTijdBlad.Cells[StartingRow - 1, Counter - StartIndex] = ResultaatParameter.Naam;
													}
													if (ResultaatParameter.Double.HasValue)
													{
														RekenTijdBlad.Cells[StartingRow, Counter - StartIndex] = ResultaatParameter.Double.Value;
													}
													else if(ResultaatParameter.Int.HasValue)
													{
														RekenTijdBlad.Cells[StartingRow, Counter - StartIndex] = ResultaatParameter.Int.Value;
													}
												}
												Counter += 1;
											}
										}
										#region Meetpuntwaarden
										// Measured levels appear only for dates exactly equal to
										// this time step.
										if (ProefExport)
										{
											foreach (Meetpunt Meetpunt in this.ViewModel.Static.Instellingen.ActieveProject.Meetpunten)
											{
												Meetwaarde Meetwaarde = Meetpunt.Meetwaarden.Where(Parameter => Parameter.Datum.Equals(Datum)).FirstOrDefault();
												if (Meetwaarde != null)
												{
													WaterstandBlad.Cells[StartingRow, 4 + (this.ViewModel.Static.Instellingen.ActieveProject.Meetpunten.IndexOf(Meetpunt))] = Meetwaarde.WaterstandNAP;
												}
											}
										}
										#endregion
										// One line per time step is written for voorziening 1 to
										// element.txt and for voorziening 2 to cunet.txt.
										if (this.ViewModel.Static.Instellingen.ActieveRekentool.Proeven && WaterstandenExport)
										{
											if (VoorzieningIndex.Equals(1))
											{
												ElementWriter.WriteLine(MeetpuntWaarden[0]);
											}
											else if (VoorzieningIndex.Equals(2))
											{
												CunetWriter.WriteLine(MeetpuntWaarden[1]);
											}
										}
										StartingRow += 1;
										ResultaatTeller += 1;
									}
								}
							}
							#endregion
						}
						Teller += 1;
					}
					#endregion

					#region Opslaan bestand
					// Same check as above, except the last clause needs ProefExport alone, so
					// entries selected only through WaterstandenExport are not saved as workbooks.
					if (Resultaten.Export || (AangepasteBuienExport && this.ViewModel.Input.ResultatenCollectie.IndexOf(Resultaten) >= this.ViewModel.Static.BuienRegulier.Count + this.ViewModel.Static.BuienExtreem.Count + 1 && this.ViewModel.Input.ResultatenCollectie.IndexOf(Resultaten) <= this.ViewModel.Static.BuienRegulier.Count + this.ViewModel.Static.BuienExtreem.Count + this.ViewModel.Static.BuienAangepast.Count)
						|| (ProefExport && this.ViewModel.Input.ResultatenCollectie.IndexOf(Resultaten) >= this.ViewModel.Static.BuienRegulier.Count + this.ViewModel.Static.BuienExtreem.Count + this.ViewModel.Static.BuienAangepast.Count + 1))
					{
						// Deleting the default sheet leaves only the added sheets. Rethrowing in
						// the catch hands a save error to the worker, which reports it as e.Error.
						this.InfoSheet.Delete();
						this.InfoSheet = null;
						try
						{
							Werkboek.SaveAs(XlsBestand);
							Werkboek.Close();
							System.Runtime.InteropServices.Marshal.ReleaseComObject(Werkboek);
							Werkboek = null;
						}
						catch (Exception exception)
						{
							throw;
						}
					}
					#endregion

					// Counted for every entry with voorzieningen, saved or not, so overview blocks
					// stay in collection order.
					OverzichtResultaat += 1;
				}
			}
			#region Opslaan overzicht bestand
			if (OverzichtExport)
			{
				try
				{
					// The overview is saved only after all entries are processed, as one file for
					// the whole export.
					OverzichtWerkboek.SaveAs(OverzichtBestand);
					OverzichtSheet = null;
					OverzichtWerkboek.Close();
					System.Runtime.InteropServices.Marshal.ReleaseComObject(OverzichtWerkboek);
					OverzichtWerkboek = null;
				}
				catch (Exception exception)
				{
					throw;
				}
			}
			#endregion
			if (WaterstandenExport)
			{
				// Closing flushes the buffered lines to element.txt and cunet.txt.
				ElementWriter.Close();
				ElementWriter = null;
				CunetWriter.Close();
				CunetWriter = null;
			}

			//Leeg geheugen van Excel
			try
			{
				// Same release sequence as the error path in ExportThreadCompleet, so hidden Excel
				// does not outlive the export.
				this.ExcelApplicatie.Quit();
				System.Runtime.InteropServices.Marshal.ReleaseComObject(ExcelApplicatie);
				this.ExcelApplicatie = null;
			}
			catch (Exception exception)
			{
			}
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			// Resets OverzichtExport and every entry's Export mark, so each opening of the window
			// starts with those choices cleared; the other three flags are not touched here.
			this.ViewModel = (ViewModel)DataContext;
			this.OverzichtExport = false;

			foreach (Resultaten Resultaten in this.ViewModel.Input.ResultatenCollectie)
			{
				Resultaten.Export = false;
			}
		}
	}
}
