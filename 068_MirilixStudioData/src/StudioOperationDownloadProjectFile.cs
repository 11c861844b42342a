/*
 * Serves project files to clients through four operations. Each one starts with a client
 * compatibility check. The three shown in full then run the same gate: the user is resolved from
 * the token and the project from its public ID, project access is checked, and then Read
 * permission on the requested item is checked, with each failure raising permission denied. The
 * direct operation returns the item's blob as a byte array. The start operation records the
 * download and returns a chunk-transfer key, and the finalize operation takes that key back as
 * DownloadKey and wipes the transfer cache. The stream operation returns its result as a Stream.
 */
using System;
using System.IO;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using System.ServiceModel;
using System.IO.Compression;

using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	public class DownloadProjectFileRequest
	{
		String _userToken;
		String _publicProjectID;
        int    _projectItemID;

		public String UserToken
		{
			get { return _userToken; }
			set { _userToken = value; }
		}

		public String PublicProjectID
		{
			get { return _publicProjectID; }
			set { _publicProjectID = value; }
		}

        public int ProjectItemID
        {
        	get { return _projectItemID; }
        	set { _projectItemID = value; }
        }
	}

	/// <summary>
	/// Returns the whole content of one project item in a single response, instead of the chunked
	/// start and finalize pair below.
	/// </summary>
	public class StudioOperationDownloadProjectFile : AStudioOperation<DownloadProjectFileRequest>
	{
		#region Public

		public StudioOperationDownloadProjectFile(StudioOperationParams<DownloadProjectFileRequest> opParams) : base(opParams) { }

		/// <summary>
		/// Incompatible clients are rejected before any database lookup, so an old client gets the
		/// incompatible-client error rather than a permission error.
		/// </summary>
		public override StudioResponse Execute()
		{
		    if (!ValidateClientCompatibility(UserAgent))
		    {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
		    }

        return new BasicStudioResponse<byte[]>(DownloadFile());
		}

		/// <summary>
		/// Because &amp;&amp; short-circuits, the user agent is only examined when the cloud server
		/// check passes.
		/// </summary>
		public override bool ValidateClientCompatibility(String userAgent)
		{
			return ValidateCloudServerCompatibility() 
				&& BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}

		#endregion

        #region Private

        private byte[] DownloadFile()
        {
            // Singular file from a PDF Creator based project (built in "check in" to Project)
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            // Project-level access is checked first; folder permissions on the item are only
            // tested for users who pass it.
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Logic of checking the user permission level
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, project, Request.ProjectItemID,
                ProjectFolderPermissionLevel.Read))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // The item is fetched only after both checks, using the same ProjectItemID that the
            // folder permission check was run against.
            ProjectItem projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);

            // The blob goes back as a single byte array, so the whole file is held in memory for
            // this response.
            return projectItem.ProjectItemContent.Blob;
        }
		#endregion
	}

	/// <summary>
	/// Parameters for finalizing a chunked download; DownloadKey carries the transfer key that the
	/// start operation returned.
	/// </summary>
	public class DownloadProjectFileFinalizeRequest
	{
		String _userToken;
		String _publicProjectID;
		int    _projectItemID;
		String _downloadKey;

		public String UserToken
		{
			get { return _userToken; }
			set { _userToken = value; }
		}

		public String PublicProjectID
		{
			get { return _publicProjectID; }
			set { _publicProjectID = value; }
		}

		public int ProjectItemID
		{
			get { return _projectItemID; }
			set { _projectItemID = value; }
		}
		
		public String DownloadKey
		{
			get { return _downloadKey; }
			set { _downloadKey = value; }
		}		
	}

	public class StudioOperationDownloadProjectFileFinalize : AStudioOperation<DownloadProjectFileFinalizeRequest>
	{
		#region Public

		public StudioOperationDownloadProjectFileFinalize(StudioOperationParams<DownloadProjectFileFinalizeRequest> opParams) : base(opParams) { }

		public override StudioResponse Execute()
		{
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
        
            DownloadProjectFileFinalize();

			// Finalizing has no payload, so null is returned as the response.
			return null;
		}

		public override bool ValidateClientCompatibility(String userAgent)
		{
			return ValidateCloudServerCompatibility()
				&& BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}

		#endregion

		#region Private

		private void DownloadProjectFileFinalize()
		{
			// remove the data in the cache for this download
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            // whitelist check.
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Logic of checking the user permission level
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, project, Request.ProjectItemID,
                ProjectFolderPermissionLevel.Read))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Verify that the project item exists and is in this project.
            StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);

            // The transfer is rebuilt from the caller's key rather than from the item's blob, so
            // WipeCache acts on the cached data of that earlier transfer.
            DownloadChunkTransfer trans = new DownloadChunkTransfer(Request.DownloadKey);
            trans.WipeCache();
		}

		#endregion
	}

	public class DownloadProjectFileStartRequest
	{
		String _userToken;
		String _publicProjectID;
		int    _projectItemID;

		public String UserToken
		{
			get { return _userToken; }
			set { _userToken = value; }
		}

		public String PublicProjectID
		{
			get { return _publicProjectID; }
			set { _publicProjectID = value; }
		}

		public int ProjectItemID
		{
			get { return _projectItemID; }
			set { _projectItemID = value; }
		}		
	}

	/// <summary>
	/// Opens a chunked download of one project item. After the same access checks as the direct
	/// download, it logs who started the download and returns a key for the transfer.
	/// </summary>
	public  class StudioOperationDownloadProjectFileStart : AStudioOperation<DownloadProjectFileStartRequest>
	{
		#region Public

		public StudioOperationDownloadProjectFileStart(StudioOperationParams<DownloadProjectFileStartRequest> opParams) : base(opParams) { }

		public override StudioResponse Execute()
		{
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
            return new BasicStudioResponse<String>(DownloadProjectFileStart());
		}

		public override bool ValidateClientCompatibility(String userAgent)
		{
			return ValidateCloudServerCompatibility()
				&& BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}

		#endregion

		#region Private

		private string DownloadProjectFileStart()
		{
			// Singular file from a PDF Creator based project (built in "check in" to Project)
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Logic of checking the user permission level
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, project, Request.ProjectItemID,
                ProjectFolderPermissionLevel.Read))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            var projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);

            // Each start gets a fresh GUID and a UTC start time. The user's email is stored as
            // Username next to the UserID, together with the client IP.
            var downloadRecord = new ProjectDownloadRecord()
            {
                GUID = Guid.NewGuid().ToString(),
                ProjectID = project.ProjectID,
                StartTime = DateTime.UtcNow,
                Username = user.Email,
                UserID = user.UserID,
                IpAddress = ClientIP
            };
            // Links the record to the exact content being downloaded.
            downloadRecord.ProjectItemContents.Add(projectItem.ProjectItemContent);

            // The record is only added to the context's ProjectDownloadRecords set; nothing in
            // this method saves the context.
            DbContext.ProjectDownloadRecords.Add(downloadRecord);

            // Building the transfer from the blob produces the TransferKey handed back to the
            // client, which later sends it as DownloadKey to finalize.
            var trans = new DownloadChunkTransfer(projectItem.ProjectItemContent.Blob);
		    var key = trans.TransferKey;
            return key;
		}

		#endregion
	}

	/// <summary>
	/// Public-field parameters for the stream download, the same three as for the direct download.
	/// </summary>
	public class DownloadProjectFileStreamRequest
	{

		public string UserToken;
		public string PublicProjectID;
		public int    ProjectItemID;

	}

	public partial class StudioOperationDownloadProjectFileStream : AStudioOperation<DownloadProjectFileStreamRequest>
	{
		public StudioOperationDownloadProjectFileStream(StudioOperationParams<DownloadProjectFileStreamRequest> opParams) : base(opParams) { }

		/// <summary>
		/// The same compatibility gate as the other project operations; the content comes back
		/// wrapped in a Stream response.
		/// </summary>
		public override StudioResponse Execute()
		{
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
			return new BasicStudioResponse<Stream>(DownloadProjectFileStream());
		}

		public override bool ValidateClientCompatibility(String userAgent)
		{
			return ValidateCloudServerCompatibility()
				&& BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}
	}
}
