/*
 * Builds the site tree and site map from the folders under ProevenDirectory, and reacts when a
 * tree item is picked. ProevenLaden walks the top-level folders, skipping names in ZwarteLijst: a
 * folder holding a subfolder named after a Rekentool with Proeven set becomes a site in the
 * '<geen>' group, and any other folder becomes a group whose subfolders are sites. LocatieLaden
 * reads each site's info.xml and log, turns its coordinates into a map position, appends a Project
 * to ViewModel.Static.Locaties and to its Groep, then loads its events, measurements, photos and
 * simulations. ProefSelecteren maps the selected item back to a path and loads that Project, or
 * for a group draws pins that select a site again through LocatieSelecterenViaKaart.
 * LocatieOverride stays true while ProevenLaden or ProefSelecteren changes the selection.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Maps.MapControl.WPF.Design;
using NGif;
using Xceed.Wpf.Toolkit;
using Color = System.Windows.Media.Color;
using Constants = Microsoft.Maps.MapControl.WPF.Constants;
using Location = Microsoft.Maps.MapControl.WPF.Location;
using LocationCollection = Microsoft.Maps.MapControl.WPF.LocationCollection;
using Path = System.IO.Path;
using Point = System.Windows.Point;

namespace RalsaTec {
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : MetroWindow, INotifyPropertyChanged {
		/// <summary>
		/// Rebuilds the tree, the pins and the shared site and group lists from scratch, and drops
		/// any earlier selection. Tree items are added in the same order as projects are added to
		/// each Groep. LocatieSelecterenViaKaart relies on that order when it maps a project to a
		/// child item by index.
		/// </summary>
		private void ProevenLaden() {
			//to track whether user triggered a change or automatically generated one
			LocatieOverride = true;

			// Any exception from the scan ends loading here, including those that LocatieLaden and
			// LozingenInlezen let through. Sites read so far stay listed, the rest are skipped,
			// and the message plus the inner exception is shown.
			try {
				//reset map to show Benelux
				LocatieLaag.Children.Clear();
				ProevenBoom.Items.Clear();
				LocatieKaart.Center = new Location {
					Latitude = 52.3167,
					Longitude = 5.55
				};
				LocatieKaart.ZoomLevel = 7;

				//reset site data
				ViewModel.Static.LocatieGroepen.Clear();
				ViewModel.Static.Locaties.Clear();

				//figure out if set system directory is usable
				if (ProevenDirectoryControleren()) {
					//every subdirectory represents a site
					string[] Mappen = Directory.GetDirectories(ViewModel.Static.Instellingen.ProevenDirectory);
					// No site is selected after a reload, so Defaults stays disabled until
					// ProefSelecteren finds a site.
					ViewModel.Static.Instellingen.LocatieSelectie = null;
					ViewModel.Static.Instellingen.LocatieGeselecteerd = false;
					Defaults.IsEnabled = false;

					// Index 0 is the catch-all group for sites that sit directly under the root
					// folder; it gets no tree item of its own.
					ViewModel.Static.LocatieGroepen.Add(new Groep {Naam = "<geen>"});
					foreach (string MapPad in Mappen) {
						bool HasLocaties = false;
						// A folder whose name is in ZwarteLijst is skipped entirely, as neither a
						// site nor a group.
						if (!ViewModel.Static.ZwarteLijst.Contains(new DirectoryInfo(MapPad).Name)) {
							string[] Locaties = Directory.GetDirectories(MapPad);
							foreach (string LocatiePad in Locaties) {
								string RekentoolCode = new DirectoryInfo(LocatiePad).Name;

								//convert old style directory names when necessary
								try {
									// A folder still named infiltreren is renamed to
									// infiltratieproeven before matching, so it counts as a tool
									// folder. If the rename throws an IOException, matching uses
									// the old name.
									if (RekentoolCode.Equals("infiltreren")) {
										new DirectoryInfo(LocatiePad).MoveTo(Path.Combine(MapPad, "infiltratieproeven"));
										RekentoolCode = "infiltratieproeven";
									}
								} catch (IOException) {
									//directory rename error, ignore exception
								}

								// The folder becomes a site once any subfolder name equals the
								// Code of a Rekentool whose Proeven flag is set; its other
								// subfolders do not matter.
								if (ViewModel.Static.Rekentools.Where(Parameter => Parameter.Code.Equals(RekentoolCode) && Parameter.Proeven).FirstOrDefault() != null) {
									HasLocaties = true;
								}
							}

							if (HasLocaties) {
								LocatieLaden(MapPad, ViewModel.Static.LocatieGroepen[0]);
								TreeViewItem ProevenMap = new TreeViewItem {Header = new DirectoryInfo(MapPad).Name};
								// LocatieLaden has just appended the new Project to Locaties, so
								// LastOrDefault here is that site. The tooltip is set only when
								// its description is not blank.
								if (!String.IsNullOrWhiteSpace(ViewModel.Static.Locaties.LastOrDefault().Omschrijving)) {
									ProevenMap.ToolTip = ViewModel.Static.Locaties.LastOrDefault().Omschrijving;
								}
								ProevenBoom.Items.Add(ProevenMap);

								// A site that already holds at least one simulation for the active
								// Rekentool is shown SemiBold. With no active tool, every item is
								// Normal.
								if (ViewModel.Static.Instellingen.ActieveRekentool != null) {
									Project TestLocatie = ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(MapPad)).FirstOrDefault();
									if (TestLocatie != null) {
										int SelectieCount = TestLocatie.Simulaties.Where(Parameter => Parameter.Rekentool.Equals(ViewModel.Static.Instellingen.ActieveRekentool)).Count();
										if (SelectieCount > 0) {
											ProevenMap.FontWeight = FontWeights.SemiBold;
										} else {
											ProevenMap.FontWeight = FontWeights.Normal;
										}
									}
								} else {
									ProevenMap.FontWeight = FontWeights.Normal;
								}
							} else {
								// There is no tool subfolder, so the folder is treated as a group.
								// Every subfolder becomes a site, without checking for tool
								// folders.
								Groep Groep = new Groep {Naam = new DirectoryInfo(MapPad).Name};
								TreeViewItem LocatiesMap = new TreeViewItem {Header = new DirectoryInfo(MapPad).Name};

								string[] LocatieMappen = Directory.GetDirectories(MapPad);
								foreach (string LocatiePad in LocatieMappen) {
									Locaties = Directory.GetDirectories(LocatiePad);
									foreach (string SubLocatiePad in Locaties) {
										string RekentoolCode = new DirectoryInfo(SubLocatiePad).Name;

										//convert old style directory names when necessary
										try {
											// This is the same rename one level deeper. The
											// resulting code is not used afterwards, so this loop
											// only renames.
											if (RekentoolCode.Equals("infiltreren")) {
												new DirectoryInfo(SubLocatiePad).MoveTo(Path.Combine(LocatiePad, "infiltratieproeven"));
												RekentoolCode = "infiltratieproeven";
											}
										} catch (IOException) {
											//directory rename error, ignore exception
										}
									}

									LocatieLaden(LocatiePad, Groep);
									TreeViewItem ProevenMap = new TreeViewItem {Header = new DirectoryInfo(LocatiePad).Name};
									if (!String.IsNullOrWhiteSpace(ViewModel.Static.Locaties.LastOrDefault().Omschrijving)) {
										ProevenMap.ToolTip = ViewModel.Static.Locaties.LastOrDefault().Omschrijving;
									}

									if (ViewModel.Static.Instellingen.ActieveRekentool != null) {
										Project TestLocatie = ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(LocatiePad)).FirstOrDefault();
										if (TestLocatie != null) {
											int SelectieCount = TestLocatie.Simulaties.Where(Parameter => Parameter.Rekentool.Equals(ViewModel.Static.Instellingen.ActieveRekentool)).Count();
											if (SelectieCount > 0) {
												// The group header turns SemiBold once any of its
												// sites has a simulation for the active tool, and
												// later sites do not set it back. For example, site
												// A with 2 simulations and site B with none give a
												// bold group, a bold A and a normal B.
												LocatiesMap.FontWeight = FontWeights.SemiBold;
												ProevenMap.FontWeight = FontWeights.SemiBold;
											} else {
												ProevenMap.FontWeight = FontWeights.Normal;
											}
										}
									} else {
										LocatiesMap.FontWeight = FontWeights.Normal;
										ProevenMap.FontWeight = FontWeights.Normal;
									}

									LocatiesMap.Items.Add(ProevenMap);
								}

								// The group is added only after all its sites are loaded, so its
								// position in LocatieGroepen follows the top-level folder order,
								// after '<geen>'.
								ViewModel.Static.LocatieGroepen.Add(Groep);
								ProevenBoom.Items.Add(LocatiesMap);
							}
						}
					}
				} else {
					// ProevenDirectoryControleren returned false, so the tree and map stay empty
					// and the user is told the folder was not found.
					ToggleFlyout(0);
					ShowMessage("PROEVENMAP", "Proevenmap niet gevonden.");
				}
			} catch (Exception Exc) {
				ShowMessage("FOUT", Exc.Message + "\n\n" + Exc.InnerException);
			}

			// This runs after the catch as well, so a failed load does not leave LocatieOverride
			// set.
			LocatieOverride = false;
		}

		//load sites in proevenmap
		private void LocatieLaden(string Pad, Groep Groep) {
			//look for project details file
			string InfoPad = Path.Combine(Pad, "info.xml");
			// These are the fallbacks when info.xml or one of its nodes is missing: an empty
			// description, tool index 0, type index 0 and no coordinates.
			string Omschrijving = String.Empty;
			int RekentoolIndex = 0;
			int TypeIndex = 0;
			ObservableCollection<Coordinaat> Coordinaten = new ObservableCollection<Coordinaat>();
			if (File.Exists(InfoPad)) {
				System.Xml.XmlDocument InfoDocument = new System.Xml.XmlDocument();
				// A malformed info.xml makes Load throw. That is not caught here and ends the
				// whole ProevenLaden scan.
				InfoDocument.Load(InfoPad);

				try {
					// A missing node makes SelectSingleNode return null. The resulting
					// NullReferenceException is caught and read as the value being absent.
					Omschrijving = InfoDocument.SelectSingleNode("//locatie//omschrijving").InnerText;
				} catch (NullReferenceException) {
					//no description
				}

				try {
					// TryParse leaves RekentoolIndex at 0 when the text is not an integer, so a
					// bad value falls back to the first tool.
					int.TryParse(InfoDocument.SelectSingleNode("//locatie//rekentool").InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out RekentoolIndex);
				} catch (NullReferenceException) {
					//no tool for project
				}

				try {
					int.TryParse(InfoDocument.SelectSingleNode("//locatie//type").InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out TypeIndex);
				} catch (NullReferenceException) {
					//no type for project
				}

				try {
					//load project coordinates
					System.Xml.XmlNodeList Coords = InfoDocument.SelectNodes("//locatie//coordinaten//coordinaat");
					foreach (System.Xml.XmlNode CoordinaatNode in Coords) {
						// A coordinaat node without one of the two attributes throws and ends the
						// loop, but the coordinates added before it are kept.
						Coordinaten.Add(new Coordinaat {
							Breedtegraad = CoordinaatNode.Attributes["breedtegraad"].Value,
							Lengtegraad = CoordinaatNode.Attributes["lengtegraad"].Value
						});
					}
				} catch (NullReferenceException) {
					//no coordinates
				}
			}

			//determine rekentool type
			Rekentool Rekentool = ViewModel.Static.Rekentools[RekentoolIndex];
			// Both indexes pick by position. An index outside Rekentools or Typen throws, and that
			// ends the scan in ProevenLaden.
			RekentoolType Type = Rekentool.Typen[TypeIndex];

			//calculate pin location on site map
			Location LocatiePosition = new Location();
			double BreedteGraad = 0;
			double LengteGraad = 0;
			double AverageX = 0;
			double AverageY = 0;
			foreach (Coordinaat Coordinaat in Coordinaten) {
				// A blank or unparseable value sets the out variable to 0, so it adds nothing to
				// the sums.
				double.TryParse(Coordinaat.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out BreedteGraad);
				double.TryParse(Coordinaat.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out LengteGraad);

				AverageX += BreedteGraad;
				AverageY += LengteGraad;
			}

			//when the first point is empty, average the remaining two points
			if (Coordinaten.Count > 0) {
				if (String.IsNullOrWhiteSpace(Coordinaten[0].Breedtegraad) && String.IsNullOrWhiteSpace(Coordinaten[0].Lengtegraad)) {
					AverageX /= 2;
					AverageY /= 2;
				}
			}

			//Convert RD to GPS by loaded conversion table from https://nl.wikipedia.org/wiki/Rijksdriehoeksco%C3%B6rdinaten
			double Dx = (AverageX - 155000) * Math.Pow(10, -5);
			// The sums are shifted by fixed offsets and scaled by 10^-5; Breedtegraad feeds Dx and
			// Lengtegraad feeds Dy. For example, 155000 and 463000 give Dx = Dy = 0, every term
			// vanishes, and the result is 52.15517, 5.387206.
			double Dy = (AverageY - 463000) * Math.Pow(10, -5);
			double DLatTimes = 3235.65389 * Dy + -32.58297 * Math.Pow(Dx, 2) + -0.2475 * Math.Pow(Dy, 2) + -0.84978 * Math.Pow(Dx, 2) * Dy + -0.0655 * Math.Pow(Dy, 3) + -0.01709 * Math.Pow(Dx, 2) * Math.Pow(Dy, 2) + -0.00738 * Dx + 0.0053 * Math.Pow(Dx, 4) + -0.00039 * Math.Pow(Dx, 2) * Math.Pow(Dy, 3) + 0.00033 * Math.Pow(Dx, 4) * Dy + -0.00012 * Dx * Dy;
			double DLongTimes = 5260.52916 * Dx + 105.94684 * Dx * Dy + 2.45656 * Dx * Math.Pow(Dy, 2) + -0.81885 * Math.Pow(Dx, 3) + 0.05594 * Dx * Math.Pow(Dy, 3) + -0.05607 * Math.Pow(Dx, 3) * Dy + 0.01199 * Dy + -0.00256 * Math.Pow(Dx, 3) * Math.Pow(Dy, 2) + 0.00128 * Dx * Math.Pow(Dy, 4) + 0.00022 * Math.Pow(Dy, 2) + -0.00022 * Math.Pow(Dx, 2) + 0.00026 * Math.Pow(Dx, 5);
			// The polynomial sums are divided by 3600 because they are in seconds of arc, and the
			// result is added to the base latitude and longitude in degrees.
			double BreedteGraadGPS = 52.15517 + (DLatTimes / 3600);
			double LengteGraadGPS = 5.387206 + (DLongTimes / 3600);

			//in rd-system x across is translated to y on the map, x is on the y-axis, logic fails for these values and reversal then does...
			if (AverageX >= (-1 * Math.Atan(Math.Sinh(Math.PI)) * 180 / Math.PI) && AverageX <= (Math.Atan(Math.Sinh(Math.PI)) * 180 / Math.PI)) {
				LocatiePosition.Latitude = AverageX;
			} else {
				LocatiePosition.Latitude = BreedteGraadGPS;
			}

			// Longitude is decided separately, with the plain ±180 range. For example, 5.3 is kept
			// as is, while 463000 falls outside and is replaced by the converted value.
			if (AverageY >= -180 && AverageY <= 180) {
				LocatiePosition.Longitude = AverageY;
			} else {
				LocatiePosition.Longitude = LengteGraadGPS;
			}

			//look for project log file
			string Logboek = String.Empty;
			// A missing log file is created empty, and Dispose releases the handle that
			// File.Create opens. Only missing-file and missing-folder errors are ignored; other IO
			// errors end the scan.
			try {
				if (File.Exists(Path.Combine(Pad, "logboek.txt"))) {
					using (var Reader = new StreamReader(Path.Combine(Pad, "logboek.txt"))) {
						Logboek = Reader.ReadToEnd();
					}
				} else {
					File.Create(Path.Combine(Pad, "logboek.txt")).Dispose();
				}
			} catch (FileNotFoundException) {
				//File does not (longer) exist, ignore this.
			} catch (DirectoryNotFoundException) {
				//Directory does not (longer) exist, ignore this.
			}

			//add site to list
			Project Locatie = new Project {
				Naam = new DirectoryInfo(Pad).Name,
				Pad = Pad,
				Groep = Groep,
				Omschrijving = Omschrijving,
				Rekentool = Rekentool,
				Type = Type,
				Coordinaten = Coordinaten,
				Center = LocatiePosition,
				Logboek = Logboek
			};

			//precalculate system map
			Locatie.SysteemKaart.Center = LocatiePosition;
			// The system map is centred and zoomed with the tool's LocatieZoom here, so it is
			// ready when the site is selected later.
			Locatie.SysteemKaart.ZoomLevel = Rekentool.LocatieZoom;
			// The project is registered in Locaties and its Groep before the loaders below run,
			// and ProevenLaden reads it back as the last entry.
			ViewModel.Static.Locaties.Add(Locatie);
			Groep.Projecten.Add(Locatie);

			//load events list
			LozingenInlezen(Locatie);
			MeetpuntenInlezen(Locatie);
			FotoGroepenInlezen(Locatie);

			//load simulations list
			SimulatiesLaden(Locatie);
		}

		//import project events
		private void LozingenInlezen(Project Locatie) {
			//clear events
			Locatie.Lozingen.Clear();

			//check if events exist
			if (Directory.Exists(Path.Combine(Locatie.Pad, "lozingen"))) {
				//read entire events directory
				DirectoryInfo TestDirectory = new DirectoryInfo(Path.Combine(Locatie.Pad, "lozingen"));
				// Every file in lozingen is parsed as an event XML, and its file name without
				// extension becomes the event Code.
				FileInfo[] Lozingen = TestDirectory.GetFiles();
				foreach (FileInfo LozingBestand in Lozingen) {
					//open xml file
					System.Xml.XmlDocument XmlDocument = new System.Xml.XmlDocument();
					XmlDocument.Load(LozingBestand.FullName);
					// A file without a lozing root, or without one of its three attributes, throws
					// here. That is not caught and ends the ProevenLaden scan.
					System.Xml.XmlNode Root = XmlDocument.SelectSingleNode("//lozing");

					//get event attributes
					DateTime Datum = new DateTime();
					DateTime DatumGewijzigd = new DateTime();
					// DateTime.TryParse uses the current culture and leaves DateTime.MinValue when
					// parsing fails.
					DateTime.TryParse(Root.Attributes["datum"].Value, out Datum);
					DateTime.TryParse(Root.Attributes["datum_gewijzigd"].Value, out DatumGewijzigd);
					string Omschrijving = Root.Attributes["omschrijving"].Value;

					//get events
					System.Xml.XmlNodeList Datapunten = XmlDocument.SelectNodes("//lozing//data");

					//assemble event
					Lozing NieuweLozing = new Lozing {
						Code = Path.GetFileNameWithoutExtension(LozingBestand.FullName),
						Datum = Datum,
						Omschrijving = Omschrijving,
						DatumGewijzigd = DatumGewijzigd
					};

					int Tijd = 0;
					int VorigeTijd = 0;
					double Volume = 0;
					double VorigVolume = 0;
					double Debiet = 0;

					//read data from xml file
					foreach (System.Xml.XmlNode Datapunt in Datapunten) {
						// tijd is parsed with the current culture, unlike volume, which uses the
						// invariant culture. A failed parse gives 0.
						int.TryParse(Datapunt.Attributes["tijd"].Value, out Tijd);
						double.TryParse(Datapunt.Attributes["volume"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Volume);

						//calculate discharge
						if (NieuweLozing.Data.FirstOrDefault() != null) {
							// Debiet is the volume change per unit of tijd since the previous data
							// node in file order, and the first stored point gets 0. For example,
							// tijd 0 with volume 0 followed by tijd 10 with volume 25 gives (25 -
							// 0) / (10 - 0) = 2.5.
							Debiet = (Volume - VorigVolume) / (Tijd - VorigeTijd);
						} else {
							Debiet = 0;
						}

						//check if measurement has already been recorded, if not, add measurement as new data, else, ignore new measurement
						if (NieuweLozing.Data.Where(Parameter => Parameter.Tijd.Equals(Tijd)).Count().Equals(0)) {
							// Each point's Datum is the event Datum plus tijd minutes. For
							// example, tijd 90 on an event at 10:00 gives 11:30.
							NieuweLozing.Data.Add(new LozingData {
								Tijd = Tijd,
								Datum = NieuweLozing.Datum.AddMinutes(Tijd),
								Volume = Volume,
								Debiet = Debiet,
							});
						}

						VorigeTijd = Tijd;
						VorigVolume = Volume;
					}

					//sort data
					if (NieuweLozing.Data.Count > 0) {
						// Sorting comes after Debiet is computed, so Debiet follows file order,
						// not time order. Data is replaced by a new collection.
						NieuweLozing.Data = new ObservableCollection<LozingData>(NieuweLozing.Data.OrderBy(Parameter => Parameter.Tijd));
					}

					//add event to shared list
					Locatie.Lozingen.Add(NieuweLozing);
				}
			}
		}
		#region EventHadlers
		//open neerslagreeksen info window
		private void NeerslagreeksenInfoOpenen(object sender, RoutedEventArgs e) {
			// Each info handler opens a non-modal HTML window owned by this window, so it stays
			// above it and closes with it. The page is loaded from the info folder next to the
			// executable.
			Window InfoWindow = new HTML("neerslagreeksen informatie", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info", "neerslagreeksen.html"));
			InfoWindow.Owner = this;
			InfoWindow.Show();
		}

		//open buien info window
		private void BuienInformatieOpenen(object sender, RoutedEventArgs e) {
			Window InfoWindow = new HTML("buien informatie", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info", "buien.html"));
			InfoWindow.Owner = this;
			InfoWindow.Show();
		}

		//open simulatie info window
		private void SimulatieInformatieOpenen(object sender, RoutedEventArgs e) {
			// The page path includes the active tool's Code. ActieveRekentool must therefore be
			// set before this runs; otherwise reading Naam throws.
			Window InfoWindow = new HTML("informatie simulatie (" + ViewModel.Static.Instellingen.ActieveRekentool.Naam + ")", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info", ViewModel.Static.Instellingen.ActieveRekentool.Code, "simulatie", "info.html"));
			InfoWindow.Owner = this;
			InfoWindow.Show();
		}

		//open resultaatoverzicht info window
		private void OverzichtInformatieOpenen(object sender, RoutedEventArgs e) {
			Window InfoWindow = new HTML("waterbalans overzicht informatie", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info", "overzicht.html"));
			InfoWindow.Owner = this;
			InfoWindow.Show();
		}

		//open rekentool start info window
		private void StartpaginaInfoOpenen(object sender, RoutedEventArgs e) {
			Window InfoWindow = new HTML("rekentool informatie", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info", "start.html"));
			InfoWindow.Owner = this;
			InfoWindow.Show();
		}

		//open proeven config info window
		private void ProjectenInfoOpenen(object sender, RoutedEventArgs e) {
			Window InfoWindow = new HTML("projecten informatie", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info", "projecten.html"));
			InfoWindow.Owner = this;
			InfoWindow.Show();
		}

		//open proeven info window
		private void ProevenInfoOpenen(object sender, RoutedEventArgs e) {
			Window InfoWindow = new HTML("proeven informatie", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info", "proeven.html"));
			InfoWindow.Owner = this;
			InfoWindow.Show();
		}

		//interpret click to select site
		private void LocatieSelecterenViaKaart(object sender, System.EventArgs e, Project Locatie) {
			// Pins are drawn only after a group item is selected, so the selected item is taken to
			// be that group. The child at the project's index in Groep.Projecten is picked, which
			// matches because ProevenLaden adds tree items and projects in the same order.
			TreeViewItem Groep = (ProevenBoom.SelectedItem as TreeViewItem);
			Groep.IsExpanded = true;
			TreeViewItem Item = (Groep.Items[Locatie.Groep.Projecten.IndexOf(Locatie)] as TreeViewItem);
			// Setting IsSelected changes the tree's selected item, which raises its
			// SelectedItemChanged event.
			Item.IsSelected = true;
		}
		#endregion
		//select site
		private void ProefSelecteren(object sender, RoutedPropertyChangedEventArgs<object> e) {
			// LocatieOverride stays true for the whole handler, including the tree and map changes
			// it makes.
			LocatieOverride = true;

			TreeViewItem Item = ProevenBoom.SelectedItem as TreeViewItem;
			if (Item != null) {
				string LocatiePad = String.Empty;
				string GroepPad = String.Empty;
				// A top-level item is either a '<geen>' site or a group folder, so its path is the
				// root plus its header. A child item is a site inside its parent group; for
				// example, group Noord with site Veld1 gives root/Noord/Veld1.
				if (Item.Parent.Equals(ProevenBoom)) {
					LocatiePad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, Item.Header.ToString());
				} else {
					GroepPad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, (Item.Parent as TreeViewItem).Header.ToString());
					LocatiePad = Path.Combine(GroepPad, Item.Header.ToString());
				}

				// Matching is by the exact Pad string. When nothing matches, the item is treated
				// as a group and the else branch runs.
				Project Locatie = ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(LocatiePad)).FirstOrDefault();
				if (Locatie != null) {
					StandaardParametersInlezen(Locatie);
					Defaults.IsEnabled = true;
					ViewModel.Static.Instellingen.LocatieSelectie = Locatie;

					//draw graph
					DebietGrafiekTekenen(DebietCanvas, e);

					//load events and simulations list
					LozingenLaden(Locatie);

					//load field measurement list, colors and plans
					MeetpuntenLaden(Locatie);

					//load field measurement photo list
					FotoGroepenLaden(Locatie);

					//draw graphs for water storage data of project
					MeetwaardenGrafiekTekenen(MeetwaardenCanvas, new EventArgs());

					// Maps are shown when any of the first three coordinates has at least one
					// non-blank value; later entries are not checked. For example, a blank entry 0
					// and an entry 1 holding only a breedtegraad still show the maps.
					bool CoordinatenLocatie = false;
					if (Locatie.Coordinaten.Count > 0) {
						if (!String.IsNullOrWhiteSpace(Locatie.Coordinaten[0].Breedtegraad) || !String.IsNullOrWhiteSpace(Locatie.Coordinaten[0].Lengtegraad)) {
							CoordinatenLocatie = true;
						} else if ((Locatie.Coordinaten.Count > 1 && (!String.IsNullOrWhiteSpace(Locatie.Coordinaten[1].Breedtegraad) || !String.IsNullOrWhiteSpace(Locatie.Coordinaten[1].Lengtegraad))) || (Locatie.Coordinaten.Count > 2 && (!String.IsNullOrWhiteSpace(Locatie.Coordinaten[2].Breedtegraad) || !String.IsNullOrWhiteSpace(Locatie.Coordinaten[2].Lengtegraad)))) {
							CoordinatenLocatie = true;
						}
					}

					if (CoordinatenLocatie) {
						//show maps for events and measurements
						SysteemKaartContent.Visibility = Visibility.Visible;
						SysteemKaartLeeg.Visibility = Visibility.Collapsed;
						OverzichtSysteemKaartContent.Visibility = Visibility.Visible;
						OverzichtSysteemKaartLeeg.Visibility = Visibility.Collapsed;
						MeetpuntKaartContent.Visibility = Visibility.Visible;
						MeetpuntKaartLeeg.Visibility = Visibility.Collapsed;
						SysteemKaartTekenen();
					} else {
						//hide maps for events and measurements
						SysteemKaartContent.Visibility = Visibility.Collapsed;
						SysteemKaartLeeg.Visibility = Visibility.Visible;
						OverzichtSysteemKaartContent.Visibility = Visibility.Collapsed;
						OverzichtSysteemKaartLeeg.Visibility = Visibility.Visible;
						MeetpuntKaartContent.Visibility = Visibility.Collapsed;
						MeetpuntKaartLeeg.Visibility = Visibility.Visible;
					}
				} else {
					// Selecting a group clears the site selection and disables Defaults before its
					// pins are drawn.
					Defaults.IsEnabled = false;
					ViewModel.Static.Instellingen.LocatieSelectie = null;

					//draw all sites on map
					Groep Groep = ViewModel.Static.LocatieGroepen.Where(Parameter => Parameter.Naam.Equals(new DirectoryInfo(LocatiePad).Name)).FirstOrDefault();
					if (Groep != null) {
						//clear site pins
						LocatieLaag.Children.Clear();

						//reset map to show whole Benelux
						LocatieKaart.Center = new Location {
							Latitude = 52.3167,
							Longitude = 5.55
						};
						LocatieKaart.ZoomLevel = 7;

						//show location pins
						foreach (Project Location in Groep.Projecten) {
							//assemble pin tooltip overlay
							LocationCollection Locaties = new LocationCollection();
							// One tooltip panel with the site name and description is shared by
							// all pins and the line of that site.
							StackPanel ToolTip = new StackPanel {
								Orientation = System.Windows.Controls.Orientation.Vertical,
							};
							ToolTip.Children.Add(new TextBlock {
								FontWeight = FontWeights.SemiBold,
								Text = Location.Naam
							});
							ToolTip.Children.Add(new TextBlock {
								FontStyle = FontStyles.Italic,
								Text = Location.Omschrijving
							});

							//show pins on of available coordinates of project
							foreach (Coordinaat Coordinaat in Location.Coordinaten) {
								// Only coordinates with both values filled get a pin. The same
								// range tests as in LocatieLaden decide, per value, between
								// degrees and RD. Here each coordinate gets its own position
								// rather than one combined position.
								if (!String.IsNullOrWhiteSpace(Coordinaat.Breedtegraad) && !String.IsNullOrWhiteSpace(Coordinaat.Lengtegraad)) {
									//load Breedtegraad
									double BreedteGraad;
									double.TryParse(Coordinaat.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out BreedteGraad);

									//load Lengtegraad
									double LengteGraad;
									double.TryParse(Coordinaat.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out LengteGraad);

									//Convert RD to GPS by loaded conversion table from https://nl.wikipedia.org/wiki/Rijksdriehoeksco%C3%B6rdinaten
									double Dx = (BreedteGraad - 155000) * Math.Pow(10, -5);
									double Dy = (LengteGraad - 463000) * Math.Pow(10, -5);
									double DLatTimes = 3235.65389 * Dy + -32.58297 * Math.Pow(Dx, 2) + -0.2475 * Math.Pow(Dy, 2) + -0.84978 * Math.Pow(Dx, 2) * Dy + -0.0655 * Math.Pow(Dy, 3) + -0.01709 * Math.Pow(Dx, 2) * Math.Pow(Dy, 2) + -0.00738 * Dx + 0.0053 * Math.Pow(Dx, 4) + -0.00039 * Math.Pow(Dx, 2) * Math.Pow(Dy, 3) + 0.00033 * Math.Pow(Dx, 4) * Dy + -0.00012 * Dx * Dy;
									double DLongTimes = 5260.52916 * Dx + 105.94684 * Dx * Dy + 2.45656 * Dx * Math.Pow(Dy, 2) + -0.81885 * Math.Pow(Dx, 3) + 0.05594 * Dx * Math.Pow(Dy, 3) + -0.05607 * Math.Pow(Dx, 3) * Dy + 0.01199 * Dy + -0.00256 * Math.Pow(Dx, 3) * Math.Pow(Dy, 2) + 0.00128 * Dx * Math.Pow(Dy, 4) + 0.00022 * Math.Pow(Dy, 2) + -0.00022 * Math.Pow(Dx, 2) + 0.00026 * Math.Pow(Dx, 5);
									double BreedteGraadGPS = 52.15517 + (DLatTimes / 3600);
									double LengteGraadGPS = 5.387206 + (DLongTimes / 3600);

									//in rd-system x across is translated to y on the map, x is on the y-axis, logic fails for these values and reversal then does...
									Location Position = new Location();
									if (BreedteGraad >= (-1 * Math.Atan(Math.Sinh(Math.PI)) * 180 / Math.PI) && BreedteGraad <= (Math.Atan(Math.Sinh(Math.PI)) * 180 / Math.PI)) {
										Position.Latitude = BreedteGraad;
									} else {
										Position.Latitude = BreedteGraadGPS;
									}
									if (LengteGraad >= -180 && LengteGraad <= 180) {
										Position.Longitude = LengteGraad;
									} else {
										Position.Longitude = LengteGraadGPS;
									}

									//show marker for project on map
									Rectangle Rectangle = new Rectangle {
										Fill = Brushes.Red,
										Width = 16,
										Height = 16,
										Margin = new Thickness(-8, -8, 0, 0)
									};
									// The margin of -8 shifts the 16 by 16 square so that its
									// centre, not its corner, sits on the position.
									Rectangle.ToolTip = ToolTip;
									// Each handler captures this iteration's Location, so a click
									// selects that site's tree item.
									Rectangle.PreviewMouseDown += ((_sender, _e) => LocatieSelecterenViaKaart(this, new RoutedEventArgs(), Location));
									LocatieLaag.AddChild(Rectangle, Position);

									//add position for polyline
									Locaties.Add(Position);
								}
							}

							//connect markers for project with lines when multiple markers are shown
							if (Locaties.Count > 1) {
								// With two or more pins, a red line joins them in coordinate
								// order, and clicking the line also selects the site.
								MapPolyline LocatieLijn = new MapPolyline();
								LocatieLijn.Stroke = Brushes.Red;
								LocatieLijn.StrokeThickness = 5;
								LocatieLijn.Locations = Locaties;
								LocatieLijn.ToolTip = ToolTip;
								LocatieLijn.PreviewMouseDown += ((_sender, _e) => LocatieSelecterenViaKaart(this, new RoutedEventArgs(), Location));
								LocatieLaag.Children.Add(LocatieLijn);
							}
						}
					}
				}
				// This is set whenever any tree item is selected, whether it turned out to be a
				// site or a group.
				ViewModel.Static.Instellingen.LocatieGeselecteerd = true;
			}
			LocatieOverride = false;
		}
	}
}
