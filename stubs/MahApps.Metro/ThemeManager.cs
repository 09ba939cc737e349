// Stand-in for MahApps.Metro (not served by NuGet here): its theme manager, with only the members
// that RalsaTec uses. It knows the accents that the program adds (a resource dictionary each) and no
// built-in themes; changing the style merges the chosen accent's dictionary into the application's
// resources in place of the previous one.
using System;
using System.Collections.Generic;
using System.Windows;

namespace MahApps.Metro
{
    /// <summary>An accent: a resource dictionary of colours and brushes, loaded when first applied.</summary>
    public class Accent
    {
        private readonly Uri _bron;
        private ResourceDictionary _resources;

        internal Accent(Uri bron)
        {
            _bron = bron;
        }

        internal ResourceDictionary Resources => _resources ?? (_resources = new ResourceDictionary { Source = _bron });
    }

    /// <summary>A theme (light or dark). The stand-in has none built in: it only hands back what it was given.</summary>
    public class AppTheme
    {
    }

    /// <summary>Keeps the accents and applies an accent and theme to the application.</summary>
    public static class ThemeManager
    {
        private static readonly Dictionary<string, Accent> Accenten = new Dictionary<string, Accent>(StringComparer.OrdinalIgnoreCase);
        private static Accent _huidigAccent;
        private static AppTheme _huidigThema;

        public static void AddAccent(string name, Uri resourceAddress)
        {
            Accenten[name] = new Accent(resourceAddress);
        }

        /// <summary>The accent added under that name, or null.</summary>
        public static Accent GetAccent(string accentName)
        {
            return Accenten.TryGetValue(accentName, out var accent) ? accent : null;
        }

        /// <summary>The theme and accent that ChangeAppStyle last gave the application (null before).</summary>
        public static Tuple<AppTheme, Accent> DetectAppStyle(Application app)
        {
            return Tuple.Create(_huidigThema, _huidigAccent);
        }

        public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newTheme)
        {
            var lijst = app.Resources.MergedDictionaries;
            if (_huidigAccent != null) lijst.Remove(_huidigAccent.Resources);
            if (newAccent != null) lijst.Add(newAccent.Resources);
            _huidigAccent = newAccent;
            _huidigThema = newTheme;
        }
    }
}
