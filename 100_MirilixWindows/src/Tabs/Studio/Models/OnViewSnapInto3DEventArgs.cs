/*
 * Bundles the user, session and document of a snap-into-3D action with page, 3D and cursor
 * positions kept as strings, whose text this class never parses.
 */
namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class OnViewSnapInto3DEventArgs
    {
        /// <summary>
        /// Unlike On3DViewNotifyEventArgs, these setters are public, so any holder can change a
        /// value after construction.
        /// </summary>
        public int UserID { get; set; }        
        public string SessionID { get; set; }        
        public int DocumentID { get; set; }        
        public string PagePosition { get; set; }        
        public string ThreeDPosition { get; set; }        
        public string CursorPosition { get; set; }

        /// <summary>
        /// Each argument is copied into its matching property, and the position strings are kept as
        /// raw text.
        /// </summary>
        public OnViewSnapInto3DEventArgs(int pUserID, string pSessionID, int pDocumentID, 
                                        string pPagePosition, string pThreeDPosition, string pCursorPosition)
        {
            UserID = pUserID;
            SessionID = pSessionID;
            DocumentID = pDocumentID;
            PagePosition = pPagePosition;
            ThreeDPosition = pThreeDPosition;
            CursorPosition = pCursorPosition;
        }
    }
}
