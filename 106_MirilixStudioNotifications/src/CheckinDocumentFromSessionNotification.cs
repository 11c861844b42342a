/*
 * Holds the data for checking a document in from a session; only DocumentID and ProjectItemID
 * appear in its log text.
 */
namespace Mirilix.Studio.Notifications
{
    public class CheckinDocumentFromSessionNotification : AQNotification
    {
        public int UserID;
        public string UserName;
        public int DocumentID;
        public string SessionPublicID;
        public int ProjectItemID;
        public string ProjectPublicID;
        public string Comment;

        public override string LogIdentifier
        {
            // The text starts with a space and has no subject of its own.
            get { return " is checking in Document id: " + DocumentID + " into ProjectItemID: " + ProjectItemID; }
        }
    }
}
