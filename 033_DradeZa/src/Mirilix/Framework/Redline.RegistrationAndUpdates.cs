/*
 * Handles registration, licensing and update notifications for Redline, plus the events it raises
 * to the rest of the program. Registration calls go to the shared sRegStein object, mostly while
 * holding a lock on it. The last answer is kept in mIsRegistered, so IsRegistered can reply
 * without asking again. A restartable update timer raises UpdateTimerElapsed, or UpdateForced when
 * forced. Many Do* helpers raise one event and return early once DoClose sets mClosing, and
 * several first move onto the parent control's UI thread. Error messages raised before the parent
 * control has a window handle are queued in mDelayedMessages and replayed after DoLoad.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.JavaScript;
using Mirilix.Utilities.Admin;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.User;
using Mirilix.Framework.JavaScript;
using Mirilix.Framework.Dialogs;
using Mirilix.Registration;
using Mirilix.Framework.Support.Undo;
using Mirilix.Framework.Support.PageMan;
using Mirilix.Framework.Support.AutoComplete;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.Support.Preferences;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Framework.Support.DialogShowAgain;
using Mirilix.Framework.Support.SpellCheck;
using Mirilix.Framework.Support.Security;
using Mirilix.Framework.Support;
using Mirilix.Framework.Dialogs.Preferences.Panels;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View.BB3D.SectionPlane;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Framework.Dock;
using Mirilix.Framework.DMS;
using Mirilix.Properties;

namespace Mirilix.Framework
{
    /// <summary>
    /// Redline instance, holding all values that can be instance safe
    /// </summary>
    public partial class Redline
    {
        /// <summary>
        /// This is used to set the actual size of the text displayed for some text elements that require
        /// that the size of the text for annotations should be at a scale relative to the Application. 
        /// (ex. Stamps, DynamicFormFields) Instead of using the factor provided by the system for the
        /// Application's scale factor, we use a percentage factor that is based on our specific resolution preference
        /// where a resolution of 72 is equal to the system scale factoro or 100%.
        /// If the Resolution preference is above 72, we create a custom scale factor that will scale up the text.
        /// </summary>
        private void UpdateBaseScale()
        {
            // The Resolution preference picks the text scale. Below 50 the system factors are
            // copied unchanged. Otherwise both axes get the same factor, resolution / 72, so 72
            // gives 1.0, 96 gives about 1.333 and 144 gives 2.0.
            float resolution = DradeZa.PreferenceKeg.Resolution;

            //Use system scale factor
            if (resolution < 50f)
            {
                // X and Y are copied separately here, so they can differ in this branch, while the
                // custom branch always gives both axes one value.
                BaseScaleX = SystemBaseScaleX;
                BaseScaleY = SystemBaseScaleY;
            }
            else
            {
                //We'll create a custom scale using the Resolution preference
                BaseScaleY = BaseScaleX = (resolution / 72f);
                // Records that BaseScaleX and BaseScaleY now hold the preference-based factor
                // rather than the system one.
                mCustomBaseScale = true;
            }
        }


        /// <summary>
        /// Gets the product's version number, in a string format
        /// </summary>
        /// <returns></returns>
        public string GetVersionNumber()
        {
            // Returns the stored field and does not ask sRegStein, unlike the warning dialogs
            // below, which read a version number per product code from sRegStein.
            return mVersionNumber;
        }

        /// <summary>
        /// Gets the serial number associated with the current product code. The returned serial number is only valid if the registration
        /// manager thinks the user is properly registered.
        /// </summary>
        /// <returns>The serial number for the product code associated with this Redline object, if the user is registered for that code, or null if not registered for that product code: they are not registered.</returns>
        public string GetSerialNumber()
        {
            // Locking sRegStein makes registration queries take turns across threads, including
            // RegistrationWarningThreadProc, which runs on its own thread.
            lock (sRegStein)
            {
                int[] productCodes = mProduct.ProductCodes;
                EnumLicenseStatus status;
                // FindBestCode starts from the first product code and chooses among all of them,
                // reporting a status through the out parameter. ProductCodes must hold at least
                // one entry, or indexing element 0 throws.
                int num = sRegStein.FindBestCode(productCodes[0], productCodes, out status);
                string result;
                // A serial number is returned only when the best code was found with status OK and
                // that code is registered. Any other status, or an unregistered code, gives null.
                if (status == EnumLicenseStatus.OK && sRegStein.IsRegistered(num))
                {
                    result = sRegStein.GetSerialNumber(num);
                }
                else
                {
                    result = null;
                }
                return result;
            }
        }

        /// <summary>
        /// Get product codes
        /// </summary>
        internal int[] ProductCodes
        {
            get
            {
                return mProduct.ProductCodes;
            }
        }

        /// <summary>
        /// Shows the Registration form.
        /// </summary>
        public bool ShowRegistration()
        {
            // Passes false for pForceDisplay, so sRegStein decides from the registration state
            // whether the dialog appears.
            return ShowRegistration(false);
        }

        /// <summary>
        /// Shows the Registration form.
        /// </summary>
        /// <param name="pForceDisplay">Indicates whether the registration dialog should display even if they are registered</param>
        public bool ShowRegistration(bool pForceDisplay)
        {
            lock (sRegStein)
            {
                int[] productCodes = mProduct.ProductCodes;
                // The second argument is always false here, and the result of ShowInProcess is
                // returned unchanged.
                bool result = sRegStein.ShowInProcess(mProduct.ParentControl, false, productCodes, pForceDisplay);
                // After the dialog closes, the cached flag is recomputed from all product codes,
                // so IsRegistered reflects anything changed in the dialog.
                mIsRegistered = new bool?(sRegStein.IsRegistered(productCodes));
                return result;
            }
        }

        /// <summary>
        /// Shows the Registration form to register a specific Product code
        /// </summary>
        /// <param name="pForceDisplay">Indicates whether the registration dialog should display even if they are registered</param>
        /// <param name="pProductCode"> Product code to register, use "ProductTypes" class for enum values</param>
        public bool ShowRegistration(bool pForceDisplay, int pProductCode)
        {
            lock (sRegStein)
            {
                // The single code is wrapped in a one-element array because ShowInProcess and
                // IsRegistered take arrays here.
                int[] array = new int[]
                {
                    pProductCode
                };
                bool result = sRegStein.ShowInProcess(mProduct.ParentControl, false, array, pForceDisplay);
                // The cache is recomputed from this one code only. Until another call recomputes
                // it, IsRegistered answers for pProductCode rather than for the full product code
                // list.
                mIsRegistered = new bool?(sRegStein.IsRegistered(array));
                return result;
            }
        }

        /// <summary>
        /// Unregisters the best-matching product code and then refreshes the cached flag. When the
        /// lookup status is not OK, nothing is attempted and the method returns true; otherwise it
        /// returns the result of sRegStein.Unregister.
        /// </summary>
        public bool Unregister()
        {
            lock (sRegStein)
            {
                int[] productCodes = mProduct.ProductCodes;
                bool flag = true;
                EnumLicenseStatus status;
                int num = sRegStein.FindBestCode(productCodes[0], productCodes, out status);
                if (status == EnumLicenseStatus.OK)
                {
                    flag = sRegStein.Unregister(mProduct.ParentControl, num, true);
                }
                // Recomputed whether or not anything was unregistered, so the cache matches
                // sRegStein after every call.
                mIsRegistered = new bool?(sRegStein.IsRegistered(productCodes));
                return flag;
            }
        }

        /// <summary>
        /// Verify that the components in the current redline are registered.  
        /// </summary>
        public bool ProcessIsRegistered()
        {
            lock (sRegStein)
            {
                // Unlike IsRegistered, both ProcessIsRegistered overloads ask sRegStein on every
                // call and neither read nor update mIsRegistered.
                return sRegStein.ProcessIsRegistered(mProduct.ProductCodes);
            }
        }

        /// <summary>
        /// Verify that the components in the current redline are registered.  
        /// </summary>
        public bool ProcessIsRegistered(int pProductCode)
        {
            lock (sRegStein)
            {
                return sRegStein.ProcessIsRegistered(pProductCode);
            }
        }

        /// <summary>
        /// Static check that needs no instance. Any status other than Not_Applicable counts as
        /// existing, so a Trial status returns true just as OK does.
        /// </summary>
        public static bool LicenseExists(int pProductCode)
        {
            lock (sRegStein)
            {
                return sRegStein.LicenseExists(pProductCode) != EnumLicenseStatus.Not_Applicable;
            }
        }

        /// <summary>
        /// Retrieves the current registration status.
        /// </summary>
        public bool IsRegistered()
        {
            // mIsRegistered is a nullable cache: null means not yet computed, and the lock is
            // taken only for that first query. Later calls return the stored value until
            // ShowRegistration or Unregister replaces it.
            if (mIsRegistered == null)
            {
                lock (sRegStein)
                {
                    mIsRegistered = new bool?(sRegStein.IsRegistered(mProduct.ProductCodes));
                }
            }
            return mIsRegistered.Value;
        }

        /// <summary>
        /// Returns sBestCode, the code that RegistrationWarningThreadProc uses for its trial and
        /// feature checks.
        /// </summary>
        public static int BestCode
        {
            get
            {
                return sBestCode;
            }
        }

        /// <summary>
        /// Pings the server and warns the end user if the trial has expired.
        /// </summary>
        public void DisplayRegistrationWarnings()
        {
            // The check runs off the UI thread so the server ping does not block it. Because
            // IsBackground is false, the process does not exit while this thread is still running.
            new Thread(new ThreadStart(RegistrationWarningThreadProc)) { IsBackground = false, Name = "Registration Warning Thread" }.Start();
        }

        private void RegistrationWarningThreadProc()
        {
            // Product codes are read before the lock is taken; the property only forwards
            // mProduct.ProductCodes.
            int[] productCodes = ProductCodes;
            lock (sRegStein)
            {
                // When there is no serial number for the product codes and the best code is not
                // registered in-process, the trial warning is shown. Otherwise the server is
                // pinged, so exactly one of the two happens.
                if (string.IsNullOrEmpty(sRegStein.GetSerialNumber(productCodes)) && !sRegStein.ProcessIsRegistered(sBestCode))
                {
                    // Control.Invoke blocks this worker until the dialog on the UI thread returns.
                    // The lock on sRegStein stays held meanwhile, so other callers that lock it
                    // wait for the user.
                    Core.ParentControl.Invoke(new HandlerInt(ShowTrialExpiredWarning), sBestCode);
                }
                else
                {
                    sRegStein.Ping(productCodes);
                }

                // Runs separately from the first check: the warning appears when the best code is
                // not 370 and a license for code 370 has Trial status.
                if (sBestCode != 370 && sRegStein.LicenseExists(370) == EnumLicenseStatus.Trial)
                {
                    Core.ParentControl.Invoke(new HandlerInt(ShowExtremeFeaturesMissingWarning), sBestCode);
                }
            }
        }

        /// <summary>
        /// Containers in Reader mode never see this warning. The key passed to
        /// DialogShowAgainManager is "Reg" followed by the version number of the given code, so
        /// each version gets its own key.
        /// </summary>
        private void ShowTrialExpiredWarning(int pCodeType)
        {
            if (!Container.Reader)
            {
                DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK,
                    DialogMessage.DialogMessageEnum.Warn,
                    null,
                    Core.Container.Title,
                    Resources.WarnStrTrialHasExpired,
                        "Reg" + sRegStein.GetVersionNumber(pCodeType),
                        true);
            }
        }

        /// <summary>
        /// Follows the same pattern as the trial warning but uses the key prefix "RegEXtreme", so
        /// the two warnings have separate keys even for the same version.
        /// </summary>
        private void ShowExtremeFeaturesMissingWarning(int pCodeType)
        {
            if (!Container.Reader)
            {
                DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK,
                        DialogMessage.DialogMessageEnum.Warn,
                        null,
                        Core.Container.Title, 
                        Resources.WarnStrExtremeFeaturesMissing, 
                        "RegEXtreme" + sRegStein.GetVersionNumber(pCodeType),
                        true);
            }
        }

        /// <summary>
        /// Manages the Tabs and the overall DockTab objects
        /// </summary>
        public ADockTabs DockTabs
        {
            get
            {
                return mDockTabs;
            }
        }

        /// <summary>
        /// Asynchonous manager of InputEvents such as Keyboard and Mouse actions
        /// </summary>
        public InputManager InputManager
        {
            get
            {
                return mInputManager;
            }
        }

        /// <summary>
        /// Manager of FeatureRestrictor objects
        /// </summary>
        public FeatureManager FeatureManager
        {
            get
            {
                return mFeatureManager;
            }
        }

        public AutoCompleteManager AutoCompleteManager
        {
            get
            {
                return mAutoCompleteManager;
            }
        }

        public DigitalIDManager DigitalIDManager
        {
            get
            {
                return mDigitalIDManager;
            }
        }

        public DMSManager DMSManager
        {
            get
            {
                return mDMSManager;
            }
        }

        public PageManager PageManager
        {
            get
            {
                return mPageManager;
            }
        }

        public TextManager TextManager
        {
            get
            {
                return mTextManager;
            }
        }

        internal JavaScriptManager JavaScriptManager
        {
            get
            {
                return mJavaScriptManager;
            }
        }

        public PreferenceManager PreferenceManager
        {
            get
            {
                return mPreferenceManager;
            }
        }

        public PreferenceKegManager PreferenceKegManager
        {
            get
            {
                return mPreferenceKegManager;
            }
        }

        public RichTextManager RichTextManager
        {
            get
            {
                return mRichTextManager;
            }
        }

        public UndoManager UndoManager
        {
            get
            {
                return mUndoManager;
            }
        }

        public AnnotationManager AnnotationManager
        {
            get
            {
                return mAnnotationManager;
            }
        }

        public SpellManager SpellManager
        {
            get
            {
                return mSpellManager;
            }
        }

        public BatchAnnotationManager BatchAnnotationManager
        {
            get
            {
                return mBatchAnnotationManager;
            }
        }

        public UnitsManager UnitsManager
        {
            get
            {
                return mUnitsManager;
            }
        }

        public DialogShowAgainManager DialogShowAgainManager
        {
            get
            {
                return mDialogShowAgainManager;
            }
        }

        /// <summary>
        /// A Document instance used for temporary operations.
        /// </summary>
        public Document TempDocument
        {
            get
            {
                return mTempDocument;
            }
        }

        /// <summary>
        /// The Document's first and only page of TempDocument.
        /// </summary>
        public Page TempPage
        {
            get
            {
                // Indexes page 0 directly, so mTempDocument must exist and have at least one page.
                return mTempDocument.DocCatalog.Pages[0];
            }
        }

        /// <summary>
        /// Gives a single-item view of mTempAnnotations. The getter returns the first entry, or
        /// null when the list is empty. The setter empties the list and stores the value as its
        /// only entry, or leaves the list empty when the value is null.
        /// </summary>
        public Annotation TempAnnotation
        {
            get
            {
                if (mTempAnnotations.Count > 0)
                {
                    return mTempAnnotations[0];
                }
                return null;
            }
            set
            {
                // Clear empties the list object itself, so a caller that got the list from
                // TempAnnotations sees the change.
                mTempAnnotations.Clear();
                if (value != null)
                {
                    mTempAnnotations.Add(value);
                }
            }
        }

        /// <summary>
        /// Annotation list for Cuts and Copies. Intention is that clients update it before pasting as
        /// appropriate.
        /// </summary>
        public List<Annotation> TempAnnotations
        {
            get
            {
                return mTempAnnotations;
            }
            set
            {
                // Replaces the list reference with the given object, so TempAnnotation then reads
                // and writes the caller's list.
                mTempAnnotations = value;
            }
        }

        /// <summary>
        /// Asks whether to attach logs, then gives AdminSubManager the product name, version and
        /// serial number of the best code to prepare a support email. Yes attaches zipped logs and
        /// Cancel stops without sending. Any other result, such as No, sends without logs. Any
        /// exception thrown inside ends the method with nothing shown to the user.
        /// </summary>
        public void ContactTechnicalSupport()
        {
            try
            {
                int[] productCodes = ProductCodes;
                bool flag = false;
                DialogQuestion dialogQuestion = new DialogQuestion();
                string pTitle = Resources.StrTitleAskAttachLogsSupport;
                string pQuestion = Resources.StrAskAttachLogsSupport;
                // Yes_No_Cancel gives three outcomes, and only Cancel ends the method before the
                // email step.
                dialogQuestion.SetupQuestion(pTitle, pQuestion, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
                DialogResult dialogResult = dialogQuestion.ShowDialog();
                if (dialogResult == DialogResult.Yes)
                {
                    flag = true;
                }
                else if (dialogResult == DialogResult.Cancel)
                {
                    return;
                }
                lock (sRegStein)
                {
                    // This FindBestCode overload reports no status, so the name, version and
                    // serial number are looked up for whatever code it returns, registered or not.
                    int pCodeType = sRegStein.FindBestCode(productCodes[0], productCodes);
                    // The product name is stored in num and passed as the product-name argument of
                    // PopulateAndSendSupportEmail.
                    string num = sRegStein.GetProductName(pCodeType);
                    string versionNumber = sRegStein.GetVersionNumber(pCodeType);
                    string versionSerialNumber = sRegStein.GetSerialNumber(pCodeType);
                    // Built with null; this instance is used only for the zip and email calls
                    // below.
                    AdminSubManager adminSubManager = new AdminSubManager(null);
                    if (flag)
                    {
                        // The zip call receives whether Edition is EXTREME, and its string result
                        // is passed on as the attachment argument.
                        string text = adminSubManager.ZipLogFiles(Edition == EditionEnum.EXTREME);
                        // The parent control's handle serves as the owner window; the final true
                        // goes with the attached logs.
                        adminSubManager.PopulateAndSendSupportEmail(Core.ParentControl.Handle, text, num, versionNumber, versionSerialNumber, true);
                    }
                    else
                    {
                        // Without logs, null replaces the attachment and false is passed as the
                        // last argument.
                        adminSubManager.PopulateAndSendSupportEmail(Core.ParentControl.Handle, null, num, versionNumber, versionSerialNumber, false);
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows the About dialog only when InputManager reports that it reset to the default
        /// interaction; otherwise nothing happens. The lock is held for the whole modal dialog,
        /// which receives sRegStein itself.
        /// </summary>
        public void About()
        {
            if (Core.InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                lock (sRegStein)
                {
                    DialogAbout dialogAbout = new DialogAbout(sRegStein, mProduct.ProductCodes, true);
                    dialogAbout.ShowDialog(mProduct.ParentControl);
                }
            }
        }

        /// <summary>
        /// Restarts the update countdown from zero. Stopping before starting resets the interval,
        /// so repeated calls keep pushing the tick back and a burst of changes leads to one tick.
        /// Passing true first lifts a block set by ForceUpdate(true); while the block is set, calls
        /// with false do nothing.
        /// </summary>
        internal void RestartUpdateTimer(bool pResetRepeat)
        {
            try
            {
                if (pResetRepeat)
                {
                    mUpdateTimerBlocked = false;
                }
                if (mUpdateTimerBlocked)
                {
                    return;
                }
                mUpdateTimer.Stop();
                mUpdateTimer.Start();
            }
            catch (Exception pException)
            {
                // Errors are reported and not rethrown, so a failure to restart the timer never
                // reaches the caller.
                PDFUtil.Report.Err(pException);
            }
        }

        /// <summary>
        /// Raises UpdateForced at once instead of waiting for the tick. The timer is stopped first
        /// so that a pending tick does not also fire. Passing true also sets mUpdateTimerBlocked,
        /// and later RestartUpdateTimer(false) calls are ignored until RestartUpdateTimer(true).
        /// </summary>
        internal void ForceUpdate(bool pResetRepeat)
        {
            try
            {
                if (pResetRepeat)
                {
                    mUpdateTimerBlocked = true;
                }
                mUpdateTimer.Stop();
                UpdateForced?.Invoke();
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
            }
        }

        /// <summary>
        /// The timer is stopped first, so each restart gives at most one UpdateTimerElapsed.
        /// Exceptions from handlers are reported rather than passed back to the timer.
        /// </summary>
        private void UpdateTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                mUpdateTimer.Stop();
                if (UpdateTimerElapsed != null)
                {
                    UpdateTimerElapsed();
                }
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
            }
        }

        #region public TransactionCancel

        /// <summary>
        /// Reset the Document to the way it was before the transaction was started.
        /// This method can be called to cancel the document changes: that is, restore the document
        /// to what it was before the current undoable transaction was started. If this method is not
        /// called, and the document is changed, the redline will save the state of the
        /// transaction in case the user wants to undo their changes. If the Document is not changed,
        /// the redline will not save the state of the transaction. Normal Updates to
        /// Annotations which do not change the Annotations do not count as document changes for this
        /// purpose. For instance, selecting or moving the focus to an Annotation, or deselecting it
        /// afterwards are not considered document changes, and no transaction needs to be cancelled.
        /// However, operations which rearrange Annotations (such as moving the z order) need to cancel
        /// the transaction if the operation does not change anything within the Document, because the
        /// rearrangement has changed the Annotations and Flags which need to be saved.
        /// </summary>
        public void TransactionCancelAndRebuildDocEvent(Document pDocument)
        {
            // When called off the UI thread, the method calls itself again through the blocking
            // Invoke. On the UI thread it cancels the transaction, rebuilds through Core with an
            // empty filter, then calls DoDirtyUpdate(false). Cancelling comes first so the rebuild
            // sees the restored document.
            if (Core.ParentControl.InvokeRequired)
            {
                Core.ParentControl.Invoke(new HandlerDocument(TransactionCancelAndRebuildDocEvent), pDocument);
            }
            else
            {
                pDocument.TransactionCancel(true);
                Core.RebuildDocument(pDocument, string.Empty);
                pDocument.DoDirtyUpdate(false);
            }
        }

        internal void ReloadDocumentInfo(Document pDocument)
        {
            // The list is reloaded before notifying, so DocumentInfoUpdate handlers read fresh
            // data; DoDocumentInfoUpdate drops the event while closing.
            pDocument.DocumentInfo.ReloadList();
            Core.DoDocumentInfoUpdate();
        }

        internal void ReloadPageSetup(Document pDocument)
        {
            // Resets the setup of every page, then raises one PageSetupUpdate for the whole
            // document rather than one per page.
            foreach (Page page in pDocument.DocCatalog.Pages)
            {
                page.ResetPageSetup();
            }

            //Notify the app that the page Setup has been changed.
            Core.DoPageSetupUpdate(pDocument);
        }
        #endregion


        #region private TransactionCancel

        /// <summary>
        /// Rebuilds the document after its transaction has been cancelled and refreshes the display,
        /// keeping the focus on the previously active annotation.
        /// </summary>
        /// <param name="pDocument">Matching Document</param>
        internal void RebuildDocument(Document pDocument, string pAnnotationFilter)
        {
            // Does nothing when no DocumentContext matches pDocument. Otherwise the NameID of the
            // active annotation is saved before Rebuild. Saving the name rather than the object
            // lets focus be restored afterwards by looking the name up in the rebuilt document.
            DocumentContext documentContext = FindDocumentContext(pDocument);
            if (documentContext != null)
            {
                //Remember the annotation name for focusing it again later.
                Annotation activeAnnotation = documentContext.ActiveAnnotation;
                string lastAnnotationName = null;
                if (activeAnnotation != null)
                {
                    lastAnnotationName = activeAnnotation.NameID;
                }
                //Call rebuild now that the transaction has been cancelled
                pDocument.Rebuild();

                // RebuildComplete fires before the context's active annotation is cleared, so
                // handlers still find the previous one set on the context.
                if (RebuildComplete != null)
                {
                    RebuildComplete();
                }
                //Now clear the focus.
                documentContext.ActiveAnnotation = null;
                // The active and focused annotations are both cleared, so the reselection below
                // starts from no selection.
                documentContext.ClearFocusedAnnotation();
                // RefreshDocument runs between clearing and reselecting, so this refresh draws
                // with no focused annotation.
                RefreshDocument();
                //Now try to focus the last focused annotation
                documentContext.SelectAnnotationByName(lastAnnotationName);
                // AnnotationsRebuilt fires before DocumentRebuilt, and both receive the filter
                // unchanged.
                if (AnnotationsRebuilt != null)
                {
                    AnnotationsRebuilt(pDocument, pAnnotationFilter);
                }
                if (DocumentRebuilt != null)
                {
                    DocumentRebuilt(pDocument, pAnnotationFilter);
                }
            }
        }

        /// <summary>
        /// Rebuilds the annotations of the document matching the filter,
        /// keeping the focus on the previously active annotation.
        /// </summary>
        /// <param name="pDocument">Matching Document</param>
        internal void RebuildDocumentAnnotations(Document pDocument, string pAnnotationFilter)
        {
            // A lighter version of RebuildDocument. It reloads flags, sequences, actions and
            // status in the catalog and rebuilds only the annotations matching pAnnotationFilter.
            // It skips RefreshDocument and DocumentRebuilt, and updates the Markups dock tab
            // instead.
            DocumentContext documentContext = FindDocumentContext(pDocument);
            if (documentContext != null)
            {
                //Remember the annotation name for focusing it again later.
                Annotation activeAnnotation = documentContext.ActiveAnnotation;
                string lastAnnotationName = null;
                if (activeAnnotation != null)
                {
                    lastAnnotationName = activeAnnotation.NameID;
                }

                // Flags, including the flags of every DocumentView, are reloaded before the other
                // catalog reloads and the annotation rebuild.
                ReloadFlags(pDocument);

                pDocument.DocCatalog.ReloadSequences();
                pDocument.DocCatalog.ReloadActions();
                pDocument.DocCatalog.ReloadStatus();

                pDocument.RebuildAnnotations(pAnnotationFilter);
                if (RebuildComplete != null)
                {
                    RebuildComplete();
                }

                documentContext.ActiveAnnotation = null;
                documentContext.ClearFocusedAnnotation();

                // Focus is restored by name in the same way as in RebuildDocument, but no display
                // refresh runs between clearing and reselecting.
                documentContext.SelectAnnotationByName(lastAnnotationName);
                if (AnnotationsRebuilt != null)
                {
                    AnnotationsRebuilt(pDocument, pAnnotationFilter);
                }

                // Update the MarkupsTab with the new Annotation list and reference.
                DockTabMarkup markupsTab = Core.DockTabs["Markups"] as DockTabMarkup;
                // The Markups tab is looked up by its key and cast with as. It must exist and be a
                // DockTabMarkup, or this call throws a NullReferenceException.
                markupsTab.RebuildMarkupList(documentContext);
            }
        }
        #endregion

        internal void ReloadFlags(Document pDocument)
        {
            // The catalog reloads its flags first, then every DocumentView refreshes its flags,
            // including views that show other documents.
            pDocument.DocCatalog.ReloadFlags();
            foreach (DocumentView documentView in DocumentViews)
            {
                documentView.RefreshFlags();
            }
        }

        /// <summary>
        /// Notification that a library is being loaded.  This occurs before registration shows.
        /// </summary>
        public void DoLoad()
        {
            // PrepareLoad runs before mLoaded is set and Loaded fires.
            PrepareLoad();
            mLoaded = true;
            if (Loaded != null)
            {
                Loaded();
            }

            // The delayed messages are posted with BeginInvoke, so they run on the UI thread after
            // the current message is processed, once the Loaded handlers have returned.
            ParentControl.BeginInvoke(new Handler(ExecuteDelayedMessages));
        }

        private void ExecuteDelayedMessages()
        {
            // Runs each queued MessageDelayItem in the order the DoErrorMessage methods added it.
            foreach (MessageDelayItem messageDelayItem in mDelayedMessages)
            {
                messageDelayItem.Execute();
            }
        }

        /// <summary>
        /// Shutdown order matters. mClosing is set first so the notification helpers that check it
        /// stop firing during teardown, and drawing on the active page is aborted. Unloading fires
        /// before all views are closed and Unloaded after. Then FileOpen and the JavaScript globals
        /// are shut down and preferences are saved if asked.
        /// </summary>
        public void DoClose(bool pSavePreferences)
        {
            try
            {
                mClosing = true;
                DocumentContext activeDocumentContext = ActiveDocumentContext;
                if (activeDocumentContext != null)
                {
                    // Drawing on the active page stops before the views holding it are closed.
                    activeDocumentContext.ActivePage.AbortDrawing(true);
                }
                //Notify of unloading
                if (Unloading != null)
                {
                    Unloading();
                }
                mViewManager.CloseAll(false, true);
                //Notify of unloading
                if (Unloaded != null)
                {
                    Unloaded();
                }
                FileOpen.Destruct();
                JavaScriptGlobalManager.Shutdown();
                if (pSavePreferences)
                {
                    Core.PreferenceManager.Save();
                }
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
            }
            // Sits after the try/catch, so the log is ended even when an earlier teardown step
            // threw.
            PDFUtil.Report.EndLog();
        }

        /// <summary>
        /// Returns true, meaning continue, when there are no handlers. Otherwise one shared
        /// EventArgsCheckClosing goes to every handler in turn. Cancel holds whatever value the
        /// last handler to touch it left, and the result is its inverse.
        /// </summary>
        public bool DoOnBeforeCheckClosingDocuments()
        {
            if (BeforeCheckClosingDocuments != null)
            {
                EventArgsCheckClosing eventArgsCheckClosing = new EventArgsCheckClosing();
                BeforeCheckClosingDocuments?.Invoke(eventArgsCheckClosing);
                return !eventArgsCheckClosing.Cancel;
            }
            return true;
        }

        public void DoColorUpdate()
        {
            ColorUpdate?.Invoke();
        }

        internal void DoCreatePreferencePanels(List<APreferencePanel> pPanelTypes)
        {
            PreferencePanelsCreate?.Invoke(pPanelTypes);
        }

        /// <summary>
        /// Like most helpers that follow, this returns without raising its event once DoClose has
        /// set mClosing.
        /// </summary>
        internal void DoDocumentInfoUpdate()
        {
            if (mClosing)
            {
                return;
            }
            DocumentInfoUpdate?.Invoke();
        }

        internal void DoPageSetupUpdate(Document pDocument)
        {
            if (mClosing)
            {
                return;
            }
            PageSetupUpdate?.Invoke(pDocument);
        }

        public void DoBeforeDocumentContextSwitch(DocumentContext pOldDocumentContext, DocumentContext pNewDocumentContext)
        {
            if (!mClosing && BeforeDocumentContextSwitch != null)
            {
                // Receives both the old and the new context before the switch.
                BeforeDocumentContextSwitch(pOldDocumentContext, pNewDocumentContext);
            }
        }

        internal void DoDocumentContextModified(DocumentContext pDocumentContext)
        {
            if (!mClosing)
            {
                DocumentContextModified?.Invoke(pDocumentContext);
            }
        }

        /// <summary>
        /// Handlers run before the new document is activated. A null context skips activation but
        /// the display is still refreshed.
        /// </summary>
        public void DoDocumentContextSwitch(DocumentContext pDocumentContext)
        {
            if (mClosing)
            {
                return;
            }
            DocumentContextSwitch?.Invoke(pDocumentContext);
            if (pDocumentContext != null)
            {
                Document document = pDocumentContext.Document;
                document.Activate();
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Unlike most of the helpers around it, this raises DocumentContextOpened even while
        /// closing.
        /// </summary>
        public void DoDocumentContextOpened(DocumentContext pDocumentContext, bool pActive)
        {
            DocumentContextOpened?.Invoke(pDocumentContext, pActive);
        }

        /// <summary>
        /// When called off the UI thread, the method posts itself with BeginInvoke, so the caller
        /// does not wait. mClosing is checked before posting and again when the posted call runs.
        /// </summary>
        internal void DoDocumentContextLoaded(DocumentContext pDocumentContext)
        {
            if (mClosing)
            {
                return;
            }
            Control parentControl = mProduct.ParentControl;
            if (parentControl != null && parentControl.InvokeRequired)
            {
                parentControl.BeginInvoke(new HandlerDocumentContext(DoDocumentContextLoaded), pDocumentContext);
            }
            else
            {
                DocumentContextLoaded?.Invoke(pDocumentContext);
            }
        }

        internal void DoPagesUpdate(DocumentContext pDocumentContext, bool pRefreshSelected)
        {
            if (mClosing)
            {
                return;
            }
            PagesUpdate?.Invoke(pDocumentContext, pRefreshSelected);
        }

        public void DoPackageDocumentSwitch(PackageDocument pPackage)
        {
            if (!mClosing)
            {
                PackageDocumentSwitch?.Invoke(pPackage);
            }
        }

        public void DoBeforePackageDocumentClose(PackageDocument pPackage)
        {
            if (!mClosing)
            {
                BeforePackageDocumentClose?.Invoke(pPackage);
            }
        }

        internal void DoActiveDocumentContextRefresh()
        {
            if (!mClosing)
            {
                // Passes the value of ActiveDocumentContext at call time, which DoClose shows can
                // be null.
                DocumentContextRefresh?.Invoke(ActiveDocumentContext);
            }
        }

        /// <summary>
        /// Unlike DoDocumentContextLoaded, this uses the blocking Invoke, so a caller off the UI
        /// thread waits until the handlers finish there.
        /// </summary>
        internal void DoDocumentContextRefresh(DocumentContext pDocumentContext)
        {
            if (mClosing)
            {
                return;
            }
            if (DocumentContextRefresh != null)
            {
                Control parentControl = mProduct.ParentControl;
                if (parentControl != null && parentControl.InvokeRequired)
                {
                    parentControl.Invoke(DocumentContextRefresh, pDocumentContext);
                }
                else
                {
                    DocumentContextRefresh(pDocumentContext);
                }
            }
        }

        /// <summary>
        /// Handlers run first; the display refresh is optional and happens only afterwards.
        /// </summary>
        public void DoBeforeDocumentContextClose(DocumentContext pDocumentContext, bool pRefreshDisplay)
        {
            if (!mClosing)
            {
                BeforeDocumentContextClose?.Invoke(pDocumentContext);

                if (pRefreshDisplay)
                {
                    RefreshDisplay();
                }
            }
        }

        public void DoDocumentContextClosed(DocumentContext pDocumentContext)
        {
            if (mClosing)
            {
                return;
            }
            DocumentContextClosed?.Invoke(pDocumentContext);
        }

        /// <summary>
        /// ResetActiveAnnotation is called only after the BeforeViewSwitch handlers have run.
        /// </summary>
        public void DoBeforeViewSwitch(DocumentView pOldDocumentView)
        {
            if (mClosing)
            {
                return;
            }
            BeforeViewSwitch?.Invoke(pOldDocumentView);
            ResetActiveAnnotation();
        }

        public void DoViewSwitch(DocumentView pDocumentView)
        {
            if (mClosing)
            {
                return;
            }
            // Handlers see the new view before the display refresh.
            ViewSwitch?.Invoke(pDocumentView);
            RefreshDisplay();
        }

        /// <summary>
        /// The page-set notifications from here on raise their events without checking mClosing.
        /// </summary>
        public void DoPageSetOpened(PageSetBEXFile pPageSetBEXFile)
        {
            PageSetOpened?.Invoke(pPageSetBEXFile);
        }

        public void DoSelectedPagesUpdate()
        {
            SelectedPagesUpdate?.Invoke();
        }

        public void DoPageSetUpdate(PageSetBEXFile pPageSetBEXFile)
        {
            PageSetUpdate?.Invoke(pPageSetBEXFile);
        }

        public void DoPageSetSaved(PageSetBEXFile pPageSetBEXFile)
        {
            PageSetSaved?.Invoke(pPageSetBEXFile);
        }

        public void DoPageSetClosed(PageSetBEXFile pPageSetBEXFile)
        {
            PageSetClosed?.Invoke(pPageSetBEXFile);
        }

        /// <summary>
        /// Posted with BeginInvoke even when already on the UI thread, so DocumentUpdate handlers
        /// run later rather than before this returns. It is skipped when there are no handlers or
        /// no parent control, and mClosing is not checked.
        /// </summary>
        internal void DoDocumentUpdate(Document pDocument)
        {
            if (DocumentUpdate != null && ParentControl != null)
            {
                ParentControl.BeginInvoke(DocumentUpdate, pDocument);
            }
        }

        /// <summary>
        /// The display is refreshed once after the handlers, not once per annotation in the list.
        /// </summary>
        internal void DoAnnotationsUpdate(List<Annotation> pAnnotations)
        {
            if (!mClosing)
            {
                AnnotationsUpdate?.Invoke(pAnnotations);

                RefreshDisplay();
            }
        }

        internal void DoAnnotationUpdate(Annotation pAnnotation)
        {
            if (!mClosing)
            {
                AnnotationUpdate?.Invoke(pAnnotation);

                RefreshDisplay();
            }
        }

        internal void DoAnnotation3DUpdate(Annotation3D annotation3D)
        {
            if (mClosing)
            {
                return;
            }
            Annotation3DUpdate?.Invoke(annotation3D);
        }

        internal void DoPart3DUpdate(APart3D part, List<APart3D> pfilteredOutParts)
        {
            if (mClosing)
            {
                return;
            }
            Part3DUpdate?.Invoke(part, pfilteredOutParts);
        }

        /// <summary>
        /// Skipped while closing or while refresh is suspended; off the UI thread it calls itself
        /// again through Invoke. Handlers run before the view's canvas is refreshed, then the whole
        /// display is refreshed.
        /// </summary>
        public void DoViewRefresh(DocumentView pDocumentView)
        {
            if (mClosing || Suspended)
            {
                return;
            }
            Control parentControl = mProduct.ParentControl;
            if (parentControl != null && parentControl.InvokeRequired)
            {
                parentControl.Invoke(new HandlerDocumentView(DoViewRefresh), pDocumentView);
                return;
            }
            ViewRefresh?.Invoke(pDocumentView);
            pDocumentView.DocumentCanvas.RefreshCanvas();
            RefreshDisplay();
        }

        /// <summary>
        /// Refreshes every view in mProduct.DocumentViews, but only when ViewRefresh has handlers.
        /// Without handlers no canvas is refreshed and only RefreshDisplay runs.
        /// </summary>
        public void DoViewRefresh()
        {
            if (mClosing || Suspended)
            {
                return;
            }
            Control parentControl = mProduct.ParentControl;
            if (parentControl != null && parentControl.InvokeRequired)
            {
                parentControl.Invoke(new Handler(DoViewRefresh));
                return;
            }
            if (ViewRefresh != null)
            {
                foreach (DocumentView documentView in mProduct.DocumentViews)
                {
                    ViewRefresh(documentView);
                    documentView.DocumentCanvas.RefreshCanvas();
                }
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Works like the parameterless overload but only for views whose context holds pDocument.
        /// Views without a context are skipped, and a null document returns at once.
        /// </summary>
        public void DoViewRefresh(Document pDocument)
        {
            if (mClosing || pDocument == null || Suspended)
            {
                return;
            }
            Control parentControl = mProduct.ParentControl;
            if (parentControl != null && parentControl.InvokeRequired)
            {
                parentControl.Invoke(new HandlerDocument(DoViewRefresh), pDocument);
                return;
            }
            if (ViewRefresh != null)
            {
                foreach (DocumentView documentView in mProduct.DocumentViews)
                {
                    DocumentContext documentContext = documentView.DocumentContext;
                    if (documentContext != null)
                    {
                        if (documentContext.Document == pDocument)
                        {
                            ViewRefresh(documentView);
                            documentView.DocumentCanvas.RefreshCanvas();
                        }
                    }
                }
            }
            RefreshDisplay();
        }

        public bool Suspended
        {
            get
            {
                // True while at least one DoSuspendRefresh call has no matching DoResumeRefresh
                // call.
                return mSuspendCount > 0;
            }
        }

        /// <summary>
        /// Used to temporarily stop the screen from refreshing itself.
        /// Must use DoResumeRefresh, use to prevent a refresh as much as possible!
        /// </summary>
        public void DoSuspendRefresh()
        {
            // Suspends can be nested. RefreshSuspended fires only when the count goes from 0 to 1,
            // so two suspends raise it once, and each suspend needs its own resume.
            if (mClosing)
            {
                return;
            }
            mSuspendCount ++;
            if (mSuspendCount == 1)
            {
                RefreshSuspended?.Invoke();
            }
        }

        /// <summary>
        /// Resume the refreshing of the screen.
        /// Called after DoSuspendRefresh
        /// </summary>
        public void DoResumeRefresh()
        {
            // The count goes down by one on each call. When it reaches zero or below, the display
            // is refreshed and RefreshResumed is raised. For example, two suspends then one resume
            // leave the count at 1 with no refresh, and the second resume brings it to 0 and
            // refreshes.
            if (mClosing)
            {
                return;
            }
            mSuspendCount --;
            if (mSuspendCount <= 0)
            {
                RefreshDisplay();
                if (RefreshResumed != null)
                {
                    RefreshResumed();
                }
            }
        }

        internal void DoDocumentContextChanged(DocumentContext pDocumentContext)
        {
            // DoDocumentContextChanged and DoDocumentChanged raise their events without checking
            // mClosing.
            if (DocumentContextChanged != null)
            {
                DocumentContextChanged(pDocumentContext);
            }
        }

        internal void DoDocumentChanged(Document pDocument)
        {
            if (DocumentChanged != null)
            {
                DocumentChanged(pDocument);
            }
        }

        internal void DoCrossSectionValueChanged(CrossSectionValueID pValueID, float pValue)
        {
            CrossSectionValueChanged?.Invoke(pValueID, pValue);
        }

        /// <summary>
        /// When any handler is attached, the error dialog is not shown and the handlers receive the
        /// Err kind and the text instead. The help URL is not passed to them.
        /// </summary>
        public event HandlerErrMessage InterceptDialogMessages;

        /// <summary>
        /// Works in three stages. With no window handle yet, the call is queued for
        /// ExecuteDelayedMessages. Off the UI thread, it calls itself again through the blocking
        /// Invoke. On the UI thread, the message goes to InterceptDialogMessages or to a modal
        /// error dialog. The handle check comes first because Control.Invoke needs a created
        /// handle.
        /// </summary>
        public void DoErrorMessage(string pMsg)
        {
            Control parentControl = ParentControl;
            if (!parentControl.IsHandleCreated)
            {
                mDelayedMessages.Add(new MessageDelayItem(new HandlerString(DoErrorMessage), new object[] { pMsg }));
                return;
            }
            if (parentControl.InvokeRequired)
            {
                parentControl.Invoke(new HandlerString(DoErrorMessage), pMsg);
                return;
            }
            if (InterceptDialogMessages != null)
            {
                InterceptDialogMessages(DialogMessage.DialogMessageEnum.Err, pMsg);
                return;
            }
            DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg);
            dialogMessage.ShowDialog(parentControl);
        }

        /// <summary>
        /// Same flow as the one-argument overload; the help URL reaches only the queued call and
        /// the dialog.
        /// </summary>
        public void DoErrorMessage(string pMsg, string pHelpURL)
        {
            Control parentControl = ParentControl;
            if (!parentControl.IsHandleCreated)
            {
                mDelayedMessages.Add(new MessageDelayItem(new HandlerStringString(DoErrorMessage), new object[] { pMsg, pHelpURL }));
                return;
            }
            if (parentControl.InvokeRequired)
            {
                parentControl.Invoke(new HandlerStringString(DoErrorMessage), pMsg, pHelpURL);
                return;
            }
            if (InterceptDialogMessages != null)
            {
                InterceptDialogMessages(DialogMessage.DialogMessageEnum.Err, pMsg);
                return;
            }
            DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg, pHelpURL);
            dialogMessage.ShowDialog(parentControl);
        }

        /// <summary>
        /// Provided for use in just a statement expression,
        /// Shows an Error dialog on the current Redline instance.
        /// </summary>
        /// <param name="pMsg"></param>
        public static void DoErrorMessageStatic(string pMsg, string pHelpURL, bool pBeginInvoke = false)
        {
            // The message is logged before anything else, so it is recorded even when no instance
            // exists or no dialog is shown.
            PDFUtil.Report.Err(pMsg);
            // sInstance is read once into a local so that every later step uses the same instance.
            Redline instance = sInstance;
            if (instance == null)
            {
                return;
            }
            Control parentControl = instance.ParentControl;
            if (!parentControl.IsHandleCreated)
            {
                // Queues the instance method rather than this static one, so the replayed call
                // goes through DoErrorMessage, which does not log the message again.
                instance.mDelayedMessages.Add(new MessageDelayItem(new HandlerStringString(instance.DoErrorMessage), new object[] { pMsg, pHelpURL }));
                return;
            }
            if (parentControl.InvokeRequired)
            {
                // pBeginInvoke chooses between posting, where the caller continues at once, and
                // the blocking Invoke. The flag is passed on to the call made again on the UI
                // thread.
                if (pBeginInvoke)
                {
                    parentControl.BeginInvoke(new Action<string, string, bool>(DoErrorMessageStatic), pMsg, pHelpURL, pBeginInvoke);
                }
                else
                {
                    parentControl.Invoke(new Action<string, string, bool>(DoErrorMessageStatic), pMsg, pHelpURL, pBeginInvoke);
                }
                return;
            }
            // Interception is read from Core, while the dialog below uses the local instance's
            // parent control as its owner.
            if (Core != null && Core.InterceptDialogMessages != null)
            {
                Core.InterceptDialogMessages(DialogMessage.DialogMessageEnum.Err, pMsg);
                return;
            }
            DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg, pHelpURL);
            dialogMessage.ShowDialog(parentControl);
        }
    }
}
