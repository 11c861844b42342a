/*
 * Stores a whole file sent in one request as a new document in a collaboration session. The client
 * is checked first, then the user and session are resolved from the token and the public ID, and
 * access and permissions are checked. Only then is the name checked against the session's active
 * documents. The new Document row is saved at once and echoed back as a single SessionDocument.
 */
using System;
using System.Linq;
using System.Data.Entity;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Session = Mirilix.Studio.Data.EntityModel.Session;
using User = Mirilix.Studio.Data.EntityModel.User;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Data.Core;
using Mirilix.Core.Utilities.Extensions;

namespace Mirilix.Studio.Data
{
	/// <summary>
	/// Blob holds the entire file content; FileName, Size, CRC and Source are copied onto the
	/// stored document as given.
	/// </summary>
	public class UploadFileRequest
	{
		public string UserToken { get; set; }
		public string PublicSessionID { get; set; }
		public byte[] Blob { get; set; }
		public string FileName { get; set; }
		public string Source { get; set; }
		public int Size { get; set; }
		public string CRC { get; set; }
		public DateTime Created { get; set; }
	}

	public class StudioOperationUploadFile : AStudioOperationSession<UploadFileRequest>
	{
		public StudioOperationUploadFile( StudioOperationParams<UploadFileRequest> opParams ) : base( opParams ) { }

		public override StudioResponse Execute()
		{
			// This runs before any database work, so an incompatible client fails without a
			// lookup.
			if ( !ValidateClientCompatibility( UserAgent ) )
			{
				throw new StudioException( CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT );
			}

			return new BasicStudioResponse<MirilixCollaborationResponse>( UploadFile() );
		}

		private MirilixCollaborationResponse UploadFile()
		{
			var SessionUser = StudioUtilities.GetUser( DbContext, Request.UserToken, Identity, ClientStudioVersion );
			var Session = StudioUtilities.GetSession( DbContext, Request.PublicSessionID );

			// Both this check and the permission check below throw the same error code, so a
			// caller cannot tell which one failed.
			if ( !StudioUtilities.UserHasAccessToSession( DbContext, SessionUser, Session ) )
			{
				throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
			}

			// Either AddDocuments or ReplaceDocumentContent is enough to pass.
			if ( !StudioUtilities.UserMeetsAnySessionPermissions( DbContext, SessionUser, Session, SessionPermissionType.AddDocuments, SessionPermissionType.ReplaceDocumentContent ) )
			{
				throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
			}

			// Only an Active document with the same name in this session blocks the upload;
			// same-named documents in any other status do not.
			var ExistingDocument = DbContext.Documents
											.Where( d => d.Session.SessionID == Session.SessionID )
											.Where( d => d.Name == Request.FileName )
											.Where( d => d.Status == (int)DocumentStatus.Active )
											.FirstOrDefault();

			if( ExistingDocument != null )
			{
				throw new StudioException( CErrorCodes.ERROR_C_DOCUMENT_EXISTS );
			}

			var Document = UploadSingleFile( Session, ExistingDocument, SessionUser );

			// Status is reported as Active and UploadErrorCode as 0 rather than being read back
			// from the saved row.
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
								Status = DocumentStatus.Active,
								Uploaded = Document.Uploaded
							}
						},
					UploadErrorCode = 0
				};

			return Response;
		}

		/// <summary>
		/// The row is built by BuildDocumentDb from the request fields and saved before returning,
		/// so the response is built from the saved entity.
		/// </summary>
		private Document UploadSingleFile( Session Session, Document Document, User SessionUser )
		{
			Document = BuildDocumentDb( Session, SessionUser.UserID, Request.FileName, Request.Size, Request.CRC, Request.Source, Request.Blob );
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
