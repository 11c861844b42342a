using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Layers
{
    /// <summary>
    /// The window of CreateNewLayerDialogViewModel: the name of the new layer.
    /// </summary>
    public partial class DialogCreateNewLayer : BBWindow
    {
        public DialogCreateNewLayer()
        {
            InitializeComponent();
        }
    }
}
