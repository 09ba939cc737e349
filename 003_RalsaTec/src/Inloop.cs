/*
 * Models one runoff surface type as a description, surface and runoff types, two import flags and
 * a list of named parameters. Each property raises PropertyChanged with its own name when set. The
 * constructor seeds the parameter list with ten entries in a fixed order, so a parameter can be
 * reached by index as well as by name. Nothing here reads or validates the parameter values; they
 * are held for the code that fills and uses them.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalsaTec
{
    /// <summary>
    /// A runoff surface type of inloop.xml: a surface type (empty when equal to the one before it)
    /// with a runoff type and its parameters. Parameters[0] is "omschrijving"; the numeric ones are
    /// those that inloop.xml stores, then "bst_ovl".
    /// </summary>
    public class Inloop : INotifyPropertyChanged
    {
        private string _omschrijving;
        private string _typeOppervlak;
        private string _typeAfstroming;
        private bool _importerenMogelijk;
        /// <summary>
        /// Both flags start false, and setting Importeren does not consult ImporterenMogelijk.
        /// </summary>
        private bool _importeren;
        /// <summary>
        /// The constructor replaces null here with a filled list, so the list exists from creation
        /// on. Assigning a new list later drops the ten seeded entries.
        /// </summary>
        private ObservableCollection<InloopParameter> _parameters;

        public string Omschrijving
        {
            get { return _omschrijving; }
            set
            {
                _omschrijving = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Omschrijving"));
            }
        }

        public string TypeOppervlak
        {
            get { return _typeOppervlak; }
            set
            {
                _typeOppervlak = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TypeOppervlak"));
            }
        }

        public string TypeAfstroming
        {
            get { return _typeAfstroming; }
            set
            {
                _typeAfstroming = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TypeAfstroming"));
            }
        }

        public bool ImporterenMogelijk
        {
            get { return _importerenMogelijk; }
            set
            {
                _importerenMogelijk = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ImporterenMogelijk"));
            }
        }

        public bool Importeren
        {
            get { return _importeren; }
            set
            {
                _importeren = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Importeren"));
            }
        }

        public ObservableCollection<InloopParameter> Parameters
        {
            get { return _parameters; }
            set
            {
                _parameters = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Parameters"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Inloop()
        {
            Parameters = new ObservableCollection<InloopParameter>();
            // Index 0 is "omschrijving" and index 9 is "bst_ovl". Each entry gets only its Naam,
            // and every other Parameter member keeps its default. Reordering or inserting a name
            // shifts the index of every later parameter.
            foreach (string Naam in new string[] { "omschrijving", "afs_fct", "vocht_brg", "opp_brg", "inf_max", "inf_min", "inf_af", "inf_he", "vdp_fct", "bst_ovl" })
            {
                Parameters.Add(new InloopParameter() { Naam = Naam });
            }
        }
    }
}
