/*
 * Pairs a WPF canvas with the rectangles drawn on it and raises PropertyChanged when either
 * reference is replaced. The rectangles are held as UI elements, so this object must be used on
 * the thread that owns them.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace RalsaTec
{
    /// <summary>
    /// What a facility group has drawn on one cross-section canvas: the rectangles of its last
    /// drawing there.
    /// </summary>
    public class DoorsnedePunt : INotifyPropertyChanged
    {
        private Canvas _canvas;
        /// <summary>
        /// Starts empty. Nothing here links this list to the canvas, so clearing the list does not
        /// remove the shapes from the canvas.
        /// </summary>
        private ObservableCollection<Rectangle> _rechthoeken = new ObservableCollection<Rectangle>();

        public Canvas Canvas
        {
            get { return _canvas; }
            set
            {
                _canvas = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Canvas"));
            }
        }

        public ObservableCollection<Rectangle> Rechthoeken
        {
            get { return _rechthoeken; }
            set
            {
                _rechthoeken = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Rechthoeken"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
