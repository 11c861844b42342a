/*
 * Plain data holder for a folder-listing request, carrying a user token, public project ID, folder
 * item ID and recursion flag, with no logic.
 */
using System;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class ListProjectFolderContentsRequest
    {
        #region Properties

        public String UserToken { get; set; }
        public String PublicProjectID { get; set; }
        public Int32 FolderItemID { get; set; }
        public Boolean Recursive { get; set; }

        #endregion
    }
}
