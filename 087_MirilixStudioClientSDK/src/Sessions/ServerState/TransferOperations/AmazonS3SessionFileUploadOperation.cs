    /*
     * Uploads a stream as one S3 object using the temporary credentials, bucket and key returned
     * by GetS3Location, then reports the outcome through the ConfirmAction and CancelAction
     * delegates. Upload first resolves the region: the configured default, then the bucket's own
     * location if that lookup succeeds. It then sizes the SDK buffer from the stream length and
     * issues PutObject in a loop that retries access errors until success, cancellation or the
     * Timeout budget runs out. SDK progress is forwarded through UploadProgressEvent. Every
     * exception leaving Upload is logged and preceded by a CancelAction call, and the
     * constructor's cancellation token governs the loop, the put and the retry delay.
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
        /// Uploads one document stream to the storage location handed out by GetS3Location, then
        /// calls ConfirmAction on success or CancelAction on cancel or failure. The input stream
        /// stays open; the caller disposes it.
        /// </summary>
        public class AmazonS3SessionFileUploadOperation : ISessionDocumentUploadOperation
        {
            private readonly Func<Task> CancelAction;
            private readonly Func<Task> ConfirmAction;
            private readonly Func<Task<SessionDocumentDto>> GetS3Location;
            private readonly IStudioLogger Logger;
            private readonly ServerConfiguration _configuration;
            /// <summary>
            /// Used twice: as the per-request timeout in the S3 client config and as the limit on
            /// total wall-clock time spent in the retry loop.
            /// </summary>
            private readonly TimeSpan Timeout;

            /// <summary>
            /// Captured at construction; it stops the retry loop, is passed to PutObjectAsync and
            /// to the retry delay, and is checked again after the loop to choose between
            /// CancelAction and ConfirmAction.
            /// </summary>
            private CancellationToken CancelToken;
            private StudioEndpoint _endpoint;

            public AmazonS3SessionFileUploadOperation(
                Func<Task<SessionDocumentDto>> GetS3Location,
                Func<Task> ConfirmAction,
                Func<Task> CancelAction,
                CancellationToken cancellationToken,
                TimeSpan Timeout,
                IStudioLogger Logger,
                StudioEndpoint endpoint,
                ServerConfiguration configuration)
            {
                if (GetS3Location == null)
                {
                    throw new ArgumentNullException("GetS3Location");
                }

                if (CancelAction == null)
                {
                    throw new ArgumentNullException("CancelAction");
                }

                if (ConfirmAction == null)
                {
                    throw new ArgumentNullException("ConfirmAction");
                }

                this.GetS3Location = GetS3Location;

                this.ConfirmAction = ConfirmAction;
                this.CancelAction = CancelAction;
                this.CancelToken = cancellationToken;
                this.Timeout = Timeout;
                // Log lines from this operation go to a subsystem logger named after the class
                // rather than to the logger passed in.
                this.Logger = Logger.GetSubsystemLogger("AmazonS3SessionFileUploadOperation");
                this._endpoint = endpoint;
                this._configuration = configuration;
            }

            /// <summary>action(bytes uploaded in this update, total bytes uploaded, total file size)</summary>
            public event EventHandler<TransferEventArgs> UploadProgressEvent;

            public async Task<SessionDocumentUploadResult> Upload(System.IO.Stream inputStream)
            {
                bool transferEventFired = false;
                try
                {
                    // A null location ends the upload as a plain failure without calling either
                    // CancelAction or ConfirmAction.
                    SessionDocumentDto data = await this.GetS3Location();

                    if (data == null)
                    {
                        return new SessionDocumentUploadResult(false);
                    }

                    // US East 1 is the fallback; a configured system name replaces it, and the
                    // bucket location lookup below may replace it again.
                    RegionEndpoint region = RegionEndpoint.USEast1;

                    if (!string.IsNullOrWhiteSpace(_configuration.S3DefaultSystemName))
                    {
                        try
                        {
                            region = RegionEndpoint.GetBySystemName(_configuration.S3DefaultSystemName);
                        }
                        catch (Exception ex)
                        {
                            // A name that fails to resolve is logged and the previous region is
                            // kept, so a bad setting does not stop the upload.
                            Logger.ErrorException("Error parsing default region: " + _configuration.S3DefaultSystemName, ex);
                        }
                    }

                    AmazonS3Config config = new AmazonS3Config
                    {
                        UseHttp = false,
                        RegionEndpoint = region,
                        Timeout = Timeout,
                        ForcePathStyle = true
                    };

                    // The same short-lived credentials from the location response serve both the
                    // location query and the upload client.
                    SessionAWSCredentials credentials = new SessionAWSCredentials(data.AccessKey.AccessKeyID, data.AccessKey.SecretKey, data.AccessKey.SessionToken);
                    // Only AmazonS3Exception from the lookup is ignored; any other error goes to
                    // the outer handlers, which call CancelAction and rethrow.
                    try
                    {
                        // This first client exists only to ask where the bucket lives; it is
                        // disposed before the upload client is built with the possibly corrected
                        // region.
                        using (IAmazonS3 s3Client = new AmazonS3Client(credentials, config))
                        {
                            GetBucketLocationResponse getBucketLocationResponse = await s3Client.GetBucketLocationAsync(data.S3Object.BucketName);
                            // An empty Location leaves the current region unchanged.
                            if (!string.IsNullOrEmpty(getBucketLocationResponse.Location))
                            {
                                config.RegionEndpoint = RegionEndpoint.GetBySystemName(getBucketLocationResponse.Location);
                            }
                        }
                    }
                    catch (AmazonS3Exception)
                    {
                        // if we can't get the location then we'll just use the configured location
                    }


                    // The start position is remembered so that each retry can rewind a seekable
                    // stream to where the caller left it rather than to zero.
                    long streamLength = inputStream.Length;
                    long startPosition = inputStream.CanSeek ? inputStream.Position : 0;

                    // The buffer is a tenth of the stream, capped at 1 MiB, raised to the config's
                    // default BufferSize if that is larger, then capped at the stream length plus
                    // one. Example: a 50 MiB stream gives 5 MiB, capped to 1,048,576; a 1,000-byte
                    // stream gives 100, which becomes the default if larger and is then capped at
                    // 1,001.
                    int partSize = (int)System.Math.Ceiling(streamLength / 10.0);
                    partSize = Math.Min(1024 * 1024, partSize);
                    partSize = Math.Max(config.BufferSize, partSize);
                    partSize = (int)Math.Min(inputStream.Length + 1, partSize);

                    config.BufferSize = partSize;
                    config.ProgressUpdateInterval = partSize;

                    // The upload client is created only after the region and buffer settings are
                    // final, so it uses the adjusted config.
                    using (IAmazonS3 s3Client = new AmazonS3Client(credentials, config))
                    {
                        // The timeout clock starts once, before the first attempt, so all retries
                        // share one Timeout budget; it is checked only at the top of each attempt.
                        DateTime session = DateTime.UtcNow;
                        transferEventFired = false;
                        while (!CancelToken.IsCancellationRequested)
                        {
                            // Exceeding the budget throws TimeoutException, which the outer
                            // general catch turns into a CancelAction call and a rethrow.
                            if (DateTime.UtcNow - session > Timeout)
                            {
                                throw new TimeoutException();
                            }

                            try
                            {
                                // A fresh request is built on every attempt, so the progress
                                // handler added below is attached once per request and handlers
                                // from failed attempts do not pile up.
                                PutObjectRequest request = new PutObjectRequest()
                                {
                                    BucketName = data.S3Object.BucketName,
                                    Key = data.S3Object.ObjectKey,
                                    ServerSideEncryptionMethod = ServerSideEncryptionMethod.AES256,
                                    AutoCloseStream = false
                                };

                                // The caller's stream stays open, so a retry after an access
                                // error can read it again.
                                request.InputStream = inputStream;
                                {
                                    // Forwards SDK progress with 0 as the first value and records
                                    // that at least one progress event was seen; the flag stays
                                    // set across retries.
                                    request.StreamTransferProgress += (sender, args) =>
                                    {
                                        transferEventFired = true;
                                        if (UploadProgressEvent != null)
                                        {
                                            UploadProgressEvent(this, new TransferEventArgs(0, args.TransferredBytes, args.TotalBytes));
                                        }
                                    };
                                    // Cancelling the token during the put reaches the general
                                    // catch below as an OperationCanceledException and is
                                    // rethrown.
                                    await s3Client.PutObjectAsync(request, CancelToken);
                                    //make sure and update progress if we didn't update it earlier
                                    if (!transferEventFired && UploadProgressEvent != null)
                                    {
                                        // Without any SDK progress event, listeners still get one
                                        // event reporting the whole length as sent.
                                        UploadProgressEvent(this, new TransferEventArgs(0, streamLength, streamLength));
                                    }
                                    break;
                                }
                            }
                            catch (AmazonS3Exception ex)
                            {
                                Logger.Error("AmazonS3Exception: " + ex.Message);
                                // A clock-skew rejection is not retried; it becomes an
                                // InvalidOperationException that reaches the outer general catch
                                // and CancelAction.
                                if (ex.ErrorCode == "RequestTimeTooSkewed")
                                {
                                    throw new InvalidOperationException("system clock is not set to correct time");
                                }
                                else if (ex.ErrorCode == "InvalidAccessKeyId" || ex.ErrorCode == "AccessDenied")
                                {
                                    // wait and retry
                                    Task.Delay(TimeSpan.FromSeconds(1), CancelToken).ConfigureAwait(false).GetAwaiter().GetResult();
                                    // After the one-second wait, a seekable stream is rewound to
                                    // its starting position so the next put sends the whole object
                                    // again. These access errors repeat until success,
                                    // cancellation or the Timeout budget, and a cancel during the
                                    // wait throws a cancellation exception from the delay to the
                                    // outer handler.
                                    if (inputStream.CanSeek)
                                    {
                                        inputStream.Position = startPosition;
                                    }
                                    continue;
                                }
                                // Other S3 errors propagate to the outer AmazonS3Exception catch,
                                // since an exception thrown from a catch block skips its sibling
                                // catches.
                                throw;
                            }
                            catch (System.Net.WebException webEx)
                            {
                                Logger.Error("WebException: " + webEx.Message);
                                // A cancelled web request is reported as an
                                // OperationCanceledException so the outer handler treats it like a
                                // token cancellation.
                                if (webEx.Status == System.Net.WebExceptionStatus.RequestCanceled)
                                {
                                    throw new OperationCanceledException("Canceled by User", webEx);
                                }
                                throw;
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("Exception: " + ex.Message);
                                throw;
                            }
                        }
                    } // end using connection

                    // Reached when the loop ends by cancellation before a successful put, or when
                    // the token is cancelled right after the put finished; both report failure
                    // with the location data and call CancelAction.
                    if (CancelToken.IsCancellationRequested)
                    {
                        this.Logger.Warn("Cancelled");
                        await CancelAction();
                        return new SessionDocumentUploadResult(false, data);
                    }

                    // From here on the object is stored; ConfirmAction runs inside the outer try,
                    // so a failure in it also triggers CancelAction before the exception
                    // propagates.
                    Logger.Info("Upload successful");

                    // We are finished
                    await this.ConfirmAction();
                    return new SessionDocumentUploadResult(true, data);
                }
                catch (AmazonS3Exception ex)
                {
                    // Each outer handler logs at its own level, calls CancelAction and rethrows
                    // the original exception; an exception thrown by CancelAction itself replaces
                    // it.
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
                catch (Exception e)
                {
                    Logger.Error("Exception " + e);
                    await this.CancelAction();
                    throw;
                }
            }
        }
    }
