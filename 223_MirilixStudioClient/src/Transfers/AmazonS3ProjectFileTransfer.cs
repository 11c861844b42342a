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
    using Mirilix.Studio.Client.SDK.Data;

    /// <summary>
    /// A Studio project file transfer to Amazon S3: the web service begins it and names the temporary keys and the
    /// storage object, the file is put there, and the web service confirms it, or aborts it when anything fails.
    /// </summary>
    public abstract class AmazonS3ProjectFileTransfer
    {
        protected readonly IStudioWebService m_oStudioWebService;
        protected readonly IStudioProjectFile m_oProjectFile;
        private readonly int m_iRetryTimeOutInSeconds;
        private readonly int m_iDownloadTimeOutInSeconds;
        private readonly int m_iDelayBetweenUploadAttempts;

        /// <param name="pStudioWebService">A Studio Web Client to handle web service operations.</param>
        /// <param name="pProjectFile">The Studio project file that will be transferred.</param>
        /// <param name="pDownloadTimeOutInSeconds">The maximum number of seconds that we would spend uploading the bits.</param>
        /// <param name="pRetryTimeOutInSeconds">The maximum number of seconds that we would retry the upload.</param>
        /// <param name="pDelayBetweenUploadAttempts">The delay between upload attempts in milliseconds.</param>
        protected AmazonS3ProjectFileTransfer(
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
        /// Puts the file at the full path into the storage object that <paramref name="pBegin"/> names, then
        /// confirms it.
        /// </summary>
        /// <param name="pFullPath">The full path to the file.</param>
        /// <param name="pBegin">Begins the transfer on the server with the file's checksum and size.</param>
        /// <param name="pConfirm">Confirms the transfer on the server with the file's checksum and size.</param>
        /// <param name="pAbort">Aborts the transfer on the server.</param>
        /// <param name="pProgress">Raised with the put's progress; setting Cancel cancels the transfer.</param>
        /// <returns><see langword="true"/> if successful; otherwise, <see langword="false"/>.</returns>
        protected bool Put(
            string pFullPath,
            Func<int, long, MirilixCollaborationResponse> pBegin,
            Action<int, long> pConfirm,
            Action pAbort,
            EventHandler<TransferEventArgs> pProgress)
        {
            IAmazonS3 s3Client = null;

            // The checksum and size are taken from the file before upload and sent on
            // confirmation, so the file must not change during the transfer.
            int crc = CRC32.CalculateCRC(pFullPath);
            long fileSize = new FileInfo(pFullPath).Length;

            MirilixCollaborationResponse requestResult = null;
            try
            {
                // If starting the transfer fails, the server side is aborted on a best-effort
                // basis, and any abort failure is only logged so the original exception still
                // propagates.
                requestResult = pBegin(crc, fileSize);
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception.ToString());

                try
                {
                    pAbort();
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
                var s3Credentials = new
                {
                    BucketName = requestResult.S3Objects[0].BucketName,
                    ObjectKey = requestResult.S3Objects[0].ObjectKey
                };

                s3Client = CreateAmazonS3(CreateAWSCredentials(requestResult), CreateAmazonS3Config(fileSize, m_iDownloadTimeOutInSeconds));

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
                                    if (pProgress != null)
                                    {
                                        pProgress(this, transferArgs);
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
                // upload, because cancellation leaves by throwing. Only then is the transfer
                // confirmed.
                if (waitTimeMillisec < retryTimeLimitMillisec)
                {
                    pConfirm(crc, fileSize);
                    return true;
                }
                else
                {
                    throw new TimeoutException();
                }
            }
            catch
            {
                // Every failure after the transfer begins, including cancellation, timeout and
                // clock skew, ends with the server transfer aborted and false returned instead of
                // an exception.
                pAbort();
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

        /// <summary>
        /// Reads the storage object the web service names (at the version it names, if any) and hands its content
        /// to <paramref name="pSave"/>.
        /// </summary>
        /// <param name="pResult">The web service's answer: the temporary keys and the storage object.</param>
        /// <param name="pConfig">The storage client's settings.</param>
        /// <param name="pSave">Saves the content; its result is returned.</param>
        internal static bool Get(MirilixCollaborationResponse pResult, AmazonS3Config pConfig, Func<Stream, bool> pSave)
        {
            try
            {
                var objRequest = new GetObjectRequest
                {
                    BucketName = pResult.S3Objects[0].BucketName,
                    Key = pResult.S3Objects[0].ObjectKey,
                    VersionId = pResult.S3Objects[0].VersionID
                };

                using (IAmazonS3 s3Client = new AmazonS3Client(CreateAWSCredentials(pResult), pConfig))
                using (GetObjectResponse response = s3Client.GetObject(objRequest))
                {
                    return pSave(response.ResponseStream);
                }
            }
            catch (AmazonS3Exception amazonException)
            {
                if (amazonException.ErrorCode == "RequestTimeTooSkewed")
                {
                    throw new InvalidOperationException(Properties.Resources.StrYourSystemClockIsNotSetToTheCorrectTime);
                }

                throw;
            }
        }

        /// <summary>
        /// The storage client's settings for a file of the given size: HTTPS in the US East region, a buffer of
        /// about a tenth of the file, and the given timeout (the SDK's when none is given).
        /// </summary>
        internal static AmazonS3Config CreateAmazonS3Config(long pFileSize, int? pTimeOutInSeconds)
        {
            var config = new AmazonS3Config
            {
                UseHttp = false
            };
            // The buffer is about a tenth of the file, capped at 1 MB, never below the SDK
            // default, and never above the file size plus one. For a 50 MB file that is 1 MB.
            // For a 100-byte file it is 101 bytes.
            config.BufferSize = Math.Min((int)pFileSize + 1, Math.Max(config.BufferSize, Math.Min(1024 * 1024, (int)Math.Ceiling(pFileSize / 10.0d))));
            // Progress is reported once per buffer, so a 1 MB buffer gives roughly ten to
            // fifty progress events for files of 10 to 50 MB.
            config.ProgressUpdateInterval = config.BufferSize;
            if (pTimeOutInSeconds.HasValue)
            {
                config.Timeout = TimeSpan.FromSeconds(pTimeOutInSeconds.Value);
            }
            config.RegionEndpoint = RegionEndpoint.USEast1;
            return config;
        }

        /// <summary>
        /// The first of the temporary keys the web service gives.
        /// </summary>
        internal static AWSCredentials CreateAWSCredentials(MirilixCollaborationResponse pResult)
        {
            // Only the first access key and the first storage object returned by the service
            // are used.
            return new SessionAWSCredentials(pResult.AWSAccessKeys[0].AccessKeyID, pResult.AWSAccessKeys[0].SecretKey, pResult.AWSAccessKeys[0].SessionToken);
        }

        protected virtual IAmazonS3 CreateAmazonS3(AWSCredentials credentials, AmazonS3Config config)
        {
            return new AmazonS3Client(credentials, config);
        }
    }
}
