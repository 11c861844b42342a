/*
 * Serves one chunk of a keyed download per call. The client passes the returned Position back as
 * the next request's start offset until Position comes back as -1.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
  public class StudioOperationDownloadFileChunk : AStudioOperation<DownloadFileChunkRequest>
  {
    public StudioOperationDownloadFileChunk(StudioOperationParams<DownloadFileChunkRequest> opParams) : base(opParams)
    {
    }

    public override StudioResponse Execute()
    {
      if (!ValidateClientCompatibility(UserAgent))
      {
        throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
      }

      return new BasicStudioResponse<DownloadFileChunkResponse>(ExecuteInternal());
    }

    private DownloadFileChunkResponse ExecuteInternal()
    {
      DownloadChunkTransfer downloadKey = new DownloadChunkTransfer(Request.DownloadKey);

      // The chunk is read at the request's Position and ChunkSize, so the client controls each
      // step.
      byte[] blob = downloadKey.GetContentChunk(Request.Position, Request.ChunkSize);

      if (blob == null || blob.Length <= 0)
      {
        // A null or empty chunk marks the end. Blob is null and Position is -1, so the client
        // stops.
        return new DownloadFileChunkResponse{Blob = null, Position = -1 };
      }
     
      DownloadFileChunkResponse chunkResponse= new DownloadFileChunkResponse();
      chunkResponse.Blob = blob;
      // Position advances by the bytes actually returned. For example, position 8192 with 3000
      // bytes read gives 11192, even if 4096 were requested.
      chunkResponse.Position = Request.Position + blob.Length;
      return chunkResponse;
    }

    public override bool ValidateClientCompatibility(string userAgent)
    {
      return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
    }

  }

}
