/*
 * Streams the stored blob of one session markup to a client. After the version-2 client check, the
 * user is resolved from the token and the markup from its ID. The user must have access to the
 * markup's session, and the markup must belong to the requested document; either failure raises a
 * permission-denied StudioException. The blob is wrapped in a chunk transfer, and that transfer's
 * content stream is the response.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.ServiceModel;
using Mirilix.Core.PDF;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	public class DownloadMarkupStreamRequest
	{

		public string UserToken;
		public string PublicSessionID;
		public int DocumentID;
		public int MarkupID;

	}

	public class StudioOperationDownloadMarkupStream : AStudioOperation<DownloadMarkupStreamRequest>
	{
		public StudioOperationDownloadMarkupStream(StudioOperationParams<DownloadMarkupStreamRequest> opParams) : base(opParams) { }

		public override StudioResponse Execute()
		{
            if (!ValidateClientCompatibility(UserAgent))
            {
	            throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
            
			return new BasicStudioResponse<Stream>(GetMarkupStream());
		}

		private Stream GetMarkupStream()
		{
			User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Markup markup = StudioUtilities.GetSessionMarkup(DbContext, Request.MarkupID);

			var session = markup.Session;

			if (StudioUtilities.UserHasAccessToSession(DbContext, user, session) == false)
			{
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}
			// A markup the user can reach through its session is still refused when it belongs to
			// a different document than the one requested.
			if (markup.DocumentID != Request.DocumentID)
			{
				throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
			}

			DownloadChunkTransfer transfer = new DownloadChunkTransfer(markup.Blob);
            Stream stream = transfer.GetContentStream();

            // The stream is returned to the caller rather than disposed here; the transfer and the
            // stream are passed to CleanupOnRequestCompleted instead.
            CleanupOnRequestCompleted(transfer, stream);
            
		    return stream;
		}

		public override bool ValidateClientCompatibility(String userAgent)
		{
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}
	}
}
