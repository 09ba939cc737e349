using System.Collections.ObjectModel;

namespace RalsaTec
{
    /// <summary>
    /// A relation of the simulation (see Relatie) with the flow over it per time step ("Dbt_act"
    /// and "Dbt_vol").
    /// </summary>
    public class RelatieResultaat : Relatie
    {
        public ObservableCollection<Resultaat> TijdVerloop { get; set; } = new ObservableCollection<Resultaat>();
    }
}
