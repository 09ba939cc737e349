/*
 * Holds one link record with three int ids and two int arrays, all behind plain get/set properties
 * that do no checking.
 */
namespace perceel
{
    public class Ovs_nsl_geb
    {
        private int ov_nr;
        private int id_ovs_nr;
        private int ov_nsl_ref;
        /// <summary>
        /// Both arrays start as null, their lengths are not tied to each other, and each property
        /// shares its array reference with callers instead of copying it.
        /// </summary>
        private int[] ov_nsl_nr_vr;
        private int[] ov_nsl_nr_na;

        public int Ov_nr
        {
            get
            {
                return ov_nr;
            }

            set
            {
                ov_nr = value;
            }
        }

        public int Id_ovs_nr
        {
            get
            {
                return id_ovs_nr;
            }

            set
            {
                id_ovs_nr = value;
            }
        }

        public int Ov_nsl_ref
        {
            get
            {
                return ov_nsl_ref;
            }

            set
            {
                ov_nsl_ref = value;
            }
        }

        public int[] Ov_nsl_nr_vr
        {
            get
            {
                return ov_nsl_nr_vr;
            }

            set
            {
                ov_nsl_nr_vr = value;
            }
        }

        public int[] Ov_nsl_nr_na
        {
            get
            {
                return ov_nsl_nr_na;
            }

            set
            {
                ov_nsl_nr_na = value;
            }
        }
    }
}
