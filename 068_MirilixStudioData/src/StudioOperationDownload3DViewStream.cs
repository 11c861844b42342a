using System.IO;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
  /// <summary>
  /// Returns the stored blob of a 3D view as a stream once client version and session access both pass.
  /// </summary>
  public class StudioOperationDownload3DViewStream : AStudioOperation<Download3DViewStreamRequest>
  {
    public StudioOperationDownload3DViewStream(StudioOperationParams<Download3DViewStreamRequest> opParams) : base(opParams)
    {
    }

    public override StudioResponse Execute()
    {
      if (!ValidateClientCompatibility(UserAgent))
      {
        throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
      }

      return new BasicStudioResponse<Stream>(ExecuteInternal());
    }

    private Stream ExecuteInternal()
    {
      var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

      var view = StudioUtilities.GetSessionThreeDView(DbContext, Request.ViewID);

      var session = view.Document.Session;

      new SessionGatewayRequiredVersion(StudioServerVersions.Version2_0).ValidateSession(session);

      if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
      {
        throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
      }

      DownloadChunkTransfer transfer = new DownloadChunkTransfer(view.Blob);
      Stream contentStream = transfer.GetContentStream();
      CleanupOnRequestCompleted(transfer, contentStream);
      return contentStream;
    }

    public override bool ValidateClientCompatibility(string userAgent)
    {
      return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
    }
  }
}
