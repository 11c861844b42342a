/*
 * Uploads one local file as a new project file in three steps with the studio web service. First,
 * a begin call that receives the file's CRC and size returns temporary S3 keys, the bucket and
 * object key, and the new project file ID. Next, the file is sent with PutObject, retrying on
 * credential errors until a time budget runs out. Finally, a confirm call finishes the add. Every
 * failure caught after the begin attempt triggers an abort call for the project file before the
 * method throws or returns false. UploadProgressEvent subscribers can follow progress and cancel
 * by setting Cancel on the event args.
 */
using System;
using System.IO;
using System.Threading;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Mirilix.Core.Utilities.IO;
using DradeZa.Util;
using Mirilix.Studio.Data.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Projects;

namespace Mirilix.Windows.Tabs.Studio.Transfers
{
    public class AmazonS3ProjectFileUploadOperation : IUploadOperation
    {
        /// <summary>
        /// Backing delegate for UploadProgressEvent. The put progress handler raises it directly
        /// and then reads Cancel back from the same args object after every subscriber has run.
        /// </summary>
        private event EventHandler<TransferEventArgs> mUploadProgressEvent;

        readonly IStudioWebService mStudioWebService;
        readonly IStudioProjectFile mProjectFile;
        /// <summary>
        /// Used as the timeout of each PutObject attempt, converted from seconds to milliseconds:
        /// 120 becomes 120000.
        /// </summary>
        readonly int mDownloadTimeOutInSeconds;
        /// <summary>
        /// Milliseconds, since it goes straight to Thread.Sleep and is added to the millisecond
        /// counter, unlike the two values beside it, which are seconds.
        /// </summary>
        readonly int mDelayBetweenUploadAttempts;
        readonly int mRetryTimeOutInSeconds;
        
        public AmazonS3ProjectFileUploadOperation(IStudioWebService pStudioWebService, IStudioProjectFile pProjectFile,
            int pDownloadTimeOutInSeconds, int pDelayBetweenUploadAttempts, int pRetryTimeOutInSeconds)
        {
            mStudioWebService = pStudioWebService;
            mProjectFile = pProjectFile;
            mDownloadTimeOutInSeconds = pDownloadTimeOutInSeconds;
            mDelayBetweenUploadAttempts = pDelayBetweenUploadAttempts;
            mRetryTimeOutInSeconds = pRetryTimeOutInSeconds;
        }

        public event EventHandler<TransferEventArgs> UploadProgressEvent
        {
            add { mUploadProgressEvent += value; }
            remove { mUploadProgressEvent -= value; }
        }
        
        public bool Upload(string pFullPath)
        {
            AmazonS3 s3 = null;
            // The CRC and length are taken from the file on disk before the begin call, which
            // receives both.
            var crc = CRC32.CalculateCRC(pFullPath);
            var size = new FileInfo(pFullPath).Length;

            var response = default(MirilixCollaborationResponse);
            try
            {
                response = mStudioWebService.BeginS3AddProjectFile(mProjectFile.Project.PublicID,
                    mProjectFile.ParentFolderID, mProjectFile.Name, crc, size);
            }
            catch (Exception ex)
            {
                // Begin failed, so SetID has not run, and the abort below sends whatever ID
                // mProjectFile already held. A failure of the abort is only logged, so the
                // original exception is still the one thrown.
                PDFUtil.Report.Err(ex.ToString());
                try
                {
                    mStudioWebService.AbortS3AddProjectFile(mProjectFile.Project.PublicID, mProjectFile.ID);
                }
                catch (Exception ex2)
                {
                    PDFUtil.Report.Err(ex2.ToString());
                }
                throw ex;
            }
            
            try
            {
                // Get a new temp credentials for the S3 bucket
                var awsAccessKeyCredentials = new { AccessKey = response.AWSAccessKeys[0].AccessKeyID, SecretKey = response.AWSAccessKeys[0].SecretKey, SessionToken = response.AWSAccessKeys[0].SessionToken };
                var folderPath = new { BucketName = response.S3Objects[0].BucketName, ObjectKey = response.S3Objects[0].ObjectKey };
                var newProjectFileID = response.ProjectFiles[0].ID;
                // The new ID has to be stored before any later step, because the confirm call and
                // every abort call read mProjectFile.ID.
                mProjectFile.SetID(newProjectFileID);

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
                                Timeout = (int) TimeSpan.FromSeconds(mDownloadTimeOutInSeconds).TotalMilliseconds
                            };

                            // A fresh FileStream is opened for every attempt, so a retry sends the
                            // file from its first byte, and the using block closes it whether the
                            // attempt succeeds or fails.
                            using (putRequest.InputStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read,
                                FileShare.Read))
                            {
                                // Runs on each SDK progress report. When a subscriber sets Cancel,
                                // the flag stops the retry loop, and closing the input stream
                                // makes the running PutObject fail.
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
                        // Retrying cannot fix a skewed clock, so this error becomes an
                        // InvalidOperationException carrying the clock message. Because it is
                        // thrown from this catch, it skips the sibling catch below and reaches the
                        // outer general catch, which aborts the add and rethrows it.
                        if (s3Ex.ErrorCode == "RequestTimeTooSkewed")
                        {
                            throw new InvalidOperationException(Resources.StrYourSystemClockIsNotSetToTheCorrectTime);
                        }
                        if (s3Ex.ErrorCode == "InvalidAccessKeyId" || s3Ex.ErrorCode == "AccessDenied")
                        {
                            // Only these two codes are retried. Each retry sleeps for the delay
                            // and then reuses the same client and keys; any other S3 error is
                            // rethrown to the outer S3 catch.
                            Thread.Sleep(mDelayBetweenUploadAttempts);
                            millis += mDelayBetweenUploadAttempts;

                            // If we get here, our credentials need to be refreshed. We should fall into the retry loop
                        }
                        else
                        {
                            throw;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure after the user asked to cancel, such as the closed stream, is
                        // treated as a user cancel; any other failure is passed on.
                        if (!canceled)
                            throw;
                        throw new OperationCanceledException("Canceled by User", ex);
                    }
                }

                if (canceled)
                {
                    throw new OperationCanceledException("Canceled by User");
                }

                // Millis only grows inside the credential catch and the loop only runs while it is
                // under the budget. A value still under the budget here therefore means the loop
                // ended through the break after a successful put.
                if (millis < allowedMillis)
                {
                    mStudioWebService.ConfirmS3AddProjectFile(mProjectFile.Project.PublicID, mProjectFile.ID);

                    return true;
                }

                throw new TimeoutException();
            }
            catch (AmazonS3Exception ex)
            {
                // S3 errors that are not retried end up here: they are logged, the add is aborted,
                // and the exception is thrown on to the caller.
                PDFUtil.Report.Err(ex.ToString());
                try
                {
                    mStudioWebService.AbortS3AddProjectFile(mProjectFile.Project.PublicID, mProjectFile.ID);
                }
                catch (Exception ex2)
                {
                    PDFUtil.Report.Err(ex2.ToString());
                }
                throw ex;
            }
            catch (Exception ex)
            {
                // A user cancel is expected, so only other failures are logged; all of them abort
                // the add, and all but the clock message return false.
                if (ex.Message != "Canceled by User")
                {
                    PDFUtil.Report.Err(ex.ToString());
                }
                try
                {
                    mStudioWebService.AbortS3AddProjectFile(mProjectFile.Project.PublicID, mProjectFile.ID);
                }
                catch (Exception ex2)
                {
                    PDFUtil.Report.Err(ex2.ToString());
                }
                // Of the failures handled by this catch, only the clock error leaves as an
                // exception. Cancels, timeouts, a failed confirm and all other errors return false
                // after the abort.
                if (ex is InvalidOperationException && ex.Message == Resources.StrYourSystemClockIsNotSetToTheCorrectTime)
                    throw;
                return false;
            }
            finally
            {
                // Disposes the client on every exit; it is still null when the begin call or the
                // reading of its response failed.
                s3?.Dispose();
            }
        }
    }
}
