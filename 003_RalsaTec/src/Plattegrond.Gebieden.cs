/*
 * Deletes, creates and edits areas in the area table. Each handler changes
 * ViewModel.Input.Gebieden, replaces it with a new collection sorted by Code, makes the table
 * re-read its ItemsSource binding and then calls GebiedenWijzigen. Create and edit open modal
 * dialogs owned by this window that share its DataContext, and apply their result only when the
 * dialog returns true.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Win32;
using NGif;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace RalsaTec {
	/// <summary>
	/// Interaction logic for Plattegrond.xaml
	/// </summary>
	public partial class Plattegrond : MetroWindow, INotifyPropertyChanged {
		private void GebiedVerwijderen(object sender, RoutedEventArgs e) {
			if (GebiedenTabel.SelectedItem is Gebied) {
				ViewModel.Input.Gebieden.Remove(GebiedenTabel.SelectedItem as Gebied);
				// A new collection instance is assigned, so the next line refreshes the table's
				// binding explicitly to show it.
				ViewModel.Input.Gebieden = new ObservableCollection<Gebied>(ViewModel.Input.Gebieden.OrderBy(parameter => parameter.Code));
				GebiedenTabel.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
				GebiedenWijzigen(sender, e);
			}
		}

		private void GebiedAanmaken(object sender, RoutedEventArgs e) {
			NieuwGebied NieuwGebiedScherm = new NieuwGebied() {
				DataContext = DataContext,
				Owner = this
			};

			if (NieuwGebiedScherm.ShowDialog().Value) {
				ViewModel.Input.Gebieden.Add(NieuwGebiedScherm.Gebied);
				ViewModel.Input.Gebieden = new ObservableCollection<Gebied>(ViewModel.Input.Gebieden.OrderBy(parameter => parameter.Code));
				GebiedenTabel.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
				GebiedenWijzigen(sender, e);
			}
		}

		private void GebiedWijzigen(object sender, RoutedEventArgs e) {
			Gebied Gebied = GebiedenTabel.SelectedItem as Gebied;

			if (Gebied != null) {
				// The dialog edits a copy, so cancelling leaves the stored area unchanged; the
				// group objects themselves are shared, not copied.
				Gebied WijzigGebied = new Gebied() {
					Code = Gebied.Code,
				};

				foreach (VoorzieningGroep Groep in Gebied.Groepen) {
					WijzigGebied.Groepen.Add(Groep);
				}

				WijzigGebied.Groepen = new ObservableCollection<VoorzieningGroep>(WijzigGebied.Groepen);
				// The dialog also receives the area's current position in the list.
				RalsaTec.WijzigGebied WijzigScherm = new RalsaTec.WijzigGebied(WijzigGebied, ViewModel.Input.Gebieden.IndexOf(Gebied)) {
					DataContext = DataContext,
					Owner = this
				};

				if (WijzigScherm.ShowDialog().Value) {
					// The original reference is still in the list here, so IndexOf finds the slot
					// to overwrite before re-sorting.
					ViewModel.Input.Gebieden[ViewModel.Input.Gebieden.IndexOf(Gebied)] = WijzigScherm.Gebied;
					ViewModel.Input.Gebieden = new ObservableCollection<Gebied>(ViewModel.Input.Gebieden.OrderBy(parameter => parameter.Code));
					GebiedenTabel.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
					GebiedenWijzigen(sender, e);
				}
			}
		}
	}
}
