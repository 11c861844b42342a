using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Tabs.ToolChest2;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    /// <summary>
    /// The view model of the dialog that adds a punch item to a tool set.
    /// </summary>
    public class ToolSetAddPunchItemViewModel : WindowViewModel
    {
        public ToolSetAddPunchItemViewModel(AToolSetModel toolSet)
        {
            ToolSet = toolSet;
        }

        /// <summary>
        /// The tool set the punch item is added to.
        /// </summary>
        public AToolSetModel ToolSet { get; }
    }
}
