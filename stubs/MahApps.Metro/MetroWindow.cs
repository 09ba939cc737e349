// Stand-in for MahApps.Metro (not served by NuGet here): MetroWindow, its window commands and its
// flyouts, with only the members that RalsaTec uses. A MetroWindow is a plain WPF Window whose
// template shows the right window commands above the content and the flyouts over it; there are no
// Metro styles or animations.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using MahApps.Metro.Controls.Dialogs;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/controls", "Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A Window with flyouts, right window commands and the settings that its dialogs take.
    /// </summary>
    public class MetroWindow : Window
    {
        public static readonly DependencyProperty FlyoutsProperty = DependencyProperty.Register(
            nameof(Flyouts), typeof(FlyoutsControl), typeof(MetroWindow), new PropertyMetadata(null, LogischKindGewijzigd));

        public static readonly DependencyProperty RightWindowCommandsProperty = DependencyProperty.Register(
            nameof(RightWindowCommands), typeof(WindowCommands), typeof(MetroWindow), new PropertyMetadata(null, LogischKindGewijzigd));

        private static readonly ControlTemplate Sjabloon = MaakSjabloon();

        public MetroWindow()
        {
            MetroDialogOptions = new MetroDialogSettings();
            Template = Sjabloon;
        }

        /// <summary>The settings that the dialogs of this window start from.</summary>
        public MetroDialogSettings MetroDialogOptions { get; set; }

        /// <summary>The flyouts, shown over the content.</summary>
        public FlyoutsControl Flyouts
        {
            get { return (FlyoutsControl)GetValue(FlyoutsProperty); }
            set { SetValue(FlyoutsProperty, value); }
        }

        /// <summary>The commands shown at the right, above the content.</summary>
        public WindowCommands RightWindowCommands
        {
            get { return (WindowCommands)GetValue(RightWindowCommandsProperty); }
            set { SetValue(RightWindowCommandsProperty, value); }
        }

        /// <summary>
        /// Flyouts and window commands are logical children of the window (their Parent is the
        /// window), while the template shows them.
        /// </summary>
        private static void LogischKindGewijzigd(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var venster = (MetroWindow)d;
            if (e.OldValue != null) venster.RemoveLogicalChild(e.OldValue);
            if (e.NewValue != null) venster.AddLogicalChild(e.NewValue);
        }

        /// <summary>
        /// Border and adorner layer as in Window's own template; inside, the window commands docked
        /// at the top right and, below them, the content with the flyouts over it.
        /// </summary>
        private static ControlTemplate MaakSjabloon()
        {
            var rand = new FrameworkElementFactory(typeof(Border));
            rand.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            rand.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            rand.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            var laag = new FrameworkElementFactory(typeof(AdornerDecorator));
            var paneel = new FrameworkElementFactory(typeof(DockPanel));
            var commandos = new FrameworkElementFactory(typeof(ContentPresenter));
            commandos.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(RightWindowCommandsProperty));
            commandos.SetValue(DockPanel.DockProperty, Dock.Top);
            commandos.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
            paneel.AppendChild(commandos);
            var raster = new FrameworkElementFactory(typeof(Grid));
            raster.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            var flyouts = new FrameworkElementFactory(typeof(ContentPresenter));
            flyouts.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(FlyoutsProperty));
            raster.AppendChild(flyouts);
            paneel.AppendChild(raster);
            laag.AppendChild(paneel);
            rand.AppendChild(laag);
            return new ControlTemplate(typeof(MetroWindow)) { VisualTree = rand };
        }
    }

    /// <summary>Buttons and other items in a row at the top right of a MetroWindow.</summary>
    public class WindowCommands : ItemsControl
    {
        static WindowCommands()
        {
            var rij = new FrameworkElementFactory(typeof(StackPanel));
            rij.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            ItemsPanelProperty.OverrideMetadata(typeof(WindowCommands), new FrameworkPropertyMetadata(new ItemsPanelTemplate(rij)));
        }
    }

    /// <summary>The flyouts of a MetroWindow, all in one cell over the window's content.</summary>
    public class FlyoutsControl : ItemsControl
    {
        static FlyoutsControl()
        {
            ItemsPanelProperty.OverrideMetadata(typeof(FlyoutsControl),
                new FrameworkPropertyMetadata(new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Grid)))));
        }
    }

    /// <summary>
    /// A panel at the right of the window that is shown while IsOpen is true. ClosingFinished is
    /// raised when it has been hidden.
    /// </summary>
    public class Flyout : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(Flyout), new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsOpenGewijzigd));

        public static readonly RoutedEvent ClosingFinishedEvent = EventManager.RegisterRoutedEvent(
            nameof(ClosingFinished), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Flyout));

        public Flyout()
        {
            Visibility = Visibility.Collapsed;
            HorizontalAlignment = HorizontalAlignment.Right;
            SetResourceReference(BackgroundProperty, SystemColors.WindowBrushKey);
            var rand = new FrameworkElementFactory(typeof(Border));
            rand.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            rand.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            Template = new ControlTemplate(typeof(Flyout)) { VisualTree = rand };
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public event RoutedEventHandler ClosingFinished
        {
            add { AddHandler(ClosingFinishedEvent, value); }
            remove { RemoveHandler(ClosingFinishedEvent, value); }
        }

        private static void IsOpenGewijzigd(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var flyout = (Flyout)d;
            flyout.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            if (!(bool)e.NewValue) flyout.RaiseEvent(new RoutedEventArgs(ClosingFinishedEvent, flyout));
        }
    }
}
