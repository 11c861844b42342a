/*
 * Returns a stored 3D view's bytes to a client. Execute first rejects user agents that fail the
 * version-2 compatibility check. ExecuteInternal then resolves the caller, loads the view by ID
 * and validates the view's document's session through a gateway that requires server version 2.0.
 * It checks the caller's access to that session before the view's blob is wrapped in a
 * BasicStudioResponse.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
  public class StudioOperationDownload3DView : AStudioOperation<Download3DViewRequest>
  {
    public StudioOperationDownload3DView(StudioOperationParams<Download3DViewRequest> opParams) : base(opParams)
    {
    }

    public override StudioResponse Execute()
    {
      if (!ValidateClientCompatibility(UserAgent))
      {
        throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
      }

      return new BasicStudioResponse<byte[]>(ExecuteInternal());
      
    }

    private byte[] ExecuteInternal()
    {
      
      var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

      var view = StudioUtilities.GetSessionThreeDView(DbContext, Request.ViewID);

      var session = view.Document.Session;

      var sessionGateway = CreateSessionGateway();

      // The session is validated before the access check, so the gateway's version rule applies
      // first.
      sessionGateway.ValidateSession(session);

      //user has to have access to session
      if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
      {
        throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
      }

      // The whole view is returned in one response, not in chunks.
      return view.Blob;
    }

    public override bool ValidateClientCompatibility(string userAgent)
    {
      return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);    
    }

    public ISessionGateway CreateSessionGateway()
    {
      return new SessionGatewayRequiredVersion(StudioServerVersions.Version2_0);
    }
  }

}
