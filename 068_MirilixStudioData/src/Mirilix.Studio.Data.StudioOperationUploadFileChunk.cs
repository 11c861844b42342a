/*
 * Adds one block of bytes to a chunked upload, keyed by UploadKey, and returns no response body.
 * The finalize operation later reads the accumulated content back under the same key.
 */
using System.Xml.Serialization;
using Mirilix.Studio.Data.Core;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
	public class UploadFileChunkRequest
	{
		public string UploadKey { get; set; }
		public byte[] Blob { get; set; }
	}


	public class StudioOperationUploadFileChunk : AStudioOperation<UploadFileChunkRequest>
	{
		public StudioOperationUploadFileChunk( StudioOperationParams<UploadFileChunkRequest> opParams ) : base( opParams ) { }

		public override StudioResponse Execute()
		{
			if ( !ValidateClientCompatibility( UserAgent ) )
			{
				throw new StudioException( CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT );
			}

			UploadChunk();
			return null;
		}

		private void UploadChunk()
		{
			var TransferQueue = new UploadChunkTransfer( Request.UploadKey );
			// Each call hands only this request's Blob to the transfer; Blob and UploadKey are
			// passed on unchecked.
			TransferQueue.AppendChunk( Request.Blob );
		}

		public override bool ValidateClientCompatibility( string userAgent )
		{
			return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility( userAgent );
		}
	}
}
