using System.Collections.ObjectModel;

namespace RalsaTec
{
    /// <summary>
    /// A group of photos of a test location (Project.FotoGroepen): the folder fotos/&lt;Naam&gt;
    /// of the location and the photo files in it.
    /// </summary>
    public class FotoGroep
    {
        public string Naam { get; set; }

        public string Pad { get; set; }

        public ObservableCollection<string> Fotos { get; set; } = new ObservableCollection<string>();
    }
}
