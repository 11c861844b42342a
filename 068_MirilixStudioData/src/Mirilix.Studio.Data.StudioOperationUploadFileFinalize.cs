/*
 * Completes a chunked upload by reading the gathered bytes and the UploadFileStartXml metadata
 * stored under the UploadKey. The session comes from the SessionID in that metadata, and a new
 * Document row is saved with the metadata's user and file details. The saved row is then returned
 * as one SessionDocument. The transfer cache is wiped in a finally block, whether saving succeeds
 * or throws.
 */
using System;
using System.Linq;
using System.Data.Entity;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Session = Mirilix.Studio.Data.EntityModel.Session;
using Mirilix.Studio.Data.ResponseObjects;
using System.Xml.Serialization;
using System.Transactions;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
	public class UploadFileFinalizeRequest
	{
		public string UploadKey { get; set; }
	}

	public class StudioOperationUploadFileFinalize : AStudioOperationSession<UploadFileFinalizeRequest>
	{
		public StudioOperationUploadFileFinalize( StudioOperationParams<UploadFileFinalizeRequest> opParams ) : base( opParams ) { }

		public override StudioResponse Execute()
		{
			if ( !ValidateClientCompatibility( UserAgent ) )
			{
				throw new StudioException( CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT );
			}

			return new BasicStudioResponse<MirilixCollaborationResponse>( UploadFile() );
		}

		private MirilixCollaborationResponse UploadFile()
		{
			if ( !ValidateClientCompatibility( UserAgent ) )
			{
				throw new StudioException( CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT );
			}

			var TransferQueue = new UploadChunkTransfer( Request.UploadKey );
			// Content and metadata come from the same transfer, so both must have been stored
			// under this key before finalizing.
			var Content = TransferQueue.GetContent();

			var Metadata = TransferQueue.GetMetadata<UploadFileStartXml>();

			var Session = DbContext.Sessions
								   .Where( s => s.SessionID == Metadata.SessionID )
								   .FirstOrDefault();

			// This throws before the try block, so a missing session leaves the cached transfer in
			// place.
			if( Session == null )
			{
				throw new StudioException( CErrorCodes.ERROR_C_NOSESSION );
			}

			// The try/finally makes the WipeCache call run even if BuildDocumentDb or SaveChanges
			// throws.
			try
			{
				var Document = UploadSingleFile( Content, Metadata, Session );

				var Response = new MirilixCollaborationResponse()
				{
					SessionDocuments =
						{
							new SessionDocument()
							{
								CRC = Document.CRC,
								Created = Document.Created,
								DocumentID = Document.DocumentID,
								Guid = Document.Guid,
								Location = Document.Location,
								Name = Document.Name,
								Size = Document.Size,
								Source = Document.Source,
								Status = (DocumentStatus)Document.Status,
								Uploaded = Document.Uploaded
							}
						}
				};
				return Response;
			}
			finally
			{
				TransferQueue.WipeCache();
			}
		}

		private Document UploadSingleFile( byte[] content, UploadFileStartXml Metadata, Session Session )
		{
			// User ID, name, size, CRC and source all come from the stored metadata, not from this
			// request, which carries only the key.
			var Document = BuildDocumentDb( Session, Metadata.UserID, Metadata.FileName, (int)Metadata.Size, Metadata.CRC, Metadata.Source, content );
			DbContext.Documents.Add( Document );
			DbContext.SaveChanges();
			return Document;
		}

		public override bool ValidateClientCompatibility( string userAgent )
		{
			return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility( userAgent );
		}
	}
}
