namespace Mirilix.Studio.Client.Transfers
{
    using System;

    /// <summary>
    /// A Studio project file transfer operation that checks-in an updated file.
    /// </summary>
    public class AmazonS3ProjectFileCheckInOperation : AmazonS3ProjectFileTransfer, ICheckInOperation
    {
        /// <summary>
        /// Occurs when the check-in progress has changed.
        /// </summary>
        /// <remarks>This event is raised frequently during an operation.</remarks>
        public event EventHandler<TransferEventArgs> CheckInProgressEvent;

        /// <summary>
        /// Initializes a new instance of the <see cref="AmazonS3ProjectFileCheckInOperation"/> class.
        /// </summary>
        /// <param name="pStudioWebService">A Studio Web Client to handle web service operations.</param>
        /// <param name="pProjectFile">The Studio project file that will be checked-in.</param>
        /// <param name="pDownloadTimeOutInSeconds">The maximum number of seconds that we would spend uploading the bits.</param>
        /// <param name="pRetryTimeOutInSeconds">The maximum number of seconds that we would retry the check-in.</param>
        /// <param name="pDelayBetweenUploadAttempts">The delay between upload attempts in milliseconds.</param>
        public AmazonS3ProjectFileCheckInOperation(
            IStudioWebService pStudioWebService,
            IStudioProjectFile pProjectFile,
            int pDownloadTimeOutInSeconds,
            int pRetryTimeOutInSeconds,
            int pDelayBetweenUploadAttempts)
            : base(pStudioWebService, pProjectFile, pDownloadTimeOutInSeconds, pRetryTimeOutInSeconds, pDelayBetweenUploadAttempts)
        {
        }

        /// <summary>
        /// Checks the project file in from the specified full path.
        /// </summary>
        /// <param name="pComment">The check-in comment.</param>
        /// <param name="pFullPath">The full path to the updated file.</param>
        /// <param name="pIsMajor">Indicates the checkin is a major revision.</param>
        /// <returns><see langword="true"/> if successful; otherwise, <see langword="false"/>.</returns>
        public bool CheckIn(string pComment, string pFullPath, bool? pIsMajor)
        {
            return Put(
                pFullPath,
                (crc, fileSize) => m_oStudioWebService.BeginS3CheckinProjectFile(m_oProjectFile.Project.PublicID, m_oProjectFile.ID),
                (crc, fileSize) => m_oStudioWebService.ConfirmS3CheckinProjectFile(m_oProjectFile.Project.PublicID, m_oProjectFile.ID, crc, fileSize, pComment, pIsMajor),
                () => m_oStudioWebService.AbortS3CheckinProjectFile(m_oProjectFile.Project.PublicID, m_oProjectFile.ID),
                CheckInProgressEvent);
        }
    }
}
