/*
 * Provides static helpers: a factory that returns a new Settings, a weekday and day-of-year
 * calculation for an eight-digit date string, and two writers that add one line of text to a file.
 * Dagvdweek takes all its calendar data from static Settings tables (naam_dag_jaartal,
 * naam_dag_jaar, begin_dag_maand, begin_dag_maand_s, dag_maand and naam_dag). It returns its
 * results through out parameters, which stay at 0, an empty string and -1 whenever it stops early.
 */
using System;
using System.IO;

namespace DalveNex
{
    public class Utilities
    {
        public static Settings Initialize()
        {
            return new Settings();
        }
        /// <summary>
        /// Reads dat as century, two-digit year, month and day in fixed positions, as in 20240314;
        /// any input shorter than the positions it reaches makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static void Dagvdweek(string dat, out int dag_tel, out string dag, out int dag_nr)
        {
            string getal = "";
            bool is_getal = false;
            int eeuw = 0;
            int jaar = 0;
            int maand = 0;
            int dag_m = 0;
            int getalt = -1;
            // Preset so that every early return leaves the caller with these values.
            dag_tel = 0;
            dag = "";
            dag_nr = -1;
            if (dat.Substring(0, 2) == "19")
                eeuw = 1900;
            if (dat.Substring(0, 2) == "20")
                eeuw = 2000;
            if (eeuw == 0)     // geldige eeuw opgegeven??? NEEN :     terug
                return;
            getal = dat.Substring(2, 2);
            is_getal = Int32.TryParse(getal, out getalt);
            if (is_getal)
            {
                jaar = getalt;
                if (is_getal)
                {
                    is_getal = false;
                    getal = dat.Substring(4, 2);     // geldige maand opgegeven??? JA : maand instellen
                    is_getal = Int32.TryParse(getal, out getalt);
                    if (is_getal)
                        maand = getalt;
                    if (is_getal)
                    {
                        is_getal = false;
                        getal = dat.Substring(6, 2);     // geldige dag opgegeven??? JA : dag instellen
                        is_getal = Int32.TryParse(getal, out getalt);
                        if (is_getal)
                            dag_m = getalt;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
            int jaart = eeuw + jaar;
            bool gev = false;
            int i = -1;
            // Takes the first table entry from index 1 upward whose year is greater than jaart and
            // uses the entry before it as the base year. Because the search starts at 1, i - 1 is
            // at least 0; if no entry exceeds jaart, the method returns with the defaults.
            for (int i1 = 1; i1 < 21; i1++)
            {
                if (Settings.naam_dag_jaartal[i1] > jaart  && !gev)
                {
                    gev = true;
                    i = i1;
                }
            }
            if (!gev)
                return;
            int jaar1 = Settings.naam_dag_jaartal[i - 1];
            int dag1 = Settings.naam_dag_jaar[i - 1];
            // Steps from the base year to jaart one year at a time. Each step moves the weekday on
            // by one, and by two when the year being left is divisible by 4. From a base of 2000
            // to 2002, leaving 2000 gives 2 and leaving 2001 gives 1, a shift of 3, wrapped at 7.
            if (jaart > jaar1)
            {
         
                jaar1++;
                while (jaar1 <= jaart)
                {
                    if ((jaar1 - 1) % 4 == 0)
                    {
                        dag1++ ;
                        if (dag1 == 7)
                            dag1 = 0;
                    }
                    dag1++ ;
                    if (dag1 == 7)
                        dag1 = 0;
                    jaar1++ ;
                }
            }
            bool schr = false;
            int dag2 = 0;
            // Leap years here are decided only by divisibility by 4, the same test the loop above
            // uses.
            if (jaart % 4 == 0) schr = true;
            // Adds the month's offset from the leap-year table or the common-year table. dag1 is
            // already in 0..6, so a single subtraction of 7 keeps dag2 in 0..6 as long as the
            // table entry is in 0..6 too.
            if (schr)
            {
                dag2 = dag1 + Settings.begin_dag_maand_s[maand - 1];
                if (dag2 >= 7) dag2 -= 7;
            }
            else
            {
                dag2 = dag1 + Settings.begin_dag_maand[maand - 1];
                if (dag2 >= 7) dag2 -= 7;
            }
            // Moves forward dag_m - 1 weekdays from the weekday of day 1. For day 10, i2 runs from
            // 2 to 10, which is nine steps; a dag_m of 0 or 1 leaves dag3 equal to dag2.
            int dag3 = dag2;
            int i2 = 2;
            if (dag_m == 1)
            {
                dag3 = dag2;
            }
            else
            {
                while (dag_m >= i2)
                {
                    dag3++;
                    if (dag3 == 7) dag3 = 0;
                    i2++;
                }
            }
            dag_nr = dag3;
            // dag_nr is in 0..6 at this point and indexes the weekday name table.
            dag = Settings.naam_dag[dag_nr];
            // Adds Settings.dag_maand[1] through [maand-1], then dag_m. For 14 March that is
            // dag_maand[1] + dag_maand[2] + 14, plus one in a year divisible by 4.
            for (int j = 1; j < maand; j++)
            {
                dag_tel = dag_tel + Settings.dag_maand[j];
            }
            if (schr && maand > 2) dag_tel++;
            dag_tel = dag_tel + dag_m;
        }

        /// <summary>
        /// Writes message as one line to fnm, appends when the file exists and creates it
        /// otherwise, then closes the writer before returning.
        /// </summary>
        public static void Fwritelog(string fnm, string message, bool succes)
        {
            succes = false;
            // The existence check chooses AppendText so that an existing file keeps its earlier
            // lines instead of being truncated by CreateText.
            if (File.Exists(fnm))
            {
                StreamWriter sWrite = File.AppendText(fnm);      // begin geb record
                sWrite.WriteLine(message);
                sWrite.Close();
                succes = true;
            }
            else
            {
                StreamWriter sWrite1 = File.CreateText(fnm);      // begin geb record
                sWrite1.WriteLine(message);
                sWrite1.Close();
                succes = true;
            }
        }

        /// <summary>
        /// Takes the same steps as Fwritelog: message becomes one new line at the end of fnm, and
        /// the file is created if it is missing.
        /// </summary>
        public static void Fwrite_ovs(string fnm, string message, bool succes)
        {
            succes = false;
            if (File.Exists(fnm))
            {
                StreamWriter sWrite = File.AppendText(fnm);     
                sWrite.WriteLine(message);
                sWrite.Close();
                succes = true;
            }
            else
            {
                StreamWriter sWrite1 = File.CreateText(fnm);   
                sWrite1.WriteLine(message);
                sWrite1.Close();
                succes = true;
            }
        }
    }
}
