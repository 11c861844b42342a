namespace Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon
{
	using System;
	using System.IO;
	using System.Threading;
	using System.Threading.Tasks;
	using global::Amazon;
	using global::Amazon.Runtime;
	using global::Amazon.S3;
	using global::Amazon.S3.Model;
	using Mirilix.Core.Utilities.Studio.Log;
	using Mirilix.Studio.API.Client.Model;

	/// <summary>
	/// Operation for downlloading project files from Amazon S3 storage
	/// </summary>
	/// <seealso cref="IDownloadOperation" />
	public class AmazonS3ProjectFileDownloadOperation : IDownloadOperation
	{
		/// <summary>
		/// Gets or sets the cancel token.
		/// </summary>
		public CancellationToken CancelToken { get; set; }

		/// <summary>
		/// Gets the method to use to get the AWS temporary transfer credentials necessary to be able to access files from Amazon S3 cloud storage.
		/// </summary>
		private readonly Func<Task<StudioProjectFileInfo>> GetS3Location;

		/// <summary>
		/// The logger
		/// </summary>
		private readonly IStudioLogger Logger;

		/// <summary>
		/// The time out used in the underlying client configuration
		/// </summary>
		private TimeSpan Timeout;

		/// <summary>
		/// Server Configuration information
		/// </summary>
		private readonly ServerConfiguration _configuration;

		/// <summary>
		/// Initializes a new instance of the <see cref="AmazonS3ProjectFileDownloadOperation" /> class.
		/// </summary>
		/// <param name="GetS3Location">The method to use to get the AWS temporary transfer credentials.</param>
		/// <param name="cancellationToken">The cancellation token.</param>
		/// <param name="Timeout">The timeout for the operation</param>
		/// <param name="logger">Used for logging information</param>
		/// <param name="configuration">Server Configuration information</param>
		public AmazonS3ProjectFileDownloadOperation(Func<Task<StudioProjectFileInfo>> GetS3Location,
			CancellationToken cancellationToken, TimeSpan Timeout, IStudioLogger logger,
			ServerConfiguration configuration)
		{
			if (GetS3Location == null)
			{
				throw new ArgumentNullException(nameof(GetS3Location));
			}

			this.Timeout = Timeout;
			this.GetS3Location = GetS3Location;
			this.CancelToken = cancellationToken;
			// logger must not be null.
			this.Logger = logger.GetSubsystemLogger(nameof(AmazonS3ProjectFileDownloadOperation));
			this._configuration = configuration;
		}

		/// <summary>
		/// Occurs when download progress event.
		/// </summary>
		public event EventHandler<TransferEventArgs> DownloadProgressEvent;

		/// <summary>
		/// Performs the download using Amazon's required temporary credentials and returns the result.
		/// </summary>
		/// <param name="outputStream">The output stream to receive the downloaded data.</param>
		/// <returns>True if the download completes sucessfully</returns>
		public async Task<bool> Download(Stream outputStream)
		{
			if (this.CancelToken.IsCancellationRequested)
			{
				return false;
			}

			if (outputStream == null)
			{
				throw new ArgumentNullException(nameof(outputStream));
			}

			try
			{
				// A null location result ends the download with false instead of an exception.
				var response = await this.GetS3Location();
				if (response == null)
				{
					return false;
				}

				this.Logger.Info($@"Downloading {response.Name}");
				// US East 1 is used unless the configuration names a region. An unknown name is
				// logged and the default is kept.
				var regionEndpoint = RegionEndpoint.USEast1;
				if (!string.IsNullOrWhiteSpace(this._configuration.S3DefaultSystemName))
				{
					try
					{
						regionEndpoint = RegionEndpoint.GetBySystemName(this._configuration.S3DefaultSystemName);
					}
					catch (Exception ex)
					{
						this.Logger.ErrorException("Error parsing default region: " + this._configuration.S3DefaultSystemName, ex);
					}
				}
				var config = new AmazonS3Config
				{
					UseHttp = false,
					RegionEndpoint = regionEndpoint,
					Timeout = this.Timeout,
					//Setting Force Path Style to true allows us to substitute an endpoint URI for S3 in our configurations in cases where we need to create internal S3 buckets
					ForcePathStyle = true
				};
				// These are temporary session credentials from the location response, and both
				// clients below use them.
				var cred = response.S3TransferInfo.AccessKey;
				var credentials = new SessionAWSCredentials(
					cred.AccessKeyID,
					cred.SecretKey,
					cred.SessionToken);

				/* The .NET SDK doesn't handle buckets in other regions well.
				 * The solution is to create an AmazonS3Client
				 * with explicit config, call GetLocation, then recreate the client with
				 * an updated config if needed.
				 * Basically, to avoid the perf hit for everything..but only when we switch
				 * back and forth between buckets.
				 */
				using (var s3 = new AmazonS3Client(credentials, config))
				{
					// An S3 error from the location lookup is swallowed, and the region chosen
					// above is kept.
					try
					{
						var location = await s3.GetBucketLocationAsync(response.S3TransferInfo.S3Object.BucketName);
						// S3 reports an empty location for US East 1 buckets, so an empty value
						// leaves the region unchanged.
						if (!string.IsNullOrEmpty(location.Location))
						{
							config.RegionEndpoint = RegionEndpoint.GetBySystemName(location.Location);
						}
					}
					catch (AmazonS3Exception)
					{
						// ignore, support: a) pre IAM role configured buckets & b) backward compat with 7
					}
				}

				// A new client is built so that the GetObject request uses the config carrying the
				// region found above.
				using (var s3 = new AmazonS3Client(credentials, config))
				{
					var request = new GetObjectRequest
					{
						BucketName = response.S3TransferInfo.S3Object.BucketName,
						Key = response.S3TransferInfo.S3Object.ObjectKey,
						VersionId = response.S3TransferInfo.S3Object.VersionID
					};
					// The token also aborts the GetObject call itself, while the loop below checks
					// it only between reads.
					using (var result = await s3.GetObjectAsync(request, this.CancelToken))
					using (var data = result.ResponseStream)
					{
						if (data.CanTimeout)
						{
							try
							{
								// Example: a 30 s timeout gives 30000 ms. A timeout above
								// int.MaxValue ms, about 24.8 days, overflows Convert.ToInt32 and
								// is clamped.
								data.ReadTimeout = Convert.ToInt32(this.Timeout.TotalMilliseconds);
							}
							catch (OverflowException)
							{
								// ignore. we're over max
								data.ReadTimeout = int.MaxValue;
							}
						}

						// The buffer length follows the S3 config's BufferSize.
						var buffer = new byte[config.BufferSize];
						long bytesSoFar = 0;
						int length;
						do
						{
							if (this.CancelToken.IsCancellationRequested)
							{
								return false;
							}

							length = data.Read(buffer, 0, buffer.Length);
							outputStream.Write(buffer, 0, length);
							bytesSoFar += length;
							if (this.DownloadProgressEvent != null)
							{
								// The total is response.Size from the location lookup. As in the
								// DB download, the final pass reports length 0.
								this.DownloadProgressEvent(this,
									new TransferEventArgs(length, bytesSoFar, response.Size));
							}
						} while (length > 0);
					}
				}

				return true;
			}
			catch (AmazonS3Exception ex)
			{
				this.Logger.Error($"AmazonS3Exception {ex.Message}");
				// Clock skew is rethrown as an InvalidOperationException that names the system
				// clock. Other S3 errors are rethrown unchanged after logging, and non-S3 errors
				// pass through without logging.
				if (ex.ErrorCode == "RequestTimeTooSkewed")
				{
					throw new InvalidOperationException("system clock is not set to correct time");
				}

				throw;
			}
		}
	}
}
