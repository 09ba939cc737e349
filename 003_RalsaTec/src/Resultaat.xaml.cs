/*
 * Builds the K-value table of the result tab from the water-level readings of one measuring point
 * and the height relations of one pit type, and puts the rows into Doorlatendheden. The lazily
 * created InvoerWaarden holds the chosen measuring field, pit, discharge and start date, and its
 * Gewijzigd event reruns KWaardenBerekenen after every change. That method first selects the
 * readings inside a time window set by the active project's discharges and segments. It then
 * derives two reference volumes from the pit parameters and walks the water level down in
 * KWaardeStap steps, pairing each step's volume drop with the time the falling level took. Last,
 * it fills neighbour-based delta values and lists the rows from the highest level down. State is
 * read from ViewModel.Static.Instellingen, ViewModel.Input.Voorzieningen and the KWaardeStap
 * member.
 */
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Maps.MapControl.WPF;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.Windows.Markup;
using System.Globalization;
using NGif;
using System.Drawing.Imaging;
using System.Windows.Threading;
using System.Security.Cryptography;
using MahApps.Metro.Controls.Dialogs;
using Xceed.Wpf.Toolkit;
using MahApps.Metro;

namespace RalsaTec
{
    public partial class ResultaatTab : UserControl, INotifyPropertyChanged
    {
        private InvoerWaarden _invoerWaarden;

        /// <summary>
        /// The inputs of KWaardenBerekenen, made on first use; every change recalculates. The
        /// result tab's K-value page shows it above its table.
        /// </summary>
        public InvoerWaarden InvoerWaarden
        {
            get
            {
                if (_invoerWaarden == null)
                {
                    _invoerWaarden = new InvoerWaarden();
                    // The handler is attached only when the instance is created, so a single
                    // InvoerWaarden object never gets a second subscription and one change runs
                    // one recalculation.
                    _invoerWaarden.Gewijzigd += (sender, e) => KWaardenBerekenen();
                }
                return _invoerWaarden;
            }
        }

        /// <summary>
        /// Replaces the contents of Doorlatendheden with freshly computed rows. Any exception ends
        /// the calculation early, but rows already collected in koppel still go through the sorting
        /// and delta steps below and are shown.
        /// </summary>
        private void KWaardenBerekenen()
        {
            // Collects the result rows in pairs: a row at the top of each step and a row at its
            // middle, and only the middle row carries a KWaarde.
            ObservableCollection<Doorlatendheid> koppel = new ObservableCollection<Doorlatendheid>();
            try
            {
                Meetpunt tempMeetpunt;
                // The match on the measuring field's Meetpunt code ignores case. With no match,
                // Meetwaarden stays empty and the method produces no rows, though it still reads
                // the pit data.
                tempMeetpunt = ViewModel.Static.Instellingen.ActieveProject.Meetpunten.Where(p => String.Equals(p.Code, ((Meetvak)InvoerWaarden.MeetvakCbx.SelectedItem).Meetpunt, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                Doorlatendheden.Clear();
                ObservableCollection<Meetwaarde> Meetwaarden = new ObservableCollection<Meetwaarde>();
                if (tempMeetpunt != null)
                {
                    Segment result = null;
                    double SimulatieDuur;
                    DateTime EindDatum;
                    // The duration is taken as minutes in invariant culture. A failed parse leaves
                    // 0, so the window then ends at DatumBegin itself.
                    double.TryParse(ViewModel.Static.Instellingen.ActieveSimulatie.Duur, NumberStyles.Any, CultureInfo.InvariantCulture, out SimulatieDuur);

                    // Without discharges, or when none carries the chosen code, the window runs
                    // from the input start date to the simulation end.
                    if ((ViewModel.Static.Instellingen.ActieveProject.Lozingen.Count.Equals(0)) || (ViewModel.Static.Instellingen.ActieveProject.Lozingen.Where(l => l.Code == InvoerWaarden.Lozing).Count().Equals(0)))
                    {
                        EindDatum = ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin.AddMinutes(SimulatieDuur);
                        // Both window bounds are inclusive, so a reading stamped exactly at
                        // StartDatum or at EindDatum is kept.
                        Meetwaarden = new ObservableCollection<Meetwaarde>(tempMeetpunt.Meetwaarden.Where(m => DateTime.Compare(m.Datum, InvoerWaarden.StartDatum) >= 0 && DateTime.Compare(m.Datum, EindDatum) <= 0));
                    }
                    else
                    {
                        // Only the discharge named as the current input sets the window, which
                        // ends one minute before the first reading of the next discharge in list
                        // order, or at the simulation end when there is no next discharge or it
                        // has no data yet.
                        foreach (Lozing lozing in ViewModel.Static.Instellingen.ActieveProject.Lozingen.Where(l => l.Data.Count > 0 && l.Code == InvoerWaarden.Lozing))
                        {
                            if (lozing.Data.Count > 0)
                            {
                                if (ViewModel.Static.Instellingen.ActieveProject.Lozingen.IndexOf(lozing)+1 < ViewModel.Static.Instellingen.ActieveProject.Lozingen.Count && ViewModel.Static.Instellingen.ActieveProject.Lozingen[ViewModel.Static.Instellingen.ActieveProject.Lozingen.IndexOf(lozing) + 1].Data.Count > 0)
                                {
                                    // Example: when the next discharge's first reading is at
                                    // 12:00, the window ends at 11:59, so readings of that next
                                    // discharge are excluded.
                                    EindDatum = ViewModel.Static.Instellingen.ActieveProject.Lozingen[ViewModel.Static.Instellingen.ActieveProject.Lozingen.IndexOf(lozing) + 1].Data.FirstOrDefault().Datum.AddMinutes(-1);
                                }
                                else
                                {
                                    EindDatum = ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin.AddMinutes(SimulatieDuur);
                                }
                                // Here the window starts at this discharge's first data time, not
                                // at InvoerWaarden.StartDatum. When several discharges share the
                                // code, each pass overwrites Meetwaarden, so the last one with
                                // data wins.
                                Meetwaarden = new ObservableCollection<Meetwaarde>(tempMeetpunt.Meetwaarden.Where(m => DateTime.Compare(m.Datum, lozing.Data.FirstOrDefault().Datum) >= 0 && DateTime.Compare(m.Datum, EindDatum) <= 0));
                                if (Meetwaarden.Count > 0)
                                {
                                    // Picks the last segment that fully covers the span from the
                                    // input start date to EindDatum. Without such a segment, the
                                    // readings are left unfiltered.
                                    result = (from p in tempMeetpunt.Segmenten where DateTime.Compare(p.StartDatum, InvoerWaarden.StartDatum) <= 0 && DateTime.Compare(p.EindDatum, EindDatum) >= 0 select p).LastOrDefault();
                                    if (result != null)
                                    {
                                        // Every reading that falls inside any other segment's span
                                        // is dropped. This includes readings where another segment
                                        // overlaps the chosen one, so only readings unique to the
                                        // chosen segment survive there.
                                        foreach (Segment segment in tempMeetpunt.Segmenten)
                                        {
                                            if (!segment.Equals(result))
                                            {
                                                // The list is copied first because removing items
                                                // from Meetwaarden while enumerating it directly
                                                // would throw.
                                                ObservableCollection<Meetwaarde> meetwaardenList = new ObservableCollection<Meetwaarde>(from p in Meetwaarden where DateTime.Compare(p.Datum, segment.StartDatum) >= 0 && DateTime.Compare(p.Datum, segment.EindDatum) <= 0 select p);
                                                foreach (Meetwaarde meetwaarde in meetwaardenList)
                                                {
                                                    Meetwaarden.Remove(meetwaarde);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }                        
                    }
                }
                Voorziening tempVoorziening;
                tempVoorziening = ViewModel.Input.Voorzieningen.Where(t => String.Equals(t.Omschrijving, ((VoorzieningType)InvoerWaarden.InspectieputCbx.SelectedItem).Naam, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                double BuisNiveauHoog = 0;
                double BuisNiveauLaag = 0;
                // Tracks the lowest and highest NeerwaartsHoogte value over the pits. The i == 0
                // test seeds both from the first value, so a height below 0 is not lost to the 0
                // start value. With Putten at 0, both stay 0.
                for (int i = 0; i < tempVoorziening.Onderdeel.Putten; i++)
                {
                    double tempDouble;
                    // First() throws when the part has no NeerwaartsHoogte input, and a missing
                    // parameter gives a null reference. Either way the catch below ends the
                    // calculation. A failed parse yields 0.
                    double.TryParse(tempVoorziening.Parameters.Where(p => String.Equals(p.GUID, tempVoorziening.Onderdeel.Input.Where(v => String.Equals(v.Type, "NeerwaartsHoogte", StringComparison.OrdinalIgnoreCase)).First().ParameterGUID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out tempDouble);
                    if (tempDouble < BuisNiveauLaag||i.Equals(0))
                    {
                        BuisNiveauLaag = tempDouble;
                    }

                    if (tempDouble > BuisNiveauHoog||i.Equals(0))
                    {
                        BuisNiveauHoog = tempDouble;
                    }
                }
            
                #region lineaire interpolatie Buis niveau laag
                Double BuisDiameter = 0.0;
                int uitlaat = 0;
                // Uitlaat stays 0 when the part has no such parameter. This selects the branch
                // below that depends on EffectiefVolume.
                if (tempVoorziening.Parameters.Where(p => String.Equals(p.GUID, tempVoorziening.Onderdeel.Input.Where(v => String.Equals(v.Type, "Uitlaat", StringComparison.OrdinalIgnoreCase)).First().ParameterGUID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault() != null)
                {
                    uitlaat = tempVoorziening.Parameters.Where(p => String.Equals(p.GUID, tempVoorziening.Onderdeel.Input.Where(v => String.Equals(v.Type, "Uitlaat", StringComparison.OrdinalIgnoreCase)).First().ParameterGUID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault().Int.Value;
                }

                double EffectiefVolume = 0.0;
                if (tempVoorziening.Parameters.Where(p => String.Equals(p.GUID, tempVoorziening.Onderdeel.Input.Where(v => String.Equals(v.Type, "EffectiefVolume", StringComparison.OrdinalIgnoreCase)).First().ParameterGUID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault() != null)
                {
                    // The effective volume is read from the parameter's Int value, so it is always
                    // a whole number here.
                    EffectiefVolume = tempVoorziening.Parameters.Where(p => String.Equals(p.GUID, tempVoorziening.Onderdeel.Input.Where(v => String.Equals(v.Type, "EffectiefVolume", StringComparison.OrdinalIgnoreCase)).First().ParameterGUID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault().Int.Value;
                }

                // The diameter comes from Buisdiameter only when both outlet and effective volume
                // are 0. In every other combination it comes from Diameter, and it stays 0.0 when
                // the chosen parameter is absent.
                if (uitlaat.Equals(0))
                {
                    for (int i = 0; i < tempVoorziening.Onderdeel.Putten; i++)
                    {
                        if (EffectiefVolume.Equals(0))
                        {
                            if (tempVoorziening.Parameters.Where(p => String.Equals(p.GUID, tempVoorziening.Onderdeel.Input.Where(v => String.Equals(v.Type, "Buisdiameter", StringComparison.OrdinalIgnoreCase)).First().ParameterGUID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault() != null)
                            {
                                double.TryParse(tempVoorziening.Parameters.Where(p => String.Equals(p.GUID, tempVoorziening.Onderdeel.Input.Where(v => String.Equals(v.Type, "Buisdiameter", StringComparison.OrdinalIgnoreCase)).First().ParameterGUID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BuisDiameter);
                            }
                        }
                        else
                        {
                            if (tempVoorziening.Parameters.Where(p => String.Equals(p.GUID, tempVoorziening.Onderdeel.Input.Where(v => String.Equals(v.Type, "Diameter", StringComparison.OrdinalIgnoreCase)).First().ParameterGUID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault() != null)
                            {
                                double.TryParse(tempVoorziening.Parameters.Where(p => String.Equals(p.GUID, tempVoorziening.Onderdeel.Input.Where(v => String.Equals(v.Type, "Diameter", StringComparison.OrdinalIgnoreCase)).First().ParameterGUID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BuisDiameter);
                            }
                        }
                    }
                }
                else
                {
                    if (tempVoorziening.Parameters.Where(p => String.Equals(p.GUID, tempVoorziening.Onderdeel.Input.Where(v => String.Equals(v.Type, "Diameter", StringComparison.OrdinalIgnoreCase)).First().ParameterGUID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault() != null)
                    {
                        double.TryParse(tempVoorziening.Parameters.Where(p => String.Equals(p.GUID, tempVoorziening.Onderdeel.Input.Where(v => String.Equals(v.Type, "Diameter", StringComparison.OrdinalIgnoreCase)).First().ParameterGUID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BuisDiameter);
                    }
                }

                HoogteRelatie Below;
                HoogteRelatie Above;
                double interpolate;
                // With HoogteRelaties in ascending height order, Below is the nearest row at or
                // under the level and Above is the nearest row at or over it. A level exactly on a
                // row gives that row for both.
                Below = tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP <= BuisNiveauLaag).LastOrDefault();
                Above = tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP >= BuisNiveauLaag).FirstOrDefault();
                ObservableCollection<HoogteRelatie> tempCollection = new ObservableCollection<HoogteRelatie>(tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP <= BuisNiveauLaag));
                // A level above the highest row gets the last row as Above. A level under the
                // lowest row leaves Below null, and the next line then throws into the catch.
                if (Above == null && BuisNiveauLaag >= tempVoorziening.HoogteRelaties.Last().HoogteNAP)
                {
                    Above = tempVoorziening.HoogteRelaties.Last();
                }
                // Equal heights, from an exact hit or the top clamp, give a factor of 0, so the
                // volume is simply Below's volume and no division by zero occurs.
                if (!Above.HoogteNAP.Equals(Below.HoogteNAP))
                {
                    interpolate = (BuisNiveauLaag - Below.HoogteNAP) / (Above.HoogteNAP - Below.HoogteNAP);
                }
                else
                {
                    interpolate = 0.0;
                }

                // Example: Below at 1.0 with volume 2, Above at 1.5 with volume 5, and a level of
                // 1.2 give interpolate 0.4 and volumeLaag 2 + 3 × 0.4 = 3.2.
                double volumeLaag = Below.Volume + (Above.Volume - Below.Volume) * interpolate;
                // The diameter is divided by 1000 before it is added to the highest level, so a
                // diameter of 315 raises the level by 0.315.
                double BovenkantBuis = BuisNiveauHoog + BuisDiameter / 1000.0;
                interpolate = 0.0;
                Below = tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP <= BovenkantBuis).LastOrDefault();
                Above = tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP >= BovenkantBuis).FirstOrDefault();
                tempCollection = new ObservableCollection<HoogteRelatie>(tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP <= BovenkantBuis));
                if (Above == null && BovenkantBuis >= tempVoorziening.HoogteRelaties.Last().HoogteNAP)
                {
                    Above = tempVoorziening.HoogteRelaties.Last();
                }
                if (!Above.HoogteNAP.Equals(Below.HoogteNAP))
                {
                    interpolate = (BovenkantBuis - Below.HoogteNAP) / (Above.HoogteNAP - Below.HoogteNAP);
                }
                else
                {
                    interpolate = 0.0;
                }

                // VolumeVol is the volume at the top of the pipe. Together with volumeLaag, it
                // sets the 0 % and 100 % points of the fill percentage used in the filter below.
                double VolumeVol = Below.Volume + (Above.Volume - Below.Volume) * interpolate;
                #endregion
                // Without readings in the window, no rows are added and the table ends up empty.
                if (Meetwaarden.Count > 0)
                {
                    double MaximumWaterstandNAP = Meetwaarden.Max(m => m.WaterstandNAP);
                    // The lower limit is the last reading in the window, not the smallest one, so
                    // the walk stops near the final level.
                    double MinimumWaterstandNAP = Meetwaarden.LastOrDefault().WaterstandNAP;
                    DateTime StartDatum = Meetwaarden.Where(m => m.Event.Equals("S")).Select(m => m.Datum).FirstOrDefault();
                    // The start level is found by trying 90 %, 80 %, … of VolumeVol until the
                    // matching height is not above the highest reading. Starting Waterstand one
                    // above that maximum forces at least one pass.
                    double? BeginVolumeFactor = 0.9;
                    double Waterstand = MaximumWaterstandNAP + 1.0;
                    while (Waterstand > MaximumWaterstandNAP)
                    {
                        // The lookup is by volume this time, so it needs HoogteRelaties in
                        // ascending volume order too. Example: with VolumeVol 10, the first pass
                        // looks up volume 9.
                        Below = tempVoorziening.HoogteRelaties.Where(p => p.Volume <= VolumeVol * BeginVolumeFactor.Value).LastOrDefault();
                        Above = tempVoorziening.HoogteRelaties.Where(p => p.Volume >= VolumeVol * BeginVolumeFactor.Value).FirstOrDefault();
                        tempCollection = new ObservableCollection<HoogteRelatie>(tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP <= BuisNiveauLaag));
                        // When no row has a volume under the target, the first row at or below the
                        // lowest pipe level stands in as Below.
                        if (Below == null && tempCollection.Count > 0)
                        {
                            Below = tempCollection.FirstOrDefault(); ;
                        }
                        if (Above == null && VolumeVol * BeginVolumeFactor.Value >= tempVoorziening.HoogteRelaties.Last().Volume)
                        {
                            Above = tempVoorziening.HoogteRelaties.Last();
                        }
                        if (!Above.Volume.Equals(Below.Volume))
                        {
                            interpolate = (VolumeVol * BeginVolumeFactor.Value - Below.Volume) / (Above.Volume - Below.Volume);
                        }
                        else
                        {
                            interpolate = 0.0;
                        }
                        // Example: with VolumeVol 10 and a highest reading of 1.3, 90 % may map to
                        // 1.45 and fail, while 80 % maps to 1.28 and ends the loop with the factor
                        // left at 0.7.
                        Waterstand = Below.HoogteNAP + (Above.HoogteNAP - Below.HoogteNAP) * interpolate;
                        BeginVolumeFactor -= 0.1;
                    }
                    interpolate = 0.0;
                    // Each pass handles one full step from Waterstand down to Waterstand −
                    // KWaardeStap, and its bottom level becomes the next pass's top. The walk
                    // stops once a full step would go below the last reading.
                    while (Waterstand > MinimumWaterstandNAP + KWaardeStap)
                    {
                        // When no height relation lies at or below the lowest pipe level or the
                        // current level, the step is skipped without adding rows.
                        if (tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP <= BuisNiveauLaag).LastOrDefault() != null && tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP <= Waterstand).LastOrDefault() != null)
                        {
                            Below = tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP <= Waterstand).LastOrDefault();
                            Above = tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP >= Waterstand).FirstOrDefault();
                            tempCollection = new ObservableCollection<HoogteRelatie>(tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP <= BuisNiveauLaag));
                            if (Below == null && tempCollection.Count > 0)
                            {
                                Below = tempCollection.FirstOrDefault(); ;
                            }
                            if (Above == null && Waterstand >= tempVoorziening.HoogteRelaties.Last().HoogteNAP)
                            {
                                Above = tempVoorziening.HoogteRelaties.Last();
                            }
                            if (!Above.HoogteNAP.Equals(Below.HoogteNAP))
                            {
                                interpolate = (Waterstand - Below.HoogteNAP) / (Above.HoogteNAP - Below.HoogteNAP);
                            }
                            else
                            {
                                interpolate = 0.0;
                            }
                            // Volume, wall area and their sum with the bottom area are
                            // interpolated at the top level of the step with the same factor.
                            double Volume = Below.Volume + (Above.Volume - Below.Volume) * interpolate;
                            double InterpWallPerimeter = Below.WandOppervlak + (Above.WandOppervlak - Below.WandOppervlak) * interpolate;
                            double InterpSurfaceArea = InterpWallPerimeter + (Below.BodemOppervlak + (Above.BodemOppervlak - Below.BodemOppervlak) * interpolate);
                            
                            // With an "S" reading, the crossing time is interpolated linearly.
                            // Example: 1.30 at 10:00, 1.20 at 10:10 and a level of 1.25 give
                            // 10:05. This needs a later reading at or below the level that is not
                            // the first in the list; otherwise the index lookup throws into the
                            // catch.
                            Meetwaarde StartMeetwaarde = Meetwaarden.Where(m => m.Event.Equals("S")).FirstOrDefault();

                            DateTime start;
                            if (StartMeetwaarde != null)
                            {
                                // When there is an "S" reading, the time is when the falling
                                // level passes Waterstand: interpolated between the first later
                                // reading at or below it and the reading before that one.
                                Meetwaarde MeetwaardeOnder = Meetwaarden.Where(m => m.Datum > StartMeetwaarde.Datum && m.WaterstandNAP <= Waterstand).FirstOrDefault();
                                Meetwaarde MeetwaardeBoven = Meetwaarden[Meetwaarden.IndexOf(MeetwaardeOnder) - 1];
                                start = MeetwaardeBoven.Datum.AddMinutes((MeetwaardeBoven.WaterstandNAP - Waterstand) / (MeetwaardeBoven.WaterstandNAP - MeetwaardeOnder.WaterstandNAP) * (MeetwaardeOnder.Datum - MeetwaardeBoven.Datum).TotalMinutes);
                            }
                            else
                            {
                                // Without an "S" reading, the reference is the first non-"P"
                                // reading, or the first "P" reading when all are "P". It needs a
                                // reading before it, otherwise the index is −1 and the lookup
                                // throws.
                                StartMeetwaarde = Meetwaarden.Where(m => m.Event.Equals("P")).FirstOrDefault();
                                ObservableCollection<Meetwaarde> tempCollectie = (new ObservableCollection<Meetwaarde>(from p in Meetwaarden where p.Event != "P" select p));
                                if (tempCollectie.Count > 0)
                                {
                                    StartMeetwaarde = tempCollectie.FirstOrDefault();
                                }
                                // KWaardeStap cancels out, so the offset in minutes equals the
                                // fraction of the drop between the previous and the reference
                                // reading. Example: 1.30 before, 1.20 at the reference and a level
                                // of 1.25 give 0.5 minute after the previous reading.
                                start = Meetwaarden[Meetwaarden.IndexOf(StartMeetwaarde) - 1].Datum.AddMinutes((Meetwaarden[Meetwaarden.IndexOf(StartMeetwaarde) - 1].WaterstandNAP - Waterstand) / KWaardeStap * 1 / ((Meetwaarden[Meetwaarden.IndexOf(StartMeetwaarde) - 1].WaterstandNAP - StartMeetwaarde.WaterstandNAP) / KWaardeStap));
                            }

                            // Moves to the middle of the step, where the second row and its
                            // K-value are taken.
                            Waterstand = Waterstand - KWaardeStap / 2.0;

                            Below = tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP <= Waterstand).LastOrDefault();
                            Above = tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP >= Waterstand).FirstOrDefault();
                            tempCollection = new ObservableCollection<HoogteRelatie>(tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP <= BuisNiveauLaag));
                            if (Below == null && tempCollection.Count > 0)
                            {
                                Below = tempCollection.FirstOrDefault(); ;
                            }
                            if (Above == null && Waterstand >= tempVoorziening.HoogteRelaties.Last().HoogteNAP)
                            {
                                Above = tempVoorziening.HoogteRelaties.Last();
                            }
                            if (!Above.HoogteNAP.Equals(Below.HoogteNAP))
                            {
                                interpolate = (Waterstand - Below.HoogteNAP) / (Above.HoogteNAP - Below.HoogteNAP);
                            }
                            else
                            {
                                interpolate = 0.0;
                            }
                            double Volume2 = Below.Volume + (Above.Volume - Below.Volume) * interpolate;
                            double InterpWallPerimeter2 = Below.WandOppervlak + (Above.WandOppervlak - Below.WandOppervlak) * interpolate;
                            // The relative height is interpolated only at this middle level, and
                            // both rows of the pair use it.
                            double Hoogte = Below.Hoogte + (Above.Hoogte - Below.Hoogte) * interpolate;
                            double InterpSurfaceArea2 = InterpWallPerimeter2 + (Below.BodemOppervlak + (Above.BodemOppervlak - Below.BodemOppervlak) * interpolate);

                            Meetwaarde StartMeetwaarde2 = Meetwaarden.Where(m => m.Event.Equals("S")).FirstOrDefault();

                            DateTime start2;
                            if (StartMeetwaarde2 != null)
                            {
                                Meetwaarde MeetwaardeOnder = Meetwaarden.Where(m => m.Datum > StartMeetwaarde2.Datum && m.WaterstandNAP <= Waterstand).FirstOrDefault();
                                Meetwaarde MeetwaardeBoven = Meetwaarden[Meetwaarden.IndexOf(MeetwaardeOnder) - 1];
                                start2 = MeetwaardeBoven.Datum.AddMinutes((MeetwaardeBoven.WaterstandNAP - Waterstand) / (MeetwaardeBoven.WaterstandNAP - MeetwaardeOnder.WaterstandNAP) * (MeetwaardeOnder.Datum - MeetwaardeBoven.Datum).TotalMinutes);
                            }
                            else
                            {
                                StartMeetwaarde2 = Meetwaarden.Where(m => m.Event.Equals("P")).FirstOrDefault();
                                ObservableCollection<Meetwaarde> tempCollectie = (new ObservableCollection<Meetwaarde>(from p in Meetwaarden where p.Event != "P" select p));
                                if (tempCollectie.Count > 0)
                                {
                                    StartMeetwaarde2 = tempCollectie.FirstOrDefault();
                                }

                                // Halving KWaardeStap in both places cancels just as in the first
                                // case, so the offset is again the fraction of the drop used as
                                // minutes.
                                start2 = Meetwaarden[Meetwaarden.IndexOf(StartMeetwaarde2) - 1].Datum.AddMinutes((Meetwaarden[Meetwaarden.IndexOf(StartMeetwaarde2) - 1].WaterstandNAP - Waterstand) / (KWaardeStap / 2.0) * 1 / ((Meetwaarden[Meetwaarden.IndexOf(StartMeetwaarde2) - 1].WaterstandNAP - StartMeetwaarde2.WaterstandNAP) / (KWaardeStap / 2.0)));
                            }
                            // Moves to the bottom of the step. Because Waterstand keeps this
                            // value, the next pass starts here.
                            Waterstand = Waterstand - KWaardeStap / 2.0;

                            Below = tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP <= Waterstand).LastOrDefault();
                            Above = tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP >= Waterstand).FirstOrDefault();
                            tempCollection = new ObservableCollection<HoogteRelatie>(tempVoorziening.HoogteRelaties.Where(p => p.HoogteNAP <= BuisNiveauLaag));
                            if (Below == null && tempCollection.Count > 0)
                            {
                                Below = tempCollection.FirstOrDefault(); ;
                            }
                            if (Above == null && Waterstand >= tempVoorziening.HoogteRelaties.Last().HoogteNAP)
                            {
                                Above = tempVoorziening.HoogteRelaties.Last();
                            }
                            if (!Above.HoogteNAP.Equals(Below.HoogteNAP))
                            {
                                interpolate = (Waterstand - Below.HoogteNAP) / (Above.HoogteNAP - Below.HoogteNAP);
                            }
                            else
                            {
                                interpolate = 0.0;
                            }
                            double Volume3 = Below.Volume + (Above.Volume - Below.Volume) * interpolate;
                            double InterpWallPerimeter3 = Below.WandOppervlak + (Above.WandOppervlak - Below.WandOppervlak) * interpolate;
                            double InterpSurfaceArea3 = InterpWallPerimeter3 + (Below.BodemOppervlak + (Above.BodemOppervlak - Below.BodemOppervlak) * interpolate);
                            
                            Meetwaarde StartMeetwaarde3 = Meetwaarden.Where(m => m.Event.Equals("S")).FirstOrDefault();

                            DateTime start3;
                            if (StartMeetwaarde3 != null)
                            {
                                Meetwaarde MeetwaardeOnder = Meetwaarden.Where(m => m.Datum > StartMeetwaarde3.Datum && m.WaterstandNAP <= Waterstand).FirstOrDefault();
                                Meetwaarde MeetwaardeBoven = Meetwaarden[Meetwaarden.IndexOf(MeetwaardeOnder) - 1];
                                start3 = MeetwaardeBoven.Datum.AddMinutes((MeetwaardeBoven.WaterstandNAP - Waterstand) / (MeetwaardeBoven.WaterstandNAP - MeetwaardeOnder.WaterstandNAP) * (MeetwaardeOnder.Datum - MeetwaardeBoven.Datum).TotalMinutes);
                            }
                            else
                            {
                                StartMeetwaarde3 = Meetwaarden.Where(m => m.Event.Equals("P")).FirstOrDefault();
                                ObservableCollection<Meetwaarde> tempCollectie = (new ObservableCollection<Meetwaarde>(from p in Meetwaarden where p.Event != "P" select p));
                                if (tempCollectie.Count > 0)
                                {
                                    StartMeetwaarde3 = tempCollectie.FirstOrDefault();
                                }
                                start3 = Meetwaarden[Meetwaarden.IndexOf(StartMeetwaarde3) - 1].Datum.AddMinutes((Meetwaarden[Meetwaarden.IndexOf(StartMeetwaarde3) - 1].WaterstandNAP - Waterstand) / KWaardeStap * 1 / ((Meetwaarden[Meetwaarden.IndexOf(StartMeetwaarde3) - 1].WaterstandNAP - StartMeetwaarde3.WaterstandNAP) / KWaardeStap));
                            }

                            // The drops span the full step, from the top level to the bottom
                            // level, in volume and in minutes.
                            double VolumeDelta = (Volume - Volume3);
                            double TimeDelta = (start3 - start).TotalMinutes;
                            // A pair is kept only when the fill at the top level is at most 90 %
                            // and the fill at the middle level is at least 10 %. Example:
                            // volumeLaag 2, VolumeVol 10 and Volume 8.4 give (8.4 − 2) / 8 × 100 =
                            // 80 %.
                            if ((((Volume - volumeLaag) / (VolumeVol - volumeLaag)) * 100 <= 90.0) && (((Volume2 - volumeLaag) / (VolumeVol - volumeLaag)) * 100 >= 10.0))
                            {
                                // Waterstand now holds the bottom level, so adding KWaardeStap
                                // gives back the top level for this row and adding half of it
                                // gives the middle level for the second row.
                                koppel.Add(new Doorlatendheid() { Vulling = ((Volume - volumeLaag) / (VolumeVol - volumeLaag)) * 100, Waterstand = Hoogte, WaterstandNAP = Waterstand + KWaardeStap, Datum = start, Oppervlak = InterpSurfaceArea, Volume = Volume });
                                // The K-value is the volume drop per minute divided by the
                                // middle-level area, times 1440. Example: a drop of 0.6 in 30
                                // minutes over an area of 12 gives 0.6 / 30 / 12 × 1440 = 2.4.
                                koppel.Add(new Doorlatendheid() { Vulling = ((Volume2 - volumeLaag) / (VolumeVol - volumeLaag)) * 100, Waterstand = Hoogte - KWaardeStap / 2.0, WaterstandNAP = Waterstand + KWaardeStap / 2.0, Datum = start2, Oppervlak = InterpSurfaceArea2, Volume = Volume2, KWaarde = (VolumeDelta / TimeDelta / InterpSurfaceArea2) * 24.0 * 60.0 });
                            }
                        }
                        else
                        {
                            // A skipped step still lowers the level by a full step, so the loop
                            // keeps moving and ends.
                            Waterstand = Waterstand - KWaardeStap;
                        }
                    }
                }
            }
            catch (Exception Fout)
            {
                // While a measuring field or a pit is still unchosen the table stays empty
                // quietly; a failure with both chosen is shown.
                if (InvoerWaarden.MeetvakCbx.SelectedItem != null && InvoerWaarden.InspectieputCbx.SelectedItem != null)
                {
                    // The dialog task is not awaited, so the method finishes and shows whatever
                    // rows were collected without waiting for the user.
                    var Dummy = MainWindow.ShowMessage("K-WAARDEN BEREKENEN", "De K-waarden konden niet berekend worden: " + Fout.Message, MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
            }

            // In ascending order, the rows alternate as middle row, then top row, pair by pair,
            // because each step's top lies above its middle and below the next higher pair's
            // middle.
            koppel = new ObservableCollection<Doorlatendheid>(koppel.OrderBy(p => p.WaterstandNAP));

            foreach (Doorlatendheid koppelregel in koppel)
            {
                // The last row, which is the highest level, gets no delta values because it has no
                // row above it.
                if (koppel.IndexOf(koppelregel) + 1 < koppel.Count)
                {
                    // Odd positions hold the top rows, which carry no K-value of their own. Their
                    // neighbours at the positions before and after are the middle rows of the
                    // adjacent lower and higher pairs.
                    if (!(koppel.IndexOf(koppelregel) % 2).Equals(0))
                    {
                        Doorlatendheid k2 = koppel[koppel.IndexOf(koppelregel) + 1];
                        Doorlatendheid k1 = koppel[koppel.IndexOf(koppelregel) - 1];
                        // Combines the two neighbouring K-values weighted by their areas and
                        // divides by the area difference. Example: K 2 at area 10 and K 3 at area
                        // 12 give (36 − 20) / 2 = 8.
                        koppelregel.DeltaKWaarde = ((k2.KWaarde * k2.Oppervlak) - ((k1.KWaarde) * (k1.Oppervlak))) / (k2.Oppervlak - k1.Oppervlak);
                    }
                    // The last row has the highest level and so the earliest time. This gives the
                    // seconds elapsed since that row, for example 600 for a row ten minutes later.
                    koppelregel.SomDeltaTijd = (koppelregel.Datum - koppel.LastOrDefault().Datum).TotalSeconds;
                    // This gives the seconds between this row and the next higher one, which lies
                    // earlier in time, so the value is normally positive.
                    koppelregel.DeltaTijd = (koppelregel.Datum - koppel[koppel.IndexOf(koppelregel) + 1].Datum).TotalSeconds;
                }
            }

            // The rows are re-sorted so the table lists them from the highest level down.
            koppel = new ObservableCollection<Doorlatendheid>(koppel.OrderByDescending(p => p.WaterstandNAP));

            foreach (Doorlatendheid koppelregel in koppel)

            {
                Doorlatendheden.Add(koppelregel);
            }
        }
    }
}
