namespace Mirilix.Windows.Tabs.Studio.Views
{
    using System;

    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

    /// <summary>
    /// Describes a dialog for saving project files.
    /// </summary>
    public interface IDialogSaveProjectFile : IDialog
    {
        #region Instance Properties

        /// <summary>
        /// The folder the file will be saved into.
        /// </summary>
        IProjectFolderNode ProjectFolder { get; }

        /// <summary>
        /// The name the file is saved under.
        /// </summary>
        String FileName { get; }

        /// <summary>
        /// True when an existing file of the same name may be replaced.
        /// </summary>
        bool Overwrite { get; }

        #endregion Instance Properties
    }
}
