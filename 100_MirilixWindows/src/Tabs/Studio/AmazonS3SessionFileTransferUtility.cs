using System;
using System.IO;
using System.Threading;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Windows.Tabs.Studio
{
    using StudioWebService = Mirilix.Windows.Tabs.Studio.Models.StudioWebService;

    /// <summary>
    /// The file transfer utility implementation for sessions supported by AmazonS3 buckets.
    /// </summary>
    public class AmazonS3SessionFileTransferUtility : ITransferUtility
    {
        /// <summary>
        /// Retrieves the retry timeout value.
        /// </summary>
        /// <value>
        /// The retry timeout.
        /// </value>
        public readonly int RetryTimeOutInSeconds = 60;

        /// <summary>
        /// Retrieves the value used per upload operation before giving up, in seconds.
        /// </summary>
        /// <value>
        /// The upload time out.
        /// </value>
        public readonly int UploadTimeOutInSeconds = 60 * 60 * 24;

        /// <summary>
        /// Retrieves the value used per download operation before giving up, in seconds.
        /// </summary>
        /// <value>
        /// The download time out.
        /// </value>
        public readonly int DownloadTimeOutInSeconds = 60 * 60 * 24;

        /// <summary>
        /// Retrieves the delay between attempts.
        /// </summary>
        /// <value>
        /// The delay.
        /// </value>
        public readonly int DelayBetweenUploadAttempts = 500;

        /// <summary>
        /// Gets or sets the Studio Web service that is configured to interact with the repository.
        /// </summary>
        /// <value>
        /// The Studio web service.
        /// </value>
        public StudioWebService StudioWebService { get; set; }

        /// <summary>
        /// Gets or sets the name of the file to transfer.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the source path.
        /// </summary>
        /// <value>
        /// The source path.
        /// </value>
        public string SourcePath { get; set; }

        /// <summary>
        /// The ID of the session for which to open the file.
        /// </summary>
        /// <value>
        /// The session ID.
        /// </value>
        public string SessionID { get; set; }

        /// <summary>
        /// Gets or sets the document ID of the session document.
        /// </summary>
        /// <value>
        /// The document ID.
        /// </value>
        public int DocumentID { get; set; }

        /// <summary>
        /// The cyclical redundancy checksum value of the file.
        /// </summary>
        /// <value>
        /// The CRC.
        /// </value>
        public string CRC { get; set; }

        /// <summary>
        /// The size of the file to be transfered, in bytes.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public long Size { get; set; }

        /// <summary>
        /// Download the file from Amazon S3 if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to save to.</param>
        /// <returns>true if the file was successfuly downloaded, false otherwise</returns>
        public bool Download(string pFullPath)
        {
            return Download(pFullPath, null);
        }

        /// <summary>
        /// Download the file from Amazon S3 if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to save to.</param>
        /// <param name="pCallback">An optional callback to fire on progress with the progress amount</param>
        /// <returns>true if the file was successfuly downloaded, false otherwise</returns>
        public bool Download(string pFullPath, Action<DownloadEventArgs> pCallback)
        {
            // Declared outside the try so the finally block can dispose whatever was created
            // before a failure.
            Stream readStream = null;
            Stream writeStream = null;
            GetObjectRequest getRequest = null;
            GetObjectResponse response = null;
            IAmazonS3 s3 = null;
            var config = new AmazonS3Config { UseHttp = false, Timeout = TimeSpan.FromSeconds(DownloadTimeOutInSeconds) };

            try
            {
                // Credentials are temporary and fetched from the service on every call. Index 0
                // assumes the response carries at least one key and one object; an empty list
                // throws and is reported as false.
                var session = StudioWebService.DownloadS3SessionDocument(SessionID, DocumentID);
                var awsAccess = session.AWSAccessKeys[0];
                var awsCredentials = new { AccessKey = awsAccess.AccessKeyID, SecretKey = awsAccess.SecretKey, SessionToken = awsAccess.SessionToken };
                var s3Object = session.S3Objects[0];
                var s3ObjectInfo = new { BucketName = s3Object.BucketName, ObjectKey = s3Object.ObjectKey };

                Amazon.Runtime.SessionAWSCredentials credentials = new SessionAWSCredentials(awsCredentials.AccessKey, awsCredentials.SecretKey, awsCredentials.SessionToken);
                s3 = new AmazonS3Client(credentials, config);
                
                var directory = Path.GetDirectoryName(pFullPath);
                // The target folder must exist before the temp stream is opened. CreateDirectory
                // does nothing if it already exists.
                Directory.CreateDirectory(directory);

                // The expected CRC of the session document goes to TempFileStream, rather than the
                // data being written straight to pFullPath.
                writeStream = new TempFileStream(pFullPath, CRC, true, true);
                // The 24-hour timeout is the client configuration's.
                getRequest = new GetObjectRequest
                {
                    BucketName = s3ObjectInfo.BucketName,
                    Key = s3ObjectInfo.ObjectKey
                };

                response = s3.GetObject(getRequest);
                readStream = response.ResponseStream;

                // The total for progress comes from the Size property, not from the response. If
                // Size is not set, the reported totals are off.
                var size = Size;
                long read = 0;

                // The read buffer matches the client's configured buffer size.
                byte[] data = new byte[config.BufferSize];
                var bytesRead = 0;

                // The last pass reads 0 bytes, writes nothing and still raises a callback with
                // read equal to the full length. Callers therefore get a final progress event.
                do
                {
                    bytesRead = readStream.Read(data, 0, data.Length);
                    writeStream.Write(data, 0, bytesRead);

                    read += bytesRead;

                    var args = new DownloadEventArgs(bytesRead, size, read);
                    if (pCallback != null)
                    {
                        pCallback.Invoke(args);
                    }

                    // Cancel is checked even without a callback. In that case nothing can set it.
                    if (args.Cancel)
                    {
                        writeStream.Close();
                        readStream.Close();
                        return false;
                    }
                } while (bytesRead > 0);

                writeStream.Close();
                readStream.Close();
                return true;
            }
            catch (AmazonS3Exception e)
            {
                // Clock-skew errors are rethrown so the caller can handle them. All other failures
                // are logged and reported as false.
                if (e.ErrorCode == "RequestTimeTooSkewed")
                {
                    throw;
                }

                PDFUtil.Report.Err(e.ToString());
                return false;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e.ToString());
                return false;
            }
            finally
            {
                // Dispose after an earlier Close is harmless on a Stream, so the success and
                // cancel paths can share this cleanup.
                if (readStream != null)
                {
                    readStream.Dispose();
                }

                if (writeStream != null)
                {
                    writeStream.Dispose();
                }

                if (response != null)
                {
                    response.Dispose();
                }

                if (s3 != null)
                {
                    s3.Dispose();
                }
            }
        }

        /// <summary>
        /// Upload the file to Amazon S3 if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to handle</param>
        /// <returns>true if the file was successfuly uploaded, false otherwise</returns>
        public bool Upload(string pFullPath)
        {
            return Upload(pFullPath, null);
        }

        /// <summary>
        /// Upload the file to Amazon S3 if possible.
        /// </summary>
        /// <param name="pFullPath">The full path to use to upload data from.</param>
        /// <param name="pCallback">An optional callback to fire on progress with the progress amount</param>
        /// <returns>true if the file was successfuly uploaded, false otherwise</returns>
        public bool Upload(string pFullPath, Action<UploadEventArgs> pCallback)
        {
            IAmazonS3 s3 = null;
            
            // Calculate file hash value and length.
            var crc = CRC32.CalculateCRC(pFullPath);
            // The CRC and length are computed before the service call because
            // BeginS3AddSessionDocument needs both.
            var size = new FileInfo(pFullPath).Length;

            // Get a add task response.
            MirilixCollaborationResponse response = null;

            try
            { 
                // If the begin call fails, the error is logged, an abort is tried with the current
                // DocumentID, and the exception is rethrown rather than returned as false.
                response = StudioWebService.BeginS3AddSessionDocument(SessionID, FileName, SourcePath, size, crc);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());
                try
                {
                    StudioWebService.AbortS3SessionDocument(SessionID, DocumentID);
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e.ToString());
                }
                throw ex;
            }

            // Parse response and send the file
            try
            {
                // Get the session and s3 object info from the response
                var session = response.AWSAccessKeys[0];
                // The key and bucket/object come from the first entries of the begin response.
                // Empty lists throw into the generic catch below.
                var awsCredentials = new { AccessKey = session.AccessKeyID, SecretKey = session.SecretKey, SessionToken = session.SessionToken };

                var s3Object = response.S3Objects[0];
                var s3ObjectInfo = new { BucketName = s3Object.BucketName, ObjectKey = s3Object.ObjectKey };

                // Cache the document ID for the upload so we can call the appropriate s3 confirm or abort calls.
                DocumentID = response.SessionDocuments[0].DocumentID;

                // Initializing an amazon s3 client.
                AmazonS3Config config = new AmazonS3Config();
                // Session documents always go over HTTPS.
                config.UseHttp = false;
                Amazon.Runtime.SessionAWSCredentials credentials = new SessionAWSCredentials(awsCredentials.AccessKey, awsCredentials.SecretKey, awsCredentials.SessionToken);

                s3 = new AmazonS3Client(credentials, config);

                // Converting timeouts to milliseconds
                var totalTimeOutInMilliseconds =
                    (int)TimeSpan.FromSeconds(RetryTimeOutInSeconds).TotalMilliseconds;

                // Only the sleep time counts toward the budget, not the time spent inside
                // PutObject. With 60 s and 500 ms sleeps, that allows at most 120 access-error
                // retries.
                var elapsedTimeInMilliseconds = 0;

                var canceled = false;
                // The loop ends on break after success, when cancellation sets the flag, or when
                // the retry budget runs out.
                while (elapsedTimeInMilliseconds < totalTimeOutInMilliseconds && canceled == false)
                {
                    try
                    {
                        // Build the request
                        var request = new PutObjectRequest
                        {
                            BucketName = s3ObjectInfo.BucketName,
                            Key = s3ObjectInfo.ObjectKey,
                            Timeout = TimeSpan.FromSeconds(DownloadTimeOutInSeconds)
                        };

                        // A fresh stream is opened on every attempt because a failed PutObject may
                        // have consumed or closed the previous one.
                        using (var readStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            request.InputStream = readStream;

                            // On cancel the handler closes the input stream, so PutObject fails.
                            // The generic catch below turns that failure into an
                            // OperationCanceledException.
                            EventHandler<StreamTransferProgressArgs> progressEventHandler =
                                (sender, args) =>
                                    {
                                        var tempArgs = new UploadEventArgs(args.TotalBytes,
                                                                                   args.
                                                                                       TransferredBytes);

                                        if (pCallback != null)
                                        {
                                            pCallback.Invoke(tempArgs);
                                        }

                                        if (tempArgs.Cancel)
                                        {
                                            canceled = true;
                                            request.InputStream.Close();
                                        }
                                    };

                            request.StreamTransferProgress += progressEventHandler;
                            s3.PutObject(request);
                        }

                        // Only after the upload succeeds is the file copied into the local session
                        // cache, under a name built from SessionID and the file-name part of
                        // FileName.
                        using (var readStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // X8 gives eight upper-case hex digits with zero padding, e.g. 0x1A2B
                            // gives "00001A2B".
                            var crcString = crc.ToString("X8");

                            byte[] buffer = new byte[1024 * 4];

                            using (var writeStream = new TempFileStream(SessionDocument.GetLocalFileName(SessionID, Path.GetFileName(FileName)), crcString, true, true))
                            {
                                var length = readStream.Length;
                                Int64 totalwritten = 0;           //number of bytes written in buffer
                                while (totalwritten < length)
                                {
                                    // Copies in 4 KB blocks. A 10,000-byte file goes as 4096, 4096
                                    // and 1808.
                                    int actuallyread = (int)Math.Min(length - totalwritten, 1024 * 4);
                                    actuallyread = readStream.Read(buffer, 0, actuallyread);
                                    writeStream.Write(buffer, 0, actuallyread);
                                    totalwritten = totalwritten + actuallyread;
                                }
                            }
                        }
                        break;
                    }
                    catch (AmazonS3Exception e)
                    {
                        // Only these two access errors are treated as transient and retried after
                        // a delay. Any other S3 error leaves the loop at once.
                        switch (e.ErrorCode)
                        {
                            // Allow retry for following specific errors.
                            case "InvalidAccessKeyId":
                            case "AccessDenied":
                                Thread.Sleep(DelayBetweenUploadAttempts);
                                elapsedTimeInMilliseconds += DelayBetweenUploadAttempts;
                                break;

                            // Everything else, re-throw and exit
                            default:
                                throw;
                        }
                    }
                    catch (Exception e)
                    {
                        // Any other failure in an attempt becomes an OperationCanceledException.
                        // This includes the failure caused by the closed stream on cancel.
                        throw new OperationCanceledException("Canceled by User", e);
                    }
                }

                if (canceled)
                {
                    throw new OperationCanceledException("Canceled by User");
                }

                // Leaving the loop without an exception means either break after success or the
                // budget running out. Only the success case reaches the confirm call.
                if (elapsedTimeInMilliseconds < totalTimeOutInMilliseconds)
                {
                    StudioWebService.ConfirmS3AddSessionDocument(SessionID, DocumentID);
                    return true;
                }

                // The outer generic catch takes this, aborts the server document and returns
                // false.
                throw new TimeoutException();
            }
            catch (AmazonS3Exception e)
            {
                PDFUtil.Report.Err(e.ToString());
               
                try
                {
                    // The DocumentID cached from the begin response tells the service which
                    // pending document to drop.
                    StudioWebService.AbortS3SessionDocument(SessionID, DocumentID);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex.ToString());
                }
                throw e;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e.ToString());
             
                try
                {
                    StudioWebService.AbortS3SessionDocument(SessionID, DocumentID);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex.ToString());
                }

                // Cancellation and timeout end here as false, after the server-side document has
                // been aborted.
                return false;
            }
            finally
            {
                if (s3 != null)
                {
                    s3.Dispose();
                }
            }
        }

        #region Unsupported Methods

        /// <summary>
        /// Checks the file into the repository and creates a new revision.
        /// </summary>
        /// <param name="pComment">A comment associated with the new version of the file.</param>
        /// <param name="pFullPath">Fully qualified path to the file to check in.</param>
        /// <returns>True on success, false otherwise.</returns>
        public bool CheckIn(string pComment, string pFullPath)
        {
            // Check-in does not apply to session files, so this always fails.
            return false;
        }

        /// <summary>
        /// Checks the file into the repository and creates a new revision.
        /// </summary>
        /// <param name="pComment">A comment associated with the new version of the file.</param>
        /// <param name="pFullPath">Fully qualified path to the file to check in.</param>
        /// <param name="pCallback">An optional callback to fire on progress with the progress amount</param>
        /// <returns>True on success, false otherwise.</returns>
        public bool CheckIn(string pComment, string pFullPath, Action<CheckInEventArgs> pCallback)
        {
            return false;
        }

        #endregion
    }
}
