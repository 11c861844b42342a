/*
 * Uploads a stream to a session document's Amazon S3 location with a single PutObject request, and
 * retries while the temporary credentials are rejected. Upload awaits the location callback once
 * and builds a client for the region of the constructor's endpoint. It then loops until the put
 * succeeds, the token is cancelled, or Timeout has passed since the loop began. The asynchronous
 * confirm callback is awaited only after a success that was not cancelled. The cancel callback is
 * awaited when cancellation ends the loop and on every exception path, before the exception is
 * rethrown.
 */
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.ServerManagement;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;
using Mirilix.Studio.Client.SDK.StudioUtilities.Amazon.Sessions;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.ViewModels.Studio.Models.Amazon.Sessions
{
	public class AmazonS3SessionFileUploadOperation : ASessionDocumentUploadOperation
	{
		public override event EventHandler<TransferEventArgs> UploadProgressEvent;

		private readonly Func<Task<SessionDocumentDto>> GetS3Location;
		private readonly Func<Task> ConfirmAction;
		private readonly Func<Task> CancelAction;
		private CancellationToken CancelToken;
		private readonly IStudioLogger Logger;
		private readonly TimeSpan Timeout;
		private StudioEndpoint _endpoint;

		public AmazonS3SessionFileUploadOperation(
			Func<Task<SessionDocumentDto>> GetS3Location,
			Func<Task> ConfirmAction,
			Func<Task> CancelAction,
			CancellationToken cancellationToken,
			TimeSpan Timeout,
			IStudioLogger Logger,
			StudioEndpoint endpoint
			)
		{
			if (GetS3Location == null)
				throw (new ArgumentNullException(nameof(GetS3Location)));

			if (CancelAction == null)
				throw (new ArgumentNullException(nameof(CancelAction)));

			if (ConfirmAction == null)
				throw (new ArgumentNullException(nameof(ConfirmAction)));

			this.GetS3Location = GetS3Location;
			this.ConfirmAction = ConfirmAction;
			this.CancelAction = CancelAction;
			CancelToken = cancellationToken;
			this.Timeout = Timeout;
			this.Logger = Logger.GetSubsystemLogger("AmazonS3SessionFileUploadOperation");
			_endpoint = endpoint;
		}

		public override async Task<SessionDocumentUploadResult> Upload(Stream inputStream)
		{
			try
			{
				var data = await GetS3Location();

				if (data == null)
					return new SessionDocumentUploadResult(false);

				var config = new AmazonS3Config
				{
					UseHttp = false,
					RegionEndpoint = TranslateRegionEndpoint.TranslateBbRegionEndpoint(StudioCloudServers.GetRegionEndPoint(_endpoint?.WithoutHttpPrefix)),
				};

				long streamLength = inputStream.Length;
				// Kept so that a retry can rewind the caller's stream, which is sent directly
				// rather than through a wrapper. A non-seekable stream is not rewound before a
				// retry.
				long startPosition = inputStream.CanSeek ? inputStream.Position : 0;

				// the target performance adjustment is to use a buffer size of 10% the file size, up to 1 mb
				config.BufferSize = (int)Math.Min(inputStream.Length + 1, Math.Max(config.BufferSize, Math.Min(1048576, (int)Math.Ceiling((double)inputStream.Length / 10))));
				config.ProgressUpdateInterval = config.BufferSize;

				var awsCredentials = new SessionAWSCredentials(data.AccessKey.AccessKeyID, data.AccessKey.SecretKey, data.AccessKey.SessionToken);

				using (IAmazonS3 s3 = new AmazonS3Client(awsCredentials, config))
				{
				var start = DateTime.UtcNow;
				// Declared outside the loop, so it stays true once any attempt has raised
				// progress.
				bool transferEventFired = false;
				while (!CancelToken.IsCancellationRequested)
				{
					if (DateTime.UtcNow - start > Timeout)
						throw new TimeoutException();

					try
					{
						var putRequest = new PutObjectRequest
						{
							BucketName = data.S3Object.BucketName,
							Key = data.S3Object.ObjectKey,
							ServerSideEncryptionMethod = ServerSideEncryptionMethod.AES256,
							AutoCloseStream = false,
						};

						putRequest.InputStream = inputStream;
						{
							// Each attempt builds a new request object, so each request carries
							// exactly one forwarding handler.
							putRequest.StreamTransferProgress += delegate (object sender, StreamTransferProgressArgs args)
							{
								transferEventFired = true;
								UploadProgressEvent?.Invoke(this, new TransferEventArgs(0, args.TransferredBytes, args.TotalBytes));
							};

							await s3.PutObjectAsync(putRequest, CancelToken);

							// Ensures callers get at least one progress event showing the whole
							// stream as sent, even when the SDK raised none.
							if (!transferEventFired)
							{
								UploadProgressEvent?.Invoke(this, new TransferEventArgs(0, streamLength, streamLength));
							}
							break;
						}
					}
					catch (AmazonS3Exception e)
					{
						Logger.Error("AmazonS3Exception: " + e.Message);
						if (e.ErrorCode == "RequestTimeTooSkewed")
							throw new InvalidOperationException("system clock is not set to correct time");
						else if (e.ErrorCode == "InvalidAccessKeyId" || e.ErrorCode == "AccessDenied")
						{
							// If the token is cancelled during this wait, the exception leaves the
							// catch and reaches the outer OperationCanceledException handler,
							// which awaits CancelAction.
							Task.Delay(TimeSpan.FromSeconds(1), CancelToken).ConfigureAwait(false).GetAwaiter().GetResult();
							if (inputStream.CanSeek)
								inputStream.Position = startPosition;
							continue;
						}
						else
							throw;
					}
					catch (WebException e)
					{
						Logger.Error("WebException: " + e.Message);
						// Turning this into OperationCanceledException sends a cancelled web
						// request down the warning-level cancellation path.
						if (e.Status == WebExceptionStatus.RequestCanceled)
							throw new OperationCanceledException("Canceled by User", e);
						else
							throw;
					}
					catch (Exception e)
					{
						Logger.Error("Exception: " + e.Message);
						throw;
					}
				}
				}

				// Reached after a successful break or after cancellation. A cancel set right after
				// a successful put is still reported as cancelled.
				if (CancelToken.IsCancellationRequested)
				{
					Logger.Warn("Cancelled");
					await CancelAction();
					return new SessionDocumentUploadResult(false, data);
				}
				else
				{
					Logger.Info("Upload successful");
					await ConfirmAction();
					return new SessionDocumentUploadResult(true, data);
				}
			}
			catch (AmazonS3Exception e)
			{
				// S3 errors rethrown from inside the loop are logged again here. If CancelAction
				// itself throws, its exception propagates in place of the original one.
				Logger.Error("AmazonS3Exception: " + e.Message);
				await CancelAction();
				throw;
			}
			catch (OperationCanceledException e)
			{
				Logger.Warn("OperationCanceledException: " + e.Message);
				await CancelAction();
				throw;
			}
			catch (Exception e)
			{
				Logger.Error("Exception " + e);
				await CancelAction();
				throw;
			}
		}
	}
}
