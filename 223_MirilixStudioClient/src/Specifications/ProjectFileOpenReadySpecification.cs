/*
 * Decides whether a project file is ready to open. Support for downloading project files is enough
 * on its own; otherwise the context's file system must report the file's project copy as ready.
 */
namespace Mirilix.Studio.Client.Specifications
{
    public class ProjectFileOpenReadySpecification : ISpecification<IStudioProjectFile>
    {
        private readonly IProjectContext _ProjectContext;

        public ProjectFileOpenReadySpecification(IProjectContext pProjectContext)
        {
            _ProjectContext = pProjectContext;
        }

        public bool IsSpecifiedBy(IStudioProjectFile target)
        {
            if (_ProjectContext.IsFeatureSupported(Feature.DownloadProjectFile))
                return true;

            // The file system is fetched again on each call, and only when download is not
            // supported.
            IStudioProjectFileSystem projectFileSystem = _ProjectContext.GetFileSystem();
            return projectFileSystem.IsProjectCopyReady(target);
        }
    }
}
