/*
 * Declares the callback delegate signatures for documents, views, contexts, pages, annotations and
 * interaction modes, and part of the Redline class, which holds the application's managers,
 * dialogs, callback slots and scale values. GetPoints, GetRectangle, GetRegion and GetColor each
 * put the input manager into a named interaction. They then pump the message loop until that
 * interaction's status leaves Unknown, read its result and restore the input state in a finally
 * block. The document accessors forward to the IRedlineContainer in mContainer, and ActiveDocument
 * and ActiveDocumentContext return null until mIsReady is set. Save and SaveAs take the active
 * document through a redaction warning, a registration check and the container-side save paths.
 */
using System;

using System.Collections;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;
using System.IO;



using DradeZa;
using DradeZa.Annotations;

using Mirilix.Framework;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Compare;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Support.PageMan;
using Mirilix.Framework.Support.Preferences;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Get;
using Mirilix.Framework.View.Input.Select;

using Mirilix.Framework.Support.Boot;
using Mirilix.Framework.Support.Undo;
using Mirilix.Framework.Support.TempFileManager;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Support.Security;

namespace Mirilix.Framework
{
    public delegate void HandlerDocument(Document pDocument);
    public delegate void HandlerDocumentView(DocumentView pDocumentView);
    public delegate void HandlerDocumentString(Document pDocument, string pString);
    public delegate bool HandlerDocumentString2(Document pDocument, string pString, string pTmpFilename);
    public delegate void HandlerDocumentContext(DocumentContext pDocumentContext);
    public delegate void HandlerDocumentContext2(DocumentContext pDocumentContext, bool pBool);
    public delegate void HandlerDocumentContextBool(DocumentContext pDocumentContext, bool pBool);
    public delegate bool HandlerDocumentRetBool(DocumentContext pDocumentContext);
    public delegate void HandlerPackageDocument(PackageDocument pPackageDocument);
    public delegate void HandlerPageSet(ICollection<Page> pPageSet);
    public delegate void HandlerCSIDfloat(CSIndex pCSIndex, float pFloat);
    public delegate void HandlerAnnotationList(ICollection<Annotation> pAnnots);
    public delegate void HandlerAnnotation(Annotation pAnnotation);
    public delegate void HandlerAnnotationRetAnnotation(Annotation pAnnotation);
    /// <summary>
    /// pCancel is passed by reference, so a value the handler assigns is visible to the caller
    /// after the invocation returns.
    /// </summary>
    public delegate void HandlerAnnotationManager(Mirilix.Framework.Support.Annotations.AnnotationManager pAnnotationManager, ICollection<Annotation> pAnnots, ref bool pCancel);
    public delegate void HandlerAnnotation3D(Annotation pAnnotation);
    public delegate void HandlerAnnotation3DPartSelected(DradeZa.Annotations3D.Annotation3D annotation, DradeZa.Annotations3D.Part3D part);
    public delegate void HandlerAutoCompleteRetString(AutoCompleteText pAutoCompleteText, string pString);
    /// <summary>
    /// The interaction mode is passed by reference, so the handler can replace the caller's value
    /// in place.
    /// </summary>
    public delegate void HandlerStringRetInteractionMode(String pString, ref InteractionActivationMode pInteractionActivationMode);

    public partial class Redline
    {
        /// <summary>
        /// As a scale factor, 0.0625 is one sixteenth, or 6.25 percent.
        /// </summary>
        public const float ZOOM_MINIMUM = 0.0625f;

        /// <summary>
        /// This is a mutable static rather than a const, so it can be changed at runtime and is
        /// shared by every instance.
        /// </summary>
        public static bool IS_CES_BUILD = false;

        internal static int sInternalIndex = -1;

        /// <summary>
        /// These static floats are 0 until something assigns them, so code that reads them must run
        /// after they are set.
        /// </summary>
        public static float SystemBaseScaleX;
        public static float SystemBaseScaleY;
        public static float BaseScaleX;
        public static float BaseScaleY;

        internal static bool sInternalFlag;

        /// <summary>
        /// Each delegate slot is null until a callback is attached, and invoking an unset slot
        /// throws NullReferenceException, so every invocation needs a null check first.
        /// </summary>
        private Handler mHandler1;
        private Handler mHandler2;
        private Handler mHandler3;
        private Handler mHandler4;
        private HandlerDocumentView mDocumentViewHandler1;
        private HandlerDocumentView mDocumentViewHandler2;
        private HandlerDocumentView mDocumentViewHandler3;
        private HandlerDocumentContext mDocumentContextHandler1;
        private HandlerDocumentString mDocumentStringHandler1;
        private HandlerDocumentContext2 mDocumentContext2Handler;
        private HandlerDocumentContext mDocumentContextHandler2;
        private HandlerDocumentContextBool mDocumentContextBoolHandler1;
        private HandlerPackageDocument mPackageDocumentHandler1;
        private HandlerPackageDocument mPackageDocumentHandler2;
        private HandlerDocumentContext mDocumentContextHandler3;
        private HandlerDocumentContext mDocumentContextHandler4;
        private HandlerDocumentContext mDocumentContextHandler5;
        private HandlerDocumentContext mDocumentContextHandler6;
        private HandlerDocumentContext mDocumentContextHandler7;
        private HandlerDocumentContextBool mDocumentContextBoolHandler2;
        private Handler mHandler5;
        private HandlerPageSet mPageSetHandler1;
        private HandlerPageSet mPageSetHandler2;
        private HandlerPageSet mPageSetHandler3;
        private HandlerPageSet mPageSetHandler4;
        private HandlerDocument mDocumentHandler1;
        private HandlerAnnotationList mAnnotationListHandler;
        private HandlerAnnotation mAnnotationHandler;
        private HandlerAnnotation3D mAnnotation3DHandler;
        private HandlerAnnotation3DPartSelected mAnnotation3DPartSelectedHandler;
        private Handler mHandler6;
        private HandlerDocumentString mDocumentStringHandler2;
        private Handler mHandler7;
        private HandlerDocument mDocumentHandler2;
        private Handler mHandler8;
        private Handler mHandler9;
        private Handler mHandler10;
        private Handler mHandler11;
        private HandlerCheckClosing mCheckClosingHandler;
        private HandlerPreferencePanelList mPreferencePanelListHandler;
        private HandlerDocumentRetBool mDocumentRetBoolHandler;
        private HandlerDocument mDocumentHandler3;
        private HandlerDocument mDocumentHandler4;
        private System.EventHandler<System.EventArgs> mEventHandler;
        private HandlerDocument mDocumentHandler5;
        private HandlerCSIDfloat mCSIDfloatHandler;

        private static Redline sCore;
        private static Mirilix.Registration.RegStein sRegistration;
        private static bool sStaticFlag;
        private static string sStaticString1;
        private static string sStaticString2;
        private static int sStaticValue;
        private static Mirilix.Registration.EditionEnum sEdition;

        /// <summary>
        /// Every document, view and context accessor in this part forwards to this container, so it
        /// must be assigned before any of them is called.
        /// </summary>
        private IRedlineContainer mContainer;
        private DradeZa.Documents mDocuments;
        private System.Windows.Forms.SaveFileDialog mSaveFileDialog;
        private System.Windows.Forms.OpenFileDialog mOpenFileDialog;
        private bool mFlag;
        private int mCounter;
        /// <summary>
        /// While this is false, ActiveDocument and ActiveDocumentContext return null; ActivePage
        /// and the other forwarding accessors do not consult it.
        /// </summary>
        private bool mIsReady;
        private Mirilix.Framework.DMS.DMSManager mDMSManager;
        private Mirilix.Framework.Support.PageMan.PageManager mPageManager;
        private Mirilix.Framework.Support.TextManager mTextManager;
        private Mirilix.Framework.JavaScript.JavaScriptManager mJavaScriptManager;
        private Mirilix.Framework.Support.Undo.UndoManager mUndoManager;
        private Mirilix.Framework.Support.Units.UnitsManager mUnitsManager;
        private Mirilix.Framework.Support.DialogShowAgain.DialogShowAgainManager mDialogShowAgainManager;
        private Mirilix.Framework.User.FeatureManager mFeatureManager;
        private Mirilix.Framework.View.Input.InputManager mInputManager;
        private Mirilix.Framework.Support.Preferences.PreferenceManager mPreferenceManager;
        private Mirilix.Framework.Support.Preferences.PreferenceKegManager mPreferenceKegManager;
        private Mirilix.Framework.Support.Annotations.AnnotationManager mAnnotationManager;
        private Mirilix.Framework.Support.Annotations.BatchAnnotationManager mBatchAnnotationManager;
        private Mirilix.Framework.Support.SpellCheck.SpellManager mSpellManager;
        private Mirilix.Framework.Support.AutoComplete.AutoCompleteManager mAutoCompleteManager;
        private Mirilix.Framework.Support.Security.DigitalIDManager mDigitalIDManager;
        private Mirilix.Framework.Support.Annotations.RichText.RichTextManager mRichTextManager;
        private Mirilix.Framework.User.AFeatures mFeatures;
        private Mirilix.Framework.Dock.ADockTabs mDockTabs;
        private DradeZa.Document mDocument;
        private System.Collections.Generic.List<DradeZa.Annotations.Annotation> mAnnotations;
        private System.Windows.Forms.Timer mTimer;
        private bool mTimerFlag;
        /// <summary>
        /// This nullable bool has three states (true, false and null), so a null value can be told
        /// apart from an explicit false.
        /// </summary>
        private System.Nullable<bool> mNullableFlag;
        private System.Collections.Generic.List<Redline.MessageDelayItem> mDelayedMessages;
        private HandlerErrMessage mErrMessageHandler;

        /// <summary>
        /// These static slots are shared by all Redline instances, unlike the instance handler
        /// fields above.
        /// </summary>
        private static HandlerStringRetInteractionMode sInteractionModeHandler1;
        private static HandlerStringRetInteractionMode sInteractionModeHandler2;
        private static HandlerStringRetInteractionMode sInteractionModeHandler3;
        private static HandlerStringRetInteractionMode sInteractionModeHandler4;
        private static HandlerStringRetInteractionMode sInteractionModeHandler5;
        private static HandlerStringRetInteractionMode sInteractionModeHandler6;
        private static HandlerStringRetInteractionMode sInteractionModeHandler7;
        private static HandlerStringRetInteractionMode sInteractionModeHandler8;
        private static HandlerStringRetInteractionMode sInteractionModeHandler9;
        private static HandlerStringRetInteractionMode sInteractionModeHandler10;
        private static HandlerStringRetInteractionMode sInteractionModeHandler11;
        private static HandlerStringRetInteractionMode sInteractionModeHandler12;
        private static HandlerStringRetInteractionMode sInteractionModeHandler13;
        private static HandlerStringRetInteractionMode sInteractionModeHandler14;
        private static HandlerStringRetInteractionMode sInteractionModeHandler15;

        #region Redline Core Accessors

        /// <summary>
        /// Uses the defaults: no document switching, no points from another document, rotation 0,
        /// and no UserUnit rescaling.
        /// </summary>
        public bool GetPoints(int pPointCount, out DradeZa.Page pPage, out PointF[] pPoints)
        {
            return GetPoints(pPointCount, false, out pPage, null, 0, false, out pPoints);
        }

        /// <summary>
        /// Same as the shortest overload, except that the caller decides whether the user may
        /// switch documents while picking.
        /// </summary>
        public bool GetPoints(int pPointCount, bool pAllowDocumentSwitching, out DradeZa.Page pPage, out PointF[] pPoints)
        {
            return GetPoints(pPointCount, pAllowDocumentSwitching, out pPage, null, 0, false, out pPoints);
        }

        /// <summary>
        /// Blocks until the user finishes or leaves the GetPoints interaction. It returns true only
        /// when the status becomes Complete and the view that is then active has a context; every
        /// other path returns false with null outputs.
        /// </summary>
        public bool GetPoints(int pPointCount,
                              bool pAllowDocumentSwitching,
                              out DradeZa.Page pPage,
                              List<PointF> pOtherDocsPoints,
                              int pOtherDocRotation,
                              bool pIsDestDoc,
                              out PointF[] pPoints)
        {
            try
            {
                // The out parameters are cleared first, so every early return and any exception
                // leave them defined.
                pPage = null;
                pPoints = null;

                // The starting view is remembered so that, if the user switches documents during
                // picking, it can be reactivated at the end.
                DocumentView dv_before = ActiveDocumentView;

                dv_before.DocumentCanvas.Focus();

                // The interaction is selected by its string key; the cast below then checks that
                // the manager actually installed a GetPDFPoints.
                mInputManager.SetCurrentInteraction("GetPoints");

                GetPDFPoints result_get = this.mInputManager.CurrentInteraction as GetPDFPoints;

                if (result_get == null)
                {
                    pPage = null;
                    pPoints = null;
                    return false;
                }

                // Configuration is applied after the interaction is installed but before waiting,
                // so it is in place before any user input is processed.
                result_get.PointCount = pPointCount;
                result_get.AllowDocumentSwitching = pAllowDocumentSwitching;
                result_get.OldPoints = pOtherDocsPoints;
                result_get.OldRotation = pOtherDocRotation;

                // Application.DoEvents keeps the UI thread processing mouse and keyboard messages,
                // which is what advances the interaction's status. The 50 ms sleep keeps the loop
                // from spinning a core. Other event handlers can run re-entrantly during this
                // wait.
                while (result_get.Status == GetStatusEnu.Unknown)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                if (result_get.Status == GetStatusEnu.Complete)
                {
                    // The active view is read again because, with switching allowed, the user may
                    // have finished the pick in a different document.
                    DocumentView dv_after = ActiveDocumentView;

                    DocumentContext dc = dv_after.DocumentContext;
                    if (dc == null)
                    {
                        pPage = null;
                        pPoints = null;
                        return false;
                    }

                    pPage = dc.ActivePage;

                    pPoints = result_get.AquirePoints();

                    // For a destination document whose page UserUnit is not 1, each point is
                    // divided by UserUnit. For example, with UserUnit 2 the point (100, 50)
                    // becomes (50, 25). dc.ActivePage here is the same page stored in pPage.
                    if (pIsDestDoc && pPage != null && !pPage.UserUnit.Equals(1.0f))
                    {
                        float uu = 1.0f / dc.ActivePage.UserUnit;

                        for (int ii = 0; ii < pPoints.Length; ++ii)
                            pPoints[ii] = new PointF(pPoints[ii].X * uu, pPoints[ii].Y * uu);

                    }

                    // This returns the user to the view they started in, after the points were
                    // read from the view they ended in.
                    if (dv_before != dv_after)
                        DoActivate(dv_before);

                    return true;
                }
                else
                {
                    pPage = null;
                    pPoints = null;
                    return false;
                }
            }
            finally
            {
                // Runs on every exit, including the null-cast return, failed picks and exceptions,
                // so the application always returns to the default interaction.
                Core.InputManager.SetDefaultInteraction();
            }
        }

        /// <summary>
        /// Shortcut that does not allow document switching.
        /// </summary>
        public bool GetRectangle(out DradeZa.Page pPage, out RectangleF pRectangle)
        {
            return GetRectangle(false, out pPage, out pRectangle);
        }

        /// <summary>
        /// Uses the same wait-and-restore pattern as GetPoints with the GetRectangle interaction;
        /// on any failure it returns false with a null page and RectangleF.Empty.
        /// </summary>
        public bool GetRectangle(bool pAllowDocumentSwitching, out DradeZa.Page pPage, out RectangleF pRectangle)
        {
            try
            {
                DocumentView dv_before = ActiveDocumentView;

                dv_before.DocumentCanvas.Focus();

                Core.InputManager.SetCurrentInteraction("GetRectangle");

                GetPDFRectangle result_get = this.mInputManager.CurrentInteraction as GetPDFRectangle;

                if (result_get == null)
                {
                    pPage = null;
                    pRectangle = RectangleF.Empty;
                    return false;
                }

                // Only the switching flag is configured here; there are no point counts or
                // other-document data as in GetPoints.
                result_get.AllowDocumentSwitching = pAllowDocumentSwitching;

                while (result_get.Status == GetStatusEnu.Unknown)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                if (result_get.Status == GetStatusEnu.Complete)
                {
                    DocumentView dv_after = ActiveDocumentView;

                    DocumentContext dc = dv_after.DocumentContext;
                    if (dc == null)
                    {
                        pPage = null;
                        pRectangle = RectangleF.Empty;
                        return false;
                    }

                    pPage = dc.ActivePage;

                    // Unlike GetPoints, the rectangle is returned as the interaction produced it,
                    // with no UserUnit rescaling.
                    pRectangle = result_get.AquireRectangle();

                    if (dv_before != dv_after)
                        DoActivate(dv_before);

                    return true;
                }
                else
                {
                    pPage = null;
                    pRectangle = RectangleF.Empty;
                    return false;
                }
            }
            finally
            {
                Core.InputManager.SetDefaultInteraction();
            }
        }

        /// <summary>
        /// Runs the SelectRegion interaction with the same blocking wait and view restore, and
        /// returns the region's points unscaled.
        /// </summary>
        public bool GetRegion(bool pAllowDocumentSwitching, out DradeZa.Page pPage, out PointF[] pPoint)
        {
            try
            {
                DocumentView dv_before = ActiveDocumentView;

                dv_before.DocumentCanvas.Focus();

                Core.InputManager.SetCurrentInteraction("SelectRegion");

                SelectRegion result_select = this.mInputManager.CurrentInteraction as SelectRegion;

                if (result_select == null)
                {
                    pPage = null;
                    pPoint = null;
                    return false;
                }

                result_select.AllowDocumentSwitching = pAllowDocumentSwitching;

                while (result_select.Status == GetStatusEnu.Unknown)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                if (result_select.Status == GetStatusEnu.Complete)
                {
                    DocumentView dv_after = ActiveDocumentView;

                    DocumentContext dc = dv_after.DocumentContext;
                    if (dc == null)
                    {
                        pPage = null;
                        pPoint = null;
                        return false;
                    }

                    pPage = dc.ActivePage;

                    pPoint = result_select.AquirePoints();

                    if (dv_before != dv_after)
                        DoActivate(dv_before);

                    return true;
                }
                else
                {
                    pPage = null;
                    pPoint = null;
                    return false;
                }
            }
            finally
            {
                Core.InputManager.SetDefaultInteraction();
            }
        }

        public bool GetColor(out Color pColor)
        {
            // This read happens before the try, so if it throws, the finally block's pop and
            // refresh do not run.
            String initial_interaction = Core.InputManager.CurrentInteraction.Key;
            try
            {
                DocumentCanvas dc = ActiveDocumentCanvas;

                dc.Focus();

                Core.InputManager.SetCurrentInteraction("GetColor", true);
                // The canvas is invalidated right after the interaction switch so it repaints in
                // the colour-picking state.
                dc.Invalidate();

                GetPDFColor result_get = this.mInputManager.CurrentInteraction as GetPDFColor;

                if (result_get == null)
                {
                    pColor = Color.Transparent;
                    return false;
                }

                // Same message-pumping wait as the other Get methods; the loop ends on any status
                // other than Unknown.
                while (result_get.Status == GetStatusEnu.Unknown)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                if (result_get.Status == GetStatusEnu.Complete)
                {
                    DocumentView dv_after = ActiveDocumentView;

                    DocumentContext dc2 = dv_after.DocumentContext;
                    // The result is rejected when the active view has no context, even though the
                    // colour itself does not depend on it.
                    if (dc2 == null)
                    {
                        pColor = Color.Transparent;
                        return false;
                    }

                    pColor = result_get.AquireColor();

                    return true;
                }
                else
                {
                    pColor = Color.Transparent;
                    return false;
                }
            }
            finally
            {
                // The colour interaction is removed with PopInteraction, and only if it is still
                // current, instead of resetting to the default interaction; the view is refreshed
                // in every case.
                if (this.mInputManager.CurrentInteraction is GetPDFColor)
                    Core.InputManager.PopInteraction();
                Core.DoViewRefresh();
            }
        }

        #endregion

        #region Documents Accessors

        /// <summary>
        /// Prefers the active context's document, then falls back to the container's active
        /// package, and returns null if neither exists or the core is not ready.
        /// </summary>
        public DradeZa.Document ActiveDocument
        {
            get
            {
                if (!this.mIsReady)
                    return null;

                DocumentContext dctx = mContainer.ActiveDocumentContext;
                if (dctx != null)
                    return dctx.Document;

                DradeZa.Document pkg = mContainer.ActivePackage;
                if (pkg != null)
                    return pkg;

                return null;
            }
        }


        /// <summary>
        /// Returns null when there is no active context; unlike ActiveDocument, it does not check
        /// mIsReady.
        /// </summary>
        public DradeZa.Page ActivePage
        {
            get
            {
                DocumentContext dc = mContainer.ActiveDocumentContext;
                if (dc != null)
                    return dc.ActivePage;

                return null;
            }
        }

        /// <summary>
        /// Dereferences ActiveDocumentView directly, so it requires a view to be active.
        /// </summary>
        public Mirilix.Framework.View.DocumentCanvas ActiveDocumentCanvas
        {
            get
            {
                return ActiveDocumentView.DocumentCanvas;
            }
        }

        #region Document Controls

        /// <summary>
        /// Forwards to the container using its default focus behaviour.
        /// </summary>
        public void ActivateDocument(DradeZa.Document pDocument)
        {
            mContainer.ActivateDocument(pDocument);
        }

        /// <summary>
        /// Forwards with an explicit choice of whether the activated document takes focus.
        /// </summary>
        public void ActivateDocument(DradeZa.Document pDocument, bool pFocus)
        {
            mContainer.ActivateDocument(pDocument, pFocus);
        }

        /// <summary>
        /// Activates a specific context rather than a document, which matters when one document has
        /// several contexts.
        /// </summary>
        public void ActivateDocumentContext(Mirilix.Framework.View.DocumentContext pDocumentContext, bool pFocus)
        {
            mContainer.ActivateDocumentContext(pDocumentContext, pFocus);
        }

        public Mirilix.Framework.View.DocumentView ActiveDocumentView
        {
            get
            {
                return mContainer.ActiveDocumentView;
            }
        }

        /// <summary>
        /// Returns the container's enumeration directly, with no copy made here.
        /// </summary>
        public IEnumerable<Mirilix.Framework.View.DocumentView> DocumentViews
        {
            get
            {
                return mContainer.DocumentViews;
            }
        }

        /// <summary>
        /// The Get methods call this to return to the view that was active before a pick.
        /// </summary>
        public void DoActivate(Mirilix.Framework.View.DocumentView pDocumentView)
        {
            mContainer.DoActivate(pDocumentView);
        }

        public System.Collections.Generic.List<DradeZa.Document> GetDocuments()
        {
            return mContainer.GetDocuments();
        }

        /// <summary>
        /// Gated by mIsReady like ActiveDocument, so callers see null before the core is ready even
        /// if the container already has a context.
        /// </summary>
        public Mirilix.Framework.View.DocumentContext ActiveDocumentContext
        {
            get
            {
                if (!this.mIsReady)
                    return null;

                return mContainer.ActiveDocumentContext;
            }
        }

        /// <summary>
        /// Returns every context the container holds for the document.
        /// </summary>
        public System.Collections.Generic.List<Mirilix.Framework.View.DocumentContext> GetDocumentContexts(DradeZa.Document pDocument)
        {
            return mContainer.GetDocumentContexts(pDocument);
        }

        /// <summary>
        /// Returns only the document's contexts that the container treats as inactive.
        /// </summary>
        public System.Collections.Generic.List<Mirilix.Framework.View.DocumentContext> GetInactiveDocumentContexts(DradeZa.Document pDocument)
        {
            return mContainer.GetInactiveDocumentContexts(pDocument);
        }

        /// <summary>
        /// Lets the container choose which of the document's contexts is returned.
        /// </summary>
        public DocumentContext FindDocumentContext(DradeZa.Document pDoc)
        {
            return mContainer.FindDocumentContext(pDoc);
        }

        #region Launch

        /// <summary>
        /// Clears any pending interaction and input flags and focuses the container before saving,
        /// so no half-finished input is active during the save.
        /// </summary>
        public bool Save()
        {
            mInputManager.SetDefaultInteractionAndClearInputFlags();

            mContainer.DoFocus();

            DradeZa.Document doc = ActiveDocument;

            // The Markups dock tab must exist and be a DockTabMarkup, because the result of the
            // cast is dereferenced without a check.
            Mirilix.Framework.Tabs.DockTabMarkup DockTab_Markup = Core.DockTabs["Markups"] as Mirilix.Framework.Tabs.DockTabMarkup;
            if (DockTab_Markup.ContainsRedactMarkup == true)
            {
                // While redaction markups are unapplied, the user is warned, and answering No
                // cancels the save with a return value of false.
                DialogQuestion dialog = new DialogQuestion();
                dialog.SetupQuestion(Mirilix.Properties.Resources.StrUnappliedRedactions, Mirilix.Properties.Resources.WarnStrRedactAnnotSave, DialogQuestion.DialogQuestionEnum.Yes_No);
                dialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Warn;
                DialogResult answer = dialog.ShowDialog();
                // The dialog is disposed before its answer is tested, so it is released whichever
                // button was pressed.
                dialog.Dispose();
                if (answer == DialogResult.No)
                    return false;
            }


            // Stays false when there is no document, when the document is not dirty, or when
            // registration fails.
            bool result = false;

            if (doc != null)
            {
                // A remote document is saved only when dirty, with no directory check and no
                // registration prompt.
                if (doc.IsRemote)
                {
                    if (doc.IsDirty)
                    {
                        result = doc.Save(PreferenceKeg.DocumentSaveMode, this.ActiveDocumentCanvas.ProgressID);
                    }
                }
                else
                {
                    // A local file that is not a package attachment and has no directory part is
                    // redirected to SaveAs. For example, a FileName of "Untitled.pdf" gives an
                    // empty directory. That path returns before RefreshDisplay is called.
                    if (doc.IsPackageAttachment == false)
                    {
                        string dir = System.IO.Path.GetDirectoryName(doc.FileName);
                        if (dir == "")
                            return SaveAs();
                    }

                    // IsDirty is evaluated first, so the registration check runs only when there
                    // is something to save.
                    if (doc.IsDirty && Core.ShowRegistration() == true)
                    {
                        result = doc.Save(PreferenceKeg.DocumentSaveMode, this.ActiveDocumentCanvas.ProgressID);
                    }
                }

                // The display is refreshed after any save attempt on a non-null document, whether
                // or not anything was written.
                this.RefreshDisplay();
            }


            return result;
        }

        /// <summary>
        /// Defaults the output type to PDF.
        /// </summary>
        public bool SaveAs()
        {
            return SaveAs(SaveAsType.PDF);
        }

        /// <summary>
        /// Passes the active document, the chosen type and fixed default arguments to the full
        /// SaveAs overload.
        /// </summary>
        public bool SaveAs( SaveAsType pSaveAsType )
        {
            return SaveAs(ActiveDocument, pSaveAsType, true, null, false, null, null, false, false, false, false);
        }

        /// <summary>
        /// Same as the typed overload but also passes a page selection and a markups-only flag; the
        /// other arguments keep their defaults.
        /// </summary>
        public bool SaveAs(SaveAsType pSaveAsType,
                           List<int> pSelectedPages,
                           bool pMarkupsOnly)
        {
            return SaveAs(ActiveDocument, pSaveAsType, true, null, false, null, pSelectedPages, pMarkupsOnly, false, false, false);
        }

        #endregion

        #endregion

        #endregion
    }
}
