/*
 * A dialog that deletes the measurement segments marked for removal from a measuring point. For
 * each marked segment it deletes the segment's text file in the selected location's meetpunten
 * folder, then the point's measurements that fall in the segment's date range, then the segment
 * itself. Confirming closes with true and cancelling with false. Meetpunt and a ViewModel
 * DataContext must be set before confirming, as both are used without a null check.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;

using MahApps.Metro.Controls;

namespace RalsaTec
{
    public partial class VerwijderMeetwaarden : MetroWindow, INotifyPropertyChanged
    {
        private Meetpunt _meetpunt;

        public Meetpunt Meetpunt
        {
            get => _meetpunt;
            set
            {
                _meetpunt = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Meetpunt"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // ------------------------------------------------------------------------------------------------
        public VerwijderMeetwaarden()
        {
            InitializeComponent();
        }

        // ------------------------------------------------------------------------------------------------
        private void Verwijderen(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)DataContext;

            // The marked segments are copied first so that the loop can remove them from
            // Meetpunt.Segmenten without changing the sequence it enumerates.
            ObservableCollection<Segment> SelectieSegmenten = new ObservableCollection<Segment>(Meetpunt.Segmenten.Where(Parameter => Parameter.Verwijderen));

            foreach (Segment Segment in SelectieSegmenten)
            {
                // A segment without a file is still removed. If the delete fails, the segment and
                // its values stay.
                try
                {
                    if (File.Exists(Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten", Meetpunt.Code, Segment.Bestand + ".txt")))
                    {
                        File.Delete(Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten", Meetpunt.Code, Segment.Bestand + ".txt"));
                    }
                }
                catch (IOException)
                {
                    continue;
                }
                catch (System.UnauthorizedAccessException)
                {
                    continue;
                }

                // Both bounds are inclusive, so a value dated exactly on StartDatum or EindDatum
                // is removed as well; the copy again keeps removal out of the enumerated sequence.
                ObservableCollection<Meetwaarde> SelectieMeetwaarden = new ObservableCollection<Meetwaarde>(Meetpunt.Meetwaarden.Where(Parameter => Parameter.Datum >= Segment.StartDatum && Parameter.Datum <= Segment.EindDatum));

                foreach (Meetwaarde Meetwaarde in SelectieMeetwaarden)
                {
                    Meetpunt.Meetwaarden.Remove(Meetwaarde);
                }

                Meetpunt.Meetwaarden = new ObservableCollection<Meetwaarde>(Meetpunt.Meetwaarden);

                Meetpunt.Segmenten.Remove(Segment);
            }

            // The result is true whenever the dialog is confirmed, even if every file delete
            // failed and nothing was removed.
            DialogResult = true;
        }

        // ------------------------------------------------------------------------------------------------
        private void Annuleren(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
