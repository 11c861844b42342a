/*
 * Returns the stored properties of one document as a single FileProperty inside a
 * MirilixCollaborationResponse. After the version 1-and-2 client check, DoExecute resolves the
 * user and loads the document with its session. It throws StudioException when the document is
 * absent or the user lacks session access. Source is filled only when the user also holds the
 * SaveCopy permission.
 */
using System.Data.Entity;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data {
	public class StudioOperationGetFileProperties : AStudioOperation<GetFilePropertiesRequest> {
		public StudioOperationGetFileProperties( StudioOperationParams<GetFilePropertiesRequest> opParams )
			: base( opParams ) {
		}

		public override StudioResponse Execute() {
			if ( !ValidateClientCompatibility( UserAgent ) ) {
				throw ( new StudioException( CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT ) );
			}

			return ( new BasicStudioResponse<MirilixCollaborationResponse>( DoExecute() ) );
		}

		private MirilixCollaborationResponse DoExecute() {
			EntityModel.User user = StudioUtilities.GetUser( DbContext, Request.UserToken, Identity, ClientStudioVersion );

			// Include loads Session with the document so the session checks below can use it; an
			// unknown ID yields null.
			Document document = DbContext.Documents.Include( doc => doc.Session ).FirstOrDefault( doc => doc.DocumentID == Request.DocumentID );

			if( document == null ) {
				throw (new StudioException(CErrorCodes.ERROR_C_NODOCUMENT));
			}

			EntityModel.Session session = document.Session;

			if( !StudioUtilities.UserHasAccessToSession( DbContext, user, session ) ) {
				throw( new StudioException( CErrorCodes.ERROR_C_PERMISSION_DENIED ) );
			}

			// Session access alone returns the metadata, but the source is sent only with
			// SaveCopy; without it Source is an empty string rather than null.
			bool  retreiveSource = StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, SessionPermissionType.SaveCopy);
			string  source = retreiveSource ? document.Source : string.Empty;

			var fileDocument =  new FileProperty();
			fileDocument.DocumentID = document.DocumentID;
			fileDocument.Name = document.Name;
			// DateTime values are sent as their Ticks count of 100-nanosecond intervals, so one
			// second adds 10,000,000 to the value.
			fileDocument.Uploaded = document.Uploaded.Ticks;
			fileDocument.Size = document.Size;
			fileDocument.Location = document.Location;
			fileDocument.Created = document.Created.Ticks;
			fileDocument.CRC = document.CRC;
			fileDocument.Source = source;


			var response =  new MirilixCollaborationResponse();
			response.FileProperties.Add(fileDocument);

			return ( response );
			}

		public override bool ValidateClientCompatibility( string userAgent ) {
			return( BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility( userAgent ) );
		}
	}
}
