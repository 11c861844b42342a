using System.ServiceModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	public class EndCopyProjectFileRequest
	{
		/// <summary>
		/// Expected to hold a CopyProjectFileAsyncResult produced by the matching begin copy call.
		/// </summary>
		public System.IAsyncResult AsyncResult;
	}

	public class StudioOperationEndCopyProjectFile : AStudioOperation<EndCopyProjectFileRequest>
	{
		public StudioOperationEndCopyProjectFile(StudioOperationParams<EndCopyProjectFileRequest> opParams) : base(opParams) { }

		public override StudioResponse Execute()
		{
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
        
            return new BasicStudioResponse<int>(EndCopyProjectFile());
		}

		private int EndCopyProjectFile()
		{
			// The "as" cast yields null for any other IAsyncResult type.
			CopyProjectFileAsyncResult result = Request.AsyncResult as CopyProjectFileAsyncResult;

			// See if an error came back through the async call
			if (result.ErrorCode != 0)
			{
				throw new StudioException(result.ErrorCode);
			}

			// The ID of the project item the copy created.
			return result.NewProjectItemID;
		}

		public override bool ValidateClientCompatibility(string userAgent)
		{
			// Only support V2, because we don't want to tell V1.7 users about eCTS projects
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}
	}
	
}
