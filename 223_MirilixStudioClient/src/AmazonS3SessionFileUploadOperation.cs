/*
 * Uploads a local file or stream to Amazon S3 as a new session document, working in steps with the
 * studio web service. BeginUpload registers the document and stores the response, which holds
 * temporary keys, the bucket, the object key and the document ID, in _result. Upload then sends
 * the stream with PutObject, retries access errors while the keys propagate, and finally confirms
 * the document. Most failures after the start abort the document on the web service. Cancellation
 * through the progress event, offline mode and exhausted retries return false, while S3 errors and
 * cancellation exceptions are rethrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Threading;
using Amazon.Runtime;
using Amazon.S3;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa.Util;
using Mirilix.Studio.Data.ResponseObjects;
using Amazon.S3.Model;
using MirilixCollaborationResponse = Mirilix.Studio.Client.SDK.Data.MirilixCollaborationResponse;

namespace Mirilix.Studio.Client
{
    public class AmazonS3SessionFileUploadOperation : ISessionDocumentUploadOperation, IUploadOperation
    {
        private readonly IStudioWebService _studioWebService;
        private readonly string _publicSessionID;
        private readonly string _fileName;
        private readonly string _sourcePath;
        /// <summary>
        /// Total retry time in seconds for access errors, counted only from the sleeps between
        /// attempts.
        /// </summary>
        private readonly int _retryTimeOutInSeconds;
        /// <summary>
        /// Used as the S3 client timeout for the upload request.
        /// </summary>
        private readonly int _downloadTimeOutInSeconds;
        /// <summary>
        /// Milliseconds slept before each retry, also added to the elapsed retry time.
        /// </summary>
        private readonly int _delayBetweenUploadAttempts;
        /// <summary>
        /// Set by BeginUpload and read by Upload for the keys, the object location and the document
        /// ID; null after a failed start.
        /// </summary>
        private MirilixCollaborationResponse _result;
        private int _documentID;

        public event EventHandler<TransferEventArgs> UploadProgressEvent;

        public AmazonS3SessionFileUploadOperation(IStudioWebService pStudioWebService, string pPublicSessionID,
                                      string pFileName, string pSourcePath, int pRetryTimeOutInSeconds, int pDownloadTimeOutInSeconds, int pDelayBetweenUploadAttempts)
        {
            _studioWebService = pStudioWebService;
            _publicSessionID = pPublicSessionID;
            _fileName = pFileName;
            _sourcePath = pSourcePath;
            _retryTimeOutInSeconds = pRetryTimeOutInSeconds;
            _downloadTimeOutInSeconds = pDownloadTimeOutInSeconds;
            _delayBetweenUploadAttempts = pDelayBetweenUploadAttempts;
        }

        /// <summary>
        /// Taken from the first session document in _result when Upload starts. Before that it
        /// keeps its earlier value, zero on a new instance, and that value is what any abort call
        /// sends.
        /// </summary>
        public int DocumentID
        {
            get { return _documentID; }
            private set { _documentID = value; }
        }

        /// <summary>
        /// Computes the file's CRC32 and length, then streams the file through the main Upload
        /// overload with no cancellation token. BeginUpload must already have filled _result,
        /// because this overload does not call it.
        /// </summary>
        public bool Upload(string pFullPath)
        {
            var crc = Mirilix.Core.Utilities.IO.CRC32.CalculateCRC(pFullPath);
            var size = new FileInfo(pFullPath).Length;

            bool success;
            using (var fileStream = new FileStream(pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                success = Upload(fileStream, crc, size, CancellationToken.None);
            }

            return success;
        }

        /// <summary>
        /// Starts the server side of the upload with the size and CRC. Error code 30000 returns
        /// false without an abort, and other studio errors propagate unchanged. Any other exception
        /// is logged, an abort is attempted, and the exception is rethrown.
        /// </summary>
        public bool BeginUpload(int crc, long size)
        {
            _result = null;
            try
            {
                _result = _studioWebService.BeginS3AddSessionDocument(_publicSessionID, _fileName, _sourcePath, size, crc);
            }
            catch (StudioException ex)
            {
                if (ex.ErrorCode == 30000)
                    return false;

                throw;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());
                try
                {
                    _studioWebService.AbortS3SessionDocument(_publicSessionID, DocumentID);
                }
                catch (Exception abortEx)
                {
                    PDFUtil.Report.Err(abortEx.ToString());
                }
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Requires a successful BeginUpload. If _result is null, the dereference below fails and
        /// the general handler logs, aborts and returns false.
        /// </summary>
        public bool Upload(Stream pFileStream, int crc, long size,
            CancellationToken cancelToken)
        {
            IAmazonS3 client = null;

            try
            {
                bool canceled = false;

                EventHandler<StreamTransferProgressArgs> progressHandler = null;

                // Translates SDK progress into TransferEventArgs. A handler setting Cancel only
                // raises the local flag, so the current PutObject call runs on and the flag takes
                // effect after it returns.
                progressHandler = (sender, args) =>
                {
                    // The per-chunk byte count is always zero here; only the cumulative and total
                    // bytes are reported.
                    var tea = new TransferEventArgs(0, args.TransferredBytes, args.TotalBytes);

                    if (UploadProgressEvent != null)
                        UploadProgressEvent(this, tea);

                    if (tea.Cancel)
                        canceled = true;
                };

                var credentialTupple = new { AccessKey = _result.AWSAccessKeys[0].AccessKeyID, SecretKey = _result.AWSAccessKeys[0].SecretKey, SessionToken = _result.AWSAccessKeys[0].SessionToken };
                var objectTupple = new { BucketName = _result.S3Objects[0].BucketName, ObjectKey = _result.S3Objects[0].ObjectKey };
                DocumentID = _result.SessionDocuments[0].DocumentID;

                // Need to ensure chunks are at least 8KB and documents are not exceedingly long in terms of time (especially with webtab users).
                // The buffer size aims at about 10 chunks per file, capped at 1MB,
                // is at least the default buffer size and at most the file size + 1
                var amazonConfig = new AmazonS3Config();
                amazonConfig.UseHttp = false;
                // For example, a 5 MB file gives a chunk of about 512 KB; a 100 KB file gives the
                // default buffer size; a 10-byte file is limited to 11 bytes. The result is no
                // larger than the 1MB cap or the default, so it fits in an int.
                amazonConfig.BufferSize = (int)Math.Min(size + 1,
                    Math.Max(amazonConfig.BufferSize, Math.Min(1048576, (int)Math.Ceiling(size/10D))));
                // Progress is reported about once per buffer of bytes sent.
                amazonConfig.ProgressUpdateInterval = amazonConfig.BufferSize;
                amazonConfig.Timeout = TimeSpan.FromSeconds(_downloadTimeOutInSeconds);
                amazonConfig.RegionEndpoint = Amazon.RegionEndpoint.USEast1;

                var credentials = new SessionAWSCredentials(credentialTupple.AccessKey, credentialTupple.SecretKey, credentialTupple.SessionToken);
                client = new AmazonS3Client(credentials, amazonConfig);

                // Retry budget in milliseconds. Elapsed time grows only by the sleeps between
                // access-error retries, not by the upload time; for example, 30 seconds with a
                // 2000 ms delay allows 15 attempts before the loop stops.
                var timeout = (int)TimeSpan.FromSeconds(_retryTimeOutInSeconds).TotalMilliseconds;
                var elapsed = 0;
                // Remembered so each retry can rewind a seekable stream to where the caller left
                // it.
                long startPosition = pFileStream.CanSeek ? pFileStream.Position : 0;

                // The canceled flag is checked only between attempts.
                while (elapsed < timeout && !canceled)
                {
                    try
                    {
                        var request = new PutObjectRequest()
                        {
                            BucketName = objectTupple.BucketName,
                            Key = objectTupple.ObjectKey,
                            ServerSideEncryptionMethod = ServerSideEncryptionMethod.AES256,
                            AutoCloseStream = false
                        };

                        // The caller's stream stays open, so a retry after an access error can
                        // read it again.
                        request.InputStream = pFileStream;
                        {
                            request.StreamTransferProgress += progressHandler;
                            // Blocks on the async call. If the caller's token cancels the request,
                            // an OperationCanceledException reaches the outer handler, which
                            // aborts and rethrows.
                            client.PutObjectAsync(request, cancelToken).ConfigureAwait(false).GetAwaiter().GetResult();
                        }

                        // Success ends the loop with the elapsed time still below the budget.
                        break;
                    }
                    catch (AmazonS3Exception ex)
                    {
                        // This InvalidOperationException is not an S3 error, so the outer general
                        // handler logs it, aborts the document and returns false.
                        if (ex.ErrorCode == "RequestTimeTooSkewed")
                            throw new InvalidOperationException(StudioContainer.Instance.Strings.StrYourSystemClockIsNotSetToTheCorrectTime);

                        switch (ex.ErrorCode)
                        {
                            // give time for the keys to propagate
                            // keep track of how long we're retrying to eventually throw an exception
                            case "InvalidAccessKeyId":
                            case "AccessDenied":
                                // Freshly issued keys can be rejected for a while, so these two
                                // errors sleep, charge the delay to the budget and retry from the
                                // remembered position.
                                Thread.Sleep(_delayBetweenUploadAttempts);
                                elapsed += _delayBetweenUploadAttempts;
                                if (pFileStream.CanSeek)
                                    pFileStream.Position = startPosition;
                                break;
                            default:
                                // Any other S3 error leaves the loop and reaches the outer S3
                                // handler, which logs, aborts and rethrows.
                                throw;
                        }
                    }
                    catch (WebException ex)
                    {
                        // A cancelled web request becomes an OperationCanceledException so that it
                        // takes the abort-and-rethrow path; other web errors end as false.
                        if (ex.Status == WebExceptionStatus.RequestCanceled)
                            throw new OperationCanceledException("Canceled by User", ex);

                        throw;
                    }
                }

                // A cancelled upload aborts the document and returns false; one made while the
                // client is in offline mode returns false without confirming or aborting the document.
                if (canceled)
                {
                    try
                    {
                        _studioWebService.AbortS3SessionDocument(_publicSessionID, DocumentID);
                    }
                    catch (Exception abortEx)
                    {
                        PDFUtil.Report.Err(abortEx.ToString());
                    }
                }
                if (canceled || StudioManager.Client.Mode == StudioClientMode.OfflineMode)
                    return false;

                // Confirming tells the service the object is in place; if the confirm call fails,
                // the general handler aborts and returns false.
                if (elapsed < timeout)
                {
                    _studioWebService.ConfirmS3AddSessionDocument(_publicSessionID, DocumentID);
                    return true;
                }

                // Reached only when the retry budget ran out; the general handler below turns this
                // into an abort and a false result.
                throw new TimeoutException();
            }
            catch (AmazonS3Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());

                try
                {
                    _studioWebService.AbortS3SessionDocument(_publicSessionID, DocumentID);
                }
                catch (Exception abortEx)
                {
                    PDFUtil.Report.Err(abortEx.ToString());
                }

                throw ex;
            }
            catch (OperationCanceledException)
            {
                // Abort failures are swallowed without logging so that the cancellation itself
                // propagates.
                try
                {
                    _studioWebService.AbortS3SessionDocument(_publicSessionID, DocumentID);
                }
                catch
                { }

                throw;
            }
            catch (Exception ex)
            {
                // Catches everything else, including the TimeoutException and a failed confirm,
                // and reports failure as false after an abort attempt.
                PDFUtil.Report.Err(ex.ToString());

                try
                {
                    _studioWebService.AbortS3SessionDocument(_publicSessionID, DocumentID);
                }
                catch (Exception abortEx)
                {
                    PDFUtil.Report.Err(abortEx.ToString());
                }

                return false;
            }
            finally
            {
                // The client is disposed on every path; the caller's stream is not, since
                // AutoCloseStream is off.
                if (client != null)
                    client.Dispose();
            }
        }
    }
}
