/*
 * Runs a batch of simulations on a BackgroundWorker and reports progress and failures.
 * SimulatiesRekenen turns the tree selection into one project or a group's projects, unless a
 * series run supplies its own list. For each simulation it reads the simulation on the UI thread,
 * clears old results, clamps the rain series and storm inputs, and skips or calculates it with
 * Rekenen. It then records which result files appeared, both on the simulation and in its
 * info.xml. The update and completion handlers share Mislukt, VoortgangSimulatie,
 * TotaalSimulatieAantal and the ReeksBerekening flags with the worker. The same partial class also
 * imports custom surfaces, switches menu tiles, draws the monthly evaporation chart and draws two
 * cross-sections.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Globalization;
using System.Security.Principal;
using System.Windows.Threading;
using System.Linq;
using System.Xml;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Threading.Tasks;
using Microsoft.Maps.MapControl.WPF;
using System.Windows.Ink;
using System.Windows.Markup;
using Path = System.IO.Path;

namespace RalsaTec
{
	public partial class MainWindow : MetroWindow, INotifyPropertyChanged
	{
		private void SimulatiesRekenen(object sender, DoWorkEventArgs e)
		{
			// Mislukt collects every simulation that fails in this run and is read by the
			// completion handler, so it must start empty.
			Mislukt.Clear();

			//Selecteer SelecteerModus
			TreeView TreeViewSelectie = e.Argument as TreeView;

			// Projecten stays empty when no tree item is selected, so then nothing is calculated
			// unless a series run replaces the list.
			Groep GroepSelectie = null;
			Project ProjectSelectie = null;
			ObservableCollection<Project> Projecten = new ObservableCollection<Project>();

			//Berekening voorbereiden
			WijzigingOverride = true;

			// This handler runs on the worker thread, so the tree and windows are touched through
			// the Dispatcher; Invoke waits, so Projecten is filled before the loop below reads it.
			Dispatcher.Invoke(new Action(() =>
			{
				// The map window and event windows are hidden and dropped before any simulation is
				// reloaded.
				if (Plattegrond != null)
				{
					Plattegrond.Hide();
					Plattegrond = null;
				}

				foreach (var Tab in GebeurtenissenWindows)
				{
					Tab.Hide();
				}

				GebeurtenissenWindows.Clear();

				var MapSelectie = TreeViewSelectie.SelectedItem as TreeViewItem;

				if (MapSelectie != null)
				{
					string ProjectPad = string.Empty;
					String MapGroep = string.Empty;

					// A top-level item gives directory plus header; a nested item gives directory
					// plus parent header plus header, e.g. item "P1" under "G" becomes
					// ProjectenDirectory\G\P1.
					if (e.Argument.Equals(ProjectenBoom))
					{
						if (MapSelectie.Parent.Equals(e.Argument))
						{
							ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, MapSelectie.Header.ToString());
						}
						else
						{
							MapGroep = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, (MapSelectie.Parent as System.Windows.Controls.TreeViewItem).Header.ToString());
							ProjectPad = Path.Combine(MapGroep, MapSelectie.Header.ToString());
						}

						ProjectSelectie = ViewModel.Static.Projecten.Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();

						// When no project has that path, the node is taken as a group, looked up
						// by its header, and Projecten then refers to the group's own collection.
						if (ProjectSelectie != null)
						{
							Projecten.Add(ProjectSelectie);
						}
						else
						{
							GroepSelectie = ViewModel.Static.Groepen.Where(Parameter => Parameter.Naam.Equals(MapSelectie.Header.ToString())).FirstOrDefault();
							Projecten = GroepSelectie.Projecten;
						}
					}
					else if (e.Argument.Equals(ProevenBoom))
					{
						if (MapSelectie.Parent.Equals(e.Argument))
						{
							ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, MapSelectie.Header.ToString());
						}
						else
						{
							MapGroep = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, (MapSelectie.Parent as System.Windows.Controls.TreeViewItem).Header.ToString());
							ProjectPad = Path.Combine(MapGroep, MapSelectie.Header.ToString());
						}

						ProjectSelectie = ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();

						if (ProjectSelectie != null)
						{
							Projecten.Add(ProjectSelectie);
						}
						else
						{
							GroepSelectie = ViewModel.Static.LocatieGroepen.Where(Parameter => Parameter.Naam.Equals(MapSelectie.Header.ToString())).FirstOrDefault();
							Projecten = GroepSelectie.Projecten;
						}
					}
				}
			}));

			ObservableCollection<Simulatie> SimulatieLijst = new ObservableCollection<Simulatie>();

			foreach (Project Project in Projecten)
			{
				// As SimulatieOpenen, only simulations of the tools the account opened are run.
				foreach (Simulatie Simulatie in Project.Simulaties.Where(Parameter => Parameter.Rekentool.Open))
				{
					SimulatieLijst.Add(Simulatie);
				}
			}

			// In a series run the list from the tree is replaced entirely by ReeksSimulatieLijst,
			// which the completion handler clears afterwards.
			if (ReeksBerekening)
			{
				SimulatieLijst = ReeksSimulatieLijst;
			}

			// TotaalSimulatieAantal is the denominator the progress handlers use for the shown
			// count and fraction.
			TotaalSimulatieAantal = SimulatieLijst.Count;

			// Progress counts handled simulations, failed ones included, and is reported before
			// each one. For the third of five, 2 is reported, which shows "(3/5)" at 40%.
			int Progress = 0;

			foreach (Simulatie Simulatie in SimulatieLijst)
			{
				// VoortgangSimulatie is read by the progress handler for the name and, after
				// Rekenen, to tell whether this simulation was added to Mislukt.
				VoortgangSimulatie = Simulatie;

				(sender as BackgroundWorker).ReportProgress(Progress);

				try
				{
					//Actieve Simulatie Selecteren
					ViewModel.Static.Instellingen.ActieveRekentool = null;
					// The active tool, project and simulation are cleared so nothing of the
					// previous simulation carries over; the code below reads them again after
					// SimulatieLezen.
					ViewModel.Static.Instellingen.ActieveProject = null;
					ViewModel.Static.Instellingen.ActieveSimulatie = null;

					// The simulation is read on the UI thread by calling the reader directly, with
					// the simulation passed as the DoWorkEventArgs argument.
					Dispatcher.Invoke(new Action(() =>
					{
						SchoonInputModel();
						SimulatieLezen(null, new DoWorkEventArgs(Simulatie));
					}));

					Dispatcher.Invoke(new Action(() =>
					{
						ResultatenVerwijderen(ViewModel.Static.Instellingen.ActieveSimulatie);
					}));

					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();

					//Simulatie Uitvoeren
					NeerslagReeks NeerslagReeks = ViewModel.Input.ReeksParameters[2].Reeks;

					// Dates are pulled inside the series range, and times above 1440 are cut to
					// 1440. For example, "2000" becomes "1440", while text that does not parse
					// gives 0 and is left as it is.
					if (NeerslagReeks != null)
					{
						if (ViewModel.Input.ReeksParameters[3].DateTime < NeerslagReeks.StartDatum)
						{
							ViewModel.Input.ReeksParameters[3].DateTime = NeerslagReeks.StartDatum;
						}

						if (ViewModel.Input.ReeksParameters[4].DateTime > NeerslagReeks.EindDatum)
						{
							ViewModel.Input.ReeksParameters[4].DateTime = NeerslagReeks.EindDatum;
						}

						double.TryParse(ViewModel.Input.ReeksParameters[5].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Double TijdStart);
						double.TryParse(ViewModel.Input.ReeksParameters[6].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Double TijdEind);

						if (TijdStart > 1440)
						{
							ViewModel.Input.ReeksParameters[5].Double = (1440).ToString(CultureInfo.InvariantCulture);
						}

						if (TijdEind > 1440)
						{
							ViewModel.Input.ReeksParameters[6].Double = (1440).ToString(CultureInfo.InvariantCulture);
						}
					}

					// The regular, extreme and custom storm lists; the custom list only counts
					// when BuiParameters[2] is switched on.
					ObservableCollection<BuiParameter>[] BuiLijst = new ObservableCollection<BuiParameter>[3] { ViewModel.Input.ReguliereBuien, ViewModel.Input.ExtremeBuien, ViewModel.Input.AangepasteBuien };

					// Trials take the duration from the simulation itself. Otherwise
					// BuiParameters[1] is raised to the latest last-row Tijd of the active storms,
					// but never lowered. Storms ending at 120 and 180 turn "150" into "180", and
					// "240" stays.
					if (ViewModel.Static.Instellingen.ActieveRekentool.Proeven)
					{
						ViewModel.Input.BuiParameters[1].Double = ViewModel.Static.Instellingen.ActieveSimulatie.Duur;
					}
					else
					{
						int Duur = 0;

						for (int i = 0; i < 3; i++)
						{
							if (i < 2 || (i == 2 && ViewModel.Input.BuiParameters[2].Bool.Value))
							{
								foreach (BuiParameter Buien in BuiLijst[i].Where(Parameter => Parameter.Actief))
								{
									if (Buien.Bui.BuiTabel.LastOrDefault().Tijd > Duur)
									{
										Duur = Buien.Bui.BuiTabel.LastOrDefault().Tijd;
									}
								}
							}
						}

						int Tijd;
						// Text that does not parse as an int leaves Tijd at 0, so any storm
						// duration above zero overwrites it.
						int.TryParse(ViewModel.Input.BuiParameters[1].Double, out Tijd);

						if (Duur > Tijd)
						{
							ViewModel.Input.BuiParameters[1].Double = Duur.ToString(CultureInfo.InvariantCulture);
						}
					}

					// A simulation is marked failed without calculating when series use is on but
					// no series is loaded, or when the provision check below finds a conflict.
					bool BerekeningMogelijk = true;

					if (ViewModel.Input.ReeksParameters[0].Bool.Value && NeerslagReeks == null)
					{
						BerekeningMogelijk = false;
						Mislukt.Add(Simulatie);
					}
					else
					{
						bool VoorzieningActief = false;

						// Only tool type 1 is checked, with the error check of the input fields that
						// SimulatieLezen skips in a run. If any visible system component fails it
						// (Errors not true) and has a matching provision that is switched on, the
						// simulation is skipped and reported as failed.
						if (ViewModel.Static.Instellingen.ActieveSimulatie.Rekentool.Type.Equals(1))
						{
							foreach (SysteemOnderdeel SysteemOnderdeel in ViewModel.Static.Instellingen.ActieveSimulatie.Rekentool.SysteemOnderdelen.Where(Parameter => Parameter.Zichtbaar))
							{
								Dispatcher.Invoke(new Action(() => SysteemOnderdeelFouten(OverzichtGrid, new RoutedEventArgs(), SysteemOnderdeel)));

								if (!SysteemOnderdeel.Errors.HasValue || !SysteemOnderdeel.Errors.Value)
								{
									// A provision belongs to a system component when their
									// Omschrijving values are equal; only the first match is
									// looked at.
									if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() != null)
									{
										if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().Actief)
										{
											VoorzieningActief = true;
										}
									}
								}
							}
						}
						else
						{
							VoorzieningActief = false;
						}

						if (VoorzieningActief)
						{
							BerekeningMogelijk = false;
							Mislukt.Add(Simulatie);
						}
					}

					if (BerekeningMogelijk)
					{
						// Rekenen gets this worker's sender and arguments; it may add
						// VoortgangSimulatie to Mislukt, and then the results are not read.
						Rekenen(sender, e);

						if (!Mislukt.Contains(VoortgangSimulatie))
						{
							//Resultaten lezen
							bool Resultaten = false;

							bool ReeksResultaten = false;
							bool BuienResultaten = false;
							bool LozingResultaten = false;


							// Result kinds follow file name prefixes in the simulation folder:
							// r_balans for series, the three g_balans_s/e/a prefixes for storms,
							// and g_balans_l for discharge. Resultaten is true when any kind is
							// present.
							if (Directory.GetFiles(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "r_balans*").Length != 0) { ReeksResultaten = true; }

							if (Directory.GetFiles(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "g_balans_s_*").Length != 0) { BuienResultaten = true; }
							if (Directory.GetFiles(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "g_balans_e_*").Length != 0) { BuienResultaten = true; }
							if (Directory.GetFiles(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "g_balans_a_*").Length != 0) { BuienResultaten = true; }

							if (Directory.GetFiles(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "g_balans_l_*").Length != 0) { LozingResultaten = true; }

							if (ReeksResultaten || BuienResultaten || LozingResultaten) { Resultaten = true; }

							ViewModel.Static.Instellingen.ActieveSimulatie.Resultaten = Resultaten;

							ViewModel.Static.Instellingen.ActieveSimulatie.ReeksResultaten = ReeksResultaten;
							ViewModel.Static.Instellingen.ActieveSimulatie.BuienResultaten = BuienResultaten;
							ViewModel.Static.Instellingen.ActieveSimulatie.LozingResultaten = LozingResultaten;
							ViewModel.Static.Instellingen.ActieveSimulatie.DatumGewijzigd = DateTime.Now;
							ViewModel.Static.Instellingen.ActieveSimulatie.DatumSimulatie = DateTime.Now;

							// info.xml is only updated when it already exists. A missing node
							// throws NullReferenceException, which is swallowed before Save, so
							// the file keeps its old values.
							string PadInfoXml = Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "info.xml");

							if (File.Exists(PadInfoXml))
							{
								try
								{
									XmlDocument InfoXml = new XmlDocument();
									InfoXml.Load(PadInfoXml);

									XmlNode NodeDatumWijzig = InfoXml.SelectSingleNode("//simulatie//datum_wijzig");
									XmlNode NodeDatumSimulatie = InfoXml.SelectSingleNode("//simulatie//datum_simulatie");

									XmlNode resultaten = InfoXml.SelectSingleNode("//simulatie//resultaten");

									XmlNode reeks_resultaten = InfoXml.SelectSingleNode("//simulatie//reeks_resultaten");
									XmlNode buien_resultaten = InfoXml.SelectSingleNode("//simulatie//buien_resultaten");
									XmlNode lozing_resultaten = InfoXml.SelectSingleNode("//simulatie//lozing_resultaten");

									NodeDatumWijzig.InnerText = DateTime.Now.ToString("yyyy MM dd HH:mm");
									NodeDatumSimulatie.InnerText = DateTime.Now.ToString("yyyy MM dd HH:mm");
									// bool.ToString writes "True" or "False" into the nodes.
									resultaten.InnerText = Resultaten.ToString();

									reeks_resultaten.InnerText = ReeksResultaten.ToString();
									buien_resultaten.InnerText = BuienResultaten.ToString();
									lozing_resultaten.InnerText = LozingResultaten.ToString();

									InfoXml.Save(PadInfoXml);
								}
								catch (NullReferenceException)
								{

								}
							}
						}
					}

					// Progress is raised for calculated and skipped simulations here, and for
					// failed ones in the catch, so it ends equal to the list count.
					Progress++;

				}
				catch
				{
					// Any exception during one simulation marks it failed, and the loop goes on
					// with the next one.
					Mislukt.Add(Simulatie);
					Progress++;
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread. The shown number is the reported count plus one, because progress
		/// is reported before the work; the bar shows the fraction already finished.
		/// </summary>
		private void SimulatiesRekenenUpdate(object sender, ProgressChangedEventArgs e)
		{
			VoortgangsDialoog.SetMessage("Bezig met het simuleren." + "\n" + "\n" + "Huidige simulatie: " + VoortgangSimulatie.Naam + " " + "(" + (e.ProgressPercentage + 1).ToString() + "/" + TotaalSimulatieAantal.ToString() + ")");
			VoortgangsDialoog.SetProgress((double)e.ProgressPercentage / TotaalSimulatieAantal);
		}

		/// <summary>
		/// Shows the same text and fraction as SimulatiesRekenenUpdate.
		/// </summary>
		private void SystemenRekenenUpdate(object sender, ProgressChangedEventArgs e)
		{
			VoortgangsDialoog.SetMessage("Bezig met het simuleren." + "\n" + "\n" + "Huidige simulatie: " + VoortgangSimulatie.Naam + " " + "(" + (e.ProgressPercentage + 1).ToString() + "/" + TotaalSimulatieAantal.ToString() + ")");
			VoortgangsDialoog.SetProgress((double)e.ProgressPercentage / TotaalSimulatieAantal);
		}

		/// <summary>
		/// Resets the flags the run set and the series mode, so the next run uses the tree again.
		/// The dialog is closed before the failed names are listed, joined with ", ", where IndexOf
		/// keeps a separator off the first name.
		/// </summary>
		private async void SimulatiesRekenenCompleet(object sender, RunWorkerCompletedEventArgs e)
		{
			//Berekening voltooid
			WijzigingOverride = false;
			ReeksBerekening = false;

			ReeksSimulatieLijst.Clear();

			await VoortgangsDialoog.CloseAsync();

			if (!Mislukt.Count.Equals(0))
			{
				string MislukteSimulaties = string.Empty;

				foreach (Simulatie Simulatie in Mislukt)
				{
					if (Mislukt.IndexOf(Simulatie) > 0)
					{
						MislukteSimulaties += ", ";
					}

					MislukteSimulaties += Simulatie.Naam;
				}

				// The message is not awaited, so the flags below are reset while it is still
				// shown.
				var Message = ShowMessage("SIMULATIES UITVOEREN", "Berekening voltooid." + "\n" + "\n" + "Mislukte simulaties: " + MislukteSimulaties, MessageDialogStyle.Affirmative).ConfigureAwait(false);
			}

			SimulatieOverride = false;

			SluitSpecifiekeTabs();

			SimulatieActief = false;
		}

		/// <summary>
		/// Same steps as SimulatiesRekenenCompleet; only the message text uses the singular form.
		/// </summary>
		private async void SystemenRekenenCompleet(object sender, RunWorkerCompletedEventArgs e)
		{
			//Berekening voltooid
			WijzigingOverride = false;
			ReeksBerekening = false;

			ReeksSimulatieLijst.Clear();

			await VoortgangsDialoog.CloseAsync();

			if (!Mislukt.Count.Equals(0))
			{
				string MislukteSimulaties = string.Empty;

				foreach (Simulatie Simulatie in Mislukt)
				{
					if (Mislukt.IndexOf(Simulatie) > 0)
					{
						MislukteSimulaties += ", ";
					}

					MislukteSimulaties += Simulatie.Naam;
				}

				var Message = ShowMessage("SIMULATIES UITVOEREN", "Berekening voltooid." + "\n" + "\n" + "Mislukte simulatie: " + MislukteSimulaties, MessageDialogStyle.Affirmative).ConfigureAwait(false);
			}

			SimulatieOverride = false;

			SluitSpecifiekeTabs();

			SimulatieActief = false;
		}

		/// <summary>
		/// Collects the inloop.xml entries of every simulation in every project into InloopLijst,
		/// sorts them by Omschrijving and shows the import dialog on the same DataContext.
		/// </summary>
		private void OppervlakAangepastImporteren(object sender, RoutedEventArgs e)
		{
			ViewModel.Input.InloopLijst.Clear();

			foreach (Project Project in ViewModel.Static.Projecten)
			{
				foreach (Simulatie Simulatie in Project.Simulaties)
				{
					string Bestand = Path.Combine(Simulatie.Pad, "inloop.xml");

					if (File.Exists(Bestand))
					{
						InloopInlezen(Bestand, ViewModel.Input.InloopLijst, true);
					}
				}
			}

			//Oppervlak lijst sorteren
			ViewModel.Input.InloopLijst = new ObservableCollection<Inloop>(ViewModel.Input.InloopLijst.OrderBy(Parameter => Parameter.Omschrijving));

			InloopImporteren Dialoog = new InloopImporteren
			{
				DataContext = this.DataContext,
				Owner = this
			};

			bool? resultaat = Dialoog.ShowDialog();

			// ShowDialog returns true only when the dialog was confirmed; otherwise nothing is
			// imported.
			if (resultaat.Value)
			{
				string TypeOppervlak = string.Empty;

				ObservableCollection<Inloop> InloopLijstImporteren = new ObservableCollection<Inloop>(ViewModel.Input.InloopLijst.Where(Parameter => Parameter.Importeren));

				// An item without a surface type gets the carried type. When nothing is carried
				// yet, the sorted InloopLijst is searched backwards from the item for the nearest
				// typed entry. Items with a type replace the carried type.
				foreach (Inloop InloopItem in InloopLijstImporteren)
				{
					if (string.IsNullOrWhiteSpace(InloopItem.TypeOppervlak))
					{
						if (string.IsNullOrWhiteSpace(TypeOppervlak))
						{
							// The loop keeps walking to index 0, but the check stops later matches
							// from overwriting the nearest one. With A("dak"), B, C, D("weg"), E
							// and only B, C, E imported, all three get "dak", because D is never
							// visited.
							for (int i = ViewModel.Input.InloopLijst.IndexOf(InloopItem); i >= 0; i--)
							{
								if (string.IsNullOrWhiteSpace(TypeOppervlak))
								{
									if (!string.IsNullOrWhiteSpace(ViewModel.Input.InloopLijst[i].TypeOppervlak))
									{
										TypeOppervlak = ViewModel.Input.InloopLijst[i].TypeOppervlak;
									}
								}
							}
						}

						InloopItem.TypeOppervlak = TypeOppervlak;
					}
					else
					{
						if (!InloopItem.TypeOppervlak.Equals(TypeOppervlak))
						{
							TypeOppervlak = InloopItem.TypeOppervlak;
						}
					}

					ViewModel.Input.InloopAangepast.Add(InloopItem);
				}

				// The list is sorted into a copy and then refilled, so the same InloopAangepast
				// object is kept instead of being replaced.
				ObservableCollection<Inloop> InloopAangepastGesorteerd = new ObservableCollection<Inloop>(ViewModel.Input.InloopAangepast.OrderBy(Parameter => Parameter.Omschrijving));

				ViewModel.Input.InloopAangepast.Clear();

				foreach (Inloop Inloop in InloopAangepastGesorteerd)
				{
					ViewModel.Input.InloopAangepast.Add(Inloop);
				}

				// The custom surfaces are saved first and then loaded again for the current
				// simulation state.
				OppervlakkenAangepastOpslaan();
				OppervlakkenAangepastLaden(SimulatieActief);

				ViewModel.Static.Instellingen.InloopSelectie = false;
			}
		}

		private void SubtoolSelecteren(object sender, RoutedEventArgs e)
		{
			// The Info tile always opens; every other tile needs a projects directory that passes
			// the check, and otherwise flyout 0 opens with a prompt.
			Tile Tegel = (Tile)sender;

			if (Tegel.Equals(InfoTegel))
			{
				Menu.SelectedItem = Info;
			}
			else
			{
				if (ProjectenDirectoryControleren())
				{
					if (Tegel.Equals(ProjectenTegel))
					{
						try
						{
							ModelType.Visibility = Visibility.Visible;
							// If loading the image raises an IOException, the image is hidden
							// instead.
							ModelType.Source = new BitmapImage(new Uri("pack://application:,,,/images/projecten.png"));
						}
						catch (IOException)
						{
							ModelType.Visibility = Visibility.Hidden;
						}

						Menu.SelectedItem = Projecten;
					}
					else if (Tegel.Equals(ProevenTegel))
					{
						Menu.SelectedItem = Proeven;
					}
					else if (Tegel.Equals(NeerslagreeksenTegel))
					{
						Menu.SelectedItem = NeerslagReeksen;
					}
					else if (Tegel.Equals(VerdampingenTegel))
					{
						Menu.SelectedItem = Verdampingen;
					}
					else if (Tegel.Equals(BuienTegel))
					{
						Menu.SelectedItem = Buien;
					}
				}
				else
				{
					ToggleFlyout(0);
					ShowMessage("PROJECTENMAP", "Selecteer een projectenmap.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
				}
			}
		}

		/// <summary>
		/// Draws one bar per month at equal width Breedte, with heights scaled against a fixed 150
		/// over the canvas height minus a 25-pixel label strip. On a 600 by 225 canvas with 12
		/// months, each bar is 50 wide and 75 mm is 100 pixels high; values above 150 rise above
		/// that area.
		/// </summary>
		private void VerdampingGrafiekTekenen(object sender, EventArgs e)
		{
			Canvas Canvas = (Canvas)sender;

			Canvas.Children.Clear();

			Verdamping VerdampingSelectie = VerdampingenOverzichtTabel.SelectedItem as Verdamping;

			// Nothing is drawn until layout has sized the canvas or while the list is empty; an
			// all-zero list shows a placeholder text instead.
			if (Canvas.ActualHeight > 0 && Canvas.ActualWidth > 0)
			{
				if (VerdampingSelectie != null)
				{
					ObservableCollection<VerdampingData> VerdampingenLijst = VerdampingSelectie.VerdampingData;

					if (VerdampingenLijst.Count > 0)
					{
						if (VerdampingenLijst.Sum(Parameter => Parameter.Verdamping) > 0)
						{
							int AantalVerdampingen = VerdampingenLijst.Count;
							double Breedte = Canvas.ActualWidth / AantalVerdampingen;

							double RechthoekBreedte = Breedte;

							double Maximum = 150;

							double RechthoekPositie = 0;
							double LabelPositie = 0;

							foreach (VerdampingData VerdampingData in VerdampingenLijst)
							{
								double Hoogte = VerdampingData.Verdamping / Maximum * (Canvas.ActualHeight - 25);

								// A bar lower than the previous one starts one pixel left of its
								// slot, and its width becomes Breedte + 1; a bar lower than the
								// next one also takes that width.
								if (VerdampingenLijst.IndexOf(VerdampingData) > 0)
								{
									if (VerdampingData.Verdamping < VerdampingenLijst[VerdampingenLijst.IndexOf(VerdampingData) - 1].Verdamping)
									{
										RechthoekBreedte = Breedte + 1;
										LabelPositie = RechthoekPositie - 1;
									}
								}

								if (VerdampingenLijst.IndexOf(VerdampingData) < VerdampingenLijst.Count - 1)
								{
									if (VerdampingData.Verdamping < VerdampingenLijst[VerdampingenLijst.IndexOf(VerdampingData) + 1].Verdamping)
									{
										RechthoekBreedte = Breedte + 1;
									}
								}

								Rectangle Grafiek = new Rectangle
								{
									Height = Hoogte,
									Width = RechthoekBreedte,
									HorizontalAlignment = HorizontalAlignment.Left,
									VerticalAlignment = VerticalAlignment.Bottom,
									Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#C6D9F1"),
								};

								Canvas.SetBottom(Grafiek, 25);
								// LabelPositie is the bar's left edge, while RechthoekPositie is
								// the slot start used for the month label.
								Canvas.SetLeft(Grafiek, LabelPositie);

								StackPanel TooltipGrafiek = new StackPanel
								{
									Orientation = Orientation.Vertical,
								};

								TooltipGrafiek.Children.Add(new TextBlock
								{
									FontWeight = FontWeights.SemiBold,
									Text = "verdamping",
								});

								TooltipGrafiek.Children.Add(new TextBlock
								{
									Text = "maand: " + VerdampingData.Maand,
								});

								TooltipGrafiek.Children.Add(new TextBlock
								{
									Text = "verdamping: " + Math.Round(VerdampingData.Verdamping, 2, MidpointRounding.AwayFromZero).ToString() + " mm",
								});

								Grafiek.ToolTip = TooltipGrafiek;

								Canvas.Children.Add(Grafiek);

								// Month names are cut to their first three characters.
								string MaandAfkorting = VerdampingData.Maand;

								if (MaandAfkorting.Length > 3)
								{
									MaandAfkorting = MaandAfkorting.Substring(0, 3);
								}

								System.Windows.Controls.Label Label = new System.Windows.Controls.Label
								{
									Content = MaandAfkorting,
									Height = 25,
									Width = Breedte,
									HorizontalAlignment = HorizontalAlignment.Left,
									VerticalAlignment = VerticalAlignment.Bottom,
									HorizontalContentAlignment = HorizontalAlignment.Center,
								};

								Canvas.SetBottom(Label, 0);
								Canvas.SetLeft(Label, RechthoekPositie);

								Canvas.Children.Add(Label);

								RechthoekPositie = RechthoekPositie + Breedte;
								LabelPositie = RechthoekPositie;
							}
						}
						else
						{
							System.Windows.Controls.Label Label = new System.Windows.Controls.Label
							{
								Content = "geen verdamping beschikbaar",
								Height = Canvas.ActualHeight,
								Width = Canvas.ActualWidth,
								HorizontalContentAlignment = HorizontalAlignment.Center,
								VerticalContentAlignment = VerticalAlignment.Center,
								FontStyle = FontStyles.Italic,
							};

							Canvas.Children.Add(Label);
						}
					}
				}
			}
		}

		private void VerdampingSelecteren(object sender, SelectedCellsChangedEventArgs e)
		{
			// The chart is redrawn whenever the selected evaporation changes.
			VerdampingGrafiekTekenen(VerdampingCanvas, new EventArgs());
		}

		private void VerdampingenSelecteren(object sender, RoutedEventArgs e)
		{
			// Only evaporations that may be removed are ticked; deselecting clears every one.
			foreach (Verdamping Verdamping in ViewModel.Static.Verdampingen.Where(Parameter => Parameter.VerwijderenMogelijk))
			{
				Verdamping.Verwijderen = true;
			}
		}

		private void VerdampingenDeselecteren(object sender, RoutedEventArgs e)
		{
			foreach (Verdamping Verdamping in ViewModel.Static.Verdampingen)
			{
				Verdamping.Verwijderen = false;
			}
		}

		private void VerdampingenVerwijderen(object sender, RoutedEventArgs e)
		{
			ShowMessage("VERDAMPINGEN VERWIJDEREN", "Functie nog niet operationeel.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
		}

		public void DoorsnedenTekenen(object sender, EventArgs e)
		{
			// Index 0 draws on the north-south canvas and index 1 on the east-west canvas.
			DoorsnedeTekenen(0, NoordZuidCanvas);
			DoorsnedeTekenen(1, OostWestCanvas);
		}
	}
}
