/*
 * Builds TLNode tree-list entries for project files, folders and the project itself.
 */
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;

namespace Mirilix.Windows.Tabs.Studio.Views.Services
{
  public interface IProjectItemTLNodeFactory
  {
    TLNode CreateProjectFileNode(IProjectFileNode pTarget);

    TLNode CreateProjectFolderNode(IProjectFolderNode pTarget);

    /// <summary>
    /// Takes no target, unlike the file and folder variants.
    /// </summary>
    TLNode CreateProjectNode();
  }
}
