/*
 * Returns the stored bytes of one project file revision in a single response. Execute first
 * requires both the cloud server check and the Version2 client gateway. It then resolves the user
 * from the token and confirms that the requested revision is the item's newest history entry. Only
 * after that does it fetch the blob for that user, project, item and revision.
 */
using System.Linq;
using Mirilix.Core.PDF;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class DownloadProjectFileVersionRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public int ProjectItemID { get; set; }
        public int RevisionID { get; set; }
    }

    public partial class StudioOperationDownloadProjectFileVersion : AStudioOperation<DownloadProjectFileVersionRequest>
    {
        public StudioOperationDownloadProjectFileVersion(StudioOperationParams<DownloadProjectFileVersionRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if( !ValidateClientCompatibility( UserAgent ) )
            {
                throw new StudioException( 99995 );
            }

            return new BasicStudioResponse<byte[]>( GetFileInformation() );    
        }  
        
        private byte[] GetFileInformation()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            ValidateRequest();
            return StudioUtilities.GetProjectFileRevisionBlob(DbContext, user, Request.PublicProjectID, Request.ProjectItemID, Request.RevisionID);
        }

        private void ValidateRequest()
        {
            // The item's histories are sorted newest first and only the first row's match flag is
            // read, so the revision must be the latest. With revisions 5, 8 and 12, RevisionID 12
            // passes and 8 fails with 22002, and an item with no history also fails.
            if (!DbContext.ProjectItemHistories.OrderByDescending(h => h.ProjectItemHistoryID).Select(h => new { history = h, latest = h.ProjectItemID == Request.ProjectItemID && h.ProjectItemHistoryID == Request.RevisionID }).Where(x => x.history.ProjectItemID == Request.ProjectItemID).Select(h => h.latest).FirstOrDefault())
            {
                throw new StudioException(22002);
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return ValidateCloudServerCompatibility() && BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
