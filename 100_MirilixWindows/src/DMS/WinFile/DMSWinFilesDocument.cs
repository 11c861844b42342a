using DradeZa;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.DMS.WinFile
{
    /// <summary>
    /// Document on the local disk. Check-in and check-out members are no-ops that report fixed
    /// results, and every remote path is the local path.
    /// </summary>
    public class DMSWinFilesDocument : ADMSDocument
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pDMS"></param>
        /// <param name="pCheckedOutState"></param>
        /// <param name="pFilePath"></param>
        /// <param name="pNewDocument"></param>
        public DMSWinFilesDocument(DMSWinFiles pDMS, ADMSCheckoutState pCheckedOutState, string pFilePath, bool pNewDocument)
            : base(pDMS, pCheckedOutState, pFilePath, pNewDocument)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pDMS"></param>
        /// <param name="pCheckedOutState"></param>
        /// <param name="pFilePath"></param>
        public DMSWinFilesDocument(DMSWinFiles pDMS, ADMSCheckoutState pCheckedOutState, string pFilePath)
            : base(pDMS, pCheckedOutState, pFilePath, false)
        { }

        #region ADMSDocument implementation

        /// <summary>
        /// Refreshes the document's checked out status
        /// </summary>
        public override void RefreshCheckOutState()
        {
        }

        #region Properties

        /// <summary>
        /// Sets the cached checked out state of the document
        /// </summary>
        /// <param name="pCheckoutState"></param>
        public override void SetCachedCheckedOutState(ADMSCheckoutState pCheckoutState)
        {
            // Rogue and Conflict are dropped silently, leaving the previous cached state in place;
            // all other states go to the base.
            if (pCheckoutState != ADMSCheckoutState.Rogue && pCheckoutState != ADMSCheckoutState.Conflict)
                base.SetCachedCheckedOutState(pCheckoutState);
        }

        public override bool Closed()
        {
            // A local document is always reported as closed.
            return true;
        }

        #region Check Out/In

        /// <summary>
        /// Checks out the current DMS Document
        /// </summary>
        /// <returns></returns>
        public override bool CheckOut(bool pIsBatchOpen = false)
        {
            // Check-out-style operations return false, meaning not performed. FinalizeSaveAs and
            // the Automated* members return true, so save and release flows continue without a
            // server step.
            return false;
        }

        /// <summary>
        /// Checks in the current DMS Document
        /// </summary>
        /// <returns></returns>
        public override bool CheckIn(string pComments, int pProgressID, bool pIsMajor = false)
        {
            return false;
        }

        /// <summary>
        /// Checks in the current DMS Document with a comment dialog
        /// </summary>
        /// <returns></returns>
        public override bool CheckInCommentDlg(int pProgressID)
        {
            return false;
        }

        /// <summary>
        /// Undo the Check Out
        /// </summary>
        /// <returns></returns>
        public override bool UndoCheckOut()
        {
            return false;
        }

        /// <summary>
        /// Updates the Check-Out file with local content and keeps it checked out
        /// </summary>
        /// <returns>True: if successful otherwise False if fails</returns>
        public override bool UpdateCheckOut(int pProgressID)
        {
            return false;
        }

        /// <summary>
        /// Finalizes a DMS document save as
        /// </summary>
        /// <param name="pCheckSameDoc"> True: if document should check in or check out since it was saved over itself</param>
        public override bool FinalizeSaveAs(bool pCheckSameDoc, int pProgressID)
        {
            return true;
        }

        /// <summary>
        /// Checks for Update. If updated then Checks out the file.
        /// </summary>
        /// <returns></returns>
        public override bool CheckForUpdate()
        {
            return false;
        }

        /// <summary>
        /// Does a check in without displaying the UI.
        /// </summary>
        /// <param name="pProgressID"></param>
        /// <param name="pComments"></param>
        /// <returns></returns>
        public override bool AutomatedCheckin(int pProgressID, string pComments)
        {
            return true;
        }

        /// <summary>
        /// Does a check out with the option of displaying the UI.
        /// </summary>
        /// <returns></returns>
        public override bool AutomatedCheckout(int pProgressID)
        {
            return true;
        }

        /// <summary>
        /// Checks out the document for updates without the UI.
        /// </summary>
        /// <param name="pProgressID">ProgID of the progress bar. -1 == none</param>
        /// <param name="pComments"></param>
        /// <returns></returns>
        public override bool AutomatedUpdateCheckout(int pProgressID, string pComments)
        {
            return true;
        }

        /// <summary>
        /// Unlocks the DMS Document if it has been checked out KEEPING local changes without asking
        /// </summary>
        /// <param name="pProgressID"></param>
        /// <returns>True if successful, false if fails</returns>
        public override bool AutomatedReleaseCheckoutNotModified(int pProgressID)
        {
            return true;
        }
        #endregion Check Out/In

        /// <summary>
        /// Shows the document properties dialog
        /// </summary>
        public override void ShowProperties()
        {
        }

        #endregion Properties

        /// <summary>
        /// Returns the name of the File
        /// </summary>
        public override string RemoteFileName
        {
            // Returns the full local path rather than just a file name.
            get { return m_sLocalPath; }
        }

        public override string RemoteFilePath
        {
            get { return m_sLocalPath; }
        }

        public override string RemoteFilePathUriString
        {
            get { return m_sLocalPath; }
        }

        /// <summary>
        /// Gets the local file path which returns the file name
        /// </summary>
        public override string LocalFileName
        {
            get { return this.m_sLocalPath; }
        }

        /// <summary>
        /// Explores the folder containing the file
        /// </summary>
        public override void ExploreFilePath()
        {
        }

        /// <summary>
        /// Returns the ADMSFolder instance the document resides in
        /// </summary>
        /// <returns></returns>
        public override ADMSFolder GetDMSFolder()
        {
            // GetDirectoryName returns null for a root path such as "C:\", and the folder is then
            // built with a null path. For "C:\a\b.pdf" the folder is "C:\a".
            return new DMSWinFilesFolder(m_oDMS, System.IO.Path.GetDirectoryName(m_sLocalPath));
        }

        #endregion ADMSDocument implementation
    }
}
