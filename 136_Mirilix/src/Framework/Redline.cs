/*
 * Provides blocking methods that let the user pick points, a rectangle, a region or a colour on
 * the active document canvas. Each one makes a named interaction current on the input manager and
 * pumps the Windows Forms message loop until that interaction leaves the InProgress status. It
 * then reads the result through the active view's document context and resets the interaction in a
 * finally block. Accessors for the active document, page, view and context forward to _container,
 * and ActiveDocument and ActiveDocumentContext return null until mInitialized is set. Save checks
 * for unapplied redactions, saves dirty remote documents directly and sends local documents with
 * no directory to SaveAs. Every SaveAs overload fills in default arguments and ends in the
 * overload that takes a rectangle, and ExportRegionToOffice chains GetRectangle into that path.
 */
using System;
using Mirilix.Core.Utilities.Features;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dock;
using Mirilix.Framework.JavaScript;
using Mirilix.Framework.Support;
using Mirilix.Framework.Support.AutoComplete;
using Mirilix.Framework.Support.Preferences;
using Mirilix.Framework.Support.Security;
using Mirilix.Framework.Support.SpellCheck;
using Mirilix.Framework.Support.Undo;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.User;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Select;
using Mirilix.JavaScript;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Utilities;
using ICSharpCode.SharpZipLib.Zip;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.PageMan;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support.DialogShowAgain;
using Mirilix.Windows.PDF;
using Microsoft.Ink;
using Mirilix.Core.Utilities.Web;
using System.Drawing.Imaging;
using Mirilix.Fonts;
using System.ServiceModel;

namespace Mirilix.Framework
{
    public partial class Redline
    {
        #region Declarations
        /// <summary>
        /// Lowest zoom factor, 1/16 = 0.0625, which is one sixteenth of the unscaled size.
        /// </summary>
        public const float ZOOM_MINIMUM = 1F / 16F;
        #endregion Declarations
        #region Initialisation
        /// <summary>
        /// Static, so this counter and the flag below are shared by every Redline instance rather
        /// than held per instance.
        /// </summary>
        internal static int sCounter;
        internal static bool sFlag;
        private DradeZa.Handler eev;
        private DradeZa.Handler eew;
        private DradeZa.Handler eex;
        private DradeZa.Handler eey;
        private HandlerDocumentView eez;
        private HandlerDocumentView efa;
        private HandlerDocumentView efb;
        private Mirilix.Framework.View.HandlerDocumentContext efc;
        private DradeZa.Handler efd;
        private DradeZa.HandlerDocumentString efe;
        private Mirilix.Framework.View.HandlerDocumentContext2 eff;
        private Mirilix.Framework.View.HandlerDocumentContext efg;
        private Mirilix.Framework.View.HandlerDocumentContextBool efh;
        private DradeZa.HandlerPackageDocument efi;
        private DradeZa.HandlerPackageDocument efj;
        private Mirilix.Framework.View.HandlerDocumentContext efk;
        private Mirilix.Framework.View.HandlerDocumentContext efl;
        private Mirilix.Framework.View.HandlerDocumentContext efm;
        private Mirilix.Framework.View.HandlerDocumentContext efn;
        private Mirilix.Framework.View.HandlerDocumentContext efo;
        private Mirilix.Framework.View.HandlerDocumentContextBool efp;
        private DradeZa.Handler efq;
        private DradeZa.Handler efr;
        private Mirilix.Framework.HandlerPageSet efs;
        private Mirilix.Framework.HandlerPageSet eft;
        private Mirilix.Framework.HandlerPageSet efu;
        private Mirilix.Framework.HandlerPageSet efv;
        private Mirilix.Framework.HandlerPageSet efw;
        private Mirilix.Framework.HandlerPageSet efx;
        private DradeZa.HandlerDocument efy;
        private DradeZa.HandlerAnnotationList efz;
        private DradeZa.HandlerAnnotation ega;
        private DradeZa.HandlerAnnotation egb;
        private DradeZa.Handler egc;
        private Mirilix.Framework.HandlerAnnotation3DPartSelected egd;
        private DradeZa.Handler ege;
        private DradeZa.HandlerDocumentString egf;
        private DradeZa.HandlerBool egg;
        private DradeZa.HandlerBool egh;
        private DradeZa.Handler egi;
        private DradeZa.HandlerDocument egj;
        private DradeZa.Handler egk;
        private DradeZa.Handler egl;
        private DradeZa.Handler egm;
        private DradeZa.Handler egn;
        private DradeZa.HandlerCheckClosing ego;
        private Mirilix.Framework.HandlerPreferencePanelList egp;
        private DradeZa.HandlerDocumentRetBool egq;
        private DradeZa.HandlerDocument egr;
        private DradeZa.HandlerDocument egs;
        private System.EventHandler<EventArgs> mEventHandler;
        private DradeZa.HandlerDocument mDocumentHandler5;
        private Mirilix.Framework.HandlerCSIDfloat mCSIDFloatHandler;
        private DradeZa.Handler mHandler15;
        private static Redline sCore;
        private static RegistrationCoreVM sRegistrationCoreVM;
        private static bool sRegistrationFlag;
        private static string sRegistrationText1;
        private static string sRegistrationText2;
        private static string sRegistrationText3;
        private static int sRegistrationValue;
        private static EditionEnum sEdition;
        /// <summary>
        /// Created once when the type is initialised and shared by all instances; being readonly,
        /// the reference itself cannot be replaced afterwards.
        /// </summary>
        public static readonly FeatureSafe FeatureSafe = new FeatureSafe();
        private Documents mDocuments;
        private SaveFileDialog mSaveFileDialog;
        private OpenFileDialog mOpenFileDialog;
        private bool mStateFlag;
        private int mStateCount;
        private bool mInitialized;
        private DMSManager mDMSManager;
        private PageManager mPageManager;
        private TextManager mTextManager;
        private JavaScriptManager mJavaScriptManager;
        private UndoManager mUndoManager;
        private UnitsManager mUnitsManager;
        private DialogShowAgainManager mDialogShowAgainManager;
        private FeatureManager mFeatureManager;
        private PreferenceManager mPreferenceManager;
        private PreferenceKegManager mPreferenceKegManager;
        private AnnotationManager mAnnotationManager;
        private BatchAnnotationManager mBatchAnnotationManager;
        private SpellManager mSpellManager;
        private AutoCompleteManager mAutoCompleteManager;
        private DigitalIDManager mDigitalIDManager;
        private Mirilix.Framework.Support.EditTextManager mEditTextManager;
        private AFeatures mFeatures;
        private ADockTabs mDockTabs;
        private Document mDocument;
        private List<Annotation> mAnnotations;
        private System.Windows.Forms.Timer mTimer;
        private bool mTimerFlag;
        private bool? mOptionalFlag;
        /// <summary>
        /// Initialised inline to an empty list, unlike the other instance fields here, which start
        /// at their default values (null, false or zero).
        /// </summary>
        private List<MessageDelayItem> mMessageDelayItems = new List<MessageDelayItem>();
        private HandlerErrMessage mErrMessageHandler;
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
        #endregion Initialisation

        #region Public_Methods
        #region Get

        /// <summary>
        /// Waits for a point or points to be selected or it was aborted
        /// </summary>
        /// <param name="pPointCount"></param>
        /// <param name="pPage"></param>
        /// <param name="pPoints"></param>
        /// <returns>True when the point/points was selected, False if the selection was aborted</returns>
        public bool GetPoints(int pPointCount, out Page pPage, out BBPointF[] pPoints)
        {
            // No document switching, no points from another document, rotation 0 and not the
            // destination document, so the user-unit scaling in the full overload never runs on
            // this path.
            return GetPoints(pPointCount, false, out pPage, null, 0, false, out pPoints);
        }

        /// <summary>
        /// Waits for a point or points to be selected or it was aborted
        /// </summary>
        /// <param name="pPointCount"></param>
        /// <param name="pAllowDocumentSwitching"></param>
        /// <param name="pPage"></param>
        /// <param name="pPoints"></param>
        /// <returns>False if the selection was aborted </returns>
        public bool GetPoints(int pPointCount, bool pAllowDocumentSwitching, out Page pPage, out BBPointF[] pPoints)
        {
            // Same as the shorter overload, except that the caller decides whether the user may
            // switch to another document while picking.
            return GetPoints(pPointCount, pAllowDocumentSwitching, out pPage, null, 0, false, out pPoints);
        }

        /// <summary>
        /// Waits for a point or points to be selected or it was aborted
        /// </summary>
        /// <param name="pPointCount"></param>
        /// <param name="pAllowDocumentSwitching"></param>
        /// <param name="pPage"></param>
        /// <param name="pOtherDocsPoints"></param>
        /// <param name="pPoints"></param>
        /// <returns>False if the selection was aborted </returns>
        public bool GetPoints(int pPointCount, bool pAllowDocumentSwitching, out Page pPage, List<BBPointF> pOtherDocsPoints, int pOtherDocRotation, bool pIsDestDoc, out BBPointF[] pPoints)
        {
            Mirilix.Framework.View.DocumentView olddocumentView;

            // The try/finally makes sure SetDefaultInteraction runs on every exit, including the
            // early false returns and any exception raised while waiting.
            try
            {
                // Outputs are cleared up front, and every return path below also assigns them
                // explicitly before leaving.
                pPage = null;
                pPoints = null;

                // The view that is active before the pick is captured so it can be reactivated if
                // the user switched documents while picking; focusing its canvas sends keyboard
                // and mouse input there.
                olddocumentView = ActiveDocumentView;
                olddocumentView.DocumentCanvas.Focus();

                // The interaction is selected by name, and the cast below checks that what became
                // current is really a GetPDFPoints; if it is not, the method returns false without
                // waiting.
                _inputManager.SetCurrentInteraction("GetPoints");

                Mirilix.Framework.View.Input.Get.GetPDFPoints theGetPoints = _inputManager.CurrentInteraction as Mirilix.Framework.View.Input.Get.GetPDFPoints;
                if (theGetPoints == null)
                {
                    pPage = null;
                    pPoints = null;
                    return false;
                }

                // These settings are written onto the live interaction object after it becomes
                // current and before the wait loop starts polling its status.
                theGetPoints.PointCount = pPointCount;
                theGetPoints.AllowDocumentSwitching = pAllowDocumentSwitching;
                theGetPoints.OldPoints = pOtherDocsPoints;
                theGetPoints.OldRotation = pOtherDocRotation;

                // The caller blocks here while the UI stays responsive: DoEvents processes pending
                // mouse, keyboard and paint messages so the user can finish the pick, and
                // Sleep(50) keeps the poll from spinning. The status is therefore checked about
                // every 50 ms plus message-processing time.
                while (theGetPoints.Status == Mirilix.Framework.View.Input.Get.GetStatusEnu.InProgress)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                // Only Complete produces true; the loop has already left InProgress, and any other
                // status falls out of the switch to the false return below.
                switch (theGetPoints.Status)
                {
                    case Mirilix.Framework.View.Input.Get.GetStatusEnu.InProgress: break;

                    case Mirilix.Framework.View.Input.Get.GetStatusEnu.Complete:
                        {
                            // The active view is read again because, with switching allowed, the
                            // points may have been picked in a different document from the one
                            // captured before the loop.
                            Mirilix.Framework.View.DocumentView newDocumentView = ActiveDocumentView;
                            Mirilix.Framework.View.DocumentContext context = newDocumentView.DocumentContext;
                            if (context == null)
                            {
                                pPage = null;
                                pPoints = null;
                                return false;
                            }

                            // The page reported is the context's active page at the moment the
                            // pick finished.
                            pPage = context.ActivePage;

                            // Points that are not unique show a warning and fail the call; the key
                            // string identifies this particular warning to the show-again manager.
                            if (theGetPoints.PointsUnique() == false)
                            {
                                Core.DialogShowAgainManager.ShowDialog(Mirilix.Framework.Dialogs.DialogQuestion.DialogQuestionEnum.OK, Mirilix.Framework.Dialogs.DialogMessage.DialogMessageEnum.Warn, Mirilix.Properties.Resources.WarnAlignPoints, "OverlayAlignPointsWarningMsg");
                                pPage = null;
                                pPoints = null;
                                return false;
                            }
                            // The array comes back from the interaction, and the loop below may
                            // overwrite its elements in place.
                            pPoints = theGetPoints.AquirePoints();
                            if (pIsDestDoc == true && pPage != null && pPage.UserUnit != 1f)
                                //Dover: if this is a overlay and the points are collected from the dest doc 
                                //Then need to normalize pPoints so that they are in 72 DP/I correctly
                                //Pdf expects the points to be in 72 DP/I, for exmaple: User unit = 8.33 
                                //This method adjust the points that were obtained in view
                                //DP/I to be in PDF's 72 DP/I, cause the view is 72 DP/I X UserUnit. 
                            {
                                // Worked example: UserUnit 2 gives a factor of 1/2 = 0.5, so a
                                // view point (144, 72) becomes (72, 36). This only runs when
                                // pIsDestDoc is true and UserUnit is not exactly 1, and
                                // context.ActivePage is the same page already stored in pPage.
                                float lUserUnitChange = 1F / context.ActivePage.UserUnit;

                                for (int i = 0; i < pPoints.Length; i++)
                                {
                                    pPoints[i] = new BBPointF(pPoints[i].X * lUserUnitChange, pPoints[i].Y * lUserUnitChange);
                                }
                            }
                            // The views are compared by reference; if the pick ended in another
                            // document, the original view is reactivated so the caller continues
                            // with the document it started from.
                            if (olddocumentView != newDocumentView)
                            {
                                DoActivate(olddocumentView);
                            }
                            return true;
                        }
                }
                // Reached for any status other than Complete, such as an aborted pick.
                pPage = null;
                pPoints = null;
                return false;
            }
            finally
            {
                // Put back the default interaction whatever the outcome, so the picking mode never
                // outlives the call.
                Core.InputManager.SetDefaultInteraction();
            }
        }

        /// <summary>
        /// Waits for a rectangle to be selected or it was aborted
        /// </summary>
        /// <param name="pPage"></param>
        /// <param name="pRectangle"></param>
        /// <returns>False if the selection was aborted </returns>
        public bool GetRectangle(out Page pPage, out BBRectangleF pRectangle)
        {
            // Delegates with document switching disabled.
            return GetRectangle(false, out pPage, out pRectangle);
        }

        /// <summary>
        /// Waits for a rectangle to be selected or it was aborted
        /// </summary>
        /// <param name="pAllowDocumentSwitching"></param>
        /// <param name="pPage"></param>
        /// <param name="pRectangle"></param>
        /// <returns>False if the selection was aborted </returns>
        public bool GetRectangle(bool pAllowDocumentSwitching, out Page pPage, out BBRectangleF pRectangle)
        {
            // Follows the same pattern as GetPoints: capture the view, install the "GetRectangle"
            // interaction, poll until it finishes, read the result and reset to the default
            // interaction in finally.
            Mirilix.Framework.View.DocumentView olddocumentView;

            try
            {
                olddocumentView = ActiveDocumentView;
                olddocumentView.DocumentCanvas.Focus();

                Core.InputManager.SetCurrentInteraction("GetRectangle");

                Mirilix.Framework.View.Input.Get.GetPDFRectangle theGetRectangle = _inputManager.CurrentInteraction as Mirilix.Framework.View.Input.Get.GetPDFRectangle;
                if (theGetRectangle == null)
                {
                    pPage = null;
                    // On failure the rectangle output is BBRectangleF.Empty, because a struct-type
                    // result cannot be null.
                    pRectangle = BBRectangleF.Empty;
                    return false;
                }

                theGetRectangle.AllowDocumentSwitching = pAllowDocumentSwitching;

                // Polls the same way as GetPoints: process pending messages, then sleep 50 ms,
                // until the status leaves InProgress.
                while (theGetRectangle.Status == Mirilix.Framework.View.Input.Get.GetStatusEnu.InProgress)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                switch (theGetRectangle.Status)
                {
                    case Mirilix.Framework.View.Input.Get.GetStatusEnu.InProgress: break;

                    case Mirilix.Framework.View.Input.Get.GetStatusEnu.Complete:
                        {
                            Mirilix.Framework.View.DocumentView newDocView = ActiveDocumentView;
                            Mirilix.Framework.View.DocumentContext context = newDocView.DocumentContext;
                            if (context == null)
                            {
                                pPage = null;
                                pRectangle = BBRectangleF.Empty;
                                return false;
                            }

                            // Unlike GetPoints, the rectangle is returned exactly as the
                            // interaction gives it, with no user-unit scaling.
                            pPage = context.ActivePage;
                            pRectangle = theGetRectangle.AquireRectangle();

                            if (olddocumentView != newDocView) { DoActivate(olddocumentView); }    //An air wrap is not a container change, in this case we need to change it manually.
                            return true;
                        }
                }
                // Any non-Complete status ends here with a null page and an empty rectangle.
                pPage = null;
                pRectangle = BBRectangleF.Empty;
                return false;
            }
            finally
            {
                Core.InputManager.SetDefaultInteraction();
            }
        }

        /// <summary>
        /// Waits for a region to be selected or it was aborted
        /// </summary>
        /// <param name="pAllowDocumentSwitching"></param>
        /// <param name="pPage"></param>
        /// <param name="pPoint"></param>
        /// <returns>False if the selection was aborted </returns>
        public bool GetRegion(bool pAllowDocumentSwitching, out Page pPage, out BBPointF[] pPoint)
        {
            // Same flow as GetRectangle, but it uses the interaction registered as "SelectRegion"
            // and returns a point array instead of a rectangle.
            Mirilix.Framework.View.DocumentView olddocumentView;

            try
            {
                olddocumentView = ActiveDocumentView;
                olddocumentView.DocumentCanvas.Focus();

                Core.InputManager.SetCurrentInteraction("SelectRegion");

                // The cast target is SelectRegion, yet its status is tested against the same
                // GetStatusEnu values that the Get interactions use.
                SelectRegion theSelectRegion = _inputManager.CurrentInteraction as SelectRegion;
                if (theSelectRegion == null)
                {
                    pPage = null;
                    pPoint = null;
                    return false;
                }
                theSelectRegion.AllowDocumentSwitching = pAllowDocumentSwitching;

                // Blocks with message pumping and a 50 ms sleep until the region selection leaves
                // InProgress.
                while (theSelectRegion.Status == Mirilix.Framework.View.Input.Get.GetStatusEnu.InProgress)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                switch (theSelectRegion.Status)
                {
                    case Mirilix.Framework.View.Input.Get.GetStatusEnu.InProgress: break;

                    case Mirilix.Framework.View.Input.Get.GetStatusEnu.Complete:
                        {
                            Mirilix.Framework.View.DocumentView newDocuView = ActiveDocumentView;
                            Mirilix.Framework.View.DocumentContext context = newDocuView.DocumentContext;
                            if (context == null)
                            {
                                pPage = null;
                                pPoint = null;
                                return false;
                            }

                            pPage = context.ActivePage;
                            // The points are passed on as returned by the interaction, with no
                            // user-unit scaling.
                            pPoint = theSelectRegion.AquirePoints();

                            if (olddocumentView != newDocuView) { DoActivate(olddocumentView); }    //An air wrap is not a container change, in this case we need to change it manually.
                            return true;
                        }
                }

                // Any status other than Complete yields a null page and null points.
                pPage = null;
                pPoint = null;
                return false;
            }
            finally
            {
                Core.InputManager.SetDefaultInteraction();
            }
        }

        /// <summary>
        /// Blocks until the user picks a colour and returns BBColor.Transparent with false when the
        /// pick fails or is aborted. Unlike the other Get methods, it does not capture or restore
        /// the active view.
        /// </summary>
        public bool GetColor(out BBColor pColor)
        {
            object theKey = Core.InputManager.CurrentInteraction.Key;

            try
            {
                DocumentCanvas canvas = ActiveDocumentCanvas;
                canvas.Focus();
                // The interaction is installed with an extra true argument, and the canvas is
                // invalidated right after so it repaints under the new interaction.
                Core.InputManager.SetCurrentInteraction("GetColor", true);
                canvas.Invalidate();

                Mirilix.Framework.View.Input.Get.GetPDFColor theGetPDFColor = _inputManager.CurrentInteraction as Mirilix.Framework.View.Input.Get.GetPDFColor;
                if (theGetPDFColor == null)
                {
                    pColor = BBColor.Transparent;
                    return false;
                }

                // Same polling loop as the other Get methods: DoEvents, then a 50 ms sleep, while
                // the status is InProgress.
                while (theGetPDFColor.Status == Mirilix.Framework.View.Input.Get.GetStatusEnu.InProgress)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                switch (theGetPDFColor.Status)
                {
                    case Mirilix.Framework.View.Input.Get.GetStatusEnu.InProgress:
                        break;

                    case Mirilix.Framework.View.Input.Get.GetStatusEnu.Complete:
                        {
                            Mirilix.Framework.View.DocumentView documentView = ActiveDocumentView;
                            // A null document context after completion is treated as failure even
                            // though a colour was chosen.
                            Mirilix.Framework.View.DocumentContext context = documentView.DocumentContext;
                            if (context == null)
                            {
                                pColor = BBColor.Transparent;
                                return false;
                            }

                            pColor = theGetPDFColor.AquireColor();
                            return true;
                        }
                }
                pColor = BBColor.Transparent;
                return false;
            }
            finally
            {
                // Cleanup pops the interaction only when the colour picker is still current,
                // instead of forcing the default interaction as the other Get methods do; the view
                // is refreshed afterwards either way.
                if (_inputManager.CurrentInteraction is Mirilix.Framework.View.Input.Get.GetPDFColor)
                    Core.InputManager.PopInteraction();

                Core.DoViewRefresh();
            }
        }
        #endregion Get
        #region Active
        /// <summary>
        /// Returns null before initialisation. After that it prefers the document of the active
        /// context, falls back to the container's active package when no context is active, and
        /// returns null when neither exists.
        /// </summary>
        public Document ActiveDocument
        {
            get
            {
                if (mInitialized == false) { return null; }

                Mirilix.Framework.View.DocumentContext context = _container.ActiveDocumentContext;
                if (context != null)
                {
                    return context.Document;
                }

                Document LIdoc = _container.ActivePackage;
                if (LIdoc != null)
                {
                    return LIdoc;
                }

                return null;
            }
        }
        /// <summary>
        /// Unlike ActiveDocument, this does not check mInitialized; it returns null only when there
        /// is no active document context.
        /// </summary>
        public Page ActivePage
        {
            get
            {
                Mirilix.Framework.View.DocumentContext LIdocumentContext = _container.ActiveDocumentContext;
                if (LIdocumentContext == null)
                {
                    return null;
                }
                return LIdocumentContext.ActivePage;
            }
        }
        /// <summary>
        /// Precondition: an active document view must exist, because the getter reads
        /// DocumentCanvas from ActiveDocumentView without a null check.
        /// </summary>
        public Mirilix.Framework.View.DocumentCanvas ActiveDocumentCanvas
        {
            get
            {
                return ActiveDocumentView.DocumentCanvas;
            }

        }

        /// <summary>
        /// DradeZa.Document -  the Document object to be activated.
        /// </summary>
        /// <param name="pDocument"></param>
        public virtual void ActivateDocument(Document pDocument)
        {
            // Passes the request straight to the container; the overload below adds the choice
            // between taking focus and only switching tabs.
            _container.ActivateDocument(pDocument);
        }

        /// <summary>
        /// DradeZa.Document - the Document object to be activated.  Document: bool - True to focus on the document, or if False mearly to switch tabs for the document.
        /// </summary>
        /// <param name="pDocument"></param>
        /// <param name="pFocus"></param>
        public virtual void ActivateDocument(Document pDocument, bool pFocus)
        {
            _container.ActivateDocument(pDocument, pFocus);
        }

        public virtual void ActivateDocumentContext(Mirilix.Framework.View.DocumentContext pDocumentContext, bool pFocus)
        {
            _container.ActivateDocumentContext(pDocumentContext, pFocus);
        }

        /// <summary>
        /// Virtual, like the other forwarding members here, so a subclass can change how the active
        /// view is resolved without touching the container.
        /// </summary>
        public virtual Mirilix.Framework.View.DocumentView ActiveDocumentView
        {
            get
            {
                return _container.ActiveDocumentView;
            }
        }

        public virtual IEnumerable<Mirilix.Framework.View.DocumentView> DocumentViews { get { return _container.DocumentViews; } }

        /// <summary>
        /// The Get methods call this to reactivate the view that was active before a pick when the
        /// user switched documents during it.
        /// </summary>
        public virtual void DoActivate(Mirilix.Framework.View.DocumentView pDocumentView)
        {
            _container.DoActivate(pDocumentView);
        }

        public virtual List<Document> GetDocuments()
        {
            return _container.GetDocuments();
        }

        /// <summary>
        /// Guarded by mInitialized in the same way as ActiveDocument, so it returns null before
        /// initialisation even if the container already has an active context.
        /// </summary>
        public virtual Mirilix.Framework.View.DocumentContext ActiveDocumentContext
        {
            get
            {
                if (mInitialized == false) { return null; }

                return _container.ActiveDocumentContext;
            }
        }
        /// <summary>
        /// Returns every context the container holds for the document; the method below asks the
        /// container only for the inactive ones.
        /// </summary>
        public virtual List<Mirilix.Framework.View.DocumentContext> GetDocumentContexts(Document pDocument)
        {
            return _container.GetDocumentContexts(pDocument);
        }
        public virtual List<Mirilix.Framework.View.DocumentContext> GetInactiveDocumentContexts(Document pDocument)
        {
            return _container.GetInactiveDocumentContexts(pDocument);
        }
        public virtual Mirilix.Framework.View.DocumentContext FindDocumentContext(Document pDoc)
        {
            return _container.FindDocumentContext(pDoc);
        }
        #endregion
        #region Save

        /// <summary>
        /// Exports only the region the user drags out: it first resets input and stops if that
        /// reset reports failure, then waits on GetRectangle. An aborted pick exports nothing.
        /// </summary>
        public void ExportRegionToOffice(SaveAsType pSaveAsType)
        {
            if (!Core.InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }
            Page page;

            BBRectangleF rectangle;
            if (Core.GetRectangle(out page, out rectangle))
            {
                // Only the index of the page where the rectangle was drawn is exported, with
                // markupsOnly false and the rectangle passed on to SaveAs.
                System.Collections.Generic.List<int> pages = new List<int>();
                pages.Add(page.Index);
                Core.SaveAs(pSaveAsType, pages, false, rectangle);
            }
        }
        public bool Save()
        {
            // The boolean result of this reset is ignored here, whereas ExportRegionToOffice stops
            // when it is false.
            _inputManager.SetDefaultInteractionAndClearInputFlags();
            _container.DoFocus();
            bool retValue = false;
            Document LIdocument = ActiveDocument;
            // The markups dock tab is looked up by its "Markups" key and cast with as, and the
            // next line reads it without a null check.
            DockTabMarkup markupTab = Core.DockTabs["Markups"] as DockTabMarkup;

            // When redaction markups have not been applied, a Yes/No warning appears; No cancels
            // the save with false, and Yes goes on with the redactions still unapplied.
            if (markupTab.ContainsRedactMarkup)
            {
                Mirilix.Framework.Dialogs.DialogQuestion question = new Mirilix.Framework.Dialogs.DialogQuestion();
                question.SetupQuestion(Mirilix.Properties.Resources.StrUnappliedRedactions, Mirilix.Properties.Resources.WarnStrRedactAnnotSave,
                                       Mirilix.Framework.Dialogs.DialogQuestion.DialogQuestionEnum.Yes_No);
                question.DiaglogMsgType = Mirilix.Framework.Dialogs.DialogMessage.DialogMessageEnum.Warn;
                DialogResult answer = question.ShowDialog();
                // The dialog is disposed as soon as the answer is read, since only the
                // DialogResult is needed afterwards.
                question.Dispose();
                if (answer == DialogResult.No)
                {
                    return false;
                }
            }
            // With no active document the method returns false and skips the display refresh.
            if (LIdocument != null)
            {
                // A remote document is saved only when it is dirty, using the preferred save mode
                // and the canvas progress ID; this path has neither the registration check nor the
                // redirect to SaveAs.
                if (LIdocument.IsRemote)
                {
                    if (LIdocument.IsDirty)
                    {
                        retValue = LIdocument.Save(APreferences.Keg.DocumentSaveMode, ActiveDocumentCanvas.ProgressID);
                    }
                }
                else
                {
                    // A local document that is not a package attachment and whose FileName has no
                    // directory part is sent to SaveAs. For example, "Untitled.pdf" gives "" from
                    // GetDirectoryName, so the user is asked for a location; this path returns
                    // SaveAs's result and skips RefreshDisplay.
                    if (LIdocument.IsPackageAttachment == false && System.IO.Path.GetDirectoryName(LIdocument.FileName) == "")
                    {
                        return SaveAs();
                    }
                    else if (LIdocument.IsDirty && Core.ShowRegistration())
                    {
                        retValue = LIdocument.Save(APreferences.Keg.DocumentSaveMode, ActiveDocumentCanvas.ProgressID);
                    }
                }
                // Refreshes the display after both the remote and the local branch, whether or not
                // anything was saved.
                RefreshDisplay();

            }
            return retValue;
        }
        public bool SaveAs()
        {
            // Saving with no arguments means the PDF format for the active document.
            return SaveAs(SaveAsType.PDF);
        }
        public bool SaveAs(SaveAsType pSaveAsType)
        {
            // Fills in the defaults: the active document, prompt the user, no file name, no FDF
            // password option or field list, all pages, full content and no DMS options.
            return SaveAs(ActiveDocument, pSaveAsType, true, null, false, null, null, false, false, false, false);
        }
        public bool SaveAs(SaveAsType pSaveAsType, System.Collections.Generic.List<int> pSelectedPages, bool pMarkupsOnly)
        {
            // Same defaults, but the caller picks the pages and whether only markups are written.
            return SaveAs(ActiveDocument, pSaveAsType, true, null, false, null, pSelectedPages, pMarkupsOnly, false, false, false);
        }
        public bool SaveAs(SaveAsType pSaveAsType, System.Collections.Generic.List<int> pSelectedPages, bool pMarkupsOnly, BBRectangleF pRect)
        {
            // The only overload shown that passes a real rectangle; ExportRegionToOffice uses it
            // to export a user-selected region.
            return SaveAs(ActiveDocument, pSaveAsType, true, null, false, null, pSelectedPages, pMarkupsOnly, false, false, false, pRect);
        }

        public bool SaveAs(Document pDocument, SaveAsType pSaveAsType, bool pPrompt, string pFileName, bool pFDFNoPassword, List<string> pFDFFieldList, List<int> pSelectedPages, bool pMarkupsOnly,
                           bool pUseActiveDMS, bool pDisableDMS, bool pRestoreDirectory)
        {
            // Overloads that take no region pass BBRectangleF.Empty to the rectangle-taking
            // overload.
            BBRectangleF lRect = BBRectangleF.Empty;
            return SaveAs(pDocument, pSaveAsType, pPrompt, pFileName, pFDFNoPassword, pFDFFieldList, pSelectedPages, pMarkupsOnly, pUseActiveDMS, pDisableDMS, pRestoreDirectory, lRect);
        }
        #endregion
        #endregion Public_Methods
    }
}
