/*
 * Adds a new file to a project through S3 in three service steps. The web service begins the add
 * with the folder, name, CRC and size and returns credentials, a bucket and key, and the new
 * file's ID; PutObject then sends the file, and the service is told to confirm or abort. Upload
 * stores the returned ID in the project file, where the confirm and abort calls read it. Retried
 * S3 rejections end in a timeout once the budget runs out, and cancels and most failures return
 * false.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    #region Using Directives

    using Amazon;
    using Amazon.Runtime;
    using Amazon.S3;
    using Amazon.S3.Model;
    using DradeZa.Util;
    using Mirilix.Core.Utilities.IO;
    using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
    using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
    using Mirilix.Studio.Data.ResponseObjects;
    using System;
    using System.IO;
    using System.Threading;

    #endregion Using Directives

    /// <summary>
    /// Each instance is bound to one project file. Upload reads its folder, name and ID and
    /// overwrites its ID.
    /// </summary>
    public class AmazonS3ProjectFileUploadOperation : IUploadOperation
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AmazonS3ProjectFileUploadOperation"/> class.
        /// </summary>
        /// <param name="pStudioWebService">
        /// The <see cref="IStudioWebService"/>.
        /// </param>
        /// <param name="pProjectFile">
        /// <see cref="IProjectFile"/> to upload.
        /// </param>
        public AmazonS3ProjectFileUploadOperation(
            IStudioWebService pStudioWebService,
            IProjectFile pProjectFile,
            int pDownloadTimeOutInSeconds,
            int pDelayBetweenUploadAttempts,
            int pRetryTimeOutInSeconds)
        {
            // The parameters come in the order download timeout, delay, retry timeout, which
            // differs from the order in AmazonS3ProjectFileCheckInOperation, so callers must match
            // this order.
            m_StudioWebService = pStudioWebService;
            m_ProjectFile = pProjectFile;
            m_DownloadTimeOutInSeconds = pDownloadTimeOutInSeconds;
            m_DelayBetweenUploadAttempts = pDelayBetweenUploadAttempts;
            m_RetryTimeOutInSeconds = pRetryTimeOutInSeconds;
        }

        #endregion Constructors

        #region IUploadOperation Interface

        public bool Upload(string pFullPath, Action<UploadEventArgs> pCallback)
        {
            IAmazonS3 client = null;

            // The CRC and length are read before the begin call, so a missing or locked file
            // throws here with nothing begun.
            int fileCRC = CRC32.CalculateCRC(pFullPath);
            long fileSize = new FileInfo(pFullPath).Length;

            MirilixCollaborationResponse response = null;

            // If the begin call fails, the failure is reported and an abort is attempted with
            // whatever ID the project file holds at this point. The original exception is then
            // rethrown, and a failure of the abort is only reported.
            try
            {
                response = m_StudioWebService.BeginS3AddProjectFile(m_ProjectFile.Project.PublicID, m_ProjectFile.ParentFolderID,
                        m_ProjectFile.Name, fileCRC, fileSize);
            }
            catch (Exception exBegin)
            {
                PDFUtil.Report.Err(exBegin.ToString());
                try
                {
                    m_StudioWebService.AbortS3AddProjectFile(m_ProjectFile.Project.PublicID, m_ProjectFile.ID);
                }
                catch (Exception exAbort)
                {
                    PDFUtil.Report.Err(exAbort.ToString());
                }

                throw exBegin;
            }

            try
            {
                var credentials = new
                {
                    AccessKey = response.AWSAccessKeys[0].AccessKeyID,
                    SecretKey = response.AWSAccessKeys[0].SecretKey,
                    SessionToken = response.AWSAccessKeys[0].SessionToken
                };

                // Only the first key, the first S3 object and the first project file in the
                // response are read. An empty list throws and ends in the general catch, which
                // aborts and returns false.
                var s3 = new
                {
                    BucketName = response.S3Objects[0].BucketName,
                    ObjectKey = response.S3Objects[0].ObjectKey,
                    ProjectFileID = response.ProjectFiles[0].ID
                };

                // The ID is set before the retry loop because the confirm and abort calls below
                // identify the file by m_ProjectFile.ID. The caller's object keeps this ID even
                // when Upload fails.
                m_ProjectFile.SetID(s3.ProjectFileID);

                var awsCredentials = new SessionAWSCredentials(credentials.AccessKey, credentials.SecretKey, credentials.SessionToken);

                var clientConfig = new AmazonS3Config();
                clientConfig.UseHttp = false;

                client = new AmazonS3Client(awsCredentials, clientConfig);

                // The retry budget in seconds becomes milliseconds to match the delay. For
                // example, 10 seconds with a 500 ms delay allows attempts at i = 0, 500, ...,
                // 9500, twenty in all, before a TimeoutException.
                int timeinms = (int)TimeSpan.FromSeconds(m_RetryTimeOutInSeconds).TotalMilliseconds;

                int i = 0;
                bool canceled = false;

                while (i < timeinms && !canceled)
                {
                    try
                    {
                        var request = new PutObjectRequest()
                        {
                            BucketName = s3.BucketName,
                            Key = s3.ObjectKey,
                            Timeout = TimeSpan.FromSeconds(m_DownloadTimeOutInSeconds),
                        };

                        EventHandler<StreamTransferProgressArgs> handleTransferProgress = null;

                        // The file is reopened on every attempt, so each retry resends it from the
                        // first byte.
                        using (var fileStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            request.InputStream = fileStream;

                            // When the callback sets Cancel, the flag is recorded and the request
                            // stream is closed, which ends the running transfer. The flag also
                            // stops any further retries.
                            handleTransferProgress = ((sender, args) =>
                            {

                                var progressEvent = new UploadEventArgs(args.TotalBytes, args.TransferredBytes);

                                if (pCallback != null)
                                {
                                    pCallback(progressEvent);
                                }

                                if (progressEvent.Cancel)
                                {
                                    canceled = true;
                                    request.InputStream.Close();
                                }
                            });

                            request.StreamTransferProgress += handleTransferProgress;

                            client.PutObject(request);
                        }

                        break;
                    }

                    catch (AmazonS3Exception PAWS3Ex)
                    {
                        // InvalidAccessKeyId and AccessDenied are retried the same way. Any other
                        // S3 error goes to the AmazonS3Exception catch below, which aborts and
                        // rethrows. A zero delay leaves i at 0, so retries continue while these
                        // errors repeat.
                        if ((PAWS3Ex.ErrorCode == @"InvalidAccessKeyId") ||
                            (PAWS3Ex.ErrorCode == @"AccessDenied"))
                        {
                            Thread.Sleep(m_DelayBetweenUploadAttempts);
                            i += m_DelayBetweenUploadAttempts;
                        }
                        else
                        {
                            throw;
                        }
                    }
                    catch (Exception e)
                    {
                        // A non-S3 failure is reported as a user cancel only when the user
                        // canceled; any other failure is rethrown as it is.
                        if (canceled)
                        {
                            throw new OperationCanceledException("Canceled by User", e);
                        }
                        throw;
                    }
                }

                // This handles a cancel that did not surface as a non-S3 exception. Examples are
                // an attempt that then failed with a retried code, or a PutObject that returned
                // normally after the stream was closed.
                if (canceled)
                {
                    throw new OperationCanceledException("Canceled by User");
                }

                // i below the budget means the loop ended by its break, and only then is the add
                // confirmed.
                if (i < timeinms)
                {
                    m_StudioWebService.ConfirmS3AddProjectFile(m_ProjectFile.Project.PublicID, m_ProjectFile.ID);

                    return true;
                }

                // The exception is thrown inside the try so that the general catch aborts the add
                // and returns false.
                throw new TimeoutException();

            }
            catch (AmazonS3Exception ex)
            {
                // An S3 error that reaches here is a PutObject error that is not retried. It is
                // reported, the add is aborted, and the exception is rethrown instead of becoming
                // false.
                PDFUtil.Report.Err(ex.ToString());
                try
                {
                    m_StudioWebService.AbortS3AddProjectFile(m_ProjectFile.Project.PublicID, m_ProjectFile.ID);
                    
                }
                catch (Exception exAbort)
                {
                    PDFUtil.Report.Err(exAbort.ToString());
                }
                
                throw ex;
            }
            catch (Exception ex)
            {
                // Cancels raised by this method carry exactly the message "Canceled by User" and
                // are not reported as errors; changing that text at either throw would get them
                // reported. Everything that lands here, timeouts and cancels included, aborts the
                // add and returns false.
                if (ex.Message != "Canceled by User")
                {
                    PDFUtil.Report.Err(ex.ToString());
                }
                try
                {
                    m_StudioWebService.AbortS3AddProjectFile(m_ProjectFile.Project.PublicID, m_ProjectFile.ID);
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e.ToString());
                }

                return false;
            }
            finally
            {
                // The client is disposed on every path, including rethrown S3 errors.
                if (client != null)
                    client.Dispose();
            }
        }

        #endregion IUploadOperation Interface

        #region Private Members

        private IStudioWebService m_StudioWebService;
        private IProjectFile m_ProjectFile;
        /// <summary>
        /// The download timeout, in seconds, sets each PutObject request's Timeout. The delay is in
        /// milliseconds and the retry budget is in seconds.
        /// </summary>
        private int m_DownloadTimeOutInSeconds;
        private int m_DelayBetweenUploadAttempts;
        private int m_RetryTimeOutInSeconds;
        
        #endregion Private Members
    }
}
