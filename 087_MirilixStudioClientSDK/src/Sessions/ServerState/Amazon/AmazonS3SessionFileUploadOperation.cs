/*
 * Uploads a caller-supplied stream to Amazon S3 as a single PutObject request and reports the
 * outcome as a SessionDocumentUploadResult. Upload fetches the target location and temporary
 * credentials through the stored callback and trims the first key segment, as the download
 * operation does. It forwards the SDK's progress callbacks through UploadProgressEvent. An S3
 * access-denied error becomes AccessDenied, and web, timeout and socket failures become
 * OfflineUnconfirmed; any other exception propagates to the caller.
 */
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;
using Mirilix.Studio.API.Model;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;
using System.Threading;
using Mirilix.Studio.API.Common.Utilities;
using Amazon.S3;
using Amazon;
using Amazon.S3.Model;
using Amazon.Runtime;
using System.Timers;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Amazon
{
	public class AmazonS3SessionFileUploadOperation : ISessionDocumentUploadOperation
	{
		readonly TimeSpan Timeout;
		CancellationToken CancelToken;
		readonly Func<Task<SessionDocumentDto>> GetS3Location;
		readonly Action ConfirmAction;
		readonly Action CancelAction;
		readonly IStudioLogger Logger;

		public event EventHandler<TransferEventArgs> UploadProgressEvent;

		public AmazonS3SessionFileUploadOperation (
			Func<Task<SessionDocumentDto>> GetS3Location,
            Action ConfirmAction,
            Action CancelAction, 
			CancellationToken cancellationToken,
			TimeSpan Timeout,
			IStudioLogger Logger)
		{
			// Throws ArgumentNullException for a null location callback, cancel action or confirm
			// action. Logger must also be non-null, since GetSubsystemLogger is called on it.
			if (GetS3Location == null)
				throw new ArgumentNullException ("GetS3Location");
			if (CancelAction == null)
				throw new ArgumentNullException ("CancelAction");
			if (ConfirmAction == null)
				throw new ArgumentNullException ("ConfirmAction");

			this.GetS3Location = GetS3Location;
			this.ConfirmAction = ConfirmAction;
			this.CancelAction = CancelAction;
			this.CancelToken = cancellationToken;
			this.Timeout = Timeout;
			this.Logger = Logger.GetSubsystemLogger ("AmazonS3SessionFileUploadOperation");
		}

		public async Task<SessionDocumentUploadResult> Upload (Stream inputStream)
		{
			var s3Location = await GetS3Location ();

			//The amazon s3 SDK url needs the region endpoint path to access the resource
			var partition = s3Location.ObjectKey.Split ('?').FirstOrDefault ().Split ('/').FirstOrDefault ();
			// Removes only the leading segment: "part/docs/a.pdf" becomes "docs/a.pdf". A key
			// without any '/' has partition equal to the whole key and is left unchanged.
			if (s3Location.ObjectKey.StartsWith ($"{partition}/", StringComparison.Ordinal))
				s3Location.ObjectKey = s3Location.ObjectKey.Substring (partition.Length + 1);

			//Fix the Xamarin form null execption
			//http://forums.xamarin.com/discussion/31936/getting-nullpointerexception-in-uploadpart-with-amazon-s3-net-sdk
			if (inputStream.CanTimeout)
				inputStream.ReadTimeout = (int)this.Timeout.TotalMilliseconds;

			// Reading Length requires a seekable stream; a non-seekable stream throws
			// NotSupportedException here, before any request is sent.
			var fileSize = inputStream.Length;

			var endpoint = RegionEndpoint.GetBySystemName (s3Location.Region);
			var amazonConfig = new AmazonS3Config { RegionEndpoint = endpoint, Timeout = Timeout };


			var credentials = new SessionAWSCredentials (s3Location.AwsKey.AccessKeyId,
									s3Location.AwsKey.SecretAccessKey,
									s3Location.AwsKey.Token);

			// Not in a using block; the finally below disposes the client on every exit, including
			// the early returns from the catch blocks.
			var s3Client = new AmazonS3Client (credentials, amazonConfig);


			// AutoCloseStream = false leaves the input stream open after the upload, so the caller
			// still owns it and must dispose it.
			var putObjectRquest = new PutObjectRequest {
				BucketName = s3Location.Bucket,
				Key = s3Location.ObjectKey,
				InputStream = inputStream,
				AutoCloseStream = false,
				Timeout = Timeout
			};

			// Becomes true once the SDK has reported any progress for this request.
			var transferEventFired = false;

			EventHandler<StreamTransferProgressArgs> callback = (sender, args) => {
				transferEventFired = true;
				// Passes 0L as the first value and the SDK's transferred and total byte counts as
				// the other two, on whatever thread the SDK raises progress.
				UploadProgressEvent?.Invoke (this, new TransferEventArgs 
					(0L, 
					 args.TransferredBytes, 
					 args.TotalBytes));
			};

			putObjectRquest.StreamTransferProgress += callback;


			try {
				// The cancellation token reaches the SDK here. A cancelled upload throws none of
				// the three network exception types handled below, so it is rethrown.
				var putObjectResponse = await s3Client.PutObjectAsync (putObjectRquest, CancelToken);
			} catch (AmazonS3Exception ex) {
				// Only this error code is turned into a result; every other S3 service error is
				// rethrown.
				if (ex.ErrorCode == GeneralStrings.AccessDenied)
					return SessionDocumentUploadResult.AccessDenied;
				else
					throw;
            } catch (Exception ex) {
				// WebException, TimeoutException and SocketException are all reported as
				// OfflineUnconfirmed, whether or not progress had been reported.
				if (ex is WebException || ex is TimeoutException || ex is SocketException) {
					if (!transferEventFired)
						return SessionDocumentUploadResult.OfflineUnconfirmed;

					//Do not compare files as it is slow and unneccesary
					return SessionDocumentUploadResult.OfflineUnconfirmed;
				}
				else
					throw;
			} finally {
				s3Client.Dispose ();
			}



			// Reached only when PutObjectAsync completed without throwing.
			return SessionDocumentUploadResult.Success;
		}
	}
}
