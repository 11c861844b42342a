namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    /// Class for master settings for a session
    /// </summary>
    public class SessionPrivileges
    {
        /// <summary>
        /// These are plain session-wide flags with no grid attributes. Every flag starts as false.
        /// </summary>
        private bool mSaveAs;
        /// <summary>
        /// Can SaveAs?
        /// </summary>
        public bool SaveAs
        {
            get { return mSaveAs; }
            set { mSaveAs = value; }
        }

        /// <summary>
        /// This flag is false until it is set.
        /// </summary>
        private bool mMarkup;
        /// <summary>
        /// Can Markup?
        /// </summary>
        public bool Markup
        {
            get { return mMarkup; }
            set { mMarkup = value; }
        }

        private bool mPrint;
        /// <summary>
        /// Can Print?
        /// </summary>
        public bool Print
        {
            get { return mPrint; }
            set { mPrint = value; }
        }

        /// <summary>
        /// This flag is false until it is set.
        /// </summary>
        private bool mAddDocuments;
        /// <summary>
        /// Can add documents
        /// </summary>
        public bool AddDocuments
        {
            get { return mAddDocuments; }
            set { mAddDocuments = value; }
        }
    }
}
