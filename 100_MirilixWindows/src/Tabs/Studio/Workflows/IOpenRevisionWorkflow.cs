/*
 * Revision-open workflow whose readiness check and open both take the target revision.
 */
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    public interface IOpenRevisionWorkflow : IWorkflow
    {
        void ThrowIfNotReady(IProjectFileRevision pRevision);
        void OpenRevision(IProjectFileRevision pRevision);
    }
}
