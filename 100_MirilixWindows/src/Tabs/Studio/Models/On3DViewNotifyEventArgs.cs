/*
 * Holds the user, session, document, page index, annotation, view and size of one 3D view
 * notification; once built, the values cannot be changed from outside.
 */
namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class On3DViewNotifyEventArgs
    {
        #region Getter and Setters
        
        /// <summary>
        /// The setters are private, so the constructor is the only place these values are assigned.
        /// </summary>
        public int UserID { get; private set; }        
        public string SessionID { get; private set; }        
        public int DocumentID { get; private set; }        
        public int PageIndex { get; private set; }        
        public int AnnotationID { get; private set; }        
        public int ViewID { get; private set; }        
        public int Size { get; private set; }
        #endregion       
        /// <summary>
        /// Each argument is stored as given, so a null session ID or a negative index reaches
        /// readers unchanged.
        /// </summary>
        public On3DViewNotifyEventArgs(int pUserID, string pSessionID, int pDocumentID, int pPageIndex, int pAnnotationID, int pViewID, int pSize)
        {
            UserID = pUserID;
            SessionID = pSessionID;
            DocumentID = pDocumentID;
            PageIndex = pPageIndex;
            AnnotationID = pAnnotationID;
            ViewID = pViewID;
            Size = pSize;
        }
    }
}
