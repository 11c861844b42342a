/*
 * Declares one yes-or-no check per pending changes menu action; most take a set of files, while
 * SaveAs and ShowProperties take a single file.
 */
using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Windows.Tabs.Studio.Policies
{
    /// <summary>
    /// Interface to streamline validation when displaying Pending Changes Tab context menu options.
    /// </summary>
    public interface IPendingChangesContextMenuPolicy
    {
        /// <summary>
        /// Targets arrive as an IEnumerable, so each extra enumeration repeats any work behind the
        /// sequence.
        /// </summary>
        bool CheckIn(IEnumerable<IProjectFileNode> targetChanges);
        bool CheckOut(IEnumerable<IProjectFileNode> targetChanges);
        bool RevertChanges(IEnumerable<IProjectFileNode> targetChanges);
        bool DiscardChanges(IEnumerable<IProjectFileNode> targetChanges);
        bool Open(IEnumerable<IProjectFileNode> targetChanges);
        bool OpenProjectCopy(IEnumerable<IProjectFileNode> targetChanges);
        bool SaveAs(IProjectFileNode targetChange);
        bool ShowProperties(IProjectFileNode targetChange);
        bool UndoCheckOut(IEnumerable<IProjectFileNode> targetChanges);
    }
}
