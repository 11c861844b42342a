namespace Mirilix.Studio.Client.Transfers
{
    /// <summary>
    /// Downloads a project file kept in the Studio server's database through the web service.
    /// </summary>
    public class StudioDBProjectFileDownloadOperation : ProjectFileDownloadOperation
    {
        private readonly IStudioWebService m_oStudioWebService;
        private readonly IStudioProjectFile m_oProjectFile;

        public StudioDBProjectFileDownloadOperation(IStudioWebService pStudioWebService, IStudioProjectFile pProjectFile)
        {
            m_oStudioWebService = pStudioWebService;
            m_oProjectFile = pProjectFile;
        }

        public override bool Download(string pFullPath)
        {
            return Save(m_oStudioWebService.DownloadProjectFile(m_oProjectFile.Project.PublicID, m_oProjectFile.ID), pFullPath, m_oProjectFile.Size);
        }
    }
}
