namespace Mirilix.Studio.Client.Transfers
{
    using System;
    using System.IO;
    using System.Threading;

    using Amazon;
    using Amazon.Runtime;
    using Amazon.S3;
    using Amazon.S3.Model;

    using Mirilix.Core.Utilities.IO;
    using DradeZa.Util;
    using Mirilix.Studio.Client.SDK;

    /// <summary>
    /// A Studio project file transfer operation that checks-in an updated file.
    /// </summary>
    public class AmazonS3ProjectFileCheckInOperation : ICheckInOperation
    {
        private readonly IStudioWebService m_oStudioWebService;
        private readonly IStudioProjectFile m_oProjectFile;
        private readonly int m_iRetryTimeOutInSeconds;
        private readonly int m_iDownloadTimeOutInSeconds;
        private readonly int m_iDelayBetweenUploadAttempts;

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
        {
            m_oStudioWebService = pStudioWebService;
            m_oProjectFile = pProjectFile;
            m_iRetryTimeOutInSeconds = pRetryTimeOutInSeconds;
            m_iDownloadTimeOutInSeconds = pDownloadTimeOutInSeconds;
            m_iDelayBetweenUploadAttempts = pDelayBetweenUploadAttempts;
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
            IAmazonS3 s3Client = null;

            // The checksum and size are taken from the file before upload and sent on
            // confirmation, so the file must not change during the check-in.
            int crc = CRC32.CalculateCRC(pFullPath);
            long fileSize = new FileInfo(pFullPath).Length;

            Client.SDK.Data.MirilixCollaborationResponse requestResult = null;
            try
            {
                // If starting the check-in fails, the server side is aborted on a best-effort
                // basis, and any abort failure is only logged so the original exception still
                // propagates.
                requestResult = m_oStudioWebService.BeginS3CheckinProjectFile(m_oProjectFile.Project.PublicID, m_oProjectFile.ID);
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception.ToString());

                try
                {
                    m_oStudioWebService.AbortS3CheckinProjectFile(m_oProjectFile.Project.PublicID, m_oProjectFile.ID);
                }
                catch (Exception abortException)
                {
                    PDFUtil.Report.Err(abortException.ToString());
                }

                // Rethrow the original exception so the block handler in CheckInFileData knows if it was canceled.
                throw exception;
            }

            try
            {
                // Only the first access key and the first storage object returned by the service
                // are used.
                var accessKeys = new
                {
                    AccessKey = requestResult.AWSAccessKeys[0].AccessKeyID,
                    SecretKey = requestResult.AWSAccessKeys[0].SecretKey,
                    SessionToken = requestResult.AWSAccessKeys[0].SessionToken
                };

                var s3Credentials = new
                {
                    BucketName = requestResult.S3Objects[0].BucketName,
                    ObjectKey = requestResult.S3Objects[0].ObjectKey
                };

                var config = new AmazonS3Config
                {
                    UseHttp = false
                };
                // The buffer is about a tenth of the file, capped at 1 MB, never below the SDK
                // default, and never above the file size plus one. For a 50 MB file that is 1 MB.
                // For a 100-byte file it is 101 bytes.
                config.BufferSize = Math.Min((int)fileSize + 1, Math.Max(config.BufferSize, Math.Min(1024 * 1024, (int)Math.Ceiling(fileSize / 10.0d))));
                // Progress is reported once per buffer, so a 1 MB buffer gives roughly ten to
                // fifty progress events for files of 10 to 50 MB.
                config.ProgressUpdateInterval = config.BufferSize;
                config.Timeout = TimeSpan.FromSeconds(m_iDownloadTimeOutInSeconds);
                config.RegionEndpoint = RegionEndpoint.USEast1;

                var credenitals = new SessionAWSCredentials(accessKeys.AccessKey, accessKeys.SecretKey, accessKeys.SessionToken);

                s3Client = new AmazonS3Client(credenitals, config);

                // Intermittent 403s have been seen on upload to S3, so retry for a little while before reporting an error.
                int retryTimeLimitMillisec = (int)TimeSpan.FromSeconds(m_iRetryTimeOutInSeconds).TotalMilliseconds;
                // Only the access-denied branch adds to this counter, so the time limit counts
                // slept delays and not time spent uploading.
                int waitTimeMillisec = 0;

                bool canceled = false;
                // The loop ends on success through break, on cancellation, or once the summed
                // delays reach the limit.
                while (waitTimeMillisec < retryTimeLimitMillisec && !canceled)
                {
                    try
                    {
                        var objRequest = new PutObjectRequest
                        {
                            BucketName = s3Credentials.BucketName,
                            Key = s3Credentials.ObjectKey,
                            ServerSideEncryptionMethod = ServerSideEncryptionMethod.AES256,
                        };

                        // We use a file stream here so that we are not entirely filling the HTTP buffer
                        using (objRequest.InputStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // The handler runs during PutObject. Setting Cancel closes the input
                            // stream, which makes the upload throw, and the catch below turns that
                            // into OperationCanceledException.
                            objRequest.StreamTransferProgress +=
                                (sender, args) =>
                                {
                                    var transferArgs = new TransferEventArgs(0, args.TransferredBytes, args.TotalBytes);
                                    if (CheckInProgressEvent != null)
                                    {
                                        CheckInProgressEvent(this, transferArgs);
                                    }

                                    if (transferArgs.Cancel)
                                    {
                                        canceled = true;
                                        objRequest.InputStream.Close();
                                    }
                                };

                            s3Client.PutObject(objRequest);
                        }

                        break;
                    }
                    catch (AmazonS3Exception amazonException)
                    {
                        // Access denied is treated as transient and retried after the configured
                        // delay. A skewed clock is reported with a user-facing message, and other
                        // storage errors are rethrown.
                        if (amazonException.ErrorCode == "AccessDenied")
                        {
                            Thread.Sleep(m_iDelayBetweenUploadAttempts);
                            waitTimeMillisec += m_iDelayBetweenUploadAttempts;
                        }
                        else if (amazonException.ErrorCode == "RequestTimeTooSkewed")
                        {
                            throw new InvalidOperationException(Properties.Resources.StrYourSystemClockIsNotSetToTheCorrectTime);
                        }
                        else
                        {
                            throw;
                        }
                    }
                    catch (Exception exception)
                    {
                        if (canceled)
                        {
                            throw new OperationCanceledException("Canceled by User", exception);
                        }
                    }
                }

                // The counter stays below the limit only when the loop exited through a successful
                // upload, because cancellation leaves by throwing. Only then is the check-in
                // confirmed.
                if (waitTimeMillisec < retryTimeLimitMillisec)
                {
                    m_oStudioWebService.ConfirmS3CheckinProjectFile(m_oProjectFile.Project.PublicID, m_oProjectFile.ID, crc, fileSize, pComment, pIsMajor);
                    return true;
                }
                else
                {
                    throw new TimeoutException();
                }
            }
            catch
            {
                // Every failure after the check-in begins, including cancellation, timeout and
                // clock skew, ends with the server check-in aborted and false returned instead of
                // an exception.
                m_oStudioWebService.AbortS3CheckinProjectFile(m_oProjectFile.Project.PublicID, m_oProjectFile.ID);
                return false;
            }
            finally
            {
                // The client is null here if the failure happened before it was created, for
                // example when the service response had no keys.
                if (s3Client != null)
                {
                    s3Client.Dispose();
                }
            }
        }
    }
}
