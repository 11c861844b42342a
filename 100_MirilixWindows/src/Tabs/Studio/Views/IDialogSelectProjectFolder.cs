/*
 * Describes a project folder selection dialog that is both a view bound to an
 * ISelectProjectFolderController and a dialog. It switches between project and folder displays and
 * turns projects or folders into list rows.
 */
namespace Mirilix.Windows.Tabs.Studio.Views
{
    using System.Windows.Forms;

    using Mirilix.Revu.ViewModel.Core.Studio;
    using Mirilix.Studio.Client.SDK.Projects;
    using Mirilix.Windows.Tabs.Studio.Controllers;

    /// <summary>
    /// Describes a dialog for selecting a project folder.
    /// </summary>
    public interface IDialogSelectProjectFolder : IView<ISelectProjectFolderController>, IDialog
    {
        #region Instance Methods

        void DisplayProjectContext();

        void DisplayProjectFolderContext();

        /// <summary>
        /// Overloaded so folder nodes and project infos each produce a ListViewItem for the same
        /// list.
        /// </summary>
        ListViewItem ToListViewItem(ProjectFolderNode pProjectFolder);

        ListViewItem ToListViewItem(StudioProjectInfo pProject);

        #endregion Instance Methods
    }
}
