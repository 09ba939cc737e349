using System.Globalization;

namespace perceel
{
    /// <summary>
    /// Fixed calendar tables, the decimal separator and the standard evaporation and usage
    /// profiles. All tables are static and writable; an instance only serves Utilities.Initialize.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Ascending reference years; Dagvdweek searches entries 1..20 for the first year above
        /// the date and steps from the entry before it.
        /// </summary>
        public static int[] naam_dag_jaartal = { 1901, 1910, 1920, 1930, 1940, 1950, 1960, 1970, 1980, 1990, 2000, 2010, 2020, 2030, 2040, 2050, 2060, 2070, 2080, 2090, 2100 };

        /// <summary>
        /// Weekday of 1 January of each reference year, Monday = 0.
        /// </summary>
        public static int[] naam_dag_jaar = { 1, 5, 3, 2, 0, 6, 4, 3, 1, 0, 5, 4, 2, 1, 6, 5, 3, 2, 0, 6, 4 };

        /// <summary>
        /// Weekday offset of the first of each month from 1 January, in a common and a leap year.
        /// </summary>
        public static int[] begin_dag_maand = { 0, 3, 3, 6, 1, 4, 6, 2, 5, 0, 3, 5 };
        public static int[] begin_dag_maand_s = { 0, 3, 4, 0, 2, 5, 0, 3, 6, 1, 4, 6 };

        public static string[] naam_dag = { "maandag", "dinsdag", "woensdag", "donderdag", "vrijdag", "zaterdag", "zondag" };

        /// <summary>
        /// Days per month at indices 1..12; index 0 is 0.
        /// </summary>
        public static int[] dag_maand = { 0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

        public static string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

        /// <summary>
        /// Month names at indices 1..12; index 0 names the factor entry of an evaporation file.
        /// </summary>
        public static string[] naam_maand = { "factor", "januari", "februari", "maart", "april", "mei", "juni", "juli", "augustus", "september", "oktober", "november", "december" };

        /// <summary>
        /// Monthly evaporation: index 0 the factor, 1..12 the month totals in mm.
        /// </summary>
        public static double[] verd_mnd = { 1.0, 6, 13, 33, 56, 82, 90, 92, 77, 46, 24, 9, 5 };
        public static double[] verd_mnd_std = { 1.0, 6, 13, 33, 56, 82, 90, 92, 77, 46, 24, 9, 5 };

        /// <summary>
        /// Standard usage profiles in percent: share of the daily use per hour (sums to 100), and
        /// the weight of each weekday and month (100 is average).
        /// </summary>
        public static int[] verbruik_dag_std = { 1, 1, 1, 1, 1, 2, 6, 9, 7, 5, 4, 4, 4, 4, 4, 4, 4, 5, 7, 8, 7, 5, 3, 3 };
        public static int[] verbruik_week_std = { 100, 100, 100, 100, 100, 100, 100 };
        public static int[] verbruik_maand_std = { 90, 90, 95, 100, 105, 110, 115, 115, 105, 95, 90, 90 };

        public Settings()
        {
        }
    }
}
