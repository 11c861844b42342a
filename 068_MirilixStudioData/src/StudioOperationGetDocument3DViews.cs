using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
  /// <summary>
  /// Lists the 3D views saved on a document, once client version and session access both pass.
  /// </summary>
  public class StudioOperationGetDocument3DViews : AStudioOperation<GetDocument3DViewsRequest>
  {
    public StudioOperationGetDocument3DViews(StudioOperationParams<GetDocument3DViewsRequest> opParams) : base(opParams)
    {
    }

    public override StudioResponse Execute()
    {
      if (!ValidateClientCompatibility(UserAgent))
      {
        throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
      }

      return new BasicStudioResponse<MirilixCollaborationResponse>(ExecuteInternal());
    }

    private MirilixCollaborationResponse ExecuteInternal()
    {
      var document = ValidateDocumentAccess(DbContext, Request.UserToken, Identity, ClientStudioVersion, Request.DocumentID);

      return ViewsResponse(DbContext.Annotation3DView.Where(v => v.DocumentID == document.DocumentID).ToList());
    }

    /// <summary>
    /// The document, for a user with access to its session (which must meet server version 2).
    /// </summary>
    internal static Document ValidateDocumentAccess(StudioDbContext dbContext, string userToken, System.Security.Principal.IIdentity identity, StudioServerVersions clientStudioVersion, int documentID)
    {
      var user = StudioUtilities.GetUser(dbContext, userToken, identity, clientStudioVersion);

      var document = StudioUtilities.GetSessionDocument(dbContext, documentID);

      new SessionGatewayRequiredVersion(StudioServerVersions.Version2_0).ValidateSession(document.Session);

      if (!StudioUtilities.UserHasAccessToSession(dbContext, user, document.Session))
      {
        throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
      }

      return document;
    }

    /// <summary>
    /// The views as response objects, in view ID order; Size is the length of the stored view data.
    /// </summary>
    internal static MirilixCollaborationResponse ViewsResponse(IEnumerable<EntityModel.Annotation3DView> views)
    {
      var response = new MirilixCollaborationResponse();
      foreach (var view in views.OrderBy(v => v.Annotation3DViewID))
      {
        response.Annotation3DViews.Add(new ResponseObjects.Annotation3DView
        {
          ID = view.Annotation3DViewID,
          DocumentID = view.DocumentID,
          AnnotationXRef = view.AnnotationXRef,
          PageIndex = view.PageIndex,
          Name = view.Name,
          Size = view.Blob == null ? 0 : view.Blob.Length
        });
      }
      return response;
    }

    public override bool ValidateClientCompatibility(string userAgent)
    {
      return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
    }
  }
}
