using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// The window of CalibrateViewModel: the known length of the measured distance and the pages the scale is set on.
    /// </summary>
    public partial class DialogCalibrate : BBWindow
    {
        public DialogCalibrate()
        {
            InitializeComponent();
        }
    }
}
