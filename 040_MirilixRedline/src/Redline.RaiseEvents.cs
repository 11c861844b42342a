/*
 * Publishes the control's notifications and the public UI commands around them: theme brightness,
 * form reset, the go-to-page dialog and modal message dialogs. The internal Raise methods fire
 * these events and each returns at once while fClosing is set, so none of them notifies anyone
 * during shutdown; several follow the event with UpdateControls. BeginUpdate and EndUpdate share
 * the fUpdateCount counter: while it is above zero, IsUpdating suppresses view refreshes, and the
 * outermost EndUpdate runs UpdateControls once. Calls to BeginUpdate and EndUpdate have to be
 * paired for the counter to return to zero.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Documents;
using DradeZa.Forms;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Dock;
using Mirilix.Redline.Support.Toolbar;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline
{
    public partial class Redline : UserControl, IRedlineControl
    {
        #region events

        public event RedlineHandler OnColorUpdate;
        /// <summary>
        /// Raised by RaiseBeforeViewSwitch before PrepareViewSwitch is called, so handlers run
        /// ahead of the preparation work.
        /// </summary>
        public event ViewHandler OnBeforeViewSwitch;
        public event ViewHandler OnViewSwitch;
        /// <summary>
        /// Suppressed while IsUpdating is true; RefreshAllViews raises it once for each view
        /// manager in the workspace.
        /// </summary>
        public event ViewHandler OnViewRefresh;
        public event InteractionModeHandler2 OnBeforeInteractionModeSwitch;
        public event InteractionModeHandler OnInteractionModeSwitch;
        public event InteractionModeHandler OnAfterInteractionModeSwitch;
        public event ViewManPageViewHandler OnDocumentViewRefresh;
        public event PageListHandler OnThumbnailsUpdated;
        public event PageListHandler OnSearchResultsUpdated;
        /// <summary>
        /// Unlike the other tab events, this one carries both the outgoing and the incoming tab.
        /// </summary>
        public event DocumentTabHandler2 OnBeforeDocumentTabSwitch;
        public event DocumentTabHandler OnBeforeDocumentTabPageSwitch;
        public event DocumentTabHandler OnDocumentTabSwitch;
        /// <summary>
        /// One raiser forwards this event to the UI thread through Invoke when called from another
        /// thread; the parameterless raiser calls it directly.
        /// </summary>
        public event DocumentTabHandler OnDocumentTabPageSwitch;
        public event DocumentTabHandler OnBeforeDocumentTabClose;
        public event DocumentTabHandler OnDocumentTabClosed;
        public event RedlineHandler OnBeforeCheckClosingDocuments;
        public event RedlineHandler OnRedlineClosing;

        #endregion

        #region public

        /// <summary>
        /// Applies a brightness theme to the whole control: pFactor is clamped into the range 0 to
        /// 1, so 1.4 becomes 1 and -0.2 becomes 0, before ColorUtil.SetColorFactor is given it, and
        /// the menus, toolbar, bars and icons are then restyled.
        /// </summary>
        public void SetUIBrightness(bool pClassicMode, float pFactor)
        {
            if (pFactor > 1f)
                pFactor = 1f;

            if (pFactor < 0f)
                pFactor = 0f;

            // Every line below reads ColorUtil.BB_COLOR_TABLE or ColorUtil.USE_ALTERNATE_ICONS, so
            // this call comes before all of them.
            ColorUtil.SetColorFactor(pClassicMode, pFactor);

            BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            fMainMenu.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            fToolbar.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            ColorUtil.UpdateContextMenu(fContextMenu);
            ColorUtil.UpdateMenuItem(fMenuPanels);
            ColorUtil.UpdateMenuItem(fMenuTabs);
            // The Undo and Redo split buttons are fetched through the indexer of the toolbar
            // manager's button table, so that table needs entries for both keys.
            ColorUtil.UpdateSplitButton(fToolbarManager.GetButtons()[ToolbarButtonEnu.Undo]);
            ColorUtil.UpdateSplitButton(fToolbarManager.GetButtons()[ToolbarButtonEnu.Redo]);

            fStatusBar.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            fNavigationBar.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            // Only ToolStripMenuItem entries are restyled; separators and other ToolStripItem
            // kinds fail the as-cast and are skipped.
            foreach (ToolStripItem item in fMainMenu.Items)
            {
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;

                if (menuItem != null)
                    ColorUtil.UpdateMenuItem(menuItem);
            }

            // Read once so every item below uses the same icon set: the Alt resource when true,
            // the normal one otherwise.
            bool alternate = ColorUtil.USE_ALTERNATE_ICONS;

            fItem01.Image = alternate ? Properties.Resources.Icon01Alt : Properties.Resources.Icon01;
            fItem02.Image = alternate ? Properties.Resources.Icon01Alt : Properties.Resources.Icon01;
            fItem03.Image = alternate ? Properties.Resources.Icon02Alt : Properties.Resources.Icon02;
            fItem04.Image = alternate ? Properties.Resources.Icon03Alt : Properties.Resources.Icon03;
            fItem05.Image = alternate ? Properties.Resources.Icon04Alt : Properties.Resources.Icon04;
            fItem06.Image = alternate ? Properties.Resources.Icon05Alt : Properties.Resources.Icon05;
            fItem07.Image = alternate ? Properties.Resources.Icon06Alt : Properties.Resources.Icon06;
            fItem08.Image = alternate ? Properties.Resources.Icon07Alt : Properties.Resources.Icon07;
            fItem09.Image = alternate ? Properties.Resources.Icon08Alt : Properties.Resources.Icon08;
            fItem10.Image = alternate ? Properties.Resources.Icon09Alt : Properties.Resources.Icon09;
            fItem11.Image = alternate ? Properties.Resources.Icon10Alt : Properties.Resources.Icon10;
            fItem12.Image = alternate ? Properties.Resources.Icon11Alt : Properties.Resources.Icon11;
            fItem13.Image = alternate ? Properties.Resources.Icon12Alt : Properties.Resources.Icon12;
            fItem14.Image = alternate ? Properties.Resources.Icon13Alt : Properties.Resources.Icon13;
            fItem15.Image = alternate ? Properties.Resources.Icon14Alt : Properties.Resources.Icon14;
            fItem16.Image = alternate ? Properties.Resources.Icon15Alt : Properties.Resources.Icon15;
            fItem17.Image = alternate ? Properties.Resources.Icon16Alt : Properties.Resources.Icon16;
            fItem18.Image = alternate ? Properties.Resources.Icon17Alt : Properties.Resources.Icon17;
            fItem19.Image = alternate ? Properties.Resources.Icon18Alt : Properties.Resources.Icon18;
            fItem20.Image = alternate ? Properties.Resources.Icon19Alt : Properties.Resources.Icon19;
            fItem21.Image = alternate ? Properties.Resources.Icon20Alt : Properties.Resources.Icon20;
            fItem22.Image = alternate ? Properties.Resources.Icon21Alt : Properties.Resources.Icon21;
            fItem23.Image = alternate ? Properties.Resources.Icon22Alt : Properties.Resources.Icon22;
            fItem24.Image = alternate ? Properties.Resources.Icon23Alt : Properties.Resources.Icon23;
            fItem25.Image = alternate ? Properties.Resources.Icon24Alt : Properties.Resources.Icon24;
            fItem26.Image = alternate ? Properties.Resources.Icon25Alt : Properties.Resources.Icon25;
            fItem27.Image = alternate ? Properties.Resources.Icon01Alt : Properties.Resources.Icon01;
            fItem28.Image = alternate ? Properties.Resources.Icon02Alt : Properties.Resources.Icon02;
            fItem29.Image = alternate ? Properties.Resources.Icon26Alt : Properties.Resources.Icon26;
            fItem30.Image = alternate ? Properties.Resources.Icon27Alt : Properties.Resources.Icon27;
            fItem31.Image = alternate ? Properties.Resources.Icon28Alt : Properties.Resources.Icon28;
            fItem32.Image = alternate ? Properties.Resources.Icon29Alt : Properties.Resources.Icon29;
            fItem33.Image = alternate ? Properties.Resources.Icon26Alt : Properties.Resources.Icon26;
            fItem34.Image = alternate ? Properties.Resources.Icon30Alt : Properties.Resources.Icon30;
            fItem35.Image = alternate ? Properties.Resources.Icon31Alt : Properties.Resources.Icon31;
            fItem36.Image = alternate ? Properties.Resources.Icon32Alt : Properties.Resources.Icon32;
            fItem37.Image = alternate ? Properties.Resources.Icon33Alt : Properties.Resources.Icon33;
            fItem38.Image = alternate ? Properties.Resources.Icon34Alt : Properties.Resources.Icon34;
            fItem39.Image = alternate ? Properties.Resources.Icon35Alt : Properties.Resources.Icon35;
            fItem40.Image = alternate ? Properties.Resources.Icon36Alt : Properties.Resources.Icon36;
            fItem41.Image = alternate ? Properties.Resources.Icon37Alt : Properties.Resources.Icon37;
            fItem42.Image = alternate ? Properties.Resources.Icon02Alt : Properties.Resources.Icon02;
            fItem43.Image = alternate ? Properties.Resources.Icon38Alt : Properties.Resources.Icon38;
            fItem44.Image = alternate ? Properties.Resources.Icon03Alt : Properties.Resources.Icon03;
            fItem45.Image = alternate ? Properties.Resources.Icon04Alt : Properties.Resources.Icon04;

            // Subscribers run after the built-in controls and icons are restyled but before the
            // panel and tab menus copy their images, so a handler that changes a DockTab image
            // sees that image carried into those menus below.
            if (OnColorUpdate != null)
                OnColorUpdate();

            // Entries tagged with a DockTab take the tab's current image; entries without such a
            // tag keep their image.
            foreach (ToolStripItem item in fMenuPanels.DropDownItems)
            {
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;

                if (menuItem != null)
                {
                    DockTab tab = menuItem.Tag as DockTab;

                    if (tab != null)
                        menuItem.Image = tab.Image;
                }
            }

            foreach (ToolStripItem item in fMenuTabs.DropDownItems)
            {
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;

                if (menuItem != null)
                {
                    DockTab tab = menuItem.Tag as DockTab;

                    if (tab != null)
                        menuItem.Image = tab.Image;
                }
            }

            // Repaints only once the control is initialized; before that the new colors are just
            // stored on the controls.
            if (fInitialized)
                Refresh();
        }

        /// <summary>
        /// Resets the fields of the active document's AcroForm inside one transaction, then
        /// refreshes all views; returns quietly when no document is active or the document has no
        /// form.
        /// </summary>
        public void ResetForm()
        {
            Document document = ActiveDocument;

            if (document == null)
                return;

            AcroForm form = document.DocCatalog.AcroForm;

            if (form == null)
                return;

            try
            {
                // TransactionEnd sits in finally so the transaction is closed even when ResetAll
                // throws; in that case the exception propagates and RefreshAllViews is not
                // reached.
                document.TransactionStart(Properties.Resources.ResetFormTransaction, DocTransRebuildEnum.Document, null);
                form.ResetAll();
            }
            finally
            {
                document.TransactionEnd();
            }

            // Does nothing while IsUpdating is true or the control is closing.
            RefreshAllViews();
        }

        public void GoToPage()
        {
            // Modal dialog owned by this control; ShowDialog blocks until the user closes it.
            DialogGoToPage dialog = new DialogGoToPage(this);
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// Shows a modal error dialog; called from another thread, it re-enters itself on the UI
        /// thread through Invoke, which blocks the caller until the dialog has been closed.
        /// </summary>
        public void DoErrorMessage(string pMsg)
        {
            if (InvokeRequired)
            {
                Invoke(new StringHandler(DoErrorMessage), new object[] { pMsg });
                return;
            }

            DialogMessage dialog = new DialogMessage(this, DialogMessage.DialogMessageEnum.Err, pMsg);
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// Same as the one-argument form with a help link handed to the dialog; the
        /// StringHelpHandler delegate type makes the re-invocation bind to this overload.
        /// </summary>
        public void DoErrorMessage(string pMsg, string pHelpURL)
        {
            if (InvokeRequired)
            {
                Invoke(new StringHelpHandler(DoErrorMessage), new object[] { pMsg, pHelpURL });
                return;
            }

            DialogMessage dialog = new DialogMessage(this, DialogMessage.DialogMessageEnum.Err, pMsg, pHelpURL);
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// Warning variant of the same pattern: marshals to the UI thread, shows the dialog modally
        /// and disposes it once ShowDialog returns.
        /// </summary>
        public void DoWarningMessage(string pMsg)
        {
            if (InvokeRequired)
            {
                Invoke(new StringHandler(DoWarningMessage), new object[] { pMsg });
                return;
            }

            DialogMessage dialog = new DialogMessage(this, DialogMessage.DialogMessageEnum.Warn, pMsg);
            dialog.ShowDialog(this);
            dialog.Dispose();
        }

        public void DoWarningMessage(string pMsg, string pHelpURL)
        {
            if (InvokeRequired)
            {
                Invoke(new StringHelpHandler(DoWarningMessage), new object[] { pMsg, pHelpURL });
                return;
            }

            DialogMessage dialog = new DialogMessage(this, DialogMessage.DialogMessageEnum.Warn, pMsg, pHelpURL);
            dialog.ShowDialog(this);
            dialog.Dispose();
        }

        /// <summary>
        /// Informational message with the same thread handling and disposal as DoWarningMessage.
        /// </summary>
        public void DoMessage(string pMsg)
        {
            if (InvokeRequired)
            {
                Invoke(new StringHandler(DoMessage), new object[] { pMsg });
                return;
            }

            DialogMessage dialog = new DialogMessage(this, DialogMessage.DialogMessageEnum.Msg, pMsg);
            dialog.ShowDialog(this);
            dialog.Dispose();
        }

        #endregion

        #region internal

        /// <summary>
        /// Subscribers are notified first and PrepareViewSwitch runs afterwards.
        /// </summary>
        internal void RaiseBeforeViewSwitch(ViewManager pView)
        {
            if (fClosing)
                return;

            if (OnBeforeViewSwitch != null)
                OnBeforeViewSwitch(pView);

            PrepareViewSwitch();
        }

        /// <summary>
        /// After the switch, subscribers run before UpdateControls.
        /// </summary>
        internal void RaiseViewSwitch(ViewManager pView)
        {
            if (fClosing)
                return;

            if (OnViewSwitch != null)
                OnViewSwitch(pView);

            UpdateControls();
        }

        internal void RaiseBeforeDocumentTabSwitch(ADocumentTab pOldTab, ADocumentTab pNewTab)
        {
            if (fClosing)
                return;

            if (OnBeforeDocumentTabSwitch != null)
                OnBeforeDocumentTabSwitch(pOldTab, pNewTab);
        }

        internal void RaiseBeforeDocumentTabPageSwitch(ADocumentTab pTab)
        {
            if (fClosing)
                return;

            if (OnBeforeDocumentTabPageSwitch != null)
                OnBeforeDocumentTabPageSwitch(pTab);
        }

        /// <summary>
        /// Opposite order from the view switch: PrepareDocumentTabSwitch runs before subscribers
        /// are notified, and UpdateControls runs last.
        /// </summary>
        internal void RaiseDocumentTabSwitch(ADocumentTab pTab)
        {
            if (fClosing)
                return;

            PrepareDocumentTabSwitch();

            if (OnDocumentTabSwitch != null)
                OnDocumentTabSwitch(pTab);

            UpdateControls();
        }

        internal void RaiseDocumentTabPageSwitch()
        {
            if (fClosing)
                return;

            // Reports the active tab of ActiveViewManager, which therefore must be non-null
            // whenever a handler is attached.
            if (OnDocumentTabPageSwitch != null)
                OnDocumentTabPageSwitch(ActiveViewManager.ActiveTab);
        }

        /// <summary>
        /// Called from another thread, the event delegate is run on the UI thread through Invoke,
        /// and the return keeps it from also running on the calling thread, so handlers run exactly
        /// once.
        /// </summary>
        internal void RaiseDocumentTabPageSwitch(ADocumentTab pTab)
        {
            if (fClosing)
                return;

            if (OnDocumentTabPageSwitch != null)
            {
                if (InvokeRequired)
                {
                    Invoke(OnDocumentTabPageSwitch, new object[] { pTab });
                    return;
                }

                OnDocumentTabPageSwitch(pTab);
            }
        }

        /// <summary>
        /// UpdateControls runs while the tab is still open, right after subscribers were told it is
        /// about to close.
        /// </summary>
        internal void RaiseBeforeDocumentTabClose(ADocumentTab pTab)
        {
            if (fClosing)
                return;

            if (OnBeforeDocumentTabClose != null)
                OnBeforeDocumentTabClose(pTab);

            UpdateControls();
        }

        internal void RaiseDocumentTabClosed(ADocumentTab pTab)
        {
            if (fClosing)
                return;

            if (OnDocumentTabClosed != null)
                OnDocumentTabClosed(pTab);
        }

        /// <summary>
        /// Skipped during an update batch as well as on close, so changes made between BeginUpdate
        /// and EndUpdate do not refresh the view over and over.
        /// </summary>
        internal void RaiseViewRefresh(ViewManager pView)
        {
            if (fClosing || IsUpdating)
                return;

            if (OnViewRefresh != null)
                OnViewRefresh(pView);

            UpdateControls();
        }

        /// <summary>
        /// Raises OnViewRefresh directly for each view manager, then runs UpdateControls a single
        /// time, unlike RaiseViewRefresh which updates controls per call.
        /// </summary>
        internal void RefreshAllViews()
        {
            if (fClosing || IsUpdating)
                return;

            if (OnViewRefresh != null)
            {
                foreach (ViewManager view in fWorkspace.DocumentManager)
                    OnViewRefresh(view);
            }

            UpdateControls();
        }

        /// <summary>
        /// Refreshes only views whose active tab is a PDFDocumentTab showing pDocument; other tab
        /// types fail the cast and never match. Each match goes through RaiseViewRefresh, so
        /// UpdateControls runs once per matching view and once more at the end: two views on
        /// pDocument give three calls.
        /// </summary>
        internal void RefreshViews(Document pDocument)
        {
            if (fClosing || pDocument == null || IsUpdating)
                return;

            if (OnViewRefresh != null)
            {
                foreach (ViewManager view in fWorkspace.DocumentManager)
                {
                    PDFDocumentTab tab = view.ActiveTab as PDFDocumentTab;

                    if (tab != null && tab.Document == pDocument)
                        RaiseViewRefresh(view);
                }
            }

            UpdateControls();
        }

        internal void RaiseDocumentViewRefresh(ViewManager pView, List<PageView> pPageViews)
        {
            if (fClosing)
                return;

            if (OnDocumentViewRefresh != null)
                OnDocumentViewRefresh(pView, pPageViews);
        }

        internal void RaiseThumbnailsUpdated(List<Page> pPages)
        {
            if (fClosing)
                return;

            if (OnThumbnailsUpdated != null)
                OnThumbnailsUpdated(pPages);
        }

        internal void RaiseSearchResultsUpdated(List<Page> pPages)
        {
            if (fClosing)
                return;

            if (OnSearchResultsUpdated != null)
                OnSearchResultsUpdated(pPages);
        }

        /// <summary>
        /// Annotation changes also run UpdateControls, whereas the page-view, thumbnail and
        /// search-result raisers above only forward to subscribers.
        /// </summary>
        internal void RaiseAnnotationsChanged(List<Annotation> pAnnotations)
        {
            if (fClosing)
                return;

            if (OnAnnotationsChanged != null)
                OnAnnotationsChanged(pAnnotations);

            UpdateControls();
        }

        internal void RaiseAnnotationChanged(Annotation pAnnotation)
        {
            if (fClosing)
                return;

            if (OnAnnotationChanged != null)
                OnAnnotationChanged(pAnnotation);

            UpdateControls();
        }

        internal void RaiseStatusChanged()
        {
            if (fClosing)
                return;

            if (OnStatusChanged != null)
                OnStatusChanged();
        }

        /// <summary>
        /// True between a BeginUpdate and its matching EndUpdate; with nested pairs it stays true
        /// until the outermost EndUpdate.
        /// </summary>
        internal bool IsUpdating
        {
            get { return fUpdateCount > 0; }
        }

        /// <summary>
        /// Counts nesting so only the outermost call raises OnBeginUpdate: two nested calls take
        /// the count to 1 and then 2, and the event fires only at 1. Ignored while closing.
        /// </summary>
        internal void BeginUpdate()
        {
            if (fClosing)
                return;

            fUpdateCount++;

            if (fUpdateCount == 1 && OnBeginUpdate != null)
                OnBeginUpdate();
        }

        /// <summary>
        /// Decrements the nesting count; when it reaches zero or below, the deferred UpdateControls
        /// runs and OnEndUpdate fires. With the count going 2, 1, 0, only the last call does this.
        /// Ignored while closing.
        /// </summary>
        internal void EndUpdate()
        {
            if (fClosing)
                return;

            fUpdateCount--;

            if (fUpdateCount <= 0)
            {
                UpdateControls();

                if (OnEndUpdate != null)
                    OnEndUpdate();
            }
        }

        #endregion
    }
}
