namespace DalveNex
{
    /// <summary>
    /// Fixed calendar tables. All tables are static and writable; an instance only serves
    /// Utilities.Initialize.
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

        public Settings()
        {
        }
    }
}
