/*
 * Uploads a stream to a project file's Amazon S3 location through the SDK's TransferUtility, and
 * retries within a time limit while the temporary credentials are rejected. Upload awaits the
 * location callback once and sizes the client buffer from the stream length. It then loops until
 * the upload completes, the token is cancelled, or Timeout has passed since the loop began. The
 * confirm callback runs only after a completed upload that was not cancelled. The cancel callback
 * runs when cancellation ends the loop and on every exception path, before the exception is
 * rethrown.
 */
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
using Mirilix.Studio.Client.SDK.StudioUtilities.Amazon.Projects;
using Mirilix.Studio.Client;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.ServerManagement;

namespace Mirilix.Core.Application.ViewModels.Studio.Models.Amazon.Projects
{
	public class AmazonS3ProjectFileUploadOperation : AProjectFileUploadOperation
	{
		public override event EventHandler<TransferEventArgs> UploadProgressEvent;

		private readonly Func<Task<StudioProjectFileInfo>> GetS3Location;
		private readonly Action ConfirmAction;
		private readonly Action CancelAction;
		private CancellationToken CancelToken;
		private readonly IStudioLogger Logger;
		private readonly TimeSpan Timeout;

		public AmazonS3ProjectFileUploadOperation(
			Func<Task<StudioProjectFileInfo>> GetS3Location,
			Action ConfirmAction,
			Action CancelAction,
			CancellationToken cancellationToken,
			TimeSpan Timeout,
			IStudioLogger Logger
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
		}

		public override async Task<ProjectDocumentUploadResult> Upload(Stream inputStream)
		{
			try
			{
				var data = await GetS3Location();

				if (data == null)
					return new ProjectDocumentUploadResult { Success = false };

				var config = new AmazonS3Config
				{
					UseHttp = false,
					Timeout = Timeout,
					RegionEndpoint = TranslateRegionEndpoint.TranslateBbRegionEndpoint(StudioCloudServers.GetRegionEndPoint(data.ParentFolderId?.ProjectId?.Endpoint?.WithoutHttpPrefix)),
				};

				long streamLength = inputStream.Length;

				// Example: a 52,428,800-byte stream gives Ceiling/10 = 5,242,880, which is capped
				// at 1,048,576, then taken as Max with the default and Min with 52,428,801, so 1
				// MB unless the default is larger. A 1,000-byte stream gives Min(1001,
				// Max(default, 100)), so its buffer never exceeds 1,001 bytes.
				config.BufferSize = Convert.ToInt32(
					Math.Min(streamLength + 1, Math.Max(config.BufferSize, Math.Min(1048576, (int)Math.Ceiling(streamLength / 10.0)))));
				// This makes progress reports arrive about once per buffer.
				config.ProgressUpdateInterval = config.BufferSize;

				var awsCredentials = new SessionAWSCredentials(data.S3TransferInfo.AccessKey.AccessKeyID, data.S3TransferInfo.AccessKey.SecretKey, data.S3TransferInfo.AccessKey.SessionToken);

				// The Timeout budget covers all retry attempts together and is measured from this
				// point.
				var start = DateTime.UtcNow;
				var transferUtilityConfig = new TransferUtilityConfig
				{
					// These values are not optimized, but initial testing showed an improvement in files that are big enough that these values should be exceeded
					ConcurrentServiceRequests = 10,
					MinSizeBeforePartUpload = 16 * 1024 * 1024
				};

				using (IAmazonS3 s3 = new AmazonS3Client(awsCredentials, config))
				using (var fileTransferUtility = new TransferUtility(s3, transferUtilityConfig))
				{
					while (!CancelToken.IsCancellationRequested)
					{
						// Checked only at the start of each attempt, so this check does not cut
						// short an attempt that is already inside UploadAsync.
						if (DateTime.UtcNow - start > Timeout)
							throw new TimeoutException();

						try
						{
							// A new buffered wrapper is built for each attempt.
							// AutoResetStreamPosition has the SDK rewind it before sending, and
							// AutoCloseStream = false leaves disposal to this using block.
							using (var bufferedStream = UtilitiesFactory.Worker.CreateBufferedStream(inputStream))
							{
								var uploadRequest = new TransferUtilityUploadRequest
								{
									BucketName = data.S3TransferInfo.S3Object.BucketName,
									Key = data.S3TransferInfo.S3Object.ObjectKey,
									ServerSideEncryptionMethod = ServerSideEncryptionMethod.AES256,
									InputStream = bufferedStream,
									AutoCloseStream = false,
									AutoResetStreamPosition = true,
									PartSize = 5 * 1024 * 1024,
								};

								uploadRequest.UploadProgressEvent += delegate (object sender, UploadProgressArgs args)
								{
									// Passes 0 as the first argument, followed by the SDK's
									// transferred and total byte counts.
									UploadProgressEvent?.Invoke(this, new TransferEventArgs(0, args.TransferredBytes, args.TotalBytes));
								};
								await fileTransferUtility.UploadAsync(uploadRequest, CancelToken);
								break;
							}
						}
						catch (AmazonS3Exception e)
						{
							Logger.Error("AmazonS3Exception: " + e.Message);

							switch (e.ErrorCode)
							{
								case "RequestTimeTooSkewed":
									throw new InvalidOperationException("system clock is not set to correct time");
								case "InvalidAccessKeyId":
								case "AccessDenied":
									// A credential rejection waits one second and then retries
									// with the same credentials and location. If the token is
									// cancelled during the wait, the cancellation exception leaves
									// this catch and reaches the outer OperationCanceledException
									// handler.
									Task.Delay(TimeSpan.FromSeconds(1), CancelToken).ConfigureAwait(false).GetAwaiter().GetResult();
									continue;
								default:
									throw;
							}
						}
						catch (WebException e)
						{
							Logger.Error("WebException: " + e.Message);
							// A cancelled web request is raised as OperationCanceledException, so
							// the outer handler logs it as a warning and calls CancelAction.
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

				// The loop exits either through break after a success or because the token was
				// cancelled. A cancel that arrives just after a successful upload is still
				// reported here as cancelled.
				if (CancelToken.IsCancellationRequested)
				{
					Logger.Warn("Cancelled");
					CancelAction?.Invoke();
					return new ProjectDocumentUploadResult { Data = data, Success = false };
				}
				else
				{
					Logger.Info("Upload successful");
					ConfirmAction?.Invoke();
					return new ProjectDocumentUploadResult { Data = data, Success = true };
				}
			}
			catch (AmazonS3Exception e)
			{
				// Errors rethrown from inside the loop are logged a second time here.
				Logger.Error("AmazonS3Exception: " + e.Message);
				CancelAction?.Invoke();
				throw;
			}
			catch (OperationCanceledException e)
			{
				Logger.Warn("OperationCanceledException: " + e.Message);
				CancelAction?.Invoke();
				throw;
			}
			catch (Exception e)
			{
				Logger.Error("Exception " + e);
				CancelAction?.Invoke();
				throw;
			}
		}
	}
}
