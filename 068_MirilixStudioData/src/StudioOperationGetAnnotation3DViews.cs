using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
  /// <summary>
  /// Lists the 3D views that one annotation (by its XRef) of a document starts.
  /// </summary>
  public class StudioOperationGetAnnotation3DViews : AStudioOperation<GetAnnotation3DViewsRequest>
  {
    public StudioOperationGetAnnotation3DViews(StudioOperationParams<GetAnnotation3DViewsRequest> opParams) : base(opParams)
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
      var document = StudioOperationGetDocument3DViews.ValidateDocumentAccess(DbContext, Request.UserToken, Identity, ClientStudioVersion, Request.DocumentID);

      return StudioOperationGetDocument3DViews.ViewsResponse(
        DbContext.Annotation3DView.Where(v => v.DocumentID == document.DocumentID && v.AnnotationXRef == Request.AnnotationXRef).ToList());
    }

    public override bool ValidateClientCompatibility(string userAgent)
    {
      return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
    }
  }
}
