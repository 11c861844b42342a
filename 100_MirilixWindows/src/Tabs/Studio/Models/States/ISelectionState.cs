/*
 * Declares one navigation state for project folder selection; its five methods match the
 * navigation methods of ISelectionContext.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.States
{
    using Mirilix.Studio.Client.SDK.Projects;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

    public interface ISelectionState
    {
        #region Instance Methods

        IProjectFolderNode GetCurrentFolder();

        void Load();

        void Expand(StudioProjectInfo pProject);

        void Expand(IProjectFolderNode pProjectFolder);

        void Collapse();

        #endregion Instance Methods
    }
}
