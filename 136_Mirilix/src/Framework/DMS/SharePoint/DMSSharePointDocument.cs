/*
 * Represents one document kept in a SharePoint library folder, pairing a local file copy with the
 * remote location built from the configured site, the library folder and the local file name.
 * Nearly every operation casts the owning DMS to DMSSharePoint and hands this document to it, so
 * the actual server work happens there. Check-in style operations first call
 * DMSManager.DoBeforeCheckIn, and a successful check-out or undo calls DoUpdatedLocalFile.
 * Finishing a Save As is moved to the UI thread through the core invoker before any server call is
 * made.
 */
namespace Mirilix.Framework.DMS.SharePoint
{
    using System;
    using System.IO;
    using Mirilix.Core.Utilities;
    using DradeZa.Util;
    using DradeZa;
    using Mirilix.Framework;
    using System.Collections.Generic;

    /// <summary>
    /// Document that represents a sharepoint document
    /// </summary>
    public class DMSSharePointDocument : ADMSDocument
    {
        /// <summary>
        /// The library folder that the document resides in
        /// </summary>
        private string libraryFolder;
        /// <summary>
        /// Matches FinalizeSaveAsCore's signature so that method can re-invoke itself through the
        /// UI invoker.
        /// </summary>
        private delegate bool HandlerFinalize(bool pCheckSameDoc, int pInt);
        /// <summary>
        /// Backs both CheckedOutOnSave and MustCheckIn, so setting either property changes the
        /// value the other returns.
        /// </summary>
        internal bool pretendCheckingOut;

        /// <summary>
        /// Backs both OnlyDownload and DMSRequiresCheckInCheckOut, which therefore always report
        /// the same value.
        /// </summary>
        internal bool internalFlag;

        internal string LibraryFolder
        {
            get
            {
                return libraryFolder;
            }
        }

        /// <summary>
        /// Set when saving to the server checked the file out; the upload then has to check it in
        /// again, or undo the checkout when the upload fails.
        /// </summary>
        internal bool CheckedOutOnSave
        {
            get { return pretendCheckingOut; }
            set { pretendCheckingOut = value; }
        }

        /// <summary>
        /// Reads and writes the same field as CheckedOutOnSave.
        /// </summary>
        internal bool MustCheckIn
        {
            get { return pretendCheckingOut; }
            set { pretendCheckingOut = value; }
        }

        /// <summary>
        /// Set when the user confirmed the properties dialog, so the document's metadata was entered.
        /// </summary>
        internal bool OnlyDownload
        {
            get { return internalFlag; }
            set { internalFlag = value; }
        }

        /// <summary>
        /// Whether the metadata was entered, so a cancelled required-metadata prompt does not stop the check-in.
        /// </summary>
        internal bool DMSRequiresCheckInCheckOut
        {
            // Has no setter, so it only changes when OnlyDownload is set.
            get { return internalFlag; }
        }

        /// <summary>
        /// The library folder is URL-decoded before it is stored, so RemoteFileName and
        /// GetDMSFolder use the decoded text. The other constructors leave the folder null, which
        /// string.Format and string concatenation treat as empty.
        /// </summary>
        public DMSSharePointDocument(DMSSharePoint pDMS, ADMSCheckoutState pCheckedOutState, string pLocalPath, string pLibraryFolder, bool pNewDocument) : base(pDMS, pCheckedOutState, pLocalPath, pNewDocument)
        {
            this.libraryFolder = WebUtil.BBUrlDecode(pLibraryFolder, true);
        }

        public DMSSharePointDocument(DMSSharePoint pDMS, ADMSCheckoutState pCheckedOutState, string pLocalPath) : base(pDMS, pCheckedOutState, pLocalPath, false)
        {
        }

        /// <summary>
        /// The local path is null here, so LocalFileName and the file part of RemoteFileName are
        /// null until the base class sets them.
        /// </summary>
        public DMSSharePointDocument(DMSSharePoint pDMS, ADMSCheckoutState pCheckedOutState) : base(pDMS, pCheckedOutState, null, false)
        {
        }

        public override void RefreshCheckOutState()
        {
            ((DMSSharePoint) this.m_oDMS).CheckForUpdatedCheckoutStateOnThread(this);
        }

        public override void SetCachedCheckedOutState(ADMSCheckoutState pCheckoutState)
        {
            // Conflict and Rogue are dropped and the cached state keeps its previous value; every
            // other state is passed to the base class.
            switch (pCheckoutState)
            {
                case ADMSCheckoutState.Conflict:
                case ADMSCheckoutState.Rogue:
                    return;
            }
            base.SetCachedCheckedOutState(pCheckoutState);
        }

        public override bool Closed()
        {
            // Stays true when no check-in is allowed, so the result only reflects a check-in that
            // was attempted.
            bool flag = true;
            if (this.CanCheckIn(false))
            {
                flag = ((DMSSharePoint) this.m_oDMS).CheckInOnClose(this);
            }
            // Checked after the check-in, so CanEdit sees the state that check-in left. The local
            // copy is deleted only when SharePoint file caching is off, and any delete error is
            // swallowed so it cannot change the result.
            if (!APreferences.Keg.DMSCacheSharePointFiles && !this.CanEdit(false))
            {
                try
                {
                    if (File.Exists(this.LocalFileName))
                    {
                        File.Delete(this.LocalFileName);
                    }
                }
                catch
                {
                }
            }
            return flag;
        }

        public override bool CheckOut(bool pIsBatchOpen = false)
        {
            Redline.Core.InputManager.SetDefaultInteraction();
            // AutomatedCheckout makes the same call with false as the second argument; that is the
            // only difference between the two.
            bool pDone = ((DMSSharePoint) this.m_oDMS).CheckOutDocument(this, true, true, false);
            if (pDone)
            {
                DMSManager.Get().DoUpdatedLocalFile(this, false);
                // The batch flag is recorded only when the check-out succeeded.
                IsBatchCheckout = pIsBatchOpen;
            }
            return pDone;
        }

        public override bool CheckIn(string pComments, int pProgressID, bool pIsMajor = false)
        {
            Redline.Core.InputManager.SetDefaultInteraction();
            DMSManager.Get().DoBeforeCheckIn(this);

            bool flag;
            // The out value from the upload is not used; only the returned success counts.
            return ((DMSSharePoint) this.m_oDMS).UploadFile(this, pComments, false, out flag, false, pProgressID);
        }

        public override bool CheckInCommentDlg(int pProgressID)
        {
            Redline.Core.InputManager.SetDefaultInteraction();
            DMSManager.Get().DoBeforeCheckIn(this);

            bool flag;
            return ((DMSSharePoint)this.m_oDMS).CheckInWithComments(this, false, false, out flag, pProgressID);
        }

        public override bool UndoCheckOut()
        {
            Redline.Core.InputManager.SetDefaultInteraction();
            // AutomatedReleaseCheckoutNotModified passes true here instead and skips
            // DoUpdatedLocalFile.
            bool flag = ((DMSSharePoint) this.m_oDMS).UndoCheckOutFile(this, false);
            if (flag)
            {
                DMSManager.Get().DoUpdatedLocalFile(this, true);
            }
            return flag;
        }

        public override bool UpdateCheckOut(int pProgressID)
        {
            DMSManager.Get().DoBeforeCheckIn(this);
            // Passes no comments and false, where AutomatedUpdateCheckout passes the caller's
            // comments and true.
            return ((DMSSharePoint) this.m_oDMS).CheckInCheckOutUndoCheckOut(this, true, (string)null, false, pProgressID);
        }

        public override bool FinalizeSaveAs(bool pCheckSameDoc, int pProgressID)
        {
            return this.FinalizeSaveAsCore(pCheckSameDoc, pProgressID);
        }

        public override bool CheckForUpdate()
        {
            return ((DMSSharePoint) this.m_oDMS).DownloadIfChanged(this);
        }

        private bool FinalizeSaveAsCore(bool pCheckSameDoc, int pProgressID)
        {
            // When called off the UI thread, the method re-runs itself through the invoker with
            // the same arguments and unboxes the bool the UI thread returns.
            if (Redline.Core.GetInvoker().InvokeRequired)
            {
                return (bool) Redline.Core.GetInvoker().Invoke(new HandlerFinalize(this.FinalizeSaveAsCore), new object[] { pCheckSameDoc, pProgressID });
            }
            try
            {
                bool r;
                if (pCheckSameDoc)
                {
                    // For the same document the work goes through CheckInCheckOutUndoCheckOut and
                    // none of the new-document handling below runs.
                    return ((DMSSharePoint) this.m_oDMS).CheckInCheckOutUndoCheckOut(this, true, (string)null, false, pProgressID);
                }
                ((DMSSharePoint) this.m_oDMS).CheckInWithComments(this, false, false, out r, pProgressID);
                // The success value comes from the out parameter; the method's own return value is
                // ignored. Example: for a new document whose upload fails, r is false, the new
                // flag is cleared, the error is shown, a PDF Save As of the active document is
                // started, and false is returned; a later failure does not prompt again because
                // the flag is already cleared.
                if (r)
                {
                    this.m_bNewDocument = false;
                }
                else if (this.m_bNewDocument)
                {
                    this.m_bNewDocument = false;
                    Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrSharePointMustSaveLocally);
                    Redline.Core.SaveAs(Redline.Core.ActiveDocument, SaveAsType.PDF, true, (string)null, false, (List<string>)null, (List<int>)null, false, false, true, false);
                }
                return r;
            }
            catch (Exception exception)
            {
                // Any exception is reported and turned into a false result instead of reaching the
                // caller.
                PDFUtil.Report.Err(exception);
                return false;
            }
        }

        public override bool AutomatedCheckout(int pProgressID)
        {
            Redline.Core.InputManager.SetDefaultInteraction();
            bool flag = ((DMSSharePoint) this.m_oDMS).CheckOutDocument(this, false, true, false);
            if (flag)
            {
                DMSManager.Get().DoUpdatedLocalFile(this, false);
            }
            return flag;
        }

        public override bool AutomatedCheckin(int pProgressID, string pComments)
        {
            Redline.Core.InputManager.SetDefaultInteraction();
            DMSManager.Get().DoBeforeCheckIn(this);
            bool flag;
            return ((DMSSharePoint) this.m_oDMS).UploadFile(this, pComments, false, out flag, false, pProgressID);
        }

        public override bool AutomatedUpdateCheckout(int pProgressID, string pComments)
        {
            DMSManager.Get().DoBeforeCheckIn(this);
            return ((DMSSharePoint) this.m_oDMS).CheckInCheckOutUndoCheckOut(this, true, pComments, true, pProgressID);
        }

        public override bool AutomatedReleaseCheckoutNotModified(int pProgressID)
        {
            Redline.Core.InputManager.SetDefaultInteraction();
            return ((DMSSharePoint) this.m_oDMS).UndoCheckOutFile(this, true);
        }

        public override void ShowProperties()
        {
            ((DMSSharePoint) this.m_oDMS).Properties(this);
        }

        public override string RemoteFileName
        {
            get
            {
                // The site and folder are joined directly and only the file name gets a slash.
                // Example: site "S", folder "/Docs" and local path "work\plan.pdf" give
                // "S/Docs/plan.pdf", so the separator between site and folder has to come from one
                // of those two values.
                return string.Format("{0}{1}/{2}", this.m_oDMS.DMSConfig.Site, this.libraryFolder, Path.GetFileName(this.m_sLocalPath));
            }
        }

        public override string RemoteFilePath
        {
            get
            {
                // Adds an "SP:" prefix to the remote name to form the path.
                return ("SP:" + this.RemoteFileName);
            }
        }

        public override void ExploreFilePath()
        {
            ((DMSSharePoint) this.m_oDMS).OpenFolderInExplorer(this);
        }

        public override string LocalFileName
        {
            get
            {
                return this.m_sLocalPath;
            }
        }

        public override bool EnableVersionHistory
        {
            get
            {
                // Version history is offered for every SharePoint document, whatever its state.
                return true;
            }
        }

        public override void ShowVersionHistory()
        {
            ((DMSSharePoint) this.m_oDMS).ShowVersionDialogForDMSDocument(this);
        }

        public override Mirilix.Framework.DMS.ADMSFolder GetDMSFolder()
        {
            // Builds the folder path with the same site-plus-folder join as RemoteFileName, so it
            // matches that name without its file part.
            return new DMSSharePointFolder(this.m_oDMS, this.m_oDMS.DMSConfig.Site + this.libraryFolder);
        }
    }
}
