/*
 * Returns the active markups of one document to a client. Execute first rejects incompatible
 * clients by user agent, before any database work, then ExecuteInternal resolves the caller and
 * the document, checks that the caller may access the document's session, and loads the markups
 * with their resources. Markups are read without change tracking and are shaped in two passes: a
 * database-side projection into anonymous types, then an in-memory mapping into response objects.
 * The list is returned inside a BasicStudioResponse wrapping a MirilixCollaborationResponse.
 */
using System;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
    public class StudioOperationGetDocumentMarkups : AStudioOperation<GetDocumentMarkupsRequest>
    {
        public StudioOperationGetDocumentMarkups(StudioOperationParams<GetDocumentMarkupsRequest> opParams)
            : base(opParams)
        {
            // all members already initialized via input parameters
        }

        /// <summary>
        /// Throws ERROR_C_INCOMPATIBLE_CLIENT when the gateway rejects the user agent, so
        /// ExecuteInternal runs only for accepted clients.
        /// </summary>
        public override StudioResponse Execute()
        {
            // check client version, which we want to do outside any transactions and before spinning up all operation infrastructure that uses lots of other resources,
            // but also not as part of constructor upon operation deserialization
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            return new BasicStudioResponse<MirilixCollaborationResponse>(ExecuteInternal());
        }

        private MirilixCollaborationResponse ExecuteInternal()
        {
            // Resolves the caller from the request token together with the operation's identity
            // and client version; the result is used only for the access check below.
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            // The session is taken from the loaded document, so permission is checked against the
            // session that owns the requested DocumentID.
            var document = StudioUtilities.GetSessionDocument(this.DbContext, this.Request.DocumentID);
            var session = document.Session;

            // check whether user has access to session
            if (!StudioUtilities.UserHasAccessToSession(this.DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Only markups of this document whose Status is Active are returned, and when none
            // match the response holds an empty list. The first Select runs inside the query. The
            // ToList after it runs the query, so the second Select builds the response objects in
            // memory. That second pass is also where each resource's Modified DateTime becomes its
            // Ticks value as a long. Markup Modified is copied unchanged.
            var markups = this.DbContext.Markups.AsNoTracking()
                .Where(m => m.Document.DocumentID == this.Request.DocumentID).Where(m => (int)m.Status == (int)MarkupStatus.Active)
                .Select(m => new
                    {
                        MarkupID = m.MarkupID,
                        Size = m.Size,
                        CRC = m.CRC,
                        Modified = m.Modified,
                        UserID = m.UserID,
                        PageNumber = m.PageNumber,
                        Type = m.Type,
                        ResourceCount = m.ResourceCount,
                        ResourceSize = m.ResourcesSize,
                        SortKey = m.SortKey,
                        Popup = m.Popup,
                        MarkupResources = m.MarkupResources.Select(
                            r => new
                            {
                                CRC = r.CRC,
                                DocumentID = r.DocumentID,
                                MarkupID = r.MarkupID,
                                MarkupResourceID = r.MarkupResourceID,
                                Modified = r.Modified,
                                Name = r.Name,
                                Size = r.Size,
                                UserID = r.UserID
                            }).ToList()
                    }).ToList().Select(m => new ResponseObjects.Markup()
                    {
                        MarkupID = m.MarkupID,
                        Size = m.Size,
                        CRC = m.CRC,
                        Modified = m.Modified,
                        UserID = m.UserID,
                        PageNumber = m.PageNumber,
                        Type = m.Type,
                        ResourceCount = m.ResourceCount,
                        ResourceSize = m.ResourceSize,
                        SortKey = m.SortKey,
                        Popup = m.Popup,
                        MarkupResources = m.MarkupResources.Select(r => new ResponseObjects.MarkupResource()
                        {
                            CRC = r.CRC,
                            DocumentID = r.DocumentID,
                            MarkupID = r.MarkupID,
                            MarkupResourceID = r.MarkupResourceID,
                            Modified = r.Modified.Ticks,
                            Name = r.Name,
                            Size = r.Size,
                            UserID = r.UserID
                        }).ToList()
                    }).ToList();

            // Only the Markups member is set on the collaboration response.
            return new MirilixCollaborationResponse()
            {
                Markups = markups
            };
        }

        /// <summary>
        /// validates client version/compatibility based on current operation
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Delegates to the shared gateway instance that accepts clients of versions 1 and 2.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
