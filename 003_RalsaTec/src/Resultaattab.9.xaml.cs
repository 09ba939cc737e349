using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Runtime.CompilerServices;

namespace RalsaTec
{
    public partial class ResultaatTab : UserControl, INotifyPropertyChanged, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        public static readonly DependencyProperty ResultaatNummerProperty = DependencyProperty.Register("ResultaatNummer", typeof(int), typeof(ResultaatTab), new PropertyMetadata(0));

        public static readonly DependencyProperty NeerslagReeksProperty = DependencyProperty.Register("NeerslagReeks", typeof(bool), typeof(ResultaatTab), new PropertyMetadata(false));

        private void GebeurtenissenOpenen(object sender, MouseButtonEventArgs e)
        {
            if (ResultaatNummer.Equals((int)0))
            {
                if (RalsaTec.MainWindow.Window.GebeurtenissenWindows.Where(Parameter => Parameter.VoorzieningGroepIndex.Equals(VoorzieningGroepIndex) && Parameter.VoorzieningIndex.Equals(VoorzieningIndex)).FirstOrDefault() != null)
                {
                    RalsaTec.MainWindow.Window.GebeurtenissenWindows.Where(Parameter => Parameter.VoorzieningGroepIndex.Equals(VoorzieningGroepIndex) && Parameter.VoorzieningIndex.Equals(VoorzieningIndex)).FirstOrDefault().Activate();
                    RalsaTec.MainWindow.Window.GebeurtenissenWindows.Where(Parameter => Parameter.VoorzieningGroepIndex.Equals(VoorzieningGroepIndex) && Parameter.VoorzieningIndex.Equals(VoorzieningIndex)).FirstOrDefault().Topmost = true;
                    RalsaTec.MainWindow.Window.GebeurtenissenWindows.Where(Parameter => Parameter.VoorzieningGroepIndex.Equals(VoorzieningGroepIndex) && Parameter.VoorzieningIndex.Equals(VoorzieningIndex)).FirstOrDefault().Topmost = false;
                    RalsaTec.MainWindow.Window.GebeurtenissenWindows.Where(Parameter => Parameter.VoorzieningGroepIndex.Equals(VoorzieningGroepIndex) && Parameter.VoorzieningIndex.Equals(VoorzieningIndex)).FirstOrDefault().Focus();
                }
                else
                {
                    Gebeurtenissen Gebeurtenissen = new Gebeurtenissen(VoorzieningGroepIndex, VoorzieningIndex) { DataContext = ViewModel, Topmost = false };
                    RalsaTec.MainWindow.Window.GebeurtenissenWindows.Add(Gebeurtenissen);
                    Gebeurtenissen.Show();
                }
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/RalsaTec;component/controls/resultaattab.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            ((RalsaTec.ResultaatTab)(target)).Loaded += new System.Windows.RoutedEventHandler(this.ResultaatLoaded);
            ((RalsaTec.ResultaatTab)(target)).SizeChanged += new System.Windows.SizeChangedEventHandler(this.GrafiekenGrootteUpdaten);
            return;
            case 2:
            this.TijdstipSliderGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.SliderContainer = ((System.Windows.Controls.Grid)(target));
            return;
            case 4:
            this.TijdstipSlider = ((System.Windows.Controls.Slider)(target));
            this.TijdstipSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(this.TijdstipAanpassen);
            this.TijdstipSlider.MouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.TijdstipScroll);
            return;
            case 5:
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.InformatieOpenen);
            return;
            case 6:
            this.GrafiekenControl = ((System.Windows.Controls.TabControl)(target));
            this.GrafiekenControl.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.GrafiekenUpdaten);
            return;
            case 7:
            this.OverzichtTab = ((System.Windows.Controls.TabItem)(target));
            return;
            case 8:
            this.SysteemGrafiek = ((RalsaTec.SysteemGrafiek)(target));
            return;
            case 9:
            this.GebiedenTab = ((System.Windows.Controls.TabItem)(target));
            return;
            case 10:
            this.GebiedenGrafiek = ((RalsaTec.GebiedenGrafiek)(target));
            return;
            case 11:
            this.OppervlakTab = ((System.Windows.Controls.TabItem)(target));
            return;
            case 12:
            this.OppervlakkenGrafiek = ((RalsaTec.OppervlakkenGrafiek)(target));
            return;
            case 13:
            this.VoorzieningGroepTab = ((System.Windows.Controls.TabItem)(target));
            return;
            case 14:
            this.VoorzieningGroepenGrafiek = ((RalsaTec.VoorzieningGroepenGrafiek)(target));
            return;
            case 15:
            this.VoorzieningenSubGrafiek = ((RalsaTec.VoorzieningenGrafiek)(target));
            return;
            case 16:
            this.VoorzieningTab = ((System.Windows.Controls.TabItem)(target));
            return;
            case 17:
            this.VoorzieningenGrafiek = ((RalsaTec.VoorzieningenGrafiek)(target));
            return;
            case 18:
            this.VerloopTab = ((System.Windows.Controls.TabItem)(target));
            return;
            case 19:
            this.VerloopGrafiek = ((RalsaTec.VerloopGrafiek)(target));
            return;
            case 20:
            this.CumulatiefVerloopTab = ((System.Windows.Controls.TabItem)(target));
            return;
            case 21:
            this.CumulatiefVerloopGrafiek = ((RalsaTec.CumulatiefVerloopGrafiek)(target));
            return;
            case 22:
            this.WaterstandTab = ((System.Windows.Controls.TabItem)(target));
            return;
            case 23:
            this.WaterstandGrafiek = ((RalsaTec.WaterstandGrafiek)(target));
            return;
            case 24:
            this.WatervraagTab = ((System.Windows.Controls.TabItem)(target));
            return;
            case 25:
            this.WatervraagGrafiek = ((RalsaTec.WatervraagGrafiek)(target));
            return;
            case 26:
            this.LoopControl = ((System.Windows.Controls.TabControl)(target));
            this.LoopControl.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.LoopControlSelectie);
            return;
            case 27:
            this.Oppervlakken = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 28:
            this.Voorzieningen = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 29:
            this.OppervlakkenLeeg = ((System.Windows.Controls.Label)(target));
            return;
            case 30:
            this.OppervlakkenResultaatTabel = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 31:
            this.ResultaatControl = ((System.Windows.Controls.TabControl)(target));
            this.ResultaatControl.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ResultaatControlSelectie);
            return;
            case 32:
            this.VoorzieningGroepenLeeg = ((System.Windows.Controls.Label)(target));
            return;
            case 33:
            this.VoorzieningGroepResultaatTabel = ((System.Windows.Controls.DataGrid)(target));
            this.VoorzieningGroepResultaatTabel.SelectedCellsChanged += new System.Windows.Controls.SelectedCellsChangedEventHandler(this.VoorzieningGroepSelecteren);
            return;
            case 35:
            this.VoorzieningenLeeg = ((System.Windows.Controls.Label)(target));
            return;
            case 36:
            this.VoorzieningResultaatTabel = ((System.Windows.Controls.DataGrid)(target));
            this.VoorzieningResultaatTabel.SelectedCellsChanged += new System.Windows.Controls.SelectedCellsChangedEventHandler(this.VoorzieningSelecteren);
            return;
            case 38:
            this.MaximaTab = ((System.Windows.Controls.TabItem)(target));
            return;
            case 39:
            this.OppervlakkenMaxima = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 40:
            this.VoorzieningenMaxima = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 41:
            this.OppervlakkenMaximaLeeg = ((System.Windows.Controls.Label)(target));
            return;
            case 42:
            this.OppervlakkenMaximaTabel = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 43:
            this.MaximaControl = ((System.Windows.Controls.TabControl)(target));
            this.MaximaControl.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.MaximaControlSelectie);
            return;
            case 44:
            this.VoorzieningGroepenMaximaLeeg = ((System.Windows.Controls.Label)(target));
            return;
            case 45:
            this.VoorzieningGroepMaximaTabel = ((System.Windows.Controls.DataGrid)(target));
            this.VoorzieningGroepMaximaTabel.SelectedCellsChanged += new System.Windows.Controls.SelectedCellsChangedEventHandler(this.VoorzieningGroepMaximaSelecteren);
            return;
            case 46:
            this.VoorzieningenMaximaLeeg = ((System.Windows.Controls.Label)(target));
            return;
            case 47:
            this.VoorzieningMaximaTabel = ((System.Windows.Controls.DataGrid)(target));
            this.VoorzieningMaximaTabel.SelectedCellsChanged += new System.Windows.Controls.SelectedCellsChangedEventHandler(this.VoorzieningMaximaSelecteren);
            return;
            case 48:
            this.SchematiseringTab = ((System.Windows.Controls.TabItem)(target));
            return;
            case 49:
            this.SchematiseringCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 50:
            this.DoorsnedenTab = ((System.Windows.Controls.TabItem)(target));
            return;
            case 51:
            this.DoorsnedenControl = ((System.Windows.Controls.TabControl)(target));
            this.DoorsnedenControl.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.DoorsnedenTekenen);
            return;
            case 52:
            this.OverzichtNoordZuidCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 53:
            this.OverzichtOostWestCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 54:
            this.NoordZuidCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 55:
            this.OostWestCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 56:
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.StapgrootteAanpassen);
            return;
            case 57:
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.KWaardenExporteren);
            return;
            case 58:
            this.LocatieLeeg = ((System.Windows.Controls.Label)(target));
            return;
            case 59:
            this.LocatieContent = ((System.Windows.Controls.ContentControl)(target));
            return;
            case 60:
            this.LocatieOffline = ((System.Windows.Controls.Label)(target));
            return;
            }
            this._contentLoaded = true;
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 34:
            ((System.Windows.Style)(target)).Setters.Add(new System.Windows.EventSetter(System.Windows.Controls.Control.MouseDoubleClickEvent, new System.Windows.Input.MouseButtonEventHandler(this.GebeurtenissenOpenen)));
            break;
            case 37:
            ((System.Windows.Style)(target)).Setters.Add(new System.Windows.EventSetter(System.Windows.Controls.Control.MouseDoubleClickEvent, new System.Windows.Input.MouseButtonEventHandler(this.GebeurtenissenOpenen)));
            break;
            }
        }
    }
}
