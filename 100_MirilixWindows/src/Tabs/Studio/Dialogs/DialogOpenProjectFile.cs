/*
 * Declares two enums with default numbering from zero: the options for closing a project file and
 * the keys for how a file's state is displayed.
 */
using System.Windows.Forms;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    public enum CloseOptions
    {
        UpdateServerCopy,
        UndoCheckout,
        Checkin,
        Ignore
    }

    public enum DisplayKey
    {
        Revision,
        Rogue,
        Compliant,
        Conflict
    }
}
