using MahApps.Metro;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using RalsaTec.Properties;
using System.Xml.Serialization;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Static reference to the window, reachable from code without an instance.
        /// </summary>
        public static MainWindow Window;

        /// <summary>
        /// Public field holding the view model; the handlers above reach shared state through
        /// ViewModel.Static.
        /// </summary>
        public ViewModel ViewModel;
    }
}
