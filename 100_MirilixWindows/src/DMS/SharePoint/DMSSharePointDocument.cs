/*
 * Represents one document stored in a SharePoint library, with a local working copy, and forwards
 * each check-out, check-in, update and browse action to the owning DMSSharePoint connection, which
 * does the server work. Most actions first reset the input manager to its default interaction and,
 * for check-ins and updates, raise the manager's before-check-in event before the server call.
 * After a successful check-out or undo, the DMSManager singleton is told the local file changed.
 * Cached check-out state changes are passed on to the open Document so it can react. Remote names
 * are built from the configured site, the decoded library folder and the local file name.
 */
using System;
using System.IO;
using System.Windows.Input;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.View.Input;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.SharePoint;

namespace Mirilix.Windows.DMS.SharePoint
{
    using Redline = Mirilix.Framework.Redline;

    public class DMSSharePointDocument : ADMSDocument
    {
        private readonly IShowMessage _messageManager = DMSManager.Get().MessageManager;

        /// <summary>
        /// Stored URL-decoded; only the first constructor sets it, so with the other constructors
        /// it stays null and DocLibraryFolder returns null.
        /// </summary>
        private string m_sLibraryFolderPath;
        internal bool JustCheckedOut;
        internal string DocLibraryFolder => m_sLibraryFolderPath;
        internal bool MetadataValidatedOnce;

        private readonly InputManager _inputManager;

        public DMSSharePointDocument(DMSSharePoint pDMS, ADMSCheckoutState pCheckedOutState, string pLocalPath, string pLibraryFolder, bool pNewDocument, InputManager inputManager) : base(pDMS, pCheckedOutState, pLocalPath, pNewDocument)
        {
            // Decoding here means RemoteFileName and GetDMSFolder append the plain folder text to
            // the site.
            m_sLibraryFolderPath = WebUtil.BBUrlDecode(pLibraryFolder, true);
            _inputManager = inputManager;
        }

        public DMSSharePointDocument(DMSSharePoint pDMS, ADMSCheckoutState pCheckedOutState, string pLocalPath, InputManager inputManager) : base(pDMS, pCheckedOutState, pLocalPath, false)
        {
            _inputManager = inputManager;
        }

        public DMSSharePointDocument(DMSSharePoint pDMS, ADMSCheckoutState pCheckedOutState, InputManager inputManager)
            : base(pDMS, pCheckedOutState, null, false)
        {
            _inputManager = inputManager;
        }

        public override void RefreshCheckOutState()
        {
            (m_oDMS as DMSSharePoint).IsCheckedOut(this);
        }

        public override void SetCachedCheckedOutState(ADMSCheckoutState pCheckoutState)
        {
            // Rogue and Conflict states are dropped entirely: they are neither cached nor reported
            // to the Document.
            if (pCheckoutState != ADMSCheckoutState.Rogue && pCheckoutState != ADMSCheckoutState.Conflict)
            {
                // The old state must be read before the base call stores the new one; read
                // afterwards, IsCheckoutStateChanged would always compare the new state with
                // itself and report no change.
                var previousState = GetCheckoutState(false);
                base.SetCachedCheckedOutState(pCheckoutState);
                if (Document != null)
                {
                    Document.DoCheckoutStateSet(IsCheckoutStateChanged(previousState), false);
                }
            }
        }

        public override ADMSCheckoutState GetCheckoutState(bool pRefresh = false)
        {

            return base.GetCheckoutState(pRefresh);
        }

        /// <summary>
        /// Compares the current cached state, without refreshing from the server, to the state
        /// passed in; true means they differ.
        /// </summary>
        private bool IsCheckoutStateChanged(ADMSCheckoutState pCheckoutState)
        {
            return (GetCheckoutState(false) != pCheckoutState) ? true : false;
        }

        /// <summary>
        /// Returns the check-in dialog's result when a check-in was possible, otherwise true.
        /// </summary>
        public override bool Closed()
        {
            var retVal = true;
            if (CanCheckIn(false))
            {
                retVal = (m_oDMS as DMSSharePoint).CheckinDlg(this);
            }

            // When SharePoint file caching is off, a local copy that can no longer be edited is
            // deleted on close; a failed delete is ignored and does not change the result.
            if (!APreferences.Keg.DMSCacheSharePointFiles)
            {
                if (!CanEdit(false))
                {
                    try
                    {
                        if (File.Exists(LocalFileName))
                        {
                            File.Delete(LocalFileName);
                        }

                    }
                    catch { }
                }
            }
            return retVal;
        }

        public override bool CheckOut(bool pIsBatchOpen = false)
        {

            _inputManager.SetDefaultInteraction();
            // Differs from AutomatedCheckout only in passing true as the second argument.
            var retVal = (m_oDMS as DMSSharePoint).CheckOut(this, true, true, false, false, false);
            if (retVal)
            {
                DMSManager.Get().DoUpdatedLocalFile(this, false);
                // The batch flag is recorded only when the check-out succeeded; a failed check-out
                // leaves the earlier value.
                IsBatchCheckout = pIsBatchOpen;
            }

            return retVal;
        }

        public override bool CheckIn(string pComments, int pProgressID, bool pIsMajor = false)
        {

            _inputManager.SetDefaultInteraction();
            DMSManager.Get().DoBeforeCheckIn(this);
            // Check-in runs through the connection's CheckIn, which gets the same arguments as
            // AutomatedCheckin.
            return (m_oDMS as DMSSharePoint).CheckIn(this, pComments, false, out _, false, pProgressID, false);
        }

        public override bool CheckInCommentDlg(int pProgressID)
        {

            _inputManager.SetDefaultInteraction();
            DMSManager.Get().DoBeforeCheckIn(this);
            return (m_oDMS as DMSSharePoint).CheckInCommentsDlg(this, false, false, out _, pProgressID);
        }

        public override bool UndoCheckOut()
        {

            _inputManager.SetDefaultInteraction();
            var retVal = (m_oDMS as DMSSharePoint).UndoCheckOut(this);
            if (retVal)
            {
                // Passes true where CheckOut passes false to DoUpdatedLocalFile, so listeners can
                // tell an undo from a check-out.
                DMSManager.Get().DoUpdatedLocalFile(this, true);
            }
            return retVal;

        }

        public override bool UpdateCheckOut(int pProgressID)
        {

            DMSManager.Get().DoBeforeCheckIn(this);
            return (m_oDMS as DMSSharePoint).UpdateServerCopy(this, true, null, false, pProgressID);
        }

        private delegate bool HandlerFinalize(bool pCheckSameDoc, int pInt);
        public override bool FinalizeSaveAs(bool pCheckSameDoc, int pProgressID)
        {
            return FinalizeSaveAs_Invoke(pCheckSameDoc, pProgressID);
        }

        public override bool CheckForUpdate()
        {
            return (m_oDMS as DMSSharePoint).CheckForUpdate(this);
        }

        /// <summary>
        /// When called off the invoker's thread, the method calls itself again through the
        /// HandlerFinalize delegate on that thread and unboxes the returned bool. On the right
        /// thread, saving over the same document only updates the server copy; otherwise the
        /// check-in comments dialog decides the result. Any exception is reported and yields false.
        /// </summary>
        private bool FinalizeSaveAs_Invoke(bool pCheckSameDoc, int pProgressID)
        {
            bool retVal;
            var invoker = Redline.Core.GetInvoker();
            if (!invoker.InvokeRequired)
            {
                try
                {
                    if (pCheckSameDoc)
                    {
                        retVal = (m_oDMS as DMSSharePoint).UpdateServerCopy(this, true, null, false, pProgressID);
                    }
                    else
                    {
                        (m_oDMS as DMSSharePoint).CheckInCommentsDlg(this, false, false, out var pSuccess, pProgressID);
                        // A successful check-in means the document now exists on the server, so it
                        // is no longer treated as new.
                        if (pSuccess)
                        {
                            m_bNewDocument = false;
                        }
                        else
                        {
                            // A new document that failed to reach SharePoint is no longer marked
                            // new; the user sees an error and the active document is saved as a
                            // local PDF instead. The method still returns false.
                            if (m_bNewDocument)
                            {
                                m_bNewDocument = false;
                                _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSharePointMustSaveLocally);
                                var sa = new SaveAsSettings(true, null, false, null, null, false, false, true, false);
                                Revu.Application.SaveAs(Revu.Application.ActiveDocument, Mirilix.Framework.SaveAsType.PDF, sa);
                            }

                        }
                        retVal = pSuccess;

                    }
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                    retVal = false;
                }
            }
            else
            {
                return (bool) invoker.Invoke(new HandlerFinalize(FinalizeSaveAs_Invoke),
                    new object[] {pCheckSameDoc, pProgressID});
            }
            return retVal;
        }
        public override bool AutomatedCheckout(int pProgressID)
        {

            _inputManager.SetDefaultInteraction();
            var retVal = (m_oDMS as DMSSharePoint).CheckOut(this, false, true, false, false, false);
            if (retVal)
            {
                DMSManager.Get().DoUpdatedLocalFile(this, false);
            }
            return retVal;
        }
        public override bool AutomatedCheckin(int pProgressID, string pComments)
        {
            _inputManager.SetDefaultInteraction();
            DMSManager.Get().DoBeforeCheckIn(this);
            return (m_oDMS as DMSSharePoint).CheckIn(this, pComments, false, out _, false, pProgressID, false);
        }

        public override bool AutomatedUpdateCheckout(int pProgressID, string pComments)
        {

            DMSManager.Get().DoBeforeCheckIn(this);
            return (m_oDMS as DMSSharePoint).UpdateServerCopy(this, true, pComments, true, pProgressID);
        }
        public override bool AutomatedReleaseCheckoutNotModified(int pProgressID)
        {
            _inputManager.SetDefaultInteraction();
            // Passes true to ReleaseCheckOut and, unlike the other automated calls, raises no
            // before-check-in event.
            return (m_oDMS as DMSSharePoint).ReleaseCheckOut(this, true);
        }

        public override void ShowProperties()
        {
            (m_oDMS as DMSSharePoint).ShowProperties(this);
        }

        public override string RemoteFileName
            => $"{m_oDMS.DMSConfig.Site}{m_sLibraryFolderPath}/{Path.GetFileName(m_sLocalPath)}";

        /// <summary>
        /// Same "SP:" prefix that DMSSharePointFactory and DMSSharePointFolder recognise.
        /// </summary>
        public override string RemoteFilePath
            => $"SP:{RemoteFileName}";

        public override string RemoteFilePathUriString => RemoteFileName;

        public override void ExploreFilePath()
        {
            (m_oDMS as DMSSharePoint).ExploreFilePath(this);
        }

        public override string LocalFileName => m_sLocalPath;

        public override bool EnableVersionHistory => true;

        public override void ShowVersionHistory()
        {
            (m_oDMS as DMSSharePoint).ShowVersionTable(this);
        }

        public override ADMSFolder GetDMSFolder()
        {
            // The folder constructor adds the "SP:" prefix, so the site-and-library string is
            // passed without it.
            return new DMSSharePointFolder(m_oDMS, m_oDMS.DMSConfig.Site + m_sLibraryFolderPath);
        }
    }
}
