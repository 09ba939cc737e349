using System;
using System.Windows.Controls;

using MahApps.Metro.Controls;

namespace RalsaTec
{
    /// <summary>
    /// A window that shows one HTML page, a file under info/ or a web address, in the embedded
    /// browser, with the given title.
    /// </summary>
    public class HTML : MetroWindow
    {
        public HTML(string Titel, string Pad)
        {
            Title = Titel;
            Width = 800;
            Height = 600;
            WebBrowser Browser = new WebBrowser();
            Content = Browser;
            Browser.Navigate(new Uri(Pad));
        }
    }
}
