/*
 * Stores a markup resource in a single request, either creating a new one or replacing an existing
 * one, and keeps the parent markup's resource counters in step. Execute checks the client's user
 * agent. _Execute then resolves the user and session, checks the user's access to that session,
 * and loads the markup, which must belong to that session. UploadMarkupResourceWorker writes to
 * the database inside a transaction scope, and only after that scope closes does it fire an
 * "UpdatedMarkup" realtime event with the markup's current state. The worker is public and static,
 * so it takes its context and request as arguments instead of reading instance state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Studio.Data
{
    public class StudioOperationUploadMarkupResource : AStudioOperation<UploadMarkupResourceRequest>
    {
        public StudioOperationUploadMarkupResource(StudioOperationParams<UploadMarkupResourceRequest> opParams) : base(opParams) { } 

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            return new BasicStudioResponse<int>(_Execute());
        }
        
        private int _Execute()
        {
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            Session session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);

            // Matching on both MarkupID and SessionID means a markup ID from another session is
            // rejected even when the caller has access to this session.
            Markup markup = DbContext.Markups.Where(m => m.MarkupID == Request.MarkupID && m.SessionID == session.SessionID).FirstOrDefault();

            if (markup == null)
                throw new StudioException(CErrorCodes.ERROR_C_NOMARKUP);

            MarkupResource markupResource;
            int uid;

            // Failures from the worker are logged with the request's identifying fields and
            // rethrown with a bare throw, so the caller receives the original exception and stack
            // trace unchanged.
            try
            {
                markupResource = UploadMarkupResourceWorker(markup, session, user, this.DbContext, Request);

                uid = markupResource.MarkupResourceID;
            }
            catch (Exception)
            {
                Log.ErrorFormat("Exception when attempting to execute StudioOperationUploadMarkupResource. UserID: {0}, MarkupID: {1}, MarkupResourceID: {2}, Name: {3}, Size: {4}, CRC: {5}",
                        user.UserID,
                        Request.MarkupID,
                        Request.MarkupResourceID,
                        Request.Name,
                        Request.Size,
                        Request.CRC);

                throw;
            }
            return uid;
        }

        /// <summary>
        /// Returns the saved resource, whose MarkupResourceID is read by the caller after
        /// SaveChanges. The caller must already have checked that markup belongs to session; the
        /// replace path makes the same check for the resource itself.
        /// </summary>
        public static MarkupResource UploadMarkupResourceWorker(Markup markup, Session session, User user, StudioDbContext studioDbContext, UploadMarkupResourceRequest uploadMarkupResourceRequest)
        {
            MarkupResource markupResource = null;
            // If anything throws before Complete, disposing the scope rolls the transaction back,
            // so the resource row and the markup counters change together or not at all.
            using (TransactionScope ts = StudioUtilities.CreateTransactionScope())
            {
                // A MarkupResourceID of -1 asks for a new resource; any other value names an
                // existing one to replace.
                if (uploadMarkupResourceRequest.MarkupResourceID == -1)
                {
                    // The CRC is computed here from Blob, so the CRC value sent in the request is
                    // not what gets stored.
                    markupResource = new MarkupResource()
                    {
                        Blob = uploadMarkupResourceRequest.Blob,
                        CRC = CRC32.CRCString(uploadMarkupResourceRequest.Blob),
                        DocumentID = uploadMarkupResourceRequest.DocumentID,
                        Markup = markup,
                        Name = uploadMarkupResourceRequest.Name,
                        SessionID = session.SessionID,
                        Size = uploadMarkupResourceRequest.Size,
                        UserID = user.UserID
                    };
                    studioDbContext.MarkupResources.Add(markupResource);
                }
                else
                {
                    int markupResourceID = uploadMarkupResourceRequest.MarkupResourceID;

                    markupResource = studioDbContext.MarkupResources.Where(mr => mr.MarkupResourceID == markupResourceID).FirstOrDefault();

                    // The resource must exist and belong to both this markup and this session;
                    // otherwise the request fails with the same no-markup error code.
                    if (markupResource == null || markupResource.MarkupID != markup.MarkupID || markupResource.SessionID != session.SessionID)
                        throw new StudioException(CErrorCodes.ERROR_C_NOMARKUP);

                    // The old resource's count and size are removed here, and the shared lines
                    // below add the new ones back, so a replacement nets out. For example,
                    // ResourceCount 3 and ResourcesSize 1000, with an old size of 300 and a new
                    // size of 500, become 2 and 700, then 3 and 1200.
                    markup.ResourceCount--;
                    markup.ResourcesSize -= markupResource.Size;
                    markupResource.Blob = uploadMarkupResourceRequest.Blob;
                    markupResource.CRC = CRC32.CRCString(uploadMarkupResourceRequest.Blob);
                    markupResource.DocumentID = uploadMarkupResourceRequest.DocumentID;
                    markupResource.Markup = markup;
                    markupResource.Name = uploadMarkupResourceRequest.Name;
                    markupResource.Size = uploadMarkupResourceRequest.Size;
                    markupResource.UserID = user.UserID;
                }

                markup.ResourceCount++;
                markup.ResourcesSize += markupResource.Size;
                // ResourcesSizeTotal is only ever added to. In the example above it grows by 500
                // even though a resource was replaced rather than added.
                markup.ResourcesSizeTotal += markupResource.Size;

                studioDbContext.SaveChanges();

                ts.Complete();
            }
            {
                // The event is built after the scope has been disposed, so it fires only when the
                // save succeeded; an exception inside the scope skips it.
                Dictionary<string, string> toParams = new Dictionary<string, string>();
                toParams.Add("sid", session.PublicID);
                toParams.Add("mid", "1");
                toParams.Add("uid", markup.MarkupID.ToString());
                toParams.Add("docid", markup.DocumentID.ToString());
                toParams.Add("pagenum", markup.PageNumber.ToString());
                toParams.Add("sites", markup.Size.ToString());
                toParams.Add("crc", markup.CRC);
                toParams.Add("type", markup.Type);
                toParams.Add("resourceCount", markup.ResourceCount.ToString());
                toParams.Add("sortKey", markup.SortKey.ToString());
                toParams.Add("userId", user.UserID.ToString());

                RealtimeEventForwarder.FireEvent("UpdatedMarkup", toParams);

                return markupResource;
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }

    /// <summary>
    /// Input for a one-shot upload, where Blob carries the whole content. MarkupResourceID is -1
    /// for a new resource. CRC only reaches the error log, because the stored CRC is recomputed
    /// from Blob.
    /// </summary>
    public class UploadMarkupResourceRequest
    {
        public string UserToken { get; set; }

        public string PublicSessionID { get; set; }

        public int DocumentID { get; set; }

        public int MarkupID { get; set; }

        public int MarkupResourceID { get; set; }

        public byte[] Blob { get; set; }

        /// <summary>
        /// Size is stored and added to the markup totals exactly as given; the code does not
        /// compare it with the length of Blob.
        /// </summary>
        public int Size { get; set; }

        public string CRC { get; set; }

        public string Name { get; set; }
    }
}
