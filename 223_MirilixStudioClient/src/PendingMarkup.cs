using System;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.API.Model.Sessions;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client
{
    public class PendingMarkup : PendingItem
    {
        /*
		 *            // invariants for MarkupID
		 *            MarkupID > 0 --> confirmed by the server
		 *            MarkupID < 0 --> waiting for the server to generate an ID based on this message
		 *
		 *            // invariants for DocumentID
		 *            DocumentID > 0 --> confirmed by the server
		 *            DocumentID < 0 --> waiting for the server to accept the Document, with use GetNonPendingId to find true ID
		 */

        [DataMember]
        public Mirilix.Studio.Data.ResponseObjects.Markup Markup;

        /// <summary>
        /// Resolved at construction if the document is already uploaded; otherwise stays negative
        /// until Ready resolves it.
        /// </summary>
        [DataMember]
        public int DocumentID;

        [DataMember]
        public int? ViewID; // If this is a Syncable 3D Markup, this is the ReferenceViewID

        /// <summary>
        /// Holds the upload model once the server has accepted the markup.
        /// </summary>
        private MarkupUploadModel uploadedModel;

        [JsonConstructor]
        public PendingMarkup() {}

        public PendingMarkup(SessionPendingUploader uploader, Mirilix.Studio.Data.ResponseObjects.Markup markup, int documentID, int? viewID) : base(uploader)
        {
            Markup = markup;
            // Initialize hashes DocumentID, so it must be resolved before that call; ViewID is set
            // after and plays no part in the GUID.
            DocumentID = Uploader.GetNonPendingID(documentID);
            Initialize(uploader);
            ViewID = viewID;
        }

        public sealed override void Initialize(SessionPendingUploader uploader)
        {
            base.Initialize(uploader);
            Type = PendingItemType.Markup;

            // The GUID of a markup is a hash of its MarkupID and DocumentID, so that as soon as we write to disk,
            // we can insert Pending Markups with thumbnails that exist in our big XML blob file.
            byte[] marBytes = BitConverter.GetBytes(Markup.MarkupID);
            // Bytes 0-3 take the markup ID, bytes 4-7 the document ID and the rest stays fixed, so
            // the same pair always gives the same GUID. With IDs of -1 and 7 the first eight bytes
            // are FF FF FF FF 07 00 00 00 on a little-endian machine.
            byte[] docBytes = BitConverter.GetBytes(DocumentID);
            byte[] hash = { 0, 0, 0, 0, 0, 0, 0, 0, 0xBA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAD };
            hash[0] = marBytes[0];
            hash[1] = marBytes[1];
            hash[2] = marBytes[2];
            hash[3] = marBytes[3];
            hash[4] = docBytes[0];
            hash[5] = docBytes[1];
            hash[6] = docBytes[2];
            hash[7] = docBytes[3];

            ID = new Guid(hash);
        }

        public override bool Ready
        {
            get
            {
                if (DocumentID < 0)
                {
                    DocumentID = Uploader.GetNonPendingID(DocumentID);
                    if (DocumentID < 0)
                    {
                        return false;
                    }
                }

                // A pending 3D view ID is also written inside the blob text, so that reference is
                // rewritten to the resolved ID too.
                if (ViewID.HasValue && ViewID < 0)
                {
                    int oldViewID = ViewID.Value;

                    ViewID = Uploader.GetNonPendingID((int)ViewID);
                    if (ViewID < 0)
                    {
                        return false;
                    }

                    Markup.Blob = Markup.Blob.Replace("3DVRID " + oldViewID, "3DVRID " + ViewID);
                }

                return true;
            }
        }

        public byte[] Blob
        {
            get
            {
                var xml = Markup.Blob;
                return PDFUtil.StringToZippedByteArray(xml);
            }
        }

        public override Task<PendingUploadResult> GetUploadTask(CancellationToken cancelToken)
        {
	        return new Task<PendingUploadResult>(Process);
        }

        public override int? GetDocumentIDDependency()
        {
            return DocumentID;
        }

        public override int[] GetMarkupIDDependencies()
        {
            return new[] { Markup.MarkupID };
        }

        public override int RemoveMarkupIDDependency(int markupID)
        {
            return 0;
        }

        private PendingUploadResult Process()
        {
            if (!Ready)
            {
                return PendingUploadResult.Retry;
            }

            try
            {
                int oldID = Markup.MarkupID;
                // The markup may have been given a server ID since it was queued; if so, the
                // cached file is moved from the old ID below.
                Markup.MarkupID = Uploader.GetNonPendingID(Markup.MarkupID);
                MarkupUploadModel uploader = uploadedModel ?? new MarkupUploadModel(this, DocumentID, Session);
                if (uploader == uploadedModel || uploader.DoUpload())
                {
                    uploadedModel = uploader;
                    if (oldID != Markup.MarkupID)
                    {
                        StudioRemoteMarkup.MoveCachedFile(Session.SessionID, StudioManager.Client.UserID, oldID, Markup.MarkupID);
                    }
                    // Updates the cache before rewiring dependents to the ID the server returned
                    // in uploader.Markup.
                    Uploader.Cache.PendingMarkupIsNowUploaded(Uploader.Email, Uploader.Session.SessionID, DocumentID, Markup.MarkupID, uploader.Markup);
                    Uploader.PendingItemIsNowUploaded(Markup.MarkupID, uploader.Markup.MarkupID);
                    return PendingUploadResult.Success;
                }

                switch (uploader.ErrorCode)
                {
                    case 16000:
                        return PendingUploadResult.Failed_Offer_SaveAs;
                    case 30000:
                        return PendingUploadResult.Retry;
                    default:
                        return PendingUploadResult.Failed_Offer_Retry;
                }
            }
            catch (Exception e)
            {
                // Any exception leads to a silent retry; a markup the server already accepted is
                // not uploaded again, only the cache and dependents are updated.
                return PendingUploadResult.Retry;
            }
        }
    }
}
