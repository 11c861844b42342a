using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Layers
{
    /// <summary>
    /// The window of LayersAddViewModel: the documents added as layers of the target, their order and how they are aligned.
    /// </summary>
    public partial class DialogAddLayers : BBWindow
    {
        public DialogAddLayers()
        {
            InitializeComponent();
        }
    }
}
