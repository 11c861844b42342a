/*
 * Holds the data for a user flattening a project document; its log text uses only PublicProjectID
 * and ProjectItemID.
 */
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Notifications
{
    public class FlattenProjectDocumentNotification : AQNotification
    {
        public int UserID;
        public string UserName;
        public string PublicProjectID;
        public string FileName;
        public int ProjectItemID;
        public int SharedItemID;

        public override string LogIdentifier
        {
            // For example, project "P1" and item 7 give "User has flattened P1 7".
            get { return string.Format("User has flattened {0} {1}", PublicProjectID, ProjectItemID); }
        }
    }
}
