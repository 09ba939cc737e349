/*
 * Plain dialog asking whether to save changes: Opslaan closes it with a true result and Afsluiten
 * with false, and the caller decides what to do from the value ShowDialog returns.
 */
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System.IO.Compression;
using NGif;
using RalsaTec;
using System.Windows.Interop;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using Xceed.Wpf.Toolkit;
using System.Windows.Media.Animation;

namespace RalsaTec
{
    public partial class WijzigingenOpslaan : MetroWindow
    {
        public WijzigingenOpslaan()
        {
            InitializeComponent();
        }
        /// <summary>
        /// False means close without saving.
        /// </summary>
        private void Afsluiten(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Opslaan(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
