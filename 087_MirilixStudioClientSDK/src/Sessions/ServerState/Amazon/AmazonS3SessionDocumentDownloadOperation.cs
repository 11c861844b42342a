/*
 * Downloads one session document from Amazon S3 into a stream supplied by the caller. The
 * constructor stores a callback that yields the document's region, bucket, key and temporary
 * credentials. Download awaits that callback, strips the leading path segment from the object key,
 * builds a region-specific S3 client from those credentials, and copies the object body into the
 * output stream.
 */
using System;
using System.Linq;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Common.Utilities;
using System.Timers;
using System.Runtime.CompilerServices;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;
using System.IO;
using Amazon;
using Amazon.S3;
using System.Net.Http;
using Amazon.S3.Model;
using System.Threading.Tasks;
using Amazon.Runtime;
using System.Threading;
using Amazon.S3.Util;
using System.Net.Sockets;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Amazon
{
	public class AmazonS3SessionDocumentDownloadOperation : ISessionDocumentDownloadOperation
	{
		readonly Func<Task<SessionDocumentDto>> GetS3Location;
		TimeSpan Timeout;
		CancellationToken CancelToken;
		IStudioLogger Logger;

		public event EventHandler<TransferEventArgs> DownloadProgressEvent;

		public AmazonS3SessionDocumentDownloadOperation (Func<Task<SessionDocumentDto>> GetS3Location, 
														 CancellationToken cancellationToken,
														 TimeSpan Timeout,
														IStudioLogger logger)
		{
			if (GetS3Location == null)
				throw new ArgumentNullException ("GetS3Location");

			this.Timeout = Timeout;
			this.GetS3Location = GetS3Location;
			this.CancelToken = cancellationToken;
			this.Logger = logger.GetSubsystemLogger ("AmazonS3SessionDocumentDownloadOperation");

		}

		public async Task<bool> Download (Stream outputStream)
		{
			// The location is fetched on every call, so each download uses the region, key and
			// credentials returned at that moment.
			var s3Location = await GetS3Location ();

			//The amazon s3 SDK url needs the region endpoint path to access the resource
			var partition = s3Location.ObjectKey.Split ('?').FirstOrDefault ().Split ('/').FirstOrDefault ();
			// Strips the first path segment from the key. For example, "part/docs/a.pdf?x" gives
			// partition "part" and key "docs/a.pdf?x". Only the leading "part/" is removed.
			if (s3Location.ObjectKey.StartsWith ($"{partition}/", StringComparison.Ordinal))
				s3Location.ObjectKey = s3Location.ObjectKey.Substring (partition.Length + 1);


			// Region is an AWS system name such as "us-east-1", which GetBySystemName maps to an
			// endpoint.
			var endpoint = RegionEndpoint.GetBySystemName (s3Location.Region);

			// The Timeout given to the constructor bounds each S3 request made by this client.
			var amazonConfig = new AmazonS3Config{ RegionEndpoint = endpoint, Timeout = Timeout };

			// Temporary credentials: access key id, secret key and session token.
			var credentials = new SessionAWSCredentials (
				s3Location.AwsKey.AccessKeyId,
				s3Location.AwsKey.SecretAccessKey,
				s3Location.AwsKey.Token);

			// The client and response live only for this call; disposing them releases the
			// connection once the body has been copied.
			using (var s3Client = new AmazonS3Client (credentials, amazonConfig))
			{
				var request = new GetObjectRequest ();
				request.BucketName = s3Location.Bucket;
				request.Key = s3Location.ObjectKey;

				using (var response = await s3Client.GetObjectAsync (request))
				{
					// Copies in 4092-byte chunks. Cancelling the token stops the copy with an
					// OperationCanceledException. The output stream is left open, so the caller
					// keeps ownership of it.
					await response.ResponseStream.CopyToAsync (outputStream, 4092, CancelToken);
				}
			}

			// Reached only when nothing threw; failures surface as exceptions, never as false.
			return true;
		}
	}
}
