/*
 * Holds one row of substance event values, eight doubles and one string, each behind a property
 * whose setter stores the value and then raises PropertyChanged under that property's name so a
 * bound view refreshes. The constructor fills seven of them through those setters, while G_num and
 * G_time are not among its parameters and stay at 0 and null until a caller sets them.
 */
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// An exceedance of a substance limit. The constructor takes the fields in the order of
    /// InputModel.StofGebeurtenissenResultaat.
    /// </summary>
    public class StofGebeurtenis : INotifyPropertyChanged
    {
        /// <summary>
        /// Doubles start at 0 and _g_time at null until assigned through their properties.
        /// </summary>
        private double _g_num;
        private double _g_frq;
        private double _g_M1dT;
        private double _g_M2dT;
        private double _g_M4dT;
        private double _g_dat;
        private double _g_dnt;
        private double _g_dbr;
        private string _g_time;

        public double G_num
        {
            get { return _g_num; }
            set
            {
                _g_num = value;
                // The event name must match the property name exactly, or bindings on G_num stay
                // stale; it fires on every set, even when the value is unchanged.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("G_num"));
            }
        }

        public double G_frq
        {
            get { return _g_frq; }
            set
            {
                _g_frq = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("G_frq"));
            }
        }

        public double G_M1dT
        {
            get { return _g_M1dT; }
            set
            {
                _g_M1dT = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("G_M1dT"));
            }
        }

        public double G_M2dT
        {
            get { return _g_M2dT; }
            set
            {
                _g_M2dT = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("G_M2dT"));
            }
        }

        public double G_M4dT
        {
            get { return _g_M4dT; }
            set
            {
                _g_M4dT = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("G_M4dT"));
            }
        }

        public double G_dat
        {
            get { return _g_dat; }
            set
            {
                _g_dat = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("G_dat"));
            }
        }

        public double G_dnt
        {
            get { return _g_dnt; }
            set
            {
                _g_dnt = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("G_dnt"));
            }
        }

        public double G_dbr
        {
            get { return _g_dbr; }
            set
            {
                _g_dbr = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("G_dbr"));
            }
        }

        public string G_time
        {
            get { return _g_time; }
            set
            {
                _g_time = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("G_time"));
            }
        }

        /// <summary>
        /// Null until a handler subscribes, so the ?. calls in the setters raise nothing before
        /// then.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// All seven arguments are double, so their position alone decides which property each
        /// value lands in: the first goes to G_frq and the last to G_dbr.
        /// </summary>
        public StofGebeurtenis(double g_frq, double g_M1dT, double g_M2dT, double g_M4dT, double g_dat, double g_dnt, double g_dbr)
        {
            // These assignments go through the setters, but no handler can be attached while the
            // object is still being constructed, so no notification reaches anyone here.
            G_frq = g_frq;
            G_M1dT = g_M1dT;
            G_M2dT = g_M2dT;
            G_M4dT = g_M4dT;
            G_dat = g_dat;
            G_dnt = g_dnt;
            G_dbr = g_dbr;
        }
    }
}
