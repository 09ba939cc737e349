/*
 * WPF binding converters that turn bound values into visibility, brushes, margins, dates as
 * minutes, and header or tooltip text for charts, radar cells and tabs. The classes share no
 * state; each multi-value converter reads its inputs by position, so the order of bindings in the
 * markup decides what every index means. Most inputs go through ToString and TryParse, so
 * unreadable input becomes 0, false or a default DateTime instead of an error. Several converters
 * compare ToString with "{DependencyProperty.UnsetValue}" to find bindings that have not yet
 * produced a value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Controls;
using System.Xml.Schema;
using System.Collections.ObjectModel;

namespace RalsaTec
{
    public class BoolVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// The value is parsed from its text, so a bool or the strings "True" or "true" give
        /// Visible. Any other text, or text that fails to parse, leaves the Collapsed default.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool Visible;
            Visibility Zichtbaarheid = Visibility.Collapsed;

            bool.TryParse(value.ToString(),  out Visible);




            if (Visible == true)
            {
                Zichtbaarheid = Visibility.Visible;
            }

            

            return Zichtbaarheid;

        }

        /// <summary>
        /// Only Visibility.Visible maps back to true; both Hidden and Collapsed give false.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool zichtbaar = false;
            if (((Visibility)value).Equals(Visibility.Visible))
                zichtbaar = true;

            return zichtbaar;
        }
    }

    public class ColorBrushConverter : IValueConverter
    {
        /// <summary>
        /// The bound value must be a Color. Each call wraps it in a new SolidColorBrush.
        /// </summary>
        public object Convert(object values, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush Brush = new SolidColorBrush((Color)values);
            return Brush;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class DatumMinuutConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is the text to show, values[1] a DateTime and values[2] an offset in minutes.
        /// </summary>
        public object Convert(object[] values, Type targetType,
        object parameter, CultureInfo culture)
        {
            // An unset date binding has no DateTime to cast, so the text passes through unchanged.
            if (!values[1].ToString().Equals("{DependencyProperty.UnsetValue}"))
            {
                DateTime Datum = (DateTime)values[1];
                double Offset;

                // If the offset cannot be parsed it stays 0, and the date itself is appended
                // without a shift.
                double.TryParse(values[2].ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Offset);

                // An offset of exactly -1 means no date suffix. Otherwise, an offset of 90 adds
                // one and a half hours, and the result is shown as "text [yyyyMMdd HH:mm]".
                if (!Offset.Equals(-1))
                {
                    return values[0] + " [" + Datum.AddMinutes(Offset).ToString("yyyyMMdd HH:mm") + "]";
                }
                else
                {
                    return values[0];
                }
            }
            else
            {
                return values[0];
            }
        }

        public Object[] ConvertBack(object value,
                   Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class IntDatumConverter : IValueConverter
    {
        /// <summary>
        /// The result is the number of minutes between DateTime's default value (midnight at the
        /// start of year 1, tick 0) and the parsed date.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime datum0;

            datum0 = new DateTime();
            DateTime datum;
            datum = new DateTime();

            // Parsing uses the current culture. On failure datum keeps its default, so the result
            // is 0 minutes.
            DateTime.TryParse(value.ToString(), out datum);

            double minuten = new TimeSpan(datum.Ticks - datum0.Ticks).TotalMinutes;

            return minuten;
        }

        /// <summary>
        /// This is the inverse of Convert: the minutes are added to the same year-1 base, so 1440
        /// gives midnight at the start of the second day of year 1. Unparsable input gives the base
        /// date itself.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double minuten;

            double.TryParse(value.ToString(),  System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out minuten);

            DateTime datum;
            datum = new DateTime();


            DateTime resultaat = datum.AddMinutes(minuten);

            return resultaat;
        }
    }

    public class MarginConverter : IValueConverter
    {
        /// <summary>
        /// Returns the bound number minus 20. Input that cannot be parsed counts as 0, so the
        /// result is -20.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double d;
            double.TryParse(value.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d);

            return d - 20;

        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class MeetwaardenLozingConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is a horizontal chart position, values[1] the chart information with its date
        /// lines, and values[2] the project. The result is a fixed title, plus the discharge in
        /// effect at that position.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)

        {

            double PositieX;
            string result = "meetwaarden grafiek";
            // Commas are turned into periods so that a position written with a decimal comma still
            // parses under the invariant culture.
            double.TryParse(values[0].ToString().Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out PositieX);

            if (values[1] != null)
            {
                MeetwaardenGrafiekInformatie Informatie = (MeetwaardenGrafiekInformatie)values[1];
                Project Project = (Project)values[2];

                if (Informatie != null && Project != null)
                {
                    // Takes the last date line, in collection order, whose Positie is at or left
                    // of X. This is the nearest one only when DatumLijnen is sorted by ascending
                    // Positie.
                    DatumLijn Datumlijn = Informatie.DatumLijnen.Where(Parameter => Parameter.Positie <= PositieX).LastOrDefault();

                    if (Datumlijn != null)
                    {
                        // Each unit of distance past the date line counts as one minute. A line at
                        // Positie 100 and X = 130 give that line's Datum plus 30 minutes.
                        DateTime HuidigeDatum = Datumlijn.Datum.AddMinutes(PositieX - Datumlijn.Positie);

                        // The last discharge in list order dated at or before that moment is
                        // appended as "(Code - Omschrijving)". The same filter is evaluated again
                        // to read each field.
                        if (Project.Lozingen.Where(Parameter => Parameter.Datum <= HuidigeDatum).Count() > 0)
                        {
                            result += " (";

                            result += Project.Lozingen.Where(Parameter => Parameter.Datum <= HuidigeDatum).LastOrDefault().Code + " - " + Project.Lozingen.Where(Parameter => Parameter.Datum <= HuidigeDatum).LastOrDefault().Omschrijving;

                            result += ")";
                        }
                    }
                }
            }

            return result;



        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {

            throw new NotImplementedException();
        }
    }

    public class OverlastConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns true only when values[0] parses to exactly 1 and values[1] is greater than
        /// values[2] after both are rounded to two decimals.
        /// </summary>
        public object Convert(object[] values, Type targetType,
        object parameter, CultureInfo culture)
        {
            if (values[0] != null && values[1] != null && !values[1].ToString().Equals("{DependencyProperty.UnsetValue}"))
            {
                double RadarVisible;
                double ValueB;
                double ValueA;

                double.TryParse(values[0].ToString().Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out RadarVisible);
                double.TryParse(values[1].ToString().Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out ValueB);
                double.TryParse(values[2].ToString().Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out ValueA);

                // Rounding first means close values count as equal. B = 2.004 and A = 2.001 both
                // become 2.00, so the result is false.
                if (RadarVisible.Equals(1) && Math.Round(ValueB, 2) > Math.Round(ValueA, 2))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public Object[] ConvertBack(object value,
                   Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class OverzichtAsConverter : IMultiValueConverter
    {
        /// <summary>
        /// Concatenates the non-null values in order. A value that parses as an integer is treated
        /// as an axis code instead of text.
        /// </summary>
        public object Convert(object[] values, Type targetType,
        object parameter, CultureInfo culture)
                {
            int AS = 0;

            string Tekst = string.Empty;

            foreach (object value in values)
            {

                if (value != null)
                {
                    // AS is overwritten by each value, so each code is handled on its own. Text
                    // that happens to be numeric is also treated as a code.
                    if (int.TryParse(value.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out AS))
                    {
                        // Negative codes add nothing. Codes other than 0 and 1 still add an empty
                        // " (as: )". For example, {"Neerslag", 1} gives "Neerslag (as: maximum
                        // alle buien)".
                        if (AS >= 0)
                        {
                            Tekst += " (as: ";

                            switch (AS)
                            {
                                case 0:
                                    Tekst += "maximum bui";
                                    break;
                                case 1:
                                    Tekst += "maximum alle buien";
                                    break;


                            }

                            Tekst += ")";


                        }
                    }
                    else
                    {
                        Tekst += value.ToString();
                    }
                }


            }

            return Tekst;
        }

        public Object[] ConvertBack(object value,
                   Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ProefHeaderConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is a start date, values[1] a duration in minutes and values[2] a collection of
        /// Lozing. The header reads "start - end", followed by the codes of any discharges inside
        /// that window.
        /// </summary>
        public object Convert(object[] values, Type targetType,
        object parameter, CultureInfo culture)
        {
            string Tekst = string.Empty;

            if (
            values[0] != null && values[1] != null
            ) {
                // values[2] is also checked against the unset marker before it is cast to the
                // collection.
                if(
                !values[0].ToString().Equals("{DependencyProperty.UnsetValue}") && !values[1].ToString().Equals("{DependencyProperty.UnsetValue}") && !values[2].ToString().Equals("{DependencyProperty.UnsetValue}")) {

                    DateTime _datum;
                    double _duur;

                    // The date is parsed with the current culture. On failure it stays at
                    // DateTime's default, and the duration stays 0.
                    DateTime.TryParse(values[0].ToString(), out _datum);
                    double.TryParse(values[1].ToString(), out _duur);

                    ObservableCollection<Lozing> lozingen = (ObservableCollection<Lozing>)values[2];


                    Tekst += _datum.ToString("yyyyMMdd HH:mm") + " - " + _datum.AddMinutes(_duur).ToString("yyyyMMdd HH:mm");

                    // The window includes both ends. With a 60-minute duration, discharges "ab" at
                    // start+10 and "cd" at start+60 give " [AB, CD]". The brackets are added only
                    // when at least one discharge matches.
                    if (lozingen.Where(Parameter => Parameter.Datum >= _datum && Parameter.Datum <= _datum.AddMinutes(_duur)).Count() > 0)
                    {
                        Tekst += " [";
                    }
                    int i = 0;
                    foreach (Lozing item in lozingen.Where(Parameter => Parameter.Datum >= _datum && Parameter.Datum <= _datum.AddMinutes(_duur)))
                    {
                        // The counter puts ", " before every code except the first.
                        if(!i.Equals(0))
                        {
                            Tekst += ", ";
                        }

                        Tekst += item.Code.ToUpper();

                        i++;
                    }
                    if (lozingen.Where(Parameter => Parameter.Datum >= _datum && Parameter.Datum <= _datum.AddMinutes(_duur)).Count() > 0)
                    {
                        Tekst += "]";
                    }



                }

            }

    

       

            return Tekst;
        }

        public Object[] ConvertBack(object value,
                   Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class RadarKleurConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] selects the radar type, values[1] the column, values[2] a list of brushes, and
        /// values[3 + type] the list of radar values for that type.
        /// </summary>
        public object Convert(object[] values, Type targetType,
        object parameter, CultureInfo culture)
        {

            int RadarSoort;
            int Kolom;
            

            int.TryParse(values[0].ToString(), out RadarSoort);
            int.TryParse(values[1].ToString(), out Kolom);

            List<SolidColorBrush> Kleuren = values[2] as List<SolidColorBrush>;


            // The radar list sits three places after the type index because the brush list takes
            // slot 2. An unparsable type counts as 0.
            List<double> Radar = values[RadarSoort + 3] as List<double>;


            double WaardeInMMH = Radar[Kolom];

            // The raw value is divided by 10000 and then multiplied by a factor for the type: 12
            // for type 0, 6 for type 1, 1 for type 2. Other types keep the divided value.
            WaardeInMMH /= 10000;

            if (RadarSoort.Equals(0))
            {
                WaardeInMMH *= 12;
            }
            else if (RadarSoort.Equals(1))
            {
                WaardeInMMH *= 6;
            }
            else if (RadarSoort.Equals(2))
            {
                WaardeInMMH *= 1;
            }


            int VormNummer = -1;


            // The thresholds are strict and are checked from high to low. A raw 500000 of type 0
            // becomes 50 × 12 = 600, which is above 180, so colour 12 is used. A raw 30000 of type
            // 1 becomes 3 × 6 = 18, which falls in the (0, 20] band, so colour 0 is used.
            if (WaardeInMMH > 180)
            {
                VormNummer = 12;
            }
            else if (WaardeInMMH > 150)
            {
                VormNummer = 11;
            }
            else if (WaardeInMMH > 120)
            {
                VormNummer = 10;
            }
            else if (WaardeInMMH > 100)
            {
                VormNummer = 9;
            }
            else if (WaardeInMMH > 90)
            {
                VormNummer = 8;
            }
            else if (WaardeInMMH > 80)
            {
                VormNummer = 7;
            }
            else if (WaardeInMMH > 70)
            {
                VormNummer = 6;
            }
            else if (WaardeInMMH > 60)
            {
                VormNummer = 5;
            }
            else if (WaardeInMMH > 50)
            {
                VormNummer = 4;
            }
            else if (WaardeInMMH > 40)
            {
                VormNummer = 3;
            }
            else if (WaardeInMMH > 30)
            {
                VormNummer = 2;
            }
            else if (WaardeInMMH > 20)
            {
                VormNummer = 1;
            }
            else if (WaardeInMMH > 0)
            {
                VormNummer = 0;
            }


            // The brush list needs at least 13 entries to cover index 12. Values of zero or below
            // get a transparent brush, because alpha 00 makes the white invisible.
            if (VormNummer > -1)
            {
                return Kleuren[VormNummer];
            }
            else
            {
                return (Brush)new BrushConverter().ConvertFrom("#00FFFFFF");
            }



            
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    public class RadarToolTipConverter : IMultiValueConverter
    {
        /// <summary>
        /// Same scaling as the colour converter, but here the radar list is read from values[2 +
        /// type], because this binding has no brush slot.
        /// </summary>
        public object Convert(object[] values, Type targetType,
        object parameter, CultureInfo culture)
        {

            int RadarSoort;
            int Kolom;


            int.TryParse(values[0].ToString(), out RadarSoort);
            int.TryParse(values[1].ToString(), out Kolom);

            List<double> Radar = values[RadarSoort + 2] as List<double>;

            double WaardeInMMH = Radar[Kolom] / 10000;

            string Tekst = string.Empty;

            // Types 0, 1 and 2 are scaled to a rate and labelled "mm/h". Any other type keeps the
            // divided value and is labelled "mm". "F" formats the number with the current
            // culture's default number of decimals.
            if (RadarSoort.Equals(0))
            {
                WaardeInMMH *= 12;

                Tekst = WaardeInMMH.ToString("F") + " mm/h";
            }
            else if (RadarSoort.Equals(1))
            {
                WaardeInMMH *= 6;
                Tekst = WaardeInMMH.ToString("F") + " mm/h";

            }
            else if (RadarSoort.Equals(2))
            {
                WaardeInMMH *= 1;
                Tekst = WaardeInMMH.ToString("F") + " mm/h";
            }
            else
            {
                Tekst = WaardeInMMH.ToString("F") + " mm";
            }

            return Tekst;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    public class RadarVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// The radar type in values[0] decides which later slots are read. Types other than 0, 1
        /// and 2 stay Collapsed.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility Zichtbaar = Visibility.Collapsed;

            int RadarSoort;

            int.TryParse(values[0].ToString(), out RadarSoort);


            if (RadarSoort.Equals(0))
            {
                bool RadarZichtbaar;

                bool.TryParse(values[1].ToString(), out RadarZichtbaar);

                double RadarWaarde;

                double.TryParse(values[2].ToString().Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out RadarWaarde);

                int Index;

                int.TryParse(values[3].ToString(), out Index);


                // For type 0 the cell shows only when its flag is true and the value in values[2]
                // is strictly greater than the index in values[3]. A value of 3 shows indexes 0 to
                // 2.
                if (RadarZichtbaar)
                {

                    if (RadarWaarde > Index)
                    {
                        Zichtbaar = Visibility.Visible;
                    }
                } 

            }
            else if (RadarSoort.Equals(1))
            {
                // Types 1 and 2 depend only on their own flags, at values[4] and values[5].
                bool RadarZichtbaar;

                bool.TryParse(values[4].ToString(), out RadarZichtbaar);

                if (RadarZichtbaar)
                {
                    Zichtbaar = Visibility.Visible;
                }                    
            }
            else if (RadarSoort.Equals(2))
            {
                bool RadarZichtbaar;

                bool.TryParse(values[5].ToString(), out RadarZichtbaar);

                if (RadarZichtbaar)
                {
                    Zichtbaar = Visibility.Visible;
                }
            }



            return Zichtbaar;
        }

        public Object[] ConvertBack(object value,
                   Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {

            throw new NotImplementedException();
        }
    }
    public class RandConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] and values[1] are thickness strings of four numbers separated by commas: left,
        /// top, right, bottom. values[2] is a visibility flag.
        /// </summary>
        public object Convert(object[] values, Type targetType,
        object parameter, CultureInfo culture)
        {

            // Because the split is on commas, decimals in these strings must use a period. Each
            // string needs four parts for the indexing below.
            string[] RandGrafiek = values[0].ToString().Split(',');
            string[] Regen = values[1].ToString().Split(',');


            double RandGrafiekLeft;
            double RandGrafiekTop;
            double RandGrafiekRight;
            double RandGrafiekBottom;

            double RegenLeft;
            double RegenTop;
            double RegenRight;
            double RegenBottom;


            double.TryParse(RandGrafiek[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out RandGrafiekLeft);
            double.TryParse(RandGrafiek[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out RandGrafiekTop);
            double.TryParse(RandGrafiek[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out RandGrafiekRight);
            double.TryParse(RandGrafiek[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out RandGrafiekBottom);


            double.TryParse(Regen[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out RegenLeft);
            double.TryParse(Regen[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out RegenTop);
            double.TryParse(Regen[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out RegenRight);
            double.TryParse(Regen[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out RegenBottom);

            bool Visible;

            bool.TryParse(values[2].ToString(), out Visible);

            // The result starts as the chart border. When the rain part is visible, each side
            // takes the larger of the two values. For example, "10,5,10,5" and "40,0,10,20" give
            // 40,5,10,20.
            Thickness result = new Thickness(RandGrafiekLeft, RandGrafiekTop,RandGrafiekRight, RandGrafiekBottom);

            if (Visible)
            {
                if (RegenLeft > RandGrafiekLeft)
                {
                    result.Left = RegenLeft;
                }

                if (RegenRight > RandGrafiekRight)
                {
                    result.Right = RegenRight;
                }

                if (RegenTop > RandGrafiekTop)
                {
                    result.Top = RegenTop;
                }

                if (RegenBottom > RandGrafiekBottom)
                {
                    result.Bottom = RegenBottom;
                }
            }
   





            return result;
        }

        public Object[] ConvertBack(object value,
                   Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ReeksTabHeaderConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] must be a NeerslagReeks, or the result is empty. values[1] and values[2] are
        /// an optional start and end date.
        /// </summary>
        public object Convert(object[] values, Type targetType,
        object parameter, CultureInfo culture)
        {
            string Tekst = string.Empty;
            if(values[0] is NeerslagReeks)
            {
                // The ID is upper-cased, and each underscore is doubled so that WPF does not read
                // it as an access-key marker where access keys are recognised.
                Tekst += (values[0] as NeerslagReeks).ID.ToUpper().Replace("_", "__");
                // The "as DateTime?" cast gives null for anything that is not a DateTime, so the
                // date range "[yyyyMMdd-yyyyMMdd]" is added only when both bounds are real dates.
                if ((values[1] as DateTime?).HasValue && (values[2] as DateTime?).HasValue)
                {
                    Tekst += " [" + (values[1] as DateTime?).Value.ToString("yyyyMMdd") + "-" + (values[2] as DateTime?).Value.ToString("yyyyMMdd") + "]";
                }
              
            }





            return Tekst;
        }

        public Object[] ConvertBack(object value,
                   Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {

            throw new NotImplementedException();
        }
    }

    public class SimulatieVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is a simulation flag and values[1] a project. Anything other than a true flag
        /// leaves the result Collapsed.
        /// </summary>
        public object Convert(object[] values, Type targetType,
        object parameter, CultureInfo culture)
        {
            Visibility Zichtbaarheid = Visibility.Collapsed;
            bool Simulatie;

            bool.TryParse(values[0].ToString(), out Simulatie);


            if (Simulatie)
            {
                Project Project = values[1] as Project;

                // With a project and exactly three values, a line number in values[2] above 0
                // makes the element visible.
                if (Project != null) {

     
                    
                    
                if (values.Count().Equals(3))
                {
                    int HLine;

                    int.TryParse(values[2].ToString(), out HLine);

                    if(HLine > 0)
                    {
                        Zichtbaarheid = Visibility.Visible;
                    }
                    else
                    {
                        Zichtbaarheid = Visibility.Collapsed;
                    }
                }

                }
                else if (values.Count() > 3)
                {
                    bool BeeldSimulatie;

                    if (bool.TryParse(values[3].ToString(), out BeeldSimulatie))
                    {
                        if (BeeldSimulatie)
                        {
                            Zichtbaarheid = Visibility.Visible;
                        }
                        else
                        {
                            Zichtbaarheid = Visibility.Collapsed;
                        }
                    }
                }

            }



            return Zichtbaarheid;
        }

        public Object[] ConvertBack(object value,
                   Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {

            throw new NotImplementedException();
        }
    }

    
}
