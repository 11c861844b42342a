namespace Mirilix.Windows.Tabs.Studio.Controllers
{
    using System;

    using Mirilix.Revu.ViewModel.Core.Studio;
    using Mirilix.Studio.Client.SDK.Projects;
    using Mirilix.Windows.Tabs.Studio.Models;

    /// <summary>
    /// Provides capabilities and scaffolding for a Model-View-Controller (MVC) architecture.
    /// </summary>
    public interface ISelectProjectFolderController : IController<ISelectProjectFolderModel>
    {
        #region Instance Methods

        /// <summary>
        /// Loads the initial listing of projects.
        /// </summary>
        void Load();

        /// <summary>
        /// Opens a project and shows its root folder.
        /// </summary>
        void Expand(StudioProjectInfo pProject);

        /// <summary>
        /// Opens a sub folder inside the current project.
        /// </summary>
        void Expand(ProjectFolderNode pProjectFolder);

        /// <summary>
        /// Goes back up one level, from a folder to its parent or to the project list.
        /// </summary>
        void Collapse();

        /// <summary>
        /// The Specified Sub Folder Name is the expected name of a folder within a project.
        /// </summary>
        /// <param name="pSpecifiedSubFolderName">Folder Name to Specify.</param>
        void SetSpecifiedSubFolderName(String pSpecifiedSubFolderName);

        #endregion Instance Methods
    }
}
