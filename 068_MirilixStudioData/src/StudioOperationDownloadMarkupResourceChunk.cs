/*
 * Serves one slice of a cached markup resource transfer. Execute checks the client version, then
 * reopens the transfer from the download key issued by the resource start operation and reads
 * ChunkSize bytes at Position. The reply gives the bytes and the offset to request next. A null
 * blob with position -1 marks the end, after which the client finalizes to wipe the cache.
 */
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request to download a chunk associated to a markup resource.
    /// </summary>
    public class DownloadMarkupResourceChunkRequest
    {
        public string DownloadKey { get; set; }
        public int ChunkSize { get; set; }
        /// <summary>
        /// Byte offset of the first byte wanted; clients feed back the Position from the previous
        /// response.
        /// </summary>
        public int Position { get; set; }
    }

    /// <summary>
    /// Repsonse wtih downloaded chunk for markup resource.
    /// </summary>
    public class DownloadMarkupResourceChunkResponse : StudioResponse
    {
        public byte[] Blob { get; set; }
        /// <summary>
        /// Offset for the next request, or -1 once the content is exhausted.
        /// </summary>
        public int Position { get; set; }
    }

    /// <summary>
    /// Download a chunk from a markup resource. Each chunk download depends on 
    /// Position and ChunkSize.
    /// </summary>
    public class StudioOperationDownloadMarkupResourceChunk : AStudioOperation<DownloadMarkupResourceChunkRequest>
    {
        public StudioOperationDownloadMarkupResourceChunk(StudioOperationParams<DownloadMarkupResourceChunkRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<DownloadMarkupResourceChunkResponse>(
                DownloadMarkupResourceChunk());
        }

        private DownloadMarkupResourceChunkResponse DownloadMarkupResourceChunk()
        {
            DownloadChunkTransfer transfer = new DownloadChunkTransfer(Request.DownloadKey);

            byte[] chunk = transfer.GetContentChunk(Request.Position, Request.ChunkSize);
            if (chunk != null && chunk.Length > 0)
            {
                DownloadMarkupResourceChunkResponse documentChunk = new DownloadMarkupResourceChunkResponse();
                documentChunk.Blob = chunk;
                // Advance by the bytes actually returned: Position 0 with a 1000-byte chunk yields
                // 1000, the start of the next slice.
                documentChunk.Position = Request.Position + chunk.Length;
                return documentChunk;
            }
            else
            {
                // Both a null and a zero-length chunk land here, so the client sees one end signal
                // rather than an empty array.
                DownloadMarkupResourceChunkResponse documentChunk = new DownloadMarkupResourceChunkResponse();
                documentChunk.Blob = null;
                documentChunk.Position = -1;
                return documentChunk;
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
