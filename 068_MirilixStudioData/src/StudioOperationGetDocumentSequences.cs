/*
 * Returns every stored sequence of one document to a client whose user agent passes the version
 * 1-and-2 gate. Execute runs the compatibility check before any database work. DoExecute then
 * resolves the user from the token and loads the document with its session. It throws
 * StudioException when the document is missing or the user lacks session access, and otherwise
 * copies each sequence row into a response object.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
    public class StudioOperationGetDocumentSequences : AStudioOperation<GetDocumentSequencesRequest>
    {
        public StudioOperationGetDocumentSequences(StudioOperationParams<GetDocumentSequencesRequest> opParams)
            : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw (new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT));
            }

            return (new BasicStudioResponse<MirilixCollaborationResponse>(DoExecute()));
        }

        private MirilixCollaborationResponse DoExecute()
        {
            EntityModel.User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            // Include eager-loads Session so the access check below can read document.Session;
            // FirstOrDefault yields null when no document has the requested ID.
            Document document = DbContext.Documents.Include(doc => doc.Session).FirstOrDefault(doc => doc.DocumentID == Request.DocumentID);

            if (document == null)
            {
                throw (new StudioException(CErrorCodes.ERROR_C_NODOCUMENT));
            }

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, document.Session))
            {
                throw (new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED));
            }

            // The query is deferred and runs when the loop enumerates it; a document with no
            // sequences gives an empty list, not an error.
            var sequences = DbContext.Sequences.Where(s => s.DocumentID == document.DocumentID);
            var seqResponse = new List<Data.ResponseObjects.Sequence>();


            foreach (var dbSeq in sequences)
            {
                Data.ResponseObjects.Sequence s = new Data.ResponseObjects.Sequence();
                s.SequenceID = dbSeq.SequenceID;
                s.UserID = dbSeq.UserID;
                // The stored Xml byte array becomes the string Data through
                // StudioUtilities.ByteArray2String.
                s.Data = StudioUtilities.ByteArray2String(dbSeq.Xml);
                seqResponse.Add(s);
            }

            return new MirilixCollaborationResponse { Sequences = seqResponse };
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return (BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent));
        }
    }
}
