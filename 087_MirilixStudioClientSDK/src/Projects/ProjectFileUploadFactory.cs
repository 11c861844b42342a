using System;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations;
using System.Threading;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;

namespace Mirilix.Studio.Client.SDK.Projects
{
    public class ProjectFileUploadFactory
    {
        public ProjectFileUploadFactory()
        {
        }

        /// <summary>
        /// Returns an Amazon S3 IProjectFileUploadOperation for the given file info
        /// </summary>
        /// <param name="transferInfo">The StudioProjectFileInfo containing the newly added file</param>
        /// <param name="confirmAction">The action to invoke when the file has been confirmed</param>
        /// <param name="cancelAction">The action to invoke if the file upload has failed</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <param name="logger">Logger</param>
        /// <returns>The IProjectFileUploadOperation</returns>
        public async Task<IProjectFileUploadOperation> GetAmazonS3ProjectFileUploadTask(StudioProjectFileInfo transferInfo, Action confirmAction, Action cancelAction, CancellationToken cancellationToken, TimeSpan timeout, IStudioLogger logger, EventHandler<API.Model.TransferEventArgs> progressHandler = null)
        {
            // Each call of this delegate hands back the same transferInfo instance. Nothing is
            // fetched again, so the operation always sees the info it was built with.
            Func<Task<StudioProjectFileInfo>> updateTransferInfo = async () =>
            {
                return await Task.FromResult<StudioProjectFileInfo>(transferInfo);
            };


            var task = new AmazonS3ProjectFileUploadOperation(updateTransferInfo, confirmAction, cancelAction, cancellationToken, timeout, logger);
            
            // A null progressHandler is allowed, and then no handler is subscribed.
            if (progressHandler != null)
            {
                // The handler is attached here, before the operation is returned, so the caller
                // gets it already wired up.
                task.UploadProgressEvent += progressHandler;
            }

            // The operation is already built, so this wraps it in a completed task and nothing is
            // awaited.
            return await Task.FromResult<AmazonS3ProjectFileUploadOperation>(task);
        }
    }
}
