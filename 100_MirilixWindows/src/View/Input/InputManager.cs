/*
 * Routes Windows Forms mouse, keyboard, wheel and hover input, and input from a 3D device, to the
 * current interaction, which is a mode object. The current interaction is the top of a stack of
 * pushed interactions, or the default mode when the stack is empty. Interactions are built on
 * first request by loaders registered under string keys, and the results are cached by key. The
 * class also tracks modifier and space-bar state, shows and hides one shared tooltip, and runs two
 * timers: one for edge auto-pan and one for arrow-key panning or markup moving. Core document and
 * view events are forwarded to the current interaction. A map of 3D interactions, one per
 * registered scene context, gets the first chance at mouse down and up events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Framework.DocumentView;

using Mirilix.Core.Graphics;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.UI.Support;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;

using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;

using Mirilix.Revu.ViewModel.Core.Measurements;

using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View.MarkupButtons;
using Mirilix.Windows.View.BB3D.BB3DInteractions;

using Point = System.Drawing.Point;
using BBPoint = Mirilix.Core.Graphics.BBPoint;
using BBPointF = Mirilix.Core.Graphics.BBPointF;
using BBRectangle = Mirilix.Core.Graphics.BBRectangle;
using BBRectangleF = Mirilix.Core.Graphics.BBRectangleF;
using BBMath = Mirilix.Core.Graphics.BBMath;
using Input3D = Mirilix.Framework.View.Input.Input3D;


namespace Mirilix.Windows.View.Input
{
	/// <summary>
	/// Makes the interaction registered under a key when it is first asked for.
	/// </summary>
	public delegate AInteraction HandlerStringRetInteractionMode(string pKey);

	/// <summary>
	/// Raises a property change for "CurrentInteraction" whenever the stack is pushed, popped or
	/// cleared. Every handler here reads CurrentInteraction, which locks the stack and otherwise
	/// falls back to the default key. Handlers therefore get an interaction as long as the default
	/// key resolves to a cached or loadable entry.
	/// </summary>
	public class InputManager : WeakPropertyChangedNotifier, IInteractionManager, IInputManager
	{
		/// <summary>
		/// OnBeforeInteractionModeSwitch receives the old key, the new key and the push flag before
		/// the stack changes. OnAfterInteractionModeSwitch receives only the new key. It fires
		/// after the stack update and Init, but before the view refresh.
		/// </summary>
		public event HandlerStringStringBool OnBeforeInteractionModeSwitch;
		public event HandlerString OnAfterInteractionModeSwitch;
		public event Handler OnBeforeInteractionModeInit;
		/// <summary>
		/// The three mouse events are raised before the 3D interactions or the current interaction
		/// see the input. In MouseDown and MouseUp they are raised only after the blocking check,
		/// so a click that merely clears blocking raises neither of them.
		/// </summary>
		public event MouseEventHandler MouseDownEvent;
		public event MouseEventHandler MouseMoveEvent;
		public event MouseEventHandler MouseUpEvent;
		public event CursorCoordinatesHandler OnCursorCoordinatesChanged;
		/// <summary>
		/// The two locks are separate. m_oInteractionSyncRoot guards the interaction stack, and
		/// _interaction3DSyncRoot guards _current3DInteractions. The 3D handlers copy the values
		/// into a new list inside the lock before calling each interaction, so a callback that
		/// replaces a map entry does not break the enumeration.
		/// </summary>
		private object m_oInteractionSyncRoot = new object();
		private object _interaction3DSyncRoot = new object();


		#region Constants

		/// <summary>
		/// Width in pixels of the band along each canvas edge where auto-pan starts. It also caps
		/// each auto-pan step on either axis and is the fixed step size used when arrow keys pan
		/// the view.
		/// </summary>
		private const int AUTO_PAN_DMZ = 25;
        #endregion

        #region Member Variables
        /// <summary>
        /// m_oInteractionLoaders holds factories by key, and m_oInteractionMap holds what they
        /// built. Once a key is requested its loader result is stored whatever it is, so each
        /// loader runs only on the first request for its key.
        /// </summary>
        private Dictionary<string, HandlerStringRetInteractionMode> m_oInteractionLoaders;
		private Dictionary<string, AInteraction> m_oInteractionMap;
		private Input3D m_oInput3D;
		private PopupHandler m_oPopupHandler;
		private AInteraction m_oPanZoomInteraction;
		/// <summary>
		/// The last element is the current interaction. An empty list means the default interaction
		/// is current; the default is looked up by key and is not stored here.
		/// </summary>
		private List<AInteraction> m_oInteractionStack = null;
		/// <summary>
		/// Keyed by the interaction that was on top when another was pushed over it. Each entry
		/// holds that interaction's cursor and the core temp annotation, which PopInteraction
		/// restores when the interaction becomes the top again.
		/// </summary>
		private Dictionary<AInteraction, InteractionState> m_oInteractionState = null;//necessary to store data specific to the interaction on the stack
		/// <summary>
		/// Set on every MouseDown that passes the blocking check, in canvas client pixels.
		/// </summary>
		private BBPoint m_oMouseDownPoint;//unscaled mouse down point
		/// <summary>
		/// Last mouse-move position in PDF coordinates. MouseMove drops any event that maps to the
		/// same point, and SimulateMouseMove resets it to Empty so that the next move is processed.
		/// </summary>
		private BBPointF m_oCurrentPDFPoint;//scaled mouse down point
		private Annotation m_oMouseOverAnnotation;
		private ToolTip m_oToolTipAnnotation;
		private Annotation m_oLastToolTipAnnotation;
		private Page m_oLastToolTipPage;
		/// <summary>
		/// The annotation targeted by the latest mouse down, set by the left and right button
		/// paths. KeyDown also sets it from the focused or active annotation. MouseUp hands it to
		/// MouseUpRight and checks it for the shift-hyperlink case.
		/// </summary>
		private Annotation m_oCurrentInputAnnotation;
		private bool m_bSpaceBarDown;
		private bool m_bCTRLDown;
		private bool m_bSHIFTDown;
		private bool m_bALTDown;
		private bool m_bMouseOverDocCanvas;
		/// <summary>
		/// While set, SetSHIFTDown(false) returns early and leaves the shift flag down. Only
		/// SetSHIFTLock(false) releases it.
		/// </summary>
		private bool m_bSHIFTLock;
		private bool m_bTempStickyInteractionMode;
		/// <summary>
		/// When true, both ClearInputFlags overloads return without touching any modifier or space
		/// flag.
		/// </summary>
		private bool m_bPreserveInputFlags;
		/// <summary>
		/// Client location of a shift-click on an annotation. MouseUp multi-selects only if the
		/// release lies within the control point selection radius of this point on both axes.
		/// Clearing the flags resets it to Empty.
		/// </summary>
		private Point m_oShiftDownPoint;
		private KeyPanDirectionEnu m_eKeyPanDirection;
		/// <summary>
		/// Non-null while an undo batch opened by arrow-key markup moves is open.
		/// SetKeyPanDirection(None) must end or cancel that batch and then clears this field.
		/// </summary>
		private Document m_oMoveMarkupBatchBeginDocument;
		private Timer m_oKeyPanTimer;
		private Timer m_oAutoPanTimer;
		/// <summary>
		/// The mouse args that last triggered auto-pan. Timer ticks rebuild them with the current
		/// cursor position but keep the button, click count and delta.
		/// </summary>
		private MouseEventArgs m_oCachedAutoPanEventArgs;
		private string m_sDefaultInteractionMode;//Pan & Zoom is default
		/// <summary>
		/// One-shot flag set by SetSkipFocusOnInteractionChange. While it is set, a switch does not
		/// focus the canvas. It is cleared at the end of each switch that gets that far without an
		/// exception.
		/// </summary>
		private bool m_bSkipFocusOnInteractionChange;
		/// <summary>
		/// Holds one 3D interaction per registered scene context. Values may be null, so every call
		/// on them goes through a null-conditional operator.
		/// </summary>
		private Dictionary<VisibleSceneContext, ABB3DInteraction> _current3DInteractions = new Dictionary<VisibleSceneContext, ABB3DInteraction>();
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="InputManager"/> class.
		/// </summary>
		public InputManager(IEntitlementService entitlementService)
		{
			// Read at construction and re-read on every EntitlementChanged event. When false,
			// MouseMove blocks markup adding and cutout dragging over 3D views.
			_canMarkup3dViews = entitlementService.IsFeatureEnabled("SpecialtyContent.Markup3dViews");

			entitlementService.EntitlementChanged += (sender, args) =>
			{
				_canMarkup3dViews = entitlementService.IsFeatureEnabled("SpecialtyContent.Markup3dViews");
			};
			

            m_bMouseOverDocCanvas = false;
			m_oCurrentPDFPoint = BBPointF.Empty;

			m_oInteractionLoaders = new Dictionary<string, HandlerStringRetInteractionMode>();
			m_oInteractionMap = new Dictionary<string, AInteraction>();
			m_oInteractionStack = new List<AInteraction>();
			m_oInteractionState = new Dictionary<AInteraction, InteractionState>();
			// The pan-and-zoom interaction is built eagerly and cached, so the initial default key
			// "PanZoom" resolves even without a registered loader.
			m_oPanZoomInteraction = new PanZoomInteraction(this, null, Redline.Core?.BatchAnnotationManager, "PanZoom");
			m_oInteractionMap[m_oPanZoomInteraction.Key] = m_oPanZoomInteraction;


			m_oPopupHandler = new PopupHandler(this);

			m_sDefaultInteractionMode = "PanZoom";

			// Core events are hooked only when the core object exists. Without it, no document,
			// view, save or closing handler here ever fires. Each handler forwards to
			// CurrentInteraction.
			if(Redline.Core != null)
			{
				Redline.Core.OnDocumentContextSwitch += m_oRedline_OnDocumentContextSwitch;
				Redline.Core.OnDocumentContextPageSwitch += m_oRedline_OnDocumentContextPageSwitch;
				Redline.Core.OnBeforeDocumentContextPageSwitch += m_oRedline_OnBeforeDocumentContextPageSwitch;
				Redline.Core.OnDocumentContextClosed += Core_OnDocumentContextClosed;
				Redline.Core.OnBeforeViewSwitch += m_oRedline_OnBeforeViewSwitch;
				Redline.Core.OnViewSwitch += m_oRedline_OnViewSwitch;
				Redline.Core.OnBeforeDocumentContextSwitch += m_oRedline_OnBeforeDocumentContextSwitch;
				Redline.Core.OnAnnotationsSwitch += m_oRedline_OnAnnotationsSwitch;
				Redline.Core.OnBeforeCheckClosingDocuments += m_oRedline_OnBeforeCheckClosingDocuments;
				Redline.Core.Documents.OnDocSave += Documents_OnDocSave;
				Redline.Core.Documents.OnOptionalContentBeforeChanged += Documents_OnOptionalContentBeforeChanged;
				Redline.Core.OnRedlineClosing += Core_OnRedlineClosing;
			}

			// A profile change or a full-screen toggle resets to the default interaction and
			// clears the modifier flags. SetDefaultInteractionAndClearInputFlags refuses to do
			// this while a get-PDF interaction is current.
			if (Revu.Application?.ProfileManager != null)
			{
				Revu.Application.ProfileManager.ActiveProfileChanged += ProfileManager_ActiveProfileOrFullScreenChanged;
				Revu.Application.ProfileManager.FullScreenToggled += ProfileManager_ActiveProfileOrFullScreenChanged;
			}

			// One tooltip is shared by all canvases. Both delays are in milliseconds.
			m_oToolTipAnnotation = new ToolTip();
			m_oToolTipAnnotation.ReshowDelay = 500;
			m_oToolTipAnnotation.AutomaticDelay = 500;

			m_oLastToolTipAnnotation = null;
			m_oLastToolTipPage = null;

			m_bSpaceBarDown = false;
			m_bCTRLDown = false;
			m_bSHIFTDown = false;
			m_bALTDown = false;

			TempStickyInteractionMode = false;
			m_bPreserveInputFlags = false;
			m_oShiftDownPoint = Point.Empty;
			m_oMouseOverAnnotation = null;

			m_eKeyPanDirection = KeyPanDirectionEnu.None;
			// The key-pan timer waits 250 ms for its first tick, and then its tick handler drops
			// the interval to 10 ms, giving an initial delay followed by fast repeat. The auto-pan
			// timer always ticks every 10 ms while enabled.
			m_oKeyPanTimer = new Timer();
			m_oKeyPanTimer.Enabled = false;
			m_oKeyPanTimer.Interval = 250;
			m_oMoveMarkupBatchBeginDocument = null;

			m_oAutoPanTimer = new Timer();
			m_oAutoPanTimer.Enabled = false;
			m_oAutoPanTimer.Interval = 10;
			m_oCachedAutoPanEventArgs = null;

			m_bSkipFocusOnInteractionChange = false;

			m_oKeyPanTimer.Tick += m_oKeyPanTimer_Tick;
			m_oAutoPanTimer.Tick += m_oAutoPanTimer_Tick;

			// Preference updates connect or disconnect the 3D device, but only after Initialize3D
			// has created it.
			APreferences.Keg.OnPreferencesUpdated += PreferenceKeg_OnPreferencesUpdated;
		}

		private void ProfileManager_ActiveProfileOrFullScreenChanged(object sender, EventArgs e)
		{
			SetDefaultInteractionAndClearInputFlags();
		}

		bool _canMarkup3dViews;

		System.Windows.Forms.Cursor _previousCursor;
		System.Windows.Forms.Cursor _overrideCursor;
		bool _isBlockingInteraction = false;

		/// <summary>
		/// While blocking, the Denied cursor overrides whatever cursor is requested. Both branches
		/// re-apply the last requested cursor, so turning blocking off restores the cursor the
		/// interaction last asked for. Assigning the current value does nothing.
		/// </summary>
		public bool IsBlockingInteraction
		{
			get => _isBlockingInteraction;
			set
			{
				if (_isBlockingInteraction != value)
				{
					_isBlockingInteraction = value;

					if (_isBlockingInteraction)
					{
						_overrideCursor = CursorManager.Denied;
						SetDocumentViewCursor(_previousCursor);
					}
					else
					{
						_overrideCursor = null;
						SetDocumentViewCursor(_previousCursor);
					}
				}
			}
		}

		/// <summary>
		/// True when any registered 3D interaction reports the location inside its display context.
		/// Null entries count as not containing it.
		/// </summary>
		private bool IsMouseOver3dView (MouseEventArgs e)
		{
			lock (_interaction3DSyncRoot)
			{
				return _current3DInteractions.Values
					.ToArray()
					.Any(i => i?.IsInDisplayContext(e.Location) ?? false);
			}
		}


		#region Properties

        public BBPointF CurrentPDFPoint
        {
            get
            {
                return m_oCurrentPDFPoint;
            }
        }

		/// <summary>
		/// Reads the active view on every access and assumes an active view exists.
		/// </summary>
		protected DocumentCanvas ActiveDocumentCanvas
		{
			get
			{
				return Redline.Core.ActiveDocumentView.DocumentCanvas;
			}
		}

		public Annotation CurrentInputAnnotation
		{
			get
			{
				return m_oCurrentInputAnnotation;
			}
			set
			{
				m_oCurrentInputAnnotation = value;
			}
		}

		public void ClearCurrentInputAnnotation()
		{
			CurrentInputAnnotation = null;
		}

		/// <summary>
		/// The cached hover annotation is returned only if it belongs to the active document.
		/// Otherwise the cache is cleared on this read, so a hover annotation from a document that
		/// is no longer active is never handed out.
		/// </summary>
		public Annotation MouseOverAnnotation
		{
			get
			{
				// Make sure the mouse over annotation is still owned by the active document.
				if(Redline.Core.ActiveDocument == m_oMouseOverAnnotation?.Document)
					return m_oMouseOverAnnotation;

				m_oMouseOverAnnotation = null;
				return null;
			}
		}

		public PopupHandler PopupHandler
		{
			get
			{
				return m_oPopupHandler;
			}
		}

		#endregion

		/// <summary>
		/// Uses the current interaction's message, or the localized ready text if no interaction
		/// resolves.
		/// </summary>
		public string StatusMessage
		{
			get
			{
				var interaction = CurrentInteraction;

				return interaction != null ?
					interaction.Message :
					CoreLoc.Translated.StrReady;
			}
		}

		/// <summary>
		/// Records the requested cursor even while an override is in effect, so
		/// IsBlockingInteraction can re-apply it later. The effective cursor is assigned to every
		/// document view's canvas, except canvases that already show it.
		/// </summary>
		public void SetDocumentViewCursor(Cursor pCursor)
		{
			_previousCursor = pCursor;

			Cursor c = _overrideCursor ?? pCursor;

			foreach (var view in Redline.Core.DocumentViews)
			{
				if (view.DocumentCanvas.Cursor != c)
				{
					view.DocumentCanvas.Cursor = c;
				}
			}
		}

		/// <summary>
		/// The tooltip is hidden and its text reset only if the canvas has a window handle. It is
		/// deactivated in every case, and the last annotation and page are forgotten so the next
		/// hover can show a tooltip again.
		/// </summary>
		public void HideToolTip(DocumentCanvas pDocumentCanvas)
		{
			if (pDocumentCanvas.IsHandleCreated)
			{
				m_oToolTipAnnotation.Hide(pDocumentCanvas);
				m_oToolTipAnnotation.SetToolTip(pDocumentCanvas, null); // force it to reset
			}

			m_oToolTipAnnotation.Active = false;
			m_oLastToolTipAnnotation = null;
			m_oLastToolTipPage = null;
		}

		/// <summary>
		/// The first cutout region containing the point wins. For example, if regions 0 and 1 both
		/// contain it, the index is set to 0. If no region contains it, or the annotation has no
		/// cutouts, SelectedCutoutIndex is left unchanged.
		/// </summary>
		public static void SetSelectedCutoutIndex(Annotation pAnnotation, BBPointF pdfPoint, DocumentContext pDc)
		{
			if (pAnnotation == null || pAnnotation.CutoutRegions == null)
			{
				return;
			}

			for (int i = 0; i < pAnnotation.CutoutRegions.Count; ++i)
			{
				if (pAnnotation.CutoutRegions[i].HitTest(pdfPoint))
				{
					pDc.SelectedCutoutIndex = i;
					return;
				}
			}
		}

		#region Redline Events

		/// <summary>
		/// Hides any shown tooltip, tracked by its page, before forwarding the context switch.
		/// </summary>
		private void m_oRedline_OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
		{
			if (m_oLastToolTipPage != null)
			{
				HideToolTip(ActiveDocumentCanvas);
			}

			CurrentInteraction.OnDocumentContextSwitch(pDocumentContext as DocumentContext);
		}

		/// <summary>
		/// Hides the tooltip only when the newly active page differs from the page it was shown on.
		/// All 3D interactions are then dropped, because they belonged to the scene contexts of the
		/// previous page.
		/// </summary>
		private void m_oRedline_OnDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
		{
			if (m_oLastToolTipPage != null && pDocumentContext != null && pDocumentContext.ActivePage != m_oLastToolTipPage)
			{
				HideToolTip(ActiveDocumentCanvas);
			}

			CurrentInteraction.OnDocumentContextPageSwitch(pDocumentContext as DocumentContext);

			//Clear previously created interactions since they are new sheets
			lock (_interaction3DSyncRoot)
			{
				_current3DInteractions.Clear();
			}
		}

		private void m_oRedline_OnBeforeDocumentContextPageSwitch(IDocumentContextCore pDocumentContext)
		{
			CurrentInteraction.OnBeforeDocumentContextPageSwitch(pDocumentContext as DocumentContext);
		}

		/// <summary>
		/// Hides the tooltip only when the closed context's active page is the page it was shown
		/// on.
		/// </summary>
		private void Core_OnDocumentContextClosed(IDocumentContextCore pDocumentContext)
		{
			if (m_oLastToolTipPage != null && pDocumentContext != null && pDocumentContext.ActivePage == m_oLastToolTipPage)
			{
				HideToolTip(ActiveDocumentCanvas);
			}

			CurrentInteraction.OnDocumentContextClosed(pDocumentContext as DocumentContext);

			// After the last document is closed, reset default interaction and clear key flags as needed so user can immediately interact with UI.
			if (Redline.Core.GetDocuments().Count == 0)
			{
				SetDefaultInteractionAndClearInputFlags();
			}
		}

		private void m_oRedline_OnBeforeViewSwitch(DocumentView pDocumentView)
		{
			CurrentInteraction.OnBeforeViewSwitch(pDocumentView);
		}

		private void m_oRedline_OnViewSwitch(DocumentView pDocumentView)
		{
			CurrentInteraction.OnViewSwitch(pDocumentView);
		}

		/// <summary>
		/// The 3D device is created on the first switch to a non-null document context, before the
		/// interaction hears of the switch.
		/// </summary>
		private void m_oRedline_OnBeforeDocumentContextSwitch(IDocumentContextCore pOldDocumentContext, IDocumentContextCore pNewDocumentContext)
		{
			if (pNewDocumentContext != null)
			{
				Initialize3D();
			}

			CurrentInteraction.OnBeforeDocumentContextSwitch(pOldDocumentContext, pNewDocumentContext);
		}

		private void m_oRedline_OnAnnotationsSwitch(List<Annotation> pAnnotation)
		{
			CurrentInteraction.OnAnnotationSwitch(pAnnotation);
		}


		/// <summary>
		/// Lets the current interaction veto closing. A false return cancels the close check.
		/// </summary>
		private void m_oRedline_OnBeforeCheckClosingDocuments(EventArgsCheckClosing e)
		{
			if (!CurrentInteraction.OnBeforeCheckClosingDocuments())
			{
				e.Cancel = true;
            }
        }

        private void Documents_OnDocSave(Document pDocument)
		{
			CurrentInteraction.OnDocSave(pDocument);
		}

		private void Documents_OnOptionalContentBeforeChanged(Document pDocument)
		{
			CurrentInteraction.OnOptionalContentBeforeChanged(pDocument);
		}


		#region Redline event

		/// <summary>
		/// Shuts down the 3D device only if it was ever created.
		/// </summary>
		private void Core_OnRedlineClosing()
		{
			if (m_oInput3D != null)
			{
				// ...and disconnect from the 3D device.
				m_oInput3D.Shutdown();
			}
		}

		#endregion

		#endregion

		#region 3D

		/// <summary>
		/// Creates and initializes the device once and wires its events before any connect. It
		/// connects only if the 3D mouse preference is on; later preference changes go through
		/// PreferenceKeg_OnPreferencesUpdated.
		/// </summary>
		private void Initialize3D()
		{
			if (m_oInput3D == null)
			{
				m_oInput3D = new Input3D();
				m_oInput3D.Initialize();

				m_oInput3D.OnSensorInput += m_oInput3D_OnSensorInput;
				m_oInput3D.OnButtonDown += m_oInput3D_OnButtonDown;

                if(APreferences.Keg.Mouse3D)
					m_oInput3D.Connect();
			}
		}

		/// <summary>
		/// Reading this property creates the device on first use.
		/// </summary>
		public Input3D Input3D
		{
			get
			{
				Initialize3D();
				return m_oInput3D;
			}
		}

		/// <summary>
		/// Sensor axes and button presses from the 3D device go straight to the current
		/// interaction.
		/// </summary>
		private void m_oInput3D_OnSensorInput(double pX, double pY, double pZ, double pRX, double pRY, double pRZ)
		{
			CurrentInteraction.On3DSensorInput(pX, pY, pZ, pRX, pRY, pRZ);
		}

		private void m_oInput3D_OnButtonDown(int pButton)
		{
			CurrentInteraction.On3DButtonDown(pButton);
		}

		private void PreferenceKeg_OnPreferencesUpdated()
		{
			if (m_oInput3D == null)
				return;

            if(APreferences.Keg.Mouse3D)
				m_oInput3D.Connect();
			else
				m_oInput3D.Disconnect();
		}

        #endregion

        #region Actions

        public BBPoint MouseDownPoint
		{
			get
			{
				return m_oMouseDownPoint;
			}
		}

        public bool MouseOverDocCanvas
		{
			set
			{
				m_bMouseOverDocCanvas = value;
			}
			get
			{
				return m_bMouseOverDocCanvas;
			}
		}

		/// <summary>
		/// Only a document canvas sets the hover flag and notifies the application. Every sender is
		/// forwarded to the current interaction and to each 3D interaction. MouseLeave clears the
		/// flag for any sender and does not reach the 3D interactions.
		/// </summary>
		internal void MouseEnter(Control pSender)
		{
			if (pSender is DocumentCanvas)
			{
				MouseOverDocCanvas = true;
				Revu.Application.ProcessMouseEnter(pSender as DocumentCanvas);
			}

			CurrentInteraction.OnMouseEnter(pSender);
			lock (_interaction3DSyncRoot)
			{
				foreach (var interaction in new List<ABB3DInteraction>(_current3DInteractions.Values))
				{
					interaction?.OnMouseEnter(pSender);
				}
			}
		}

		internal void MouseLeave(Control pSender)
		{
			MouseOverDocCanvas = false;
			CurrentInteraction.OnMouseLeave(pSender);
		}

		public void MouseDown(MouseEventArgs e)
		{
			MouseDown(e, false);
		}

		/// <summary>
		/// Processing runs in this order: the blocking check, recording the down point, raising
		/// MouseDownEvent, the 3D interactions, dismissing the tooltip, then handling per button.
		/// Buttons are tested as flags, so a press reporting several buttons runs each matching
		/// branch in turn, and later branches may overwrite m_oCurrentInputAnnotation.
		/// </summary>
		public void MouseDown(MouseEventArgs e, bool pIsTouch)
		{
			//Special check so that ESC key can turn off when failing to get a scale reading.
			if (IsBlockingInteraction && !(CurrentInteraction is Windows.View.Input.Add.AddInkTablet))
			{
				// Clearing blocking first and then simulating Escape consumes the click. The
				// Escape goes through KeyDown, which resets to the default interaction unless the
				// current interaction intercepts Escape.
				IsBlockingInteraction = false;
				KeyDown(new KeyEventArgs(Keys.Escape));
				return;
			}


			// Stored before the 3D interactions run, so MouseDownPoint reflects the click even
			// when a 3D interaction consumes it.
			m_oMouseDownPoint = e.Location.ToBB();

			if (MouseDownEvent != null)
			{
				MouseDownEvent(this, e);
			}

			//Try to allow the 3D interactions to handle the click first, if they handled it, return early
			bool is3DMouseDown = false;
			lock (_interaction3DSyncRoot)
			{
				foreach (var interaction in new List<ABB3DInteraction>(_current3DInteractions.Values))
				{
					// The |= lets every 3D interaction receive the down event even after one has
					// handled it. Any true result skips all 2D processing.
					is3DMouseDown |= interaction?.MouseDown(this, e) ?? false;
				}
			}

			if (is3DMouseDown)
				return;

			DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

			DocumentContext dc = pDocumentCanvas.DocumentContext;
			Page pPage = dc?.ActivePage;

			// The canvas client point converted to PDF space. It is used for trigger hit testing
			// and cutout selection.
			BBPointF pdfPoint = pDocumentCanvas.ScreenToPDF((BBPointF)m_oMouseDownPoint);//in PDF coordinates

			// Any click dismisses an active tooltip. Clearing its text stops it from reappearing
			// on its own.
			if (m_oToolTipAnnotation.Active)
			{
				m_oToolTipAnnotation.SetToolTip(pDocumentCanvas, null);
				m_oToolTipAnnotation.Active = false;
			}

			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				// With the space bar held, a left press acts as a middle press with no annotation,
				// which is the same route the middle-button branch takes. The page click fires
				// only if no annotation is pending as input.
				if (m_bSpaceBarDown)
				{
					if (m_oCurrentInputAnnotation == null)
					{
						pDocumentCanvas.PageClick(e);
					}
					CurrentInteraction.MouseDownMiddle(e, null);
				}
				else if (pPage != null && dc != null && CurrentInteraction.AllowAnnotationSelection)
				{
					// A markup button takes the click before any annotation hit testing or
					// selection change.
					if (MarkupButtonManager.ProcessMouseDown(pDocumentCanvas, pPage, e.Location))
					{
						//do not process anything further if the click was processed by a markup button
						return;
					}

					// The trigger gets the PDF point and the modifier state. The scale is passed
					// per axis as the document scale times the base scale, together with the base
					// scales alone.
					TriggerItem pFullScreenItem = new TriggerItem(pdfPoint, TriggerItem.TriggerItemEnu.MouseDown, e.ToBB(), pIsTouch);
					List<Annotation> groupAnnots = null;
					groupAnnots = dc.SelectedInGroupAnnotations;
					Annotation triggerResult = pPage.Annotations.ProcessTrigger(pFullScreenItem, dc.Rotation, dc.Scale * Redline.BaseScaleX, dc.Scale * Redline.BaseScaleY, Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, groupAnnots);

					m_oCurrentInputAnnotation = triggerResult;

					// When the hit annotation is not already selected and the press lands on one
					// of its action or scale control points, the input annotation is dropped.
					// MouseDownLeft then receives null, and the selection and focus steps below
					// are skipped for that annotation.
					if (triggerResult != null && !dc.ActiveAnnotations.Contains(triggerResult))
					{
						ControlPoint cp = CurrentInteraction.TryGetControlPoint(triggerResult, (BBPointF)e.Location.ToBB());
						if (cp != null)
						{
							if (cp.BallType == ControlPoint.TypeEnum.ActionPoint)
							{
								m_oCurrentInputAnnotation = null;
							}
							else if (cp.BallType == ControlPoint.TypeEnum.Scale)
							{
								m_oCurrentInputAnnotation = null;
							}
						}
					}

					// A click on a popup selects the popup's parent, not the popup.
					if (m_oCurrentInputAnnotation is AnnotationPopup)
					{
						AnnotationPopup annotPopup = m_oCurrentInputAnnotation as AnnotationPopup;
						dc.ActiveAnnotation = annotPopup.PopupParent;
					}
					else if (m_oCurrentInputAnnotation != null)
					{
						// Shift-click only records the location for the multi-select check in
						// MouseUp and leaves the selection alone. Without shift, an annotation
						// allowing simple selection becomes the active annotation. Focus is set
						// whenever the annotation can take it.
						if (m_bSHIFTDown)
						{
							m_oShiftDownPoint = e.Location;
						}
						else if (m_oCurrentInputAnnotation.AllowSimpleSelection)
						{
							dc.ActiveAnnotation = m_oCurrentInputAnnotation;
						}

						if (m_oCurrentInputAnnotation.CanFocus)
						{
							dc.SetFocusedAnnotation(m_oCurrentInputAnnotation, true);
						}
					}
					else
					{
						// A click on empty page area clears the selection unless shift is held.
						// Focus is always cleared.
						if (!m_bSHIFTDown)
						{
							dc.ActiveAnnotation = null;
						}

						dc.ClearFocusedAnnotation();
					}

					if (m_oCurrentInputAnnotation == null)
					{
						pDocumentCanvas.PageClick(e);
					}
					CurrentInteraction.MouseDownLeft(e, m_oCurrentInputAnnotation);
				}
				else
				{
					// This branch runs when there is no page or context, or when the interaction
					// forbids selection. During an add, if exactly one selected annotation has the
					// same type as the core temp annotation, that annotation's data is copied into
					// the temp annotation. When the temp annotation's file name ends with
					// "btx.pdf", the Tool Chest tab item is updated from the markup instead.
					if (CurrentInteraction is IAddAnnotation)
					{
						//User has clicked empty area outside of an existing annotation while performing an add
						if (dc?.ActiveAnnotation != null)
						{
							// Allow TempAnnotation to properly mimic ActiveAnnotation
							if (dc.ActiveAnnotations.Count == 1 && dc.ActiveAnnotation?.TYPE == Redline.Core.TempAnnotation?.TYPE)
							{
								// Counts reuses of a selection as the template while adding. The
								// TempStickyInteractionMode setter resets the count.
								TempStickyInterractionAddCount++;
								if (!Redline.Core.TempAnnotation.Document.BaseFileName.EndsWith("btx.pdf", StringComparison.OrdinalIgnoreCase))
								{
									Redline.Core.TempAnnotation.SetData(dc.ActiveAnnotation.GetData(false, false), false, false);
								}
								else
								{
									DockTabToolChest oTab = Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;
									if (oTab != null)
									{
										AnnotationMarkup pMarkup = dc.ActiveAnnotation as AnnotationMarkup;
										if (pMarkup != null)
											oTab.UpdateItemFromTempAnnotation(pMarkup);
									}
								}
							}

							dc.ClearFocusedAnnotation();
						}
					}

					if (m_oCurrentInputAnnotation == null)
					{
						pDocumentCanvas.PageClick(e);
					}
					CurrentInteraction.MouseDownLeft(e, null);
				}
			}

			// The middle button is always forwarded without an annotation. This is also the path a
			// space-held left press takes.
			if ((e.Button & MouseButtons.Middle) == MouseButtons.Middle)
			{
				if (m_oCurrentInputAnnotation == null)
				{
					pDocumentCanvas.PageClick(e);
				}
				CurrentInteraction.MouseDownMiddle(e, null);
			}

			// A right press hit-tests with OverAnnotation rather than the trigger pass. An
			// annotation allowing simple selection is selected and gets its cutout index set;
			// otherwise it is focused if it can be. On a miss, the selection and focus are cleared
			// unless PreviewMouseDownRight returns true. When selection is not allowed, the input
			// annotation is cleared.
			if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
			{
				//Select the annotation under the cursor
				//if we are not in a selection mode dont do it
				if (CurrentInteraction.AllowAnnotationSelection)
				{
					if (dc != null)
					{
						m_oCurrentInputAnnotation = dc.ActivePage.Annotations.OverAnnotation(pdfPoint, dc.Rotation, dc.Scale * Redline.BaseScaleX, Redline.BaseScaleX);

						if (m_oCurrentInputAnnotation != null)
						{
							if (m_oCurrentInputAnnotation.AllowSimpleSelection)
							{
								dc.ActiveAnnotation = m_oCurrentInputAnnotation;
								SetSelectedCutoutIndex(m_oCurrentInputAnnotation, pdfPoint, dc);
							}
							else if (m_oCurrentInputAnnotation.CanFocus)
							{
								dc.SetFocusedAnnotation(m_oCurrentInputAnnotation, true);
							}
						}
						else if (!CurrentInteraction.PreviewMouseDownRight(e))
						{
							dc.ActiveAnnotation = null;
							dc.ClearFocusedAnnotation();
						}
					}
				}
				else
				{
					m_oCurrentInputAnnotation = null;
				}

				Redline.Core.RefreshDisplay();

				if (m_oCurrentInputAnnotation == null)
				{
					pDocumentCanvas.PageClick(e);
				}
				CurrentInteraction.MouseDownRight(e, m_oCurrentInputAnnotation);
			}



			//BACK and FORWARD buttons
			if ((e.Button & MouseButtons.XButton1) == MouseButtons.XButton1)
			{
				// The extra mouse buttons step back and forward through the view history, after
				// any other button branches.
				Revu.Application.PreviousView();
			}

			if ((e.Button & MouseButtons.XButton2) == MouseButtons.XButton2)
			{
				Revu.Application.NextView();
			}
		}

		public void MouseUp(MouseEventArgs e)
		{
			MouseUp(e, false);
		}

		/// <summary>
		/// Mirrors MouseDown: the blocking check, the event, then the 3D interactions, any of which
		/// can consume the release.
		/// </summary>
		public void MouseUp(MouseEventArgs e, bool pIsTouch)
		{
			//Special check so that ESC key can turn off when failing to get a scale reading.
			if (IsBlockingInteraction && !(CurrentInteraction is Windows.View.Input.Add.AddInkTablet))
			{
				IsBlockingInteraction = false;
				KeyDown(new KeyEventArgs(Keys.Escape));
				return;
			}

			if (MouseUpEvent != null)
			{
				MouseUpEvent(this, e);
			}


			//Try to allow the 3D interactions to handle the click first, if they handled it, return early
			bool is3DMouseUp = false;
			lock (_interaction3DSyncRoot)
			{
				foreach (var interaction in new List<ABB3DInteraction>(_current3DInteractions.Values))
				{
					is3DMouseUp |= interaction?.MouseUp(this, e) ?? false;
				}
			}

			if (is3DMouseUp)
				return;


			// Any release not consumed by a 3D interaction stops auto-pan, including the blocking
			// case above.
			m_oAutoPanTimer.Enabled = false;

			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				if (m_bSpaceBarDown)
				{
					CurrentInteraction.MouseUpMiddle(e, null);
				}
				else
				{
					DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

					DocumentContext dc = pDocumentCanvas.DocumentContext;
					Page pPage = dc?.ActivePage;

					if (pPage != null)
					{
						if (MarkupButtonManager.ProcessMouseUp(pDocumentCanvas, pPage, e.Location))
						{
							//do not process anything further if the click was processed by a markup button
							return;
						}

						Annotation triggerResult = null;

						// The trigger uses the release location, which is not necessarily the
						// press location.
						TriggerItem pFullScreenItem =
							new TriggerItem(pDocumentCanvas.ScreenToPDF((BBPointF)e.Location.ToBB()), TriggerItem.TriggerItemEnu.MouseUp,
								e.ToBB(), pIsTouch);
						AInteraction pCurrentInteraction = CurrentInteraction;

						Annotation shiftTriggerResult = null;
						bool skipMultiSelect;

						// When triggers are off, shiftTriggerResult stays null. A shift-release
						// over a hyperlink reuses the annotation from the press instead of running
						// the trigger again.
						if (pCurrentInteraction.AllowAnnotationTriggers)
						{
							List<Annotation> groupAnnots = null;

							if (Redline.Core.ActiveDocumentContext != null)
							{
								groupAnnots = Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations;
							}

							// skip on mouse up, for shift click hyperlink, we want the annotation under the mouse instead of the whole doc hyperlink on mouseup
							if (m_oCurrentInputAnnotation is AnnotationHyperlink && SHIFTDown)
							{
								shiftTriggerResult = m_oCurrentInputAnnotation;
							}
							else
							{
								shiftTriggerResult = pPage.Annotations.ProcessTrigger(pFullScreenItem, dc.Rotation,
								dc.Scale * Redline.BaseScaleX, dc.Scale * Redline.BaseScaleY,
								Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, groupAnnots);
							}

						}

						// When selection is allowed, MouseUpLeft receives the trigger result, and
						// a null result ends processing here. When it is not allowed, MouseUpLeft
						// receives null and triggerResult stays null for the check below.
						if (pCurrentInteraction.AllowAnnotationSelection)
						{
							triggerResult = shiftTriggerResult;

							pCurrentInteraction.MouseUpLeft(e, triggerResult);

							if (triggerResult == null)
							{
								return;
							}
						}
						else
						{
							pCurrentInteraction.MouseUpLeft(e, null);
						}

						// Read after MouseUpLeft, so the interaction can set it during that call.
						skipMultiSelect = pCurrentInteraction.SkipProcessMultiSelect;

						// Both axis distances must be strictly below the radius. For example, with
						// a radius of 5, a shift-down at (100,100) and a release at (103,98)
						// qualify, but a release at (105,100) does not.
						if (m_bSHIFTDown)
						{
							if (Math.Abs(e.Location.X - m_oShiftDownPoint.X) <
								ControlPoint.CONTROL_POINT_SELECTION_RADIUS)
							{
								if (Math.Abs(e.Location.Y - m_oShiftDownPoint.Y) <
									ControlPoint.CONTROL_POINT_SELECTION_RADIUS)
								{
									if (triggerResult == null)
									{
										if (CurrentInteraction.AllowAnnotationSelection)
										{
											// Reached only when triggerResult is still null. The
											// condition reads CurrentInteraction again, which
											// MouseUpLeft may have switched.
											pFullScreenItem =
												new TriggerItem(pDocumentCanvas.ScreenToPDF((BBPointF)e.Location.ToBB()),
													TriggerItem.TriggerItemEnu.MouseUp, e.ToBB(), pIsTouch);

											List<Annotation> groupAnnots = null;

											if (Redline.Core.ActiveDocumentContext != null)
											{
												groupAnnots = Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations;
											}

											triggerResult = pPage.Annotations.ProcessTrigger(pFullScreenItem, dc.Rotation,
												dc.Scale * Redline.BaseScaleX, dc.Scale * Redline.BaseScaleY,
												Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, groupAnnots);

										}
									}

									if (triggerResult != null)
									{
										if(!skipMultiSelect)
											dc.ProcessMultiSelectAnnotation(triggerResult);
									}
								}
							}
						}
					}
					else
					{
						CurrentInteraction.MouseUpLeft(e, null);
					}
				}
			}

			if ((e.Button & MouseButtons.Middle) == MouseButtons.Middle)
			{
				CurrentInteraction.MouseUpMiddle(e, null);
			}

			if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
			{
				CurrentInteraction.MouseUpRight(e, m_oCurrentInputAnnotation);
			}
		}

		/// <summary>
		/// Clearing the cached PDF point keeps the duplicate filter from dropping this event. It
		/// then synthesizes a no-button move at the cursor position on the active canvas.
		/// </summary>
		public void SimulateMouseMove()
		{
            m_oCurrentPDFPoint = BBPointF.Empty;

			DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

			Point pPoint = pDocumentCanvas.PointToClient(Cursor.Position);
			MouseMove(pDocumentCanvas, new MouseEventArgs(MouseButtons.None, 0, pPoint.X, pPoint.Y, 0));
		}

		public void MouseMove(Control pSender, MouseEventArgs e)
		{
			MouseMove(pSender, e, false);
		}

		/// <summary>
		/// Runs only for a DocumentCanvas sender that has a context and an active page. The order
		/// is: duplicate filter, auto-pan and coordinate reporting, remapping for a non-active
		/// canvas, markup buttons, hover trigger, tooltip hiding, the 3D blocking check,
		/// MouseMoveEvent, the 3D interactions, then dispatch by button.
		/// </summary>
		public void MouseMove(Control pSender, MouseEventArgs e, bool pIsTouch)
		{
			DocumentCanvas pDocumentCanvas = pSender as DocumentCanvas;

			if (pDocumentCanvas == null)
			{
				return;
			}

			DocumentContext dc = pDocumentCanvas.DocumentContext;

			if (dc == null)
			{
				return;
			}

			Page pPage = dc.ActivePage;

			if (pPage == null)
			{
				return;
			}

			BBPoint pScreenPoint = e.Location.ToBB();
			BBPointF pdfPoint = pDocumentCanvas.ScreenToPDF((BBPointF)pScreenPoint);//in PDF coordinates

			// Moves that map to the same PDF point are dropped. Auto-pan ticks still get through,
			// because shifting the view changes the PDF point under a still cursor.
			if (GraphicUtil.ComparePoints(pdfPoint, m_oCurrentPDFPoint))
			{
				return;
			}
			else
			{
				m_oCurrentPDFPoint = pdfPoint;
			}

			AInteraction pCurrentInteraction = CurrentInteraction;
			bool panning = pCurrentInteraction.Panning;

			if (!panning)
			{
				ProcessAutoPan(pDocumentCanvas, e);

				// The reported coordinates have the page offset removed and the axis flipped, and
				// are then scaled by the unit multiplier. For example, with a multiplier of 2, a
				// page point of (10,20) is reported as (20,40).
				if (OnCursorCoordinatesChanged != null)
				{
					BBPointF pdfToScreen = pDocumentCanvas.ScreenToPDF((BBPointF)pScreenPoint);
					pdfToScreen = pPage.RemovePageOffset(pdfToScreen);
					pdfToScreen = (BBPointF)pPage.ConvertPointToFlippedAxis(pdfToScreen, false);
					float mV = Redline.Core.UnitsManager.GetUnitMultiplier();
					pdfToScreen.X *= mV;
					pdfToScreen.Y *= mV;

					OnCursorCoordinatesChanged(pdfToScreen);
				}
			}

			// A move from a non-active canvas is scaled by the ratio of the two aspect ratios and
			// shifted by the active canvas width. For example, a 1000x500 sender (2.0) against an
			// 800x800 active canvas (1.0) gives mM = 2, so (10,20) becomes (820,40). If the active
			// canvas's screen lies further right, it becomes (-780,40). The PDF point was computed
			// before this remapping.
			if (!pDocumentCanvas.Equals(ActiveDocumentCanvas))
			{
				Screen primaryActiveScreen = Screen.FromControl(ActiveDocumentCanvas);
				Screen primarySecondaryScreen = Screen.FromControl(pDocumentCanvas);

				float mM = ((float)pDocumentCanvas.Width / (float)pDocumentCanvas.Height) / ((float)ActiveDocumentCanvas.Width / (float)ActiveDocumentCanvas.Height);
				float xAdjust = ActiveDocumentCanvas.Width;

				if (primaryActiveScreen.Bounds.X > primarySecondaryScreen.Bounds.X)
				{
					xAdjust *= -1;
				}

				BBPointF newPoint = new BBPointF(mM * e.X + xAdjust, mM * e.Y);

				e = new MouseEventArgs(e.Button, e.Clicks, (int)newPoint.X, (int)newPoint.Y, e.Delta);
			}

			if (!panning && pPage != null)
			{
				// Markup buttons see the move only while selection is allowed, and a true result
				// ends all further processing of the move.
				if (pCurrentInteraction.AllowAnnotationSelection &&
					MarkupButtonManager.ProcessMouseMove(dc.DocumentCanvas as DocumentCanvas, pPage, e.Location, this))
				{
					//do not process anything further if the mouse is over a snap point and rubberband assist is enabled
					return;
				}

				// The hover trigger uses the cached PDF point from the unremapped location.
				TriggerItem pFullScreenItem = new TriggerItem(m_oCurrentPDFPoint, TriggerItem.TriggerItemEnu.MouseOver, e.ToBB(), pIsTouch);
				List<Annotation> groupAnnots = null;
				if(Redline.Core.ActiveDocumentContext != null)
				{
					groupAnnots = Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations;
				}
				Annotation pMoveOverItem = pPage.Annotations.ProcessTrigger(pFullScreenItem, dc.Rotation, dc.Scale * Redline.BaseScaleX, dc.Scale * Redline.BaseScaleY, Redline.BaseScaleX, Redline.BaseScaleY, SHIFTDown, CTRLDown, ALTDown, groupAnnots);

				// The hover annotation is refreshed only while selection is allowed. Otherwise the
				// old one is kept unless it belongs to a document that is no longer active.
				if (CurrentInteraction.AllowAnnotationSelection)
				{
					m_oMouseOverAnnotation = pMoveOverItem;
				}
				// Clear this out if it's not part of the active document anymore.
				else if (m_oMouseOverAnnotation?.Document != Redline.Core.ActiveDocument)
				{
					m_oMouseOverAnnotation = null;
				}
			}


			// An annotation tooltip is hidden once the hover target changes. A grouped child
			// counts as its group parent, as in MouseHover. A URL tooltip is hidden when no URL
			// lies under the pointer. Any other active tooltip is hidden.
			if (m_oToolTipAnnotation.Active)
			{
				if (m_oLastToolTipAnnotation != null)
				{
					Annotation itemToBeCompared = m_oMouseOverAnnotation;

					if ((m_oMouseOverAnnotation is AnnotationMarkup) && (m_oMouseOverAnnotation as AnnotationMarkup).IsGroupedChild)
					{
						itemToBeCompared = (m_oMouseOverAnnotation as AnnotationMarkup).GroupParent;
					}

					if (itemToBeCompared != m_oLastToolTipAnnotation)
					{
						HideToolTip(ActiveDocumentCanvas);
					}
				}
				else if (pCurrentInteraction.AllowHyperlinksInPDF)
				{
					string strURL;
					if (!Redline.Core.TextManager.TryGetURL((BBPointF)e.Location.ToBB(), out strURL))
					{
						HideToolTip(ActiveDocumentCanvas);
					}
				}
				else
				{
					HideToolTip(ActiveDocumentCanvas);
				}
			}

			// Without the 3D markup entitlement, blocking turns on while adding markup or dragging
			// cutout points over a 3D view and turns off elsewhere. The setter changes the cursor
			// only when the value flips.
			if (!_canMarkup3dViews)
			{
				bool isAddingMarkup = CurrentInteraction is IAddAnnotation || CurrentInteraction is IPDFDragCutoutPoints;
				IsBlockingInteraction = isAddingMarkup && IsMouseOver3dView(e);
			}

			OnMouseMove(pSender, e);

			// Unlike down and up, a 3D result here does not stop button dispatch. It only keeps
			// the move from reaching the hover handlers at the end.
			bool isProcessed = false;

			lock (_interaction3DSyncRoot)
			{
				foreach (var interaction in new List<ABB3DInteraction>(_current3DInteractions.Values))
				{
					isProcessed |= interaction?.MouseMove(pSender, e) ?? false;
				}
			}

			// With the space bar held, a left drag goes to the middle-button handler without an
			// annotation. Any pressed button marks the move as processed.
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				if (m_bSpaceBarDown)
				{
					pCurrentInteraction.MouseMoveMiddle(e, null);
				}
				else
				{
					pCurrentInteraction.MouseMoveLeft(e, m_oMouseOverAnnotation);
				}

				isProcessed = true;
			}

			if ((e.Button & MouseButtons.Middle) == MouseButtons.Middle)
			{
				pCurrentInteraction.MouseMoveMiddle(e, m_oMouseOverAnnotation);
				isProcessed = true;
			}

			if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
			{
				pCurrentInteraction.MouseMoveRight(e, m_oMouseOverAnnotation);
				isProcessed = true;
			}

			// Moves with no button that no 3D interaction handled go to the space-bar or plain
			// hover handler.
			if (!isProcessed)
			{
				if (m_bSpaceBarDown)
				{
					pCurrentInteraction.MouseMoveSpacebar(pDocumentCanvas, e, m_oMouseOverAnnotation);
				}
				else
				{
					pCurrentInteraction.MouseMove(pDocumentCanvas, e, m_oMouseOverAnnotation);
				}
			}
		}

		/// <summary>
		/// Horizontal wheel input reaches the interaction only when both the horizontal scroll bar
		/// and horizontal wheel preferences are on. Otherwise it is ignored.
		/// </summary>
		public void HMouseWheel(Control pSender, MouseEventArgs e)
		{
			//Horizontal Wheel with mouse wheel only, no shift
			bool hScrollUsingMouseWheel = DradeZa.APreferences.Keg.HorizontalScrollbar &&
				DradeZa.APreferences.Keg.HorizontalMouseWheel;

			if (hScrollUsingMouseWheel)
			{
				CurrentInteraction.HMouseWheel(e, null);
			}
		}

		public void MouseWheel(Control pSender, MouseEventArgs e)
		{
			var screenPoint = pSender.PointToScreen(e.Location);

			// Wheel events outside the sender's client area are offered to the application first,
			// and they stop here if the application handles them.
			if (!pSender.ClientRectangle.Contains(e.Location) && Revu.Application.ProcessMouseWheel(e, screenPoint))
			{
				return;
			}

			// The location is converted through screen coordinates into the active canvas, so a
			// wheel over another control acts on the active canvas at the pointer's position.
			var clientPoint = ActiveDocumentCanvas.PointToClient(screenPoint);
			e = new MouseEventArgs(e.Button, e.Clicks, clientPoint.X, clientPoint.Y, e.Delta);

			CurrentInteraction.MouseWheel(e, null);
		}

		/// <summary>
		/// Shows at most one tooltip per hover, in this order of priority: annotation text, PDF
		/// hyperlink, markup button. The finally block always resets hover tracking on the canvas
		/// handle and ignores any failure.
		/// </summary>
		public void MouseHover(EventArgs e)
		{
			DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

			try
			{
				AInteraction pCurrentInteraction = CurrentInteraction;

				// Only interactions that allow selection or hyperlinks show hover tooltips, and
				// none are shown while a rich text area is being edited.
				if (!pCurrentInteraction.AllowAnnotationSelection && !pCurrentInteraction.AllowHyperlinksInPDF)
				{
					//only proceed with annotation selection or exam doc hyperlinks
					return;
				}

				if (pCurrentInteraction is Edit.AEditRichText)
				{
					//Don't show any tooltips while editing RichText Area
					return;
				}

				Page pPage = pDocumentCanvas.DocumentContext != null ? pDocumentCanvas.DocumentContext.ActivePage : null;
				if (pPage == null)
				{
					return;
				}

				Annotation foundAnnot = null;
				DocumentContext dc = pDocumentCanvas.DocumentContext;
				if (pPage != null && dc != null)
				{
					if (pCurrentInteraction.AllowAnnotationSelection)
					{
						foundAnnot = pPage.Annotations.OverAnnotation(m_oCurrentPDFPoint, dc.Rotation, dc.Scale * Redline.BaseScaleX, Redline.BaseScaleX);
					}
				}

				// For a grouped child, the tooltip text comes from the group parent, but
				// UpdateMouseText still runs on the child markup.
				AnnotationMarkup foundAnnotMarkup = foundAnnot as AnnotationMarkup;
				if (foundAnnotMarkup != null && foundAnnotMarkup.IsGroupedChild)
				{
					foundAnnot = foundAnnotMarkup.GroupParent;
				}

				if (foundAnnotMarkup != null)
				{
					foundAnnotMarkup.UpdateMouseText(m_oCurrentPDFPoint);
				}

				string foundAnnotMarkupText = foundAnnot?.ToolTipText;

				bool alreadyOpenPopup = false;

				// let the popup themselves handle the tooltips on the popup text
				foreach (var popup in pPage.Annotations.PopupsWithRemote)
				{
					if (popup.PopupParent == foundAnnot && popup.Open)
					{
						alreadyOpenPopup = true;
						break;
					}
				}

				// Skipped when the annotation's popup is already open, when the text is empty, for
				// free text, and for arrow lines. Other line types, such as distance measurements,
				// keep their tooltip.
				if (!alreadyOpenPopup && foundAnnotMarkupText != null && foundAnnotMarkupText != "" && !(foundAnnot is AnnotationFreeText))
				{
					// if it's a line arrow, only show the tooltip when it has text on it
					// if it's a distance markup with no dimraines, we still want the tooltip since it will have the measurement
					if (!(foundAnnot is AnnotationLine) || ((foundAnnot as AnnotationLine).LineType != AnnotationLine.LineTypeEnum.Arrow))
					{
						// Hovering again over the annotation that already has the tooltip returns
						// without showing it again. The tooltip is placed below the cursor by
						// adding the cursor height to Y.
						if (foundAnnot != m_oLastToolTipAnnotation)
						{
							BBPointF screen = pDocumentCanvas.PDFToScreen(m_oCurrentPDFPoint);

							m_oToolTipAnnotation.Active = true;
							m_oToolTipAnnotation.Show(foundAnnotMarkupText, pDocumentCanvas, (int)screen.X,
								(int)screen.Y + pDocumentCanvas.Cursor.Size.Height);

							m_oLastToolTipAnnotation = foundAnnot;
							m_oLastToolTipPage = pPage;
						}

						return;
					}
				}

				// no tooltip, but still might show a link
				if (pCurrentInteraction.AllowHyperlinksInPDF)
				{
					// For hyperlinks, the page and the URL are recorded but no annotation is.
					// MouseMove then hides this tooltip as soon as no URL lies under the pointer.
					BBPointF screen = pDocumentCanvas.PDFToScreen(m_oCurrentPDFPoint);

					string strURL;
					if (Redline.Core.TextManager.TryGetURL(screen, out strURL))
					{
						m_oToolTipAnnotation.Active = true;
						m_oToolTipAnnotation.Show(strURL, pDocumentCanvas, (int)screen.X,
							(int)screen.Y + pDocumentCanvas.Cursor.Size.Height);

						m_oLastToolTipPage = pPage;

						return;
					}
				}

				// Markup button tooltips are shown only while selection is allowed, at the rounded
				// screen point.
				if (CurrentInteraction.AllowAnnotationSelection)
				{
					BBPointF screen = pDocumentCanvas.PDFToScreen(m_oCurrentPDFPoint);

					string markupButtonTooltip;
					if (MarkupButtonManager.TryProcessMouseHover(pDocumentCanvas, pPage, Point.Round(screen.ToGDI()), out markupButtonTooltip))
					{
						//Display tooltip if mouse is above one
						m_oToolTipAnnotation.Active = true;
						m_oToolTipAnnotation.Show(markupButtonTooltip, pDocumentCanvas, (int)screen.X,
							(int)screen.Y + pDocumentCanvas.Cursor.Size.Height);

						m_oLastToolTipPage = pPage;

						return;
					}
				}


				// With nothing shown, both the annotation and the page are forgotten, so the next
				// hover over the same annotation shows its tooltip again.
				m_oLastToolTipAnnotation = null;
				m_oLastToolTipPage = null;
			}
			finally
			{
				// Without this reset the hover event would not fire again for this canvas.
				try
				{
					// run this cleanup to try to prevent issues such as Bug:54846
					FormsUtil.ResetMouseHover(pDocumentCanvas.Handle);
				}
				catch
				{
					// ignored
				}
			}
		}

		private void OnMouseMove(Control pSender, MouseEventArgs e)
		{
			if (MouseMoveEvent != null)
			{
				MouseMoveEvent(pSender, e);
			}
		}

		internal bool MouseWheelZoom
		{
			get
			{
				// The zoom rectangle interaction always returns true, ignoring both the
				// preferences and Ctrl.
				if (CurrentInteraction.Key == "ZoomRectangle")
				{
					return true;
				}

				bool retVal = true;

				// A Zoom preference yields false and a Scroll preference yields true. Other
				// layouts or preference values keep true. Ctrl inverts the result. For example, a
				// continuous layout set to Zoom gives false, or true with Ctrl held.
				switch (Redline.Core.ActiveDocumentView.PageLayout)
				{
					case PageLayoutEnum.SinglePage:
					case PageLayoutEnum.Facing:
					case PageLayoutEnum.BookView:
						switch (APreferences.Keg.MouseWheelZoomSingle)
						{
							case APreferences.MouseWheelZoomEnum.Zoom:
								retVal = false;
								break;
							case APreferences.MouseWheelZoomEnum.Scroll:
								retVal = true;
								break;
						}
						break;
					case PageLayoutEnum.Continuous:
					case PageLayoutEnum.ContinuousFacing:
					case PageLayoutEnum.ContinuousBook:
						switch (APreferences.Keg.MouseWheelZoomContinuous)
						{
							case APreferences.MouseWheelZoomEnum.Zoom:
								retVal = false;
								break;
							case APreferences.MouseWheelZoomEnum.Scroll:
								retVal = true;
								break;
						}
						break;
				}

				if (m_bCTRLDown)
				{
					retVal = !retVal;
				}

				return retVal;
			}
		}

		internal delegate void MoveRelativeHandler(float pX, float pY);

		/// <summary>
		/// Decides whether to pan from the interaction's auto-pan mode, its filter, and the
		/// pointer's position relative to the page and the canvas. It then computes a step per
		/// axis, clamps it, and moves the view. Every exit that does not move the view disables the
		/// timer.
		/// </summary>
		internal void ProcessAutoPan(DocumentCanvas pDocumentCanvas, MouseEventArgs e)
		{
			AInteraction pCurrentInteraction = CurrentInteraction;
			bool doAutoPan = false;

			// MouseDown mode pans only while a button is held; MouseMove mode pans on any move.
			// Other modes do not pan.
			switch (pCurrentInteraction.AutoPan)
			{
				case AInteraction.AutoPanTypeEnu.MouseDown:
					doAutoPan = (e.Button != MouseButtons.None);
					break;
				case AInteraction.AutoPanTypeEnu.MouseMove:
					doAutoPan = true;
					break;
			}

			if (doAutoPan)
			{
				doAutoPan = pCurrentInteraction.AutoPanFilter(e.Location);
			}

			if (doAutoPan)
			{
				m_oCachedAutoPanEventArgs = e;

				// If the event came from another canvas, the pointer is measured again in the
				// active canvas's own coordinates.
				DocumentCanvas pAutoPanControl = ActiveDocumentCanvas == null ? pDocumentCanvas : ActiveDocumentCanvas;
				BBPointF pClientPoint = (BBPointF)e.Location.ToBB();
				if (pDocumentCanvas != pAutoPanControl)
				{
					pClientPoint = (BBPointF)pAutoPanControl.PointToClient(Cursor.Position).ToBB();
				}
				BBPointF pPDFPoint = pAutoPanControl.ScreenToPDF(pClientPoint);

				DocumentContext dc = pAutoPanControl.DocumentContext;
				Page pPage = dc.ActivePage;
				float activePageScaledWidth = dc.ActivePageWidth * dc.Scale * Redline.BaseScaleX;
				float activePageScaledHeight = dc.ActivePageHeight * dc.Scale * Redline.BaseScaleY;
				
				// Inside the crop box, auto-pan goes ahead. Outside it, auto-pan goes ahead only
				// when the pointer is past a canvas edge and the page still reaches that edge
				// within a 5-pixel margin.
				doAutoPan = pPage.CropBox.Contains(pPDFPoint);
				if (!doAutoPan)
				{
					if (pClientPoint.X < 0 && dc.ScreenOffset.X < 5)
					{
						doAutoPan = true;
					}
					else if (pClientPoint.X > pAutoPanControl.Width && (dc.ScreenOffset.X + activePageScaledWidth) > (pAutoPanControl.Width - 5))
					{
						doAutoPan = true;
					}
					else if (pClientPoint.Y < 0 && dc.ScreenOffset.Y < 5)
					{
						doAutoPan = true;
					}
					else if (pClientPoint.Y > pAutoPanControl.Height && (dc.ScreenOffset.Y + activePageScaledHeight) > (pAutoPanControl.Height - 5))
					{
						doAutoPan = true;
					}
				}				

				if (doAutoPan)
				{
					// Both amounts are in screen pixels. Positive X moves the page right, so the
					// view reveals more of the left side.
					float autoPanAmountX = 0.0f; //amount to move on x
					float autoPanAmountY = 0.0f; //amount to move on y
					float autoPanAreaWidth = pAutoPanControl.Width;
					float autoPanAreaHeight = pAutoPanControl.Height;

					//Determine where in the control the mouse is near and set the auto pan amounts depending on how close it is
					//to an edge.

					//Horizontal

					if (pClientPoint.X < AUTO_PAN_DMZ) //Mouse in the Left DMZ
					{
						// In the left band, the step is half the distance into the band, capped at
						// the band width. For example, X = 5 gives (25 - 5) / 2 = 10, and X = -40
						// gives 32.5, which is capped at 25.
						autoPanAmountX = Math.Min((AUTO_PAN_DMZ - pClientPoint.X) / 2, AUTO_PAN_DMZ);

						//manage mouse being in the corners
						if (pClientPoint.Y < AUTO_PAN_DMZ) //top
						{
							autoPanAmountY = Math.Min((AUTO_PAN_DMZ - pClientPoint.Y) / 2, AUTO_PAN_DMZ);
						}
						else if (pClientPoint.Y > (autoPanAreaHeight - AUTO_PAN_DMZ)) //bottom
						{
							autoPanAmountY = -Math.Min((pClientPoint.Y - (autoPanAreaHeight - AUTO_PAN_DMZ)) / 2, AUTO_PAN_DMZ);		
						}
					}
					else if (pClientPoint.X > (autoPanAreaWidth - AUTO_PAN_DMZ)) //Mouse in the Right DMZ
					{
						// The right band uses the full distance rather than half. For example, on
						// an 800-pixel-wide canvas, X = 790 gives -(790 - 775) = -15.
						autoPanAmountX = -Math.Min(pClientPoint.X - (autoPanAreaWidth - AUTO_PAN_DMZ), AUTO_PAN_DMZ);

						//manage mouse being in the corners
						if (pClientPoint.Y < AUTO_PAN_DMZ) //top
						{
							autoPanAmountY = Math.Min((AUTO_PAN_DMZ - pClientPoint.Y) / 2, AUTO_PAN_DMZ);
						}
						else if (pClientPoint.Y > (autoPanAreaHeight - AUTO_PAN_DMZ)) //bottom
						{
							autoPanAmountY = -Math.Min((pClientPoint.Y - (autoPanAreaHeight - AUTO_PAN_DMZ)) / 2, AUTO_PAN_DMZ);
						}
					}
					else if (pClientPoint.Y < AUTO_PAN_DMZ) //Mouse in the top DMZ
					{
						autoPanAmountX = 0;
						autoPanAmountY = Math.Min((AUTO_PAN_DMZ - pClientPoint.Y) / 2, AUTO_PAN_DMZ);
					}
					else if (pClientPoint.Y > (autoPanAreaHeight - AUTO_PAN_DMZ)) //Mouse in the bottom DMZ
					{
						autoPanAmountX = 0;
						autoPanAmountY = -Math.Min((pClientPoint.Y - (autoPanAreaHeight - AUTO_PAN_DMZ)) / 2, AUTO_PAN_DMZ);
					}

					// Clamping keeps the page's left and top edges from moving past a 5-pixel
					// margin, and its right and bottom edges from moving inside the canvas size
					// minus 5. For example, with ScreenOffset.X = 0 and a step of 10, 0 + 10 > 5,
					// so the step becomes 5. At an offset of exactly 5 the step becomes 0.
					if (autoPanAmountX != 0 || autoPanAmountY != 0)
					{
						if (autoPanAmountX != 0 && ((dc.ScreenOffset.X + autoPanAmountX) > 5))
						{
							autoPanAmountX = 5 - dc.ScreenOffset.X;
						}
						else if (autoPanAmountX != 0 && ((dc.ScreenOffset.X + autoPanAmountX + activePageScaledWidth) < (autoPanAreaWidth - 5)))
						{
							autoPanAmountX = (autoPanAreaWidth - 5) - (dc.ScreenOffset.X + activePageScaledWidth);
						}

						if (autoPanAmountY != 0 && (dc.ScreenOffset.Y + autoPanAmountY) > 5)
						{
							autoPanAmountY = 5 - dc.ScreenOffset.Y;
						}
						else if (autoPanAmountY != 0 && ((dc.ScreenOffset.Y + autoPanAmountY + activePageScaledHeight) < (autoPanAreaHeight - 5)))
						{
							autoPanAmountY = (autoPanAreaHeight - 5) - (dc.ScreenOffset.Y + activePageScaledHeight);
						}

						// If both axes clamp to zero, nothing moves and the timer is disabled
						// below.
						if (!BBMath.IsZero(autoPanAmountX) || !BBMath.IsZero(autoPanAmountY))
						{
							pAutoPanControl.DocumentContext.MoveRelative(autoPanAmountX, autoPanAmountY);
							pAutoPanControl.LightRefresh(false);

							// The timer keeps panning while the pointer rests in the band, when no
							// further mouse moves arrive.
							if (!m_oAutoPanTimer.Enabled)
							{
								m_oAutoPanTimer.Enabled = true;
							}

							return;
						}
					}
				}
			}

			m_oAutoPanTimer.Enabled = false;
		}

		private void m_oAutoPanTimer_Tick(object sender, EventArgs e)
		{
			DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

			if (pDocumentCanvas != null)
			{
				Point pPoint = pDocumentCanvas.PointToClient(Cursor.Position);

				// The cached args are always stored before the timer is enabled. The tick rebuilds
				// them at the current cursor position and then runs a full MouseMove, so the
				// interaction sees the PDF point under the still cursor after each pan step.
				m_oCachedAutoPanEventArgs = new MouseEventArgs(
					m_oCachedAutoPanEventArgs.Button,
					m_oCachedAutoPanEventArgs.Clicks,
					pPoint.X,
					pPoint.Y,
					m_oCachedAutoPanEventArgs.Delta);

				ProcessAutoPan(pDocumentCanvas, m_oCachedAutoPanEventArgs);
				MouseMove(pDocumentCanvas, m_oCachedAutoPanEventArgs);
			}
		}

		#endregion

		#region States

        public bool SpaceBarDown
		{
			get
			{
				return m_bSpaceBarDown;
			}
		}

        public bool CTRLDown
		{
			get
			{
				return m_bCTRLDown;
			}
			internal set
			{
				m_bCTRLDown = value;
			}
		}

        public bool SHIFTDown
		{
			get
			{
				return m_bSHIFTDown;
			}
		}

        public bool ALTDown
		{
			get
			{
				return m_bALTDown;
			}
		}

		/// <summary>
		/// Grouped markups are shown individually while Alt is held, or when any annotation inside
		/// a group is selected.
		/// </summary>
		public bool ShowIndividualGroupedMarkups(DocumentContext pDocumentContext)
		{
			return m_bALTDown || pDocumentContext.SelectedInGroupAnnotationsCount > 0;
		}

		public void SelectSubGroup()
		{

		}

		/// <summary>
		/// Returns true only on an actual change. Each change notifies the interaction and
		/// refreshes the display.
		/// </summary>
		public bool SetAltDown(bool pValue)
		{
			if (pValue && !m_bALTDown)
			{
				m_bALTDown = true;
				CurrentInteraction.OnALTDown();
				Redline.Core.RefreshDisplay();
				return true;
			}
			else if (!pValue && m_bALTDown)
			{
				m_bALTDown = false;
				CurrentInteraction.OnALTUp();
				Redline.Core.RefreshDisplay();
				return true;
			}

			return false;
		}

		public bool GetSHIFTLock()
		{
			return m_bSHIFTLock;
		}

		/// <summary>
		/// Clearing the lock also releases shift.
		/// </summary>
		public void SetSHIFTLock(bool pValue)
		{
			m_bSHIFTLock = pValue;

			if (!m_bSHIFTLock)
			{
				SetSHIFTDown(false);
			}
		}

		public bool SetSHIFTDown(bool pValue)
		{
			// While locked, a release is swallowed and reported as handled.
			if (!pValue && m_bSHIFTLock)
			{
				return true;
			}

			//intercept shift (for drawing multisegmented annotations) and do not Refreshthe display as the shift interception is more exotic than the actual shift
			if (CurrentInteraction.InterceptShift)
			{
				// An interaction that intercepts shift can have the flag cleared but never set by
				// this method. The result is false in both cases, and nothing is refreshed or
				// notified.
				if (!pValue)
				{
					m_bSHIFTDown = false;
				}

				return false;
			}


			// Each transition notifies the application first, then the interaction, and then
			// refreshes. The method returns true only when the flag changed.
			if (pValue && !m_bSHIFTDown)
			{
				m_bSHIFTDown = true;
				Revu.Application.ProcessShift(true);
				CurrentInteraction.OnSHIFTDown();
				Redline.Core.RefreshDisplay();
				return true;
			}
			else if (!pValue && m_bSHIFTDown)
			{
				m_bSHIFTDown = false;
				Revu.Application.ProcessShift(false);
				CurrentInteraction.OnSHIFTUp();
				Redline.Core.RefreshDisplay();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Releases only the flag for the key that went up, then stops key panning. That may await
		/// a scale check and ends any open move batch before the interaction receives KeyUp.
		/// </summary>
		public async void KeyUp(KeyEventArgs e)
		{
			DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

			ClearInputFlags(pDocumentCanvas, e);
			await SetKeyPanDirection(KeyPanDirectionEnu.None);
			CurrentInteraction.KeyUp(e);
		}

		/// <summary>
		/// Exits while the core is closing. Otherwise it updates the input annotation, handles
		/// special keys, sets modifier flags, and lets the interaction handle the key before
		/// falling back to feature shortcuts.
		/// </summary>
		public async void KeyDown(KeyEventArgs e)
		{
			if (Redline.Core.Closing)
			{
				return;
			}

			DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;
			DocumentContext dc = pDocumentCanvas.DocumentContext;

			// The Shift key itself is excluded, so pressing Shift does not replace a clicked
			// annotation with the focused or active one. A focused annotation takes priority over
			// the active one.
			if (dc != null && e.KeyCode != Keys.ShiftKey)//update m_oCurrentInputAnnotation based on current DC state
			{
				Annotation focusedAnnotation = dc.FocusedAnnotation;

				if (focusedAnnotation != null)
				{
					m_oCurrentInputAnnotation = focusedAnnotation;
				}
				else
				{
					m_oCurrentInputAnnotation = dc.ActiveAnnotation;
				}
			}

			switch (e.KeyData)
			{
				// The Apps key is rewritten as Shift+F10 for later handlers. The modifier check
				// below then sees Shift and sets the shift flag.
				case Keys.Apps://Keyboard context Menu
					e = new KeyEventArgs(Keys.F10 | Keys.Shift);
					break;
				case Keys.Escape:
					{
						AInteraction pCurrentInteraction = CurrentInteraction;
						if (!pCurrentInteraction.InterceptEscape)
						{
							// bClear3D is evaluated before the switch. It is true only if the
							// default interaction was already current and nothing was selected, so
							// a first Escape clears the mode and selection, and a second one also
							// hides the 3D markups.
							bool bClear3D = dc != null && dc.ActiveAnnotation == null && m_sDefaultInteractionMode == pCurrentInteraction.Key;
							SetDefaultInteraction();

							if (dc != null)
								dc.SelectAnnotations(null);


							pCurrentInteraction.DeselectAllText(false);

							if (bClear3D)
							{
								//Esc key can clear 3D active of 3D if not currently in the middle of an operation
								foreach (BB3DControl control in pDocumentCanvas.Get3DControls(dc.ActivePage))
								{
									control.ShowMarkups = false;
								}
							}

							// Posted to run after this handler returns. Any scene context still in
							// Move state goes back to Idle, gets the move cursor, and the default
							// interaction is set again.
							Redline.Core.GetInvoker().BeginInvoke((Action) (() =>
							{
								lock (_interaction3DSyncRoot)
								{
									foreach (var current3D in new List<VisibleSceneContext>(_current3DInteractions.Keys))
									{
										if (current3D.GetActive3DStateEnum() == BB3DState.Move)
										{
											current3D.Transition3DState(BB3DState.Idle);
											SetDocumentViewCursor(CursorManager.MovePointAll);
											SetDefaultInteraction();
										}
									}
								}
							}));


							((IRefreshView)Redline.Core).DoViewRefresh(dc?.Document);
							e.SuppressKeyPress = true;
							return;
						}
						break;
					}
				// The flag and OnSpaceDown change only on the first press, so auto-repeat does not
				// notify again. A form widget receives every space press.
				case Keys.Space:
					if (!m_bSpaceBarDown)
					{
						m_bSpaceBarDown = true;
						CurrentInteraction.OnSpaceDown();
					}

					// Only a widget annotation gets the space key, and it is forwarded on every
					// repeat.
					if (m_oCurrentInputAnnotation != null && m_oCurrentInputAnnotation is AnnotationWidget)
					{
						(m_oCurrentInputAnnotation as AnnotationWidget).FormField.OnSpaceBarKey();
					}

					break;
				case Keys.Return:
					if (m_oCurrentInputAnnotation != null && m_oCurrentInputAnnotation is AnnotationWidget)
					{
						(m_oCurrentInputAnnotation as AnnotationWidget).FormField.OnEnterKey();
					}
					break;
			}

			// A refresh is requested only if the shift or alt state actually changed. Ctrl updates
			// its flag and notifies the interaction without a refresh.
			bool invalidate = false;
			if ((e.Modifiers & Keys.Control) == Keys.Control && !m_bCTRLDown)
			{
				m_bCTRLDown = true;
				CurrentInteraction.OnCTRLDown();
			}

			if ((e.Modifiers & Keys.Shift) == Keys.Shift && !m_bSHIFTDown)
			{
				invalidate = SetSHIFTDown(true);
			}

			if ((e.Modifiers & Keys.Alt) == Keys.Alt && !m_bALTDown)
			{
				m_bALTDown = true;
				CurrentInteraction.OnALTDown();
				invalidate = true;
			}

			// Keys the interaction does not handle fall through to the feature shortcut table.
			if (!CurrentInteraction.KeyDown(e))
			{
				await Redline.Core.FeatureManager.ProcessKeyShortcut(e);
			}

			if (invalidate)
			{
				((IRefreshView)Redline.Core).DoViewRefresh(pDocumentCanvas.DocumentContext?.Document);
			}
		}

		public void KeyPress(KeyPressEventArgs e)
		{
			CurrentInteraction.KeyPress(e);
		}

		internal void ClearInputFlags(DocumentCanvas pDocumentCanvas, KeyEventArgs pKeyArgs = null)
		{
			if (m_bPreserveInputFlags)
			{
				return;
			}

			bool spaceOnly = true;
			bool shiftOnly = true;
			bool ctrlOnly = true;
			bool altOnly = true;

			// With key args, only the modifier matching the released key is cleared. Without args,
			// all four are cleared. The shift-down point is reset in every case that gets past the
			// preserve check.
			if (pKeyArgs != null)
			{
				spaceOnly = false;
				shiftOnly = false;
				ctrlOnly = false;
				altOnly = false;
				if (pKeyArgs.KeyCode == Keys.Space)
				{
					spaceOnly = true;
				}
				// The key values compared here select which modifier flag this release clears.
				if (pKeyArgs.KeyValue == 16)
				{
					shiftOnly = true;
				}
				if (pKeyArgs.KeyValue == 17)
				{
					ctrlOnly = true;
				}
				if (pKeyArgs.KeyValue == 18)
				{
					altOnly = true;
				}
			}

			// Space and Ctrl releases notify the interaction but never request a refresh. Shift
			// and Alt releases do.
			if (spaceOnly && m_bSpaceBarDown)
			{
				m_bSpaceBarDown = false;
				CurrentInteraction.OnSpaceUp();
			}

			bool invalidate = false;
			if (shiftOnly && m_bSHIFTDown)
			{
				invalidate = SetSHIFTDown(false);
			}

			if (ctrlOnly && m_bCTRLDown)
			{
				CTRLDown = false;
				CurrentInteraction.OnCTRLUp();
			}

			if (altOnly && m_bALTDown)
			{
				m_bALTDown = false;
				CurrentInteraction.OnALTUp();
				invalidate = true;
			}

			m_oShiftDownPoint = Point.Empty;

			if (invalidate)
			{
				((IRefreshView)Redline.Core).DoViewRefresh(pDocumentCanvas.DocumentContext?.Document);
			}

		}
		/// <summary>
		/// Clears every flag and notifies the interaction for each one that was set, without a
		/// separate view refresh.
		/// </summary>
		public void ClearInputFlags()
		{
			if (m_bPreserveInputFlags)
			{
				return;
			}

			if (m_bSpaceBarDown)
			{
				m_bSpaceBarDown = false;
				CurrentInteraction.OnSpaceUp();
			}

			if (m_bSHIFTDown)
			{
				SetSHIFTDown(false);
			}

			if (m_bCTRLDown)
			{
				CTRLDown = false;
				CurrentInteraction.OnCTRLUp();
			}

			if (m_bALTDown)
			{
				m_bALTDown = false;
				CurrentInteraction.OnALTUp();
			}

			m_oShiftDownPoint = System.Drawing.Point.Empty;
		}

		/// <summary>
		/// Returns true without prompting when no annotation needs a scale or none lies outside the
		/// viewports. Otherwise it awaits the model's check.
		/// </summary>
		protected async Task<bool> CheckScale(CheckScaleOnPageModel pCheckScaleOnPageModel, List<Annotation> pActiveAnnotations, 
			List<ViewPort> pViewPorts)
		{
			if (!MeasurementHelpers.DoAnnotationsRequireScale(pActiveAnnotations))
			{
				return true;
			}

			if (!MeasurementHelpers.IsAnyAnnotationOutsideOfViewports(pActiveAnnotations.ToArray(), pViewPorts))
			{
				return true;
			}

			return await pCheckScaleOnPageModel.CheckScale(false, false);
		}

		#endregion

		#region Key Panning
		public enum KeyPanDirectionEnu
		{
			Up, Down, Left, Right, None
		}

		/// <summary>
		/// Setting the same direction again does nothing. Starting from None takes an immediate
		/// step and waits 250 ms before the first tick. Changing direction while moving keeps the
		/// timer running. None stops the timer and closes any open move batch.
		/// </summary>
		public async Task SetKeyPanDirection(KeyPanDirectionEnu pKeyPanDirection)
		{
			if (pKeyPanDirection == m_eKeyPanDirection)
			{
				return;
			}

			bool bStart = (m_eKeyPanDirection == KeyPanDirectionEnu.None);

			m_eKeyPanDirection = pKeyPanDirection;

			switch (m_eKeyPanDirection)
			{
				case KeyPanDirectionEnu.Up:
				case KeyPanDirectionEnu.Down:
				case KeyPanDirectionEnu.Left:
				case KeyPanDirectionEnu.Right:

					if (bStart)
					{
						m_oKeyPanTimer.Interval = 250;
						ProcessKeyPanning();
					}

					m_oKeyPanTimer.Enabled = true;
					break;
				case KeyPanDirectionEnu.None:
					m_oKeyPanTimer.Interval = 250;
					m_oKeyPanTimer.Enabled = false;

					if (m_oMoveMarkupBatchBeginDocument != null)
					{
						// Before a move batch is committed, a scale check runs when any selected
						// annotation lies outside the page viewports and the document allows
						// editing. A failed check cancels the batch, and the finally block still
						// clears the batch document.
						try
						{
							//Scale check before committing a batch of markups
							if(MeasurementHelpers.IsAnyAnnotationOutsideOfViewports
								(Redline.Core.ActiveDocumentContext.ActiveAnnotations.ToArray(), 
								Redline.Core.ActivePage.ViewPorts) && 
								Redline.Core.ActiveDocument.DocSecurityFlags.CanEdit)
							{
								var scaleCheckerModel = ScaleCheckerFactory.CreateLimitedPagesWithoutViewportCheck(
									Redline.Core.RevuContextModel.ActiveDocumentContextModel,
									Redline.Core.RevuContextModel.ActiveScaleModel, true, this);

								if (!await CheckScale(scaleCheckerModel, Redline.Core.ActiveDocumentContext.ActiveAnnotations,
									ActiveDocumentCanvas.DocumentContext.ActivePage.ViewPorts))
								{
									Redline.Core.BatchAnnotationManager.Cancel(m_oMoveMarkupBatchBeginDocument);
									return;
								}
							}

							// Ends the batch that ProcessKeyPanning began, then refreshes that
							// document.
							Redline.Core.BatchAnnotationManager.End(m_oMoveMarkupBatchBeginDocument);
							((IRefreshView)Redline.Core).DoViewRefresh(m_oMoveMarkupBatchBeginDocument);
						}
						finally
						{
							m_oMoveMarkupBatchBeginDocument = null;
						}
					}
					break;
			}
		}

		/// <summary>
		/// The first tick comes after 250 ms, and every later tick after 10 ms.
		/// </summary>
		private void m_oKeyPanTimer_Tick(object sender, EventArgs e)
		{
			m_oKeyPanTimer.Interval = 10;
			ProcessKeyPanning();
		}

		/// <summary>
		/// Moves the selected annotations when allowed; otherwise pans the view. Both paths use the
		/// direction set by SetKeyPanDirection.
		/// </summary>
		private void ProcessKeyPanning()
		{
			DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;

			DocumentContext dc = pDocumentCanvas.DocumentContext;

			if (dc == null)
			{
				return;
			}

			bool canMove = false;

			List<Annotation> activeAnnotations = dc.ActiveAnnotations;

			// Moving requires comment permission and at least one selected annotation. No selected
			// annotation may be locked, read-only or a text markup, and the count tool never moves
			// annotations.
			if (dc.Document.DocSecurityFlags.CanComment)
			{
				canMove = activeAnnotations.Count > 0;

				foreach (Annotation oActive in activeAnnotations)
				{
					if (oActive.Locked || oActive.ReadOnly)
					{
						canMove = false;
						break;
					}
					//Bug CCQ 21042 - Dont not allow arrow button movement of textmarkups in multiselect annotations
					AnnotationMarkup markups = oActive as AnnotationMarkup;
					if(markups != null && markups.IsTextMarkup ) 
					{
						canMove = false;
					}
				}
			}

			if (CurrentInteraction is Measurement.MeasureCount)
			{
				// Bug - 43256 - Cannot move annotation using keypad arrow key when using Measure Count tool.
				canMove = false;
			} 

			if (canMove)
			{
				float increment;
				// With snap to grid, the step is a quarter of the grid spacing, or the full
				// spacing with Shift held. Otherwise it is 1 point, or 4.5 points with Shift held.
				if (APreferences.Keg.SnapToGrid)
				{
					float fGridSpace = Redline.Core.UnitsManager.GridSpacingInPoints;
					increment = fGridSpace / 4;

					if (SHIFTDown)
					{
						increment = fGridSpace;//Move full grid space
					}
				}
				else
				{
					increment = 1;                          //Default +/- 1 point

					if (SHIFTDown)
					{
						increment = 4.5f;                   //Default +/- 4.5 point
					}
				}

				bool bGroupMove = activeAnnotations.Count > 1;
				float xAdjust = 0, yAdjust = 0;

				switch (m_eKeyPanDirection)
				{
					case KeyPanDirectionEnu.Up:
						yAdjust = increment;
						break;
					case KeyPanDirectionEnu.Down:
						yAdjust = -increment;
						break;
					case KeyPanDirectionEnu.Left:
						xAdjust = -increment;
						break;
					case KeyPanDirectionEnu.Right:
						xAdjust = increment;
						break;
					case KeyPanDirectionEnu.None:
						m_oKeyPanTimer.Stop();
						return;
				}						

				// The first annotation's page rotation rotates the offset for all of them. For
				// example, Right with a step of 1 on a 90-degree page gives x = 0, y = 1, and on a
				// 180-degree page gives x = -1.
				if (activeAnnotations.Count > 0)
				{								
					switch (activeAnnotations[0].Page.Rotate % 360)
					{
						case 90:
							float swap = xAdjust;
							xAdjust = -yAdjust;
							yAdjust = swap;
							break;
						case 180:
							xAdjust = -xAdjust;
							yAdjust = -yAdjust;
							break;
						case 270:
							float swapN = xAdjust;
							xAdjust = yAdjust;
							yAdjust = -swapN;
							break;
					}								

					Document doc = activeAnnotations[0].Document;

					// One batch covers a whole run of repeated presses, from the first move until
					// SetKeyPanDirection(None).
					if (m_oMoveMarkupBatchBeginDocument == null)
					{
						m_oMoveMarkupBatchBeginDocument = doc;
						Redline.Core.BatchAnnotationManager.Begin(m_oMoveMarkupBatchBeginDocument, CoreLoc.Translated.StrMoveMarkups, dc.GetPagePosition());
					}

					for (int i = 0; i < activeAnnotations.Count; ++i)
					{
						Annotation anno = activeAnnotations[i];
						BBRectangleF oldRect = dc.GetAnnotationRect(anno);

						// Each annotation's rectangle origin is shifted by the offset. The group
						// flag is set when more than one annotation moves.
						anno.MoveTo(new BBPointF(oldRect.X + xAdjust, oldRect.Y + yAdjust), bGroupMove, true);

						AnnotationMarkup markup = anno as AnnotationMarkup;

						// Markups whose label references the Space column update their caption
						// after moving.
						if (markup != null && markup.LabelReferencesColumn("Space"))
						{
							markup.UpdateSpaceNameInCaption();
						}
					}					
				}

				pDocumentCanvas.DoViewRefresh();
			}
			else
			{
				// The view pans a fixed band width per tick. Up gives +25 vertically and Left
				// gives +25 horizontally, and the move runs synchronously through the core
				// invoker.
				float width = 0;
				float height = 0;
				switch (m_eKeyPanDirection)
				{
					case KeyPanDirectionEnu.Up:
						width = 0;
						height = AUTO_PAN_DMZ; //Move for consistency with how the mouse to begin panning
						break;
					case KeyPanDirectionEnu.Down:
						width = 0;
						height = -AUTO_PAN_DMZ; //Move for consistency with how the mouse to begin panning
						break;
					case KeyPanDirectionEnu.Left:
						width = AUTO_PAN_DMZ; //Move for consistency with how the mouse to begin panning
						height = 0;
						break;
					case KeyPanDirectionEnu.Right:
						width = -AUTO_PAN_DMZ; //Move for consistency with how the mouse to begin panning
						height = 0;
						break;
					case KeyPanDirectionEnu.None:
						m_oKeyPanTimer.Stop();
						return;
				}

				if (width != 0 || height != 0)
				{
					Redline.Core.GetInvoker().Invoke(
						(Action)delegate()
						{
							dc.MoveRelative(width, height);
							pDocumentCanvas.LightRefresh(false);
						});
				}
			}
		}
		#endregion

		#region Painting
		public void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			Revu.Application.ProcessPaint(pDocumentCanvas, pGraphics);

			// The application paints first. Interactions paint only on the active canvas: every
			// stacked interaction from bottom to top, or the current one when the stack is empty.
			// 3D interactions paint on the canvas that holds their context, and the modal action
			// paints last, on top.
			if (pDocumentCanvas == ActiveDocumentCanvas)
			{
				lock (m_oInteractionSyncRoot)
				{
					if (m_oInteractionStack.Count > 0)
					{
						foreach (AInteraction interaction in m_oInteractionStack)
						{
							interaction.Paint(pDocumentCanvas, pGraphics);
						}
					}
					else
					{
						CurrentInteraction.Paint(pDocumentCanvas, pGraphics);
					}
				}
			}

			lock (_interaction3DSyncRoot)
			{
				foreach(var interact in _current3DInteractions)
				{
					if(pDocumentCanvas.Is3DContextPartOfCanvas(interact.Key))
						interact.Value?.Paint(pDocumentCanvas, pGraphics);
				}
			}

			ModalPaintAction?.Invoke(pDocumentCanvas, pGraphics);
		}

		/// <summary>
		/// While ModalPaintAction is set, HasModalBehavior is true.
		/// </summary>
		public Action<DocumentCanvas, APDFGraphics> ModalPaintAction { get; set; }

		public bool HasModalBehavior => ModalPaintAction != null;

		/// <summary>
		/// The GDI overload paints only the interactions on the active canvas. The application, the
		/// 3D interactions and the modal action are not painted here.
		/// </summary>
		public void Paint(DocumentCanvas pDocumentCanvas, System.Drawing.Graphics pGraphics)
		{
			if (pDocumentCanvas == ActiveDocumentCanvas)
			{
				lock (m_oInteractionSyncRoot)
				{
					if (m_oInteractionStack.Count > 0)
					{
						foreach (AInteraction interaction in m_oInteractionStack)
						{
							interaction.Paint(pDocumentCanvas, pGraphics);
						}
					}
					else
					{
						CurrentInteraction.Paint(pDocumentCanvas, pGraphics);
					}
				}
			}
		}

		/// <summary>
		/// Has no canvas check and paints all stacked interactions, or the current one.
		/// </summary>
		public void QuickPaint(System.Drawing.Graphics pGraphics)
		{
			lock (m_oInteractionSyncRoot)
			{
				if (m_oInteractionStack.Count > 0)
				{
					foreach (AInteraction interaction in m_oInteractionStack)
					{
						interaction.QuickPaint(pGraphics);
					}
				}
				else
				{
					CurrentInteraction.QuickPaint(pGraphics);
				}
			}
		}

		/// <summary>
		/// The indexer replaces an existing entry or adds a new one.
		/// </summary>
		public void Set3DInteraction(VisibleSceneContext context, ABB3DInteraction interaction3D)
		{
			lock(_interaction3DSyncRoot)
			{
				_current3DInteractions[context] = interaction3D;
			}
		}


		/// <summary>
		/// Dictionary.Add throws if the context is already registered. Each later state change
		/// regenerates its interaction through OnBB3DStateChanged.
		/// </summary>
		public void Register3DContext(VisibleSceneContext sceneContext)
		{
			lock (_interaction3DSyncRoot)
			{
				_current3DInteractions.Add(sceneContext, BB3DInteractionFactory.GenerateInteraction(sceneContext, this));
				sceneContext.BB3DStateChanged += OnBB3DStateChanged;
			}
		}

		/// <summary>
		/// Unhooks the state event before removing the entry, under the same lock.
		/// </summary>
		public void Unregister3DContext(VisibleSceneContext sceneContext)
		{
			lock (_interaction3DSyncRoot)
			{
				sceneContext.BB3DStateChanged -= OnBB3DStateChanged;
				_current3DInteractions.Remove(sceneContext);
			}
		}

		private void OnBB3DStateChanged(VisibleSceneContext sceneContext, ABB3DState newState)
		{
			lock (_interaction3DSyncRoot)
			{
				// A state change replaces the context's interaction with a newly generated one for
				// its new state.
				_current3DInteractions[sceneContext] = BB3DInteractionFactory.GenerateInteraction(sceneContext, this);
			}
		}

		#endregion

		#region Interactions
		/// <summary>
		/// A snapshot taken when another interaction is pushed over this one, and restored when it
		/// becomes the top again.
		/// </summary>
		private class InteractionState
		{
			private readonly Cursor _cursor;
			private readonly Annotation _tempAnnotation;
			private readonly InputManager _inputManager;
			/// <summary>
			/// The temp annotation is captured from the core at push time, not from the
			/// interaction.
			/// </summary>
			public InteractionState(AInteraction pInteraction)
			{
				_cursor = pInteraction.Cursor;
				_inputManager = pInteraction.InputManager;
				_tempAnnotation = Redline.Core.TempAnnotation;
			}

			internal void Restore()
			{
				_inputManager.SetDocumentViewCursor(_cursor);
				Redline.Core.TempAnnotation = _tempAnnotation;
			}
		}

		public void RegisterInteraction(string pKey, HandlerStringRetInteractionMode pLoader)
		{
			// A key may be registered only once. The loader is not called until the key is first
			// requested.
			if (m_oInteractionLoaders.ContainsKey(pKey))
			{
				throw new Exception("Key already registered");
			}

			m_oInteractionLoaders[pKey] = pLoader;
		}

		public bool ContainsInteraction(string key)
		{
			// Checks loaders only, so the eagerly built "PanZoom" entry counts only if a loader
			// was also registered for it.
			if (m_oInteractionLoaders.ContainsKey(key))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Current interaction
		/// </summary>
		public AInteraction CurrentInteraction
		{
            get
            {
                // The top of the stack is returned under the lock. The default is looked up after
                // the lock is released and may run its loader on first use.
                lock (m_oInteractionSyncRoot)
                {
                    int iCount = m_oInteractionStack.Count;

                    if (iCount > 0)
                    {
                        return m_oInteractionStack[iCount - 1];
                    }
                }

                return GetInteraction(m_sDefaultInteractionMode);
            }
		}

		public AInteraction GetInteraction(string pKey)
		{
			AInteraction pInteraction = null;
			HandlerStringRetInteractionMode dLoader;

			// Returns the cached interaction, or builds and caches one from its loader. An unknown
			// key returns null. A null loader result is cached too and returned on later calls.
			if (!m_oInteractionMap.TryGetValue(pKey, out pInteraction) && m_oInteractionLoaders.TryGetValue(pKey, out dLoader))
			{
				pInteraction = dLoader(pKey);
				m_oInteractionMap[pKey] = pInteraction;
			}

			return pInteraction;
		}

        ///Gets the previous interaction if there is one, the default interaction if the given interaction is top of the stack, and null otherwise
		internal AInteraction GetPreviousInteraction(AInteraction pInteraction)
        {
            lock (m_oInteractionSyncRoot)
            {
                // For example, with the stack [A, B], B gives A, A gives the default, and an
                // interaction not on the stack gives null.
                int indexOfInteraction = m_oInteractionStack.IndexOf(pInteraction);

                if (indexOfInteraction > 0)
                {
                    return m_oInteractionStack[indexOfInteraction - 1];
                }
                else if (indexOfInteraction == 0)
                {
                    return GetInteraction(m_sDefaultInteractionMode);
                }
                else
                    return null;
			}
		}

		public void SetCurrentInteraction(string pKey)
		{
			SetCurrentInteraction(pKey, false);
		}

		public void SetCurrentInteraction(string pKey, bool pPush)
		{
			SetCurrentInteraction(pKey, pPush, false);
		}

		public void SetCurrentInteraction(string pKey, bool pPush, bool clearChainedInteraction)
		{
			SetCurrentInteraction(pKey, pPush, clearChainedInteraction, true);
		}

        /// <summary>
        /// Does nothing until the application has finished loading. An exception is reported and
        /// then retried once with the default key, and pFirstTry = false stops a second retry.
        /// </summary>
        private void SetCurrentInteraction(string pKey, bool pPush, bool clearChainedInteraction, bool pFirstTry)
		{
			try
			{
				if (!Revu.Application.LoadComplete)
				{
					return;
				}

				// The lookup overwrites this initial value, and a key with neither a cached entry
				// nor a loader leaves the interaction null.
				AInteraction pInteraction = m_oPanZoomInteraction;
				if (!m_oInteractionMap.TryGetValue(pKey, out pInteraction))
				{
					HandlerStringRetInteractionMode dLoader;
					if (m_oInteractionLoaders.TryGetValue(pKey, out dLoader))
					{
						pInteraction = dLoader(pKey);
						m_oInteractionMap[pKey] = pInteraction;
					}
				}

				AInteraction pCurrentInteraction = CurrentInteraction;
				// The chain starts before the security check, so a rejected switch still has had
				// BeginInteractionChain called on it.
				pInteraction.BeginInteractionChain(pCurrentInteraction.Key, clearChainedInteraction);

				Document pDocument = Redline.Core.ActiveDocument;
				DocSecurityFlags pSecurityFlags = DocSecurityFlags.SECURITY_FLAGS_NONE;
				if (pDocument != null)
				{
					pSecurityFlags = pDocument.DocSecurityFlags;
				}

				// A rejected switch returns before any event, focus change or stack change.
				if (!pInteraction.ValidateSecurity(pSecurityFlags))
				{
					return;
				}

				// Switching to the interaction that is already current skips focus, the stack
				// change, Init and the cursor update, but the events and refresh still run.
				bool bInteractionSwitched = pInteraction != pCurrentInteraction;
				string sOldInteractionKey = pCurrentInteraction.Key;

				bool oldMarkup = false;

				bool oldDSV = pCurrentInteraction.DrawViewportsInDrawBuffer;

				//add additional check to avoid Ink Tool to reset Scale and Column information.
				if (bInteractionSwitched && !m_bSkipFocusOnInteractionChange)
				{
					// Focus is marshalled to the UI thread when the call comes from another
					// thread.
					if (Redline.Core.GetInvoker().InvokeRequired)
					{
						Redline.Core.GetInvoker().Invoke<bool>(() => { return Redline.Core.ActiveDocumentCanvas.Focus(); });
					}
					else
					{
						Redline.Core.ActiveDocumentCanvas.Focus();
					}
				}

				if (OnBeforeInteractionModeSwitch != null)
				{
					OnBeforeInteractionModeSwitch(sOldInteractionKey, pKey, pPush);
				}

				pCurrentInteraction.OnBeforeInteractionModeSwitch(pInteraction, pPush);

				if (bInteractionSwitched)
				{
					TempStickyInteractionMode = false;

					// "Select" and "PanZoom" clear the stack and become the default. Any other key
					// is pushed, replacing the whole stack unless pPush is set.
					if (pKey == "Select" || pKey == "PanZoom")
					{
						ClearInteractionStack();
						StoreDefaultInteractionMode(pKey);
					}
					else
					{
						if (!pPush)
						{
							ClearInteractionStack();
						}
						PushInteraction(pInteraction);
					}


					if (pCurrentInteraction != null)
					{
						oldMarkup = pCurrentInteraction.IsMarkup;
					}

					if (pInteraction != null)
					{
						if (OnBeforeInteractionModeInit != null)
						{
							OnBeforeInteractionModeInit();
						}

						pInteraction.Init();

						// The cursor changes only if neither the new nor the old interaction asks
						// to skip it.
						if (!pInteraction.SkipSetCursor && !pCurrentInteraction.SkipSetCursor)
						{
							SetDocumentViewCursor(pInteraction.Cursor);
						}
					}
				}

				m_oAutoPanTimer.Enabled = false;

				Revu.Application.ProcessInteractionModeSwitch(sOldInteractionKey, pKey);
				if (OnAfterInteractionModeSwitch != null)
				{
					OnAfterInteractionModeSwitch(pKey);
				}

				// All views get a full refresh when either side is a markup interaction, when the
				// viewport drawing setting differs, or when either interaction asks for it.
				// Otherwise the display gets a light refresh.
				if (pInteraction.IsMarkup || oldMarkup || 
					pInteraction.DrawViewportsInDrawBuffer != oldDSV ||
					pCurrentInteraction.RefreshViewAfterSwitch || 
					pInteraction.RefreshViewOnSwitch)
				{
					Redline.Core.DoViewRefreshAllViews();
				}
				else
				{
					Redline.Core.RefreshDisplay();
				}

				m_bSkipFocusOnInteractionChange = false;
			}
			catch (Exception exc)
			{
				PDFUtil.Report.Err(exc);

				// Reports the exception and retries the switch once with the default interaction.
				if (pFirstTry)
				{
					SetCurrentInteraction(m_sDefaultInteractionMode, false, false, false);
                }
			}
		}

		private void ClearInteractionStack()
		{
            lock (m_oInteractionSyncRoot)
            {
                // Resets interactions from top to bottom. Saved states are dropped without being
                // restored.
                for (int i = m_oInteractionStack.Count - 1; i >= 0; --i)
                {
                    m_oInteractionStack[i].Reset();
                }

                m_oInteractionStack.Clear();
                m_oInteractionState.Clear();
            }

            RaisePropertyChanged("CurrentInteraction");
        }

		private void PushInteraction(AInteraction pInteraction)
		{
			AInteraction pCurrentInteraction = CurrentInteraction;
			// The state saved belongs to the interaction on top before the push, or to the
			// default. It is keyed by that interaction, so pushing from the same interaction twice
			// overwrites the earlier snapshot.
			InteractionState pState = new InteractionState(pCurrentInteraction);

			m_oInteractionState[pCurrentInteraction] = pState;

            lock (m_oInteractionSyncRoot)
            {
                m_oInteractionStack.Add(pInteraction);
            }
			RaisePropertyChanged("CurrentInteraction");
		}

		public void PopInteraction()
		{
            AInteraction pCurrentInteraction;
            InteractionState pState;

            lock (m_oInteractionSyncRoot)
            {
                int iCount = m_oInteractionStack.Count;

                if (iCount == 0)
                {
                    throw new Exception("Stack Empty");
                }

                // The popped interaction is reset while the lock is still held.
                pCurrentInteraction = CurrentInteraction;
                m_oInteractionStack.RemoveAt(iCount - 1);
                pCurrentInteraction.Reset();
            }

			RaisePropertyChanged("CurrentInteraction");
            pCurrentInteraction = CurrentInteraction;

			// The new top, or the default, gets back its cursor and temp annotation if a snapshot
			// exists. Its own Restore is called in either case.
			if (m_oInteractionState.TryGetValue(pCurrentInteraction, out pState))
			{
				pState.Restore();
				m_oInteractionState.Remove(pCurrentInteraction);
			}

			if (OnBeforeInteractionModeInit != null)
			{
				OnBeforeInteractionModeInit();
			}

			pCurrentInteraction.Restore();
			Redline.Core.RefreshDisplay();
		}

		public int InteractionDepth
		{
			get
			{
				return m_oInteractionStack.Count;
			}
		}

		public AInteraction PeekInteraction(int pDepth)
		{
            lock (m_oInteractionSyncRoot)
            {
                if (pDepth >= m_oInteractionStack.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }

                // Depth 0 is the top. For example, with 3 entries, depth 1 reads index 1. A
                // negative depth indexes past the end, which the list itself rejects.
                return m_oInteractionStack[m_oInteractionStack.Count - pDepth - 1];
            }
		}

		public bool InteractionStackContains<T>()
		{
			lock (m_oInteractionSyncRoot)
			{
				if (m_oInteractionStack.Count > 0)
				{
					foreach (AInteraction interaction in m_oInteractionStack)
					{
						if (interaction is T)
						{
							return true;
						}
					}
				}
			}

			// Also true when the default interaction is of type T, even if the stack is not empty.
			return GetInteraction(m_sDefaultInteractionMode) is T;
		}

        public void SetSkipFocusOnInteractionChange()
		{
			m_bSkipFocusOnInteractionChange = true;
		}

		public bool SetCurrentInteractionChecked(string pKey)
		{
			// Returns true whenever a switch was attempted, even if SetCurrentInteraction then
			// ignored or rejected it.
			if (pKey != CurrentInteraction.Key)
			{
				SetCurrentInteraction(pKey);
				return true;
			}

			return false;
		}

		public string DefaultInterractionMode
		{
			get
			{
				return m_sDefaultInteractionMode;
			}
		}

        public bool IsDefaultInteractionMode
        {
            get
            {
                return CurrentInteraction.Key == m_sDefaultInteractionMode;
            }
        }

		public void SetDefaultInteraction()
		{
			SetDefaultInteraction(true);
		}

		public bool SetDefaultInteractionAndClearInputFlags()
		{
			// Refuses and returns false while a get-PDF interaction is current, leaving the flags
			// and the mode unchanged.
			if (CurrentInteraction is Mirilix.Windows.View.Input.Get.IGetPDF)
			{
				return false;
			}

			ClearInputFlags();
			SetDefaultInteraction(true);
			return true;
		}

        public void SetDefaultInteraction(bool pDoViewRefresh)
		{
			// The default key is always "PanZoom" or "Select", so this switch always clears the
			// whole stack.
			SetCurrentInteraction(m_sDefaultInteractionMode);

			if (pDoViewRefresh)
			{
				((IRefreshView)Redline.Core).DoViewRefresh(Redline.Core.ActiveDocumentView);
			}
		}

		private void StoreDefaultInteractionMode(string pDefaultMode)
		{
			// Called only by SetCurrentInteraction, with "Select" or "PanZoom".
			m_sDefaultInteractionMode = pDefaultMode;
		}

		public bool TempStickyInteractionMode
		{
			get
			{
				return m_bTempStickyInteractionMode;
            }
            set
            {
                // Every assignment resets the add count. SetCurrentInteraction assigns false on
                // each real switch.
                m_bTempStickyInteractionMode = value;
				this.TempStickyInterractionAddCount = 0;
			}
		}

		public int TempStickyInterractionAddCount
		{
			get;
			set;
		}

		public bool StickyInterractionMode
		{
			get
			{
				// Sticky while the temporary flag is set or the Reuse preference is on.
				return m_bTempStickyInteractionMode || APreferences.Keg.Reuse;
			}
		}

		public bool PreserveInputFlags
		{
			get
            {
                return m_bPreserveInputFlags;
            }
			set
            {
                m_bPreserveInputFlags = value;
            }
		}

		#endregion

		IInteraction IInteractionManager.CurrentInteraction
		{
			get
			{
				return this.CurrentInteraction;
			}
		}

		#region Selection Requests

		public void SelectAll()
		{
			// The application is notified first. Then the active page's unfiltered markups that
			// are not replies, or are grouped, replace the selection. Annotations that are not
			// markups are never included.
			Revu.Application.ProcessSelectAll();

			DocumentContext pDocumentContext = ActiveDocumentCanvas.DocumentContext;

			if (pDocumentContext != null)
			{
				List<Annotation> newSel = new List<Annotation>();
				foreach (Annotation oAnnot in pDocumentContext.ActivePage.Annotations)
				{
					AnnotationMarkup oMarkup = oAnnot as AnnotationMarkup;
					if (oMarkup != null && !oMarkup.Filtered)
					{
						if (oMarkup.InReplyTo == null || oMarkup.IsGrouped)
						{
							newSel.Add(oAnnot);
						}
					}
				}
				pDocumentContext.SelectAnnotations(newSel);
			}
		}

		public void SelectAllText()
		{
			// Requires a document context from the active canvas and copy permission.
			// DeselectAllText below reads the core's active context instead.
			DocumentContext pDocumentContext = ActiveDocumentCanvas.DocumentContext;

			if (pDocumentContext == null)
			{
				return;
			}

            if (!pDocumentContext.Document.DocSecurityFlags.CanCopy)
            {
                return;
            }

			CurrentInteraction.SelectAllText();
		}

		public void DeselectAllText()
		{
			DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext;

			if (pDocumentContext == null)
			{
				return;
			}

			if (!pDocumentContext.Document.DocSecurityFlags.CanCopy)
			{
				return;
			}

			CurrentInteraction.DeselectAllText(true);
		}

		#endregion

	}
}
