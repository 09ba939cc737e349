/*
 * Holds one water-on-street event as nine bindable values, each setter storing its field and then
 * raising PropertyChanged under the property's own name so a bound view refreshes. The constructor
 * fills four of them; the others keep their defaults until a caller assigns them.
 */
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A water-on-street event of a facility. The constructor takes the fields in the order of
    /// InputModel.WaterOpStraatGebeurtenissenResultaat.
    /// </summary>
    public class OpStraatGebeurtenis : INotifyPropertyChanged
    {
        /// <summary>
        /// Stays 0 after construction, since the constructor does not take it; a caller sets the
        /// number afterwards.
        /// </summary>
        private int _n_num;
        private double _n_frq;
        private double _n_dat;
        private double _n_dnt;
        private double _n_dbr;
        /// <summary>
        /// The only text value of the event, stored as given; null until assigned, because the
        /// constructor takes only numbers.
        /// </summary>
        private string _n_time;
        /// <summary>
        /// This and the next two stay 0.0 after construction, like _n_num.
        /// </summary>
        private double _n_vul;
        private double _n_wos;
        private double _n_lst;

        public int N_num
        {
            get { return _n_num; }
            set
            {
                _n_num = value;
                // Raises the event on every assignment, also when the value is unchanged; the name
                // passed must match the property name exactly or bindings on it do not refresh.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_num"));
            }
        }

        public double N_frq
        {
            get { return _n_frq; }
            set
            {
                _n_frq = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_frq"));
            }
        }

        public double N_dat
        {
            get { return _n_dat; }
            set
            {
                _n_dat = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_dat"));
            }
        }

        public double N_dnt
        {
            get { return _n_dnt; }
            set
            {
                _n_dnt = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_dnt"));
            }
        }

        public double N_dbr
        {
            get { return _n_dbr; }
            set
            {
                _n_dbr = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_dbr"));
            }
        }

        public string N_time
        {
            get { return _n_time; }
            set
            {
                _n_time = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_time"));
            }
        }

        public double N_vul
        {
            get { return _n_vul; }
            set
            {
                _n_vul = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_vul"));
            }
        }

        public double N_wos
        {
            get { return _n_wos; }
            set
            {
                _n_wos = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_wos"));
            }
        }

        public double N_lst
        {
            get { return _n_lst; }
            set
            {
                _n_lst = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("N_lst"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Assigns through the properties rather than the fields, so each assignment raises
        /// PropertyChanged, though no handler can be attached yet while the object is being built.
        /// </summary>
        public OpStraatGebeurtenis(double n_frq, double n_dat, double n_dnt, double n_dbr)
        {
            N_frq = n_frq;
            N_dat = n_dat;
            N_dnt = n_dnt;
            N_dbr = n_dbr;
        }
    }
}
