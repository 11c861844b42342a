namespace Mirilix.Studio.Client.Transfers
{
    using System;

    /// <summary>
    /// A Studio project file transfer operation that adds a new file to its parent folder; the file takes the ID
    /// the server gives it when the add begins.
    /// </summary>
    public class AmazonS3ProjectFileUploadOperation : AmazonS3ProjectFileTransfer, IUploadOperation
    {
        /// <summary>
        /// Occurs when the upload progress has changed.
        /// </summary>
        public event EventHandler<TransferEventArgs> UploadProgressEvent;

        /// <param name="pStudioWebService">A Studio Web Client to handle web service operations.</param>
        /// <param name="pProjectFile">The Studio project file that will be added.</param>
        /// <param name="pDownloadTimeOutInSeconds">The maximum number of seconds that we would spend uploading the bits.</param>
        /// <param name="pDelayBetweenUploadAttempts">The delay between upload attempts in milliseconds.</param>
        /// <param name="pRetryTimeOutInSeconds">The maximum number of seconds that we would retry the upload.</param>
        public AmazonS3ProjectFileUploadOperation(
            IStudioWebService pStudioWebService,
            IStudioProjectFile pProjectFile,
            int pDownloadTimeOutInSeconds,
            int pDelayBetweenUploadAttempts,
            int pRetryTimeOutInSeconds)
            : base(pStudioWebService, pProjectFile, pDownloadTimeOutInSeconds, pRetryTimeOutInSeconds, pDelayBetweenUploadAttempts)
        {
        }

        /// <summary>
        /// Uploads the file at the full path as the project file.
        /// </summary>
        /// <returns><see langword="true"/> if successful; otherwise, <see langword="false"/>.</returns>
        public bool Upload(string pFullPath)
        {
            return Put(
                pFullPath,
                (crc, fileSize) =>
                {
                    var result = m_oStudioWebService.BeginS3AddProjectFile(m_oProjectFile.Project.PublicID, m_oProjectFile.ParentFolderID, m_oProjectFile.Name, crc, fileSize);
                    // The confirm and the abort that follow name the file by the server's new ID.
                    m_oProjectFile.SetID(result.ProjectFiles[0].ID);
                    return result;
                },
                (crc, fileSize) => m_oStudioWebService.ConfirmS3AddProjectFile(m_oProjectFile.Project.PublicID, m_oProjectFile.ID),
                () => m_oStudioWebService.AbortS3AddProjectFile(m_oProjectFile.Project.PublicID, m_oProjectFile.ID),
                UploadProgressEvent);
        }
    }
}
