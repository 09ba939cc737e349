namespace perceel
{
    public class Sturing
    {
        /// <summary>
        /// Codes other than 1 to 3 are not rejected. A new object starts at 0, which is none of the
        /// listed types.
        /// </summary>
        private int rel_type; //1: puls, 2:klep, 3: voor een gestuurd systeem dan een blanco record

        private int rel_vw; // 1: relatie tot nSLw
        private int rel_nr; //relatienr. van de klep/leiding in de WIS

        private int vrz_nr; //verzamelingsnr van de leiding in de WIS 

        /// <summary>
        /// The step numbers are stored without any check of order, so the OFF step may be at or
        /// before the ON step.
        /// </summary>
        private int stp_ON; //stap Aan/Open
        private int stp_OFF; //stap Uit/Dicht

        //berekende aan en uit events van de stappen
        private int rel_ON_bst; //berekende event van stap Aan
        private int rel_OFF_bst; //berekende event van stap Uit
        private int vrz_ON_bst; //berekende event van vrz.
        private int vrz_OFF_bst; //berekende event van vrz.

        /// <summary>
        /// The type codes pick how the matching S_qnt value is read. Changing one without the other
        /// leaves a quantity read under the wrong meaning.
        /// </summary>
        private int s_type_ON; //sturing type van de stap Aan
        private int s_type_OFF; //sturing type van de stap Uit

        //sturing kenmerkende hoeveelheden
        // type 1: puls V
        // type 2: klep Qmax m3/s
        // type 3: afsluiter

        //stap aan: 1->klep, 2->puls, 3->afsluiter, 4->RTC/clock, 5-wisselaar

        private double s_qnt_ON;  //sturing bij type ON: 2: subEXT of subWOS test, 
        //3: subNSO andere kant, 5: subOVS, 6: subOVSL
        private double s_qnt_OFF; // 1,2,3,5,6: bij type OFF: subWOS, 5: subOVS

        /// <summary>
        /// This is kept apart from the ON and OFF pair, with its own type and quantity.
        /// </summary>
        private int s_type_e; //sturing type (semi) direct
        private double s_qnt_e; //aanvoer in m3/dag

        /// <summary>
        /// Every property below passes the field through unchanged. No range or consistency checks
        /// are done anywhere in this class.
        /// </summary>
        public int Rel_type
        {
            get
            {
                return rel_type;
            }

            set
            {
                rel_type = value;
            }
        }

        public int Rel_Vw
        {
            get
            {
                return rel_vw;
            }

            set
            {
                rel_vw = value;
            }
        }

        public int Rel_nr
        {
            get
            {
                return rel_nr;
            }

            set
            {
                rel_nr = value;
            }
        }

        public int Vrz_nr
        {
            get
            {
                return vrz_nr;
            }

            set
            {
                vrz_nr = value;
            }
        }

        public int Stp_ON
        {
            get
            {
                return stp_ON;
            }

            set
            {
                stp_ON = value;
            }
        }

        public int Stp_OFF
        {
            get
            {
                return stp_OFF;
            }

            set
            {
                stp_OFF = value;
            }
        }

        public int Rel_ON_bst
        {
            get
            {
                return rel_ON_bst;
            }

            set
            {
                rel_ON_bst = value;
            }
        }

        public int Rel_OFF_bst
        {
            get
            {
                return rel_OFF_bst;
            }

            set
            {
                rel_OFF_bst = value;
            }
        }

        public int Vrz_ON_bst
        {
            get
            {
                return vrz_ON_bst;
            }

            set
            {
                vrz_ON_bst = value;
            }
        }

        public int Vrz_OFF_bst
        {
            get
            {
                return vrz_OFF_bst;
            }

            set
            {
                vrz_OFF_bst = value;
            }
        }

        public int S_type_ON
        {
            get
            {
                return s_type_ON;
            }

            set
            {
                s_type_ON = value;
            }
        }

        public int S_type_OFF
        {
            get
            {
                return s_type_OFF;
            }

            set
            {
                s_type_OFF = value;
            }
        }

        public double S_qnt_ON
        {
            get
            {
                return s_qnt_ON;
            }

            set
            {
                s_qnt_ON = value;
            }
        }

        public double S_qnt_OFF
        {
            get
            {
                return s_qnt_OFF;
            }

            set
            {
                s_qnt_OFF = value;
            }
        }

        public int S_type_e
        {
            get
            {
                return s_type_e;
            }

            set
            {
                s_type_e = value;
            }
        }

        public double S_qnt_e
        {
            get
            {
                return s_qnt_e;
            }

            set
            {
                s_qnt_e = value;
            }
        }
    }
}
