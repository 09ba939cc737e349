/*
 * Handles the main window's commands for locations, location groups, simulations ("systemen") and
 * discharges ("lozingen"), keeping the ProevenBoom tree, the shared ViewModel.Static collections
 * and the tab controls in step. Each tree handler first turns the selected tree item into a folder
 * path under ProevenDirectory and looks up the matching Project by its Pad. Locations of the first
 * group in LocatieGroepen sit at the top level of the tree, and locations of other groups sit
 * under their group item. A location or group is shown semi-bold while it holds at least one
 * simulation whose Filter is set. Opening a simulation resets the input model, then reads it on
 * the OpenThread BackgroundWorker.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Xml;
using Path = System.IO.Path;

namespace RalsaTec
{
	public partial class MainWindow : INotifyPropertyChanged
	{
		#region EVENEMENTEN
		/// <summary>
		/// Deletes the selected location or, if no location has that path, the selected group,
		/// after the user confirms in a dialog.
		/// </summary>
		private void LocatieVerwijderen(Object sender, RoutedEventArgs e)
		{
			var Selectie = ProevenBoom.SelectedItem;
			var MapSelectie = Selectie as TreeViewItem;

			if (MapSelectie != null)
			{
				String LocatiePad = String.Empty, GroepPad = String.Empty;

				// A top-level item's path is ProevenDirectory plus its header; a nested item adds
				// its parent group's header in between, e.g. "Groep"/"Loc" gives
				// ProevenDirectory\Groep\Loc.
				if (MapSelectie.Parent.Equals(ProevenBoom))
				{ LocatiePad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, MapSelectie.Header.ToString()); }
				else
				{
					GroepPad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, ((TreeViewItem)MapSelectie.Parent).Header.ToString());
					LocatiePad = Path.Combine(GroepPad, MapSelectie.Header.ToString());
				}

				var LocatieSelectie = ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(LocatiePad)).FirstOrDefault();

				if (LocatieSelectie != null)
				{
					// The dialog owns the confirmation; only a true result changes any state.
					VerwijderLocatie Invoerscherm = new VerwijderLocatie(LocatieSelectie) { DataContext = DataContext, Owner = this };

					if (Invoerscherm.ShowDialog().Value)
					{
						// Open tabs for the item are closed before it leaves the collections they
						// may show.
						SluitSpecifiekeTabs();
						ViewModel.Static.Locaties.Remove(LocatieSelectie);
						// The location is removed from both the flat Locaties list and its group's
						// Projecten list so both stay consistent.
						LocatieSelectie.Groep.Projecten.Remove(LocatieSelectie);
						ViewModel.Static.Instellingen.LocatieGeselecteerd = false;

						if (MapSelectie.Parent.Equals(ProevenBoom))
						{ ProevenBoom.Items.Remove(MapSelectie); }
						else
						{ ((TreeViewItem)MapSelectie.Parent).Items.Remove(MapSelectie); }
					}
				}
				else
				{
					// Reached when the path matched no location, so the header is taken as a group
					// name; GroepSelectie is null if no group has that name.
					var GroepSelectie = ViewModel.Static.LocatieGroepen.Where(Parameter => Parameter.Naam.Equals(MapSelectie.Header.ToString())).FirstOrDefault();

					VerwijderLocatieGroep Invoerscherm = new VerwijderLocatieGroep(GroepSelectie) { DataContext = DataContext, Owner = this };

					if (Invoerscherm.ShowDialog().Value)
					{
						SluitSpecifiekeTabs();
						ViewModel.Static.LocatieGroepen.Remove(GroepSelectie);

						// The matches are copied into a separate collection first, because
						// removing items from Locaties while enumerating the query over it would
						// fail.
						ObservableCollection<Project> Verwijderen = new ObservableCollection<Project>(ViewModel.Static.Locaties.Where(Parameter => Parameter.Groep.Equals(GroepSelectie)));

						foreach (var Item in Verwijderen)
						{ ViewModel.Static.Locaties.Remove(Item); }

						ViewModel.Static.Instellingen.LocatieGeselecteerd = false;
						ProevenBoom.Items.Remove(MapSelectie);
					}
				}
			}
			else
			{ ShowMessage("LOCATIE(GROEP) VERWIJDEREN", "Kies een locatie(groep).", MessageDialogStyle.Affirmative); }
		}

		/// <summary>
		/// Creates a new simulation through the NieuwSysteem dialog, using the tree selection to
		/// preselect a group and location, then opens it.
		/// </summary>
		private void SysteemAanmaken(Object sender, RoutedEventArgs e)
		{
			// Without a valid proeven folder the settings flyout is shown instead and nothing is
			// created.
			if (ProevenDirectoryControleren())
			{
				var MapSelectie = ProevenBoom.SelectedItem as TreeViewItem;

				// LocatiePad is assigned on both branches before use, because the lookup below
				// only runs when an item is selected.
				String LocatiePad, GroepPad = String.Empty;

				Groep GroepSelectie = null;
				Project LocatieSelectie = null;

				if (MapSelectie != null)
				{
					if (MapSelectie.Parent.Equals(ProevenBoom))
					{ LocatiePad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, MapSelectie.Header.ToString()); }
					else
					{
						GroepPad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, ((TreeViewItem)MapSelectie.Parent).Header.ToString());
						LocatiePad = Path.Combine(GroepPad, MapSelectie.Header.ToString());
					}

					LocatieSelectie = ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(LocatiePad)).FirstOrDefault();

					if (LocatieSelectie != null)
					{ GroepSelectie = LocatieSelectie.Groep; }
					else
					{ GroepSelectie = ViewModel.Static.LocatieGroepen.Where(Parameter => Parameter.Naam.Equals(MapSelectie.Header.ToString())).FirstOrDefault(); }
				}
				else
				{ GroepSelectie = ViewModel.Static.LocatieGroepen[0]; }

				NieuwSysteem Invoerscherm = new NieuwSysteem(GroepSelectie, LocatieSelectie) { DataContext = DataContext, Owner = this };

				if (Invoerscherm.ShowDialog().Value)
				{
					// The dialog may put the simulation in a location other than the selected one,
					// so Invoerscherm.Locatie is used instead of LocatieSelectie.
					Invoerscherm.Locatie.Simulaties.Add(Invoerscherm.Systeem);
					// Reorders so filtered simulations come first, newest change first within each
					// part; assigning a new collection replaces the instance any binding holds.
					Invoerscherm.Locatie.Simulaties = new ObservableCollection<Simulatie>(Invoerscherm.Locatie.Simulaties.OrderByDescending(Parameter => Parameter.Filter).ThenByDescending(Parameter => Parameter.DatumGewijzigd));

					if (Invoerscherm.Systeem.Filter)
					{
						if (Invoerscherm.Locatie.Equals(LocatieSelectie))
						{ MapSelectie.FontWeight = FontWeights.SemiBold; }
						else
						{
							// For the first group its locations are top-level items, so only
							// top-level headers are compared with the location path; other groups
							// need the nested loop.
							if (ViewModel.Static.LocatieGroepen.IndexOf(Invoerscherm.Locatie.Groep).Equals(0))
							{
								foreach (var Groep in ProevenBoom.Items)
								{
									String GroepMap = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, ((TreeViewItem)Groep).Header.ToString());

									if (GroepMap.Equals(Invoerscherm.Locatie.Pad))
									{ ((TreeViewItem)Groep).FontWeight = FontWeights.SemiBold; }
								}
							}
							else
							{
								foreach (var Groep in ProevenBoom.Items)
								{
									String GroepMap = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, ((TreeViewItem)Groep).Header.ToString());

									foreach (var Locatie in ((TreeViewItem)Groep).Items)
									{
										String LocatieMap = Path.Combine(GroepMap, ((TreeViewItem)Locatie).Header.ToString());

										if (LocatieMap.Equals(Invoerscherm.Locatie.Pad))
										{ ((TreeViewItem)Locatie).FontWeight = FontWeights.SemiBold; }
									}
								}
							}
						}
					}

					// Pushes the table's current ItemsSource back to its binding source so the
					// replaced Simulaties collection is picked up.
					SysteemTabel.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateSource();
					// Passing the Simulatie as sender makes SysteemOpenen take the branch that
					// uses it directly.
					SysteemOpenen(Invoerscherm.Systeem, e);
				}
			}
			else
			{
				ToggleFlyout(0);
				ShowMessage("PROEVENMAP", "Selecteer een proevenmap.", MessageDialogStyle.Affirmative);
			}
		}

		/// <summary>
		/// Copies the selected simulation into a sibling folder with a free name, keeping only its
		/// input files and clearing all result flags.
		/// </summary>
		private void SysteemKopieren(Object sender, RoutedEventArgs e)
		{
			var MapSelectie = ProevenBoom.SelectedItem as TreeViewItem;
			String LocatiePad, GroepPad = String.Empty;
			
			if (MapSelectie.Parent.Equals(ProevenBoom))
			{ LocatiePad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, MapSelectie.Header.ToString()); }
			else
			{
				GroepPad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, ((TreeViewItem)MapSelectie.Parent).Header.ToString());
				LocatiePad = Path.Combine(GroepPad, MapSelectie.Header.ToString());
			}

			var LocatieSelectie = ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(LocatiePad)).FirstOrDefault();

			// As SysteemOpenen, only a system of a tool the account opened is copied.
			if (SysteemTabel.SelectedItem != null && (SysteemTabel.SelectedItem as Simulatie).Rekentool.Open)
			{
				var Selectie = SysteemTabel.SelectedItem as Simulatie;
				var Systeem = Selectie.Clone() as Simulatie;

				String Aanwijzing = " kopie";

				// Appends " kopie" until the folder name is free, e.g. if "A kopie" exists the
				// copy becomes "A kopie kopie".
				while (Directory.Exists(Path.Combine(Directory.GetParent(Selectie.Pad).FullName, Selectie.Naam + Aanwijzing)))
				{ Aanwijzing += " kopie"; }

				String MapPad = Path.Combine(Directory.GetParent(Selectie.Pad).FullName, Selectie.Naam + Aanwijzing);

				Systeem.Naam = Selectie.Naam + Aanwijzing;
				Systeem.Pad = MapPad;

				Systeem.Resultaten = false;
				Systeem.ReeksResultaten = false;
				Systeem.BuienResultaten = false;
				Systeem.LozingResultaten = false;

				Directory.CreateDirectory(MapPad);

				FileInfo[] XmlBestanden = new DirectoryInfo(Selectie.Pad).GetFiles();

				foreach (FileInfo Bestand in XmlBestanden)
				{
					// Only these four files are copied, so result files stay behind and the copy
					// starts without results.
					if (Bestand.Name.Equals("gegevens.xml") || Bestand.Name.Equals("info.xml") || Bestand.Name.Equals("inloop.xml") || Bestand.Name.Equals("logboek.txt"))
					{ Bestand.CopyTo(Path.Combine(MapPad, Bestand.Name), true); }
				}

				String InfoBestand = Path.Combine(MapPad, "info.xml");

				if (File.Exists(InfoBestand))
				{
					try
					{
						XmlDocument InfoDocument = new XmlDocument();
						InfoDocument.Load(InfoBestand);

						XmlNode NodeDatum = InfoDocument.SelectSingleNode("//simulatie//datum_simulatie");
						XmlNode NodeResultaten = InfoDocument.SelectSingleNode("//simulatie//resultaten");
						XmlNode NodeReeksResultaten = InfoDocument.SelectSingleNode("//simulatie//reeks_resultaten");
						XmlNode NodeBuienResultaten = InfoDocument.SelectSingleNode("//simulatie//buien_resultaten");
						XmlNode NodeLozingResultaten = InfoDocument.SelectSingleNode("//simulatie//lozing_resultaten");

						// The copied info.xml is rewritten so the simulation date is emptied and
						// each result flag reads False, matching the flags set on the object.
						NodeDatum.InnerText = null;
						NodeResultaten.InnerText = false.ToString();
						NodeReeksResultaten.InnerText = false.ToString();
						NodeBuienResultaten.InnerText = false.ToString();
						NodeLozingResultaten.InnerText = false.ToString();

						InfoDocument.Save(InfoBestand);
					}
					catch (NullReferenceException) { }
				}

				// The copy is added to the selected location's list and the list is re-sorted like
				// in SysteemAanmaken.
				LocatieSelectie.Simulaties.Add(Systeem);
				LocatieSelectie.Simulaties = new ObservableCollection<Simulatie>(LocatieSelectie.Simulaties.OrderByDescending(Parameter => Parameter.Filter).ThenByDescending(Parameter => Parameter.DatumGewijzigd));
			}
		}

		/// <summary>
		/// Edits the selected simulation through WijzigSysteem on a clone, so a cancelled dialog
		/// leaves the original untouched.
		/// </summary>
		private void SysteemAanpassen(Object sender, RoutedEventArgs e)
		{
			var MapSelectie = ProevenBoom.SelectedItem as TreeViewItem;

			String LocatiePad, GroepPad = String.Empty;

			if (MapSelectie.Parent.Equals(ProevenBoom))
			{ LocatiePad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, MapSelectie.Header.ToString()); }
			else
			{
				GroepPad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, ((TreeViewItem)MapSelectie.Parent).Header.ToString());
				LocatiePad = Path.Combine(GroepPad, MapSelectie.Header.ToString());
			}

			Groep GroepSelectie = null;

			var LocatieSelectie = ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(LocatiePad)).FirstOrDefault();

			if (LocatieSelectie != null)
			{ GroepSelectie = LocatieSelectie.Groep; }
			else
			{ GroepSelectie = ViewModel.Static.LocatieGroepen.Where(Parameter => Parameter.Naam.Equals(MapSelectie.Header.ToString())).FirstOrDefault(); }

			if (SysteemTabel.SelectedItem != null)
			{
				var Selectie = SysteemTabel.SelectedItem as Simulatie;
				var Systeem = Selectie.Clone() as Simulatie;

				WijzigSysteem Invoerscherm = new WijzigSysteem(GroepSelectie, LocatieSelectie, Systeem) { DataContext = DataContext, Owner = this };

				if (Invoerscherm.ShowDialog().Value)
				{
					SluitSpecifiekeTabs();
					// The original is removed before the edited clone is added, because the dialog
					// may have moved it to another location.
					LocatieSelectie.Simulaties.Remove(Selectie);

					// If no filtered simulation is left in the old location, its item returns to
					// normal weight; for groups other than the first the parent group item is
					// reset too.
					if (LocatieSelectie.Simulaties.Where(Parameter => Parameter.Filter).Count().Equals(0))
					{
						MapSelectie.FontWeight = FontWeights.Normal;

						if (!ViewModel.Static.LocatieGroepen.IndexOf(LocatieSelectie.Groep).Equals(0)) 
						{ ((TreeViewItem)MapSelectie.Parent).FontWeight = FontWeights.Normal; }
					}

					Invoerscherm.Locatie.Simulaties.Add(Invoerscherm.Systeem);
					Invoerscherm.Locatie.Simulaties = new ObservableCollection<Simulatie>(Invoerscherm.Locatie.Simulaties.OrderByDescending(Parameter => Parameter.Filter).ThenByDescending(Parameter => Parameter.DatumGewijzigd));

					// Result files are only removed when the dialog reports that the edit makes
					// them invalid.
					if (Invoerscherm.ResultatenVerwijderen)
					{ ResultatenVerwijderen(Invoerscherm.Systeem); }

					if (Invoerscherm.Systeem.Filter)
					{
						if (Invoerscherm.Locatie.Equals(LocatieSelectie))
						{ MapSelectie.FontWeight = FontWeights.SemiBold; }
						else
						{
							if (ViewModel.Static.LocatieGroepen.IndexOf(Invoerscherm.Locatie.Groep).Equals(0))
							{
								foreach (var Groep in ProevenBoom.Items)
								{
									String GroepMap = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, ((TreeViewItem)Groep).Header.ToString());

									if (GroepMap.Equals(Invoerscherm.Locatie.Pad))
									{ ((TreeViewItem)Groep).FontWeight = FontWeights.SemiBold; }
								}
							}
							else
							{
								foreach (var Groep in ProevenBoom.Items)
								{
									String GroepMap = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, ((TreeViewItem)Groep).Header.ToString());

									foreach (var Locatie in ((TreeViewItem)Groep).Items)
									{
										String LocatieMap = Path.Combine(GroepMap, ((TreeViewItem)Locatie).Header.ToString());

										// For a nested location both the location and its group
										// are marked, so the group shows it holds a filtered
										// simulation.
										if (LocatieMap.Equals(Invoerscherm.Locatie.Pad))
										{
											((TreeViewItem)Groep).FontWeight = FontWeights.SemiBold;
											((TreeViewItem)Locatie).FontWeight = FontWeights.SemiBold;
										}
									}
								}
							}
						}
					}
				}
			}
			else
			{ ShowMessage("SIMULATIE WIJZIGEN", "Kies een simulatie.", MessageDialogStyle.Affirmative); }
		}

		/// <summary>
		/// Deletes the selected simulation after confirmation and drops the bold marking of the
		/// location when no filtered simulation remains.
		/// </summary>
		private void SysteemVerwijderen(Object sender, RoutedEventArgs e)
		{
			var MapSelectie = ProevenBoom.SelectedItem as TreeViewItem;

			String LocatiePad, GroepPad = String.Empty;

			if (MapSelectie.Parent.Equals(ProevenBoom))
			{ LocatiePad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, MapSelectie.Header.ToString()); }
			else
			{
				GroepPad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, ((TreeViewItem)MapSelectie.Parent).Header.ToString());
				LocatiePad = Path.Combine(GroepPad, MapSelectie.Header.ToString());
			}

			Project LocatieSelectie = null;

			LocatieSelectie = ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(LocatiePad)).FirstOrDefault();

			if (LocatieSelectie != null)
			{
				if (SysteemTabel.SelectedItem != null)
				{
					VerwijderSysteem Invoerscherm = new VerwijderSysteem(SysteemTabel.SelectedItem as Simulatie) { DataContext = DataContext, Owner = this };

					if (Invoerscherm.ShowDialog().Value)
					{
						SluitSpecifiekeTabs();
						LocatieSelectie.Simulaties.Remove(SysteemTabel.SelectedItem as Simulatie);

						if (LocatieSelectie.Simulaties.Where(Parameter => Parameter.Filter).Count().Equals(0))
						{ MapSelectie.FontWeight = FontWeights.Normal; }
					}
				}
				else
				{ ShowMessage("SIMULATIE VERWIJDEREN", "Kies een simulatie.", MessageDialogStyle.Affirmative); }
			}
		}

		/// <summary>
		/// Opens a simulation from a Simulatie, a button (table selection) or a table row, and
		/// starts reading it in the background.
		/// </summary>
		private async void SysteemOpenen(Object sender, RoutedEventArgs e)
		{
			// A running OpenThread or an open progress dialog blocks a second open, so two reads
			// never run at once.
			if (!OpenThread.IsBusy && OpenenVoortgangsDialoog == null)
			{
				Simulatie Selectie = null;

				// The sender decides where the simulation comes from: a Simulatie is used as is, a
				// Button uses the table selection, and anything else is taken as a DataGridRow.
				Dispatcher.Invoke(new Action(() =>
				{
					if (sender.GetType().Equals(typeof(Simulatie)))
					{ Selectie = sender as Simulatie; }
					else if (sender.GetType().Equals(typeof(Button)))
					{
						if (SysteemTabel.SelectedItem != null)
						{ Selectie = SysteemTabel.SelectedItem as Simulatie; }
					}
					else
					{ Selectie = (sender as DataGridRow).Item as Simulatie; }
				}));

				if (Selectie == null)
				{
					await ShowMessage("SIMULATIE OPENEN", "Kies een simulatie.", MessageDialogStyle.Affirmative);
					return;
				}

				// A simulation whose tool is not opened for this account is refused with a message
				// instead.
				if (Selectie.Rekentool.Open)
				{
					// Active tool, project and simulation are cleared before reading, so bindings
					// do not show the previous simulation meanwhile.
					WijzigingOverride = true; SimulatieActief = false; SimulatieFout = false;
					ViewModel.Static.Instellingen.ActieveRekentool = null; ViewModel.Static.Instellingen.ActieveProject = null; ViewModel.Static.Instellingen.ActieveSimulatie = null;

					SchoonInputModel();
					// A fresh input model gets one "lozing" result entry, to which the result tab
					// built below belongs.
					ViewModel.Input.ResultatenCollectie.Add(new Resultaten() { Code = "lozing", BestandCode = "l_01" });

					Dispatcher.Invoke(new Action(() =>
					{
						LozingTabControl.Items.Clear();
						var DatumBinding = new Binding() { Path = new PropertyPath("Static.Instellingen.ActieveSimulatie.DatumBegin"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
						var DuurBinding = new Binding() { Path = new PropertyPath("Static.Instellingen.ActieveSimulatie.Duur"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
						var LozingenBinding = new Binding() { Path = new PropertyPath("Static.Instellingen.ActieveProject.Lozingen"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };

						// The tab header is built by ProefHeaderConverter from start date,
						// duration and the project's discharges, and updates when any of them
						// changes.
						var Multi = new MultiBinding()
						{
							Mode = BindingMode.TwoWay,
							UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
							Converter = new ProefHeaderConverter()
						};

						Multi.Bindings.Add(DatumBinding);
						Multi.Bindings.Add(DuurBinding);
						Multi.Bindings.Add(LozingenBinding);

						// The result number follows all rain events, e.g. 5 regular, 3 extreme and
						// 0 adapted events give 9.
						var Tab = new TabItem() { Content = new ResultaatTab() { ResultaatNummer = ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count + ViewModel.Input.AangepasteBuien.Count + 1, NeerslagReeks = false } };

						ControlsHelper.SetHeaderFontSize(Tab, 14);
						Tab.SetBinding(HeaderedContentControl.HeaderProperty, Multi);

						LozingTabControl.Items.Add(Tab);
						LozingTabControl.SelectedItem = Tab;
					}));

					// The progress dialog is skipped when SimulatieOverride is set; its handle
					// also marks an open in progress.
					if (!SimulatieOverride)
					{ OpenenVoortgangsDialoog = await ShowProgressMessage("SIMULATIE OPENEN", "Bezig met openen van de simulatie.", MessageDialogStyle.Affirmative); }

					// A new worker is made per open; SimulatieLezen receives Selectie as its
					// argument and OpenThreadCompleet runs when it ends.
					OpenThread = new BackgroundWorker() { WorkerSupportsCancellation = true, WorkerReportsProgress = false };
					OpenThread.DoWork += new DoWorkEventHandler(SimulatieLezen);
					OpenThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OpenThreadCompleet);
					OpenThread.RunWorkerAsync(Selectie);
				}
				else
				{ await ShowMessage("SIMULATIE OPENEN", "Toegang tot '" + Selectie.Rekentool.Naam + "'-tegel geweigerd.", MessageDialogStyle.Affirmative); }
			}
		}

		/// <summary>
		/// Rebuilds the discharge tabs of a location, keeping the first tab as overview and adding
		/// one tab per discharge.
		/// </summary>
		private void LozingenLaden(Project Locatie)
		{
			LozingControl.SelectedIndex = 0;

			// Tabs are removed from the end down to index 1, so indices of the remaining tabs do
			// not shift and tab 0 stays.
			for (Int32 i = (LozingControl.Items.Count - 1); i > 0; i--)
			{
				var Tab = LozingControl.Items[i] as TabItem;
				LozingControl.Items.Remove(Tab);
			}

			// Forces a collection after the old tabs are dropped, before new ones are built.
			GC.Collect(); GC.WaitForPendingFinalizers();

			foreach (var Lozing in Locatie.Lozingen)
			{
				// The header follows the discharge's Code and is shown in upper case.
				var CodeBinding = new Binding()
				{
					Source = Lozing,
					Path = new PropertyPath("Code"),
					Mode = BindingMode.TwoWay,
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
					Converter = new UpperCaseConverter()
				};

				var Tab = new TabItem() { Content = new LozingTab() { Lozing = Lozing } };

				ControlsHelper.SetHeaderFontSize(Tab, 14);
				Tab.SetBinding(HeaderedContentControl.HeaderProperty, CodeBinding);

				LozingControl.Items.Add(Tab);
			}
		}

		/// <summary>
		/// Asks for a new discharge code and adds a discharge plus its tab to the selected
		/// location.
		/// </summary>
		private void NieuweLozing(Object sender, RoutedEventArgs e)
		{
			// The continuation runs after the input dialog closes and may not be on the UI thread,
			// so every UI change is sent through Dispatcher.Invoke.
			DialogManager.ShowInputAsync(this, "NIEUWE LOZING", "Geef een lozingcode op (maximaal 3 karakters).").ContinueWith(Parameter =>
			{
				// Codes are compared without case, so "ab1" and "AB1" count as the same; a
				// cancelled dialog gives null, which matches nothing and then fails the null
				// check.
				if (ViewModel.Static.Instellingen.LocatieSelectie.Lozingen.Where(SubParameter => SubParameter.Code.Equals(Parameter.Result, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault() != null)
				{
					Dispatcher.Invoke(new Action(async () => { await ShowMessage("NIEUWE LOZING", "Lozingcode '" + Parameter.Result.ToLower() + "' bestaat al.", MessageDialogStyle.Affirmative); }));
				}
				else if (Parameter.Result != null)
				{
					if (Parameter.Result.Length > 3)
					{ Dispatcher.Invoke(new Action(async () => { await ShowMessage("NIEUWE LOZING", "Lozingcode bevat te veel karakters.", MessageDialogStyle.Affirmative); })); }
					else
					{
						Dispatcher.Invoke(new Action(() =>
						{
							// If the date text cannot be parsed in the current culture, Datum
							// keeps the default DateTime value.
							DateTime.TryParse("01-01-2016 00:00", out DateTime Datum);
							// Codes are stored in lower case and only shown upper case through the
							// converter.
							var Lozing = new Lozing() { Code = Parameter.Result.ToLower(), Datum = Datum };
							ViewModel.Static.Instellingen.LocatieSelectie.Lozingen.Add(Lozing);

							var CodeBinding = new Binding()
							{
								Source = Lozing,
								Path = new PropertyPath("Code"),
								Mode = BindingMode.TwoWay,
								UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
								Converter = new UpperCaseConverter()
							};

							var Tab = new TabItem() { Content = new LozingTab() { Lozing = Lozing } };

							ControlsHelper.SetHeaderFontSize(Tab, 14);
							Tab.SetBinding(HeaderedContentControl.HeaderProperty, CodeBinding);

							LozingControl.Items.Add(Tab);
							LozingControl.SelectedItem = Tab;
						}));
					}
				}
			});
		}

		/// <summary>
		/// Redraws the discharge flow graph whenever the discharge tab selection changes.
		/// </summary>
		private void LozingSelecteren(Object sender, SelectionChangedEventArgs e)
		{
			DebietGrafiekTekenen(DebietCanvas, e);
		}

		private void MeetpuntenOverzichtSelecteren(Object sender, RoutedEventArgs e)
		{ MeetpuntControl.SelectedIndex = 0; }

		private void LozingenOverzichtSelecteren(Object sender, RoutedEventArgs e)
		{ LozingControl.SelectedIndex = 0; }

		/// <summary>
		/// Jumps from a row in the discharge overview to that discharge's tab; +1 skips overview
		/// tab 0, so row 0 opens tab 1.
		/// </summary>
		private void SelecteerLozing(Object sender, EventArgs e)
		{
			// Tab 2 of LocatieControl holds the discharges; the changes are queued on the
			// dispatcher so they run after the current event is handled.
			Dispatcher.BeginInvoke(new Action(() => LocatieControl.SelectedIndex = 2));
			var Rij = (DataGridRow)sender;

			Int32 RijIndex = Rij.GetIndex();
			Dispatcher.BeginInvoke(new Action(() => LozingControl.SelectedIndex = RijIndex + 1));
		}

		/// <summary>
		/// Same as SelecteerLozing for measuring points, which are on tab 3 and also have an
		/// overview at index 0.
		/// </summary>
		private void SelecteerMeetpunt(Object sender, EventArgs e)
		{
			Dispatcher.BeginInvoke(new Action(() => LocatieControl.SelectedIndex = 3));
			var Rij = (DataGridRow)sender;

			Int32 RijIndex = Rij.GetIndex();
			Dispatcher.BeginInvoke(new Action(() => MeetpuntControl.SelectedIndex = RijIndex + 1));
		}
		#endregion
	}
}
