/*
 * Returns a document's bytes in a single response to version-1 or version-2 clients. Execute
 * rejects incompatible user agents. ExecuteInternal then resolves the caller and loads the
 * document by ID with its session and chunks eagerly included. A missing document raises
 * ERROR_C_NODOCUMENT, and a caller without session access raises ERROR_C_SESSION_USER_DENIED.
 * Otherwise GetBlob hands back the document's Blob.
 */
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Data.Entity;

namespace Mirilix.Studio.Data
{
  public class StudioOperationDownloadFile : AStudioOperationSession<DownloadFileRequest>
  {
    public StudioOperationDownloadFile(StudioOperationParams<DownloadFileRequest> opParams) : base(opParams)
    {
    }

    public override StudioResponse Execute()
    {
      if (!ValidateClientCompatibility(UserAgent))
      {
        throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
      }

      return new BasicStudioResponse< byte [] >(ExecuteInternal());

    }

    private byte[] ExecuteInternal()
    {

      var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

      // Including Session fills document.Session for the access check below. FirstOrDefault yields
      // null when no document matches.
      var document = DbContext.Documents.Include("Session").Include("Chunks").Where(doc => doc.DocumentID == Request.DocumentID).FirstOrDefault();

      if(document==null)
      {
        throw new StudioException(CErrorCodes.ERROR_C_NODOCUMENT);
      }

      if (!StudioUtilities.UserHasAccessToSession(DbContext, user, document.Session))
      {
        throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
      }

      return GetBlob(document);

    }

    private byte[] GetBlob(Document document)
    {
      return document.Blob;
    }


    /// <summary>
    /// This accepts both version-1 and version-2 clients, unlike the 3D view download.
    /// </summary>
    public override bool ValidateClientCompatibility(string userAgent)
    {
      return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
    }

  }
}
