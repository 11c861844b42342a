/*
 * Cancels a chunked upload by wiping whatever the UploadChunkTransfer holds under the request's
 * UploadKey. No user or session is looked up, and Execute returns null rather than a response
 * object.
 */
using Mirilix.Studio.Data.Core;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	public class UploadFileCancelRequest
	{
		public string UploadKey { get; set; }
	}

	public class StudioOperationUploadFileCancel : AStudioOperation<UploadFileCancelRequest>
	{
		public StudioOperationUploadFileCancel( StudioOperationParams<UploadFileCancelRequest> opParams ) : base( opParams ) { }

		public override StudioResponse Execute()
		{
			if ( !ValidateClientCompatibility( UserAgent ) )
			{
				throw new StudioException( CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT );
			}

			UploadFile();
			return null;
		}

		private void UploadFile()
		{
			// The transfer is identified only by UploadKey, so this must match the key used by the
			// chunk and finalize calls.
			var TransferQueue = new UploadChunkTransfer( Request.UploadKey );
			TransferQueue.WipeCache();
		}

		public override bool ValidateClientCompatibility( string userAgent )
		{
			return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility( userAgent );
		}
	}
}
