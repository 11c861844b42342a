/*
 * Picks the concrete download, revision download, upload or check-in operation from a storage
 * location, handing each the web service and the file or revision it acts on. Every method is a
 * stateless switch, so one factory instance can serve all callers, and any unlisted location gives
 * null.
 */
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.Transfers;

namespace Mirilix.Studio.Client.Projects.Services
{
    /// <summary>
    /// Maps each file's storage location to the matching transfer; database storage is the StudioServerDB
    /// location, AmazonS3Cloud storage uses the S3 transfers.
    /// </summary>
    public class OperationFactory : IOperationFactory
    {
        /// <summary>
        /// 86400 equals 24 × 60 × 60. It is passed only to the AmazonS3Cloud file download, upload
        /// and check-in operations, never to the StudioServerDB ones.
        /// </summary>
        private const int SecondsPerDay = 86400;
        /// <summary>
        /// Passed to the AmazonS3Cloud upload and check-in operations after SecondsPerDay and the
        /// literal 500.
        /// </summary>
        private const int SecondsPerMinute = 60;

        public IDownloadOperation GetDownloadOperation(IStudioProjectFile pProjectFile, IStudioWebService pStudioWebService)
        {
            switch (pProjectFile.StorageLocation)
            {
                case SDK.Projects.StorageLocationType.StudioServerDB:
                    return new StudioDBProjectFileDownloadOperation(pStudioWebService, pProjectFile);

                case SDK.Projects.StorageLocationType.AmazonS3Cloud:
                    return new AmazonS3ProjectFileDownloadOperation(pStudioWebService, pProjectFile, SecondsPerDay);
            }

            // Any storage location other than StudioServerDB or AmazonS3Cloud yields null, so callers must handle a
            // null operation.
            return null;
        }

        /// <summary>
        /// Switches on the revision's own storage location, not the current file's, so each
        /// revision gets the operation matching where it is stored. The AmazonS3Cloud revision
        /// download takes the project but no timing arguments.
        /// </summary>
        public IDownloadOperation GetRevisionDownloadOperation(IStudioProject pProject, IProjectFileRevision pRevision, IStudioWebService pStudioWebService)
        {
            switch (pRevision.StorageLocation)
            {
                case SDK.Projects.StorageLocationType.StudioServerDB:
                    return new StudioDBProjectFileRevisionDownloadOperation(pStudioWebService, pProject, pRevision);

                case SDK.Projects.StorageLocationType.AmazonS3Cloud:
                    return new AmazonS3ProjectFileRevisionDownloadOperation(pStudioWebService, pProject, pRevision);
            }

            // As in the other methods, an unlisted storage location yields null here.
            return null;
        }

        public IUploadOperation GetUploadOperation(IStudioProjectFile pProjectFile, IStudioWebService pStudioWebService)
        {
            switch (pProjectFile.StorageLocation)
            {
                case SDK.Projects.StorageLocationType.StudioServerDB:
                    return new StudioDBProjectFileUploadOperation(pStudioWebService, pProjectFile);

                case SDK.Projects.StorageLocationType.AmazonS3Cloud:
                    // Upload and check-in pass the same three trailing arguments to their
                    // AmazonS3Cloud operations, so a change to one list leaves the two out of step
                    // unless both are edited.
                    return new AmazonS3ProjectFileUploadOperation(pStudioWebService, pProjectFile, SecondsPerDay, 500, SecondsPerMinute);
            }

            return null;
        }

        public ICheckInOperation GetCheckInOperation(IStudioProjectFile pProjectFile, IStudioWebService pStudioWebService)
        {
            switch (pProjectFile.StorageLocation)
            {
                case SDK.Projects.StorageLocationType.StudioServerDB:
                    return new StudioDBProjectFileCheckInOperation(pStudioWebService, pProjectFile);

                case SDK.Projects.StorageLocationType.AmazonS3Cloud:
                    return new AmazonS3ProjectFileCheckInOperation(pStudioWebService, pProjectFile, SecondsPerDay, 500, SecondsPerMinute);
            }

            return null;
        }
    }
}
