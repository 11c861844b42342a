/*
 * Plain data holder with five settable properties: a user token, a public project ID, an item ID,
 * a destination folder ID and a new item name.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class MoveProjectSubtreeRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public int ProjectItemID { get; set; }
        public int DestinationFolderID { get; set; }
        public string NewItemName { get; set; }
    }
}
