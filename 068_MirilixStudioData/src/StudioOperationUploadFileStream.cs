/*
 * Uploads a whole file in one request, with the content supplied as an InputStream. Execute checks
 * version 2 compatibility, then Handle runs the same user, session, permission and duplicate-name
 * checks as the chunked start. Handle then builds an UploadChunkTransfer from an
 * UploadFileStreamRequestXml and reads the stream into it in pieces of at most 4096 bytes.
 * CommitDocument turns the assembled content into a Document and saves it through DbContext. The
 * transfer is wiped in a finally block whether or not reading or committing succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
    public class UploadFileStreamRequest
    {
        public String UserToken { get; set; }

        public String PublicSessionID { get; set; }

        public String FileName { get; set; }

        public String Source { get; set; }

        public Int32 Size { get; set; }

        public String CRC { get; set; }

        public DateTime Created { get; set; }

        /// <summary>
        /// Handle reads this stream until Read returns 0, so it must be positioned at the start of
        /// the file content.
        /// </summary>
        public Stream InputStream { get; set; }
    }

    /// <summary>
    /// This is the metadata handed to UploadChunkTransfer; unlike UploadFileStartXml it carries no
    /// UserID.
    /// </summary>
    public class UploadFileStreamRequestXml
    {
        public Int32 SessionID { get; set; }

        public String FileName { get; set; }

        public Int32 Size { get; set; }

        public String CRC { get; set; }

        public DateTime Created { get; set; }

        public String Source { get; set; }
    }

    public class StudioOperationUploadFileStream : AStudioOperationSession<UploadFileStreamRequest>
    {
        /// <summary>
        /// This sets the size of the reused read buffer; a single Read may return fewer bytes than
        /// this.
        /// </summary>
        public const Int32 MaximumChunkSizeInBytes = 4096;

        public StudioOperationUploadFileStream(StudioOperationParams<UploadFileStreamRequest> opParams)
            : base(opParams)
        {
            // Intentionally left blank
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            this.Handle();
            // No response object is produced, so callers get null on success and an exception on
            // failure.
            return null;
        }

        // This upload path requires that the content of the file is sent along with the request.
        private void Handle()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (!StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, SessionPermissionType.FullControl, SessionPermissionType.ManageAttendees))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            var docs = this.DbContext.Documents.Where(d => d.Session.SessionID == session.SessionID && d.Name == Request.FileName && d.Status == 0);
            Document document = docs.FirstOrDefault();

            if (document != null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_DOCUMENT_EXISTS);
            }

            UploadFileStreamRequestXml requestXml = new UploadFileStreamRequestXml
            {
                CRC = this.Request.CRC,
                Created = this.Request.Created,
                FileName = this.Request.FileName,
                SessionID = session.SessionID,
                Size = this.Request.Size,
                Source = this.Request.Source
            };

            UploadChunkTransfer transfer = new UploadChunkTransfer(requestXml);

            // Creates and commits the document to the DB
            try
            {
                // Read each chunk from the inputstream
                byte[] chunk = new byte[MaximumChunkSizeInBytes];
                int readLength;
                // A 10000-byte stream that fills each read yields chunks of 4096, 4096 and 1808
                // bytes, and the fourth Read returns 0 to end the loop.
                while ((readLength = Request.InputStream.Read(chunk, 0, MaximumChunkSizeInBytes)) != 0)
                {
                    // The buffer is reused on every pass, so a copy sized to readLength keeps the
                    // short final chunk from including bytes left over from the previous read.
                    byte[] chunkCopy = new byte[readLength];
                    Buffer.BlockCopy(chunk, 0, chunkCopy, 0, readLength);
                    transfer.AppendChunk(chunkCopy);
                }

                // The duplicate check above guarantees document is null here, and CommitDocument
                // replaces it with the new entity.
                document = CommitDocument(session, document, transfer, user);
            }
            finally
            {
                // We always wipe the cached file here since it was only being stored for the one upload.
                transfer.WipeCache();
            }
        }

        /// <summary>
        /// The incoming document argument is never read; it is overwritten with a freshly built
        /// entity.
        /// </summary>
        private Document CommitDocument(Session session, Document document, UploadChunkTransfer transfer, User user)
        {
            // The content comes from the assembled chunks, while the size, CRC and source stored
            // below come from the request fields.
            byte[] builtFile = transfer.GetContent();

            // Create the new document and add it to the database
            document = BuildDocumentDb(session, user.UserID, this.Request.FileName, this.Request.Size, this.Request.CRC, this.Request.Source, builtFile);
            // Add only stages the entity; nothing reaches the database until SaveChanges.
            DbContext.Documents.Add(document);

            // Save the changes to the database. This will reserve an ID for the document.
            DbContext.SaveChanges();

            return document;
        }

        public override Boolean ValidateClientCompatibility(String userAgent)
        {
            // Only clients that pass the Version2Compatible gateway may use this one-request
            // upload.
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
