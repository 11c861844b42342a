using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
  /// <summary>
  /// Returns one chunk of a 3D view download begun by StudioOperationDownload3DViewStart, for a
  /// user with access to the view's session.
  /// </summary>
  public class StudioOperationDownload3DViewChunk : AStudioOperation<Download3DViewChunkRequest>
  {
    public StudioOperationDownload3DViewChunk(StudioOperationParams<Download3DViewChunkRequest> opParams) : base(opParams)
    {
    }

    public override StudioResponse Execute()
    {
      if (!ValidateClientCompatibility(UserAgent))
      {
        throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
      }

      return ExecuteInternal();
    }

    private Download3DViewChunkResponse ExecuteInternal()
    {
      var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

      var view = StudioUtilities.GetSessionThreeDView(DbContext, Request.ViewID);

      if (!StudioUtilities.UserHasAccessToSession(DbContext, user, view.Document.Session))
      {
        throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
      }

      var response = new Download3DViewChunkResponse();
      response.Blob = new DownloadChunkTransfer(Request.DownloadKey).GetContentChunk(Request.ChunkPosition, Request.ChunkSize);

      // The next position follows the bytes read; null and -1 mark the end of the content.
      if (response.Blob != null && response.Blob.Length > 0)
      {
        response.ChunkPosition = Request.ChunkPosition + response.Blob.Length;
      }
      else
      {
        response.Blob = null;
        response.ChunkPosition = -1;
      }

      return response;
    }

    public override bool ValidateClientCompatibility(string userAgent)
    {
      return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
    }
  }
}
