using System;
using System.Windows;
using MahApps.Metro;
using MahApps.Metro.Controls;
using System.Net.Http;
using System.Net.Mail;
using System.Xml.Serialization;
using Microsoft.Maps.MapControl.WPF;
using Xceed.Wpf.Toolkit.Primitives;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Resources;
using NGif;
using System.Net.Http.Headers;
using System.Windows.Threading;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Runs before the base call, so the accent is registered and applied before the StartupUri
        /// splash window is created; windows opened afterwards pick up the new accent resources.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Register a new accent. At this point you can use it for the Window or Application
            ThemeManager.AddAccent("Kleurschema", new Uri("pack://application:,,,/RalsaTec;component/Kleurschema.xaml"));

            // Create a tuple of the newly added theme and the accent that you would like to use at the moment
            var theme = ThemeManager.DetectAppStyle(Application.Current);
            // The name must match the one passed to AddAccent above, or no accent is found for
            // ChangeAppStyle.
            var accent = ThemeManager.GetAccent("Kleurschema");
           
            // Set the application's theme.
            ThemeManager.ChangeAppStyle(Application.Current, accent, theme.Item1);

            // Called last so StartupUri opens the splash screen only after the style change.
            base.OnStartup(e);
        }
    }

}
