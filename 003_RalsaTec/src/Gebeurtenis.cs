/*
 * Carries one overflow event as a flat set of doubles plus one text field, each behind a property
 * that raises PropertyChanged with its own name when set. The constructor fills seventeen values
 * by position. O_num, O_time, O_vul, O_wos and O_lst are left for later assignment, so until then
 * they read 0 or null. Because every setter notifies unconditionally, a binding refreshes even
 * when the same value is written again. No value is derived from another here; each is stored
 * exactly as given.
 */
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// An overflow event of a facility, from the Overstortingen of a series result. The constructor
    /// takes the fields in the order of InputModel.GebeurtenissenResultaat.
    /// </summary>
    public class Gebeurtenis : INotifyPropertyChanged
    {
        /// <summary>
        /// Not among the constructor's arguments, so it reads 0 until O_num is assigned.
        /// </summary>
        private int _o_num;
        private double _o_frq;
        private double _o_vol;
        private double _o_M1dT;
        private double _o_M2dT;
        private double _o_M4dT;
        /// <summary>
        /// The N_ref_ fields share suffixes with the O_ fields, but nothing in this class links
        /// them or computes one from the other.
        /// </summary>
        private double _n_ref_vol;
        private double _n_ref_M1dT;
        private double _n_ref_M2dT;
        private double _n_ref_M4dT;
        private double _o_dat;
        private double _o_dnt;
        private double _o_dbr;
        private double _n_ref_dnt;
        private double _n_ref_dbr;
        private double _vul_ref;
        private double _d_wos;
        private double _d_lst;
        /// <summary>
        /// The only text field, and not set by the constructor, so a binding to O_time shows
        /// nothing until it is assigned.
        /// </summary>
        private string _o_time;
        /// <summary>
        /// Together with _o_wos and _o_lst, this field is left out of the constructor and reads 0
        /// until set through its property.
        /// </summary>
        private double _o_vul;
        private double _o_wos;
        private double _o_lst;

        /// <summary>
        /// The string handed to PropertyChangedEventArgs must match the property name exactly, or a
        /// binding to it will not refresh. Renaming any property here means changing its string
        /// too.
        /// </summary>
        public int O_num
        {
            get { return _o_num; }
            set
            {
                _o_num = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("O_num"));
            }
        }

        public double O_frq
        {
            get { return _o_frq; }
            set
            {
                _o_frq = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("O_frq"));
            }
        }

        public double O_vol
        {
            get { return _o_vol; }
            set
            {
                _o_vol = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("O_vol"));
            }
        }

        public double O_M1dT
        {
            get { return _o_M1dT; }
            set
            {
                _o_M1dT = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("O_M1dT"));
            }
        }

        public double O_M2dT
        {
            get { return _o_M2dT; }
            set
            {
                _o_M2dT = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("O_M2dT"));
            }
        }

        public double O_M4dT
        {
            get { return _o_M4dT; }
            set
            {
                _o_M4dT = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("O_M4dT"));
            }
        }

        public double N_ref_vol
        {
            get { return _n_ref_vol; }
            set
            {
                _n_ref_vol = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_ref_vol"));
            }
        }

        public double N_ref_M1dT
        {
            get { return _n_ref_M1dT; }
            set
            {
                _n_ref_M1dT = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_ref_M1dT"));
            }
        }

        public double N_ref_M2dT
        {
            get { return _n_ref_M2dT; }
            set
            {
                _n_ref_M2dT = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_ref_M2dT"));
            }
        }

        public double N_ref_M4dT
        {
            get { return _n_ref_M4dT; }
            set
            {
                _n_ref_M4dT = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_ref_M4dT"));
            }
        }

        public double O_dat
        {
            get { return _o_dat; }
            set
            {
                _o_dat = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("O_dat"));
            }
        }

        public double O_dnt
        {
            get { return _o_dnt; }
            set
            {
                _o_dnt = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("O_dnt"));
            }
        }

        public double O_dbr
        {
            get { return _o_dbr; }
            set
            {
                _o_dbr = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("O_dbr"));
            }
        }

        public double N_ref_dnt
        {
            get { return _n_ref_dnt; }
            set
            {
                _n_ref_dnt = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_ref_dnt"));
            }
        }

        public double N_ref_dbr
        {
            get { return _n_ref_dbr; }
            set
            {
                _n_ref_dbr = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_ref_dbr"));
            }
        }

        public double Vul_ref
        {
            get { return _vul_ref; }
            set
            {
                _vul_ref = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Vul_ref"));
            }
        }

        public double D_wos
        {
            get { return _d_wos; }
            set
            {
                _d_wos = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("D_wos"));
            }
        }

        public double D_lst
        {
            get { return _d_lst; }
            set
            {
                _d_lst = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("D_lst"));
            }
        }

        /// <summary>
        /// Unlike every other property of the event this one holds text, so a format chosen
        /// elsewhere reaches the view unchanged.
        /// </summary>
        public string O_time
        {
            get { return _o_time; }
            set
            {
                _o_time = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("O_time"));
            }
        }

        public double O_vul
        {
            get { return _o_vul; }
            set
            {
                _o_vul = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("O_vul"));
            }
        }

        public double O_wos
        {
            get { return _o_wos; }
            set
            {
                _o_wos = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("O_wos"));
            }
        }

        public double O_lst
        {
            get { return _o_lst; }
            set
            {
                _o_lst = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("O_lst"));
            }
        }

        /// <summary>
        /// Null until a listener subscribes. Every setter calls it with ?., so setting a value with
        /// no listener only stores it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// All seventeen arguments are double and positional, so swapping two of them still
        /// compiles yet fills the wrong properties. Their order follows the field order from _o_frq
        /// to _d_lst. For example, the fifteenth argument lands in Vul_ref.
        /// </summary>
        public Gebeurtenis(double o_frq, double o_vol, double o_M1dT, double o_M2dT, double o_M4dT, double n_ref_vol, double n_ref_M1dT, double n_ref_M2dT, double n_ref_M4dT, double o_dat, double o_dnt, double o_dbr, double n_ref_dnt, double n_ref_dbr, double vul_ref, double d_wos, double d_lst)
        {
            // Assigning through the properties rather than the fields runs the setters. No handler
            // can be attached inside the constructor yet, so no notification reaches anyone here.
            O_frq = o_frq;
            O_vol = o_vol;
            O_M1dT = o_M1dT;
            O_M2dT = o_M2dT;
            O_M4dT = o_M4dT;
            N_ref_vol = n_ref_vol;
            N_ref_M1dT = n_ref_M1dT;
            N_ref_M2dT = n_ref_M2dT;
            N_ref_M4dT = n_ref_M4dT;
            O_dat = o_dat;
            O_dnt = o_dnt;
            O_dbr = o_dbr;
            N_ref_dnt = n_ref_dnt;
            N_ref_dbr = n_ref_dbr;
            Vul_ref = vul_ref;
            D_wos = d_wos;
            D_lst = d_lst;
        }
    }
}
