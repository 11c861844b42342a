
namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Arguments for the On3DViewNotifyEvent
    /// </summary>
    public class On3DViewNotifyEventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public On3DViewNotifyEventArgs(int pUserID, string pSessionID, int pDocumentID, int pPageIndex, int pAnnotationID, int pViewID, int pSize)
        {
            // All values are set once here; setters are private, so the arguments cannot change
            // after construction.
            UserID = pUserID;
            SessionID = pSessionID;
            DocumentID = pDocumentID;
            PageIndex = pPageIndex;
            AnnotationID = pAnnotationID;
            ViewID = pViewID;
            Size = pSize;
        }

        /// <summary>
        /// User id
        /// </summary>
        public int UserID { get; private set; }

        /// <summary>
        /// Studio session id
        /// </summary>
        public string SessionID { get; private set; }

        /// <summary>
        /// Studio Document Session's document id
        /// </summary>
        public int DocumentID { get; private set; }

        /// <summary>
        /// Page index containing the annotation
        /// </summary>
        public int PageIndex { get; private set; }

        /// <summary>
        /// Annotation id
        /// </summary>
        public int AnnotationID { get; private set; }

        /// <summary>
        /// View Id - index of the view relative to the main view
        /// </summary>
        public int ViewID { get; private set; }
        
        /// <summary>
        /// Size
        /// </summary>
        public int Size { get; private set; }
    }
}
