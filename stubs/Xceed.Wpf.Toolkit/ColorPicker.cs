// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit, not served by NuGet here): its
// colour picker, with only the members that RalsaTec uses: a button in the selected colour that
// opens the Windows colour dialog.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>Which part of the picker opens first: the palette or the colour canvas.</summary>
    public enum ColorMode
    {
        ColorCanvas = 1
    }

    /// <summary>
    /// A button in the selected colour. A click opens the colour dialog, fully open in ColorCanvas
    /// mode; without the alpha channel the chosen colour is opaque, with it the old opacity stays.
    /// </summary>
    public class ColorPicker : Button
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            nameof(SelectedColor), typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, KleurGewijzigd));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(SelectedColorChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color?>), typeof(ColorPicker));

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        public ColorMode ColorMode { get; set; }

        public bool UsingAlphaChannel { get; set; } = true;

        /// <summary>Whether the drop-down arrow is shown; this button has none.</summary>
        public bool ShowDropDownButton { get; set; } = true;

        /// <summary>Whether the palette offers the canvas; the dialog always can.</summary>
        public bool ShowAdvancedButton { get; set; } = true;

        /// <summary>Whether the colour's name is shown beside it; this button shows the colour only.</summary>
        public bool DisplayColorAndName { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            var oud = SelectedColor ?? Colors.Black;
            using (var dialoog = new System.Windows.Forms.ColorDialog
            {
                Color = System.Drawing.Color.FromArgb(oud.R, oud.G, oud.B),
                FullOpen = ColorMode == ColorMode.ColorCanvas
            })
            {
                if (dialoog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    SelectedColor = Color.FromArgb(UsingAlphaChannel ? oud.A : (byte)255, dialoog.Color.R, dialoog.Color.G, dialoog.Color.B);
                }
            }
        }

        private static void KleurGewijzigd(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var kiezer = (ColorPicker)d;
            var nieuw = (Color?)e.NewValue;
            kiezer.Background = nieuw.HasValue ? new SolidColorBrush(nieuw.Value) : null;
            kiezer.RaiseEvent(new RoutedPropertyChangedEventArgs<Color?>((Color?)e.OldValue, nieuw, SelectedColorChangedEvent));
        }
    }
}
