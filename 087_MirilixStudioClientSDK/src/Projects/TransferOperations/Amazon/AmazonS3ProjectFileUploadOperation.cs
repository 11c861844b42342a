/*
 * Uploads a stream to Amazon S3 for a project file. Upload first asks GetS3Location for the
 * bucket, key and temporary credentials, picks a region from configuration and then from the
 * bucket's reported location, sizes the transfer buffer, and runs TransferUtility in a loop
 * limited by Timeout and the cancellation token. ConfirmAction runs after a completed upload;
 * CancelAction runs when cancellation is seen after the loop and on every exception path before
 * the exception is rethrown. Progress is forwarded through UploadProgressEvent.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon
{
    /// <summary>
    /// One instance wraps one upload's callbacks, token, timeout and server configuration.
    /// </summary>
    public class AmazonS3ProjectFileUploadOperation : IProjectFileUploadOperation
    {
        private readonly Func<Task<StudioProjectFileInfo>> GetS3Location;
        private readonly Func<Task> ConfirmAction;
        private readonly Func<Task> CancelAction;
        /// <summary>
        /// Used for the upload call and for the retry delay, and checked at the top of each loop
        /// pass and after the loop.
        /// </summary>
        private CancellationToken CancelToken;
        private readonly IStudioLogger Logger;
        /// <summary>
        /// Serves both as the per-request timeout in AmazonS3Config and as the overall wall-clock
        /// limit checked at the top of each retry pass.
        /// </summary>
        private readonly TimeSpan Timeout;
        private readonly ServerConfiguration _configuration;

        /// <summary>
        /// Amazon S3 transfer operation for project uploads
        /// </summary>
        /// <param name="GetS3Location">Transfer info provider</param>
        /// <param name="ConfirmAction">Callback triggered once uploads completes successfully</param> 
        /// <param name="CancelAction">Callback triggered if upload is cancelled</param>
        /// <param name="cancellationToken">Cancellation token for cancelling transfer</param>
        /// <param name="Timeout">Max transfer timeout. This is a hard max time limit for the entire operation from file upload through confirm request.</param>
        public AmazonS3ProjectFileUploadOperation(Func<Task<StudioProjectFileInfo>> GetS3Location, Func<Task> ConfirmAction, Func<Task> CancelAction, CancellationToken cancellationToken, TimeSpan Timeout, IStudioLogger Logger, ServerConfiguration configuration)
        {
            // The three callbacks are checked because Upload calls them on its exit paths without
            // testing for null.
            if (null == GetS3Location)
            {
                throw new ArgumentNullException(nameof(GetS3Location));
            }
            if(null == CancelAction)
            {
                throw new ArgumentNullException(nameof(CancelAction));
            }
            if (null == ConfirmAction)
            {
                throw new ArgumentNullException(nameof(ConfirmAction));
            }

            this.GetS3Location = GetS3Location;
            this.ConfirmAction = ConfirmAction;
            this.CancelAction = CancelAction;
            this.CancelToken = cancellationToken;
            this.Timeout = Timeout;
            this.Logger = Logger.GetSubsystemLogger(nameof(AmazonS3SessionFileUploadOperation));
            this._configuration = configuration;
        }

        public virtual event EventHandler<TransferEventArgs> UploadProgressEvent;

        /// <summary>
        /// Returns a failed result without any callback when no location is available; otherwise it
        /// confirms or cancels as described above, or rethrows after CancelAction.
        /// </summary>
        public virtual async Task<ProjectDocumentUploadResult> Upload(Stream inputStream)
        {
            try
            {
                // Acquire transfer info
                StudioProjectFileInfo data = await this.GetS3Location();
                
                // A null location ends the upload here without calling CancelAction or
                // ConfirmAction.
                if (null == data)
                {
                    return new ProjectDocumentUploadResult() { Success = false };
                }

                // Starts from US East 1; a configured system name that cannot be parsed is logged
                // and the default is kept.
                RegionEndpoint region = RegionEndpoint.USEast1;

                if (!string.IsNullOrWhiteSpace(_configuration.S3DefaultSystemName))
                {
                    try
                    {
                        region = RegionEndpoint.GetBySystemName(_configuration.S3DefaultSystemName);
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorException("Error parsing default region: " + _configuration.S3DefaultSystemName, ex);

                    }
                }
                
                // HTTPS and path-style addressing are fixed; the region chosen here may be
                // replaced after the bucket lookup.
                AmazonS3Config config = new AmazonS3Config()
                {
                    UseHttp = false,
                    RegionEndpoint = region,
                    Timeout = Timeout,
                    ForcePathStyle = true
                };

                // Builds session credentials from the access key ID, secret key and session token
                // returned with the location.
                SessionAWSCredentials credentials = new SessionAWSCredentials(data.S3TransferInfo.AccessKey.AccessKeyID, data.S3TransferInfo.AccessKey.SecretKey, data.S3TransferInfo.AccessKey.SessionToken);

                // This first client exists only to ask for the bucket's region and is disposed
                // before the upload; a new region written into config reaches the second client
                // created below.
                using (IAmazonS3 s3 = new AmazonS3Client(credentials, config))
                {
                    //try to get get actual location from AWS if bucket exists
                    //bucket region could be multiple exceptions, but should be handled
                    try
                    {
                        // Only AmazonS3Exception is ignored here; any other failure of this lookup
                        // reaches the outer catch, which calls CancelAction and rethrows.
                        GetBucketLocationResponse response = await s3.GetBucketLocationAsync(data.S3TransferInfo.S3Object.BucketName);

                        // An empty Location leaves the region chosen earlier in place.
                        if (!string.IsNullOrEmpty(response.Location))
                        {
                            config.RegionEndpoint = RegionEndpoint.GetBySystemName(response.Location);
                        }
                    }
                    catch (AmazonS3Exception)
                    {
                        //try default upload
                    }
                }


                // https://docs.aws.amazon.com/AmazonS3/latest/userguide/mpuoverview.html
                long totalBytes = inputStream.Length;

                // to ensure that the total buffer size is readable from a long variable
                // a +1 was added to prevent a no byte upload, which is not allowed by Amazon.S3 anyway
                config.BufferSize = Convert.ToInt32(
                    Math.Min(
                        totalBytes + 1, 
                            Math.Max(
                                config.BufferSize,      // the default buffer size
                                Math.Min(               // to prevent too large buffer size, which would not make sense anyway
                                    1024 * 1024,        // maximum buffer size is 1 Mbyte
                                    (int)Math.Ceiling(totalBytes / 10.0) // divide the total bytes by an arbitrary number to defined the maximum buffer size
                                )
                            )
                        )
                    );

                // Prevent Amazon.S3 from splitting a 1MB chunk into several parts that would get processed too fast
                // which results in an underrun situation.
                config.ProgressUpdateInterval = config.BufferSize;

                // BufferSize was set above to min(total+1, max(SDK default, min(1 MiB,
                // ceil(total/10)))): for a 50 MiB stream ceil(total/10) is 5 MiB, capped to 1 MiB,
                // and 1 MiB is used if the default is smaller. The start time is taken after the
                // region lookup, so that lookup does not count against Timeout.
                DateTime start = DateTime.UtcNow;
                
                // Create uploader configuration. Multiple parts are used in case of a slow internet connection.
                TransferUtilityConfig uploaderConfig = new TransferUtilityConfig
                {
                    ConcurrentServiceRequests = 10,
                    MinSizeBeforePartUpload = 16 * 1024 * 1024
                };

                // Streams of at least 16 MiB go as a multipart upload with 5 MiB parts and up to
                // 10 concurrent requests, using the final config.
                using (IAmazonS3 s3 = new AmazonS3Client(credentials, config))
                {
                    using (var transferUtility = new TransferUtility(s3, uploaderConfig))
                    {
                        // Leaves by break on cancellation before an attempt or after success, by
                        // continue after access errors, or by throwing.
                        while (true)
                        {
                            if(CancelToken.IsCancellationRequested)
                            {
                                break;
                            }

                            TimeSpan duration = DateTime.UtcNow - start;

                            // The limit is checked only before each attempt, so an attempt already
                            // running can end after Timeout has passed; the TimeoutException
                            // reaches the outer catch, which calls CancelAction.
                            if (duration > Timeout)
                            {
                                throw new TimeoutException();
                            }

                            try
                            {
                                // A new BufferedStream wraps the same input on every attempt;
                                // AutoResetStreamPosition lets a retry start from the beginning,
                                // and AutoCloseStream false leaves the caller's stream open.
                                var bufferedInputStream = new BufferedStream(inputStream);

                                var uploaderRequest = new TransferUtilityUploadRequest
                                {
                                    BucketName = data.S3TransferInfo.S3Object.BucketName,
                                    Key = data.S3TransferInfo.S3Object.ObjectKey,
                                    ServerSideEncryptionMethod = ServerSideEncryptionMethod.AES256,
                                    InputStream = bufferedInputStream,
                                    AutoCloseStream = false,
                                    AutoResetStreamPosition = true,
                                    PartSize = 5 * 1024 * 1024
                                };

                                // Repackages SDK progress as TransferEventArgs, passing 0 as the
                                // first argument along with the bytes transferred and the total.
                                uploaderRequest.UploadProgressEvent += (object sender, UploadProgressArgs args) =>
                                {
                                    if (null != this.UploadProgressEvent)
                                    {
                                        this.UploadProgressEvent(this, new TransferEventArgs(0, args.TransferredBytes, args.TotalBytes));
                                    }
                                };

                                // Cancellation during this call surfaces as an exception, not as
                                // the break at the top of the loop, so the cancelled branch after
                                // the loop is not reached in that case.
                                await transferUtility.UploadAsync(uploaderRequest, this.CancelToken);
                                break; //success
                            }
                            catch (AmazonS3Exception ex)
                            {
                                Logger.Error("AmazonS3Exception: " + ex.Message);

                                switch (ex.ErrorCode)
                                {
                                    // Throwing from this catch skips the sibling catches; the
                                    // InvalidOperationException reaches the outer generic catch,
                                    // which calls CancelAction.
                                    case "RequestTimeTooSkewed":
                                    {
                                        throw new InvalidOperationException("system clock is not set to correct time");
                                    }

                                    // These errors are retried after a one-second wait until the
                                    // upload succeeds, the token fires or Timeout passes; the wait
                                    // blocks the current thread, and cancelling during it throws
                                    // an OperationCanceledException to the outer catch.
                                    case "InvalidAccessKeyId":
                                    case "AccessDenied":
                                    {
                                        Task.Delay(TimeSpan.FromSeconds(1), this.CancelToken).ConfigureAwait(false).GetAwaiter().GetResult();
                                        continue;
                                    }

                                    // Any other S3 error code is rethrown, reaching the outer
                                    // AmazonS3Exception catch, which calls CancelAction.
                                    default:
                                    {
                                        throw;
                                    }
                                }
                            }
                            catch (WebException webException)
                            {
                                Logger.Error("WebException: " + webException.Message);

                                // A cancelled web request is turned into
                                // OperationCanceledException so callers handle it like any other
                                // cancellation.
                                if (webException.Status == WebExceptionStatus.RequestCanceled)
                                {
                                    throw new OperationCanceledException("Canceled by User", webException);
                                }
                                else
                                {
                                    throw;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Logs and rethrows everything else, including cancellation raised
                                // from UploadAsync.
                                Logger.Error("Exception: " + ex.Message);
                                throw;
                            }
                        }
                    }
                }

                // Reached only when the loop broke, either after a successful upload or on a token
                // seen at the top of the loop.
                if (this.CancelToken.IsCancellationRequested)
                {
                    Logger.Warn("Cancelled");
                    await this.CancelAction();
                    // The location data is returned even on this failure path.
                    return new ProjectDocumentUploadResult() { Data = data, Success = false };
                }
                else
                {
                    // Confirm to Studio the upload completed successfully
                    Logger.Info("Upload successful");
                    // If ConfirmAction throws, the outer catch calls CancelAction after the failed
                    // confirmation and rethrows.
                    await this.ConfirmAction();
                    return new ProjectDocumentUploadResult() { Data = data, Success = true };
                }

            }
            catch (AmazonS3Exception ex)
            {
                // Each outer catch logs, calls CancelAction and rethrows the original exception;
                // an exception thrown by CancelAction itself replaces it.
                Logger.Error("AmazonS3Exception: " + ex.Message);
                await this.CancelAction();
                throw;
            }
            catch (OperationCanceledException ex)
            {
                Logger.Warn("OperationCanceledException: " + ex.Message);
                await this.CancelAction();
                throw;
            }
            catch (Exception ex)
            {           
                Logger.Error("Exception " + ex?.ToString());
                await this.CancelAction();
                throw;
            }
        }
    }
}
