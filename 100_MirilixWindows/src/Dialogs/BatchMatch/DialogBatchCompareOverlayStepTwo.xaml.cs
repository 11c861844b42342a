/*
 * Only loads the window's XAML layout, and the window holds no logic of its own.
 */
namespace Mirilix.Windows.Dialogs.BatchMatch
{
    using Mirilix.Windows.UI.WPF.Controls;

    /// <summary>
    /// Interaction logic for DialogBatchCompareOverlayStepTwo.xaml
    /// </summary>
    public partial class DialogBatchCompareOverlayStepTwo : BBWindow
    {
        public DialogBatchCompareOverlayStepTwo()
        {
            this.InitializeComponent();
        }
    }
}
