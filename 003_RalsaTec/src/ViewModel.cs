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
        private InputSettingsMijlpaal _inputSettingsMijlpaal = new InputSettingsMijlpaal();
        private System.Collections.ObjectModel.ObservableCollection<Resultaten> _berekeningen = new System.Collections.ObjectModel.ObservableCollection<Resultaten>();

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

        public InputSettingsMijlpaal InputSettingsMijlpaal
        {
            get => _inputSettingsMijlpaal;
            set
            {
                _inputSettingsMijlpaal = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InputSettingsMijlpaal"));
            }
        }

        /// <summary>
        /// The calculation results of the current floor plan; emptied when a new plan is imported.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Resultaten> Berekeningen
        {
            get => _berekeningen;
            set
            {
                _berekeningen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Berekeningen"));
            }
        }

        /// <summary>
        /// The component groups and kinds of the active rekentool, and the facilities of the
        /// input, as the floor plan looks them up; null while no tool or input is set.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<SysteemOnderdeelGroep> SysteemOnderdeelGroepen => Static?.Instellingen?.ActieveRekentool?.SysteemOnderdeelGroepen;

        public System.Collections.Generic.IEnumerable<SysteemOnderdeelSoort> SysteemOnderdeelSoorten =>
            SysteemOnderdeelGroepen == null ? null : System.Linq.Enumerable.SelectMany(SysteemOnderdeelGroepen, Groep => Groep.SysteemOnderdeelSoorten);

        public System.Collections.ObjectModel.ObservableCollection<Voorziening> PlattegrondVoorzieningen => Input?.Voorzieningen;

        /// <summary>
        /// Whether the control group with the helpers is shown on the floor plan.
        /// </summary>
        public bool ToonHulpGroep { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
