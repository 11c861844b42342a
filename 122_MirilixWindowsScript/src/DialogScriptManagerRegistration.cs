/*
 * Registers with the WPF dialog service a factory that creates a new DialogScriptManager for each
 * DialogScriptManagerViewModel shown; pScriptManager is not used.
 */
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.Revu;
using Mirilix.Windows.UI.Revu.DialogService;

namespace Mirilix.Windows.Script
{
    public class DialogScriptManagerRegistration : ViewModel
    {
        public void Register(ScriptManager pScriptManager)
        {
            (DialogService as CompositeDialogService).Wpf.Register<DialogScriptManagerViewModel>(
                () => new DialogScriptManager() );
        }
    }
}
