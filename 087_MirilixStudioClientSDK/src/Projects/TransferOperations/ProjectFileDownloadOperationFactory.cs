namespace Mirilix.Studio.Client.SDK.Projects.TransferOperations
{
	using System;
	using System.IO;
	using System.Threading;
	using System.Threading.Tasks;
	using Mirilix.Core.Utilities.Studio.Log;
	using Mirilix.Studio.API.Client.Model;
	using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
	using Mirilix.Studio.Client.SDK.Projects.TransferOperations.DB;

	/// <summary>
	/// Factory for Studio Project File Download Operations
	/// </summary>
	public static class ProjectFileDownloadOperationFactory
	{
		/// <summary>
		/// Gets an on prem SQL backed Study Project file document download operation to execute on demand 
		/// </summary>
		/// <param name="GetData"> The method to use to get the data stream from the server</param>
		/// <param name="fileSize">The size of the download</param>
		/// <param name="cancellationToken">The cancellation token</param>
		/// <param name="timeout">The timeout in ms </param>
		/// <param name="progressHandler">Optional event handler that will be subscribed to the download progress event.</param>
		/// <returns>The asynchronous transfer operation</returns>
		public static StudioDbProjectFileDocumentDownloadOperation GetStudioDbProjectFileDocumentDownloadOperation(
			Func<Task<Stream>> GetData, long fileSize, CancellationToken cancellationToken, TimeSpan timeout,
			EventHandler<TransferEventArgs> progressHandler = null)
		{
			// This operation takes the handler through its constructor, which assigns it to the
			// event. A null handler leaves the event with no subscribers.
			var op = new StudioDbProjectFileDocumentDownloadOperation(GetData, fileSize, cancellationToken, timeout, progressHandler);
			return op;
		}

		/// <summary>
		/// Gets a S3 backed Project file download operation to execute on demand 
		/// </summary>
		/// <param name="GetS3Location"> The method to use to get the S3 location for the download operation</param>
		/// <param name="cancellationToken">The cancellation token</param>
		/// <param name="timeout">The timeout in ms </param>
		/// <param name="logger">Used for logging information</param>
		/// <param name="progressHandler">Optional event handler that will be subscribed to the download progress event.</param>
		/// <param name="configuration">Server Configuration information</param>
		/// <returns>The asynchronous transfer operation</returns>
		public static IDownloadOperation GetAmazonS3ProjectFileDownloadOperation(
			Func<Task<StudioProjectFileInfo>> GetS3Location, CancellationToken cancellationToken, TimeSpan timeout,
			IStudioLogger logger, ServerConfiguration configuration, EventHandler<TransferEventArgs> progressHandler = null)
		{
			// The S3 operation gets the handler by subscription after it is built. logger must not
			// be null, because the constructor asks it for a subsystem logger.
			var op = new AmazonS3ProjectFileDownloadOperation(GetS3Location, cancellationToken, timeout, logger, configuration);
			if (progressHandler != null)
			{
				op.DownloadProgressEvent += progressHandler;
			}

			// Nothing is transferred here. The transfer runs when Download is called on the
			// returned operation.
			return op;
		}
	}
}
