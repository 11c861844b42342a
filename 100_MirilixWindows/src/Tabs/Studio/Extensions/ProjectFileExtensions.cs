/*
 * Helpers for IProjectFile: building a ListViewItem for the folder view, choosing download, upload
 * and check-in operations from the file's storage location, and mapping the file's state to an
 * ADMSCheckoutState. The three operation factories share the same pattern: a database location
 * gets a StudioDB operation, a cloud location gets an AmazonS3 operation, and any other location
 * yields null, which callers must handle.
 */
using System.Windows.Forms;
using Mirilix.Framework.DMS;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
    using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;

    public static class ProjectFileExtensions
    {
        public static ListViewItem ToListViewItem(this IProjectFile pProjectFile)
        {
            // The lock owner is passed so a CheckedOut file shows who holds it instead of the
            // plain state text.
            var state = pProjectFile.State.ToDisplayString(pProjectFile.LockOwner);
            // Subitems follow SwitchToProjectFolderViewContext: name, status, local created time,
            // and size formatted by ToByteString.
            var item = new ListViewItem(new[]
                {
                    pProjectFile.Name,
                    state,
                    pProjectFile.Created.ToLocalTime().ToString(),
                    pProjectFile.Size.ToByteString()
                }, StudioIcons.ProjectFileImageKey);

            item.Tag = pProjectFile;

            return item;
        }

        public static IDownloadOperation GetDownloadOperation(this IProjectFile pProjectFile, IStudioWebService pStudioWebService)
        {
            switch (pProjectFile.StorageLocation)
            {
                case StorageLocationType.StudioServerDB:
                    return new StudioDBProjectFileDownloadOperation(pStudioWebService, pProjectFile);
                case StorageLocationType.AmazonS3Cloud:
                    // 24 * 60 * 60 evaluates to 86400; the same value is passed to the cloud
                    // upload and check-in operations below.
                    return new AmazonS3ProjectFileDownloadOperation(pStudioWebService, pProjectFile, 24 * 60 * 60);
                default:
                    return null;
            }
        }

        public static IUploadOperation GetUploadOperation(this IProjectFile pProjectFile, IStudioWebService pStudioWebService)
        {
            switch (pProjectFile.StorageLocation)
            {
                case StorageLocationType.StudioServerDB:
                    return new StudioDBProjectFileUploadOperation(pStudioWebService, pProjectFile);
                case StorageLocationType.AmazonS3Cloud:
                    // The cloud upload and check-in operations both receive 86400, 500 and 60 in
                    // the same order.
                    return new AmazonS3ProjectFileUploadOperation(pStudioWebService, pProjectFile, 24 * 60 * 60, 500, 60);
                default:
                    return null;
            }
        }

        public static ICheckInOperation GetCheckInOperation(this IProjectFile pProjectFile, IStudioWebService pStudioWebService)
        {
            switch (pProjectFile.StorageLocation)
            {
                case StorageLocationType.StudioServerDB:
                    return new StudioDBProjectFileCheckInOperation(pStudioWebService, pProjectFile);
                case StorageLocationType.AmazonS3Cloud:
                    return new AmazonS3ProjectFileCheckInOperation(pStudioWebService, pProjectFile, 24 * 60 * 60, 500, 60);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Both CheckedOut and InSession count as held by someone else, CheckedOutByMe as held by
        /// the current user, and Available or any unlisted state as not checked out;
        /// RefreshCheckedOutFlag in DMSStudioProjectDocument uses the same grouping but leaves the
        /// state unchanged for unlisted values.
        /// </summary>
        public static ADMSCheckoutState GetADMSState(this IProjectFile pProjectFile)
        {
            switch (pProjectFile.State)
            {
                case ProjectFileState.CheckedOut:
                case ProjectFileState.InSession:
                    return ADMSCheckoutState.NotMe;
                case ProjectFileState.CheckedOutByMe:
                    return ADMSCheckoutState.ToMe;
                case ProjectFileState.Available:
                default:
                    return ADMSCheckoutState.None;
            }
        }
    }
}
