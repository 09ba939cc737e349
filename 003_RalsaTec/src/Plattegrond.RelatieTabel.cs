/*
 * Builds the relation table in RelatieGrid. For each system part group of the active calculation
 * tool it adds a coloured header row naming every destination slot that occurs in the group, then
 * one row per provision group with an editable description and one label per slot. The work runs
 * in three passes over SysteemOnderdeelGroepen that share the jagged arrays komtVoor, bestemmingen
 * and kleuren, indexed by group position and by a fixed slot number 0 to 5. The first pass fills
 * those arrays from the flags of the primary and secondary system parts. The second sizes the grid
 * columns to the largest number of occurring slots, and the third adds rows, labels and bindings.
 * The passes must run in this order, because the columns and the rows both read what the first
 * pass recorded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for Plattegrond.xaml
    /// </summary>
    public partial class Plattegrond : INotifyPropertyChanged
    {
        /// <summary>
        /// Rebuilds RelatieGrid from scratch on each call by discarding earlier children, columns
        /// and rows, so repeated calls do not stack content.
        /// </summary>
        public void RelatieTabelAanmaken()
        {
            // Without a view model nothing is cleared or built, and the grid keeps whatever it
            // showed before.
            if (ViewModel != null)
            {
                //dictionary bestemmingen
                var bestemmingCodes = new string[] { "led", "led2", "drl", "drl2", "ovl", "wos" };
                // Both arrays are indexed by slot. bestemmingCodes[j] names the parameter whose
                // Int is shown in slot j, and bestemmingCodesActief[j] names the parameter whose
                // Bool feeds that slot's visibility. Slot order follows the flag checks below: 0
                // lediging, 1 extra lediging, 2 doorlaat, 3 extra doorlaat, 4 overloop, 5
                // nooduitlaat.
                var bestemmingCodesActief = new string[] { "led", "led2", "drl", "drl2", "wos", "lst" };


                // 471 is what the width formula further down yields for four slots, (4 + 1) * 95 +
                // 1 - 5. It is only replaced when some group has more than four occurring slots.
                RelatieGrid.Width = 471;
                // Children, columns and rows are cleared together because the row and column
                // indices set below count from zero.
                RelatieGrid.Children.Clear();
                RelatieGrid.ColumnDefinitions.Clear();
                RelatieGrid.RowDefinitions.Clear();

                // subRow is the next free grid row across all groups. Elements are placed on it
                // first, then it is incremented and a matching RowDefinition is added, so after
                // each row it equals RowDefinitions.Count.
                var subRow = 0;

                //komt een voorziening voor in groep
                var aantalOnderdeelGroepen = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen.Count;
                // Per group and per slot, these record whether the slot occurs in the group
                // (komtVoor), its header text (bestemmingen) and its header colour (kleuren). The
                // inner arrays are created in the loop below with six entries each.
                var komtVoor = new bool[aantalOnderdeelGroepen][];
                var bestemmingen = new string[aantalOnderdeelGroepen][];
                var kleuren = new SolidColorBrush[aantalOnderdeelGroepen][];

                // First pass: record for each group which of the six slots occur, together with
                // their header text and colour.
                foreach (var systeemOnderdeelGroep in ViewModel.Static.Instellingen.ActieveRekentool
                    .SysteemOnderdeelGroepen)
                {
                    // IndexOf gives the group's position, which serves as the first index into the
                    // three arrays. The later passes repeat the same lookup so they address the
                    // same entries.
                    var r = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen.IndexOf(
                        systeemOnderdeelGroep);
                    komtVoor[r] = new bool[6];
                    bestemmingen[r] = new string[6];
                    kleuren[r] = new SolidColorBrush[6];
                    // Only provision groups attached to this system part group are considered. The
                    // first provision group that has a slot's flag decides that slot's text and
                    // colour, because later ones skip slots already marked in komtVoor.
                    foreach (
                        var voorzieningGroep in
                        ViewModel.Input.VoorzieningGroepen.Where(g => g.SysteemOnderdeelGroep.Equals(systeemOnderdeelGroep))
                        )
                    {
                        // The primary provision is the first matching entry in Input.Voorzieningen
                        // and the secondary is the last. The secondary may be null, and the ?. and
                        // ?? false checks below then treat its flags as not set.
                        var voorzieningPrimair =
                            ViewModel.Input.Voorzieningen.Where(v => v.Equals(voorzieningGroep.VoorzieningPrimair))
                                .FirstOrDefault();
                        var voorzieningSecundair =
                            ViewModel.Input.Voorzieningen.Where(v => v.Equals(voorzieningGroep.VoorzieningSecundair))
                                .LastOrDefault();
                        // Slot 0 is set when either part has LedigingVariabel.
                        if (!komtVoor[r][0])
                        {
                            if (
                                voorzieningPrimair.Onderdeel.LedigingVariabel ||
	                                ((voorzieningSecundair?.Onderdeel.LedigingVariabel) ?? false))
	                            {
                                komtVoor[r][0] = true;
                                if (voorzieningPrimair.Onderdeel.LedigingVariabel) {
                                    // The header text comes from the matching system part's
                                    // parameter whose code contains #B_LEDIGING#, with "bestemming
                                    // " removed from its Omschrijving. For example, a description
                                    // "bestemming riool" becomes "riool".
                                    bestemmingen[r][0] =
                                        systeemOnderdeelGroep.SysteemOnderdelen.Where(p => p.Equals(voorzieningPrimair.Onderdeel))
                                            .FirstOrDefault()
                                            .SysteemOnderdeelParameters.Where(sop=>sop.ParameterCode.Contains("#B_LEDIGING#"))
                                            .FirstOrDefault()
                                            .Omschrijving.Replace("bestemming ", string.Empty);
                                }
                                // This runs after the primary assignment, so when both parts have
                                // the flag, the secondary part's description wins.
                                if (voorzieningSecundair?.Onderdeel.LedigingVariabel ?? false) {
                                    bestemmingen[r][0] =
                                        systeemOnderdeelGroep.SysteemOnderdelen.Where(p => p.Equals(voorzieningSecundair.Onderdeel))
                                            .FirstOrDefault()
                                            .SysteemOnderdeelParameters.Where(sop=>sop.ParameterCode.Contains("#B_LEDIGING#"))
                                            .FirstOrDefault()
                                            .Omschrijving.Replace("bestemming ", string.Empty);
                                }
	
                                // Slots 0 and 1 both take the colour with code
                                // BALANS_GRAFIEK_LEDIGING_BEREIKBAAR_VOORZIENING.
                                kleuren[r][0] =
                                    ViewModel.Static.BalansGrafiekParameters.Where(
                                        bgp => bgp.Code.Equals("BALANS_GRAFIEK_LEDIGING_BEREIKBAAR_VOORZIENING")).FirstOrDefault()
                                        .Kleur;
                            }
                        }
                        // Slot 1 uses the same scheme as slot 0, but with ExtraLedigingVariabel
                        // and the #B_NOODLEDIGING# parameter.
                        if (!komtVoor[r][1])
                        {
                            if (
                                voorzieningPrimair.Onderdeel.ExtraLedigingVariabel ||
	                                ((voorzieningSecundair?.Onderdeel.ExtraLedigingVariabel) ?? false))
	                            {
                                komtVoor[r][1] = true;
                                if (voorzieningPrimair.Onderdeel.ExtraLedigingVariabel) {
                                    bestemmingen[r][1] =
                                        systeemOnderdeelGroep.SysteemOnderdelen.Where(p => p.Equals(voorzieningPrimair.Onderdeel))
                                            .FirstOrDefault()
                                            .SysteemOnderdeelParameters.Where(
                                                sop => sop.ParameterCode.Contains("#B_NOODLEDIGING#"))
                                            .FirstOrDefault()
                                            .Omschrijving.Replace("bestemming ", string.Empty);
                                }
                                // As in slot 0, the secondary part's text overrides the primary's
                                // when both have the flag.
                                if (voorzieningSecundair?.Onderdeel.ExtraLedigingVariabel ?? false) {
                                    bestemmingen[r][1] =
                                        systeemOnderdeelGroep.SysteemOnderdelen.Where(p => p.Equals(voorzieningSecundair.Onderdeel))
                                            .FirstOrDefault()
                                            .SysteemOnderdeelParameters.Where(
                                                sop => sop.ParameterCode.Contains("#B_NOODLEDIGING#"))
                                            .FirstOrDefault()
                                            .Omschrijving.Replace("bestemming ", string.Empty);
                                }
	
                                kleuren[r][1] =
                                    ViewModel.Static.BalansGrafiekParameters.Where(
                                        bgp => bgp.Code.Equals("BALANS_GRAFIEK_LEDIGING_BEREIKBAAR_VOORZIENING")).FirstOrDefault()
                                        .Kleur;
                            }
                        }
                        // Slot 2 uses DoorlaatVariabel and the #B_DOORLAAT# parameter.
                        if (!komtVoor[r][2])
                        {
                            if (
                                voorzieningPrimair.Onderdeel.DoorlaatVariabel ||
	                                ((voorzieningSecundair?.Onderdeel.DoorlaatVariabel) ?? false))
	                            {
                                komtVoor[r][2] = true;
                                if (voorzieningPrimair.Onderdeel.DoorlaatVariabel) {
                                    bestemmingen[r][2] =
                                        systeemOnderdeelGroep.SysteemOnderdelen.Where(p => p.Equals(voorzieningPrimair.Onderdeel))
                                            .FirstOrDefault()
                                            .SysteemOnderdeelParameters.Where(
                                                sop => sop.ParameterCode.Contains("#B_DOORLAAT#"))
                                            .FirstOrDefault()
                                            .Omschrijving.Replace("bestemming ", string.Empty);
                                }
                                if (voorzieningSecundair?.Onderdeel.DoorlaatVariabel ?? false) {
                                    bestemmingen[r][2] =
                                        systeemOnderdeelGroep.SysteemOnderdelen.Where(p => p.Equals(voorzieningSecundair.Onderdeel))
                                            .FirstOrDefault()
                                            .SysteemOnderdeelParameters.Where(
                                                sop => sop.ParameterCode.Contains("#B_DOORLAAT#"))
                                            .FirstOrDefault()
                                            .Omschrijving.Replace("bestemming ", string.Empty);
                                }
	
                                // Slots 2 and 3 share the BALANS_GRAFIEK_DOORLAAT_INGESCHAKELD
                                // colour.
                                kleuren[r][2] =
                                    ViewModel.Static.BalansGrafiekParameters.Where(
                                        bgp => bgp.Code.Equals("BALANS_GRAFIEK_DOORLAAT_INGESCHAKELD")).FirstOrDefault()
                                        .Kleur;
                            }
                        }
                        // Slot 3 uses ExtraDoorlaatVariabel and the #B_NOODDOORLAAT# parameter.
                        if (!komtVoor[r][3])
                        {
                            if (
                                voorzieningPrimair.Onderdeel.ExtraDoorlaatVariabel ||
	                                ((voorzieningSecundair?.Onderdeel.ExtraDoorlaatVariabel) ?? false))
	                            {
                                komtVoor[r][3] = true;
                                if (voorzieningPrimair.Onderdeel.ExtraDoorlaatVariabel) {
                                    bestemmingen[r][3] =
                                        systeemOnderdeelGroep.SysteemOnderdelen.Where(p => p.Equals(voorzieningPrimair.Onderdeel))
                                            .FirstOrDefault()
                                            .SysteemOnderdeelParameters.Where(
                                                sop => sop.ParameterCode.Contains("#B_NOODDOORLAAT#"))
                                            .FirstOrDefault()
                                            .Omschrijving.Replace("bestemming ", string.Empty);
                                }
                                if (voorzieningSecundair?.Onderdeel.ExtraDoorlaatVariabel ?? false) {
                                    bestemmingen[r][3] =
                                        systeemOnderdeelGroep.SysteemOnderdelen.Where(p => p.Equals(voorzieningSecundair.Onderdeel))
                                            .FirstOrDefault()
                                            .SysteemOnderdeelParameters.Where(
                                                sop => sop.ParameterCode.Contains("#B_NOODDOORLAAT#"))
                                            .FirstOrDefault()
                                            .Omschrijving.Replace("bestemming ", string.Empty);
                                }
	
                                kleuren[r][3] =
                                    ViewModel.Static.BalansGrafiekParameters.Where(
                                        bgp => bgp.Code.Equals("BALANS_GRAFIEK_DOORLAAT_INGESCHAKELD")).FirstOrDefault()
                                        .Kleur;
                            }
                        }
                        // Slot 4 uses OverloopVariabel and the #B_OVERSTORT# parameter.
                        if (!komtVoor[r][4])
                        {
                            if (
                                voorzieningPrimair.Onderdeel.OverloopVariabel ||
	                                ((voorzieningSecundair?.Onderdeel.OverloopVariabel) ?? false))
	                            {
                                komtVoor[r][4] = true;
                                if (voorzieningPrimair.Onderdeel.OverloopVariabel) {
                                    bestemmingen[r][4] =
                                        systeemOnderdeelGroep.SysteemOnderdelen.Where(p => p.Equals(voorzieningPrimair.Onderdeel))
                                            .FirstOrDefault()
                                            .SysteemOnderdeelParameters.Where(
                                                sop => sop.ParameterCode.Contains("#B_OVERSTORT#"))
                                            .FirstOrDefault()
                                            .Omschrijving.Replace("bestemming ", string.Empty);
                                }
                                // The secondary part's text again overrides the primary's when
                                // both have the flag.
                                if (voorzieningSecundair?.Onderdeel.OverloopVariabel ?? false) {
                                    bestemmingen[r][4] =
                                        systeemOnderdeelGroep.SysteemOnderdelen.Where(p => p.Equals(voorzieningSecundair.Onderdeel))
                                            .FirstOrDefault()
                                            .SysteemOnderdeelParameters.Where(
                                                sop => sop.ParameterCode.Contains("#B_OVERSTORT#"))
                                            .FirstOrDefault()
                                            .Omschrijving.Replace("bestemming ", string.Empty);
                                }
	
                                //Neem kleur aanvoer uit Koppeling als aanvoer aanwezig is, anders kleur overstort
                                if (voorzieningPrimair.Onderdeel.KoppelingMogelijk)
                                {
                                    // The colour choice looks only at the primary part's
                                    // KoppelingMogelijk, whichever part set the overloop flag.
                                    kleuren[r][4] =
	                                    ViewModel.Static.BalansGrafiekParameters.Where(
	                                        bgp => bgp.Code.Equals("BALANS_GRAFIEK_AANVOER_VANUIT_KOPPELING"))
	                                        .FirstOrDefault()
	                                        .Kleur;

                                }
                                else
                                {
                                    kleuren[r][4] =
	                                    ViewModel.Static.BalansGrafiekParameters.Where(
	                                        bgp => bgp.Code.Equals("BALANS_GRAFIEK_OVERSTORT_OPGETREDEN"))
	                                        .FirstOrDefault()
	                                        .Kleur;

                                }

                            }
                        }
                        // Slot 5 uses NooduitlaatMogelijk and the #B_NOODOVERSTORT# parameter, and
                        // is coloured with BALANS_GRAFIEK_NOOD_ONTTREKKING_VISSEN.
                        if (!komtVoor[r][5])
                        {
                            if (
                                voorzieningPrimair.Onderdeel.NooduitlaatMogelijk ||
	                                ((voorzieningSecundair?.Onderdeel.NooduitlaatMogelijk) ?? false))
	                            {
                                komtVoor[r][5] = true;
                                if (voorzieningPrimair.Onderdeel.NooduitlaatMogelijk) {
                                    bestemmingen[r][5] =
                                        systeemOnderdeelGroep.SysteemOnderdelen.Where(p => p.Equals(voorzieningPrimair.Onderdeel))
                                            .FirstOrDefault()
                                            .SysteemOnderdeelParameters.Where(
                                                sop => sop.ParameterCode.Contains("#B_NOODOVERSTORT#"))
                                            .FirstOrDefault()
                                            .Omschrijving.Replace("bestemming ", string.Empty);
                                }
                                if (voorzieningSecundair?.Onderdeel.NooduitlaatMogelijk ?? false) {
                                    bestemmingen[r][5] =
                                        systeemOnderdeelGroep.SysteemOnderdelen.Where(p => p.Equals(voorzieningSecundair.Onderdeel))
                                            .FirstOrDefault()
                                            .SysteemOnderdeelParameters.Where(
                                                sop => sop.ParameterCode.Contains("#B_NOODOVERSTORT#"))
                                            .FirstOrDefault()
                                            .Omschrijving.Replace("bestemming ", string.Empty);
                                }
	
                                kleuren[r][5] =
                                    ViewModel.Static.BalansGrafiekParameters.Where(
                                        bgp => bgp.Code.Equals("BALANS_GRAFIEK_NOOD_ONTTREKKING_VISSEN")).FirstOrDefault()
                                        .Kleur;
                            }
                        }
                    }
                }

                // Second pass: lay out the columns for the group with the most occurring slots. A
                // layout for n slots has 2n + 1 columns, so (Count - 1) / 2 recovers n, and the
                // columns are rebuilt only when a group needs more slots than the current layout
                // has.
                foreach (var systeemOnderdeelGroep in ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen)
                {
                    var i = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen.IndexOf(systeemOnderdeelGroep);
                    // With no columns yet, (0 - 1) / 2 is 0 in integer division, so the first
                    // group with at least one slot triggers a build. If no group has any slot, the
                    // grid keeps no column definitions.
                    if (komtVoor[i].Where(w => w).Count() > ((RelatieGrid.ColumnDefinitions.Count - 1) / 2))
                    {
                        RelatieGrid.ColumnDefinitions.Clear();
                        // Column 0, 91 wide, holds the descriptions and column 1 is a 5 wide gap.
                        // Each slot then gets a star column at even index 2, 4 and so on, followed
                        // by a 5 wide gap.
                        RelatieGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width=new GridLength(91) });
                        RelatieGrid.ColumnDefinitions.Add(new ColumnDefinition() {Width = new GridLength(5)});
                        for (var j = 0; j < komtVoor[i].Where(w => w).Count(); j++)
                        {
                            RelatieGrid.ColumnDefinitions.Add(new ColumnDefinition(){Width = new GridLength(1, GridUnitType.Star)});
                            RelatieGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(5) });
                        }
                        // Dropping the trailing gap lets the last slot column end the grid. For n
                        // = 3 this leaves 7 columns, with slots in columns 2, 4 and 6.
                        RelatieGrid.ColumnDefinitions.Remove(RelatieGrid.ColumnDefinitions.LastOrDefault());

                        if (komtVoor[i].Where(w => w).Count() > 4)
                        {
                            // Each slot plus the description column counts as 95 wide, adjusted by
                            // + 1 - 5. For example, n = 5 gives 6 * 95 - 4 = 566 and n = 6 gives
                            // 661.
                            RelatieGrid.Width = ((komtVoor[i].Where(w => w).Count() + 1) * 95) + 1 - 5;
                        }
                    }
                }

                // Third pass: each group gets a header row and one row per provision group. If it
                // has at least one provision group, a grey background and a spacer row are added
                // as well.
                foreach (var systeemOnderdeelGroep in ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen)
                {
                    var r = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen.IndexOf(systeemOnderdeelGroep);
                    // sub counts this group's provision group rows. It is zero only for the first
                    // provision group, which is when the header row is added.
                    var sub = 0;
                    
                    foreach (
                        var voorzieningGroep in
                        ViewModel.Input.VoorzieningGroepen.Where(g => g.SysteemOnderdeelGroep.Equals(systeemOnderdeelGroep))
                        )
                    {
                        if (sub.Equals(0))
                        {
                            // The header row holds a fixed "omschrijving" caption in column 0,
                            // then a coloured bar with the white header text for each occurring
                            // slot.
                            var omschrijving = new Label()
                                {
                                    Content= "omschrijving",
                                    FontWeight = FontWeights.SemiBold,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    Margin = new Thickness(5,0,0,0)
                                };
                            Grid.SetRow(omschrijving,subRow);
                            Grid.SetColumn(omschrijving, 0);
                            RelatieGrid.Children.Add(omschrijving);
                            // k walks the slot columns 2, 4 and so on, advancing only for
                            // occurring slots. A group's slots therefore fill the leftmost slot
                            // columns in slot order, regardless of which slots other groups use.
                            var k = 2;
                            for (var j = 0; j < 6;j++)
                            {
                                if (komtVoor[r][j]) {
                                    var balk = new Border()
                                        {
                                            HorizontalAlignment = HorizontalAlignment.Stretch,
                                            Background = kleuren[r][j]
                                        };
                                    Grid.SetRow(balk,subRow);
                                    Grid.SetColumn(balk, k);
                                    RelatieGrid.Children.Add(balk);
                                    var label = new Label()
                                        {
                                            Content=bestemmingen[r][j],
                                            FontWeight=FontWeights.SemiBold,
                                            Foreground=Brushes.White,
                                            HorizontalContentAlignment = HorizontalAlignment.Center,
                                            VerticalContentAlignment = VerticalAlignment.Center
                                        };
                                    Grid.SetRow(label, subRow);
                                    Grid.SetColumn(label, k);
                                    RelatieGrid.Children.Add(label);
                                    k += 2;
                                }
                            }
                            // The row index advances, and its 35 high row is added, only after the
                            // header elements were placed on it.
                            subRow++;

                            RelatieGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });    
                        }

                        
                        
                        // The description cell binds two-way to the provision group's Omschrijving
                        // and updates on each property change.
                        var omschrijvingBinding = new Binding()
                        {
                            Source = voorzieningGroep,
                            Path = new PropertyPath("Omschrijving", new object[0]),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        var omschrijfingLabel = new Label()
                            {
                                VerticalContentAlignment = VerticalAlignment.Center,
                                Margin = new Thickness(5,0,0,0)
                            };
                        omschrijfingLabel.SetBinding(ContentProperty,omschrijvingBinding);
                        Grid.SetRow(omschrijfingLabel, subRow);
                        Grid.SetColumn(omschrijfingLabel, 0);
                        RelatieGrid.Children.Add(omschrijfingLabel);
                        // l advances by the same rule as k in the header row, so each value lands
                        // under its own header bar.
                        var l = 2;
                        for (var j = 0; j < 6;j++)
                        {
                            if (komtVoor[r][j])
                            {
                                // The cell content comes from BestemmingConverter, fed three
                                // bindings in this order: the slot parameter's Int, the provision
                                // itself and the Input.Voorzieningen collection.
                                var binding = new MultiBinding
                                    {
                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                        Mode = BindingMode.TwoWay,
                                        Converter = new BestemmingConverter()
                                    };
                                // The provision is found by comparing each Voorziening's ToString
                                // with the group's VoorzieningenToString. If none matches, IndexOf
                                // gives -1 and no label is added for this slot.
                                var key = ViewModel.Input.Voorzieningen.Where(vz => vz.ToString().Equals(voorzieningGroep.VoorzieningenToString())).FirstOrDefault();
                                var v = ViewModel.Input.Voorzieningen.IndexOf(key);

                                if (!v.Equals(-1))
                                {
                                    // This looks up the parameter with code bestemmingCodes[j].
                                    // When the provision lacks it, the cell stays empty, but l
                                    // still advances below.
                                    var parameter =
                                        ViewModel.Input.Voorzieningen[v].Parameters.Where(
                                            p => p.ParameterCode.Equals(bestemmingCodes[j])).FirstOrDefault();
                                    var ppi = ViewModel.Input.Voorzieningen[v].Parameters.IndexOf(parameter);

                                    if (!ppi.Equals(-1))
                                    {
                                        // The Int binding uses ValidatesOnExceptions, so an
                                        // exception thrown while writing the value back is shown
                                        // as a validation error instead of propagating.
                                        binding.Bindings.Add(new Binding()
                                        {
                                            Source = ViewModel.Input.Voorzieningen[v].Parameters[ppi],
                                            Path = new PropertyPath("Int", new object[0]),
                                            ValidatesOnExceptions = true,
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay
                                        });
                                        // A Binding without a Path yields the source object
                                        // itself, here the provision.
                                        binding.Bindings.Add(new Binding() {Source = ViewModel.Input.Voorzieningen[v]});
                                        binding.Bindings.Add(new Binding()
                                        {
                                            Source = ViewModel.Input,
                                            Path = new PropertyPath("Voorzieningen", new object[0]),
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay
                                        });

                                        // Visibility is computed by MultiBoolVisibilityConverter
                                        // from up to three values. These are the provision's
                                        // Actief, the #B_LEDIGING# parameter's Double through
                                        // AbsDoubleBoolConverter (slot 0 only) and the slot's
                                        // bestemmingCodesActief parameter's Bool. Each of the last
                                        // two is added only when that parameter exists.
                                        var vBinding = new MultiBinding
                                        {
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay,
                                            Converter = new MultiBoolVisibilityConverter()
                                        };

                                        var vBoolBinding = new Binding()
                                        {
                                            Source = ViewModel.Input.Voorzieningen[v],
                                            Path = new PropertyPath("Actief", new object[0]),
                                            ValidatesOnExceptions = true,
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay
                                        };
                    
                                        vBinding.Bindings.Add(vBoolBinding);

                                        // Only slot 0 gets the extra #B_LEDIGING# input. Here the
                                        // parameter code must match exactly, whereas the first
                                        // pass matched system part parameters with Contains.
                                        if (j.Equals(0))
                                        {
                                            var pPred =
                                                ViewModel.Input.Voorzieningen[v].Parameters.Where(
                                                    p => p.ParameterCode.Equals("#B_LEDIGING#")).FirstOrDefault();
                                            var pPredi = ViewModel.Input.Voorzieningen[v].Parameters.IndexOf(pPred);

                                            if (!pPredi.Equals(-1))
                                            {
                                                vBinding.Bindings.Add(new Binding()
                                                    {
                                                        Source = ViewModel.Input.Voorzieningen[v].Parameters[pPredi],
                                                        Path = new PropertyPath("Double", new object[0]),
                                                        ValidatesOnExceptions = true,
                                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                                        Mode = BindingMode.TwoWay,
                                                        Converter = new AbsDoubleBoolConverter()
                                                    });
                                            }
                                        }

                                        // bestemmingCodesActief[j] picks this slot's flag
                                        // parameter. When it is absent, only Actief, plus for slot
                                        // 0 possibly the #B_LEDIGING# value, feeds the visibility
                                        // converter.
                                        var vbool =
                                            ViewModel.Input.Voorzieningen[v].Parameters.Where(
                                                p => p.ParameterCode.Equals(bestemmingCodesActief[j])).FirstOrDefault();
                                        var vboolI =
                                            ViewModel.Input.Voorzieningen[v].Parameters.IndexOf(vbool);

                                        if (!vboolI.Equals(-1))
                                        {
                                            vBinding.Bindings.Add(new Binding()
                                            {
                                                Source = ViewModel.Input.Voorzieningen[v].Parameters[vboolI],
                                                Path = new PropertyPath("Bool", new object[0]),
                                                ValidatesOnExceptions = true,
                                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                                Mode = BindingMode.TwoWay
                                            });
                                        }

                                        // One label is added per slot cell, with content and
                                        // visibility both bound, in the current row and slot
                                        // column.
                                        var indi = new Label() { VerticalAlignment = VerticalAlignment.Center };
                                        indi.SetBinding(ContentProperty,binding);
                                        indi.SetBinding(VisibilityProperty, vBinding);
                                        Grid.SetRow(indi, subRow);
                                        Grid.SetColumn(indi, l);
                                        RelatieGrid.Children.Add(indi);
                                    }
                                }
                                // l advances even when no label was added, which keeps later slots
                                // aligned with their header columns.
                                l += 2;
                            }
                        }
                        // Each provision group takes one 35 high row.
                        subRow++;
                        RelatieGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });
                        sub++;
                    }

                    // A group without provision groups gets no header, background or spacer and
                    // takes no rows.
                    if (sub > 0)
                    {
                        var achtergrond = new Border()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Background = (SolidColorBrush) new BrushConverter().ConvertFrom("#FFE5E5E5")
                        };
                        // ZIndex -1 keeps the grey background behind the bars and labels placed in
                        // the same cells.
                        Panel.SetZIndex(achtergrond,-1);
                        // After the header and sub data rows, subRow - (sub + 1) points back to
                        // the header row. For example, the first group with two provision groups
                        // ends with subRow 3, so the background covers rows 0 to 2.
                        Grid.SetRow(achtergrond,(subRow - (sub + 1)));
                        Grid.SetRowSpan(achtergrond,sub + 1);
                        Grid.SetColumn(achtergrond,0);
                        // The background spans all columns currently defined, which the second
                        // pass fixed before any row was built.
                        Grid.SetColumnSpan(achtergrond,RelatieGrid.ColumnDefinitions.Count);
                        RelatieGrid.Children.Add(achtergrond);
                        subRow++;
                        // A 5 high spacer row separates this group's block from the next one.
                        RelatieGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(5) });
                    }
                }
                
                // A final star row takes any remaining height, so the fixed-height rows stay
                // packed at the top.
                RelatieGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1,GridUnitType.Star) });
            }
        }
    }
}
