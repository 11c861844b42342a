/*
 * Completes a chunked markup resource upload. It reads the assembled content and the metadata
 * saved at start, then either creates a new resource or replaces an existing one and updates the
 * parent markup's size counters. The user, session, markup and resource IDs all come from that
 * metadata, not from this request, so this step relies on the access checks made at start. The
 * transfer's cache is wiped whether the save succeeds or throws. Unlike the one-shot upload, no
 * realtime event is fired here.
 */
using System.Linq;
using System.Transactions;
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class UploadMarkupResourceFinalizeRequest
    {
        public string UploadKey { get; set; }
    }

    public class StudioOperationUploadMarkupResourceFinalize : AStudioOperation<UploadMarkupResourceFinalizeRequest>
    {
        public StudioOperationUploadMarkupResourceFinalize(StudioOperationParams<UploadMarkupResourceFinalizeRequest> opParams) : base(opParams) { } 

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new Mirilix.Core.Utilities.Collaboration.StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            return new BasicStudioResponse<int>(_Execute());
        }

        private int _Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new Mirilix.Core.Utilities.Collaboration.StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            var transfer = new UploadChunkTransfer(Request.UploadKey);

            try
            {
                // Both the content and the metadata are read before branching. The metadata is
                // read back as UploadMarkupResourceXml, the same type the start operation stored.
                byte[] blob = transfer.GetContent();

                var metadata = transfer.GetMetadata<UploadMarkupResourceXml>();

                MarkupResource markupResource = null;

                // As in the one-shot upload, -1 means a new resource.
                if (metadata.MarkupResourceID == -1)
                {
                    markupResource = _Create(metadata, blob);
                }
                else
                {
                    markupResource = _Update(metadata, blob);
                }

                return markupResource.MarkupResourceID;
            }
            finally
            {
                // This runs on success and on any exception, including a missing markup or
                // resource, so the transfer for this key is wiped either way.
                transfer.WipeCache();
            }
        }

        /// <summary>
        /// Creates the resource and counts it on the markup in one transaction.
        /// </summary>
        private MarkupResource _Create(UploadMarkupResourceXml metadata, byte[] blob)
        {
            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                var markupResource = new MarkupResource()
                {
                    Blob = blob,
                    CRC = CRC32.CRCString(blob),
                    DocumentID = metadata.DocumentID,
                    MarkupID = metadata.MarkupID,
                    Name = metadata.Name,
                    SessionID = metadata.SessionID,
                    Size = metadata.Size,
                    UserID = metadata.UserID
                };

                // The resource is added before the markup is looked up. If the markup is missing,
                // the exception leaves SaveChanges uncalled and the scope uncompleted, so nothing
                // is written.
                DbContext.MarkupResources.Add(markupResource);

                var markup = DbContext.Markups.Where(m => m.MarkupID == metadata.MarkupID && m.SessionID == metadata.SessionID).FirstOrDefault();

                if (markup == null)
                {
                    throw new Mirilix.Core.Utilities.Collaboration.StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_NOMARKUP);
                }

                // The counters change as in the one-shot path: one more resource, with its Size
                // added to both the current total and the cumulative total.
                markup.ResourceCount++;
                markup.ResourcesSize += markupResource.Size;
                markup.ResourcesSizeTotal += markupResource.Size;

                DbContext.SaveChanges();

                scope.Complete();

                return markupResource;
            }
        }


        /// <summary>
        /// Replaces the content and name of an existing resource. ResourceCount is left alone
        /// because the number of resources does not change, and DocumentID and UserID keep their
        /// stored values.
        /// </summary>
        private MarkupResource _Update(UploadMarkupResourceXml metadata, byte[] blob)
        {
            using (var scope = StudioUtilities.CreateTransactionScope())
            {
                var markupResource = DbContext.MarkupResources.Where(mr => mr.MarkupResourceID == metadata.MarkupResourceID).FirstOrDefault();

                // The resource must belong to the markup and session recorded at start.
                if (markupResource == null || markupResource.MarkupID != metadata.MarkupID || markupResource.SessionID != metadata.SessionID)
                {
                    throw new Mirilix.Core.Utilities.Collaboration.StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_NOMARKUP);
                }

                // The old size is kept so the markup's current size can swap it for the new one.
                int originalSize = markupResource.Size;

                markupResource.Size = metadata.Size;
                markupResource.CRC = CRC32.CRCString(blob);
                markupResource.Blob = blob;
                markupResource.Name = metadata.Name;

                // This lookup uses MarkupID only; it is the same markup the resource was just
                // checked against.
                var markup = DbContext.Markups
                        .Where(m => m.MarkupID == metadata.MarkupID)
                        .FirstOrDefault();

                // For example, ResourcesSize 1000 with an old size of 300 and a new size of 500
                // gives 1200, while ResourcesSizeTotal simply gains 500.
                markup.ResourcesSize = (markup.ResourcesSize - originalSize) + markupResource.Size;
                markup.ResourcesSizeTotal = markup.ResourcesSizeTotal + markupResource.Size;

                DbContext.SaveChanges();

                scope.Complete();

                return markupResource;
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
