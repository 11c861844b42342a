/*
 * Checks a new revision of an existing project file into storage in three service steps. The web
 * service begins the check-in and returns temporary credentials with a bucket and key, the file is
 * sent there with an S3 PutObject call, and the service is then told to confirm or abort. CheckIn
 * runs this whole sequence synchronously, and the CRC and size it computes before the begin step
 * go to the confirm call. An upload rejected as AccessDenied is retried after a delay until the
 * retry budget is spent.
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
    /// Each instance is bound to one project file and one web service through its constructor.
    /// </summary>
    public class AmazonS3ProjectFileCheckInOperation : ICheckInOperation
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AmazonS3ProjectFileCheckInOperation"/> class.
        /// </summary>
        /// <param name="pStudioWebService">
        /// The <see cref="IStudioWebService"/>.
        /// </param>
        /// <param name="pProjectFile">
        /// <see cref="IProjectFile"/> to check in.
        /// </param>
        public AmazonS3ProjectFileCheckInOperation(
            IStudioWebService pStudioWebService,
            IProjectFile pProjectFile,
            int pDownloadTimeOutInSeconds,
            int pRetryTimeOutInSeconds,
            int pDelayBetweenUploadAttempts)
        {
            // The constructor only stores its arguments; nothing is checked or contacted until
            // CheckIn runs.
            m_StudioWebService = pStudioWebService;
            m_ProjectFile = pProjectFile;
            m_RetryTimeOutInSeconds = pRetryTimeOutInSeconds;
            m_DownloadTimeOutInSeconds = pDownloadTimeOutInSeconds;
            m_DelayBetweenUploadAttempts = pDelayBetweenUploadAttempts;
        }

        #endregion Constructors

        #region ICheckInOperation Interface

        /// <summary>
        /// Uploads a local file to Studio WF.
        /// </summary>
        /// <param name="pComment">
        /// The comment required to check in.
        /// </param>
        /// <param name="pFullPath">
        /// The full path of the file to upload.
        /// </param>
        /// <param name="pCallback">
        /// Callback to push progress into.
        /// </param>
        /// <returns></returns>
        public bool CheckIn(string pComment, string pFullPath, Action<CheckInEventArgs> pCallback)
        {
            IAmazonS3 client = null;

            // The CRC and length are read from the local file before any service call. A missing
            // or locked file therefore fails here, with no check-in begun and nothing to abort.
            int fileCRC = CRC32.CalculateCRC(pFullPath);
            long fileSize = new FileInfo(pFullPath).Length;

            MirilixCollaborationResponse response = null;

            // If the begin call fails, an abort is still attempted and the original exception is
            // rethrown. An error from the abort itself is only reported.
            try
            {
                response = m_StudioWebService.BeginS3CheckinProjectFile(m_ProjectFile.Project.PublicID, m_ProjectFile.ID);
            }
            catch (Exception exBegin)
            {
                PDFUtil.Report.Err(exBegin.ToString());
                try
                {
                    m_StudioWebService.AbortS3CheckinProjectFile(m_ProjectFile.Project.PublicID, m_ProjectFile.ID);
                }
                catch (Exception exAbort)
                {
                    PDFUtil.Report.Err(exAbort.ToString());
                }

                throw exBegin;
            }

            try
            {
                // Only the first entry of AWSAccessKeys and S3Objects is used. An empty or null
                // list throws here and ends in the abort-and-return-false path below.
                var credentials = new
                {
                    AccessKey = response.AWSAccessKeys[0].AccessKeyID,
                    SecretKey = response.AWSAccessKeys[0].SecretKey,
                    SessionToken = response.AWSAccessKeys[0].SessionToken
                };

                var s3 = new
                {
                    BucketName = response.S3Objects[0].BucketName,
                    ObjectKey = response.S3Objects[0].ObjectKey
                };

                var awsCredentials = new SessionAWSCredentials(credentials.AccessKey, credentials.SecretKey, credentials.SessionToken);
                client = new AmazonS3Client(awsCredentials);

                // The retry budget is converted from seconds to milliseconds because i grows by
                // the delay, which Thread.Sleep treats as milliseconds. For example, 30 seconds
                // gives 30000, and a 2000 ms delay allows attempts at i = 0, 2000, ..., 28000,
                // fifteen in all, before i reaches 30000.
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

                        // The file is reopened on every attempt, so each retry sends the whole
                        // file from its first byte. FileShare.Read lets other readers keep the
                        // file open meanwhile.
                        using (var fileStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            request.InputStream = fileStream;

                            // The handler passes S3's own total and transferred byte counts to the
                            // callback. When the callback sets Cancel, the handler records it and
                            // closes the request stream that PutObject is reading.
                            handleTransferProgress = ((sender, args) =>
                            {
                                var progressEvent = new CheckInEventArgs(args.TotalBytes,args.TransferredBytes);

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

                        // This line is reached only when PutObject returned normally. Leaving the
                        // loop here keeps i below the budget, so the confirm branch runs.
                        break;
                    }

                    catch (AmazonS3Exception PAWS3Ex)
                    {
                        // Only AccessDenied is retried; any other S3 error is rethrown to the
                        // outer catch, which aborts the check-in. With a zero delay i never
                        // advances, so retries go on for as long as AccessDenied keeps coming
                        // back.
                        if (PAWS3Ex.ErrorCode == @"AccessDenied")
                        {
                            Thread.Sleep(m_DelayBetweenUploadAttempts);
                            i += m_DelayBetweenUploadAttempts;
                        }
                        else
                        {
                            throw;
                        }
                    }
                }

                // i is still below the budget only when the loop ended through the break. This
                // test separates a stored upload from an exhausted retry budget.
                if (i < timeinms)
                {
                    m_StudioWebService.ConfirmS3CheckinProjectFile(m_ProjectFile.Project.PublicID, m_ProjectFile.ID, fileCRC, fileSize, pComment);

                    return true;
                }

                // The exception is thrown inside the try so that the catch below aborts the
                // check-in and turns the timeout into a false return.
                throw new TimeoutException();

            }
            catch
            {
                // Any exception raised after the begin step ends here. The service is told to
                // abort, and the caller gets false instead of an exception. If the abort call
                // itself throws, that exception leaves CheckIn.
                m_StudioWebService.AbortS3CheckinProjectFile(m_ProjectFile.Project.PublicID, m_ProjectFile.ID);

                return false;
            }
            finally
            {
                // The client is disposed on every path, including success, timeout and a failed
                // abort.
                if (client != null)
                    client.Dispose();
            }
        }

        #endregion ICheckInOperation Interface

        #region Private Members

        private IStudioWebService m_StudioWebService;
        private IProjectFile m_ProjectFile;
        /// <summary>
        /// The retry budget is in seconds and the delay between attempts is in milliseconds. The
        /// download timeout, in seconds, sets each PutObject request's Timeout.
        /// </summary>
        private int m_RetryTimeOutInSeconds;
        private int m_DownloadTimeOutInSeconds;
        private int m_DelayBetweenUploadAttempts;

        #endregion Private Members
    }
}
