/*
 * Saves and reloads per-tool default part variants and colour schemes as XML files under the
 * projects directory, and handles several window actions. Saving walks every Grondgebruik tool,
 * group and variant and writes one file per variant. Reading first drops the non-default entries,
 * then rebuilds them from the files, so repeated loads don't pile up duplicates. Colour schemes
 * follow the same drop-and-reload pattern: the default scheme is updated in place, and other
 * schemes fill missing colours from it by position. Input dialogs return on a continuation, so
 * work that touches the window goes back through Dispatcher.Invoke.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Xceed.Wpf.Toolkit;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RalsaTec.Properties;
using Path = System.IO.Path;

namespace RalsaTec
{
	public partial class MainWindow : MetroWindow, INotifyPropertyChanged
	{
		#region "Subroutines"
		#region "Standaard onderdelen"
		/// <summary>
		/// Writes only when StandaardOnderdelenGewijzigd is set. Each variant, default or not, goes
		/// to ProjectenDirectory/_defaults/&lt;tool code&gt;/onderdelen/&lt;variant code&gt;.xml,
		/// which OnderdeelInlezen later reads back.
		/// </summary>
		private void StandaardOnderdelenOpslaan()
		{
			if (StandaardOnderdelenGewijzigd)
			{
				foreach (Rekentool Tegel in ViewModel.Static.Rekentools.Where(Parameter => Parameter.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik)))
				{
					foreach (SysteemOnderdeelGroep Groep in Tegel.SysteemOnderdeelGroepen)
					{
						foreach (SysteemOnderdeelVariant Variant in Groep.SysteemOnderdeelVarianten)
						{
							string Folder = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_defaults");
							string Pad = Path.Combine(Folder, Tegel.Code, "onderdelen", Variant.Code + ".xml");

							// The tool folder and its onderdelen subfolder must exist before
							// XmlWriter.Create opens the file, or opening it fails with a
							// DirectoryNotFoundException.
							if (!Directory.Exists(Path.Combine(Folder, Tegel.Code))) Directory.CreateDirectory(Path.Combine(Folder, Tegel.Code));
							if (!Directory.Exists(Path.Combine(Folder, Tegel.Code, "onderdelen"))) Directory.CreateDirectory(Path.Combine(Folder, Tegel.Code, "onderdelen"));

							using (XmlWriter Writer = XmlWriter.Create(Pad))
							{
								Writer.WriteStartDocument();
								Writer.WriteStartElement("variant");
								Writer.WriteAttributeString("soort", Variant.Soort);
								Writer.WriteAttributeString("omschrijving", Variant.Omschrijving);
								// bool.ToString gives "True" or "False", which bool.TryParse in
								// OnderdeelInlezen reads back without regard to case.
								Writer.WriteAttributeString("default", Variant.Default.ToString());
								// The group code is stored so the reader can find the group again;
								// the variant code travels only in the file name.
								Writer.WriteAttributeString("groep", Groep.Code);

								foreach (SysteemOnderdeel Onderdeel in Variant.BeginWaarden)
								{
									Writer.WriteStartElement("onderdeel");
									Writer.WriteAttributeString("omschrijving", Onderdeel.Omschrijving);

									foreach (SysteemOnderdeelParameter Parameter in Onderdeel.SysteemOnderdeelParameters)
									{
										// Each parameter becomes a child element named after its
										// code, with its begin value as text; the reader matches
										// these element names against Parameter.Code.
										Writer.WriteElementString(Parameter.Code, Parameter.BeginWaarde);
									}

									Writer.WriteEndElement();
								}

								Writer.WriteEndElement();
								Writer.WriteEndDocument();
							}
						}
					}
				}

				// The flag is cleared only after every file has been written, so an exception part
				// way leaves it set for the next attempt.
				StandaardOnderdelenGewijzigd = false;
			}
		}

		/// <summary>
		/// For each Grondgebruik tool: remove the non-default variants, read every file in the
		/// tool's onderdelen folder, then sort each group. Default variants stay, and a default
		/// file only refreshes their values.
		/// </summary>
		private void PlattegrondOnderdelenInlezen()
		{
			foreach(Rekentool Tegel in ViewModel.Static.Rekentools.Where(Parameter => Parameter.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik)))
			{
				foreach(SysteemOnderdeelGroep Groep in Tegel.SysteemOnderdeelGroepen)
				{
					// The removals iterate over a copy, because removing from a collection while
					// enumerating it with foreach throws an InvalidOperationException.
					ObservableCollection<SysteemOnderdeelVariant> SysteemOnderdeelVariantenCopy = new ObservableCollection<SysteemOnderdeelVariant>(Groep.SysteemOnderdeelVarianten.Where(Parameter => !Parameter.Default));

					foreach (SysteemOnderdeelVariant Variant in SysteemOnderdeelVariantenCopy)
					{
						Groep.SysteemOnderdeelVarianten.Remove(Variant);
					}
				}

				#region "Sjablonen"
				string Folder = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_defaults");

				if (Directory.Exists(Folder))
				{
					string SjablonenFolder = Path.Combine(Folder, Tegel.Code, "onderdelen");

					if (Directory.Exists(SjablonenFolder))
					{
						// Every file in the folder is passed on, whatever its extension; a file
						// that isn't valid XML is skipped by the XmlException handler in
						// OnderdeelInlezen.
						foreach(String Pad in Directory.GetFiles(SjablonenFolder))
						{
							OnderdeelInlezen(Pad, Tegel);
						}
					}
				}
				#endregion

				#region "Onderdelen sorteren"
				foreach (SysteemOnderdeelGroep Groep in Tegel.SysteemOnderdeelGroepen) OnderdelenSorteren(Groep);
				#endregion
			}
		}

		/// <summary>
		/// Replaces the collection with a new sorted instance: by Soort, then default variants
		/// before others within a soort, then by Omschrijving. It then sets SoortMin to the soort's
		/// description only on the first variant of each soort, as a group heading. Example: sorted
		/// soorts A, A, B give SoortMin "desc A", "", "desc B". A variant whose soort isn't in
		/// SysteemOnderdeelSoorten keeps its old SoortMin.
		/// </summary>
		private void OnderdelenSorteren(SysteemOnderdeelGroep Groep)
		{
			Groep.SysteemOnderdeelVarianten = new ObservableCollection<SysteemOnderdeelVariant>(Groep.SysteemOnderdeelVarianten.OrderBy(Parameter => Parameter.Soort).ThenByDescending(Parameter => Parameter.Default).ThenBy(Parameter => Parameter.Omschrijving));

			foreach(SysteemOnderdeelVariant Variant in Groep.SysteemOnderdeelVarianten)
			{
				SysteemOnderdeelSoort Soort = Groep.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Code.Equals(Variant.Soort)).FirstOrDefault();

				if (Soort != null)
				{
					Variant.SoortMin = Soort.Omschrijving;

					// The first item has no predecessor, so it always keeps the description.
					if (Groep.SysteemOnderdeelVarianten.IndexOf(Variant) > 0)
					{
						if (Variant.Soort.Equals(Groep.SysteemOnderdeelVarianten[Groep.SysteemOnderdeelVarianten.IndexOf(Variant) - 1].Soort))
						{
							Variant.SoortMin = String.Empty;
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads one variant file. For a non-default file it creates a variant with an empty
		/// skeleton: one entry per group onderdeel, holding only the parameters flagged Default,
		/// all with empty values. It then copies values from the file into the matching variant, by
		/// onderdeel description and parameter code. A missing element or attribute raises a
		/// NullReferenceException and malformed XML an XmlException; both are swallowed, so the
		/// file is skipped without notice.
		/// </summary>
		private void OnderdeelInlezen(string Pad, Rekentool Tegel)
		{
			try
			{
				XmlDocument Document = new XmlDocument();
				Document.Load(Pad);

				try
				{
					XmlNode Variant = Document.SelectSingleNode("//variant");

					string Code, Soort, Omschrijving, Groep;
					bool Default;

					// The variant code comes from the file name, which matches how
					// StandaardOnderdelenOpslaan names the files.
					Code = Path.GetFileNameWithoutExtension(Pad);
					Soort = Variant.Attributes["soort"].Value;
					Omschrijving = Variant.Attributes["omschrijving"].Value;
					// An unparsable value leaves Default false, so the file is treated as a user
					// variant.
					bool.TryParse(Variant.Attributes["default"].Value, out Default);
					Groep = Variant.Attributes["groep"].Value;

					// A file whose group code matches no group of this tool is ignored entirely.
					SysteemOnderdeelGroep SysteemOnderdeelGroep = Tegel.SysteemOnderdeelGroepen.Where(Parameter => Parameter.Code.Equals(Groep)).FirstOrDefault();

					if (SysteemOnderdeelGroep != null)
					{
						if (!Default)
						{
							SysteemOnderdeelVariant NieuweVariant = new SysteemOnderdeelVariant { Soort = Soort, Omschrijving = Omschrijving, Code = Code, Default = false, BeginWaarden = new ObservableCollection<SysteemOnderdeel>() };

							foreach (SysteemOnderdeel Onderdeel in SysteemOnderdeelGroep.SysteemOnderdelen)                   // Lus Onderdelen
							{
								SysteemOnderdeel BeginWaarde = new SysteemOnderdeel { Omschrijving = Onderdeel.Omschrijving, SysteemOnderdeelParameters = new ObservableCollection<SysteemOnderdeelParameter>() };

								foreach (SysteemOnderdeelParameter Parameter in Onderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Default))
								{
									BeginWaarde.SysteemOnderdeelParameters.Add(new SysteemOnderdeelParameter { Omschrijving = Parameter.Omschrijving, Code = Parameter.Code, Eenheid = Parameter.Eenheid, BeginWaarde = string.Empty });
								}

								NieuweVariant.BeginWaarden.Add(BeginWaarde);
							}

							// If the group has no soort with this code, FirstOrDefault returns
							// null and the .Kleur access throws before the variant is added; the
							// outer handler then drops the file.
							NieuweVariant.Kleur = SysteemOnderdeelGroep.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Code.Equals(Soort)).FirstOrDefault().Kleur;
							SysteemOnderdeelGroep.SysteemOnderdeelVarianten.Add(NieuweVariant);
						}

						#region "Onderdelen"
						// The descendant axis finds onderdeel elements anywhere under variant, not
						// only as direct children.
						XmlNodeList Onderdelen = Document.SelectNodes("//variant//onderdeel");

						foreach (XmlNode Onderdeel in Onderdelen)
						{
							string OnderdeelOmschrijving = Onderdeel.Attributes["omschrijving"].Value;

							// For a default file this finds the already existing default variant
							// with the same code. If none exists, the file's values are dropped.
							if ((SysteemOnderdeelGroep.SysteemOnderdeelVarianten.Where(Parameter => Parameter.Code.Equals(Code)).FirstOrDefault()) != null)
							{
								SysteemOnderdeel BeginWaarde = SysteemOnderdeelGroep.SysteemOnderdeelVarianten.Where(Parameter => Parameter.Code.Equals(Code)).FirstOrDefault().BeginWaarden.Where(SubParameter => SubParameter.Omschrijving.Equals(OnderdeelOmschrijving)).FirstOrDefault();

								if (BeginWaarde != null)
								{
									foreach (XmlNode ParameterNode in Onderdeel.ChildNodes)
									{
										// Only parameters present in the skeleton receive values;
										// elements for any other code are ignored.
										if (BeginWaarde.SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals(ParameterNode.Name)).FirstOrDefault() != null)
										{
											BeginWaarde.SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals(ParameterNode.Name)).FirstOrDefault().BeginWaarde = ParameterNode.InnerText;
										}
									}
								}
							}
						}
						#endregion
					}
				}
				catch (NullReferenceException) { }
			}
			catch (XmlException) { }
		}

		/// <summary>
		/// Renames the selected custom bui through an input dialog. Cancelling gives a null result,
		/// which fails the equality and duplicate checks and then the null check, so nothing
		/// changes. The duplicate check ignores case and the unchanged-name check doesn't, so
		/// changing only the letter case of the current name matches the bui itself and is reported
		/// as already existing.
		/// </summary>
		private void AangepasteBuiWijzigen(object sender, RoutedEventArgs e)
		{
			Bui Bui = AangepasteBuienTabel.SelectedItem as Bui;

			DialogManager.ShowInputAsync(this, "AANGEPASTE BUI WIJZIGEN", "Geef een buicode op (maximaal 6 karakters).", new MetroDialogSettings() { DefaultText = Bui.Naam }).ContinueWith(delegate (Task<string> Parameter)
			{
				if (!Bui.Naam.Equals(Parameter.Result))
				{
					if (ViewModel.Static.BuienAangepast.Where(SubParameter => SubParameter.Naam.Equals(Parameter.Result, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault() != null)
					{
						Dispatcher.Invoke(() => { ShowMessage("AANGEPASTE BUI WIJZIGEN", "Buicode '" + Parameter.Result.ToLower() + "' bestaat al.", MessageDialogStyle.Affirmative).ConfigureAwait(false); });
					}
					else if (Parameter.Result != null)
					{
						if (Parameter.Result.Length > 6)
						{
							Dispatcher.Invoke(() => { ShowMessage("AANGEPASTE BUI WIJZIGEN", "Buicode bevat te veel karakters.", MessageDialogStyle.Affirmative).ConfigureAwait(false); });
						}
						else
						{
							Dispatcher.Invoke(delegate()
							{
								// The result entry is looked up by the old name, so it must be
								// renamed before Bui.Naam changes. Both are stored in lower case.
								if (ViewModel.Input.ResultatenCollectie.Where(SubParameter => SubParameter.Code.Equals(Bui.Naam)).FirstOrDefault() != null) ViewModel.Input.ResultatenCollectie.Where(SubParameter => SubParameter.Code.Equals(Bui.Naam)).FirstOrDefault().Code = Parameter.Result.ToLower();
								Bui.Naam = Parameter.Result.ToLower();

								string Folder = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_buien");
								// The file is named by Bui.Code, not by its name, so a rename
								// keeps the same file and only rewrites the naam attribute. That
								// attribute gets the text as typed, not lowercased.
								string Pad = Path.Combine(Folder, Bui.Code + ".xml");

								if (File.Exists(Pad))
								{
									try
									{
										XmlDocument Document = new XmlDocument();
										Document.Load(Pad);

										XmlNode Eigenschappen = Document.SelectSingleNode("//bui");
										Eigenschappen.Attributes["naam"].Value = Parameter.Result;

										Document.Save(Pad);
									}
									catch (NullReferenceException) { }
								}
							});
						}
					}
				}
			});
		}

		/// <summary>
		/// Removes the selected custom bui everywhere: its AangepasteBuien entry, its result entry,
		/// its tab, its file and its BuienAangepast entry. The result tabs are then rebuilt.
		/// </summary>
		private void AangepasteBuiVerwijderen(object sender, RoutedEventArgs e)
		{
			Bui Bui = AangepasteBuienTabel.SelectedItem as Bui;

			if (ViewModel.Input.AangepasteBuien.Where(Parameter => Parameter.Bui.Equals(Bui)).FirstOrDefault() != null)
			{
				ViewModel.Input.AangepasteBuien.Remove(ViewModel.Input.AangepasteBuien.Where(Parameter => Parameter.Bui.Equals(Bui)).FirstOrDefault());
			}

			if (ViewModel.Input.ResultatenCollectie.Where(Parameter => Parameter.Code.Equals(Bui.Naam)).FirstOrDefault() != null)
			{
				ViewModel.Input.ResultatenCollectie.Remove(ViewModel.Input.ResultatenCollectie.Where(Parameter => Parameter.Code.Equals(Bui.Naam)).FirstOrDefault());
			}

			// The tab index comes from the bui's position in BuienAangepast plus 2, so this must
			// run before the bui is removed from that list, or IndexOf would return -1. Example:
			// the bui at index 2 removes item 4.
			AangepastBuiControl.Items.RemoveAt(ViewModel.Static.BuienAangepast.IndexOf(Bui) + 2);

			string Folder = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_buien");
			string Pad = Path.Combine(Folder, Bui.Code + ".xml");

			if (File.Exists(Pad))
			{
				File.Delete(Pad);
			}

			ViewModel.Static.BuienAangepast.Remove(Bui);

			AangepasteResultaatTabsAanmaken();
		}

		/// <summary>
		/// While the floor plan is in destination-selection mode, a click from anywhere other than
		/// the floor plan closes the picker window and leaves the mode. A Border or Line placed
		/// directly on either canvas doesn't close it, so plan elements can still be clicked as the
		/// destination.
		/// </summary>
		private void WindowsSluiten(object sender, MouseButtonEventArgs e)
		{
			if (Plattegrond != null)
			{
				if (Plattegrond.BestemmingSelecteren)
				{
					if (e.Source.Equals(Plattegrond) == false)
					{
						// GetType().Equals matches the exact type only, so subclasses of Border or
						// Line take the final else branch and close the picker.
						if (e.Source.GetType().Equals(typeof(Border)))
						{
							if ((e.Source as Border).Parent.Equals(Plattegrond.PlattegrondCanvas) == false && (e.Source as Border).Parent.Equals(Plattegrond.PlattegrondOndergrondsCanvas) == false)
							{
								Plattegrond.BestemmingKiezenWindow.Close();
								Plattegrond.BestemmingSelecteren = false;
								Plattegrond.BestemmingParameter = null;
							}
						}
						else if (e.Source.GetType().Equals(typeof(Line)))
						{
							if ((e.Source as Line).Parent.Equals(Plattegrond.PlattegrondCanvas) == false && (e.Source as Line).Parent.Equals(Plattegrond.PlattegrondOndergrondsCanvas) == false)
							{
								Plattegrond.BestemmingKiezenWindow.Close();
								Plattegrond.BestemmingSelecteren = false;
								Plattegrond.BestemmingParameter = null;
							}
						}
						else
						{
							Plattegrond.BestemmingKiezenWindow.Close();
							Plattegrond.BestemmingSelecteren = false;
							Plattegrond.BestemmingParameter = null;
						}
					}
				}
			}
		}
		#endregion

		#region "Kleurenschemas"
		/// <summary>
		/// Same drop-and-reload pattern as the parts: non-default schemes are removed through a
		/// copy, then every file in _defaults/_kleurenschemas is read.
		/// </summary>
		private void KleurenschemasInlezen()
		{
			ObservableCollection<Kleurenschema> KleurenschemasCopy = new ObservableCollection<Kleurenschema>(ViewModel.Static.Kleurenschemas.Where(Parameter => !Parameter.Default));

			foreach (Kleurenschema Kleurenschema in KleurenschemasCopy)
			{
				ViewModel.Static.Kleurenschemas.Remove(Kleurenschema);
			}

			#region "Sjablonen"
			string Folder = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_defaults");

			if (Directory.Exists(Folder))
			{
				string SjablonenFolder = Path.Combine(Folder, "_kleurenschemas");

				if (Directory.Exists(SjablonenFolder))
				{
					foreach (String Pad in Directory.GetFiles(SjablonenFolder))
					{
						KleurenschemaInlezen(Pad);
					}
				}
			}
			#endregion
		}

		/// <summary>
		/// A file marked default overwrites colours in the existing default scheme in place,
		/// matched by tool, group and soort code. Soorts the file doesn't mention keep their
		/// colours. Any other file builds a new scheme shaped after the current Grondgebruik tools,
		/// groups and soorts; the file's entries are kept only where a code matches. A missing
		/// element or kleur attribute raises a NullReferenceException, which is swallowed and skips
		/// the file.
		/// </summary>
		private void KleurenschemaInlezen(string Pad)
		{
			try
			{
				XmlDocument Document = new XmlDocument();
				Document.Load(Pad);

				try
				{
					XmlNode KleurenschemaNode = Document.SelectSingleNode("//kleurenschema");
					string Code = Path.GetFileNameWithoutExtension(Pad);
					string Naam = KleurenschemaNode.Attributes["naam"].Value;

					bool DefaultBool;
					bool.TryParse(KleurenschemaNode.Attributes["default"].Value, out DefaultBool);

					if (DefaultBool)
					{
						Kleurenschema DefaultKleurenschema = ViewModel.Static.Kleurenschemas.Where(Parameter => Parameter.Default).FirstOrDefault();

						if (DefaultKleurenschema != null)
						{
							foreach (RekentoolKleurenschema RekentoolKleurenschema in DefaultKleurenschema.Rekentools)
							{
								foreach (GroepKleurenschema GroepKleurenschema in RekentoolKleurenschema.Groepen)
								{
									foreach (SoortKleurenschema SoortKleurenschema in GroepKleurenschema.Soorten)
									{
										// The XPath nests rekentool, grondgebruik and soort
										// elements, each selected by its code attribute, with
										// codes inserted between double quotes.
										XmlNode SoortNode = Document.SelectSingleNode("//kleurenschema//rekentool[@code=\"" + RekentoolKleurenschema.Code + "\"]//grondgebruik[@code=\"" + GroepKleurenschema.Code + "\"]//soort[@code=\"" + SoortKleurenschema.Code + "\"]");

										if (SoortNode != null)
										{
											string KleurString = SoortNode.Attributes["kleur"].Value;
											// ColorConverter accepts the WPF colour syntax, such
											// as named colours or #AARRGGBB hex strings.
											Color KleurColor = (Color)ColorConverter.ConvertFromString(KleurString);

											SoortKleurenschema.Kleur = KleurColor;
										}
									}
								}
							}
						}
					}
					else
					{
						Kleurenschema Kleurenschema = new Kleurenschema { Code = Code, Naam = Naam, Default = DefaultBool, Rekentools = new ObservableCollection<RekentoolKleurenschema>() };
						var Tegels = ViewModel.Static.Rekentools.Where(Parameter => Parameter.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik));

						foreach (Rekentool Tegel in Tegels)
						{
							RekentoolKleurenschema RekentoolKleurenschema = new RekentoolKleurenschema { Code = Tegel.Code, Groepen = new ObservableCollection<GroepKleurenschema>() };

							foreach (SysteemOnderdeelGroep Groep in Tegel.SysteemOnderdeelGroepen)
							{
								GroepKleurenschema GroepKleurenschema = new GroepKleurenschema { Code = Groep.Code, Omschrijving = Groep.Omschrijving, Soorten = new ObservableCollection<SoortKleurenschema>() };

								foreach (SysteemOnderdeelSoort Soort in Groep.SysteemOnderdeelSoorten)
								{
									XmlNode SoortNode = Document.SelectSingleNode("//kleurenschema//rekentool[@code=\"" + Tegel.Code + "\"]//grondgebruik[@code=\"" + Groep.Code + "\"]//soort[@code=\"" + Soort.Code + "\"]");
									// The colour stays at default(Color) when the file lacks the
									// soort and no default scheme exists.
									Color BeginKleur = new Color();

									if (SoortNode != null)
									{
										string KleurString = SoortNode.Attributes["kleur"].Value;
										BeginKleur = (Color)ColorConverter.ConvertFromString(KleurString);
									}
									else
									{
										Kleurenschema DefaultKleurenschema = ViewModel.Static.Kleurenschemas.Where(Parameter => Parameter.Default).FirstOrDefault();

										if (DefaultKleurenschema != null)
										{
											// The fallback is positional: it takes the tool's
											// index among Grondgebruik tools, then the group and
											// soort indexes, so it relies on the default scheme
											// having the same order. Example: second tool, first
											// group, third soort reads
											// Rekentools[1].Groepen[0].Soorten[2].
											BeginKleur = DefaultKleurenschema.Rekentools[new ObservableCollection<Rekentool>(ViewModel.Static.Rekentools.Where(Parameter => Parameter.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))).IndexOf(Tegel)].Groepen[Tegel.SysteemOnderdeelGroepen.IndexOf(Groep)].Soorten[Groep.SysteemOnderdeelSoorten.IndexOf(Soort)].Kleur;
										}
									}

									SoortKleurenschema SoortKleurenschema = new SoortKleurenschema { Code = Soort.Code, Omschrijving = Soort.Omschrijving, Kleur = BeginKleur };
									GroepKleurenschema.Soorten.Add(SoortKleurenschema);
								}

								RekentoolKleurenschema.Groepen.Add(GroepKleurenschema);
							}

							Kleurenschema.Rekentools.Add(RekentoolKleurenschema);
						}

						ViewModel.Static.Kleurenschemas.Add(Kleurenschema);
					}
				}
				catch (NullReferenceException) { }
			}
			catch (XmlException) { }
		}

		/// <summary>
		/// Renders the window at Factor times its size and DPI, so the layout scales rather than
		/// being clipped. Example: Factor 2 on an 800x600 window gives 1600x1200 pixels at 192 DPI.
		/// The file is named by the time to the second, so File.Create overwrites an earlier
		/// capture taken in the same second.
		/// </summary>
		private void Screenshot(int Factor)
		{
			string Folder = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_screenshots");
			string Pad = Path.Combine(Folder, DateTime.Now.ToString("yyyyMMdd HHmmss") + ".png");

			if (!Directory.Exists(Folder)) Directory.CreateDirectory(Folder);

			// ActualWidth and ActualHeight are truncated to int before multiplying.
			RenderTargetBitmap WindowBitMap = new RenderTargetBitmap((int)ActualWidth * Factor, (int)ActualHeight * Factor, 96 * Factor, 96 * Factor, PixelFormats.Pbgra32);

			WindowBitMap.Render(this);

			PngBitmapEncoder Encoder = new PngBitmapEncoder();
			Encoder.Frames.Add(BitmapFrame.Create(WindowBitMap));

			using (FileStream Stream = File.Create(Pad))
			{
				Encoder.Save(Stream);
			}
		}
		#endregion

		#region "Sneltoetsen"
		/// <summary>
		/// An unparsable or cancelled input leaves Factor at 0 and nothing happens; any positive
		/// number is accepted. Rendering is sent back through the Dispatcher because the
		/// continuation runs off the UI thread and the window may only be rendered on its own
		/// thread.
		/// </summary>
		private void ScreenshotMaken(object Sender, RoutedEventArgs e)
		{
			DialogManager.ShowInputAsync(this, "SCHERMDUMP MAKEN", "Geef een resolutie factor op (1-10).").ContinueWith(delegate (Task<string> Parameter)
			{
				if (Parameter.Result != null)
				{
					int Factor;
					int.TryParse(Parameter.Result, out Factor);

					if (Factor > 0)
					{
						Dispatcher.Invoke(() => { Screenshot(Factor); });
					}
				}
			});
		}
		#endregion

		#region "Instellingen"
		private void SelecteerRadarToolsDirectory(object sender, RoutedEventArgs e)
		{
			try
			{
				var FolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
				if (FolderBrowser.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK))
				{
					// The path is saved in the user settings so it survives a restart, and is
					// copied into the view model for the running session.
					Properties.Settings.Default.RadarToolsDirectory = FolderBrowser.SelectedPath;
					Properties.Settings.Default.Save();
					ViewModel.Static.Instellingen.RadarToolsDirectory = FolderBrowser.SelectedPath;
				}
			}
			catch (Exception Exc)
			{
				ShowMessage("FOUT", Exc.Message + "\n\n" + Exc.InnerException, MessageDialogStyle.Affirmative).ConfigureAwait(false);
			}
		}

		private void SelecteerProevenDirectory(object sender, RoutedEventArgs e)
		{
			try
			{
				var FolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
				if (FolderBrowser.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK))
				{
					// Controle.Bool set to true means the folder is rejected, and Controle.Map is
					// shown in the message. Only an accepted folder is saved, after which
					// ProevenLaden reloads from it.
					var Controle = ControleerProevenDirectory(FolderBrowser.SelectedPath);

					if (!Controle.Bool)
					{
						Properties.Settings.Default.ProevenDirectory = FolderBrowser.SelectedPath;
						Properties.Settings.Default.Save();
						ViewModel.Static.Instellingen.ProevenDirectory = FolderBrowser.SelectedPath;

						string Folder = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, "_defaults");
						ProevenLaden();
					}
					else
					{
						ShowMessage("PROEVENMAP", "Ongeldige proevenmap." + Environment.NewLine + Environment.NewLine + Controle.Map, MessageDialogStyle.Affirmative).ConfigureAwait(false);
					}
				}
			}
			catch (Exception Exc)
			{
				// Any exception, including one from ProevenLaden, is shown in a dialog with its
				// inner exception instead of propagating out of the handler.
				ShowMessage("FOUT", Exc.Message + "\n\n" + Exc.InnerException, MessageDialogStyle.Affirmative).ConfigureAwait(false);
			}
		}
		#endregion
		#endregion
	}
}
