using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Runtime.CompilerServices;

namespace RalsaTec
{
    public partial class ResultaatTab : UserControl, INotifyPropertyChanged, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        /// <summary>
        /// Defaults when unset: ResultaatNummer 0, NeerslagReeks false.
        /// </summary>
        public static readonly DependencyProperty ResultaatNummerProperty = DependencyProperty.Register("ResultaatNummer", typeof(int), typeof(ResultaatTab), new PropertyMetadata(0));

        public static readonly DependencyProperty NeerslagReeksProperty = DependencyProperty.Register("NeerslagReeks", typeof(bool), typeof(ResultaatTab), new PropertyMetadata(false));

        /// <summary>
        /// Events windows open only from result 0. Windows made here are kept in
        /// GebeurtenissenWindows, at most one per VoorzieningGroepIndex and VoorzieningIndex pair.
        /// A second request brings the existing window forward instead of opening another.
        /// </summary>
        private void GebeurtenissenOpenen(object sender, MouseButtonEventArgs e)
        {
            if (ResultaatNummer.Equals(0))
            {
                // Each statement below reruns the same query. All of them reach the same window as
                // long as GebeurtenissenWindows is unchanged.
                if (RalsaTec.MainWindow.Window.GebeurtenissenWindows.Where(Parameter => Parameter.VoorzieningGroepIndex.Equals(VoorzieningGroepIndex) && Parameter.VoorzieningIndex.Equals(VoorzieningIndex)).FirstOrDefault() != null)
                {
                    RalsaTec.MainWindow.Window.GebeurtenissenWindows.Where(Parameter => Parameter.VoorzieningGroepIndex.Equals(VoorzieningGroepIndex) && Parameter.VoorzieningIndex.Equals(VoorzieningIndex)).FirstOrDefault().Activate();
                    // Topmost is set and cleared straight after. This raises the window above
                    // others once without pinning it on top.
                    RalsaTec.MainWindow.Window.GebeurtenissenWindows.Where(Parameter => Parameter.VoorzieningGroepIndex.Equals(VoorzieningGroepIndex) && Parameter.VoorzieningIndex.Equals(VoorzieningIndex)).FirstOrDefault().Topmost = true;
                    RalsaTec.MainWindow.Window.GebeurtenissenWindows.Where(Parameter => Parameter.VoorzieningGroepIndex.Equals(VoorzieningGroepIndex) && Parameter.VoorzieningIndex.Equals(VoorzieningIndex)).FirstOrDefault().Topmost = false;
                    RalsaTec.MainWindow.Window.GebeurtenissenWindows.Where(Parameter => Parameter.VoorzieningGroepIndex.Equals(VoorzieningGroepIndex) && Parameter.VoorzieningIndex.Equals(VoorzieningIndex)).FirstOrDefault().Focus();
                }
                else
                {
                    // The new window shares this tab's ViewModel. It is listed before Show, so the
                    // lookup above finds it on the next click.
                    Gebeurtenissen Gebeurtenissen = new Gebeurtenissen(VoorzieningGroepIndex, VoorzieningIndex) { DataContext = ViewModel, Topmost = false };
                    RalsaTec.MainWindow.Window.GebeurtenissenWindows.Add(Gebeurtenissen);
                    Gebeurtenissen.Show();
                }
            }
        }
    }
}
