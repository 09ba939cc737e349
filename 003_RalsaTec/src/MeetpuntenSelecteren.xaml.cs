/*
 * A MahApps Metro window with no logic of its own; its constructor only builds the layout declared
 * in the matching XAML.
 */
using System.Net.Http;
using Microsoft.Maps.MapControl.WPF;
using MahApps.Metro.Controls;
using Microsoft.Maps.MapControl.WPF.Design;
using System.Windows;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for MeetpuntenSelecteren.xaml
    /// </summary>
    public partial class MeetpuntenSelecteren : MetroWindow
    {
        public MeetpuntenSelecteren()
        {
            InitializeComponent();
        }
    }
}
