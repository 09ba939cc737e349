/*
 * Carries one record of int and string values plus a double array through public get/set
 * properties and has no logic of its own. A new instance holds zeros, a null Geb_datum and a null
 * Geb_max until callers set them.
 */
namespace DalveNex
{
    public class Stat_geb
    {
        /// <summary>
        /// Stays null until Geb_max is assigned, so reading elements through the property on a
        /// fresh instance throws NullReferenceException.
        /// </summary>
        double[] geb_max;

        private int vz_nr;
        private int geb_nr;
        /// <summary>
        /// The only string field; the class neither parses nor checks it, so any text, empty or
        /// null, is kept as given.
        /// </summary>
        private string geb_datum;
        private int geb_time;
        private int geb_top;
        private int geb_duur_bruto;
        private int geb_duur_netto;


        public int Vz_nr
        {
            get
            {
                return vz_nr;
            }

            set
            {
                vz_nr = value;
            }
        }


        public int Geb_nr
        {
            get
            {
                return geb_nr;
            }

            set
            {
                geb_nr = value;
            }
        }

        public string Geb_datum
        {
            get
            {
                return geb_datum;
            }

            set
            {
                geb_datum = value;
            }
        }

        public int Geb_Time
        {
            get
            {
                return geb_time;
            }

            set
            {
                geb_time = value;
            }
        }

        public int Geb_Top
        {
            get
            {
                return geb_top;
            }

            set
            {
                geb_top = value;
            }
        }

        public int Geb_duur_bruto
        {
            get
            {
                return geb_duur_bruto;
            }

            set
            {
                geb_duur_bruto = value;
            }
        }

        public int Geb_duur_netto
        {
            get
            {
                return geb_duur_netto;
            }

            set
            {
                geb_duur_netto = value;
            }
        }

        /// <summary>
        /// Getter and setter pass the array reference itself, not a copy, so element changes made
        /// through it are seen by every holder of the same array.
        /// </summary>
        public double[] Geb_max
        {
            get
            {
                return geb_max;
            }

            set
            {
                geb_max = value;
            }
        }

      

    }
}
