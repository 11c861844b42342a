/*
 * Starts a chunked file upload and returns a transfer key for it. Execute checks the client
 * version first, and only then does Handle touch the database. Handle resolves the user and
 * session from the request and requires session access plus FullControl or ManageAttendees
 * permission. It refuses a file name that already exists in the session. It then packs the
 * request's file metadata, with the resolved session and user IDs, into an UploadFileStartXml and
 * builds an UploadChunkTransfer from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
    public class StudioOperationUploadFileStart : AStudioOperation<UploadFileStartRequest>
    {
        public StudioOperationUploadFileStart(StudioOperationParams<UploadFileStartRequest> opParams)
            : base(opParams)
        {
            // Intentionally left blank
        }

        public override StudioResponse Execute()
        {
            // Incompatible clients are rejected here, before any user or session lookups run.
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            // The transfer key from Handle is the response's only payload.
            return new BasicStudioResponse<string>(Handle());
        }

        private String Handle()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // Either permission is enough, since the check is for any of them rather than all.
            if (!StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, SessionPermissionType.FullControl, SessionPermissionType.ManageAttendees))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // A same-named document only counts as a clash when its Status is 0; same-named
            // documents with any other status do not block the upload.
            var docs = this.DbContext.Documents.Where(d => d.Session.SessionID == session.SessionID && d.Name == Request.FileName && d.Status == 0);
            // FirstOrDefault yields null when nothing matches, so null means the name is free.
            Document document = docs.FirstOrDefault();

            if (document != null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_DOCUMENT_EXISTS);
            }

            // Unlike the stream upload's metadata, this object also records the uploader's UserID.
            UploadFileStartXml requestXml = new UploadFileStartXml
            {
                CRC = this.Request.CRC,
                Created = this.Request.Created,
                FileName = this.Request.FileName,
                SessionID = session.SessionID,
                Size = this.Request.Size,
                Source = this.Request.Source,
                UserID = user.UserID
            };

            UploadChunkTransfer transfer = new UploadChunkTransfer(requestXml);

            // We return the transfer key here as a string that represents the chunked file transfer. All subsequent update requests will reference 
            // this same transfer key, allowing for us to add the content of the file, as well as signalling to start the file building.
            return transfer.TransferKey;
        }

        /// <summary>
        /// This accepts clients that pass the Version1And2Compatible gateway, so it is broader than
        /// the stream upload's check.
        /// </summary>
        public override Boolean ValidateClientCompatibility(String userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
