/*
 * Represents one document kept in a SharePoint library. It stores the local working-copy path and
 * the decoded library folder, and passes check-in, check-out, undo, release, version history,
 * properties and browse actions to the DMSSharePoint object held in m_oDMS, handing itself to each
 * call. The check-in, check-out, release and undo calls first reset the input interaction through
 * Core.InputManager. Remote names are built from the DMS site, the library folder and the local
 * file's name. Closing may show the check-in dialog or delete the local copy, and save-as
 * finalizing is moved onto the UI thread of Core.ParentControl.
 */
namespace DradeZa.DocumentManagementSystems
{
    using Mirilix.Framework;
    using Mirilix.Framework.Redline;
    using DradeZa.DocComponents;
    using DradeZa.Util;
    using System;
    using System.Collections.Generic;

    public class DMSSharePointDocument : ADMSDocument
    {
        /// <summary>
        /// Library folder, URL-decoded once in the first constructor; the other two constructors
        /// leave it null, which string.Format in RemoteFileName renders as empty text, giving
        /// "S/a.pdf" instead of "S/Docs/a.pdf".
        /// </summary>
        private string m_sRemoteFilePath;
        internal bool bSpotNewSavedContent;
        internal bool bNoSpotCheckinComment;
        public bool FinalizingSameDocument;

        internal string RemoteLibraryFolder
        {
            get
            {
                return this.m_sRemoteFilePath;
            }
        }

        public DMSSharePointDocument(DMSSharePoint pDMS, ADMSCheckoutState pCheckedOutState, string pLocalPath, string pLibraryFolder, bool pNewDocument) : base(pDMS, pCheckedOutState, pLocalPath, pNewDocument)
        {
            this.m_sRemoteFilePath = WebUtil.BBUrlDecode(pLibraryFolder, true);
        }

        public DMSSharePointDocument(DMSSharePoint pDMS, ADMSCheckoutState pCheckedOutState, string pLocalPath) : base(pDMS, pCheckedOutState, pLocalPath, false)
        {
        }

        public DMSSharePointDocument(DMSSharePoint pDMS, ADMSCheckoutState pCheckedOutState) : base(pDMS, pCheckedOutState, null, false)
        {
        }

        public override bool CheckIn(string pComments, int pProgressID)
        {
            bool flag;
            Core.InputManager.SetDefaultInteraction();
            // Uses the overload that takes the caller's comment text; the out flag it reports is
            // discarded here and in CheckInCommentDlg.
            return (this.m_oDMS as DMSSharePoint).CheckInDocument(this, pComments, false, out flag, false, pProgressID);
        }

        public override bool CheckInCommentDlg(int pProgressID)
        {
            bool flag;
            Core.InputManager.SetDefaultInteraction();
            return (this.m_oDMS as DMSSharePoint).CheckInDocument(this, false, false, out flag, pProgressID);
        }

        public override bool CheckOut()
        {
            Core.InputManager.SetDefaultInteraction();
            return (this.m_oDMS as DMSSharePoint).ShowVersionHistoryAndCheckOutAsNeeded(this, true, true, false);
        }

        public override bool Closed()
        {
            bool el = true;
            // Only a document checked out to the current user gets the check-in dialog, and that
            // dialog's result becomes the return value; in every other case true is returned.
            if (base.CachedCheckedOutState == ADMSCheckoutState.toMe)
            {
                el = (this.m_oDMS as DMSSharePoint).ShowCheckinDialog(this);
            }
            // The local copy is deleted only when SharePoint caching is off and the document is
            // not checked out to the current user, so a document checked out to the current user
            // keeps its local copy; a missing file is skipped and deletion errors are swallowed
            // without changing the result.
            if (!PreferenceKeg.DMSCacheSharePointFiles && (base.CachedCheckedOutState != ADMSCheckoutState.toMe))
            {
                try
                {
                    if (System.IO.File.Exists(this.LocalFileName))
                    {
                        System.IO.File.Delete(this.LocalFileName);
                    }
                }
                catch
                {
                }
            }
            return el;
        }

        public override IDocComponentFactory CreateFactory()
        {
            // Uses the container's factory when Core and its container both exist, otherwise a new
            // default factory.
            if ((Core != null) && (Core.Container != null))
            {
                return Core.Container.CreateFactory();
            }
            return new DefaultDocComponentFactory();
        }

        public override bool EnableVersionHistory
        {
            get
            {
                return true;
            }
        }

        public override void ExploreFilePath()
        {
            (this.m_oDMS as DMSSharePoint).ExploreInBrowser(this);
        }

        public override bool FinalizeSaveAs(int pProgressID)
        {
            return this.FinalizeSaveAsImpl(pProgressID);
        }

        private bool FinalizeSaveAsImpl(int pProgressId)
        {
            // When called off the UI thread, the same method runs again synchronously through
            // Invoke on Core.ParentControl, and its boxed boolean result is unboxed and returned.
            if (Core.ParentControl.InvokeRequired)
            {
                return (bool)Core.ParentControl.Invoke(new HandlerFinalize(this.FinalizeSaveAsImpl), new object[] { pProgressId });
            }
            try
            {
                // A finalize on the same document is a one-shot request: the flag is cleared
                // before checking in, so the following finalize takes the dialog path below.
                if (this.FinalizingSameDocument)
                {
                    this.FinalizingSameDocument = false;
                    return (this.m_oDMS as DMSSharePoint).CheckInDocument(this, true, pProgressId);
                }
                bool cancelled;
                (this.m_oDMS as DMSSharePoint).CheckInDocument(this, false, false, out cancelled, pProgressId);
                // Each return after the dialog check-in yields the cancelled flag itself, so the
                // method gives true when the dialog was cancelled and false otherwise, including
                // after the save-as below.
                if (cancelled)
                {
                    return cancelled;
                }
                if (!this.m_bNewDocument)
                {
                    return cancelled;
                }
                // The new-document flag is cleared before the error message and the PDF save-as of
                // the active document, so this branch runs at most once per document.
                this.m_bNewDocument = false;
                Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrSharePointMustSaveLocally);
                Core.SaveAs(Core.ActiveDocument, SaveAsType.PDF, true, (string)null, false, (List<string>)null, (List<int>)null, false, false, true, false);
                return cancelled;
            }
            catch (Exception exception)
            {
                // Any exception thrown during the check-in or save-as is reported and turns into
                // false.
                PDFUtil.Report.Err(exception);
                return false;
            }
        }

        public override bool UpdateCheckOut(int pProgressID)
        {
            return (this.m_oDMS as DMSSharePoint).CheckInDocument(this, true, pProgressID);
        }

        public override bool ReleaseCheckOut()
        {
            Core.InputManager.SetDefaultInteraction();
            return (this.m_oDMS as DMSSharePoint).ReleaseCheckOut(this);
        }

        protected override void RefreshCheckedOutFlag()
        {
            (this.m_oDMS as DMSSharePoint).RefreshCheckoutFlag(this);
        }

        private delegate bool HandlerFinalize(int pInt);

        public override void ShowProperties()
        {
            (this.m_oDMS as DMSSharePoint).ShowNodeInStudio(this);
        }

        public override void ShowVersionHistory()
        {
            (this.m_oDMS as DMSSharePoint).ShowVersionHistoryAndMaybeRollback(this);
        }

        public override bool UndoCheckOut()
        {
            Core.InputManager.SetDefaultInteraction();
            return (this.m_oDMS as DMSSharePoint).UndoCheckOut(this);
        }

        public override string LocalFileName
        {
            get
            {
                return base.m_sLocalPath;
            }
        }

        public override DMSHyperlinkMode HyperlinkGoToRMode
        {
            get
            {
                // Both absolute and relative hyperlink modes are offered, combined as flags.
                return (DMSHyperlinkMode.Absolute | DMSHyperlinkMode.Relative);
            }
        }

        public override string RemoteFileName
        {
            get
            {
                // Example: site "S", folder "/Docs" and local path "C:\w\a.pdf" give
                // "S/Docs/a.pdf"; only the local file's name is used, never its directory.
                return string.Format("{0}{1}/{2}", this.m_oDMS.DMSItem.Site, this.m_sRemoteFilePath, System.IO.Path.GetFileName(base.m_sLocalPath));
            }
        }

        public override string RemoteFilePath
        {
            get
            {
                // Adds the "SP:" prefix, so the example above becomes "SP:S/Docs/a.pdf";
                // RemoteFilePathSimple returns this same value.
                return ("SP:" + this.RemoteFileName);
            }
        }

        public override string RemoteFilePathSimple
        {
            get
            {
                return this.RemoteFilePath;
            }
        }
    }
}
