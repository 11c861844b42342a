/*
 * Returns a file's revision history, which the method name says is descending.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Client
{
    public interface IProjectFileRevisionRepository
    {
        IEnumerable<IProjectFileRevision> GetHistoryInDescendingOrder(IStudioProjectFile targetFile);
    }
}
