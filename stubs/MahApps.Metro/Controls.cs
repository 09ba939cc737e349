// Stand-in for MahApps.Metro (not served by NuGet here): its controls and attached helper
// properties, with only the members that RalsaTec uses. Each control is the plain WPF control it
// extends: a tile is a button, a toggle switch a check box, a split button a combo box, a date-time
// picker a text box, a Metro tab control a tab control. The helper properties are kept on the
// element; without Metro styles nothing draws them.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MahApps.Metro.Controls
{
    /// <summary>A tile of the start screen: a button that shows its title while it has no other content.</summary>
    public class Tile : Button
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title), typeof(string), typeof(Tile), new PropertyMetadata(null, TitelGewijzigd));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        private static void TitelGewijzigd(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tegel = (Tile)d;
            if (tegel.Content == null || Equals(tegel.Content, e.OldValue))
            {
                tegel.Content = e.NewValue;
            }
        }
    }

    /// <summary>An on/off switch: a check box that also reports each change as IsCheckedChanged.</summary>
    public class ToggleSwitch : CheckBox
    {
        public event EventHandler IsCheckedChanged;

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            IsCheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            IsCheckedChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>A button with a list of choices: a combo box.</summary>
    public class SplitButton : ComboBox
    {
    }

    /// <summary>A tab control in Metro style: a tab control.</summary>
    public class MetroTabControl : TabControl
    {
    }

    /// <summary>How the time part of a DateTimePicker is shown.</summary>
    public enum TimePickerFormat
    {
        Long,
        Short
    }

    /// <summary>
    /// A date and time picker: a text box that shows its date with the time of day and takes a date
    /// and time typed in it on leaving, both in Culture when one is set. The format and the step of
    /// the time part are kept for a template to use.
    /// </summary>
    public class DateTimePicker : TextBox
    {
        public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register(
            nameof(SelectedDate), typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, DatumGewijzigd));

        public static readonly DependencyProperty CultureProperty = DependencyProperty.Register(
            nameof(Culture), typeof(CultureInfo), typeof(DateTimePicker), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedTimeFormatProperty = DependencyProperty.Register(
            nameof(SelectedTimeFormat), typeof(TimePickerFormat), typeof(DateTimePicker), new PropertyMetadata(TimePickerFormat.Long));

        public static readonly DependencyProperty TimeIntervalProperty = DependencyProperty.Register(
            nameof(TimeInterval), typeof(TimeSpan), typeof(DateTimePicker), new PropertyMetadata(TimeSpan.FromMinutes(1)));

        public CultureInfo Culture
        {
            get { return (CultureInfo)GetValue(CultureProperty); }
            set { SetValue(CultureProperty, value); }
        }

        public TimePickerFormat SelectedTimeFormat
        {
            get { return (TimePickerFormat)GetValue(SelectedTimeFormatProperty); }
            set { SetValue(SelectedTimeFormatProperty, value); }
        }

        public TimeSpan TimeInterval
        {
            get { return (TimeSpan)GetValue(TimeIntervalProperty); }
            set { SetValue(TimeIntervalProperty, value); }
        }

        public event EventHandler SelectedDateChanged;

        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        private static void DatumGewijzigd(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var kiezer = (DateTimePicker)d;
            kiezer.Text = kiezer.SelectedDate?.ToString("g", kiezer.Culture);
            kiezer.SelectedDateChanged?.Invoke(kiezer, EventArgs.Empty);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            if (DateTime.TryParse(Text, Culture, DateTimeStyles.None, out DateTime datum))
            {
                SetCurrentValue(SelectedDateProperty, datum);
            }
            Text = SelectedDate?.ToString("g", Culture);
            base.OnLostFocus(e);
        }
    }

    /// <summary>Attached properties of headered controls (tab items).</summary>
    public static class ControlsHelper
    {
        public static readonly DependencyProperty HeaderFontSizeProperty = DependencyProperty.RegisterAttached(
            "HeaderFontSize", typeof(double), typeof(ControlsHelper), new FrameworkPropertyMetadata(SystemFonts.MessageFontSize));

        public static double GetHeaderFontSize(UIElement element) => (double)element.GetValue(HeaderFontSizeProperty);

        public static void SetHeaderFontSize(UIElement element, double value) => element.SetValue(HeaderFontSizeProperty, value);
    }

    /// <summary>Attached properties of text boxes.</summary>
    public static class TextBoxHelper
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.RegisterAttached(
            "Watermark", typeof(string), typeof(TextBoxHelper), new PropertyMetadata(string.Empty));

        public static string GetWatermark(DependencyObject element) => (string)element.GetValue(WatermarkProperty);

        public static void SetWatermark(DependencyObject element, string value) => element.SetValue(WatermarkProperty, value);
    }

    /// <summary>Attached properties of group boxes.</summary>
    public static class GroupBoxHelper
    {
        public static readonly DependencyProperty HeaderForegroundProperty = DependencyProperty.RegisterAttached(
            "HeaderForeground", typeof(Brush), typeof(GroupBoxHelper), new PropertyMetadata(null));

        public static Brush GetHeaderForeground(UIElement element) => (Brush)element.GetValue(HeaderForegroundProperty);

        public static void SetHeaderForeground(UIElement element, Brush value) => element.SetValue(HeaderForegroundProperty, value);
    }
}
