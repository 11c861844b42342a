using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;

namespace Mirilix.Studio.Data
{
  /// <summary>
  /// Ends a 3D view download by clearing the cached data under its download key, for a user with
  /// access to the view's session.
  /// </summary>
  public class StudioOperationDownload3DViewFinalize : AStudioOperation<Download3DViewFinalizeRequest>
  {
    public StudioOperationDownload3DViewFinalize(StudioOperationParams<Download3DViewFinalizeRequest> opParams) : base(opParams)
    {
    }

    public override StudioResponse Execute()
    {
      if (!ValidateClientCompatibility(UserAgent))
      {
        throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
      }

      ExecuteInternal();
      // Success is the absence of an exception.
      return null;
    }

    private void ExecuteInternal()
    {
      var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

      var view = StudioUtilities.GetSessionThreeDView(DbContext, Request.ViewID);

      if (!StudioUtilities.UserHasAccessToSession(DbContext, user, view.Document.Session))
      {
        throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
      }

      new DownloadChunkTransfer(Request.DownloadKey).WipeCache();
    }

    public override bool ValidateClientCompatibility(string userAgent)
    {
      return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
    }
  }
}
