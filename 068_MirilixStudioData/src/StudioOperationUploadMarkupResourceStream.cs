/*
 * Reads an uploaded stream into an UploadChunkTransfer in chunks of up to 4096 bytes, then saves
 * the assembled bytes as a markup resource and returns that resource's id. A MarkupResourceID of
 * -1 creates a new resource under a markup of the caller's session; any other id overwrites an
 * existing resource, but only if it belongs to that session. Both paths run inside a transaction
 * scope and update the markup's resource counters. The transfer's cache is wiped whether the
 * upload succeeds or throws.
 */
#region

using System;
using System.IO;
using System.Linq;
using System.Transactions;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

#endregion

namespace Mirilix.Studio.Data {
    public class UploadMarkupResourceStreamRequest {
        public string UserToken { get; set; }

        public string PublicSessionID { get; set; }

        public int DocumentID { get; set; }

        public int MarkupID { get; set; }

        public int MarkupResourceID { get; set; }

        public int Size { get; set; }

        public string CRC { get; set; }

        public string Name { get; set; }

        public Stream InputStream { get; set; }
    }


    /// <summary>
    /// Metadata handed to UploadChunkTransfer; unlike the incoming request it carries the numeric
    /// UserID and SessionID resolved on the server rather than the client's token and public
    /// session string.
    /// </summary>
    public class UploadMarkupResourceStreamRequestXml {
        public int UserID { get; set; }

        public int SessionID { get; set; }

        public int DocumentID { get; set; }

        public int MarkupID { get; set; }

        public int MarkupResourceID { get; set; }

        public string Name { get; set; }

        public int Size { get; set; }

        public string CRC { get; set; }
    }

    public class StudioOperationUploadMarkupResourceStream : AStudioOperation<UploadMarkupResourceStreamRequest> {
        /// <summary>
        /// Size of the reusable read buffer, so every chunk passed to AppendChunk holds between 1
        /// and 4096 bytes.
        /// </summary>
        public const int MaximumChunkSizeInBytes = 4096;

        public StudioOperationUploadMarkupResourceStream(StudioOperationParams<UploadMarkupResourceStreamRequest> opParams) : base(opParams) {
        }

        public override StudioResponse Execute() {
            if (!ValidateClientCompatibility(UserAgent)) {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            return new BasicStudioResponse<int>(UploadMarkupResourceStreamWorker());
        }

        private int UploadMarkupResourceStreamWorker() {
            // The user and session are resolved and access is checked before anything is read from
            // the input stream, so a rejected caller never has its payload buffered.
            User u = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Session session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);
            if (!StudioUtilities.UserHasAccessToSession(DbContext, u, session)) {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (!ValidateClientCompatibility(UserAgent)) {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }


            UploadMarkupResourceStreamRequestXml requestXml = new UploadMarkupResourceStreamRequestXml {
                CRC = Request.CRC,
                DocumentID = Request.DocumentID,
                MarkupID = Request.MarkupID,
                MarkupResourceID = Request.MarkupResourceID,
                Name = Request.Name,
                SessionID = session.SessionID,
                Size = Request.Size,
                UserID = u.UserID
            };

            UploadChunkTransfer utils = new UploadChunkTransfer(requestXml);

            try {
                byte[] buffer = new byte[MaximumChunkSizeInBytes];

                int bytesRead;
                // Read returns 0 only at end of stream and may return fewer bytes than asked; a
                // 10000-byte body read in full blocks gives chunks of 4096, 4096 and 1808.
                while ((bytesRead = Request.InputStream.Read(buffer, 0, MaximumChunkSizeInBytes)) != 0) {
                    // Each chunk is copied to an array of exactly bytesRead length, because the
                    // next Read overwrites the shared buffer and a full 4096-byte array would pad
                    // the last chunk with stale bytes.
                    byte[] temp = new byte[bytesRead];
                    System.Buffer.BlockCopy(buffer, 0, temp, 0, bytesRead);

                    utils.AppendChunk(temp);
                }

                byte[] markupResourceBlob = utils.GetContent();

                MarkupResource newResource = null;
                // -1 marks a new resource; every other value is treated as the id of an existing
                // one.
                if (Request.MarkupResourceID == -1) {
                    newResource = CreateMarkupResource(markupResourceBlob, session, u);
                } else {
                    MarkupResource existing = DbContext.MarkupResources.Where(x => x.MarkupResourceID == Request.MarkupResourceID).FirstOrDefault();
                    // Rejects both an unknown id and a resource from another session, so one
                    // session cannot overwrite another's resources.
                    if (existing == null || existing.SessionID != session.SessionID) {
                        throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
                    }

                    newResource = UpdateMarkupResource(markupResourceBlob);
                }

                return newResource.MarkupResourceID;
            }
            finally {
                // Runs after the return value is computed or an exception is raised, so the cached
                // chunks are released in both cases.
                utils.WipeCache();
            }
        }

        #region Helper Functions

        private MarkupResource CreateMarkupResource(byte[] blob, Session session, User u) {
            using (TransactionScope scope = StudioUtilities.CreateTransactionScope()) {
                // The stored CRC is computed from the received bytes, while Size is copied from
                // the request as sent by the client.
                MarkupResource resource = new MarkupResource {
                    Blob = blob,
                    CRC = CRC32.CRCString(blob),
                    DocumentID = Request.DocumentID,
                    MarkupID = Request.MarkupID,
                    Name = Request.Name,
                    SessionID = session.SessionID,
                    Size = Request.Size,
                    UserID = u.UserID
                };


                // The markup must belong to the same session; if it does not, the resource is
                // never added and the scope is left uncompleted.
                Markup markup = DbContext.Markups.Where(x => x.MarkupID == Request.MarkupID && x.SessionID == session.SessionID).FirstOrDefault();
                if (markup == null) {
                    throw new StudioException(CErrorCodes.ERROR_C_NOMARKUP);
                }

                DbContext.MarkupResources.Add(resource);

                // The count and both size totals grow by the new resource's size in the same
                // SaveChanges as the insert.
                markup.ResourceCount = markup.ResourceCount + 1;
                markup.ResourcesSize += resource.Size;
                markup.ResourcesSizeTotal = markup.ResourcesSizeTotal + resource.Size;

                DbContext.SaveChanges();

                // Without Complete, disposing the scope rolls the work back, so any exception
                // above leaves neither the resource nor the counters changed.
                scope.Complete();

                return resource;
            }
        }

        private MarkupResource UpdateMarkupResource(byte[] blob) {
            using (TransactionScope scope = StudioUtilities.CreateTransactionScope()) {
                // The worker has already confirmed this id exists in the caller's session before
                // this helper is reached.
                MarkupResource resource = DbContext.MarkupResources.Where(x => x.MarkupResourceID == Request.MarkupResourceID).FirstOrDefault();

                int oldSize = resource.Size;

                resource.Size = Request.Size;
                resource.CRC = CRC32.CRCString(blob);
                resource.Blob = blob;
                resource.Name = Request.Name;

                Markup markup = DbContext.Markups.Where(x => x.MarkupID == resource.MarkupID).FirstOrDefault();

                // ResourcesSize swaps the old size for the new one, while ResourcesSizeTotal only
                // accumulates: replacing a 100-byte resource with 150 bytes raises ResourcesSize
                // by 50 and ResourcesSizeTotal by 150.
                markup.ResourcesSize = markup.ResourcesSize - oldSize + resource.Size;
                markup.ResourcesSizeTotal = markup.ResourcesSizeTotal + resource.Size;

                DbContext.SaveChanges();

                scope.Complete();

                return resource;
            }
        }
        #endregion Helper Functions

        /// <summary>
        /// Accepts only Version2 clients; Execute uses this check to reject others before the
        /// worker runs.
        /// </summary>
        public override Boolean ValidateClientCompatibility(String userAgent) {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
