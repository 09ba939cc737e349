/*
 * Shows a splash window that grows the Plas element on a 25 ms timer. After 100 ticks, about 2.5
 * seconds, it shows the MainWindow built in the constructor and closes itself.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Timers;
using MahApps.Metro.Controls;
using MahApps.Metro;
using Xceed.Wpf.Toolkit;
using System.Windows.Markup;

namespace RalsaTec
{
    public partial class SplashScreen : MetroWindow {
        MainWindow RalsaTec;
        System.Timers.Timer Stopwatch = new System.Timers.Timer();
        int Tijdstap = 0;
        int Volume = 100;

        public SplashScreen() {
            InitializeComponent();
            AllowsTransparency = true;
            this.RalsaTec = new MainWindow();
        }

        private void StopwatchTick(object sender, ElapsedEventArgs e) {
            // System.Timers.Timer raises Elapsed off the UI thread, so the element changes are
            // queued on the window's dispatcher.
            this.Dispatcher.BeginInvoke(new Action(() => {
                Tijdstap++;
                // Factor is the ratio of the new Volume to the old one, for example 105/100 =
                // 1.05. Scaling by its square root keeps the height proportional to the square
                // root of Volume, so at Volume 600 the height is about 2.45 times its start.
                double Factor = (double)(Volume + 5) / (double)(Volume);
                Volume += 5;

                Plas.Height = Plas.Height * Math.Sqrt(Factor);
                // At a height of 115 the bottom margin is 135, and it shrinks by half of any
                // growth beyond that.
                Plas.Margin = new Thickness(0, 0, 0, 135 - (Plas.Height - 115) / 2);
                if (Tijdstap >= 100) {
                    Stopwatch.Stop();
                    Stopwatch.Dispose();
                    this.RalsaTec.Show();
                    Close();
                }
            }), DispatcherPriority.ContextIdle);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e) {
            Stopwatch = new System.Timers.Timer();
            Stopwatch.Elapsed += StopwatchTick;
            Stopwatch.Interval = 25;
            Stopwatch.Start();
        }
    }
}
