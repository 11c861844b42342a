/*
 * Returns one slice of a cached markup transfer, addressed by the download key from a start call.
 * The response carries the bytes and the offset for the next request. A client loops, feeding each
 * returned ChunkPosition back, until it gets -1, and then finalizes.
 */
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class DownloadMarkupChunkRequest
    {
        public string DownloadKey { get; set; }
        public int ChunkSize { get; set; }
        /// <summary>
        /// Byte offset into the cached content where this chunk begins.
        /// </summary>
        public int ChunkPosition { get; set; }
    }

    /// <summary>
    /// Download a chunk from a blob.
    /// </summary>
    public class DownloadMarkupChunkResponse : StudioResponse
    {
        public byte[] Blob { get; set; }
        public int ChunkPosition { get; set; }
    }

    /// <summary>
    /// Download a markup chunk.
    /// </summary>
    public class StudioOperationDownloadMarkupChunk : AStudioOperation<DownloadMarkupChunkRequest>
    {
        public StudioOperationDownloadMarkupChunk(StudioOperationParams<DownloadMarkupChunkRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<DownloadMarkupChunkResponse>(DownloadMarkupChunk());
        }

        private DownloadMarkupChunkResponse DownloadMarkupChunk()
        {
            DownloadMarkupChunkResponse response = new DownloadMarkupChunkResponse();

            DownloadChunkTransfer transfer = new DownloadChunkTransfer(Request.DownloadKey);
            response.Blob = transfer.GetContentChunk(Request.ChunkPosition, Request.ChunkSize);

            if (response.Blob != null && response.Blob.Length > 0)
            {
                // The next offset is this offset plus the bytes actually returned, e.g. 8192 with
                // a 4096-byte chunk gives 12288; using the length rather than ChunkSize keeps the
                // offset right if fewer bytes come back.
                response.ChunkPosition = Request.ChunkPosition + response.Blob.Length;
            }
            else
            {
                // An empty array is normalized to null, and -1 tells the client there is nothing
                // more to read.
                response.Blob = null;
                response.ChunkPosition = -1;
            }

            return response;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
