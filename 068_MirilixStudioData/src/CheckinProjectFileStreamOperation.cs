using System;
using System.IO;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
	#region Checkin Operation Params

	/// <summary>
	/// Stream check-in parameters. The Xml variant below has the same members.
	/// </summary>
	public class CheckinProjectFileStreamRequest
	{
		public string UserToken { get; set; }
		public string PublicProjectID { get; set; }
		public int ProjectItemID { get; set; }
		public string CRC { get; set; }
		public string Comment { get; set; }
		public Stream InputStream { get; set; }
	}

	public class CheckinProjectFileStreamRequestXml
	{
		public string UserToken { get; set; }
		public string PublicProjectID { get; set; }
		public int ProjectItemID { get; set; }
		public string CRC { get; set; }
		public string Comment { get; set; }
		public Stream InputStream { get; set; }
	}

	#endregion Checkin Operation Params

	public partial class StudioOperationCheckinProjectFileStream : AStudioOperation<CheckinProjectFileStreamRequest>
	{
		/// <summary>
		/// 4 * 1024 = 4096 bytes, the largest chunk size for this operation.
		/// </summary>
		public const int MaximumChunkSizeInBytes = 4 * 1024; // 4KB

		/// <summary>
		/// Initializes the class with operation parameters.
		/// </summary>
		/// <param name="opParams">The operation parameters.</param>
		public StudioOperationCheckinProjectFileStream(StudioOperationParams<CheckinProjectFileStreamRequest> opParams)
			: base(opParams)
		{
		}

		/// <summary>
		/// Executes the operation.
		/// </summary>
		/// <returns></returns>
		public override StudioResponse Execute()
		{
			// The client version is checked before anything is read from the input stream, so an
			// incompatible client is rejected with no upload work done.
			if (false == this.ValidateClientCompatibility(base.UserAgent))
			{
				throw new StudioException(99995);
			}

			// This call does all the work. Execute returns null because no response follows an
			// upload.
			this.CheckinProjectFileStreamOperation();

			//no actions occuring after completion of this operation for upload
			return null;
		}

		/// <summary>
		/// Reads the uploaded file from the input stream, MaximumChunkSizeInBytes at a time, and
		/// checks it in over the caller's lock: the caller needs access to the project, ReviseFiles
		/// or FullControl and write access to the item's folder.
		/// </summary>
		private void CheckinProjectFileStreamOperation()
		{
			User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
			Project project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);
			ProjectItem projectItem = StudioUtilities.GetProjectItem(this.DbContext, project, this.Request.ProjectItemID);

			if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project)
				|| !StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, user, project, ProjectPermissionType.ReviseFiles, ProjectPermissionType.FullControl)
				|| !StudioUtilities.UserMeetsProjectFolderPermissions(this.DbContext, user, project, projectItem.ProjectItemID, ProjectFolderPermissionLevel.ReadWrite))
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

			if (projectItem.ProjectItemLock == null || projectItem.ProjectItemLock.UserID != user.UserID)
				throw new StudioException(CErrorCodes.ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER);

			int crc;
			if (this.Request.InputStream == null || !int.TryParse(this.Request.CRC, out crc))
				throw new StudioException(CErrorCodes.ERROR_C_INVALID_ARGUMENT);

			byte[] blob;
			using (var content = new MemoryStream())
			{
				var buffer = new byte[MaximumChunkSizeInBytes];
				int read;
				while ((read = this.Request.InputStream.Read(buffer, 0, buffer.Length)) > 0)
				{
					content.Write(buffer, 0, read);
				}
				blob = content.ToArray();
			}

			StudioUtilities.NoteProjectActivity(this.DbContext, project);
			StudioUtilities.UpdateProjectItem(this.DbContext, projectItem, user, blob, crc, this.Request.Comment);
		}

		#region Compatibility Methods

		public override bool ValidateClientCompatibility(string userAgent)
		{
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}

		#endregion Compatibility Methods
	}

	/// <summary>
	/// Request passed to the confirm endpoint on the backend after the web service has put the files in S3
	/// </summary>
	public class ConfirmS3ServerCheckinRequest
	{
		public string UserToken { get; set; }
		public int UserID { get; set; }
		public string PublicProjectID { get; set; }
		public int ProjectItemID { get; set; }
		public int DocumentID { get; set; }
		public string TempFileBucket { get; set; }
		public string TempFileKey { get; set; }
		/// <summary>
		/// The CRC is held as an int here, while the check-in requests carry it as a string.
		/// </summary>
		public int CRC { get; set; }
		public long Size { get; set; }
		public string Comment { get; set; }
		/// <summary>
		/// The worker thread completes this handle. The caller waits on it instead of on Execute.
		/// </summary>
		public CopyProjectFileAsyncResult ClientAsyncResult { get; set; }
	}

	/// <summary>
	/// Operation that confirms the file is in S3 and moves the file from the temp dir to its
	/// permanent location in S3. This operation accepts a client async result because it is usually
	/// called through another thread in the web service.
	///
	/// This operation sets the client async result to complete once the operation is done.
	/// </summary>
	public class StudioOperationConfirmS3ServerCheckin : AStudioOperation<ConfirmS3ServerCheckinRequest>
	{
		/// <summary>
		/// This is passed on to the separate instance that runs on the thread pool.
		/// </summary>
		private ProjectPermissionType[] _projectPermissions;

		public StudioOperationConfirmS3ServerCheckin(StudioOperationParams<ConfirmS3ServerCheckinRequest> opParams,
			ProjectPermissionType[] projectPermissions)
			: base(opParams)
		{
			_projectPermissions = projectPermissions;
		}

		public override StudioResponse Execute()
		{
			// Create BasicStudioResponse and store the result async result in it, but we need to
			// process the S3 stuff in a separate thread because its potentially slow, so queue the
			// call to the worker thread, then give the async result back to the request where it
			// will be fulful as soon as the worker thread is done.

			return new BasicStudioResponse<IAsyncResult>(this.ExecuteAsync());
		}

		/// <summary>
		/// Executes the operation in a separate thread so that it doesnt block.
		/// </summary>
		/// <returns></returns>
		private IAsyncResult ExecuteAsync()
		{
			// Queue work to the threadpool then return it
			System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(new StudioOperationConfirmS3ServerCheckin(this.Params, this._projectPermissions).MyWaitCallback));

			// Returned at once while the queued copy of this operation, built from the same
			// Params, is still running. The caller must wait for OnCompleted.
			return this.Request.ClientAsyncResult; // Will be fullfilled later after done
		}

		/// <summary>
		/// Wait call back that wraps the ExecuteUploadOperation and fufills client async result properly against exceptions, etc.
		/// </summary>
		/// <param name="state"></param>
		public void MyWaitCallback(System.Object state)
		{
			// Every exception is caught and turned into a completed handle. Without this, a
			// failure on the pool thread would leave the caller waiting forever and could end the
			// process.
			try
			{
				this.ExecuteUpload();
			}
			catch (StudioException se)
			{
				// A StudioException keeps its own error code. NewProjectItemID -1 marks that no
				// item was created.
				this.Request.ClientAsyncResult.ErrorCode = se.ErrorCode;
				this.Request.ClientAsyncResult.NewProjectItemID = -1;
				this.Request.ClientAsyncResult.OnCompleted();
			}
			catch
			{
				// Any other exception is reported with a fixed generic code, so the caller always
				// gets a code.
				this.Request.ClientAsyncResult.ErrorCode = 99998;
				this.Request.ClientAsyncResult.NewProjectItemID = -1;
				this.Request.ClientAsyncResult.OnCompleted();
			}
		}

		/// <summary>
		/// Executes the actual upload operation
		/// </summary>
		private void ExecuteUpload()
		{
			User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
			// Only the studio service account may confirm a server check-in. Anyone else is
			// rejected before any storage work.
			if (!StudioUtilities.IsStudioServiceAccount(user))
			{
				throw new StudioException(16000);
			}

			throw new NotSupportedException();
		}

		#region Compatibility Methods

		public override bool ValidateClientCompatibility(string userAgent)
		{
			//This operation is only used for upload and is not backwards compatible.
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}

		#endregion Compatibility Methods
	}
}
