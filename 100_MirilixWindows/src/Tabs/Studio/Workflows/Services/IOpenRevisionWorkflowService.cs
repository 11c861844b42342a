using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the OpenRevision workflow process.
    /// </summary>
    public interface IOpenRevisionWorkflowService
    {
        /// <summary>
        /// Throws if not ready for open.
        /// </summary>
        void ThrowIfNotReady( IProjectFileRevision pRevision );

        /// <summary>
        /// Opens the revision.
        /// </summary>
        void OpenRevision( IProjectFileRevision pRevision );
    }
}
