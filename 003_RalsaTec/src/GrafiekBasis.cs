using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// What the overview, surface, facility, course and water-demand charts share: the result
    /// they belong to, the view model taken at Loaded, a redraw on every size change and the
    /// UpToDate flag that Updaten reads.
    /// </summary>
    public abstract class GrafiekBasis : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty ResultaatNummerProperty = DependencyProperty.Register("ResultaatNummer", typeof(int), typeof(GrafiekBasis), new PropertyMetadata(0));

        public int ResultaatNummer
        {
            get { return (int)GetValue(ResultaatNummerProperty); }
            set
            {
                SetValue(ResultaatNummerProperty, value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ResultaatNummer"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected ViewModel ViewModel;

        /// <summary>
        /// Cleared by the callers when the moment, the selection or the results change; Tekenen
        /// sets it again.
        /// </summary>
        public bool UpToDate = false;

        protected GrafiekBasis()
        {
            // ViewModel stays null until Loaded, so size changes before that draw nothing.
            Loaded += (sender, e) => ViewModel = DataContext as ViewModel;
            SizeChanged += (sender, e) => Tekenen();
        }

        /// <summary>
        /// The canvas of the chart, named Grafiek in each chart's XAML.
        /// </summary>
        protected abstract Canvas Tekenvlak { get; }

        /// <summary>
        /// Only the chart of the selected result draws; -1 never draws.
        /// </summary>
        protected virtual bool Getoond
        {
            get { return ViewModel.Input.ResultaatInstellingen.ResultaatNummer.Equals(ResultaatNummer) && !ResultaatNummer.Equals(-1); }
        }

        public virtual void Updaten()
        {
            if (!UpToDate)
            {
                Tekenen();
            }
        }

        public void Tekenen()
        {
            // A missing result or parameter ends the drawing quietly; what was drawn stays.
            try
            {
                if (ViewModel != null && Getoond)
                {
                    Tekenvlak.Children.Clear();

                    if (Tekenvlak.ActualWidth > 0 && Tekenvlak.ActualHeight > 0)
                    {
                        UpToDate = true;
                        Tekenen(Tekenvlak);
                    }
                }
            }
            catch (NullReferenceException) { }
            catch (ArgumentException) { }
        }

        protected abstract void Tekenen(Canvas Grafiek);
    }
}
