/*
 * Builds the transfer operation that matches where a project file or one of its revisions is
 * stored: the Amazon S3 cloud or the Studio server database. Each method switches on the
 * StorageLocation of its input and returns null for any other location, so callers must check the
 * result before using it. Only the S3 operations take extra fixed numeric arguments; the database
 * operations need just the web service and the file.
 */
using Mirilix.Windows.Tabs.Studio.Transfers;
namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
	public class OperationFactory : IOperationFactory
	{
		/// <summary>
		/// The download operation reads the location from the file itself, and the S3 case passes
		/// 86400.
		/// </summary>
		public IDownloadOperation GetDownloadOperation(IStudioProjectFile pProjectFile, IStudioWebService pStudioWebService)
		{
			IDownloadOperation result;

			switch (pProjectFile.StorageLocation)
			{
				case StorageLocationType.AmazonS3Cloud:
					result = new AmazonS3ProjectFileDownloadOperation(pStudioWebService, pProjectFile,
						86400);
					break;
				case StorageLocationType.StudioServerDB:
					result = new StudioDBProjectFileDownloadOperation(pStudioWebService, pProjectFile);
					break;
				default:
					result = null;
					break;
			}
			return result;
		}

		/// <summary>
		/// Revisions carry their own StorageLocation, so a revision can use a different store than
		/// its project's current file.
		/// </summary>
		public IDownloadOperation GetRevisionDownloadOperation(IStudioProject pProject, IProjectFileRevision pRevision, IStudioWebService pStudioWebService)
		{
			IDownloadOperation result;

			switch (pRevision.StorageLocation)
			{
				case StorageLocationType.StudioServerDB:
					result = new StudioDBProjectFileRevisionDownloadOperation(pStudioWebService, pProject, pRevision);
					break;
				case StorageLocationType.AmazonS3Cloud:
					result = new AmazonS3ProjectFileRevisionDownloadOperation(pStudioWebService, pProject, pRevision);
					break;
				default:
					result = null;
					break;
			}
			return result;
		}

		/// <summary>
		/// The upload and check-in methods pass the S3 operation the same three values: 86400, 500
		/// and 60.
		/// </summary>
		public IUploadOperation GetUploadOperation(IStudioProjectFile pProjectFile, IStudioWebService pStudioWebService)
		{
			IUploadOperation result;

			switch (pProjectFile.StorageLocation)
			{
				case StorageLocationType.StudioServerDB:
					result = new StudioDBProjectFileUploadOperation(pStudioWebService, pProjectFile);
					break;
				case StorageLocationType.AmazonS3Cloud:
					result = new AmazonS3ProjectFileUploadOperation(pStudioWebService, pProjectFile,
						86400, 500,
					   60);
					break;
				default:
					result = null;
					break;
			}
			return result;
		}

		public ICheckInOperation GetCheckInOperation(IStudioProjectFile pProjectFile, IStudioWebService pStudioWebService)
		{
			ICheckInOperation result;

			switch (pProjectFile.StorageLocation)
			{
				case StorageLocationType.StudioServerDB:
					result = new StudioDBProjectFileCheckInOperation(pStudioWebService, pProjectFile);
					break;
				case StorageLocationType.AmazonS3Cloud:
					result = new AmazonS3ProjectFileCheckInOperation(pStudioWebService, pProjectFile,
						86400, 500,
						60);
					break;
				default:
					result = null;
					break;
			}
			return result;
		}
	}
}
