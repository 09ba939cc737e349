using System.Windows;
using System.Windows.Controls;
using Excel = Microsoft.Office.Interop.Excel;
using System.ComponentModel;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace RalsaTec
{
    public partial class ResultaatTab : UserControl, INotifyPropertyChanged
    {
    }
}
