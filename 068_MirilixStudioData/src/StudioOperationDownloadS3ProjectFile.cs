/*
 * Defines the request and the operation for fetching a project file in the collaboration-response
 * shape. Execute first checks that the user agent is version-2 compatible and then calls
 * DownloadS3ProjectFile, which throws NotSupportedException. A compatible request therefore ends
 * in that exception, and an incompatible one ends in the incompatible-client error.
 */
using System;

using Mirilix.Studio.Data.ResponseObjects;

using Mirilix.Core.Utilities.Collaboration;
using System.ServiceModel;

namespace Mirilix.Studio.Data
{
	public class DownloadS3ProjectFileRequest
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

	public class StudioOperationDownloadS3ProjectFile : AStudioOperation<DownloadS3ProjectFileRequest>
	{
		public StudioOperationDownloadS3ProjectFile(StudioOperationParams<DownloadS3ProjectFileRequest> opParams) : base(opParams) { }

		public override StudioResponse Execute()
		{
            if (!ValidateClientCompatibility(UserAgent))
            {
	            throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
            return new BasicStudioResponse<MirilixCollaborationResponse>(DownloadS3ProjectFile());
		}

		private MirilixCollaborationResponse DownloadS3ProjectFile()
		{
			throw new NotSupportedException();
		}

		public override bool ValidateClientCompatibility(String userAgent)
		{
			// Unlike the project-file operations that also call ValidateCloudServerCompatibility,
			// only the version-2 user agent check applies here.
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}
	}
}
