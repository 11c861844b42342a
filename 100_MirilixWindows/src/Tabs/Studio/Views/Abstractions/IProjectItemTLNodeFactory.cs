/*
 * Builds tree-list nodes for a project file, a project folder and the project, the last taking no
 * argument.
 */
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Views.Abstractions
{
    public interface IProjectItemTLNodeFactory
    {
        TLNode CreateProjectFileNode(IProjectFile pTarget);
        TLNode CreateProjectFolderNode(IProjectFolder pTarget);
        TLNode CreateProjectNode();
    }
}
