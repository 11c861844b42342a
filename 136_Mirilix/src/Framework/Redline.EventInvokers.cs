using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.Preferences.Panels;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Edit;
using Mirilix.Framework.View.Input.Get;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Framework.View.Input.Tablet;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util;
using Mirilix.Core.Utilities.MediaFoundation;

namespace Mirilix.Framework
{
    public partial class Redline : Mirilix.Windows.IShowMessage
    {
        #region Redline R&R

        /// <summary>
        /// A flag that will prevent rendering if true. If a manual
        /// redraw is requested, the flag will not prevent rendering. 
        /// Toggle this flag to prevent rendering when performing a 
        /// lengthy operation that would otherwise redraw excessively.
        /// </summary>
        public bool Suspended
        {
            // Refresh is suspended while the nesting counter is above zero. Each DoSuspendRefresh
            // must be paired with one DoResumeRefresh, or the count never returns to zero.
            get { return mStateCount > 0; }
        }

        /// <summary>
        /// Signal widgets that wish to know when refreshing is suspended.
        /// </summary>
        public void DoSuspendRefresh()
        {
            // Once DoClose has set the closing flag, suspend calls are ignored. The counter then
            // stays where it was, so a resume after close does not undo a suspend made before it.
            if (_bClosing)
            {
                return;
            }
            // This is a nesting counter, not a flag. Nested suspends stack up, and only the
            // outermost pair signals the change.
            mStateCount++;
            // Listeners are told only on the transition from 0 to 1. With three nested suspends
            // (counts 1, 2, 3), they are signalled once.
            if (mStateCount == 1 && egm != null)
            {
                egm();
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when refreshing is resumed.
        /// </summary>
        public void DoResumeRefresh()
        {
            if (_bClosing)
            {
                return;
            }
            // The counter is not clamped. An unmatched resume drives it negative, and a later
            // suspend then goes from -1 to 0 without signalling.
            mStateCount--;
            // This uses <= rather than == so that a count pushed below zero still refreshes.
            // However, every resume at or below zero refreshes and signals again.
            if (mStateCount <= 0)
            {
                RefreshDisplay();
                if (egn != null)
                {
                    egn();
                }
            }
        }
        #endregion

        #region Event Invokers
        /// <summary>
        /// Stops the refresh timer and signals widgets that wish to know about it.
        /// </summary>
        /// <param name="pAbort">Marks the timer as aborted</param>
        internal void StopRefreshTimer(bool pAbort)
        {
            try
            {
                if (pAbort)
                {
                    // The aborted mark is set before the timer stops. Code reading it afterwards
                    // can then tell a cancelled wait from a normal tick.
                    mTimerFlag = true;
                }
                // The timer is stopped whether or not pAbort is set. The aborted flag only adds
                // information; it does not decide the stop.
                mTimer.Stop();
                if (egl != null)
                {
                    egl();
                }
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
        }

        /// <summary>
        /// Restarts the refresh timer, so widgets are told the drawing is idle 250 ms after the last call.
        /// </summary>
        /// <param name="pUnlock">Clears the aborted mark; while it is set the timer is not started</param>
        internal void StartRefreshTimer(bool pUnlock)
        {
            try
            {
                if (pUnlock)
                {
                    mTimerFlag = false;
                }
                if (mTimerFlag)
                {
                    return;
                }
                mTimer.Stop();
                mTimer.Start();
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
        }

        /// <summary>
        /// Tick of the refresh timer.
        /// </summary>
        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer is stopped first so each start produces a single tick, making the
                // timer act as a one-shot delay.
                mTimer.Stop();
                if (egk != null)
                {
                    egk();
                }
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when Redline has been loaded.
        /// </summary>
        public void DoLoad()
        {
            UpdateBaseScale();
            mInitialized = true;
            if (eev != null)
            {
                eev();
            }
            // BeginInvoke queues the delayed messages behind the load work already on the UI
            // thread. They run after DoLoad returns, not inside the load listeners.
            GetInvoker().BeginInvoke(new Handler(ExecuteDelayedMessages));
        }

        /// <summary>
        /// Runs the messages that were held back until the main window existed.
        /// </summary>
        private void ExecuteDelayedMessages()
        {
            // The queued items are executed in the order they were added. The list is not cleared
            // here.
            foreach (MessageDelayItem steItem in mMessageDelayItems)
            {
                // Each item calls the original Do*Message method again. If the window handle is
                // still not valid, that call adds the item to the same list again while it is
                // being enumerated.
                steItem.Execute();
            }
        }

        /// <summary>
        ///   Signal widgets that wish to know when one of the color buttons is updated.
        /// </summary>
        public void DoColorUpdate()
        {
            if (eey != null)
            {
                eey();
            }
        }

        /// <summary>
        ///   Signal widgets that wish to know when a document view is refreshed.
        /// </summary>
        public void DoViewRefresh(Mirilix.Framework.View.DocumentView pDocumentView)
        {
            // Refresh requests made while suspended are dropped, not queued. The final
            // DoResumeRefresh is what repaints the display.
            if (_bClosing || this.Suspended == true)
            {
                return;
            }
            IMainThreadInvoker te = GetInvoker();
            if (te.InvokeRequired == true)
            {
                // This uses a blocking Invoke, so the calling thread waits until listeners have
                // run on the UI thread.
                te.Invoke(new HandlerDocumentView(DoViewRefresh), pDocumentView);
                return;
            }
            if (eez != null)
            {
                eez(pDocumentView);
            }
            // Selection is cleared only after listeners have seen the view, so they can still read
            // the selection that is being discarded.
            pDocumentView.DocumentCanvas.Refresh(true);
            this.RefreshDisplay();
        }

        /// <summary>
        /// Signal widgets that wish to know when a document view is refreshed.
        /// </summary>
        public void DoViewRefresh()
        {
            if (_bClosing || this.Suspended == true)
            {
                return;
            }
            IMainThreadInvoker te = GetInvoker();
            if (te.InvokeRequired == true)
            {
                te.Invoke(new Handler(DoViewRefresh));
                return;
            }
            // When no listener is attached, views keep their selection and only the display is
            // refreshed.
            if (eez != null)
            {
                foreach (Mirilix.Framework.View.DocumentView temp in _container.DocumentViews)
                {
                    eez(temp);
                    temp.DocumentCanvas.Refresh(true);
                }
            }
            this.RefreshDisplay();
        }

        /// <summary>
        /// Refreshes every document view: the flags' refresh is DoViewRefresh's full one of each view.
        /// </summary>
        public void DoViewRefreshAllViews(Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags pFlags = Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.All)
        {
            DoViewRefresh();
        }

        /// <summary>
        /// Signal widgets that wish to know when a document view is refreshed.
        /// </summary>
        public void DoViewRefresh(Document pDocument)
        {
            // A null document makes the call a no-op, including the display refresh.
            if (_bClosing || pDocument == null || this.Suspended == true)
            {
                return;
            }
            IMainThreadInvoker te = GetInvoker();
            if (te.InvokeRequired == true)
            {
                te.Invoke(new HandlerDocument(DoViewRefresh), pDocument);
                return;
            }
            if (eez != null)
            {
                foreach (Mirilix.Framework.View.DocumentView temp in _container.DocumentViews)
                {
                    Mirilix.Framework.View.DocumentContext tempDocContext = temp.DocumentContext;
                    // Views without a context, and views of other documents, are skipped. Only
                    // views showing pDocument have their selection cleared.
                    if (tempDocContext == null || tempDocContext.Document != pDocument)
                    {
                        continue;
                    }
                    eez(temp);
                    temp.DocumentCanvas.Refresh(true);
                }
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Refreshes the views of one document: the flags' refresh is DoViewRefresh's full one of those views.
        /// </summary>
        public void DoViewRefresh(Document pDocument, Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags pFlags)
        {
            DoViewRefresh(pDocument);
        }

        /// <summary>
        /// Signal widgets that wish to know when a document view is about to be left.
        /// </summary>
        public void DoBeforeViewSwitch(DocumentView pOldDocumentView)
        {
            if (_bClosing)
            {
                return;
            }
            if (efa != null)
            {
                efa(pOldDocumentView);
            }
            // The active annotation is reset after listeners run, so they still see it on the view
            // being left.
            this.ResetActiveAnnotation();
        }

        /// <summary>
        /// Signal widgets that wish to know when a document view is switched to.
        /// </summary>
        public void DoViewSwitch(Mirilix.Framework.View.DocumentView pDocumentView)
        {
            if (_bClosing)
            {
                return;
            }
            if (efb != null)
            {
                efb(pDocumentView);
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Signal widgets that wish to know when Redline's active document context is about to change to a new document context
        /// </summary>
        /// <param name="pOldDocumentContext">The document context that will be deactivated</param>
        /// <param name="pNewDocumentContext">The document context that will be activated</param>
        public void DoBeforeDocumentContextSwitch(Mirilix.Framework.View.DocumentContext pOldDocumentContext, Mirilix.Framework.View.DocumentContext pNewDocumentContext)
        {
            if (_bClosing)
            {
                return;
            }
            if (eff != null)
            {
                eff(pOldDocumentContext, pNewDocumentContext);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when Redline's active document context is about to change to a new document context Establishes discrete set of behavioral changes that will be executed  for all handlers listening for this event.
        /// </summary>
        /// <param name="pNewDocumentContext">The document context that will be activated</param>
        internal void DoBeforeDocumentContextSwitch(Mirilix.Framework.View.DocumentContext pNewDocumentContext)
        {
            if (_bClosing)
            {
                return;
            }
            if (efk != null)
            {
                efk(pNewDocumentContext);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when a new document context is about to be changed to.
        /// </summary>
        /// <param name="pDocumentContext">The document context that will be activated</param>
        internal void DoDocumentContextChanging(Mirilix.Framework.View.DocumentContext pDocumentContext)
        {
            if (efc != null)
            {
                efc(pDocumentContext);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when a document context has finished drawing.
        /// </summary>
        /// <param name="pDocumentContext">The document context that has settled</param>
        internal void DoDocumentContextSettled(Mirilix.Framework.View.DocumentContext pDocumentContext)
        {
            if (_bClosing)
            {
                return;
            }
            IMainThreadInvoker te = GetInvoker();
            if (te.InvokeRequired == true)
            {
                te.BeginInvoke(new HandlerDocumentContext(DoDocumentContextSettled), pDocumentContext);
                return;
            }
            if (efo != null)
            {
                efo(pDocumentContext);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when Redline's active document context has been changed.
        /// </summary>
        /// <param name="pDocumentContext">The new document context that is now active.</param>
        public void DoDocumentContextSwitch(Mirilix.Framework.View.DocumentContext pDocumentContext)
        {
            if (_bClosing)
            {
                return;
            }
            if (efg != null)
            {
                efg(pDocumentContext);
            }
            // A null context is passed on to listeners but is not activated. The display still
            // refreshes.
            if (pDocumentContext != null)
            {
                Document document = pDocumentContext.Document;
                document.Activate();
            }
            this.RefreshDisplay();
        }

        /// <summary>
        /// Signal the widgets that wish to know when new document contexts are created.
        /// </summary>
        /// <param name="pDocumentContext">The new document context</param>
        /// <param name="pActive">Is the new document context the active document context?</param>
        public void DoDocumentContextOpened(Mirilix.Framework.View.DocumentContext pDocumentContext, bool pActive)
        {
            if (efh != null)
            {
                efh(pDocumentContext, pActive);
            }
        }

        /// <summary>
        /// Signal the widgets that wish to know when document is still closing but close is about to happen and the last chance for writing the MRU changes has come
        /// </summary>
        internal void DoBeforeDocumentContextHaveClosed(Mirilix.Framework.View.DocumentContext pDocumentContext)
        {
            if (_bClosing)
            {
                return;
            }
            // This uses BeginInvoke rather than Invoke, so a caller on another thread does not
            // wait for the listeners to finish.
            IMainThreadInvoker te = GetInvoker();
            if (te.InvokeRequired == true)
            {
                te.BeginInvoke(new Mirilix.Framework.View.HandlerDocumentContext(DoBeforeDocumentContextHaveClosed), pDocumentContext);
                return;
            }
            if (efo != null)
            {
                efo(pDocumentContext);
            }
        }

        /// <summary>
        /// Signal the widgets that wish to know when a document context's page, view or scale
        /// changed (OnDocumentContextUpdate).
        /// </summary>
        internal void OnPageContextChanged(Mirilix.Framework.View.DocumentContext pDocumentContext, bool pFollowing)
        {
            if (!_bClosing && efp != null)
            {
                efp(pDocumentContext, pFollowing);
            }
        }

        /// <summary>
        /// Signal the widgets that wish to know before the active page of a document context
        /// changes (OnBeforeDocumentContextPageSwitch).
        /// </summary>
        internal void OnPageActiveChanging(Mirilix.Framework.View.DocumentContext pDocumentContext)
        {
            if (!_bClosing && efk != null)
            {
                efk(pDocumentContext);
            }
        }

        /// <summary>
        /// Signal the widgets that wish to know when the active page of a document context
        /// changed (OnDocumentContextPageSwitch).
        /// </summary>
        internal void OnPageActiveChanged(Mirilix.Framework.View.DocumentContext pDocumentContext)
        {
            if (!_bClosing && efl != null)
            {
                efl(pDocumentContext);
            }
        }

        /// <summary>
        /// Signal the widgets that wish to know when the active page changed (OnDocumentContextPageSwitch), for the
        /// active document context: after a job that changed the pages of the open documents.
        /// </summary>
        public void DoDocumentContextPageSwitch()
        {
            OnPageActiveChanged(this.ActiveDocumentContext);
        }

        /// <summary>
        /// Signal the widgets that wish to know when the selected markups changed (OnAnnotationsSwitch).
        /// </summary>
        internal void OnSelectionAnnotationsChanged(List<Annotation> pAnnotations)
        {
            if (!_bClosing && efz != null)
            {
                efz(pAnnotations);
            }
        }

        /// <summary>
        /// Signals the selected markups of the given document again (OnAnnotationsSwitch) when it is the
        /// active one, so the widgets that follow them refresh after the selection changed kind (an ink
        /// markup broken apart into several).
        /// </summary>
        public void HandleSubtypesSelected(Document pDocument)
        {
            Mirilix.Framework.View.DocumentContext dctx = FindDocumentContext(pDocument);
            if (dctx != null && dctx == this.ActiveDocumentContext)
            {
                OnSelectionAnnotationsChanged(dctx.ActiveAnnotations);
            }
        }

        /// <summary>
        /// Signal the widgets that wish to know when the focused markup changed (OnFocusedAnnotationSwitch).
        /// </summary>
        internal void OnFocusAnnotationChanged(Annotation pAnnotation)
        {
            if (!_bClosing && ega != null)
            {
                ega(pAnnotation);
            }
        }

        /// <summary>
        /// Signal the widgets that wish to know when the selected 3D content changed (OnAnnotation3DSwitch).
        /// </summary>
        internal void OnSelection3DChanged()
        {
            if (!_bClosing && egc != null)
            {
                egc();
            }
        }

        /// <summary>
        /// Signal the widgets that wish to know when a document context is minimized.
        /// </summary>
        internal void DoDocumentContextMinimize(Mirilix.Framework.View.DocumentContext pDocumentContext, bool pMinimize)
        {
            if (_bClosing)
            {
                return;
            }
            if (efp != null)
            {
                efp(pDocumentContext, pMinimize);
            }
        }

        /// <summary>
        ///   Signal the widgets that wish to know when a package document should be displayed
        /// </summary>
        /// <param name="pPackage">the package to be displayed</param>
        public void DoPackageDocumentSwitch(PackageDocument pPackage)
        {
            if (_bClosing)
            {
                return;
            }
            if (efi != null)
            {
                efi(pPackage);
            }
        }
        /// <summary>
        ///   Signal the widgets that wish to know when a package document is being closed
        /// </summary>
        /// <param name="pPackage">the package about to be closed</param>
        public void DoBeforePackageDocumentClose(PackageDocument pPackage)
        {
            if (_bClosing)
            {
                return;
            }
            if (efj != null)
            {
                efj(pPackage);
            }
        }

        /// <summary>
        /// Signal widget that wish to know when the active document context is about to closed.
        /// </summary>
        internal void DoBeforeActiveDocumentContextClose()
        {
            if (_bClosing)
            {
                return;
            }
            if (efl != null)
            {
                efl(ActiveDocumentContext);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when a document context is about to be closed.
        /// </summary>
        /// <param name="pDocumentContext">The document context that is being closed.</param>
        internal void DoBeforeDocumentContextClosing(Mirilix.Framework.View.DocumentContext pDocumentContext)
        {
            if (_bClosing)
            {
                return;
            }
            if (efl != null)
            {
                // This asks _container for the invoker, unlike the other methods here, which call
                // GetInvoker on this instance.
                IMainThreadInvoker te = _container.GetInvoker();
                if (te.InvokeRequired == true)
                {
                    // The multicast delegate itself is marshalled. Every listener runs on the UI
                    // thread while the caller blocks.
                    te.Invoke(efl, pDocumentContext);
                    return;
                }
                efl(pDocumentContext);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when a document context is about to be closed.
        /// </summary>
        /// <param name="pDocumentContext">The document context that is being closed.</param>
        /// <param name="pRefreshDisplay">Whether to refresh the display afterwards.</param>
        public void DoBeforeDocumentContextClose(Mirilix.Framework.View.DocumentContext pDocumentContext, bool pRefreshDisplay)
        {
            if (_bClosing)
            {
                return;
            }
            if (efm != null)
            {
                efm(pDocumentContext);
            }
            if (pRefreshDisplay)
            {
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when a document context has been closed.
        /// </summary>
        /// <param name="pDocumentContext">The document context that has been closed.</param>
        public void DoDocumentContextClosed(Mirilix.Framework.View.DocumentContext pDocumentContext)
        {
            if (_bClosing)
            {
                return;
            }
            if (efn != null)
            {
                efn(pDocumentContext);
            }
        }

        /// <summary>
        /// Event raised on closing Redline. Gives handler chance to block redline exiting
        /// </summary>
        public bool DoOnBeforeCheckClosingDocuments()
        {
            // Every listener receives the same args object. Any of them setting Cancel stops the
            // exit, and with no listeners the exit is always allowed.
            if (ego != null)
            {
                DradeZa.EventArgsCheckClosing ea = new DradeZa.EventArgsCheckClosing();
                ego(ea);
                return !ea.Cancel;
            }
            return true;
        }

        /// <summary>
        ///   Signal widgets that wish to know when Redline is about to close.
        /// </summary>
        public void DoClose(bool pSavePreferences)
        {
            try
            {
                // The closing flag is set first. From here on, most Do* signals return at once, so
                // listeners are not notified about documents that are being torn down.
                _bClosing = true;
                Core.FloatingLicenseRelease();
                Mirilix.Framework.View.DocumentContext temp = ActiveDocumentContext;
                if (temp != null)
                {
                    // Drawing on the active page is aborted before documents close, so rendering
                    // does not keep running on a page that is about to go away.
                    temp.ActivePage.AbortDrawing(true);
                }
                if (eew != null)
                {
                    eew();
                }
                // Archived documents are closed only when no open document belongs to the DMS. A
                // single DMS document keeps them all open.
                bool closearchived = true;
                foreach (Document doc in _documents)
                {
                    if (doc.DMSDocument != null)
                    {
                        closearchived = false;
                        break;
                    }
                }
                _documents.CloseAll(false, closearchived);
                if (eex != null)
                {
                    eex();
                }
                SecurityHandlerFileOpen.Destruct();
                JavaScriptGlobalManager.Shutdown();

                if (pSavePreferences)
                {
                    Core.PreferenceManager.Save();
                }
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
            // The camera log handler is removed and the log ended outside the try block. Both
            // therefore run even when the shutdown steps above throw.
            MFCamera.LogMessage -= MFCamera_LogMessage;
            PDFUtil.Report.EndLog();
        }

        /// <summary>
        /// camera log message handler 
        /// </summary>
        /// <param name="msg"></param>
        void MFCamera_LogMessage(string msg)
        {
            DradeZa.Util.PDFUtil.Report.MsgSilent("MFCamera", msg);
        }

        /// <summary>
        /// Signal the widgets that wish to know when a preference panel list is going to be updated with new panels
        /// </summary>
        internal void DoPreferencePanelListAdd(List<APreferencePanel> pAvailablePreferencePanels)
        {
            if (egp != null)
            {
                egp(pAvailablePreferencePanels);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when the document structure (sequences, flags, actions) has changed.
        /// </summary>
        public void DoDocumentStructureChanged()
        {
            if (_bClosing)
            {
                return;
            }

            if (egi != null)
            {
                egi();
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when the document metadata has changed.
        /// </summary>
        internal void DoDocumentMetadataChanged(Document pDocument)
        {
            if (_bClosing)
            {
                return;
            }

            if (egj != null)
            {
                egj(pDocument);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when page set is opened.
        /// </summary>
        public void DoPageSetOpened(PageSetBEXFile pPageSetBEXFile)
        {
            if (efs != null)
            {
                efs(pPageSetBEXFile);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when selected pages are changed.
        /// </summary>
        public void DoSelectedPagesUpdate()
        {
            if (efq != null)
            {
                efq();
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when page set is updated.
        /// </summary>
        public void DoPageSetUpdate(PageSetBEXFile pPageSetBEXFile)
        {
            if (eft != null)
            {
                eft(pPageSetBEXFile);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when page set is saved.
        /// </summary>
        public void DoPageSetSaved(PageSetBEXFile pPageSetBEXFile)
        {
            if (efu != null)
            {
                efu(pPageSetBEXFile);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when page set is closed.
        /// </summary>
        public void DoPageSetClosed(PageSetBEXFile pPageSetBEXFile)
        {
            if (efv != null)
            {
                efv(pPageSetBEXFile);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when page set is batch matched.
        /// </summary>
        public void DoPageSetBatchMatch(PageSetBEXFile pPageSetBEXFile)
        {
            if (efw != null)
            {
                efw(pPageSetBEXFile);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when page set is from an overlay.
        /// </summary>
        public void DoPageSetOverlayPages(PageSetBEXFile pPageSetBEXFile)
        {
            if (efx != null)
            {
                efx(pPageSetBEXFile);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when Refreshing Studio panel is needed
        /// </summary>
        public void DoRefreshStudioPanel()
        {
            if (efr != null)
            {
                efr();
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when a document's annotations have been loaded.
        /// </summary>
        /// <param name="pDocument"></param>
        public void DoAnnotationsLoaded(Document pDocument)
        {
            if (efy != null)
            {
                // This is queued with BeginInvoke even on the UI thread, so move listeners run
                // later and never inside the move itself. Unlike its neighbours, it is not skipped
                // while closing.
                GetInvoker().BeginInvoke(efy, pDocument);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when an annotation was selected
        /// </summary>
        internal void DoAnnotationSelect(List<DradeZa.Annotations.Annotation> pAnnotations)
        {
            if (_bClosing)
            {
                return;
            }

            if (efz != null)
            {
                efz(pAnnotations);
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Signal widgets that wish to know when an annotation has been created by not saved
        /// </summary>
        internal void DoAnnotationCreateDontSave(DradeZa.Annotations.Annotation pAnnotation)
        {
            if (_bClosing)
            {
                return;
            }

            if (ega != null)
            {
                ega(pAnnotation);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when an annotation has been modified.
        /// </summary>
        internal void DoAnnotationModified(DradeZa.Annotations.Annotation pAnnotation)
        {
            if (_bClosing)
            {
                return;
            }

            if (egb != null)
            {
                egb(pAnnotation);
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Signal widgets that wish to know when an annotation has been placed in 3d.
        /// </summary>
        internal void DoAnnotationPlacedIn3DView()
        {
            if (_bClosing)
            {
                return;
            }
            if (egc != null)
            {
                egc();
            }

        }

        /// <summary>
        /// Signal widgets that wish to know when 3D parts have been selected.
        /// </summary>
        internal void DoPart3DSelected(SceneNode pPart, List<SceneNode> pParts)
        {
            if (_bClosing)
            {
                return;
            }
            if (egd != null)
            {
                egd(pPart, pParts);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when a document's custom markup columns changed
        /// (OnDocumentCustomColumnsUpdated).
        /// </summary>
        public void DoDocumentCustomColumnsUpdated(Document pDocument)
        {
            if (egs != null)
            {
                egs(pDocument);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when a document is dirty.
        /// </summary>
        internal void DoDocumentDirty(Document pDocument)
        {
            if (egs != null)
            {
                egs(pDocument);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when a cross section value is set.
        /// </summary>
        internal void DoCrossSectionValueSet(SectionPlane.CrossSectionValueID pValueID, float pValue)
        {
            if (OnAnnotation3DUpdateCrossSectionValues != null)
            {
                OnAnnotation3DUpdateCrossSectionValues(pValueID, pValue);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know when full screen is toggled.
        /// </summary>
        public void DoFullScreenToggle(bool pFullScreen)
        {
            // The property is set before listeners run, so they can read the new FullScreen state.
            FullScreen = pFullScreen;
            if (egg != null)
            {
                egg(pFullScreen);
            }
        }

        /// <summary>
        /// Signal widgets that wish to know the initial full screen status.
        /// </summary>
        public void DoFullScreenInitialLoad(bool pFullScreen)
        {
            FullScreen = pFullScreen;
            if (egh != null)
            {
                egh(pFullScreen);
            }
        }

        #endregion

        /// <summary>
        ///   Dialog Message handler (for unit testing)
        /// </summary>
        public event HandlerErrMessage InterceptDialogMessages
        {
            add
            {
                HandlerErrMessage current;
                // This is a lock-free add. The combine is retried until no other thread has
                // replaced the delegate between the read and the swap.
                do
                {
                    current = mErrMessageHandler;
                }
                while (Interlocked.CompareExchange(ref mErrMessageHandler, (HandlerErrMessage)Delegate.Combine(current, value), current) != current);
            }
            remove
            {
                HandlerErrMessage current;
                // This is the same compare-and-swap loop as add. Removing a handler that was never
                // added leaves the delegate unchanged.
                do
                {
                    current = mErrMessageHandler;
                }
                while (Interlocked.CompareExchange(ref mErrMessageHandler, (HandlerErrMessage)Delegate.Remove(current, value), current) != current);
            }
        }

        /// <summary>
        /// This holds a message call made before the main window had a valid handle. Execute
        /// replays it later with the same arguments.
        /// </summary>
        private class MessageDelayItem
        {
            private Delegate _Method;
            private object[] _Args;
            public MessageDelayItem(Delegate pMethod, params object[] pArgs)
            {
                _Method = pMethod;
                _Args = pArgs;
            }
            public object Execute()
            {
                // DynamicInvoke uses late binding. A mismatch between the argument count or types
                // and the delegate shows up only at replay time.
                return _Method.DynamicInvoke(_Args);
            }
        }

        /// <summary>
        /// A part of a source document that is split into its own file.
        /// </summary>
        public class SplitItem
        {
            private Document _SourceDocument;
            private ADMSFolder _DMSFolder;
            private string _FileName;
            private List<int> _Pages;

            public SplitItem(Document pSourceDocument, ADMSFolder pDMSFolder, string pFileName, List<int> pPages)
            {
                SourceDocument = pSourceDocument;
                DMSFolder = pDMSFolder;
                FileName = pFileName;
                Pages = pPages;
            }

            public Document SourceDocument
            {
                get { return _SourceDocument; }
                private set { _SourceDocument = value; }
            }

            public ADMSFolder DMSFolder
            {
                get { return _DMSFolder; }
                private set { _DMSFolder = value; }
            }

            public string FileName
            {
                get { return _FileName; }
                private set { _FileName = value; }
            }

            public List<int> Pages
            {
                get { return _Pages; }
                private set { _Pages = value; }
            }
        }

        public void DoErrorMessage(string pMsg)
        {
            DoErrorMessage(pMsg, this.ParentWindow);
        }

        public void DoErrorMessage(string pMsg, IWin32Window pParentWindow)
        {
            IMainThreadInvoker te = GetInvoker();

            // The check is made on the shared instance _core, not on this. Messages are held back
            // until the main window exists and are replayed after DoLoad.
            if (!_core.ParentWindowHasValidHandle)
            {
                // The held item re-enters the single-argument overload. At replay it uses the
                // current ParentWindow, not the pParentWindow that was passed in.
                mMessageDelayItems.Add(new MessageDelayItem(
                                                            new HandlerString(DoErrorMessage), pMsg));
                return;
            }

            if (te.InvokeRequired == true)
            {
                // When marshalling to the UI thread, the single-argument overload is called, so
                // pParentWindow is replaced by ParentWindow here as well.
                te.Invoke(new HandlerString(DoErrorMessage), pMsg);
                return;
            }

            // When an interceptor is attached, no dialog is shown. The interceptor receives the
            // kind and the text only.
            if (mErrMessageHandler != null)
            {
                mErrMessageHandler(DialogMessage.DialogMessageEnum.Err, pMsg);
            }
            else
            {
                DialogMessage msg = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg);
                msg.ShowDialog(pParentWindow);
            }
        }

        public void DoErrorMessage(string pMsg, string pHelpURL)
        {
            IMainThreadInvoker te = GetInvoker();

            if (!_core.ParentWindowHasValidHandle)
            {
                mMessageDelayItems.Add(new MessageDelayItem(
                                                            new HandlerStringString(DoErrorMessage), pMsg, pHelpURL));
                return;
            }

            if (te.InvokeRequired == true)
            {
                te.Invoke(new HandlerStringString(DoErrorMessage), pMsg, pHelpURL);
                return;
            }

            if (mErrMessageHandler != null)
            {
                // The help address is not passed to the interceptor; only the dialog receives it.
                mErrMessageHandler(DialogMessage.DialogMessageEnum.Err, pMsg);
            }
            else
            {
                DialogMessage msg = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg, pHelpURL);
                msg.ShowDialog(this.ParentWindow);
            }
        }

        /// <summary>
        /// static void for displaying an error message to the user.  Static version so you don't need an instance of Redline (other than the static one)
        /// </summary>
        /// <param name="pMsg"></param>
        /// <param name="pHelpURL"></param>
        /// <param name="pBeginInvoke">whether to use an invoke to the ui thread. Should almost certainly not use this</param>
        public static void DoErrorMessageStatic(string pMsg, string pHelpURL, bool pBeginInvoke = false)
        {
            // The message is always logged first, even when no instance exists yet and nothing is
            // shown.
            DradeZa.Util.PDFUtil.Report.Err(pMsg);

            if (_core != null)
            {
                IWin32Window parentWindow = _core.ParentWindow;

                IMainThreadInvoker te = _core.GetInvoker();

                // The handle is tested directly here rather than through
                // ParentWindowHasValidHandle. A held message is replayed through the instance
                // overload, not the static one.
                if (parentWindow.Handle == System.IntPtr.Zero)
                {
                    _core.mMessageDelayItems.Add(new MessageDelayItem(
                                                                                new HandlerStringString(_core.DoErrorMessage), pMsg, pHelpURL));
                    return;
                }

                if (te.InvokeRequired == true)
                {
                    if (pBeginInvoke)
                    {
                        // BeginInvoke returns at once, so the caller does not wait for the dialog
                        // to close.
                        te.BeginInvoke(new Action<string, string, bool>(DoErrorMessageStatic), pMsg, pHelpURL, pBeginInvoke);
                    }
                    else
                    {
                        te.Invoke(new Action<string, string, bool>(DoErrorMessageStatic), pMsg, pHelpURL, pBeginInvoke);
                    }

                    return;
                }

                // This uses the interceptor on Core. With no Core or no interceptor, the dialog is
                // shown.
                if (Core != null && Core.mErrMessageHandler != null)
                {
                    Core.mErrMessageHandler(DialogMessage.DialogMessageEnum.Err, pMsg);
                }
                else
                {
                    DialogMessage msg = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg, pHelpURL);
                    msg.ShowDialog(parentWindow);
                }
            }
        }

        public void DoWarningMessage(string pMsg)
        {
            IMainThreadInvoker te = GetInvoker();

            if (!_core.ParentWindowHasValidHandle)
            {
                mMessageDelayItems.Add(new MessageDelayItem(
                                                            new HandlerString(DoWarningMessage), pMsg));
                return;
            }

            if (te.InvokeRequired == true)
            {
                te.Invoke(new HandlerString(DoWarningMessage), pMsg);
                return;
            }

            if (mErrMessageHandler != null)
            {
                mErrMessageHandler(DialogMessage.DialogMessageEnum.Warn, pMsg);
            }
            else
            {
                DialogMessage msg = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, pMsg);
                msg.ShowDialog(this.ParentWindow);
                msg.Dispose();
            }
        }

        public void DoWarningMessage(string pMsg, string pHelpURL)
        {
            IMainThreadInvoker te = GetInvoker();

            if (!_core.ParentWindowHasValidHandle)
            {
                mMessageDelayItems.Add(new MessageDelayItem(
                                                            new HandlerStringString(DoWarningMessage), pMsg, pHelpURL));
                return;
            }

            if (te.InvokeRequired == true)
            {
                te.Invoke(new HandlerStringString(DoWarningMessage), pMsg, pHelpURL);
                return;
            }

            if (mErrMessageHandler != null)
            {
                mErrMessageHandler(DialogMessage.DialogMessageEnum.Warn, pMsg);
            }
            else
            {
                DialogMessage msg = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, pMsg, pHelpURL);
                msg.ShowDialog(this.ParentWindow);
                msg.Dispose();
            }
        }

        public void DoMessage(string pMsg)
        {
            IMainThreadInvoker te = GetInvoker();

            if (!_core.ParentWindowHasValidHandle)
            {
                mMessageDelayItems.Add(new MessageDelayItem(
                                                            new HandlerString(DoMessage), pMsg));
                return;
            }

            if (te.InvokeRequired == true)
            {
                te.Invoke(new HandlerString(DoMessage), pMsg);
                return;
            }

            if (mErrMessageHandler != null)
            {
                mErrMessageHandler(DialogMessage.DialogMessageEnum.Msg, pMsg);
            }
            else
            {
                DialogMessage msg = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, pMsg);
                msg.ShowDialog(this.ParentWindow);
                msg.Dispose();
            }
        }

        public static void DoMessageDebug(string pMsg)
        {
            PDFUtil.Report.MsgSilent(pMsg);
        }

        internal static void DoMessageDebug(string pCategory, string pMsg)
        {
            PDFUtil.Report.MsgSilent(pCategory, pMsg);
        }

        public void DoAction(System.Action pAction)
        {
            IMainThreadInvoker te = GetInvoker();

            if (!_core.ParentWindowHasValidHandle)
            {
                // This is replayed with no arguments once the window exists. Until then, the
                // action has not run when DoAction returns.
                mMessageDelayItems.Add(new MessageDelayItem(pAction, null));
                return;
            }

            if (te.InvokeRequired == true)
            {
                    // The action runs on the UI thread and the caller blocks until it completes.
                    te.Invoke(pAction);
                    return;
            }
            pAction.Invoke();
        }

        public void TransactionCancelAndRebuildDocEvent(DradeZa.Document pDocument)
        {
            IMainThreadInvoker te = GetInvoker();
            if (te.InvokeRequired == true)
            {
                te.Invoke(new HandlerDocument(TransactionCancelAndRebuildDocEvent), pDocument);
                return;
            }

            // The order matters: cancel the transaction, rebuild from what remains, then clear the
            // dirty flag. Clearing it before the rebuild would let the rebuild mark the document
            // dirty again.
            pDocument.TransactionCancel(true);
            DoDocumentRebuild(pDocument, string.Empty);
            pDocument.DoDirtyUpdate(false);
        }

        /// <summary>
        /// Invoke document event for document structure updates (sequences, flags, actions)
        /// </summary>
        /// <param name="pDocument"></param>
        internal void DocumentStructureChanged(DradeZa.Document pDocument)
        {
            pDocument.DocumentInfo.ReloadList();
            DoDocumentStructureChanged();
        }

        internal void DocumentMetadataChanged(DradeZa.Document pDocument)
        {
            foreach (Page po in pDocument.DocCatalog.Pages)
            {
                po.RebuildSpaces();
            }
            DoDocumentMetadataChanged(pDocument);
        }

        /// <summary>
        /// Document external changes that has been done to the document that invoke dirty change
        /// </summary>
        /// <param name="pDocument"></param>
        /// <param name="reloadFilterString">Filters to include for the external changes, may be empty</param>
        internal void DoDocumentRebuild(DradeZa.Document pDocument, string reloadFilterString)
        {
            // Documents that have no open context are not rebuilt and raise no events.
            DocumentContext drTemp = FindDocumentContext(pDocument);
            if (drTemp == null)
            {
                return;
            }
            DradeZa.Annotations.Annotation anActiveAnnotation = drTemp.ActiveAnnotation;
            string szActiveAnnotationName = null;
            if (anActiveAnnotation != null)
            {
                // The active annotation is kept by name, because the rebuild replaces annotation
                // objects and the old reference would no longer match.
                szActiveAnnotationName = anActiveAnnotation.NameID;
            }

            // Listeners are told before the rebuild and again after it, so they can drop
            // references to objects that are about to be replaced.
            if (efd != null)
            {
                efd();
            }

            pDocument.Rebuild();

            if (ege != null)
            {
                ege();
            }

            // The active and focused annotations are cleared before the refresh so the refresh
            // does not use the stale objects. The annotation is then reselected by name. A null
            // name comes from having no active annotation.
            drTemp.ActiveAnnotation = null;
            drTemp.ClearFocusedAnnotation();
            this.RefreshDocument();
            drTemp.SelectAnnotationByName(szActiveAnnotationName);
            if (egf != null)
            {
                egf(pDocument, reloadFilterString);
            }

            if (efe != null)
            {
                efe(pDocument, reloadFilterString);
            }
        }

        /// <summary>
        /// Only rebuild annotation that is dirty ignoring the Content.
        /// </summary>
        /// <param name="pDocument"></param>
        internal void DocumentAnnotationsChanged(Document pDocument, string reloadFilterString)
        {
            DocumentContext drTemp = FindDocumentContext(pDocument);
            if (drTemp == null)
            {
                return;
            }
            DradeZa.Annotations.Annotation anActiveAnnotation = drTemp.ActiveAnnotation;
            string szActiveAnnotationName = null;
            if (anActiveAnnotation != null)
            {
                szActiveAnnotationName = anActiveAnnotation.NameID;
            }
            // If they're dirty, we reload them all
            DocumentFlagsChanged(pDocument);
            pDocument.DocCatalog.ReloadSequences();
            pDocument.DocCatalog.ReloadActions();
            pDocument.DocCatalog.ReloadStatus();
            pDocument.Annotations.Rebuild(false, reloadFilterString);
            if (ege != null)
            {
                ege();
            }
            drTemp.ActiveAnnotation = null;
            drTemp.ClearFocusedAnnotation();
            drTemp.SelectAnnotationByName(szActiveAnnotationName);
            if (egf != null)
            {
                egf(pDocument, reloadFilterString);
            }
            // This assumes a tab registered as Markups of type DockTabMarkup. Otherwise the cast
            // gives null, and the next line throws.
            DockTabMarkup tabMarkup = Core.DockTabs["Markups"] as DockTabMarkup;
            tabMarkup.RebuildMarkupList(drTemp);
        }

        /// <summary>
        /// Reloads the document flags and updates the undo/redo tool tips of all views.
        /// </summary>
        /// <param name="pDocument"></param>
        internal void DocumentFlagsChanged(Document pDocument)
        {
            pDocument.DocCatalog.ReloadFlags();
            foreach (DocumentView dv in DocumentViews)
            {
                dv.UpdateFlagsView();
            }
        }

        private static AInteraction CreateZoomRectangle(string pName)
        {
            return new ZoomRectangle(pName);
        }

        private static AInteraction CreateEditFormTextFieldRichTextContent(string pName)
        {
            return new EditFormTextFieldRichTextContent(pName);
        }

        private static AInteraction CreateEditFormComboBoxFieldContent(string pName)
        {
            return new EditFormComboBoxFieldContent(pName);
        }

        private static AInteraction CreateEditFormListBoxFieldContent(string pName)
        {
            return new EditFormListBoxFieldContent(pName);
        }

        private static AInteraction CreateGetPDFColor(string pName)
        {
            return new GetPDFColor(pName);
        }

        private static AInteraction CreateGetPDFPoints(string pName)
        {
            return new GetPDFPoints(pName);
        }

        private static AInteraction CreateGetPDFRectangle(string pName)
        {
            return new GetPDFRectangle(pName);
        }

        /// <summary>
        /// The boolean selects the extended mode of SelectMulti; the Extended factory below passes
        /// true.
        /// </summary>
        private static AInteraction CreateSelectMulti(string pName)
        {
            return new SelectMulti(pName, false);
        }

        private static AInteraction CreateSelectMultiExtended(string pName)
        {
            return new SelectMulti(pName, true);
        }

        private static AInteraction CreateSelectRectangle(string pName)
        {
            return new SelectRectangle(pName, false, false);
        }

        private static AInteraction CreateSelectRegion(string pName)
        {
            return new SelectRegion(pName);
        }

        private static AInteraction CreateSelectSnapshot(string pName)
        {
            return new SelectSnapshot(pName);
        }

        private static AInteraction CreateSelectText(string pName)
        {
            return new SelectText(pName);
        }

        private static AInteraction CreateSelectView3DControl(string pName)
        {
            return new SelectView3DControl(pName);
        }

        private static AInteraction CreateZoomTablet(string pName)
        {
            return new ZoomTablet(pName);
        }
    }
}
