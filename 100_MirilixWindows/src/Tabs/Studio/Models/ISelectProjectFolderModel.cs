using System;
using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Models.States;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    /// Provides capabilities and scaffolding for a Model-View-Controller (MVC) architecture.
    /// </summary>
    public interface ISelectProjectFolderModel : ISelectionContext, IModel
    {
        #region Instance Properties

        /// <summary>
        ///     Gets a value indicating whether the collapse feature of the model is enabled.
        /// </summary>
        bool EnableCollapse { get; }

        /// <summary>
        /// Gets or sets flag for enabling multi-file select and download.
        /// </summary>
        bool AllowMultiselect { get; set; }

        /// <summary>
        /// The Specified Folder Name is the expected name of a sub folder in a project.
        /// </summary>
        String SpecifiedSubFolderName { get; set; }

        /// <summary>
        /// Retrieves the user specified folder, used for reopening dialog to last specified folder.
        /// </summary>
        /// <returns>
        /// Retrieved last specified folder.
        /// </returns>
        IProjectFolderNode GetUserSpecifiedFolder();

        /// <summary>
        /// Retrieves the list of user specified folders for multiselect, used for reopening dialog to last specified folder or folders.
        /// </summary>
        /// <returns>
        /// Retrieved last specified folder or folders.
        /// </returns>
        List<IProjectFolderNode> GetUserSpecifiedFolders();
        #endregion Instance Properties
    }
}
