/*
 * Uploads a local file to Amazon S3 as a new session document, using three server steps: begin,
 * put the object, then confirm. When a step fails, an abort is sent to the server. Upload computes
 * the file's CRC and length and registers the document with the studio web service, which returns
 * temporary AWS credentials, the bucket and key, and the new document ID. PutObject is retried
 * only on access-key and access-denied errors, with a sleep between tries until a retry budget is
 * spent. After a successful put, the same bytes are copied into a local session file, so the
 * uploaded document is also held locally.
 */
using System;
using System.IO;

using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using DradeZa.Util;
using DradeZa.Remote;

using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;
using System.Threading;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Windows.Tabs.Studio
{
    public class AmazonS3SessionFileUploadOperation : IUploadOperation
    {
        readonly IStudioWebService studioWebService;
        readonly String publicSessionID;
        readonly String fileName;
        readonly String sourcePath;
        readonly int retryTimeOutInSeconds;
        readonly int downloadTimeOutInSeconds;
        readonly int delayBetweenUploadAttempts;
        /// <summary>
        /// Assigned only from a begin response, so it keeps its earlier value (zero on a new
        /// instance) until a begin call succeeds.
        /// </summary>
        int documentID;

        public AmazonS3SessionFileUploadOperation(IStudioWebService pStudioWebService, String pPublicSessionID, String pFileName, String pSourcePath, int pRetryTimeOutInSeconds, int pDownloadTimeOutInSeconds, int pDelayBetweenUploadAttempts)
        {
            this.studioWebService = pStudioWebService;
            this.publicSessionID = pPublicSessionID;

            this.fileName = pFileName;
            this.sourcePath = pSourcePath;
            this.retryTimeOutInSeconds = pRetryTimeOutInSeconds;
            this.downloadTimeOutInSeconds = pDownloadTimeOutInSeconds;
            this.delayBetweenUploadAttempts = pDelayBetweenUploadAttempts;
        }

        public int DocumentID
        {
            get { return documentID; }
            private set { documentID = value; }
        }

        public bool Upload(string pFullPath, Action<StudioEventArgs.UploadEventArgs> pCallback)
        {
            IAmazonS3 amazonS3 = null;
            // CRC and size are taken before any server call and are sent with the begin request,
            // so they describe the file as it is at this moment.
            int calculatedSourceCRC = CRC32.CalculateCRC(pFullPath);
            long size = new FileInfo(pFullPath).Length;

            Mirilix.Studio.Data.ResponseObjects.MirilixCollaborationResponse response = null;
            try
            {
                response = this.studioWebService.BeginS3AddSessionDocument(this.publicSessionID, this.fileName, this.sourcePath, size, calculatedSourceCRC);
            }
            catch(Exception e)
            {
                // A failed begin never assigns DocumentID, so the abort sent here carries whatever
                // value it already had; the original exception is then rethrown to the caller.
                PDFUtil.Report.Err(e.ToString());
                try
                {
                    this.studioWebService.AbortS3SessionDocument(this.publicSessionID, this.DocumentID);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex.ToString());
                }
                throw e;
            }

            try
            {
                var awsCredentials = new { AccessKey = response.AWSAccessKeys[0].AccessKeyID, SecretKey = response.AWSAccessKeys[0].SecretKey, SessionToken = response.AWSAccessKeys[0].SessionToken };
                var command = new { BucketName = response.S3Objects[0].BucketName, ObjectKey = response.S3Objects[0].ObjectKey };

                // The first session-document entry supplies the ID that the confirm and abort
                // calls use from here on.
                this.DocumentID = response.SessionDocuments[0].DocumentID;

                var amazonConfig = new AmazonS3Config();
                amazonConfig.UseHttp = false;

                SessionAWSCredentials credentials = new SessionAWSCredentials(awsCredentials.AccessKey, awsCredentials.SecretKey, awsCredentials.SessionToken);

                amazonS3 = new AmazonS3Client(credentials, amazonConfig);


                // The budget counts only the sleeps between retries, not the time spent inside
                // PutObject. Example: 30 s and a 5000 ms delay give 30000 ms, so at most six
                // attempts are made before the loop gives up.
                int maxRetryMiliseconds = (int)TimeSpan.FromSeconds(this.retryTimeOutInSeconds).TotalMilliseconds;
                int currentRetryMiliseconds = 0;

                bool canceled = false;

                while (currentRetryMiliseconds < maxRetryMiliseconds && !canceled)
                {
                    try
                    {
                        //Instantiate a new PutObject request
                        PutObjectRequest request = new PutObjectRequest();
                        request.BucketName = command.BucketName;
                        request.Key = command.ObjectKey;
                        request.Timeout = TimeSpan.FromSeconds(this.downloadTimeOutInSeconds);
                        // Runs on each progress report from the SDK. When the caller cancels, the
                        // flag stops further attempts, and the input stream is closed while the
                        // transfer is still running.
                        var putObjectProgressHandler = new EventHandler<StreamTransferProgressArgs>((object sender, StreamTransferProgressArgs args) =>
                        {
                            var eventArgs = new StudioEventArgs.UploadEventArgs(args.TotalBytes, args.TransferredBytes);
                            pCallback?.Invoke(eventArgs);

                            if (eventArgs.Cancel)
                            {
                                canceled = true;

                                //Cancel currently active Upload
                                request.InputStream.Close();
                            }
                        });
                        // The stream is disposed as soon as PutObject returns, so the file can be
                        // reopened for the local copy below.
                        using (request.InputStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            request.StreamTransferProgress += putObjectProgressHandler;
                            amazonS3.PutObject(request);
                        }

                        using (var reader = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // The local copy is tagged with the CRC as eight uppercase hex digits;
                            // for example, a CRC of 255 becomes 000000FF.
                            string crc = calculatedSourceCRC.ToString("X8");
                            byte[] buffer = new byte[4096];
                            using (TempFileStream sessionFile = new TempFileStream(SessionDocument.GetLocalFileName(this.publicSessionID, Path.GetFileName(this.fileName)), crc, true, true))
                            {
                                
                                long size1 = reader.Length;
                                long sizeRead = 0;

                                // Asks for at most 4096 bytes per pass and advances by the count
                                // actually read, so a short read does not skip data.
                                while (sizeRead < size1)
                                {
                                    int readSize = (int)Math.Min(size1 - sizeRead, 4096);
                                    readSize = reader.Read(buffer, 0, readSize);
                                    sessionFile.Write(buffer, 0, readSize);

                                    sizeRead += readSize;
                                }
                                
                            }
                        }

                        // Leaves the retry loop only after both the put and the local copy have
                        // succeeded.
                        break;
                    }
                    catch (AmazonS3Exception ex)
                    {
                        // Only these two codes are retried, and each retry adds its sleep to the
                        // budget. Any other S3 error is rethrown and reaches the outer
                        // AmazonS3Exception handler.
                        switch (ex.ErrorCode)
                        {
                            case "InvalidAccessKeyId":
                            case "AccessDenied":
                                Thread.Sleep(this.delayBetweenUploadAttempts);
                                currentRetryMiliseconds += this.delayBetweenUploadAttempts;
                                break;
                            default:
                                throw;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any non-S3 failure inside an attempt becomes OperationCanceledException.
                        // The outer general handler then reports it, aborts the document and
                        // returns false.
                        throw new OperationCanceledException("Canceled by User", ex);
                    }
                }
                // Reaching this point inside the budget means the loop ended through break or
                // cancel; a cancel is treated as a user cancel, otherwise the server is told to
                // confirm the document.
                if (canceled)
                    throw new OperationCanceledException("Canceled by User");
                if (currentRetryMiliseconds < maxRetryMiliseconds)
                {
                    this.studioWebService.ConfirmS3AddSessionDocument(this.publicSessionID, this.DocumentID);
                    return true;
                }
                else
                {
                    // An exhausted budget throws TimeoutException, which the general handler below
                    // turns into an abort and a false result, as it does the user-cancel exception
                    // above.
                    throw new TimeoutException();
                }
            }
            catch (AmazonS3Exception ex)
            {                
                // S3 errors that were not retried are reported, the document is aborted on the
                // server, and the exception is rethrown, so the caller sees these as exceptions
                // rather than as false.
                PDFUtil.Report.Err(ex.ToString());
                try
                {
                    this.studioWebService.AbortS3SessionDocument(this.publicSessionID, this.DocumentID);
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e.ToString());
                }
                throw ex;
            }
            catch (Exception e)
            {
                // All other failures, including cancel and timeout, end with an abort attempt and
                // a false result; a failing abort is only reported.
                PDFUtil.Report.Err(e.ToString());
                try
                {
                    this.studioWebService.AbortS3SessionDocument(this.publicSessionID, this.DocumentID);
                }
                catch (Exception ex)
                {                    
                    PDFUtil.Report.Err(ex.ToString());
                }
                return false;
            }
            finally
            {
                // The client is disposed on every exit, including the rethrow paths.
                if (amazonS3 != null)
                    amazonS3.Dispose();
            }

        }
    }
}
