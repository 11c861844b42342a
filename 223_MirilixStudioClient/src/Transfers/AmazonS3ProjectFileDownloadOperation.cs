namespace Mirilix.Studio.Client.Transfers
{
    /// <summary>
    /// Downloads a project file kept in Amazon S3, from the storage object and with the temporary keys the web
    /// service names.
    /// </summary>
    public class AmazonS3ProjectFileDownloadOperation : ProjectFileDownloadOperation
    {
        private readonly IStudioWebService m_oStudioWebService;
        private readonly IStudioProjectFile m_oProjectFile;
        private readonly int m_iDownloadTimeOutInSeconds;

        public AmazonS3ProjectFileDownloadOperation(IStudioWebService pStudioWebService, IStudioProjectFile pProjectFile, int pDownloadTimeOutInSeconds)
        {
            m_oStudioWebService = pStudioWebService;
            m_oProjectFile = pProjectFile;
            m_iDownloadTimeOutInSeconds = pDownloadTimeOutInSeconds;
        }

        public override bool Download(string pFullPath)
        {
            return AmazonS3ProjectFileTransfer.Get(
                m_oStudioWebService.DownloadS3ProjectFile(m_oProjectFile.Project.PublicID, m_oProjectFile.ID),
                AmazonS3ProjectFileTransfer.CreateAmazonS3Config(m_oProjectFile.Size, m_iDownloadTimeOutInSeconds),
                content => Save(content, pFullPath, m_oProjectFile.Size));
        }
    }
}
