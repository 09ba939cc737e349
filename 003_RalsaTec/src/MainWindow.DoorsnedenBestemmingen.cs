using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Main window class for RalsaTec application.
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Draws the land-use designations (bestemmingen) in the north-south and east-west cross-sections.
        /// </summary>
        public void DoorsnedenBestemmingenTekenen()
        {
            // Index 0 selects the north-south section and 1 the east-west one; each index must be
            // paired with its matching canvas.
            DoorsnedeBestemmingenTekenen(0, NoordZuidCanvas, null);
            DoorsnedeBestemmingenTekenen(1, OostWestCanvas, null);
        }
    }
}
