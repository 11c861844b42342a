/*
 * Decides whether changes to a file can be reverted. When the ReturnProjectFile feature is
 * supported it always answers true, without looking at the disk. Otherwise it needs a project copy
 * to exist locally.
 */
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Projects;

namespace Mirilix.Windows.Tabs.Studio.Specifications
{
    public class RevertChangesReadySpecification : ISpecification<IStudioProjectFile>
    {
        private readonly IProjectContext m_ProjectContext;

        public RevertChangesReadySpecification(IProjectContext pProjectContext)
        {
            m_ProjectContext = pProjectContext;
        }

        public bool IsSpecifiedBy(IStudioProjectFile target)
        {
            if (m_ProjectContext.IsFeatureSupported(Feature.V2_1_1_ReturnProjectFile))
                return true;

            var fileSystem = m_ProjectContext.GetFileSystem();
            return fileSystem.IsProjectCopyReady(target);
        }
    }
}
