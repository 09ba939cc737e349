using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using Xceed.Wpf.Toolkit;


using System.ComponentModel;
using System.Net.Http;
using System.Net.Http.Headers;

using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Media.Animation;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for Plattegrond.xaml
    /// </summary>
    public partial class Plattegrond : MetroWindow, INotifyPropertyChanged
    {
    }
}
