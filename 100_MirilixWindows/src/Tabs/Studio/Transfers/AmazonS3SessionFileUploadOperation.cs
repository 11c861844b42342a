/*
 * Uploads a session document to S3 through two calls that must come in order. BeginUpload asks the
 * studio web service to add the document and keeps the response, which holds temporary keys, the
 * bucket and object key, and the new document ID. An Upload overload then sends the bytes with
 * PutObject and confirms the add. The path overload opens the file and passes its stream to the
 * stream overload, which leaves the stream open for its caller to dispose. After begin, failures
 * call the abort service for DocumentID, and UploadProgressEvent lets subscribers follow progress
 * and cancel.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities.IO;
using DradeZa.Util;
using Mirilix.Studio.Data.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Sessions;
using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;

namespace Mirilix.Windows.Tabs.Studio.Transfers
{
    public class AmazonS3SessionFileUploadOperation : ISessionDocumentUploadOperation
    {
        private event EventHandler<TransferEventArgs> mUploadProgressEvent;

        readonly IStudioWebService mStudioWebService;
        readonly string mPublicSessionID;
        readonly string mFileName;
        readonly string mSourcePath;
        /// <summary>
        /// Seconds; converted into the millisecond budget for credential retries.
        /// </summary>
        readonly int mRetryTimeOutInSeconds;
        /// <summary>
        /// Seconds; used as the PutObject timeout of each attempt.
        /// </summary>
        readonly int mDownloadTimeOutInSeconds;
        /// <summary>
        /// Milliseconds, passed straight to Thread.Sleep and added to the retry counter.
        /// </summary>
        readonly int mDelayBetweenUploadAttempts;

        /// <summary>
        /// Set by BeginUpload and read by the stream Upload; it is reset to null at the start of
        /// every BeginUpload.
        /// </summary>
        MirilixCollaborationResponse mBeginUploadResponse;
        /// <summary>
        /// Zero until the stream Upload copies the document ID out of the begin response; every
        /// confirm and abort call sends this value.
        /// </summary>
        int mSessionDocumentID;

        public AmazonS3SessionFileUploadOperation(IStudioWebService pStudioWebService, string pPublicSessionID,
            string pFileName, string pSourcePath, int pRetryTimeOutInSeconds, int pDownloadTimeOutInSeconds,
            int pDelayBetweenUploadAttempts)
        {
            mStudioWebService = pStudioWebService;
            mPublicSessionID = pPublicSessionID;
            mFileName = pFileName;
            mSourcePath = pSourcePath;
            mRetryTimeOutInSeconds = pRetryTimeOutInSeconds;
            mDownloadTimeOutInSeconds = pDownloadTimeOutInSeconds;
            mDelayBetweenUploadAttempts = pDelayBetweenUploadAttempts;
        }

        public event EventHandler<TransferEventArgs> UploadProgressEvent
        {
            add { mUploadProgressEvent += value; }
            remove { mUploadProgressEvent -= value; }
        }

        public int DocumentID
        {
            get { return mSessionDocumentID; }
            private set { mSessionDocumentID = value; }
        }

        /// <summary>
        /// Does not call BeginUpload, so a successful begin has to come first. The file stream is
        /// disposed here once the upload returns or throws.
        /// </summary>
        public bool Upload(string pFullPath)
        {
            var crc = CRC32.CalculateCRC(pFullPath);
            var size = new FileInfo(pFullPath).Length;
            var stream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            using (stream)
                return Upload(stream, crc, size);
        }

        public bool BeginUpload(int crc, long size)
        {
            // Cleared first, so a failed begin cannot leave an older response behind for Upload to
            // use.
            mBeginUploadResponse = null;
            try
            {
                mBeginUploadResponse = mStudioWebService.BeginS3AddSessionDocument(mPublicSessionID, mFileName,
                    mSourcePath, size, crc);
            }
            catch (StudioException ex)
            {
                // This error code alone yields false, with no logging and no abort; any other
                // studio error is rethrown untouched.
                if (ex.ErrorCode == 30000)
                {
                    return false;
                }
                throw;
            }
            catch (Exception ex)
            {
                // Other failures are logged, and the abort is tried with DocumentID. Because this
                // begin produced no ID, that value is 0 or one left by an earlier upload. A
                // failure of the abort is only logged.
                PDFUtil.Report.Err(ex.ToString());
                try
                {
                    mStudioWebService.AbortS3SessionDocument(mPublicSessionID, DocumentID);
                }
                catch (Exception ex2)
                {
                    PDFUtil.Report.Err(ex2.ToString());
                }
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Without a prior successful BeginUpload, reading mBeginUploadResponse throws, and the
        /// general catch below turns that into a logged abort and a false result.
        /// </summary>
        public bool Upload(Stream pFileStream, int crc, long size)
        {
            AmazonS3 s3 = null;

            try
            {
                // Get a new temp credentials for the S3 bucket
                var awsAccessKeyCredentials = new { AccessKey = mBeginUploadResponse.AWSAccessKeys[0].AccessKeyID, SecretKey = mBeginUploadResponse.AWSAccessKeys[0].SecretKey, SessionToken = mBeginUploadResponse.AWSAccessKeys[0].SessionToken };
                var folderPath = new { BucketName = mBeginUploadResponse.S3Objects[0].BucketName, ObjectKey = mBeginUploadResponse.S3Objects[0].ObjectKey };
                DocumentID = mBeginUploadResponse.SessionDocuments[0].DocumentID;

                // Send Put Object to S3
                var config = new AmazonS3Config {CommunicationProtocol = Protocol.HTTPS};

                {
                    var credentials = new SessionAWSCredentials(awsAccessKeyCredentials.AccessKey, awsAccessKeyCredentials.SecretKey, awsAccessKeyCredentials.SessionToken);
                    s3 = new AmazonS3Client(credentials, config);
                }

                // Attempt upload for our timeout period
                var allowedMillis = (int)TimeSpan.FromSeconds(mRetryTimeOutInSeconds).TotalMilliseconds;
                var millis = 0;
                bool canceled = false;
                // Remembered so a retry can rewind the caller's stream to where this call found
                // it. Example: a stream at position 100 that fails midway at 5000 is set back to
                // 100 before the next attempt. A non-seekable stream is sent again from wherever
                // the failed attempt left it.
                long startPosition = pFileStream.CanSeek ? pFileStream.Position : 0;

                while (millis < allowedMillis && !canceled)
                {
                    try
                    {
                        EventHandler<PutObjectProgressArgs> handler = null;
                        {
                            var putRequest = new PutObjectRequest
                            {
                                BucketName = folderPath.BucketName,
                                Key = folderPath.ObjectKey,
                                Timeout = (int)TimeSpan.FromSeconds(mDownloadTimeOutInSeconds).TotalMilliseconds,
                                AutoCloseStream = false
                            };

                            // The caller disposes its stream, so a credential retry can send it again.
                            putRequest.InputStream = pFileStream;
                            {
                                // On cancel, the handler sets the flag and closes the stream the
                                // caller passed in, which makes the running PutObject fail.
                                handler =
                                    (sender, args) =>
                                    {
                                        var eventArgs = new TransferEventArgs(0, args.TransferredBytes, args.TotalBytes);
                                        if (mUploadProgressEvent != null)
                                            mUploadProgressEvent(this, eventArgs);
                                        if (eventArgs.Cancel)
                                        {
                                            canceled = true;
                                            putRequest.InputStream.Close();
                                        }
                                    };
                                putRequest.PutObjectProgressEvent += handler;
                                s3.PutObject(putRequest);
                            }
                        }

                        break;
                    }
                    catch (AmazonS3Exception s3Ex)
                    {
                        if (s3Ex.ErrorCode == "RequestTimeTooSkewed")
                        {
                            throw new InvalidOperationException(Resources.StrYourSystemClockIsNotSetToTheCorrectTime);
                        }
                        // Only these two codes are retried, after the delay and with the stream
                        // rewound when it can seek; the same client and keys are reused for the
                        // next attempt.
                        if (s3Ex.ErrorCode == "InvalidAccessKeyId" || s3Ex.ErrorCode == "AccessDenied")
                        {
                            Thread.Sleep(mDelayBetweenUploadAttempts);
                            millis += mDelayBetweenUploadAttempts;
                            if (pFileStream.CanSeek)
                                pFileStream.Position = startPosition;

                            // If we get here, our credentials need to be refreshed. We should fall into the retry loop
                        }
                        else
                        {
                            throw;
                        }
                    }
                    catch (WebException wex)
                    {
                        // A cancelled web request counts as a user cancel even if no handler set
                        // the flag. Other web errors reach the general catch, which logs them,
                        // aborts the add and returns false.
                        if (wex.Status == WebExceptionStatus.RequestCanceled)
                        {
                            throw new OperationCanceledException("Canceled by User", wex);
                        }
                        throw;
                    }
                    catch (Exception ex) when (canceled)
                    {
                        throw new OperationCanceledException("Canceled by User", ex);
                    }
                }

                // A cancel that PutObject completed despite, or offline mode on the shared
                // StudioManager client, returns false here with no confirm and no abort, even
                // after the bytes were sent.
                if (canceled || StudioManager.Client.Mode == StudioClientMode.OfflineMode)
                {
                    return false;
                }

                // Under the budget means the loop ended through the break, so the add is
                // confirmed. Otherwise the TimeoutException below reaches the general catch and
                // ends as false.
                if (millis < allowedMillis)
                {
                    mStudioWebService.ConfirmS3AddSessionDocument(mPublicSessionID, DocumentID);

                    return true;
                }
                throw new TimeoutException();
            }
            catch (AmazonS3Exception ex)
            {
                // S3 errors that are not retried are logged, the add is aborted, and the exception
                // is rethrown.
                PDFUtil.Report.Err(ex.ToString());
                try
                {
                    mStudioWebService.AbortS3SessionDocument(mPublicSessionID, DocumentID);
                }
                catch (Exception ex2)
                {
                    PDFUtil.Report.Err(ex2.ToString());
                }
                throw ex;
            }
            catch (OperationCanceledException)
            {
                // Cancels are not logged. The abort is attempted, any failure of it is ignored,
                // and the cancel is then rethrown.
                try
                {
                    mStudioWebService.AbortS3SessionDocument(mPublicSessionID, DocumentID);
                }
                catch
                {
                }
                throw;
            }
            catch (Exception ex)
            {
                // Everything else ends here: the clock error raised from the inner S3 catch, a
                // timeout, a failed confirm and a missing begin response. Each is logged and
                // aborted and gives false, whereas the project file upload rethrows the clock
                // error.
                PDFUtil.Report.Err(ex.ToString());
                try
                {
                    mStudioWebService.AbortS3SessionDocument(mPublicSessionID, DocumentID);
                }
                catch (Exception ex2)
                {
                    PDFUtil.Report.Err(ex2.ToString());
                }
                return false;
            }
            finally
            {
                s3?.Dispose();
            }
        }
    }
}
