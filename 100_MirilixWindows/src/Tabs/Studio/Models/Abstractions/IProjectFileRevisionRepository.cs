/*
 * Gives a file's history as IProjectFileRevision entries, in the descending order its method name
 * states.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using System.Collections.Generic;

    public interface IProjectFileRevisionRepository
    {
        IEnumerable<IProjectFileRevision> GetHistoryInDescendingOrder(IProjectFile targetFile);
    }
}
