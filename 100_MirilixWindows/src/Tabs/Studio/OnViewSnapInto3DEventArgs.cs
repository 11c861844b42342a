/*
 * Carries one user's view position for a snap-into-3D event: user ID, session ID, document ID, and
 * page, 3D and cursor positions. Positions stay as strings and are not parsed here. Every property
 * has a public getter and setter over a private field, so any holder can change the values after
 * construction.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// It does not derive from System.EventArgs, so it cannot be used as the argument type of a
    /// standard EventHandler&lt;T&gt;.
    /// </summary>
    public class OnViewSnapInto3DEventArgs
    {
        int mUserID;
        string mSessionID;
        int mDocumentID;
        string mPagePosition;
        string mThreeDPosition;
        string mCursorPosition;

        /// <summary>
        /// Assigns through the property setters rather than the fields directly, so any logic added
        /// to a setter also runs at construction.
        /// </summary>
        public OnViewSnapInto3DEventArgs(int pUserID, string pSessionID, int pDocumentID, string pPagePosition, string pThreeDPosition, string pCursorPosition)
        {
            UserID = pUserID;
            SessionID = pSessionID;
            DocumentID = pDocumentID;
            PagePosition = pPagePosition;
            ThreeDPosition = pThreeDPosition;
            CursorPosition = pCursorPosition;
        }

        public int UserID
        {
            set { mUserID = value; }
            get { return mUserID; }
        }

        public string SessionID
        {
            set { mSessionID = value; }
            get { return mSessionID; }
        }

        public int DocumentID
        {
            set { mDocumentID = value; }
            get { return mDocumentID; }
        }

        public string PagePosition
        {
            set { mPagePosition = value; }
            get { return mPagePosition; }
        }

        public string ThreeDPosition
        {
            set { mThreeDPosition = value; }
            get { return mThreeDPosition; }
        }

        public string CursorPosition
        {
            set { mCursorPosition = value; }
            get { return mCursorPosition; }
        }
    }
}
