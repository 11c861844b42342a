using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// The window of DialogCropPagesFileSelectorViewModel: the files whose pages are cropped.
    /// </summary>
    public partial class DialogCropPagesFileSelector : BBWindow
    {
        public DialogCropPagesFileSelector()
        {
            InitializeComponent();
        }
    }
}
