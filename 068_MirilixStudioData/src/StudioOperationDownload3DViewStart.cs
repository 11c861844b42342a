using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
  /// <summary>
  /// Begins a chunked download of a 3D view's blob once client version and session access both
  /// pass, and returns the key that the chunk and finalize operations take.
  /// </summary>
  public class StudioOperationDownload3DViewStart : AStudioOperation<Download3DViewStartRequest>
  {
    public StudioOperationDownload3DViewStart(StudioOperationParams<Download3DViewStartRequest> opParams) : base(opParams)
    {
    }

    public override StudioResponse Execute()
    {
      if (!ValidateClientCompatibility(UserAgent))
      {
        throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
      }

      return new BasicStudioResponse<string>(ExecuteInternal());
    }

    private string ExecuteInternal()
    {
      var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

      var view = StudioUtilities.GetSessionThreeDView(DbContext, Request.ViewID);

      var session = view.Document.Session;

      new SessionGatewayRequiredVersion(StudioServerVersions.Version2_0).ValidateSession(session);

      if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
      {
        throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
      }

      return new DownloadChunkTransfer(view.Blob).TransferKey;
    }

    public override bool ValidateClientCompatibility(string userAgent)
    {
      return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
    }
  }
}
