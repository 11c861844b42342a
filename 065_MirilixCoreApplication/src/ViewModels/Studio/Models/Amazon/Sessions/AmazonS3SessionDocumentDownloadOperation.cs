/*
 * Downloads one session document from Amazon S3 into a stream the caller supplies. The document's
 * bucket, key, temporary credentials and size come from a callback awaited at download time, while
 * the region comes from the endpoint passed to the constructor. Download copies the object one
 * buffer at a time and raises DownloadProgressEvent after each read. It returns false when the
 * token is cancelled before or during the copy, or when the callback yields null.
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
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.ViewModels.Studio.Models.Amazon.Sessions
{
	public class AmazonS3SessionDocumentDownloadOperation : IDownloadOperation
	{
		public CancellationToken CancelToken { get; set; }

		private readonly Func<Task<SessionDocumentDto>> GetS3Location;
		private readonly IStudioLogger Logger;
		private TimeSpan Timeout;
		/// <summary>
		/// May be null; in that case null is passed to the region lookup.
		/// </summary>
		private StudioEndpoint _endpoint;
		public AmazonS3SessionDocumentDownloadOperation(
			Func<Task<SessionDocumentDto>> GetS3Location,
			CancellationToken cancellationToken,
			TimeSpan Timeout,
			IStudioLogger logger,
			StudioEndpoint endpoint
			)
		{
			if (GetS3Location == null)
				throw (new ArgumentNullException(nameof(GetS3Location)));

			this.Timeout = Timeout;
			this.GetS3Location = GetS3Location;
			this.CancelToken = cancellationToken;
			Logger = logger.GetSubsystemLogger("AmazonS3SessionDocumentDownloadOperation");
			_endpoint = endpoint;
		}

		public event EventHandler<TransferEventArgs> DownloadProgressEvent;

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

				// Timeout is not applied to the client config here; it only sets the response
				// stream's read timeout below.
				var config = new AmazonS3Config
				{
					UseHttp = false,
					RegionEndpoint = TranslateRegionEndpoint.TranslateBbRegionEndpoint(StudioCloudServers.GetRegionEndPoint(_endpoint?.WithoutHttpPrefix))
				};

				var awsCredentials = new SessionAWSCredentials(response.AccessKey.AccessKeyID, response.AccessKey.SecretKey, response.AccessKey.SessionToken);

				using (IAmazonS3 s3 = new AmazonS3Client(awsCredentials, config))
				{
					// No VersionId is set, so the request fetches the object's current version.
					var getObjectRequest = new GetObjectRequest
					{
						BucketName = response.S3Object.BucketName,
						Key = response.S3Object.ObjectKey,
					};

					using (var objectResponse = await s3.GetObjectAsync(getObjectRequest, CancelToken))
					using (var inputStream = objectResponse.ResponseStream)
					{
						if (inputStream.CanTimeout)
						{
							try
							{
								inputStream.ReadTimeout = Convert.ToInt32(Timeout.TotalMilliseconds);
							}
							catch (OverflowException)
							{
								// Used when Timeout in milliseconds exceeds Int32.MaxValue, for
								// example with TimeSpan.MaxValue.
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

							// The copy also stops once the stream is no longer readable. As with a
							// zero-byte read, the last pass still writes and reports its read
							// count, which may be 0.
							read = inputStream.Read(buffer, 0, buffer.Length);
							outputStream.Write(buffer, 0, read);
							totalRead += read;
							DownloadProgressEvent?.Invoke(this, new TransferEventArgs(read, totalRead, response.Size));
						} while (inputStream.CanRead && read > 0);
					}
				}

				return true;
			}
			catch (AmazonS3Exception e)
			{
				Logger.Error("AmazonS3Exception " + e.Message);
				// Only clock-skew rejections are remapped; all other exceptions propagate as
				// thrown.
				if (e.ErrorCode == "RequestTimeTooSkewed")
					throw new InvalidOperationException("system clock is not set to correct time");

				throw;
			}
		}
	}
}
