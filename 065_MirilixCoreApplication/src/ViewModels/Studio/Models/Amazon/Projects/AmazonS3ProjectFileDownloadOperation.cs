/*
 * Downloads one project file from Amazon S3 into a stream the caller supplies. The constructor
 * stores a callback that Download awaits to get the file's bucket, key, version, temporary session
 * credentials and size. Download then builds an HTTPS S3 client for the project's region, copies
 * the object one buffer at a time and raises DownloadProgressEvent after every read. The
 * cancellation token is checked before starting and before each read, and a requested cancel makes
 * Download return false rather than throw.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Studio.Client;
using Amazon.S3;
using System.Threading;
using System.IO;
using Amazon.S3.Model;
using Amazon.Runtime;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.ServerManagement;

namespace Mirilix.Core.Application.ViewModels.Studio.Models.Amazon.Projects
{
	public class AmazonS3ProjectFileDownloadOperation : IDownloadOperation
	{
		/// <summary>
		/// The public setter lets the token be replaced after construction; Download reads the
		/// current value at each of its checks.
		/// </summary>
		public CancellationToken CancelToken { get; set; }

		private readonly Func<Task<StudioProjectFileInfo>> GetS3Location;
		private readonly IStudioLogger Logger;
		/// <summary>
		/// Used both as the S3 client timeout and, converted to milliseconds, as the response
		/// stream's read timeout.
		/// </summary>
		private TimeSpan Timeout;

		public AmazonS3ProjectFileDownloadOperation(
			Func<Task<StudioProjectFileInfo>> GetS3Location,
			CancellationToken cancellationToken,
			TimeSpan Timeout,
			IStudioLogger logger
			)
		{
			if (GetS3Location == null)
				throw (new ArgumentNullException(nameof(GetS3Location)));

			this.Timeout = Timeout;
			this.GetS3Location = GetS3Location;
			this.CancelToken = cancellationToken;
			Logger = logger.GetSubsystemLogger("AmazonS3ProjectFileDownloadOperation");
		}

		public event EventHandler<TransferEventArgs> DownloadProgressEvent;

		/// <summary>
		/// The cancellation check comes before the null check, so a cancelled call with a null
		/// stream returns false instead of throwing. A cancel during the copy also returns false
		/// and leaves the bytes already written in outputStream.
		/// </summary>
		public async Task<bool> Download(Stream outputStream)
		{
			if (CancelToken.IsCancellationRequested)
				return false;

			if (outputStream == null)
				throw (new ArgumentNullException(nameof(outputStream)));

			try
			{
				var response = await GetS3Location();

				if (response == null)
					return false;

				Logger.Info("Downloading " + response.Name);

				// If any link of the ParentFolderId-to-Endpoint chain is null, null is passed to
				// GetRegionEndPoint. The resulting region must be one that TranslateRegionEndpoint
				// maps, or NotSupportedException is thrown.
				var config = new AmazonS3Config
				{
					UseHttp = false,
					RegionEndpoint = TranslateRegionEndpoint.TranslateBbRegionEndpoint(StudioCloudServers.GetRegionEndPoint(response.ParentFolderId?.ProjectId?.Endpoint?.WithoutHttpPrefix)),
					Timeout = Timeout,
				};

				var awsCredentials = new SessionAWSCredentials(response.S3TransferInfo.AccessKey.AccessKeyID, response.S3TransferInfo.AccessKey.SecretKey, response.S3TransferInfo.AccessKey.SessionToken);

				using (IAmazonS3 s3 = new AmazonS3Client(awsCredentials, config))
				{
					var getObjectRequest = new GetObjectRequest
					{
						BucketName = response.S3TransferInfo.S3Object.BucketName,
						Key = response.S3TransferInfo.S3Object.ObjectKey,
						VersionId = response.S3TransferInfo.S3Object.VersionID
					};

					using (var objectResponse = await s3.GetObjectAsync(getObjectRequest, CancelToken))
					using (var inputStream = objectResponse.ResponseStream)
					{
						if (inputStream.CanTimeout)
						{
							try
							{
								// TimeSpan has a wider range of values than an int32, so this conversion could overflow
								inputStream.ReadTimeout = Convert.ToInt32(Timeout.TotalMilliseconds);
							}
							catch (OverflowException e)
							{
								// Reached when Timeout is longer than Int32.MaxValue milliseconds
								// (about 24.8 days), for example TimeSpan.MaxValue, so the largest
								// allowed read timeout is used instead.
								inputStream.ReadTimeout = Int32.MaxValue;
							}
						}

						var buffer = new byte[config.BufferSize];
						long totalRead = 0;
						int read;
						do
						{
							if (CancelToken.IsCancellationRequested)
								return false;

							// The loop ends only when Read returns 0. That last pass writes
							// nothing but still raises one progress event with read = 0 and
							// totalRead equal to the full byte count.
							read = inputStream.Read(buffer, 0, buffer.Length);
							outputStream.Write(buffer, 0, read);
							totalRead += read;
							DownloadProgressEvent?.Invoke(this, new TransferEventArgs(read, totalRead, response.Size));
						} while (read > 0);
					}
				}

				return true;
			}
			catch (AmazonS3Exception e)
			{
				Logger.Error("AmazonS3Exception " + e.Message);
				// Only a clock-skew rejection is turned into InvalidOperationException; other S3
				// errors are rethrown, and non-S3 exceptions are not caught here.
				if (e.ErrorCode == "RequestTimeTooSkewed")
					throw new InvalidOperationException("system clock is not set to correct time");

				throw;
			}
		}
	}
}
