using System;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	/// <summary>
	/// Begins a chunked download of a markup and returns the key that the chunk and finalize
	/// operations take.
	/// </summary>
	public class StudioOperationDownloadMarkupStart : AStudioOperation<DownloadMarkupStartRequest>
	{
		public StudioOperationDownloadMarkupStart(StudioOperationParams<DownloadMarkupStartRequest> opParams) : base(opParams) { }

		public override StudioResponse Execute()
		{
            if (!ValidateClientCompatibility(UserAgent))
            {
	            throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

			return new BasicStudioResponse<string>(StartMarkupDownload());
		}

		private string StartMarkupDownload()
		{
			User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Markup markup = StudioUtilities.GetSessionMarkup(DbContext, Request.MarkupID);

			// Access is checked against the session that owns the markup, before any key is issued.
			if (StudioUtilities.UserHasAccessToSession(DbContext, user, markup.Session) == false)
			{
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}
			// A markup of another document than the one named in the request is refused.
			if (markup.DocumentID != Request.DocumentID)
			{
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}

			DownloadChunkTransfer transfer = new DownloadChunkTransfer(markup.Blob);
			return transfer.TransferKey;
		}

		public override bool ValidateClientCompatibility(String userAgent)
		{
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}
	}
}
