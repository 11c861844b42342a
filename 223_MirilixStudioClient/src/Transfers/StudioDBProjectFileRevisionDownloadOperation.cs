namespace Mirilix.Studio.Client.Transfers
{
    /// <summary>
    /// Downloads one revision of a project file kept in the Studio server's database through the web service.
    /// </summary>
    public class StudioDBProjectFileRevisionDownloadOperation : ProjectFileDownloadOperation
    {
        private readonly IStudioWebService m_oStudioWebService;
        private readonly IStudioProject m_oProject;
        private readonly IProjectFileRevision m_oRevision;

        public StudioDBProjectFileRevisionDownloadOperation(IStudioWebService pStudioWebService, IStudioProject pProject, IProjectFileRevision pRevision)
        {
            m_oStudioWebService = pStudioWebService;
            m_oProject = pProject;
            m_oRevision = pRevision;
        }

        public override bool Download(string pFullPath)
        {
            return Save(m_oStudioWebService.DownloadProjectFileVersion(m_oProject.PublicID, m_oRevision.ID, m_oRevision.RevisionID), pFullPath, m_oRevision.RevisionSize);
        }
    }
}
