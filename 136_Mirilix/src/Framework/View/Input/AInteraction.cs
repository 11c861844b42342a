/*
 * Base class for the input tools of the document view. It holds a tool's key, the shared cursors
 * and the pan state, and gives default handling for mouse, wheel, modifier-key, 3D-device and view
 * lifecycle events, which subclasses override. Most mouse handlers first offer the event to
 * Redline.Core.Container and run their own default only when that call returns false. A left or
 * middle press starts a pan through m_bPanning and m_oPanMousePosition, the matching move handlers
 * scroll by the distance since the last point, and the button release or Reset ends it. Helpers
 * cover control-point hit testing, shift snapping to 45-degree steps, padded bounding boxes and
 * edge-crossing tests.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using DradeZa.Annotations;
using System.IO;
using System.Reflection;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using DradeZa.Security;
using DradeZa.Fonts.TextData;

namespace Mirilix.Framework.View.Input
{
	public abstract class AInteraction : Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.IInteraction
	{
		/// <summary>
		/// The cursors are read from embedded resources by LoadCursor when the type is first used,
		/// and every interaction shares these same instances.
		/// </summary>
		public static readonly Cursor CURSOR_HANDWHEEL_ZOOM = LoadCursor("HandWheelZoom.cur");
		public static readonly Cursor CURSOR_HANDWHEEL_SCROLL = LoadCursor("HandWheelScroll.cur");
		public static readonly Cursor CURSOR_DRAG = LoadCursor("Drag.cur");
		public static readonly Cursor CURSOR_HYPERLINK = LoadCursor("Hyperlink.cur");
		public static readonly Cursor CURSOR_SIGN = LoadCursor("Sign.cur");
		public static readonly Cursor CURSOR_CROSSHAIR = LoadCursor("CrossHair.cur");
		public static readonly Cursor CURSOR_DENIED = LoadCursor("Denied.cur");
		public static readonly Cursor CURSOR_MARKUP_SELECT = LoadCursor("Move.cur");
		public static readonly Cursor CURSOR_MEASURE = LoadCursor("Measure.cur");
		public static readonly Cursor CURSOR_IBEAM = LoadCursor("SelectText.cur");
		public static readonly Cursor CURSOR_IBEAM_BOX = LoadCursor("SelectTextBox.cur");
		public static readonly Cursor CURSOR_MOVE_POINT_ALL = LoadCursor("MovePointAll.cur");
		public static readonly Cursor CURSOR_MOVE_POINT_LEFTRIGHT = LoadCursor("MovePointLeftRight.cur");
		public static readonly Cursor CURSOR_MOVE_POINT_UPDOWN = LoadCursor("MovePointUpDown.cur");
		public static readonly Cursor CURSOR_MOVE_POINT_ROTATION = LoadCursor("MovePointRotation.cur");
		public static readonly Cursor CURSOR_POINT_ADD = LoadCursor("PointAdd.cur");
		public static readonly Cursor CURSOR_POINT_SUBTRACT = LoadCursor("PointSubtract.cur");
		public static readonly Cursor CURSOR_POINT_CONVERT = LoadCursor("PointConvert.cur");

        /// <summary>
        /// Protected click tolerances for subclasses; this class's own click and drag tests use
        /// their own literal thresholds of 8 and 12 pixels.
        /// </summary>
        protected const int CLICK_BUFFER = 6;
        protected const int CLICK_BUFFER_FINE = 2;

		/// <summary>
		/// AutoPanTypeEnu is what AutoPan returns. For UndoRedoRetVal, Default is the answer
		/// CanUndo gives for non-markup tools and CanRedo gives in this class, as opposed to a
		/// definite Yes or No.
		/// </summary>
		public enum AutoPanTypeEnu { MouseMoveDown, MouseMove, None }
		public enum UndoRedoRetVal { Yes, No, Default }

		/// <summary>
		/// Set once by the constructor and exposed through Key.
		/// </summary>
		private string m_sKey;
		/// <summary>
		/// Set by a left press on empty page or by a single middle press. Cleared by the matching
		/// button release and by Reset.
		/// </summary>
		protected bool m_bPanning;
		/// <summary>
		/// Last screen point of the pan drag. Point.Empty means there is no point yet, so the next
		/// move only records its position. A press at exactly (0,0) reads the same way.
		/// </summary>
		protected Point m_oPanMousePosition;
		/// <summary>
		/// Screen point of the last right press. Point.Empty means no right drag is being tracked,
		/// so MouseMoveRight does nothing.
		/// </summary>
		protected Point m_oRButtonMultiMousePosition;

		/// <summary>
		/// Read from Redline.Core on every access, so it follows whichever canvas is active at that
		/// moment.
		/// </summary>
		protected DocumentCanvas ActiveDocumentCanvas { get { return Redline.Core.ActiveDocumentCanvas; } }

		/// <summary>
		/// The shared temporary annotation the tools draw their preview with (held by the program core).
		/// </summary>
		protected Annotation TempAnnotation
		{
			get { return Redline.Core.TempAnnotation; }
			set { Redline.Core.TempAnnotation = value; }
		}

		/// <summary>
		/// The page of the temporary document that temporary annotations are placed on.
		/// </summary>
		protected Page TempPage { get { return Redline.Core.TempPage; } }

		/// <summary>
		/// The usage tracking the program registers.
		/// </summary>
		protected Mirilix.Core.Utilities.Interfaces.IAnalytics _analytics => Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetAnalytics();

		public abstract bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags);

		/// <summary>
		/// This constructor leaves InputManager, UnitsManager and BatchAnnotationManager null. They
		/// are get-only and are assigned only by the four-argument constructor.
		/// </summary>
		public AInteraction(string pKey)
		{
			m_sKey = pKey;
			m_bPanning = false;
			m_oPanMousePosition = Point.Empty;
			m_oRButtonMultiMousePosition = Point.Empty;

		}

		/// <summary>
		/// For tools that work through the managers they are given: the program registers its
		/// tools with its input, units and batch annotation managers.
		/// </summary>
		public AInteraction(InputManager pInputManager, Mirilix.Framework.Support.Units.UnitsManager pUnitsManager, Mirilix.Framework.Support.Annotations.BatchAnnotationManager pBatchAnnotationManager, string pKey)
			: this(pKey)
		{
			// The handlers in this base class reach the input and units managers through
			// Redline.Core, not through these properties.
			InputManager = pInputManager;
			UnitsManager = pUnitsManager;
			BatchAnnotationManager = pBatchAnnotationManager;
		}

		public InputManager InputManager { get; }

		public Mirilix.Framework.Support.Units.UnitsManager UnitsManager { get; }

		public Mirilix.Framework.Support.Annotations.BatchAnnotationManager BatchAnnotationManager { get; }

		public string Key { get { return m_sKey; } }

		/// <summary>
		/// Without an open document, the text asks the user to open one. Otherwise it depends on
		/// the active annotation's exact runtime type name, with extra checks on free-text, line
		/// and polygon subtypes. No active annotation, or an unlisted type, gives StrReady. For
		/// example, an AnnotationLine whose LineType is LineArrow gives StrEditLeaderLineMsg.
		/// </summary>
		public virtual string Message
		{
			get
			{
				DocumentContext lDocumentContext = ActiveDocumentCanvas.DocumentContext;
				if (lDocumentContext == null)
				{
					return Properties.Resources.StrOpenPDFToMarkup;
				}

				Annotation lAnnotation = lDocumentContext.ActiveAnnotation;
				if (lAnnotation != null)
				{
					// The match uses the full type name, so a class derived from a listed
					// annotation type does not match its base's case and falls to StrReady.
					string lAnnotationName = lAnnotation.GetType().ToString();
					if (lAnnotationName != null)
					{
						switch (lAnnotationName)
						{
							case "DradeZa.Annotations.AnnotationCircle":
								return Properties.Resources.StrEditEllipseMsg;
							case "DradeZa.Annotations.AnnotationMeasureDiameter":
								return Properties.Resources.StrEditEllipseMsg;
							case "DradeZa.Annotations.AnnotationArc":
								return Properties.Resources.StrEditArcMsg;
							case "DradeZa.Annotations.AnnotationFreeText":
								// Callout and flag free texts each get their own message; every
								// other free-text kind gets the general one.
								if ((lAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout)
								{
									return Properties.Resources.StrEditCalloutMsg;
								}
								else if ((lAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag)
								{
									return Properties.Resources.StrEditFlagMsg;
								}
								return Properties.Resources.StrEditFreetextMsg;
							case "DradeZa.Annotations.AnnotationInk":
								if ((lAnnotation as AnnotationInk).Highlight)
								{
									return Properties.Resources.StrEditInkMsg;
								}
								return Properties.Resources.StrEditInkMsg;
							case "DradeZa.Annotations.AnnotationLine":
								// Only the arrow line type counts as a leader line; any other line
								// type gets the plain line message.
								AnnotationLine.LineTypeEnum lLineType = (lAnnotation as AnnotationLine).LineType;
								if (lLineType == AnnotationLine.LineTypeEnum.LineArrow)
								{
									return Properties.Resources.StrEditLeaderLineMsg;
								}
								return Properties.Resources.StrEditLineMsg;
							case "DradeZa.Annotations.AnnotationPolygon":
								if ((lAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud9)
								{
									return Properties.Resources.StrEditCloudMsg;
								}
								else if ((lAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud)
								{
									return Properties.Resources.StrEditCloudMsg;
								}
								return Properties.Resources.StrEditPolygonMsg;
							// These three types share the polyline message through fall-through
							// cases.
							case "DradeZa.Annotations.AnnotationMeasurePerimeter":
							case "DradeZa.Annotations.AnnotationMeasureAngle":
							case "DradeZa.Annotations.AnnotationPolyline":
								return Properties.Resources.StrEditPolylineMsg;
							case "DradeZa.Annotations.AnnotationSquare":
								return Properties.Resources.StrEditRectangleMsg;
							case "DradeZa.Annotations.AnnotationText":
								return Properties.Resources.StrEditPropertiesMsg;
							case "DradeZa.Annotations.AnnotationBBImage":
								return Properties.Resources.StrEditImageMsg;
							case "DradeZa.Annotations.AnnotationMeasureArea":
								return Properties.Resources.StrEditMeasureAreaMsg;

							default:
								break;
						}
					}
				}

				return Properties.Resources.StrReady;
			}
		}

		/// <summary>
		/// The four corners of a dragged rectangle, going round from (x1, y1).
		/// </summary>
		protected List<BBPointF> GetDraggedPoints(float x1, float y1, float x2, float y2)
		{
			// The corners are not normalised, so the order follows the arguments. For (0,0) to
			// (10,5) the result is (0,0), (0,5), (10,5), (10,0).
			return new List<BBPointF>
			{
				new BBPointF(x1, y1),
				new BBPointF(x1, y2),
				new BBPointF(x2, y2),
				new BBPointF(x2, y1)
			};
		}

		/// <summary>
		/// Called when this interaction is about to become the current one, with the key of the
		/// interaction it follows; endCurrentChain tells that the chain of interactions that came
		/// before is ended.
		/// </summary>
		public virtual void BeginInteractionChain(string previousKey, bool endCurrentChain)
		{
		}

		/// <summary>
		/// Clears the units manager's last snap-grid point and all pan state. If an override skips
		/// this, a pan in progress survives, and the next left-button move still scrolls.
		/// </summary>
		public virtual void Reset()
		{
			Redline.Core.UnitsManager.ClearLastSnapGridPoint();
			m_oPanMousePosition = Point.Empty;
			m_oRButtonMultiMousePosition = Point.Empty;
			m_bPanning = false;
		}

		public bool Panning
		{
			get { return m_bPanning; }
		}

		public virtual void Init()
		{

		}

		public virtual void Restore()
		{

		}

		public virtual void GotFocus()
		{

		}

		public virtual void LostFocus()
		{
            // Sets the key pan direction to None, so no key-driven pan direction stays set while
            // this tool lacks focus.
            Redline.Core.InputManager.SetKeyPanDirection(InputManager.KeyPanDirectionEnu.None);
		}

		public virtual void OnDocumentContextSwitch(DocumentContext pDocumentContext)
		{

		}

		public virtual void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
		{

		}

		public virtual void OnBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
		{

		}

		public virtual void OnBeforeViewSwitch(DocumentView pDocumentView)
		{

		}

		public virtual void OnViewSwitch(DocumentView pDocumentView)
		{

		}

		public virtual void OnBeforeInteractionModeSwitch(AInteraction pNewMode, Boolean pPush)
		{

		}

		public virtual void OnDocumentContextClosed(DocumentContext pDocumentContext)
		{

		}

		public virtual void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld, DocumentContext pDocumentContextNew)
		{

		}

		public virtual void OnAnnotationSwitch(List<Annotation> pAnnotations)
		{

		}

		public virtual Boolean OnBeforeCheckClosingDocuments()
		{
			return true;
		}

		public virtual void OnDocSave(Document pDocument)
		{

		}

		public virtual void OnOptionalContentBeforeChanged(DradeZa.Document pDocument)
		{

		}

		public virtual void OnMouseEnter(Control pControl)
		{

		}

		public virtual void OnMouseLeave(Control pControl)
		{

		}

		internal virtual void OnBeforeLightRefresh()
		{

		}

		/// <summary>
		/// Builds a new blue, 1-wide, dashed pen from the graphics object passed in, on every call.
		/// </summary>
		public DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFPen GetSelectPen(APDFGraphics pPDFGraphics)
		{
			DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFPen lPen = pPDFGraphics.CreatePen(BBColor.Blue, 1f);
			lPen.SetDashPattern(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFDashStyle.GDI_Dash);
			return lPen;
		}

		public virtual bool IsMarkupIn3DContent(BBRectangleF pBBox)
		{
			return false;
		}

		public virtual bool IsMarkup
		{
			get { return false; }
		}

		public virtual bool IsEditMarkup
		{
			get { return false; }
		}

		/// <summary>
		/// Key of the add tool this interaction works for: an add tool's own key, and for an edit
		/// mode the add tool it returns to.
		/// </summary>
		protected virtual string AddMode
		{
			// By default a tool is its own add tool, so this gives Key, and FriendCategory gives
			// Key too.
			get { return Key; }
		}

		/// <summary>
		/// Key of the family of tools this interaction belongs to; tools that share it stand for
		/// one tool (the form field tools all give "AddAcroformField"). By default, its add tool's key.
		/// </summary>
		public virtual string FriendCategory
		{
			get { return AddMode; }
		}

		public virtual Boolean DrawSpacesInDrawBuffer
		{
			// Spaces are drawn for markup tools, and for any tool while the space-highlight
			// preference is on.
			get { return IsMarkup || DradeZa.APreferences.Keg.SpaceHighlight; }
		}

		public virtual Boolean DrawViewportsInDrawBuffer
		{
			get { return false; }
		}

		public virtual Boolean SupportsTabletStylus
		{
			get { return false; }
		}

		public virtual void OnTabletPageCommit()
		{

		}

		public virtual void OnTabletStroke(List<BBPointF> pPDFPoints)
		{
			
		}

		public virtual void OnTabletStylusDown()
		{
			
		}

		public virtual void OnTabletStylusUp()
		{
			
		}

		public virtual bool InterceptEscape
		{
			get { return false; }
		}

		public virtual bool InterceptShift
		{
			get { return false; }
		}

		public virtual bool SelectMarkupAfterPaste
		{
			get { return true; }
		}

		public virtual bool AllowAnnotationTriggers
		{
			// Triggers follow selection by default, so a tool that turns off annotation selection
			// also turns off triggers unless it overrides this.
			get { return AllowAnnotationSelection; }
		}

		public virtual bool AllowAnnotationSelection
		{
			get { return true; }
		}

		public virtual bool SupportsTempAnnotations
		{
			get { return false; }
		}

		public virtual bool DrawAnnotationSelection
		{
			get 
			{ 
				// Defers to the interaction this one masks, and so down the stack of masked
				// interactions. The answer is true when nothing is masked, so a tool on top of one
				// that answers false also answers false unless it overrides.
				AInteraction lPreviousInteraction = GetPreviousInteraction();
				return lPreviousInteraction == null || lPreviousInteraction.DrawAnnotationSelection;
			}
		}

		protected AInteraction GetPreviousInteraction()
		{
			// Asks the input manager for the interaction that this one masks; the getter above
			// treats null as having none.
			return Redline.Core.InputManager.getMaskedInteraction(this);
		}

		public virtual bool SupportSnapToGrid
		{
			get { return false; }
		}

		public virtual bool SupportSnapToContent
		{
			get { return false; }
		}

		public virtual bool SupportSnapToMarkup
		{
			// Snapping to markup is on whenever snapping to content is on, or when
			// SnapToMarkupOverride asks for it.
			get { return SupportSnapToContent || SnapToMarkupOverride; }
		}

		public virtual bool SnapToMarkupOverride
		{
			get { return false; }
		}

		public virtual SnapData.SnapTypeEnum SnapToMarkupType
		{
			get { return SnapData.SnapTypeEnum.Markup; }
		}

		internal protected virtual AutoPanTypeEnu AutoPan
		{
			get { return AutoPanTypeEnu.MouseMoveDown; }
		}

		/// <summary>
		/// Flag used to switch to 3D tool when Enter pressed in main Document. Also used to switch back to the 'normal' tool when the 3D Document is closed.
		/// </summary>
		internal protected virtual bool SwitchTo3DModeOnEnter
		{
			get { return true; }
		}

        public virtual void ShowContextMenu(MouseEventArgs e)
        {
            bool isTextSelected = Redline.Core.TextManager.IsTextSelected();
            // The text menu is shown when any text is selected, or when this tool is a SelectText
            // that supports the text menu. Otherwise the page menu is shown.
            bool supportTextContextMenu = this is Input.Select.SelectText && (this as Input.Select.SelectText).SupportTextContextMenu;

            if (supportTextContextMenu || isTextSelected)
            {
                Redline.Core.Container.ShowContextMenu(ContextMenuEnu.Text, e.Location);
            }
            else
            {
                Redline.Core.Container.ShowContextMenu(ContextMenuEnu.Page, e.Location);
            }
        }

        /// <summary>
        /// The default accepts every screen point.
        /// </summary>
        protected internal virtual Boolean AutoPanFilter(Point pScreenPoint)
		{
			return true;
		}

        protected internal virtual Boolean SkipProcessMultiSelect
        {
            get { return false; }
        }

        public virtual Boolean InterceptUndo()
		{
			// A markup tool returns to the default interaction before an undo. The method returns
			// false either way, leaving the undo itself to the caller.
			if (IsMarkup)
			{
				Redline.Core.InputManager.SetDefaultInteraction();
			}

			return false;
		}

		public virtual Boolean InterceptRedo()
		{
			// Same rule as InterceptUndo: a markup tool returns to the default interaction, and
			// the result is false.
			if (IsMarkup)
			{
				Redline.Core.InputManager.SetDefaultInteraction();
			}
			return false;
		}

		public virtual Boolean InterceptsUndoRedo
		{
			get { return IsMarkup; }
		}

		public virtual UndoRedoRetVal CanUndo
		{
			get
			{
				// Markup tools answer Yes; every other tool answers Default.
				if (!IsMarkup)
				{
					return UndoRedoRetVal.Default;
				}
				return UndoRedoRetVal.Yes;
			}
		}

		public virtual UndoRedoRetVal CanRedo
		{
			get { return UndoRedoRetVal.Default; }
		}

		/// <summary>
		/// Returns the control point whose hit box contains the screen point pPoint, or null.
		/// Hidden or NoView annotations, and a canvas with no document, give null. Search order is:
		/// group points, the annotation's rotation balls when Ctrl is down, handlebar points,
		/// ordinary points, and last the group rotation balls of a freeform free text. The first
		/// hit wins, so earlier passes take priority where points overlap.
		/// </summary>
		public ControlPoint TryGetControlPoint(Annotation pAnnotation, BBPointF pPoint)
		{
			if (pAnnotation.Hidden || pAnnotation.NoView)
			{
				return null;
			}

			bool lGrouped = false;
			// Alt, or any count measurement, makes the annotation's own points win over its
			// group's points.
			bool lAlt = Redline.Core.InputManager.ALTDown || (pAnnotation is AnnotationMeasureCount);
			// Freeform means a Cloud9 free text, or a polygon that has a Cloud9Friend.
			bool lFreeformFreeText = (pAnnotation is AnnotationFreeText && (pAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9) || 
				(pAnnotation is AnnotationPolygon && (pAnnotation as AnnotationPolygon).Cloud9Friend != null);
			Annotation lGroupedMarkup = null;

			// For grouped markup, the group's points belong to the group parent: a parent uses
			// itself, and a child uses its GroupParent.
			if (pAnnotation is AnnotationMarkup)
			{
				AnnotationMarkup lAnnotationMarkup = pAnnotation as AnnotationMarkup;
				if (lAnnotationMarkup.IsGrouped)
				{
					lGrouped = true;

					if (lAnnotationMarkup.IsGroupedParent)
					{
						lGroupedMarkup = lAnnotationMarkup;
					}
					else
					{
						lGroupedMarkup = lAnnotationMarkup.GroupParent;
					}
				}
			}

			// Group points apply to a grouped markup only when Alt is off and the annotation is
			// not selected inside the group. Own points apply when Alt is on, it is ungrouped,
			// freeform, or selected in the group. A freeform grouped free text not selected in the
			// group, with Alt off, uses both.
			bool lShowGroupControlPoints = !lAlt && lGroupedMarkup != null && !Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations.Contains(pAnnotation);
			bool lShowMarkupControlPoints = lAlt || !lGrouped || lFreeformFreeText || Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations.Contains(pAnnotation);

			DocumentContext lDC = ActiveDocumentCanvas.DocumentContext;
			if (lDC == null)
			{
				return null;
			}
			// The control points are scaled by zoom times Redline.BaseScaleY on both axes before
			// mapping them to screen.
			float lScale = lDC.Scale * Redline.BaseScaleY;

			//Check for CP's that are out of the group boundary if we are in group mode 
			if (lShowGroupControlPoints)
			{
				// A freeform free text without Ctrl skips this full group pass; only its group
				// rotation balls are tested, in the last pass.
				if (!lFreeformFreeText || CTRLDown)
				{
					IReadOnlyList<ControlPoint> lTempControlPointsGroup = lGroupedMarkup.ControlPointsGroup;
					if (lTempControlPointsGroup != null)
					{
						foreach (ControlPoint lControlPoint in lTempControlPointsGroup)
						{
							BBPointF lCP = ActiveDocumentCanvas.PDFToScreen(lControlPoint.GetScaledPointF(lScale, lScale));
							// Each hit box is a square centred on the point's screen position,
							// reaching the selection radius plus 2 pixels on every side. With a
							// radius of 4, that is a 12 by 12 square.
							BBRectangleF lMouseHit = new BBRectangleF(lCP.X - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, lCP.Y - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4);
							if (lMouseHit.Contains(pPoint))
							{
								return lControlPoint;
							}
						}
					}
				}
			}

			// Check if mouse position is over a control point
			if (lShowMarkupControlPoints)
			{
				List<ControlPoint> lControlPoints = pAnnotation.ControlPoints;

				//Check ball control points first so that we can ctrl+click and access the real CP for freeform textboxes
				if (CTRLDown && !lFreeformFreeText && lControlPoints != null && lControlPoints.Count > 0)
				{
					foreach (ControlPoint lControlPoint in lControlPoints)
					{
						if (lControlPoint.BallType == ControlPoint.TypeEnum.Rotation)
						{
							BBPointF lCP = ActiveDocumentCanvas.PDFToScreen(lControlPoint.GetScaledPointF(lScale, lScale));
							BBRectangleF lMouseHit = new BBRectangleF(lCP.X - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, lCP.Y - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4);
							if (lMouseHit.Contains(pPoint))
							{
								return lControlPoint;
							}
						}
					}
				}

				List<ControlPointHandleBar> lControlPointsHandlebar = pAnnotation.ControlPointsHandlebar;
				if (lControlPointsHandlebar != null && lControlPointsHandlebar.Count > 0)
				{
					// The handlebar control points are on top of the regular control points (for some markup)
					// so we need to check the handlebar ones first

					foreach (ControlPoint lControlPoint in lControlPointsHandlebar)
					{
						BBPointF lCP = ActiveDocumentCanvas.PDFToScreen(lControlPoint.GetScaledPointF(lScale, lScale));
						BBRectangleF lMouseHit = new BBRectangleF(lCP.X - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, lCP.Y - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4);
						if (lMouseHit.Contains(pPoint))
						{
							return lControlPoint;
						}
					}
				}

				// Ordinary points are tested after the rotation balls and handlebar points, so
				// those win any overlap.
				if (lControlPoints != null && lControlPoints.Count > 0)
				{
					foreach (ControlPoint lControlPoint in lControlPoints)
					{
						BBPointF lCP = ActiveDocumentCanvas.PDFToScreen(lControlPoint.GetScaledPointF(lScale, lScale));
						BBRectangleF lMouseHit = new BBRectangleF(lCP.X - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, lCP.Y - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4);
						if (lMouseHit.Contains(pPoint))
						{
							return lControlPoint;
						}
					}
				}
			}

			//Marquee bounding box CPs are checked last so that they don't mask out the markup control pionts
			if (lShowGroupControlPoints)
			{
				// For freeform free text this last pass only tests the group's rotation balls, so
				// the annotation's own points found earlier take precedence.
				if (lFreeformFreeText)
				{
					IReadOnlyList<ControlPoint> lTempControlPointsGroup = lGroupedMarkup.ControlPointsGroup;
					if (lTempControlPointsGroup != null)
					{
						foreach (ControlPoint lControlPoint in lTempControlPointsGroup)
						{
							if (lControlPoint.BallType == ControlPoint.TypeEnum.Rotation)
							{
								BBPointF lCP = ActiveDocumentCanvas.PDFToScreen(lControlPoint.GetScaledPointF(lScale, lScale));
								BBRectangleF lMouseHit = new BBRectangleF(lCP.X - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, lCP.Y - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4);
								if (lMouseHit.Contains(pPoint))
								{
									return lControlPoint;
								}
							}
						}
					}
				}
			}

			return null;
		}

		internal virtual Boolean AllowHyperlinksInPDF
		{
			get { return false; }
		}

		/// <summary>
		/// Tick handler for the timer set up in MouseDownLeft. It stops the timer first, so it runs
		/// once, then launches the URL held in the timer's Tag. The launch thus happens after the
		/// mouse-down handler has returned.
		/// </summary>
		private void CloseUrlTimer(object sender, EventArgs args)
		{
			Timer lTimer = sender as Timer;
			lTimer.Stop();
			String lUrl = lTimer.Tag as String;
			Redline.Core.Container.LaunchURL(lUrl, null, false);
		}

		public virtual void SelectAllText()
		{
			// Returns without changes when no document is open or the document's flags forbid
			// copying.
			DocumentContext lDC = ActiveDocumentCanvas.DocumentContext;
			if (lDC == null) return;
			DocSecurityFlags lSecurityFlags = lDC.Document.DocSecurityFlags;

			if (!lSecurityFlags.CanCopy) return;

			Page lPage = lDC.ActivePage;
			if (lPage != null)
			{
				PDFTextData lPDFTextData = lPage.TextData;
				if (lPDFTextData != null)
				{
					// Walks the page's characters as a linked list from First through Next,
					// marking each selected, then refreshes that page's document.
					for (PDFTextChar lPDFTextChar = lPDFTextData.First; lPDFTextChar != null; lPDFTextChar = lPDFTextChar.Next)
					{
						lPDFTextChar.Selected = true;
					}
					Redline.Core.DoViewRefresh(lPage.Document);
				}
			}
		}

		public bool DeselectAllText(bool pRefresh)
		{
			return DeselectAllText(pRefresh, false);
		}

		/// <summary>
		/// Returns false when no document is open, or when no text is selected and pForce is false.
		/// Otherwise it returns true, including when there is no active page. It clears the generic
		/// selections and the selected flag of every character on the active page.
		/// </summary>
		public bool DeselectAllText(bool pRefresh, bool pForce)
		{
			DocumentContext lDC = ActiveDocumentCanvas.DocumentContext;
			if (lDC == null)
				return false;
			Page lPage = lDC.ActivePage;
			if (lPage != null)
			{
				bool lAreAnyTextsSelected = false;
				try
				{
					if (lPage.IsGenericSelected)
					{
						lPage.ClearGenericSelections();
						lAreAnyTextsSelected = true;
					}
					// This early return still runs the finally block, so generic selections
					// cleared just above are repainted when pRefresh is set, although the method
					// answers false.
					if (!lPage.IsTextSelected && !pForce)
						return false;
					PDFTextData lPDFTextData = lPage.TextData;
					if (lPDFTextData != null)
					{
						for (PDFTextChar lPDFTextChar = lPDFTextData.First; lPDFTextChar != null; lPDFTextChar = lPDFTextChar.Next)
						{
							lPDFTextChar.Selected = false;
						}
						lPDFTextData.ClearTextSelectedFlag();
						// Marks the call as having cleared something whenever text data exists,
						// even if no character was selected, so pRefresh then always repaints.
						lAreAnyTextsSelected = true;
					}
				}
				finally
				{
					// The repaint is in finally, so it also happens when clearing throws, provided
					// something had already been cleared.
					if (pRefresh)
					{
						if (lAreAnyTextsSelected)
							Redline.Core.DoViewRefresh();
					}
				}
			}
			return true;
		}

		#region MOUSE

		/// <summary>
		/// Default left press when Container does not handle it. On empty page a single click
		/// selects with Shift, opens a link when this tool allows links, or starts a pan; a double
		/// click may switch to tablet zoom. On an annotation a single click on a fillable form
		/// field switches to that field's fill tool; a double click on a file attachment opens it.
		/// If the interaction changed, the new one gets this same press. Exceptions are reported,
		/// not rethrown.
		/// </summary>
		public virtual void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			try
			{
                // Taken before any switch so the end of the method can tell whether the current
                // interaction changed.
                AInteraction lInteraction = Redline.Core.InputManager.CurrentInteraction;

                if (!Redline.Core.Container.ProcessMouseDownLeft(e, pAnnotation))
				{
					if (pAnnotation == null)
					{
						switch (e.Clicks)
						{
							case 1:
								if (Redline.Core.InputManager.SHIFTDown)
								{
									Redline.Core.InputManager.SetCurrentInteraction("MultiSelect");
								}
								else if (AllowHyperlinksInPDF)
								{
									String lURL;
									if (Redline.Core.TextManager.TryGetURL(e.Location.ToBB(), out lURL))
									{
										// The launch is deferred through a 10 ms timer handled by
										// CloseUrlTimer. The return skips both the pan start and
										// the re-dispatch to a new interaction.
										Timer lTimer = new Timer();
										lTimer.Tick += new EventHandler(CloseUrlTimer);
										lTimer.Interval = 10;
										lTimer.Tag = lURL;
										lTimer.Start();
										return;
									}

									m_oPanMousePosition = e.Location;
									m_bPanning = true;
									Redline.Core.InputManager.SetDocumentViewCursor(CURSOR_DRAG);
								}
								else
								{
									m_oPanMousePosition = e.Location;
									m_bPanning = true;
									Redline.Core.InputManager.SetDocumentViewCursor(CURSOR_DRAG);
								}
								break;
							case 2:
                                // A double click on empty page switches to tablet zoom only while
                                // that preference is on; otherwise it does nothing here.
                                if (DradeZa.WinPreferencesBase.Keg.TabletEnableZoomFeature)
								{
									Redline.Core.InputManager.SetCurrentInteraction("ZoomTablet");
								}
								break;
						}
					}
					else
					{
						switch (e.Clicks)
						{
							case 1:
								{
									// A single click on any annotation that is not a form widget
									// does nothing in this class.
									if (!(pAnnotation is AnnotationWidget))
										break;

									DradeZa.Forms.AcroFormField lField = (pAnnotation as AnnotationWidget).FormField;

									DradeZa.Forms.AcroFormFieldText lFieldText = lField as DradeZa.Forms.AcroFormFieldText;
									// Each fill tool is chosen only when the field can be filled,
									// so a read-only field keeps the current interaction.
									if (lFieldText != null && lFieldText.CanFill)
									{
										Redline.Core.InputManager.SetCurrentInteractionChecked("EditTextFieldContent");
									}

									DradeZa.Forms.AcroFormFieldChoiceComboBox lFieldComboBox = lField as DradeZa.Forms.AcroFormFieldChoiceComboBox;
									if (lFieldComboBox != null && lFieldComboBox.CanFill)
									{
										Redline.Core.InputManager.SetCurrentInteractionChecked("EditComboBoxContent");
									}

									DradeZa.Forms.AcroFormFieldChoiceListBox lFieldListBox = lField as DradeZa.Forms.AcroFormFieldChoiceListBox;
									if (lFieldListBox != null && lFieldListBox.CanFill)
									{
										Redline.Core.InputManager.SetCurrentInteractionChecked("EditListBoxContent");
									}
								}
								break;
							case 2:
								if (pAnnotation is AnnotationFileAttachment)
								{
									DradeZa.FileAttachment lFileAttachment = (pAnnotation as AnnotationFileAttachment).FileAttachment;
									// The extension compare ignores case, so "plan.PDF" also opens
									// directly.
									Boolean lIsPdf = String.Compare(Path.GetExtension(lFileAttachment.FileName), ".pdf", true) == 0;
									Mirilix.Framework.Dialogs.DialogFileExtract lDialog = new Mirilix.Framework.Dialogs.DialogFileExtract();
									lDialog.SetFileAttachment(lFileAttachment);

									if (lIsPdf)
									{
										// Launch embedded pdf files directly!
										lDialog.OpenFile();
										// The dialog is never shown on this path, so it is
										// disposed by hand; the other path disposes it through
										// using.
										lDialog.Dispose();
									}
									else
									{
										using (lDialog)
										{
											lDialog.ShowDialog();
										}
									}
								}
								break;
						}
					}
				}

				// Interaction has changed, call MouseDown with the new interaction. NOTE:
				// this is not going to work for nested interaction switches!
				AInteraction lNewInteraction = Redline.Core.InputManager.CurrentInteraction;
				if (lInteraction != lNewInteraction)
				{
					// The new interaction receives the same event and annotation, so the press
					// that caused the switch also starts its work.
					lNewInteraction.MouseDownLeft(e, pAnnotation);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// A middle double click chooses a zoom fit from preferences. Continuous layouts read
		/// DocumentContinuousDisplay, the rest DocumentSingleDisplay; 1 fits width, 2 gives actual
		/// size, and 0 or any other value fits the page. With no document a double click does
		/// nothing. Any other middle click starts a pan.
		/// </summary>
		public virtual void MouseDownMiddle(MouseEventArgs e, Annotation pAnnotation)
		{
			if (e.Clicks == 2)
			{
                DocumentContext lDC = ActiveDocumentCanvas.DocumentContext;
                if (lDC != null)
                {
                    switch (lDC.PageLayout)
                    {
                        case PageLayoutEnum.TwoColumnLeft:
                        case PageLayoutEnum.OneColumn:
                        case PageLayoutEnum.TwoColumnRight:
                            switch ((int)APreferences.Keg.DocumentContinuousDisplay)
                            {
                                case 0:
                                    break;
                                case 1:
                                    ActiveDocumentCanvas.ZoomFit(ZoomFitEnu.Width);
                                    return;
                                case 2:
                                    ActiveDocumentCanvas.ZoomFit(ZoomFitEnu.Actual);
                                    return;
                            }
                            ActiveDocumentCanvas.ZoomFit(ZoomFitEnu.Page);
                            return;
                        default:
                            switch ((int)APreferences.Keg.DocumentSingleDisplay)
                            {
                                case 0:
                                    break;
                                case 1:
                                    ActiveDocumentCanvas.ZoomFit(ZoomFitEnu.Width);
                                    return;
                                case 2:
                                    ActiveDocumentCanvas.ZoomFit(ZoomFitEnu.Actual);
                                    return;
                            }
                            ActiveDocumentCanvas.ZoomFit(ZoomFitEnu.Page);
                            return;
                    }
                }
            }
			else
			{
				m_oPanMousePosition = e.Location;
				m_bPanning = true;
				Redline.Core.InputManager.SetDocumentViewCursor(CURSOR_DRAG);
			}
		}

		public virtual void MouseDownRight(MouseEventArgs e, Annotation pAnnotation)
		{
			// Records the right-press point so MouseMoveRight can tell a drag from a click.
			// MouseUpRight clears it.
			m_oRButtonMultiMousePosition = new System.Drawing.Point(e.X, e.Y);
		}

		public virtual bool PreviewMouseDownRight(MouseEventArgs e)
		{
			return false;
		}

		public virtual void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			if (!Redline.Core.Container.ProcessMouseUpLeft(e, pAnnotation))
			{
				BBPoint lMouseDown = Redline.Core.InputManager.MouseDownPoint;
				// A release within 8 pixels of the press on both axes counts as a click and clears
				// text selection. Press (100,100) and release (105,96) clears it; release at
				// (100,110) does not.
				if (Math.Abs(lMouseDown.X - e.X) < 8 && Math.Abs(lMouseDown.Y - e.Y) < 8)
				{
					//The user did NOT pan after clicking
					DeselectAllText(false);
				}

				// Ends any pan, repaints the canvas and puts the tool's cursor back in place of
				// the drag cursor.
				m_bPanning = false;
				ActiveDocumentCanvas.Invalidate();
				Redline.Core.InputManager.SetDocumentViewCursor(Cursor);
			}
		}

		public virtual void MouseUpMiddle(MouseEventArgs e, Annotation pAnnotation)
		{
			// Ends the pan without offering the event to Container first.
			m_bPanning = false;
			ActiveDocumentCanvas.Invalidate();
			Redline.Core.InputManager.SetDocumentViewCursor(Cursor);
		}

		public virtual void MouseUpRight(MouseEventArgs e, Annotation pAnnotation)
		{
			// Cleared before Container is asked, so later right-button moves are ignored even if
			// Container handles the release.
			m_oRButtonMultiMousePosition = System.Drawing.Point.Empty;

			if (!Redline.Core.Container.ProcessMouseUpRight(e, pAnnotation))
			{
				// Empty page gets the page or text menu from ShowContextMenu. An annotation gets
				// the annotation menu, but only while a document is open.
				if (pAnnotation == null)
				{
                    ShowContextMenu(e);
				}
				else
				{
					DocumentCanvas lActiveDocumentCanvas = ActiveDocumentCanvas;
					DocumentContext lDC = lActiveDocumentCanvas.DocumentContext;
					if (lDC != null)
						Redline.Core.Container.ShowContextMenu(ContextMenuEnu.Annotation, e.Location);
				}
			}
		}

		/// <summary>
		/// Sets hover cursors when Container does not handle the move. Empty page, or any tool that
		/// disallows selection, gets the hyperlink cursor over a link when links are allowed, else
		/// the tool cursor. Hyperlink annotations get the hyperlink cursor, widgets go to
		/// ProcessMouseMoveWidget and popups to the popup handler. Other annotations leave the
		/// cursor unchanged here.
		/// </summary>
		public virtual void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			if (!Redline.Core.Container.ProcessMouseMove(pDocumentCanvas, e, pAnnotation))
			{
				if (pAnnotation == null || !AllowAnnotationSelection)
				{
					if (AllowHyperlinksInPDF)
					{
						String lURL = null;
						if (Mirilix.Framework.Redline.Core.TextManager.TryGetURL(e.Location.ToBB(), out lURL))
						{
							Redline.Core.InputManager.SetDocumentViewCursor(CURSOR_HYPERLINK);
						}
						else
						{
							Redline.Core.InputManager.SetDocumentViewCursor(Cursor);
						}
						return;
					}

					Redline.Core.InputManager.SetDocumentViewCursor(Cursor);
				}
				else if (pAnnotation is AnnotationHyperlink)
				{
					Redline.Core.InputManager.SetDocumentViewCursor(CURSOR_HYPERLINK);
				}
				else if (pAnnotation is AnnotationWidget)
				{
					ProcessMouseMoveWidget(pDocumentCanvas, e, pAnnotation as AnnotationWidget);
				}
				else if (pAnnotation is AnnotationPopup)
				{
					Redline.Core.InputManager.PopupHandler.MouseMove(pDocumentCanvas, e, pAnnotation as AnnotationPopup, true);
				}
			}
		}

		public virtual void MouseMoveSpacebar(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
            // While space is held, the hand cursor chosen by DefaultCursor replaces the tool
            // cursor; OnSpaceUp puts the tool cursor back.
            Redline.Core.InputManager.SetDocumentViewCursor(DefaultCursor);
		}

		public virtual void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			if (!Redline.Core.Container.ProcessMouseMoveLeft(e, pAnnotation))
			{
				if (m_bPanning)
				{
					DocumentCanvas lActiveDocumentCanvas = ActiveDocumentCanvas;
					// The first move after a reset only records the point. Later moves scroll by
					// the change since the last one, so pressing at (200,300) and moving to
					// (190,310) gives lX = 10, lY = -10 and MoveRelative(-10, 10): the page
					// follows the pointer.
					if (m_oPanMousePosition == Point.Empty)
					{
						m_oPanMousePosition = e.Location;
					}
					else
					{
						int lX = m_oPanMousePosition.X - e.X;
						int lY = m_oPanMousePosition.Y - e.Y;
						lActiveDocumentCanvas.MoveRelative(-lX, -lY);
						lActiveDocumentCanvas.LightRefresh(false);
						// Storing the new point makes each move scroll only by its own step.
						m_oPanMousePosition = new System.Drawing.Point(e.X, e.Y);
					}
				}
			}
		}

		public virtual bool RedirectTouchToMouse
		{
			get { return true; }
		}

		/// <summary>
		/// Same incremental panning as MouseMoveLeft, but it is not offered to Container first.
		/// </summary>
		public virtual void MouseMoveMiddle(MouseEventArgs e, Annotation pAnnotation)
		{
			if (m_bPanning)
			{
				if (m_oPanMousePosition == Point.Empty)
				{
					m_oPanMousePosition = new System.Drawing.Point(e.X, e.Y);
				}
				else
				{
					int lX = m_oPanMousePosition.X - e.X;
					int lY = m_oPanMousePosition.Y - e.Y;
					ActiveDocumentCanvas.MoveRelative(-lX, -lY);
					ActiveDocumentCanvas.LightRefresh(false);
					m_oPanMousePosition = new System.Drawing.Point(e.X, e.Y);
				}
			}
		}

		public virtual void MouseMoveRight(MouseEventArgs e, Annotation pAnnotation)
		{
			if (m_oRButtonMultiMousePosition == System.Drawing.Point.Empty)
			{
				// There was no mouse move (but MouseMoveRight is called even on mouse up)
				return;
			}

			// Over 12 pixels on either axis counts as a drag. From a press at (50,50), a move to
			// (63,50) switches to MultiSelect and (62,50) does not. A right press at the first
			// point is re-sent so the new tool's drag starts where the user pressed.
			if (Math.Abs(e.X - m_oRButtonMultiMousePosition.X) > 12 || Math.Abs(e.Y - m_oRButtonMultiMousePosition.Y) > 12)
			{
				//The mouse has been moved far enough, switch to multi-select mode (after recreating the right-mouse-down)
				MouseEventArgs lArgs = new MouseEventArgs(MouseButtons.Right, 1, m_oRButtonMultiMousePosition.X, m_oRButtonMultiMousePosition.Y, 0);
				Redline.Core.InputManager.SetCurrentInteraction("MultiSelect");
				Redline.Core.InputManager.CurrentInteraction.MouseDownRight(lArgs, pAnnotation);
			}
		}

		/// <summary>
		/// Signature fields get the signing cursor while unsigned, else the tool cursor. Text
		/// fields get the text cursor. Combo boxes get the arrow over their drop-down button and
		/// the text cursor elsewhere. Any other field type gets the arrow.
		/// </summary>
		protected void ProcessMouseMoveWidget(DocumentCanvas pDocumentCanvas, MouseEventArgs e, AnnotationWidget pWidget)
		{
			DradeZa.Forms.AcroFormField lField = pWidget.FormField;

			DradeZa.Forms.AcroFormFieldSignature lSignature = lField as DradeZa.Forms.AcroFormFieldSignature;
			if (lSignature != null)
			{
				if (lSignature.Signature == null)
				{
					Redline.Core.InputManager.SetDocumentViewCursor(CURSOR_SIGN);
				}
				else
				{
					Redline.Core.InputManager.SetDocumentViewCursor(Cursor);
				}
				return;
			}

			DradeZa.Forms.AcroFormFieldText lFieldText = lField as DradeZa.Forms.AcroFormFieldText;
			if (lFieldText != null)
			{
				Redline.Core.InputManager.SetDocumentViewCursor(CURSOR_IBEAM);
				return;
			}

			DradeZa.Forms.AcroFormFieldChoiceComboBox lFieldComboBox = lField as DradeZa.Forms.AcroFormFieldChoiceComboBox;
			if (lFieldComboBox != null)
			{
				DocumentContext lDocumentContext = pDocumentCanvas.DocumentContext;
				// The drop-down button rectangle is computed at the current zoom times the X base
				// scale, then mapped to screen for the hit test.
				float lScaleX = lDocumentContext.Scale * Redline.BaseScaleX;

				if (pDocumentCanvas.PDFToScreen(lFieldComboBox.GetDropDownButtonRect(lScaleX)).Contains(e.Location.ToBB()))
				{
					Redline.Core.InputManager.SetDocumentViewCursor(System.Windows.Forms.Cursors.Default);
				}
				else
				{
					Redline.Core.InputManager.SetDocumentViewCursor(CURSOR_IBEAM);
				}
				return;
			}

			Redline.Core.InputManager.SetDocumentViewCursor(Cursors.Default);
		}

		public virtual void HMouseWheel(MouseEventArgs e, Annotation pAnnotation)
		{
			// One wheel notch reports a delta of 120, so -240 scrolls left by 2 units.
			float lDelta = Math.Abs(e.Delta / 120f);

			if (e.Delta > 0)
			{
				Redline.Core.ActiveDocumentView.ScrollRight(lDelta);
			}
			else
			{
				Redline.Core.ActiveDocumentView.ScrollLeft(lDelta);
			}
		}

		/// <summary>
		/// Without a touch pointer active, wheel-zoom mode zooms about the pointer. Otherwise Shift
		/// scrolls sideways, with wheel-up going left, and a plain wheel scrolls vertically by one
		/// unit per notch.
		/// </summary>
		public virtual void MouseWheel(MouseEventArgs e, Annotation pAnnotation)
		{
            int lDelta = e.Delta;
            float lValue = Math.Abs(lDelta / 120f);
            if (Redline.Core.InputManager.MouseWheelZoom && !ActiveDocumentCanvas.TouchPointerActive)
            {
                // With a sensitivity preference of 4, the step is 0.4 and the zoom step is 0.2.
                // One notch up then gives a factor of 1.2, and one notch down gives 1 / 1.2, about
                // 0.833.
                float lStep = APreferences.Keg.MouseWheelSensitivity / 10f;
                float lZoomStep = lStep * 0.5f;
                float lFactor = 1f;

                if (lDelta > 0)
                {
                    lFactor = 1f + lZoomStep * lValue;
                }
                else
                {
                    // Using the reciprocal on the way down means one notch up then one notch down
                    // returns to the starting scale.
                    lFactor = 1f / (1f + lZoomStep * lValue);
                }

                if (APreferences.Keg.MouseWheelInvert)
                {
                    // Inverting swaps the two directions by taking the reciprocal of the factor.
                    lFactor = 1f / lFactor;
                }

                ActiveDocumentCanvas.ZoomToPoint(new BBPointF(e.X, e.Y), lFactor);
            }
            else if (Redline.Core.InputManager.SHIFTDown)
			{
                if (lDelta > 0)
                {
                    Redline.Core.ActiveDocumentView.ScrollLeft(lValue);
                }
                else
                {
                    Redline.Core.ActiveDocumentView.ScrollRight(lValue);
                }
			}
			else
			{
                if (lDelta > 0)
				{
					Redline.Core.ActiveDocumentView.ScrollUp(lValue);
				}
				else
				{
					Redline.Core.ActiveDocumentView.ScrollDown(lValue);
				}
			}
		}

		/// <summary>
		/// Zooms from the Z value and pans from X and Y. The changes are made between BeginRefresh
		/// and ResetRefresh, with ResetRefresh in finally so it runs even if they throw, and one
		/// LightRefresh follows. With no canvas or no document nothing happens.
		/// </summary>
		public virtual void On3DSensorInput(double pX, double pY, double pZ, double pRX, double pRY, double pRZ)
		{
			DocumentCanvas lDocumentCanvas = ActiveDocumentCanvas;
			if (lDocumentCanvas != null)
			{
				DocumentContext lDC = lDocumentCanvas.DocumentContext;
				if (lDC != null)
				{
					try
					{
						lDocumentCanvas.BeginRefresh();

						float lOldScale = lDC.Scale;
						// The factor is 1 + |Z| / 5000, inverted for negative Z. Z = 500 gives
						// 1.1, and Z = -500 gives 1 / 1.1.
						float lScale = (1f + (float)(Math.Abs(pZ) / 5000)) ;

						if (pZ < 0)
						{
							lScale = 1.0f / lScale;
						}

						lOldScale *= lScale;

						lDocumentCanvas.ZoomToCenterScreen(lOldScale);

						BBPointF lOffset = lDC.Offset;
						// The offset moves by a tenth of X and Y. Y is subtracted, so its sign is
						// opposite to that of X in offset terms.
						lOffset.X += (float)(pX / 10);
						lOffset.Y -= (float)(pY / 10);
						lDC.SetOffset(lOffset, false);
					}
					finally
					{
						lDocumentCanvas.ResetRefresh();
					}
					lDocumentCanvas.LightRefresh(true);
				}
			}
		}

		public virtual void On3DButtonDown(int pButton)
		{
			switch (pButton)
			{
				// Only button number 31 has a default action, fitting the whole page; every other
				// number does nothing here.
				case 31:
					{

						DocumentCanvas lDocumentCanvas = ActiveDocumentCanvas;
						if (lDocumentCanvas != null)
						{
							lDocumentCanvas.ZoomFit(ZoomFitEnu.Page);
						}
					}
					break;
			}
		}

		protected bool CTRLDown
		{
			get { return Redline.Core.InputManager.CTRLDown; }
		}

		protected bool ALTDown
		{
			get { return Redline.Core.InputManager.ALTDown; }
		}

		protected internal virtual void OnCTRLDown()
		{
			// Resets the units manager's state for the active canvas, then asks the input manager
			// to simulate a mouse move. The other modifier handlers below do the same, so the tool
			// reacts to the key change without a real move.
			Redline.Core.UnitsManager.Reset(ActiveDocumentCanvas);
			Redline.Core.InputManager.SimulateMouseMove();
		}

		protected internal virtual void OnCTRLUp()
		{
			Redline.Core.InputManager.SimulateMouseMove();
		}

		protected internal virtual bool SHIFTDown
		{
			get { return Redline.Core.InputManager.SHIFTDown; }
		}

		protected internal virtual void OnSHIFTDown()
		{
			Redline.Core.InputManager.SimulateMouseMove();
		}

		protected internal virtual void OnSHIFTUp()
		{
			Redline.Core.InputManager.SimulateMouseMove();
		}

		protected internal virtual void OnALTDown()
		{
			Redline.Core.InputManager.SimulateMouseMove();
		}

		protected internal virtual void OnALTUp()
		{
			Redline.Core.InputManager.SimulateMouseMove();
		}

		protected internal virtual void OnSpaceDown()
		{
			Redline.Core.InputManager.SimulateMouseMove();
		}

		protected internal virtual void OnSpaceUp()
		{
            // Puts back the tool cursor that MouseMoveSpacebar replaced while space was held.
            Redline.Core.InputManager.SetDocumentViewCursor(Cursor);
			Redline.Core.InputManager.SimulateMouseMove();
		}

		public virtual void KeyUp(KeyEventArgs e)
		{
		}

		public virtual bool KeyDown(KeyEventArgs e)
		{
			return false;
		}
		#endregion

		#region KEYBOARD EVENTS

		public virtual void KeyPress(KeyPressEventArgs e)
		{

		}

		#endregion

		#region PAINT

		public virtual void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{

		}

		public virtual void Paint(DocumentCanvas pDocumentCanvas, Graphics g)
		{

		}

		public virtual void QuickPaint(System.Drawing.Graphics pGraphics)
		{
            Redline.Core.ActiveDocumentView.PaintOverlay(pGraphics);
		}

		#endregion

		#region CURSOR

		/// <summary>
		/// Tools with their own cursor override this; the default is the hand from DefaultCursor,
		/// which the release handlers also restore.
		/// </summary>
		public virtual Cursor Cursor
		{
			get { return DefaultCursor; }
		}

		public Cursor DefaultCursor
		{
			get
			{
				// The zoom hand is used while the wheel zooms and the scroll hand otherwise,
				// matching what MouseWheel does.
				if (Redline.Core.InputManager.MouseWheelZoom)
				{
					return CURSOR_HANDWHEEL_ZOOM;
				}
				return CURSOR_HANDWHEEL_SCROLL;
			}
		}

		public Cursor MovePointAllCursor
		{
			get { return CURSOR_MOVE_POINT_ALL; }
		}

		public Cursor IBeamCursor
		{
			get { return CURSOR_IBEAM; }
		}

		public virtual bool SkipSetCursor
		{
			get { return false; }
		}

		#endregion

		#region MISC

		/// <summary>
		/// Cursors are embedded resources under Mirilix.Framework.View.Input.Cursors. A name that
		/// does not match a resource makes the static field initialisers above fail when the type
		/// is first used.
		/// </summary>
		protected static Cursor LoadCursor(string pName)
		{
			// The stream is closed once the cursor has been built from it.
			Stream lStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Mirilix.Framework.View.Input.Cursors." + pName);
			Cursor lCursor = new Cursor(lStream);
			lStream.Close();
			return lCursor;
		}

		protected virtual BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint)
		{
			DradeZa.Measurement.Vector.PDFVectorDataSnapAngle lSnapAngle;
			return GetShiftPoint(pPoint, pStartPoint, out lSnapAngle);
		}

		/// <summary>
		/// Snaps pPoint relative to pStartPoint to vertical, horizontal or a 45-degree diagonal.
		/// The ratio |dX/dY| below 0.5 keeps the start X, and above 2 keeps the start Y. Otherwise
		/// the diagonal length is the mean of the two distances: from (0,0), the point (10,8)
		/// becomes (9,9), (10,-8) becomes (9,-9), and (3,10) becomes (0,10).
		/// </summary>
		public virtual BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out DradeZa.Measurement.Vector.PDFVectorDataSnapAngle pSnapAngle)
		{
			float lDX = pPoint.X - pStartPoint.X;
			float lDY = pPoint.Y - pStartPoint.Y;
			// A zero dY is replaced by a tiny number, so any sideways move reads as horizontal.
			// With no move at all the ratio is 0 and the vertical case returns the point's own Y.
			float lSlope = Math.Abs(lDX / (lDY != 0 ? lDY : 0.000000001f));

			// Vertical
			if (lSlope < 0.5f)
			{
				pSnapAngle = DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.Degree90;
				return new BBPointF(pStartPoint.X, pPoint.Y);
			}

			// Horizontal
			if (lSlope > 2f)
			{
				pSnapAngle = DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.Degree0;
				return new BBPointF(pPoint.X, pStartPoint.Y);
			}

			float lPoint = 0;

			// Forward Slope
			if (lDX > 0 && lDY > 0)
			{
				pSnapAngle = DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.Degree45;
				lPoint = (lDX + lDY) / 2;
			}
			// Back Slope
			else if (lDX < 0 && lDY > 0)
			{
				pSnapAngle = DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.DegreeMinus45;
				lPoint = (-lDX + lDY) / 2;
				return new BBPointF(pStartPoint.X - lPoint, pStartPoint.Y + lPoint);
			}
			else if (lDX > 0 && lDY < 0)
			{
				pSnapAngle = DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.DegreeMinus45;
				lPoint = (lDX - lDY) / 2;
				return new BBPointF(pStartPoint.X + lPoint, pStartPoint.Y - lPoint);
			}
			else
			{
				// Both distances are negative here (or one is zero), so lPoint is negative and the
				// point moves up-left. For example, (-10,-8) becomes (-9,-9).
				pSnapAngle = DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.Degree45;
				lPoint = (lDX + lDY) / 2;
			}

			return new BBPointF(pStartPoint.X + lPoint, pStartPoint.Y + lPoint);
		}

		/// <summary>
		/// The bounds are seeded with the end point, so an empty list gives a 4 by 4 box around it.
		/// Points (10,20) and (30,5) with end (15,15) span (10,5) to (30,20); the 2-pixel pad gives
		/// (8, 3, 24, 19).
		/// </summary>
		protected BBRectangle GetBoundingBox(List<BBPoint> points, BBPoint pEndPoint)
		{
			int lMinX = pEndPoint.X;
			int lMinY = pEndPoint.Y;
			int lMaxX = pEndPoint.X;
			int lMaxY = pEndPoint.Y;

			foreach (BBPoint lPoint in points)
			{
				lMinX = lMinX < lPoint.X ? lMinX : lPoint.X;
				lMinY = lMinY < lPoint.Y ? lMinY : lPoint.Y;
				lMaxX = lMaxX > lPoint.X ? lMaxX : lPoint.X;
				lMaxY = lMaxY > lPoint.Y ? lMaxY : lPoint.Y;
			}

			return new BBRectangle(lMinX - 2, lMinY - 2, Math.Abs(lMaxX - lMinX) + 4, Math.Abs(lMaxY - lMinY) + 4);
		}

		/// <summary>
		/// Float version of the same padded box, seeded with the end point.
		/// </summary>
		protected BBRectangleF GetBoundingBox(List<BBPointF> points, BBPointF pEndPoint)
		{
			float lMinX = pEndPoint.X;
			float lMinY = pEndPoint.Y;
			float lMaxX = pEndPoint.X;
			float lMaxY = pEndPoint.Y;

			foreach (BBPointF lPoint in points)
			{
				lMinX = lMinX < lPoint.X ? lMinX : lPoint.X;
				lMinY = lMinY < lPoint.Y ? lMinY : lPoint.Y;
				lMaxX = lMaxX > lPoint.X ? lMaxX : lPoint.X;
				lMaxY = lMaxY > lPoint.Y ? lMaxY : lPoint.Y;
			}

			return new BBRectangleF(lMinX - 2f, lMinY - 2f, Math.Abs(lMaxX - lMinX) + 4f, Math.Abs(lMaxY - lMinY) + 4f);
		}

		/// <summary>
		/// Seeded with extreme values so the first point sets all four bounds; then padded by 2 on
		/// every side like the other overloads.
		/// </summary>
		protected BBRectangle GetBoundingBox(params BBPoint[] points)
		{
			int lMinX = int.MaxValue;
			int lMinY = int.MaxValue;
			int lMaxX = int.MinValue;
			int lMaxY = int.MinValue;

			foreach (BBPoint lPoint in points)
			{
				lMinX = lMinX < lPoint.X ? lMinX : lPoint.X;
				lMinY = lMinY < lPoint.Y ? lMinY : lPoint.Y;
				lMaxX = lMaxX > lPoint.X ? lMaxX : lPoint.X;
				lMaxY = lMaxY > lPoint.Y ? lMaxY : lPoint.Y;
			}

			return new BBRectangle(lMinX - 2, lMinY - 2, Math.Abs(lMaxX - lMinX) + 4, Math.Abs(lMaxY - lMinY) + 4);
		}

		/// <summary>
		/// Float version of the params overload, with the same extreme seeding and 2-unit padding.
		/// </summary>
		protected BBRectangleF GetBoundingBox(params BBPointF[] points)
		{
			float lMinX = float.MaxValue;
			float lMinY = float.MaxValue;
			float lMaxX = float.MinValue;
			float lMaxY = float.MinValue;

			foreach (BBPointF lPoint in points)
			{
				lMinX = lMinX < lPoint.X ? lMinX : lPoint.X;
				lMinY = lMinY < lPoint.Y ? lMinY : lPoint.Y;
				lMaxX = lMaxX > lPoint.X ? lMaxX : lPoint.X;
				lMaxY = lMaxY > lPoint.Y ? lMaxY : lPoint.Y;
			}

			return new BBRectangleF(lMinX - 2f, lMinY - 2f, Math.Abs(lMaxX - lMinX) + 4f, Math.Abs(lMaxY - lMinY) + 4f);
		}

		/// <summary>
		/// List version of the seeded-extremes box, with the same 2-pixel padding.
		/// </summary>
		protected BBRectangle GetBoundingBox(List<BBPoint> points)
		{
			int lMinX = int.MaxValue;
			int lMinY = int.MaxValue;
			int lMaxX = int.MinValue;
			int lMaxY = int.MinValue;

			foreach (BBPoint lPoint in points)
			{
				lMinX = lMinX < lPoint.X ? lMinX : lPoint.X;
				lMinY = lMinY < lPoint.Y ? lMinY : lPoint.Y;
				lMaxX = lMaxX > lPoint.X ? lMaxX : lPoint.X;
				lMaxY = lMaxY > lPoint.Y ? lMaxY : lPoint.Y;
			}

			return new BBRectangle(lMinX - 2, lMinY - 2, Math.Abs(lMaxX - lMinX) + 4, Math.Abs(lMaxY - lMinY) + 4);
		}

		/// <summary>
		/// Float list version of the seeded-extremes box, with the same padding.
		/// </summary>
		protected BBRectangleF GetBoundingBox(List<BBPointF> points)
		{
			float lMinX = float.MaxValue;
			float lMinY = float.MaxValue;
			float lMaxX = float.MinValue;
			float lMaxY = float.MinValue;

			foreach (BBPointF lPoint in points)
			{
				lMinX = lMinX < lPoint.X ? lMinX : lPoint.X;
				lMinY = lMinY < lPoint.Y ? lMinY : lPoint.Y;
				lMaxX = lMaxX > lPoint.X ? lMaxX : lPoint.X;
				lMaxY = lMaxY > lPoint.Y ? lMaxY : lPoint.Y;
			}

			return new BBRectangleF(lMinX - 2f, lMinY - 2f, Math.Abs(lMaxX - lMinX) + 4f, Math.Abs(lMaxY - lMinY) + 4f);
		}

		#endregion

		/// <summary>
		/// Returns false and keeps the shared temporary annotation when it is already of the
		/// requested type. Otherwise it deletes any temporary annotation from its page, clears the
		/// shared slot and returns true. With no temporary annotation it also returns true.
		/// </summary>
		protected bool CheckCleanTempAnnotation<AnnotationType>()
		{
			Annotation tempAnnotation = Redline.Core.TempAnnotation;
			if (tempAnnotation is AnnotationType)
			{
				return false;
			}
			if (tempAnnotation != null)
			{
				tempAnnotation.Page.Annotations.Delete(tempAnnotation);
				Redline.Core.TempAnnotation = null;
			}
			return true;
		}

		protected virtual List<List<PolyPointItem>> AlternateCrossTestShapes
		{
			get { return null; }
		}

		/// <summary>
		/// Tests whether any edge of the rectangle from (x1,y1) to (x2,y2) crosses one of the
		/// AlternateCrossTestShapes. Each shape is flattened to points and each of the four
		/// two-point edges is tested, and the first crossing returns true. With the default null
		/// shapes the answer is false.
		/// </summary>
		protected virtual bool FilterRectangleF(float x1, float y1, float x2, float y2)
		{
			List<List<BBPointF>> lines = new List<List<BBPointF>>();
			lines.Add(new List<BBPointF>
			{
				new BBPointF(x1, y1),
				new BBPointF(x1, y2)
			});
			lines.Add(new List<BBPointF>
			{
				new BBPointF(x1, y2),
				new BBPointF(x2, y2)
			});
			lines.Add(new List<BBPointF>
			{
				new BBPointF(x2, y2),
				new BBPointF(x2, y1)
			});
			lines.Add(new List<BBPointF>
			{
				new BBPointF(x2, y1),
				new BBPointF(x1, y1)
			});

			List<List<PolyPointItem>> ptsLists = AlternateCrossTestShapes;
			if (ptsLists != null)
			{
				foreach (List<PolyPointItem> ptsList in ptsLists)
				{
					List<BBPointF> pointsList = GraphicUtil.FlattenCurve(ptsList,
						Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal, true);

					foreach (List<BBPointF> pts in lines)
					{
						// The shape's last and first flattened points are passed as vertices to
						// ignore, so hits exactly at either end do not count.
						bool crosses = LinesCross(pointsList, pts, pointsList[pointsList.Count - 1], pointsList[0]);
						if (crosses)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Tests each segment of pPoints against each segment of pTestLine, using consecutive pairs
		/// only. A hit exactly at pLastVert or pFirstVert is ignored. When AllowCrossTouching is
		/// on, a hit at an end of either segment is also ignored, so touching does not count as
		/// crossing.
		/// </summary>
		protected virtual bool LinesCross(
			List<BBPointF> pPoints,
			List<BBPointF> pTestLine,
			BBPointF pLastVert,
			BBPointF pFirstVert,
			bool pHasCurves = false)
		{
			bool allowTouching = AllowCrossTouching;

			BBPointF intersection;
			for (int j = 0; j < pPoints.Count - 1; j++)
			{
				for (int i = 0; i < pTestLine.Count - 1; i++)
				{
					if (GraphicUtil.LinesCross(pPoints[j], pPoints[j + 1], pTestLine[i], pTestLine[i + 1],
						out intersection))
					{
						if (!GraphicUtil.ComparePoints(intersection, pLastVert) &&
							!GraphicUtil.ComparePoints(intersection, pFirstVert))
						{
							if (!allowTouching ||
								(!GraphicUtil.ComparePoints(intersection, pTestLine[i]) &&
									!GraphicUtil.ComparePoints(intersection, pTestLine[i + 1])))
							{
								if (!allowTouching ||
									(!GraphicUtil.ComparePoints(intersection, pPoints[j]) &&
										!GraphicUtil.ComparePoints(intersection, pPoints[j + 1])))
								{
									return true;
								}
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// With the default false, any intersection counts as a crossing except one at the shape's
		/// first or last vertex.
		/// </summary>
		protected virtual bool AllowCrossTouching
		{
			get { return false; }
		}
	}
}
