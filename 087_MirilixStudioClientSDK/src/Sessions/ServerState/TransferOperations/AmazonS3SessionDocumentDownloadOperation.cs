/*
 * Downloads one session document from Amazon S3 into a caller-supplied stream. Each Download call
 * asks the injected delegate for the object's bucket, key, size and temporary credentials. It
 * picks a starting region from configuration, then asks S3 for the bucket's real region using a
 * short-lived client. A second client then streams the object in buffer-sized chunks and raises
 * DownloadProgressEvent after each chunk. CancelToken is checked before the work starts and before
 * each read, and at those points Download returns false.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations
{
    /// <summary>
    /// Represents transfer operation
    /// </summary>
    public class AmazonS3SessionDocumentDownloadOperation : IDownloadOperation
    {
        #region Instance Variables
        /// <summary>
        /// Called once per Download; a null result makes Download return false without contacting
        /// S3.
        /// </summary>
        private readonly Func<Task<SessionDocumentDto>> GetS3Location;
        private readonly IStudioLogger Logger;
        /// <summary>
        /// Used both as the S3 client timeout and, in milliseconds, as the response stream's read
        /// timeout.
        /// </summary>
        private TimeSpan Timeout;
        private StudioEndpoint _endpoint;
        private readonly ServerConfiguration _configuration;
        #endregion

        #region IDownloadOperation
        /// <summary>
        /// Notify subscribers when download progress has changed
        /// </summary>
        public event EventHandler<TransferEventArgs> DownloadProgressEvent;

        /// <summary>
        /// Cancel the background thread
        /// </summary>
        public CancellationToken CancelToken { get; set; }

        /// <summary>
        /// Create an instance
        /// </summary>
        /// <param name="GetS3Location">Allow sharding by modifying this action function to create custom s3 locations</param>
        /// <param name="cancellationToken">Be able to cancel downloads and close connections to prevent dangling connections</param>
        /// <param name="Timeout">Timeout to apply to S3 requests</param>
        /// <param name="logger">Logger, used to log any messages</param>
        public AmazonS3SessionDocumentDownloadOperation(Func<Task<SessionDocumentDto>> GetS3Location, CancellationToken cancellationToken, TimeSpan Timeout, IStudioLogger logger, StudioEndpoint endpoint, ServerConfiguration configuration)
        {
            // Validated here because Download calls the delegate without checking it again.
            if (GetS3Location == null)
            {
                throw new ArgumentNullException(nameof(GetS3Location));
            }

            this.Timeout = Timeout;
            this.GetS3Location = GetS3Location;
            CancelToken = cancellationToken;
            Logger = logger.GetSubsystemLogger(nameof(AmazonS3SessionDocumentDownloadOperation));
            _endpoint = endpoint;
            _configuration = configuration;
        }

        /// <summary>
        /// Asynchronously download a stream
        /// </summary>
        /// <param name="outputStream">Outputs downloaded stream to this</param>
        /// <returns>Whether or not the download succeeded</returns>
        /// <exception cref="ArgumentNullException">Thrown if outputStream is null</exception>
        /// <exception cref="InvalidOperationException">Thrown if the system clock is not synced (reporting issues with canonical request time skewed)</exception>
        /// <exception cref="AmazonS3Exception">Connectivity and other related issues</exception>
        public async Task<bool> Download(Stream outputStream)
        {
            // A cancelled operation returns false before outputStream is checked, so a null stream
            // does not throw in that case.
            if (CancelToken.IsCancellationRequested)
            {
                return false;
            }

            if (outputStream == null)
            {
                throw new ArgumentNullException(nameof(outputStream));
            }

            try
            {
                var response = await GetS3Location();
                if (response == null) //null could be returned if synchronous check for null share occurs in the Action call
                {
                    return false;
                }

                Logger.Info($"Downloading {response.Name}");

                // US East 1 stays in use when S3DefaultSystemName is blank or fails to parse; a
                // parse failure is only logged.
                var endpoint = RegionEndpoint.USEast1; //initial

                if (!string.IsNullOrWhiteSpace(_configuration.S3DefaultSystemName))
                {
                    try
                    {
                        endpoint = RegionEndpoint.GetBySystemName(_configuration.S3DefaultSystemName);
                    }
                    catch (Exception e)
                    {
                        Logger.ErrorException($"Error parsing default region: {_configuration.S3DefaultSystemName}", e);
                    }
                }

                // ForcePathStyle puts the bucket name in the URL path rather than in the host
                // name.
                var config = new AmazonS3Config
                {
                    UseHttp = false,
                    RegionEndpoint = endpoint,
                    Timeout = Timeout,
                    ForcePathStyle = true
                };

                var accesskey = response.AccessKey;
                var credentials = new SessionAWSCredentials(accesskey.AccessKeyID, accesskey.SecretKey, accesskey.SessionToken);

                // This client is used only to look up the bucket's region. An AmazonS3Exception
                // from that lookup is ignored, and the configured region is kept.
                using (var s3 = new AmazonS3Client(credentials, config))
                {
                    try
                    {
                        GetBucketLocationResponse locationResponse = await s3.GetBucketLocationAsync(response.S3Object.BucketName);
                        if (!string.IsNullOrEmpty(locationResponse.Location))
                        {
                            // For example, a Location of "eu-west-1" switches the config to that
                            // region; an empty Location leaves the region unchanged.
                            config.RegionEndpoint = RegionEndpoint.GetBySystemName(locationResponse.Location);
                        }
                    }
                    catch (AmazonS3Exception)
                    {
                        //ignore this error
                    }
                }

                // Built from the possibly updated config, so the object request goes to the region
                // found above.
                using (var s3 = new AmazonS3Client(credentials, config))
                {
                    var request = new GetObjectRequest()
                    {
                        BucketName = response.S3Object.BucketName,
                        Key = response.S3Object.ObjectKey //Must exist
                    };

                    using (GetObjectResponse ServerResponse = await s3.GetObjectAsync(request, CancelToken))
                    using (Stream ResponseStream = ServerResponse.ResponseStream)
                    {

                        if (ResponseStream.CanTimeout)
                        {
                            // For example, a 30-second Timeout becomes 30000 ms.
                            ResponseStream.ReadTimeout = (int)Timeout.TotalMilliseconds;
                        }

                        // The chunk size follows the S3 config's BufferSize.
                        var buffer = new byte[config.BufferSize];
                        long totalBytesRead = 0;
                        int bytesRead = 0;

                        do
                        {
                            // Cancelling mid-transfer returns false, and the bytes already written
                            // stay in outputStream.
                            if (CancelToken.IsCancellationRequested)
                            {
                                return false;
                            }

                            // A read returning 0 ends the loop, but that empty write and its
                            // progress event still run once. For example, a 10000-byte object with
                            // an 8192-byte buffer, where each read fills the buffer, raises events
                            // with totals 8192, 10000 and 10000.
                            bytesRead = ResponseStream.Read(buffer, 0, buffer.Length);
                            outputStream.Write(buffer, 0, bytesRead);
                            totalBytesRead += bytesRead;

                            if (DownloadProgressEvent != null)
                            {
                                DownloadProgressEvent(this, new TransferEventArgs(bytesRead, totalBytesRead, response.Size));
                            }
                        }
                        while (ResponseStream.CanRead && bytesRead > 0);
                        // Reached when a read returns 0 or the stream stops being readable.
                        return true;
                    }
                }
            }
            catch (AmazonS3Exception e) //catch errors
            {
                Logger.Error($"AmazonS3Exception {e.Message}");

                // A clock-skew rejection is reported as InvalidOperationException. Other S3 errors
                // are rethrown unchanged after logging.
                if (e.ErrorCode == "RequestTimeTooSkewed")
                {
                    throw new InvalidOperationException("system clock is not set to correct time");
                }

                throw;
            }
        }
        #endregion
    }
}
