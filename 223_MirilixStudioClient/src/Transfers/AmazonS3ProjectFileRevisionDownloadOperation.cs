namespace Mirilix.Studio.Client.Transfers
{
    /// <summary>
    /// Downloads one revision of a project file kept in Amazon S3, from the storage object version and with the
    /// temporary keys the web service names.
    /// </summary>
    public class AmazonS3ProjectFileRevisionDownloadOperation : ProjectFileDownloadOperation
    {
        private readonly IStudioWebService m_oStudioWebService;
        private readonly IStudioProject m_oProject;
        private readonly IProjectFileRevision m_oRevision;

        public AmazonS3ProjectFileRevisionDownloadOperation(IStudioWebService pStudioWebService, IStudioProject pProject, IProjectFileRevision pRevision)
        {
            m_oStudioWebService = pStudioWebService;
            m_oProject = pProject;
            m_oRevision = pRevision;
        }

        public override bool Download(string pFullPath)
        {
            // The revision download keeps the storage client's own timeout.
            return AmazonS3ProjectFileTransfer.Get(
                m_oStudioWebService.DownloadS3ProjectFileVersion(m_oProject.PublicID, m_oRevision.ID, m_oRevision.RevisionID),
                AmazonS3ProjectFileTransfer.CreateAmazonS3Config(m_oRevision.RevisionSize, null),
                content => Save(content, pFullPath, m_oRevision.RevisionSize));
        }
    }
}
