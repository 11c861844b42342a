/*
 * Describes an open project file dialog that reports the chosen files, whether to check them out
 * on open, multi-select and the DMS file filter.
 */
using Mirilix.Framework.DMS;
namespace Mirilix.Windows.Tabs.Studio.Views
{
    using System.Collections.Generic;

    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
    using Mirilix.Windows.DMS;

    /// <summary>
    /// Describes a dialog for opening project files.
    /// </summary>
    public interface IDialogOpenProjectFile : IDialog
    {
        #region Instance Properties

        /// <summary>
        /// Holds the chosen files as a List.
        /// </summary>
        List<IProjectFileNode> SelectedFiles { get; }

        bool CheckOutOnOpen { get; }

        bool MultiSelect { get; }

        DMSFileFilterType DMSFileFilter { get; }

        #endregion Instance Properties
    }
}
