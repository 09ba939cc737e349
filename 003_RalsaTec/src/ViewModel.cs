using System.ComponentModel;
using System.IO.Compression;
using System.Management;
using System.Net.Http;

using MahApps.Metro.Controls;

using Microsoft.Maps.MapControl.WPF;

using Xceed.Wpf.Toolkit;

namespace RalsaTec
{
    /// <summary>
    /// Windows reach the shared settings through this, such as the location folder that holds the
    /// measurement point files.
    /// </summary>
    public class ViewModel : INotifyPropertyChanged
    {
        private InputModel _input;
        private StaticModel _static;

        public InputModel Input
        {
            get => _input;
            // Assigning a whole new model raises the event so bindings on it refresh.
            set
            {
                _input = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Input"));
            }
        }

        public StaticModel Static
        {
            get => _static;
            set
            {
                _static = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Static"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
