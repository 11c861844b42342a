namespace Mirilix.Studio.Client.SDK.Projects.TransferOperations
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using Mirilix.Core.Utilities.Studio.Log;
	using Mirilix.Studio.API.Client.Model;
	using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;

	/// <summary>
	/// Facotry for getting an operation to upload project files asynchronously.
	/// </summary>
	public class ProjectFileUploadFactory
	{
		/// <summary>
		/// Gets a S3 backed Project file upload operation asynchronously
		/// </summary>
		/// <param name="transferInfo">The project file information about the file being uploaded</param>
		/// <param name="confirmAction">Action to take after the upload is complete</param>
		/// <param name="cancelAction">Action to take on upload error or cancellation</param>
		/// <param name="cancellationToken">The cancellation token</param>
		/// <param name="timeout">The timeout in ms </param>
		/// <param name="logger">logger for logging operations and timings</param>
		/// <param name="progressHandler">Optional event handler that upload operation will subscribe to to track upload progress</param>
		/// <param name="configuration">Server Configuration information</param>
		/// <returns>The project file upload operation</returns>
		public async Task<IProjectFileUploadOperation> GetAmazonS3ProjectFileUploadTask(
			StudioProjectFileInfo transferInfo, Func<Task> confirmAction, Func<Task> cancelAction,
			CancellationToken cancellationToken, TimeSpan timeout, IStudioLogger logger, ServerConfiguration configuration,
			EventHandler<TransferEventArgs> progressHandler = null)
		{
			// The known transfer info is wrapped in a completed task so it fits the operation's
			// location delegate. No lookup is made to get it.
			var res = new AmazonS3ProjectFileUploadOperation(() => Task.FromResult(transferInfo), confirmAction, cancelAction,
				cancellationToken, timeout, logger, configuration);
			if (progressHandler != null)
			{
				// subscribe the MPUOperations upload progress event to the external event handler
				res.UploadProgressEvent += progressHandler;
			}

			// Awaiting an already completed task returns at once, so this method adds no
			// asynchronous step of its own.
			return await Task.FromResult(res);
		}
	}
}
