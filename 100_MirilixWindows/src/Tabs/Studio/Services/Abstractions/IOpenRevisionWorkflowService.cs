/*
 * Revision open workflow; unlike the other workflows, both steps take the revision to act on.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IOpenRevisionWorkflowService
    {
        void ThrowIfNotReady(IProjectFileRevision pRevision);
        void OpenRevision(IProjectFileRevision pRevision);
    }
}
