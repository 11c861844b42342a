/*
 * Downloads one session document from Amazon S3 to a local path. Download first asks the studio
 * web service for temporary session credentials and the bucket and object key. It then builds the
 * S3 client through the protected virtual factories, copies the object into the output stream
 * chunk by chunk and raises DownloadProgressEvent after every read. Cancellation comes either from
 * CancelToken or from a handler setting Cancel on the event arguments, and both return false.
 * General failures are logged and retried by calling Download again, while S3 service errors are
 * rethrown at once.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.SDK.Data;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;

namespace Mirilix.Studio.Client
{
    public class AmazonS3SessionFileDownloadOperation : IDownloadOperation
    {
        private readonly IStudioWebService _studioWebService;
        private readonly string _publicSessionID;
        private readonly int _documentID;
        /// <summary>
        /// Passed to the output stream factory together with the target path.
        /// </summary>
        private readonly string _expectedCRC;
        private readonly int _downloadTimeOutInSeconds;
        /// <summary>
        /// Reported as the total in each progress event.
        /// </summary>
        private readonly long _size;
        /// <summary>
        /// Null until the token is first read or set; see CancelToken.
        /// </summary>
        private CancellationToken? _cancelToken;

        public event EventHandler<TransferEventArgs> DownloadProgressEvent;

        public AmazonS3SessionFileDownloadOperation(IStudioWebService pStudioWebService, string pPublicSessionID,
                                                         int pDocumentID, string pExpectedCRC, int pDownloadTimeOutInSeconds, long pSize)
        {
            _studioWebService = pStudioWebService;
            _publicSessionID = pPublicSessionID;
            _documentID = pDocumentID;
            _expectedCRC = pExpectedCRC;
            _downloadTimeOutInSeconds = pDownloadTimeOutInSeconds;
            _size = pSize;
        }

        /// <summary>
        /// Reading before any set fixes a default token that is never cancelled. A set is allowed
        /// only while nothing is fixed, so assign the token before the first download or read; a
        /// second set throws InvalidOperationException.
        /// </summary>
        public CancellationToken CancelToken
        {
            get
            {
                if (!_cancelToken.HasValue)
                    _cancelToken = new CancellationToken();

                return _cancelToken.Value;
            }
            set
            {
                if (_cancelToken.HasValue)
                    throw new InvalidOperationException();

                _cancelToken = value;
            }
        }

        /// <summary>
        /// Two retries, so up to three attempts in all for failures other than S3 service errors.
        /// </summary>
        public bool Download(string pFullPath)
        {
            return Download(pFullPath, 2);
        }

        /// <summary>
        /// pRetry counts the attempts still allowed after this one. Each general failure logs,
        /// decrements it and recurses, so a value of 2 gives at most three tries before the
        /// exception is rethrown. Returns false when the web service gives no response or the
        /// transfer is cancelled.
        /// </summary>
        public bool Download(string pFullPath, int pRetry)
        {
            Stream stream = null;
            Stream outStream = null;
            GetObjectRequest request = null;
            GetObjectResponse response = null;

            IAmazonS3 client = null;
            AmazonS3Config config = null;
            AWSCredentials credentials = null;

            try
            {
                try
                {
                    // Supplies the temporary keys and the object location; only the first entry of
                    // each list is used.
                    MirilixCollaborationResponse result = _studioWebService.DownloadS3SessionDocument(_publicSessionID, _documentID);

                    if (result == null)
                        return false;

                    var credentialTupple = new { AccessKey = result.AWSAccessKeys[0].AccessKeyID, SecretKey = result.AWSAccessKeys[0].SecretKey, SessionToken = result.AWSAccessKeys[0].SessionToken };
                    var objectTupple = new { BucketName = result.S3Objects[0].BucketName, ObjectKey = result.S3Objects[0].ObjectKey };

                    long totalBytesTransferred = _size;
                    long bytesTransferred = 0;

                    // The timeout and region from the factory are replaced just below, so an
                    // override of CreateAmazonS3Config cannot change either.
                    config = CreateAmazonS3Config();
                    config.Timeout = TimeSpan.FromSeconds(_downloadTimeOutInSeconds);
                    config.RegionEndpoint = Amazon.RegionEndpoint.USEast1;

                    credentials = CreateAWSCredentials(credentialTupple.AccessKey, credentialTupple.SecretKey, credentialTupple.SessionToken);
                    client = CreateAmazonS3(credentials, config);

                    // Creates any missing parent folders before the output file is opened.
                    Directory.CreateDirectory(Path.GetDirectoryName(pFullPath));
                    outStream = CreateOutputStream(pFullPath);

                    request = CreateGetObjectRequest(objectTupple.BucketName, objectTupple.ObjectKey);

                    response = client.GetObject(request);
                    stream = response.ResponseStream;

                    // Thirty-second read timeout, applied only where the response stream supports
                    // timeouts.
                    if (stream.CanTimeout)
                        stream.ReadTimeout = 30000;

                    // The chunk size follows the S3 config buffer size, so each progress event
                    // covers at most that many bytes.
                    var buffer = new byte[config.BufferSize];
                    int read = 0;

                    // The loop ends after a read of zero; that last pass still writes zero bytes
                    // and raises one final progress event with the full count.
                    do
                    {
                        // Checked before each read; on this return the finally block disposes the
                        // streams, response and client.
                        if (CancelToken.IsCancellationRequested)
                            return false;

                        read = stream.Read(buffer, 0, buffer.Length);
                        outStream.Write(buffer, 0, read);

                        bytesTransferred += read;

                        var transferArgs = new TransferEventArgs(read, bytesTransferred, totalBytesTransferred);

                        if (DownloadProgressEvent != null)
                            DownloadProgressEvent(this, transferArgs);

                        // A progress handler can stop the transfer by setting Cancel; the streams
                        // are closed and the result is false.
                        if (transferArgs.Cancel)
                        {
                            outStream.Close();
                            stream.Close();
                            return false;
                        }

                    } while (read > 0);

                    outStream.Close();
                    stream.Close();

                    return true;
                }
                finally
                {
                    // Runs on every exit, including cancel returns and exceptions. Each object is
                    // null if the failure came before it was created, so only the ones that exist
                    // are disposed.
                    if (stream != null)
                        stream.Dispose();
                    if (outStream != null)
                        outStream.Dispose();
                    if (response != null)
                        response.Dispose();
                    if (client != null)
                        client.Dispose();
                }
            }
            catch (AmazonS3Exception ex)
            {
                // A clock-skew rejection becomes an InvalidOperationException with a user-facing
                // message, and any other S3 error is rethrown. Neither is retried, because this
                // handler runs instead of the general one.
                if (ex.ErrorCode == "RequestTimeTooSkewed")
                    throw new InvalidOperationException(Properties.Resources.StrYourSystemClockIsNotSetToTheCorrectTime);

                throw;
            }
            catch (Exception ex)
            {
                // Every other failure is logged before the method retries or rethrows.
                PDFUtil.Report.Err(ex);

                if (pRetry > 0)
                    return Download(pFullPath, --pRetry);

                throw;
            }
        }

        /// <summary>
        /// Each protected virtual factory lets a subclass replace one piece of the S3 setup without
        /// touching the transfer loop.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Virtual method, no data recieved.")]
        protected virtual AmazonS3Config CreateAmazonS3Config()
        {
            var returnValue = new AmazonS3Config()
            {
                UseHttp = false,
                RegionEndpoint = Amazon.RegionEndpoint.USEast1
            };

            return returnValue;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Virtual method, no data recieved.")]
        protected virtual AWSCredentials CreateAWSCredentials(string pAccessKey, string pSecretKey, string pSessionToken)
        {
            return new SessionAWSCredentials(pAccessKey, pSecretKey, pSessionToken);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Virtual method, no data recieved.")]
        protected virtual IAmazonS3 CreateAmazonS3(AWSCredentials credentials, AmazonS3Config config)
        {
            return new AmazonS3Client(credentials, config);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Virtual method, no data recieved.")]
        protected virtual Stream CreateOutputStream(string pFullPath)
        {
            return new TempFileStream(pFullPath, _expectedCRC, true, true, true);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Virtual method, no data recieved.")]
        protected virtual GetObjectRequest CreateGetObjectRequest(string pBucketName, string pObjectKey)
        {
            return new GetObjectRequest()
            {
                BucketName = pBucketName,
                Key = pObjectKey
            };
        }
    }
}
