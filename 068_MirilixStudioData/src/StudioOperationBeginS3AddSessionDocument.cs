/*
 * Handles a request to begin adding a document to a collaboration session. Execute first rejects
 * clients that are not version-2 compatible, then wraps the result of BeginAddSessionDocumentS3 in
 * a BasicStudioResponse. The private helpers find a session document by name and build a new
 * Document row from the request in the AddS3Starting state. CreateSessionGateway composes a
 * gateway that requires the ".studio" content host, which is the same location given to new
 * documents.
 */
using System;
using System.Linq;

using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class StudioOperationBeginS3AddSessionDocument : AStudioOperationSession<BeginS3AddSessionDocumentRequest>
    {
        public StudioOperationBeginS3AddSessionDocument(StudioOperationParams<BeginS3AddSessionDocumentRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            // The check runs before any other work, so an incompatible client gets
            // ERROR_C_INCOMPATIBLE_CLIENT and nothing else happens.
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            return new BasicStudioResponse<ResponseObjects.MirilixCollaborationResponse>(BeginAddSessionDocumentS3());
        }

        private ResponseObjects.MirilixCollaborationResponse BeginAddSessionDocumentS3()
        {
            throw new NotSupportedException();
        }

        private bool DocumentNameInUse(StudioDbContext dbContext, Session session, string documentName)
        {
            return DocumentByName(dbContext, session, documentName) != null;
        }

        private Document DocumentByName(StudioDbContext dbContext, Session session, string documentName)
        {
            // Documents with status AddS3Rolledback or SyncRolledback are skipped, so a name left
            // by a rolled-back add or sync does not count as in use. FirstOrDefault returns one
            // match when several exist, and null when there are none.
            return dbContext.Documents.Where(d => d.Session.SessionID == session.SessionID && d.Name == documentName && d.Status != (int)DocumentStatusType.AddS3Rolledback && d.Status != (int)DocumentStatusType.SyncRolledback).FirstOrDefault();
        }

        private Document GenerateNewDocument(Session session, int userId)
        {
            // Blob starts null and Status starts at AddS3Starting. CRC is stored as uppercase
            // hexadecimal text, so a CRC of 255 is saved as "FF", and Size is cast to int.
            return new Document
            {
                Blob = null,
                CRC = Request.CRC.ToString("X"),
                Location = ".studio",
                Name = Request.FileName,
                Size = (int)Request.Size,
                Source = Request.Source,
                Status = (int)DocumentStatusType.AddS3Starting,
                Session = session,
                UserID = userId,
            };
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        public ISessionGateway CreateSessionGateway()
        {
            // The composite holds a single gateway, which requires the ".studio" content host.
            return new SessionGatewayComposite(new ISessionGateway[] {
                new SessionGatewayRequiredContentHost(".studio")
            });
        }
    }
}
