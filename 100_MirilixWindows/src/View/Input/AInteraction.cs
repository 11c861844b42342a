/*
 * Supplies the default behaviour for one interaction mode of a document view. InputManager
 * forwards mouse, wheel, key, tablet and 3D-device events to virtual handlers here, and subclasses
 * override them. A left drag on empty page or a middle drag pans by moving the document context by
 * the mouse delta, using the shared m_bPanning flag and m_oPanMousePosition, which Reset and the
 * mouse-up handlers clear. Most mouse handlers first offer the event to an application-level hook
 * and stop if it returns true. When MouseDownLeft or MouseMoveRight changes the current
 * interaction, the press is replayed to the new interaction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.TextData;
using DradeZa.Forms;
using DradeZa.Forms.XFA;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Units;
using Mirilix.Windows.UI.Utilities;
using ContextMenuEnu = Mirilix.Framework.ContextMenuEnu;

namespace Mirilix.Windows.View.Input
{
	/// <summary>
	/// Base for every interaction mode, identified by Key. Property defaults are linked: IsMarkup
	/// drives DrawSpacesInDrawBuffer, InterceptsUndoRedo, AlwaysClearUndoMenuItems and CanUndo, so
	/// overriding IsMarkup changes all four unless they are overridden too.
	/// </summary>
	public abstract class AInteraction : IInteraction
	{
		/// <summary>
		/// Value type of AutoPan; this base returns MouseMoveDown.
		/// </summary>
		public enum AutoPanTypeEnu
		{
			MouseMoveDown,
			MouseMove,
			None
		}

		/// <summary>
		/// Result type of CanUndo and CanRedo. The base CanUndo returns Yes for markup interactions
		/// and Default otherwise, and CanRedo always returns Default.
		/// </summary>
		public enum UndoRedoRetVal
		{
			Yes,
			No,
			Default
		}

		protected const int CLICK_BUFFER = 6;

		protected const int CLICK_BUFFER_FINE = 2;

		/// <summary>
		/// Read once, when the type is initialised, from CursorManager.Move; MovePointAllCursor
		/// returns this same instance.
		/// </summary>
		public static readonly Cursor CURSOR_MOVE_POINT_ALL = CursorManager.Move;

		private string m_sKey;

		/// <summary>
		/// True while a pan drag is running. It is set by a single left press on empty page or by a
		/// middle press, and cleared by Reset, MouseUpLeft and MouseUpMiddle. MouseMoveLeft and
		/// MouseMoveMiddle move the view only while it is set.
		/// </summary>
		protected bool m_bPanning;

		/// <summary>
		/// Last mouse location of the current pan, in client pixels. Point.Empty means no position
		/// yet, so the next move only records a position. A real position of (0,0) equals
		/// Point.Empty and is treated the same way.
		/// </summary>
		protected System.Drawing.Point m_oPanMousePosition;

		/// <summary>
		/// Location of the last right press. MouseMoveRight measures drag distance from it, and
		/// MouseUpRight and Reset set it back to Point.Empty.
		/// </summary>
		protected System.Drawing.Point m_oRButtonMultiMousePosition;

		/// <summary>
		/// Each instance fetches its own analytics worker at construction. OnDeleteKey uses it to
		/// track cutout deletions.
		/// </summary>
		protected readonly IAnalytics _analytics = UtilitiesFactory.Worker.GetAnalytics();

		public InputManager InputManager { get; }

		public UnitsManager UnitsManager { get; }

		public BatchAnnotationManager BatchAnnotationManager { get; }

		/// <summary>
		/// Read from the shared core on every access rather than cached, so it always follows
		/// whichever canvas is active at that moment.
		/// </summary>
		protected DocumentCanvas ActiveDocumentCanvas => Redline.Core.ActiveDocumentCanvas;

		/// <summary>
		/// Status-bar text for the active annotation. With no open document it asks the user to
		/// open a PDF. With no active annotation, or a type not listed, it returns the ready text.
		/// </summary>
		public virtual string Message
		{
			get
			{
				DocumentContext documentContext = ActiveDocumentCanvas.DocumentContext;
				if (documentContext == null)
				{
					return CoreLoc.Translated.StrOpenPDFToMarkup;
				}
				Annotation activeAnnotation = documentContext.ActiveAnnotation;
				if (activeAnnotation != null)
				{
					// Matches on the exact runtime type name, so a subclass of one of these
					// annotation types has a different name and gets the ready text.
					switch (activeAnnotation.GetType().ToString())
					{
					case "DradeZa.Annotations.AnnotationCircle":
						return CoreLoc.Translated.StrEditEllipseMsg;
					case "DradeZa.Annotations.AnnotationMeasureDiameter":
						return CoreLoc.Translated.StrEditEllipseMsg;
					case "DradeZa.Annotations.AnnotationArc":
						return CoreLoc.Translated.StrEditArcMsg;
					case "DradeZa.Annotations.AnnotationFreeText":
						// Free text is split by its FreeTextType: callout, then flag, and every
						// other kind gets the generic free-text message.
						if ((activeAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout)
						{
							return CoreLoc.Translated.StrEditCalloutMsg;
						}
						if ((activeAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Flag)
						{
							return CoreLoc.Translated.StrEditFlagMsg;
						}
						return CoreLoc.Translated.StrEditFreetextMsg;
					case "DradeZa.Annotations.AnnotationInk":
						return CoreLoc.Translated.StrEditInkMsg;
					case "DradeZa.Annotations.AnnotationLine":
						// Only leader lines get the leader message; every other line type shares
						// the line message.
						if ((activeAnnotation as AnnotationLine).LineType != AnnotationLine.LineTypeEnum.Leader)
						{
							return CoreLoc.Translated.StrEditLineMsg;
						}
						return CoreLoc.Translated.StrEditLeaderLineMsg;
					case "DradeZa.Annotations.AnnotationPolygon":
						// Single and double clouds share one message; other polygon types get the
						// polygon message.
						if ((activeAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud)
						{
							return CoreLoc.Translated.StrEditCloudMsg;
						}
						if ((activeAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.DoubleCloud)
						{
							return CoreLoc.Translated.StrEditCloudMsg;
						}
						return CoreLoc.Translated.StrEditPolygonMsg;
					// Polyline and three measurement types that this switch groups with it fall
					// through to one shared polyline message.
					case "DradeZa.Annotations.AnnotationPolyline":
					case "DradeZa.Annotations.AnnotationMeasurePerimeter":
					case "DradeZa.Annotations.AnnotationMeasurePolylength":
					case "DradeZa.Annotations.AnnotationMeasureAngle":
						return CoreLoc.Translated.StrEditPolylineMsg;
					case "DradeZa.Annotations.AnnotationSquare":
						return CoreLoc.Translated.StrEditRectangleMsg;
					case "DradeZa.Annotations.AnnotationText":
						return CoreLoc.Translated.StrEditPropertiesMsg;
					case "DradeZa.Annotations.AnnotationBBImage":
						return CoreLoc.Translated.StrEditImageMsg;
					case "DradeZa.Annotations.AnnotationMeasureArea":
						return CoreLoc.Translated.StrEditMeasureAreaMsg;
					}
				}
				return CoreLoc.Translated.StrReady;
			}
		}

		public bool Panning => m_bPanning;

		public virtual bool IsMarkup => false;

		public virtual bool RefreshViewOnSwitch => false;

		public virtual bool RefreshViewAfterSwitch => false;

		/// <summary>
		/// Markup interactions always draw spaces; other interactions follow the SpaceHighlight
		/// preference.
		/// </summary>
		public virtual bool DrawSpacesInDrawBuffer
		{
			get
			{
				if (!IsMarkup)
				{
					return APreferences.Keg.SpaceHighlight;
				}
				return true;
			}
		}

		public virtual bool DrawViewportsInDrawBuffer => false;

		public virtual bool SupportsTabletStylus => false;

		public virtual bool InterceptEscape => false;

		public virtual bool InterceptShift => false;

		public virtual bool SelectMarkupAfterPaste => true;

		/// <summary>
		/// Follows AllowAnnotationSelection by default, so a subclass that turns off selection also
		/// turns off triggers unless it overrides this too.
		/// </summary>
		public virtual bool AllowAnnotationTriggers => AllowAnnotationSelection;

		public virtual bool AllowAnnotationSelection => true;

		public virtual bool SupportsTempAnnotations => false;

		/// <summary>
		/// Delegates to the previous interaction in InputManager's chain, which may delegate again,
		/// and falls back to true when there is none.
		/// </summary>
		public virtual bool DrawAnnotationSelection
		{
			get
			{
				AInteraction previousInteraction = GetPreviousInteraction();
				if (previousInteraction != null)
				{
					return previousInteraction.DrawAnnotationSelection;
				}
				return true;
			}
		}

		public virtual bool SupportSnapToGrid => false;

		public virtual bool SupportSnapToContent => false;

		/// <summary>
		/// True whenever content snapping is supported; otherwise SnapToMarkupOverride decides.
		/// </summary>
		public virtual bool SupportSnapToMarkup
		{
			get
			{
				if (!SupportSnapToContent)
				{
					return SnapToMarkupOverride;
				}
				return true;
			}
		}

		public virtual bool SnapToMarkupOverride => false;

		public virtual SnapData.SnapTypeEnum SnapToMarkupType => SnapData.SnapTypeEnum.None;

		protected internal virtual AutoPanTypeEnu AutoPan => AutoPanTypeEnu.MouseMoveDown;

		protected internal virtual bool SwitchTo3DModeOnEnter => true;

		protected internal virtual bool AutoPanFilter(System.Drawing.Point pScreenPoint)
		{
			return true;
		}

		protected internal virtual bool SkipProcessMultiSelect => false;

		/// <summary>
		/// Chained through InterceptsUndoRedo to IsMarkup, so in the base both are true exactly for
		/// markup interactions.
		/// </summary>
		public virtual bool AlwaysClearUndoMenuItems => InterceptsUndoRedo;

		public virtual bool InterceptsUndoRedo => IsMarkup;

		public virtual UndoRedoRetVal CanUndo
		{
			get
			{
				if (!IsMarkup)
				{
					return UndoRedoRetVal.Default;
				}
				return UndoRedoRetVal.Yes;
			}
		}

		public virtual UndoRedoRetVal CanRedo => UndoRedoRetVal.Default;

		internal virtual bool AllowHyperlinksInPDF => false;

		public virtual bool RedirectTouchToMouse => true;

		protected bool CTRLDown => InputManager.CTRLDown;

		protected bool ALTDown => InputManager.ALTDown;

		protected internal virtual bool SHIFTDown => InputManager.SHIFTDown;

		public virtual Cursor Cursor => DefaultCursor;

		/// <summary>
		/// Shows the zoom hand when the mouse wheel zooms and the scroll hand otherwise, matching
		/// the branch that MouseWheel takes.
		/// </summary>
		public Cursor DefaultCursor
		{
			get
			{
				if (!InputManager.MouseWheelZoom)
				{
					return CursorManager.HandWheelScroll;
				}
				return CursorManager.HandWheelZoom;
			}
		}

		public Cursor MovePointAllCursor => CURSOR_MOVE_POINT_ALL;

		public Cursor IBeamCursor => CursorManager.SelectText;

		public virtual bool SkipSetCursor => false;

		protected virtual bool AllowCrossTouching => false;

		protected virtual List<List<PolyPointItem>> AlternateCrossTestShapes => null;

		/// <summary>
		/// pKey becomes Key. UnitsManager may be null, since Reset and OnCTRLDown guard it with ?.
		/// but InputManager is used without null checks throughout.
		/// </summary>
		public AInteraction(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
		{
			m_sKey = pKey;
			InputManager = pInputManager;
			UnitsManager = pUnitsManager;
			BatchAnnotationManager = pBatchAnnotationManager;
			m_bPanning = false;
			m_oPanMousePosition = System.Drawing.Point.Empty;
			m_oRButtonMultiMousePosition = System.Drawing.Point.Empty;
		}

		public string Key => m_sKey;

		public abstract bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags);

		public virtual void BeginInteractionChain(string previousKey, bool endCurrentChain)
		{
		}

		/// <summary>
		/// Clears the last snap-grid point, both stored mouse positions and the pan flag, so the
		/// next drag starts fresh.
		/// </summary>
		public virtual void Reset()
		{
			UnitsManager?.ClearLastSnapGridPoint();
			m_oPanMousePosition = System.Drawing.Point.Empty;
			m_oRButtonMultiMousePosition = System.Drawing.Point.Empty;
			m_bPanning = false;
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

		/// <summary>
		/// Sets the key pan direction back to None so that keyboard panning stops when focus
		/// leaves.
		/// </summary>
		public virtual async void LostFocus()
		{
			await InputManager.SetKeyPanDirection(Mirilix.Windows.View.Input.InputManager.KeyPanDirectionEnu.None);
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

		public virtual void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
		{
		}

		public virtual void OnDocumentContextClosed(DocumentContext pDocumentContext)
		{
		}

		public virtual void OnBeforeDocumentContextSwitch(IDocumentContextCore pDocumentContextOld, IDocumentContextCore pDocumentContextNew)
		{
		}

		/// <summary>
		/// SelectedCutoutIndex points into the previously active annotation's AlternatePaths.
		/// Resetting it to -1 keeps OnDeleteKey from removing a cutout of the newly selected
		/// annotation.
		/// </summary>
		public virtual void OnAnnotationSwitch(List<Annotation> pAnnotations)
		{
			DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
			if (documentContext != null)
			{
				documentContext.SelectedCutoutIndex = -1;
			}
		}

		public virtual bool OnBeforeCheckClosingDocuments()
		{
			return true;
		}

		public virtual void OnDocSave(Document pDocument)
		{
		}

		public virtual void OnOptionalContentBeforeChanged(Document pDocument)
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
		/// Creates a new blue, 1-unit, dashed pen on each call; the caller owns the returned pen.
		/// </summary>
		public IPDFPen GetSelectPen(APDFGraphics pPDFGraphics)
		{
			IPDFPen obj = pPDFGraphics.CreatePen(BBColor.Blue, 1f);
			obj.SetDashPattern(PDFDashStyle.Dash);
			return obj;
		}

		public virtual bool IsMarkupIn3DContent(BBRectangleF pBBox)
		{
			return false;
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

		protected AInteraction GetPreviousInteraction()
		{
			return InputManager.GetPreviousInteraction(this);
		}

		/// <summary>
		/// The text menu is shown when text is selected, or when this is a SelectText interaction
		/// that supports the text menu. Otherwise the page menu is shown at the click location.
		/// </summary>
		public virtual void ShowContextMenu(System.Windows.Forms.MouseEventArgs e)
		{
			bool textSelected = Redline.Core.TextManager.IsTextSelected();
			if ((this is Select.SelectText selectText && selectText.SupportTextContextMenu) || textSelected)
			{
				Revu.Application.ShowContextMenu(ContextMenuEnu.Text, e.Location);
				return;
			}
			Revu.Application.ShowContextMenu(ContextMenuEnu.Page, e.Location);
		}

		/// <summary>
		/// A markup interaction gives way to the default interaction before undo runs. The method
		/// always returns false.
		/// </summary>
		public virtual bool InterceptUndo()
		{
			if (IsMarkup)
			{
				InputManager.SetDefaultInteraction();
			}
			return false;
		}

		/// <summary>
		/// Same as InterceptUndo, applied to redo.
		/// </summary>
		public virtual bool InterceptRedo()
		{
			if (IsMarkup)
			{
				InputManager.SetDefaultInteraction();
			}
			return false;
		}

		/// <summary>
		/// Returns the first control point under the screen point pPoint, or null. Search order is
		/// group points first (unless cloud-plus without CTRL), then own rotate points when CTRL is
		/// held (not for cloud-plus), then handlebars, then all own points, and last the group's
		/// rotate points for cloud-plus. Hidden or NoView annotations never return a point.
		/// </summary>
		public ControlPoint TryGetControlPoint(Annotation pAnnotation, BBPointF pPoint)
		{
			if (pAnnotation.Hidden || pAnnotation.NoView)
			{
				return null;
			}
			bool isGrouped = false;
			// Holding ALT bypasses grouping, and count measurements always bypass it.
			bool ignoreGroup = InputManager.ALTDown;
			if (pAnnotation is AnnotationMeasureCount)
			{
				ignoreGroup = true;
			}
			// Cloud-plus covers a Cloud9 free text or a polygon linked to a Cloud9 friend.
			bool isCloudPlus = (pAnnotation is AnnotationFreeText freeText && freeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Cloud9) || (pAnnotation is AnnotationPolygon polygon && ((AnnotationPolyBase)polygon).Cloud9Friend != null);
			Annotation groupParent = null;
			if (pAnnotation is AnnotationMarkup annotationMarkup && annotationMarkup.IsGrouped)
			{
				isGrouped = true;
				// A group parent uses itself as the source of group points; a member uses its
				// GroupParent.
				groupParent = ((Annotation)annotationMarkup).IsGroupedParent ? annotationMarkup : annotationMarkup.GroupParent;
			}
			DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
			// Group points are used only when the member is not selected on its own inside the
			// group. Own points are used when grouping is bypassed, the annotation is ungrouped or
			// cloud-plus, or the member is individually selected.
			bool useGroupPoints = !ignoreGroup && groupParent != null && activeDocumentContext != null && !activeDocumentContext.SelectedInGroupAnnotations.Contains(pAnnotation);
			bool useOwnPoints = ignoreGroup || !isGrouped || isCloudPlus || (activeDocumentContext != null && activeDocumentContext.SelectedInGroupAnnotations.Contains(pAnnotation));
			DocumentContext documentContext = ActiveDocumentCanvas.DocumentContext;
			if (documentContext == null)
			{
				return null;
			}
			// One scale, document scale times BaseScaleY, is passed for both axes when projecting
			// control points.
			float scale = documentContext.Scale * Redline.BaseScaleY;
			if (useGroupPoints && (!isCloudPlus || CTRLDown))
			{
				IReadOnlyList<ControlPoint> groupPoints = groupParent.ControlPointsGroup;
				if (groupPoints != null)
				{
					foreach (ControlPoint controlPoint in groupPoints)
					{
						if (IsOverControlPoint(controlPoint, scale, pPoint))
						{
							return controlPoint;
						}
					}
				}
			}
			if (useOwnPoints)
			{
				IReadOnlyList<ControlPoint> controlPoints = pAnnotation.ControlPoints;
				// With CTRL held, rotate handles are tried before handlebars and the other points,
				// so they win where the hit boxes overlap.
				if (CTRLDown && !isCloudPlus && controlPoints != null && controlPoints.Count > 0)
				{
					foreach (ControlPoint controlPoint in controlPoints)
					{
						if (controlPoint.BallType == ControlPoint.TypeEnum.Rotate && IsOverControlPoint(controlPoint, scale, pPoint))
						{
							return controlPoint;
						}
					}
				}
				List<ControlPointHandleBar> handlebars = pAnnotation.ControlPointsHandlebar;
				if (handlebars != null && handlebars.Count > 0)
				{
					foreach (ControlPoint controlPoint in handlebars)
					{
						if (IsOverControlPoint(controlPoint, scale, pPoint))
						{
							return controlPoint;
						}
					}
				}
				if (controlPoints != null && controlPoints.Count > 0)
				{
					foreach (ControlPoint controlPoint in controlPoints)
					{
						if (IsOverControlPoint(controlPoint, scale, pPoint))
						{
							return controlPoint;
						}
					}
				}
			}
			// For a grouped cloud-plus, only the group's rotate handles are still tried, after all
			// own points have missed.
			if (useGroupPoints && isCloudPlus)
			{
				IReadOnlyList<ControlPoint> groupPoints = groupParent.ControlPointsGroup;
				if (groupPoints != null)
				{
					foreach (ControlPoint controlPoint in groupPoints)
					{
						if (controlPoint.BallType == ControlPoint.TypeEnum.Rotate && IsOverControlPoint(controlPoint, scale, pPoint))
						{
							return controlPoint;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Projects the control point to the screen and tests a square of side 2R+4 centred on it.
		/// If the radius were 5, a point at screen (100,50) would accept clicks from x 93 to 107
		/// and y 43 to 57.
		/// </summary>
		private bool IsOverControlPoint(ControlPoint pControlPoint, float pScale, BBPointF pPoint)
		{
			BBPointF screenPoint = ActiveDocumentCanvas.PDFToScreen(pControlPoint.GetScaledPointF(pScale, pScale));
			BBRectangleF hitRect = new BBRectangleF(screenPoint.X - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, screenPoint.Y - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2f, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 + 4);
			return hitRect.Contains(pPoint);
		}

		/// <summary>
		/// Requires a document that allows copying. Every character on the active page is marked
		/// selected, and the view refreshes only if the page has text data.
		/// </summary>
		public virtual void SelectAllText()
		{
			DocumentContext documentContext = ActiveDocumentCanvas.DocumentContext;
			if (documentContext != null && documentContext.Document.DocSecurityFlags.CanCopy)
			{
				Page activePage = documentContext.ActivePage;
				if (activePage != null)
				{
					PDFTextData textData = activePage.TextData;
					if (textData != null)
					{
						for (PDFTextChar pDFTextChar = textData.First; pDFTextChar != null; pDFTextChar = pDFTextChar.Next)
						{
							pDFTextChar.Selected = true;
						}
						Redline.Core.DoViewRefresh(activePage.Document);
					}
				}
			}
		}

		/// <summary>
		/// Non-forced form: does nothing to the text when the page reports no text selection.
		/// </summary>
		public bool DeselectAllText(bool pRefresh)
		{
			return DeselectAllText(pRefresh, pForce: false);
		}

		/// <summary>
		/// Returns false when there is no document, or when no text is selected and pForce is
		/// false. Otherwise it returns true, including when there is no active page. Generic
		/// selections are cleared first in every case with a page. Because the refresh sits in
		/// finally, it also runs on the early false return when generic selections were cleared.
		/// </summary>
		public bool DeselectAllText(bool pRefresh, bool pForce)
		{
			DocumentContext documentContext = ActiveDocumentCanvas.DocumentContext;
			if (documentContext == null)
			{
				return false;
			}
			Page activePage = documentContext.ActivePage;
			if (activePage != null)
			{
				bool flag = false;
				try
				{
					if (activePage.IsGenericSelected)
					{
						activePage.ClearGenericSelections();
						flag = true;
					}
					if (!activePage.IsTextSelected && !pForce)
					{
						return false;
					}
					PDFTextData textData = activePage.TextData;
					if (textData != null)
					{
						for (PDFTextChar pDFTextChar = textData.First; pDFTextChar != null; pDFTextChar = pDFTextChar.Next)
						{
							pDFTextChar.Selected = false;
						}
						textData.ClearTextSelectedFlag();
						flag = true;
					}
				}
				finally
				{
					if (pRefresh && flag)
					{
						Redline.Core.DoViewRefresh(documentContext.Document);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Handles a left press when the application hook does not consume it. On empty page, one
		/// click with SHIFT switches to MultiSelect, a click on a URL opens it, and any other click
		/// starts panning. Two clicks switch to tablet zoom when that preference is on. On a
		/// fillable form field, one click switches to the matching edit interaction, and two clicks
		/// on a file attachment open or extract it. Exceptions are reported and not rethrown.
		/// </summary>
		public virtual void MouseDownLeft(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			try
			{
				// Captured before any switch so the check at the end can tell whether this press
				// changed the interaction.
				AInteraction currentInteraction = InputManager.CurrentInteraction;
				if (!Revu.Application.ProcessMouseDownLeft(e, pAnnotation))
				{
					if (pAnnotation == null)
					{
						switch (e.Clicks)
						{
						case 1:
						{
							if (InputManager.SHIFTDown)
							{
								InputManager.SetCurrentInteraction("MultiSelect");
								break;
							}
							// The URL is launched later from a 10 ms WinForms timer tick that
							// carries it in Tag, not inside this mouse-down handler.
							if (AllowHyperlinksInPDF && Redline.Core.TextManager.TryGetURL(e.Location.ToBB(), out var pUrl))
							{
								System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
								timer.Tick += openUrlTimer_Tick;
								timer.Interval = 10;
								timer.Tag = pUrl;
								timer.Start();
								break;
							}
							m_oPanMousePosition = e.Location;
							m_bPanning = true;
							InputManager.SetDocumentViewCursor(CursorManager.Drag);
							break;
						}
						case 2:
							if (WinPreferencesBase.Keg.TabletEnableZoomFeature)
							{
								InputManager.SetCurrentInteraction("ZoomTablet");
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
							if (!(pAnnotation is AnnotationWidget annotationWidget))
							{
								break;
							}
							if (annotationWidget.FormField is AcroFormFieldText acroFormFieldText && acroFormFieldText.CanFill)
							{
								// XFA text fields get their own edit interaction; plain AcroForm
								// text fields get EditTextFieldContent.
								InputManager.SetCurrentInteractionChecked((!(acroFormFieldText is PDFXFAFormFieldText)) ? "EditTextFieldContent" : "EditXFATextFieldContent");
							}
							if (annotationWidget.FormField is AcroFormFieldChoiceComboBox acroFormFieldChoiceComboBox && acroFormFieldChoiceComboBox.CanFill)
							{
								InputManager.SetCurrentInteractionChecked("EditComboBoxContent");
							}
							if (annotationWidget.FormField is AcroFormFieldChoiceListBox acroFormFieldChoiceListBox && acroFormFieldChoiceListBox.CanFill)
							{
								InputManager.SetCurrentInteractionChecked("EditListBoxContent");
							}
							break;
						}
						case 2:
							if (pAnnotation is AnnotationFileAttachment annotationFileAttachment)
							{
								FileAttachment fileAttachment = annotationFileAttachment.FileAttachment;
								// Compares the extension case-insensitively, so ".PDF" also
								// counts. PDFs are opened directly, and any other file type shows
								// the extract dialog modally.
								bool flag = string.Compare(Path.GetExtension(fileAttachment.FileName), ".pdf", ignoreCase: true) == 0;
								DialogFileExtract dialogFileExtract = new DialogFileExtract();
								dialogFileExtract.SetFileAttachment(fileAttachment);
								if (flag)
								{
									dialogFileExtract.OpenFile();
									dialogFileExtract.Dispose();
								}
								else
								{
									using (dialogFileExtract)
									{
										dialogFileExtract.ShowDialog();
									}
								}
							}
							break;
						}
					}
				}
				// When this press changed the current interaction, the same event is passed to the
				// new interaction so it starts from this press. If the new interaction does not
				// override the handler, it runs this base logic again, where the interaction no
				// longer changes.
				AInteraction currentInteraction2 = InputManager.CurrentInteraction;
				if (currentInteraction != currentInteraction2)
				{
					currentInteraction2.MouseDownLeft(e, pAnnotation);
				}
			}
			catch (Exception pException)
			{
				PDFUtil.Report.Err(pException);
			}
		}

		/// <summary>
		/// A middle double-click zooms to fit, using the continuous-display preference for
		/// continuous layouts and the single-display preference for all other layouts; unknown
		/// preference values fit the page. Any other middle press starts panning.
		/// </summary>
		public virtual void MouseDownMiddle(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			if (e.Clicks == 2)
			{
				DocumentContext documentContext = ActiveDocumentCanvas.DocumentContext;
				if (documentContext != null)
				{
					switch (documentContext.PageLayout)
					{
					case PageLayoutEnum.SinglePageContinuous:
					case PageLayoutEnum.FacingPageContinuous:
					case PageLayoutEnum.FacingPageContinuousWithCover:
						switch (APreferences.Keg.DocumentContinuousDisplay)
						{
						case APreferences.DocumentDisplayEnum.FitPage:
						default:
							documentContext.ZoomFit(ZoomFitEnu.Page);
							break;
						case APreferences.DocumentDisplayEnum.FitWidth:
							documentContext.ZoomFit(ZoomFitEnu.FitWidth);
							break;
						case APreferences.DocumentDisplayEnum.Reset:
							documentContext.ZoomFit(ZoomFitEnu.Reset);
							break;
						}
						break;
					default:
						switch (APreferences.Keg.DocumentSingleDisplay)
						{
						case APreferences.DocumentDisplayEnum.FitPage:
						default:
							documentContext.ZoomFit(ZoomFitEnu.Page);
							break;
						case APreferences.DocumentDisplayEnum.FitWidth:
							documentContext.ZoomFit(ZoomFitEnu.FitWidth);
							break;
						case APreferences.DocumentDisplayEnum.Reset:
							documentContext.ZoomFit(ZoomFitEnu.Reset);
							break;
						}
						break;
					}
				}
				return;
			}
			m_oPanMousePosition = e.Location;
			m_bPanning = true;
			InputManager.SetDocumentViewCursor(CursorManager.Drag);
		}

		/// <summary>
		/// Records the right-press location; MouseMoveRight turns a drag from here into a
		/// multi-select.
		/// </summary>
		public virtual void MouseDownRight(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			m_oRButtonMultiMousePosition = new System.Drawing.Point(e.X, e.Y);
		}

		public virtual bool PreviewMouseDownRight(System.Windows.Forms.MouseEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// A release within 8 px in both axes of InputManager.MouseDownPoint counts as a click and
		/// clears the text selection without its own refresh. For a press at (100,100), a release
		/// at (105,107) clears it, and a release at (100,108) does not. Panning always ends and the
		/// canvas is invalidated.
		/// </summary>
		public virtual void MouseUpLeft(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			if (!Revu.Application.ProcessMouseUpLeft(e, pAnnotation))
			{
				BBPoint mouseDownPoint = InputManager.MouseDownPoint;
				if (Math.Abs(mouseDownPoint.X - e.X) < 8 && Math.Abs(mouseDownPoint.Y - e.Y) < 8)
				{
					DeselectAllText(pRefresh: false);
				}
				m_bPanning = false;
				ActiveDocumentCanvas.Invalidate();
				InputManager.SetDocumentViewCursor(Cursor);
			}
		}

		public virtual void MouseUpMiddle(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			m_bPanning = false;
			ActiveDocumentCanvas.Invalidate();
			InputManager.SetDocumentViewCursor(Cursor);
		}

		/// <summary>
		/// The stored right-press position is cleared before the hook runs, so it is cleared even
		/// when the hook consumes the release. On empty page the overridable ShowContextMenu runs;
		/// on an annotation the annotation menu opens only while a document is open.
		/// </summary>
		public virtual void MouseUpRight(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			m_oRButtonMultiMousePosition = System.Drawing.Point.Empty;
			if (!Revu.Application.ProcessMouseUpRight(e, pAnnotation))
			{
				if (pAnnotation == null)
				{
					ShowContextMenu(e);
				}
				else if (ActiveDocumentCanvas.DocumentContext != null)
				{
					Revu.Application.ShowContextMenu(ContextMenuEnu.Annotation, e.Location);
				}
			}
		}

		/// <summary>
		/// Sets hover feedback. With no annotation, or when selection is off, it shows the
		/// hyperlink cursor over a URL, or else the interaction cursor and clears the active
		/// control point. A hyperlink annotation that is not active shows the hyperlink cursor,
		/// widgets use ProcessMouseMoveWidget, and popups go to PopupHandler.
		/// </summary>
		public virtual void MouseMove(DocumentCanvas pDocumentCanvas, System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			if (Revu.Application.ProcessMouseMove(pDocumentCanvas, e, pAnnotation))
			{
				return;
			}
			if (pAnnotation == null || !AllowAnnotationSelection)
			{
				if (AllowHyperlinksInPDF && Redline.Core.TextManager.TryGetURL(e.Location.ToBB(), out string _))
				{
					InputManager.SetDocumentViewCursor(CursorManager.Hyperlink);
				}
				else
				{
					InputManager.SetDocumentViewCursor(Cursor);
					pDocumentCanvas.ActiveControlPoint = null;
				}
			}
			else if (pAnnotation is AnnotationHyperlink && !pDocumentCanvas.DocumentContext.ActiveAnnotations.Contains(pAnnotation))
			{
				InputManager.SetDocumentViewCursor(CursorManager.Hyperlink);
			}
			else if (pAnnotation is AnnotationWidget)
			{
				ProcessMouseMoveWidget(pDocumentCanvas, e, pAnnotation as AnnotationWidget);
			}
			else if (pAnnotation is AnnotationPopup)
			{
				InputManager.PopupHandler.MouseMove(pDocumentCanvas, e, pAnnotation as AnnotationPopup);
			}
		}

		public virtual void MouseMoveSpacebar(DocumentCanvas pDocumentCanvas, System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			InputManager.SetDocumentViewCursor(DefaultCursor);
		}

		/// <summary>
		/// Pans by the movement since the last event. For a recorded (200,150) and a move to
		/// (210,140), pX=-10 and pY=10, so MoveRelative(10,-10) moves the page with the mouse. The
		/// position is then updated so each step uses only the new movement.
		/// </summary>
		public virtual void MouseMoveLeft(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			if (Revu.Application.ProcessMouseMoveLeft(e, pAnnotation) || !m_bPanning)
			{
				return;
			}
			DocumentCanvas documentCanvas = ActiveDocumentCanvas;
			if (m_oPanMousePosition == System.Drawing.Point.Empty)
			{
				m_oPanMousePosition = e.Location;
				return;
			}
			int pX = m_oPanMousePosition.X - e.X;
			int pY = m_oPanMousePosition.Y - e.Y;
			documentCanvas.DocumentContext.MoveRelative(-pX, -pY);
			documentCanvas.LightRefresh();
			m_oPanMousePosition = new System.Drawing.Point(e.X, e.Y);
		}

		/// <summary>
		/// Same incremental pan as MouseMoveLeft, without the application hook.
		/// </summary>
		public virtual void MouseMoveMiddle(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			if (!m_bPanning)
			{
				return;
			}
			if (m_oPanMousePosition == System.Drawing.Point.Empty)
			{
				m_oPanMousePosition = new System.Drawing.Point(e.X, e.Y);
				return;
			}
			int pX = m_oPanMousePosition.X - e.X;
			int pY = m_oPanMousePosition.Y - e.Y;
			ActiveDocumentCanvas.DocumentContext.MoveRelative(-pX, -pY);
			ActiveDocumentCanvas.LightRefresh();
			m_oPanMousePosition = new System.Drawing.Point(e.X, e.Y);
		}

		/// <summary>
		/// A right drag of more than 12 px in either axis from the press switches to MultiSelect
		/// and replays a right press at the original location. A press at (50,50) dragged to
		/// (63,52) triggers it, and a drag to (62,62) does not.
		/// </summary>
		public virtual void MouseMoveRight(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			if (m_oRButtonMultiMousePosition != System.Drawing.Point.Empty && (Math.Abs(e.X - m_oRButtonMultiMousePosition.X) > 12 || Math.Abs(e.Y - m_oRButtonMultiMousePosition.Y) > 12))
			{
				System.Windows.Forms.MouseEventArgs pArgs = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Right, 1, m_oRButtonMultiMousePosition.X, m_oRButtonMultiMousePosition.Y, 0);
				InputManager.SetCurrentInteraction("MultiSelect");
				InputManager.CurrentInteraction.MouseDownRight(pArgs, pAnnotation);
			}
		}

		/// <summary>
		/// Picks the hover cursor from the field type. An unsigned signature field shows the sign
		/// cursor, a signed one shows the interaction cursor, and text fields show the I-beam. A
		/// combo box shows the arrow over its drop-down button and the I-beam elsewhere, and every
		/// other field shows the arrow. This scale uses BaseScaleX.
		/// </summary>
		protected void ProcessMouseMoveWidget(DocumentCanvas pDocumentCanvas, System.Windows.Forms.MouseEventArgs e, AnnotationWidget pWidget)
		{
			AcroFormField formField = pWidget.FormField;
			if (formField is AcroFormFieldSignature)
			{
				if ((formField as AcroFormFieldSignature).Signature == null)
				{
					InputManager.SetDocumentViewCursor(CursorManager.Sign);
				}
				else
				{
					InputManager.SetDocumentViewCursor(Cursor);
				}
			}
			else if (formField is AcroFormFieldText)
			{
				InputManager.SetDocumentViewCursor(CursorManager.SelectText);
			}
			else if (formField is AcroFormFieldChoiceComboBox)
			{
				float scale = pDocumentCanvas.DocumentContext.Scale * Redline.BaseScaleX;
				AcroFormFieldChoiceComboBox acroFormFieldChoiceComboBox = formField as AcroFormFieldChoiceComboBox;
				if (pDocumentCanvas.PDFToScreen(acroFormFieldChoiceComboBox.GetDropDownButtonRect(scale)).Contains(e.Location.ToBB()))
				{
					InputManager.SetDocumentViewCursor(System.Windows.Forms.Cursors.Default);
				}
				else
				{
					InputManager.SetDocumentViewCursor(CursorManager.SelectText);
				}
			}
			else
			{
				InputManager.SetDocumentViewCursor(System.Windows.Forms.Cursors.Default);
			}
		}

		/// <summary>
		/// One wheel notch is 120 units, so a delta of 240 scrolls by factor 2. Positive deltas
		/// scroll right and negative deltas scroll left.
		/// </summary>
		public virtual void HMouseWheel(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			float pFactor = Math.Abs((float)e.Delta / 120f);
			if (e.Delta > 0)
			{
				Redline.Core.ActiveDocumentView.ScrollRight(pFactor);
			}
			else
			{
				Redline.Core.ActiveDocumentView.ScrollLeft(pFactor);
			}
		}

		/// <summary>
		/// Zooms when wheel zoom is on and no touch pointer is active. Otherwise SHIFT scrolls
		/// horizontally, with wheel-up going left, and without SHIFT wheel-up scrolls up.
		/// </summary>
		public virtual void MouseWheel(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			int delta = e.Delta;
			float num = Math.Abs((float)delta / 120f);
			if (InputManager.MouseWheelZoom && !ActiveDocumentCanvas.TouchPointerActive)
			{
				// Step per notch is sensitivity/10*0.5. A sensitivity of 4 gives 0.2, so one notch
				// up zooms by 1.2 and one notch down by 1/1.2, about 0.833. Two notches give 1.4,
				// because the step grows linearly and is not compounded. Invert swaps these
				// factors.
				float num2 = ((float)(int)APreferences.Keg.MouseWheelSensitivity / 10f * 0.5f);
				float num3 = 1f;
				num3 = ((delta <= 0) ? (1f / (1f + num2 * num)) : (1f + num2 * num));
				if (APreferences.Keg.MouseWheelInvert)
				{
					num3 = 1f / num3;
				}
				if (ActiveDocumentCanvas.DocumentContext != null)
				{
					ActiveDocumentCanvas.DocumentContext.ZoomToPoint(new BBPointF(e.X, e.Y), num3);
				}
			}
			else if (InputManager.SHIFTDown)
			{
				if (delta > 0)
				{
					Redline.Core.ActiveDocumentView.ScrollLeft(num);
				}
				else
				{
					Redline.Core.ActiveDocumentView.ScrollRight(num);
				}
			}
			else if (delta > 0)
			{
				Redline.Core.ActiveDocumentView.ScrollUp(num);
			}
			else
			{
				Redline.Core.ActiveDocumentView.ScrollDown(num);
			}
		}

		/// <summary>
		/// Zooms about the screen centre by 1+|Z|/5000, using the reciprocal for negative Z, so
		/// Z=500 gives 1.1 and Z=-500 about 0.909. It then pans by X/10 pixels and -Y/10 pixels,
		/// with Y inverted, refreshing once with the new offset.
		/// </summary>
		public virtual void On3DSensorInput(double pX, double pY, double pZ, double pRX, double pRY, double pRZ)
		{
			if (ActiveDocumentCanvas == null || ActiveDocumentCanvas.DocumentContext == null)
			{
				return;
			}
			DocumentContext documentContext = ActiveDocumentCanvas.DocumentContext;
			float num = documentContext.Scale;
			float num2 = 1f + (float)(Math.Abs(pZ) / 5000.0);
			if (pZ < 0.0)
			{
				num2 = 1f / num2;
			}
			num *= num2;
			documentContext.ZoomToCenterScreen(num);
			BBPointF screenOffset = documentContext.ScreenOffset;
			screenOffset.X += (float)(pX / 10.0);
			screenOffset.Y -= (float)(pY / 10.0);
			documentContext.SetPixelOffset(screenOffset, pRefresh: true);
		}

		/// <summary>
		/// Only button number 31 does anything here: it fits the page. All other buttons are
		/// ignored.
		/// </summary>
		public virtual void On3DButtonDown(int pButton)
		{
			if (pButton == 31 && ActiveDocumentCanvas != null && ActiveDocumentCanvas.DocumentContext != null)
			{
				ActiveDocumentCanvas.DocumentContext.ZoomFit(ZoomFitEnu.Page);
			}
		}

		/// <summary>
		/// Resets UnitsManager's state for the active canvas before the simulated mouse move that
		/// every modifier handler here issues.
		/// </summary>
		protected internal virtual void OnCTRLDown()
		{
			UnitsManager?.Reset(ActiveDocumentCanvas);
			InputManager.SimulateMouseMove();
		}

		protected internal virtual void OnCTRLUp()
		{
			InputManager.SimulateMouseMove();
		}

		protected internal virtual void OnSHIFTDown()
		{
			InputManager.SimulateMouseMove();
		}

		protected internal virtual void OnSHIFTUp()
		{
			InputManager.SimulateMouseMove();
		}

		protected internal virtual void OnALTDown()
		{
			InputManager.SimulateMouseMove();
		}

		protected internal virtual void OnALTUp()
		{
			InputManager.SimulateMouseMove();
		}

		protected internal virtual void OnSpaceDown()
		{
			InputManager.SimulateMouseMove();
		}

		/// <summary>
		/// Restores the interaction cursor, replacing the DefaultCursor that MouseMoveSpacebar sets
		/// while space is held.
		/// </summary>
		protected internal virtual void OnSpaceUp()
		{
			InputManager.SetDocumentViewCursor(Cursor);
			InputManager.SimulateMouseMove();
		}

		public virtual void KeyUp(System.Windows.Forms.KeyEventArgs e)
		{
		}

		/// <summary>
		/// Deletes the selected cutout, one entry of AlternatePaths, from the active annotation. It
		/// needs a selected index of 0 or more, an annotation that is neither locked nor read-only,
		/// and comment permission. Returns true only when a cutout was removed.
		/// </summary>
		private bool OnDeleteKey()
		{
			DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
			if (documentContext == null)
			{
				return false;
			}
			Annotation activeAnnotation = documentContext.ActiveAnnotation;
			if (activeAnnotation == null || documentContext.SelectedCutoutIndex < 0 || activeAnnotation.Locked || activeAnnotation.ReadOnly || !activeAnnotation.Document.DocSecurityFlags.CanComment)
			{
				return false;
			}
			bool result = false;
			if (activeAnnotation.AlternatePaths != null && activeAnnotation.AlternatePaths.Count > 0)
			{
				try
				{
					// The removal, reformat and rebuild run in one batch. End sits in finally so
					// the batch closes even if a step throws.
					BatchAnnotationManager.Begin(activeAnnotation.Document, CoreLoc.Translated.StrDeleteCutout, documentContext.GetPagePosition());
					activeAnnotation.Edit();
					activeAnnotation.AlternatePaths.RemoveAt(documentContext.SelectedCutoutIndex);
					// Removing an entry shifts the later indices, so the selection is cleared
					// rather than left pointing at a different cutout.
					documentContext.SelectedCutoutIndex = -1;
					activeAnnotation.ReformatMeasure();
					activeAnnotation.Rebuild();
					_analytics.EventTrack(AnalyticsCategory.MeasurementTool, "Delete");
					AnnotationMarkup annotationMarkup = activeAnnotation as AnnotationMarkup;
					// Labels whose formula custom columns use the Area, Volume or Measurement
					// variables get a further edit, reformat and rebuild.
					if (annotationMarkup != null && (annotationMarkup.LabelReferencesFormulaCustomColumnWithVariable("Area") || annotationMarkup.LabelReferencesFormulaCustomColumnWithVariable("Volume") || annotationMarkup.LabelReferencesFormulaCustomColumnWithVariable("Measurement")))
					{
						annotationMarkup.EditReformatMeasureRebuild();
					}
				}
				finally
				{
					BatchAnnotationManager.End(activeAnnotation.Document);
				}
				Redline.Core.DoViewRefresh(activeAnnotation.Document);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// KeyData includes modifiers, so only a bare Delete matches. Returns true only when
		/// OnDeleteKey removed a cutout.
		/// </summary>
		public virtual bool KeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyData == System.Windows.Forms.Keys.Delete && OnDeleteKey())
			{
				return true;
			}
			return false;
		}

		public virtual void KeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
		}

		public virtual void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
		}

		public virtual void Paint(DocumentCanvas pDocumentCanvas, System.Drawing.Graphics g)
		{
		}

		public virtual void QuickPaint(System.Drawing.Graphics pGraphics)
		{
			Redline.Core.ActiveDocumentView.QuickPaint(pGraphics);
		}

		protected virtual BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint)
		{
			PDFVectorDataSnapAngle pSnapAngle;
			return GetShiftPoint(pPoint, pStartPoint, out pSnapAngle);
		}

		/// <summary>
		/// Snaps pPoint relative to pStartPoint from the ratio r=|dx/dy|, where dy=0 becomes 1e-9,
		/// which yields a huge r. If r&lt;0.5 it keeps the start X (Zero), and if r&gt;2 it keeps
		/// the start Y (Ninety). Otherwise both offsets become the average of the signed
		/// components. From (0,0): (3,10) gives (0,10), (10,8) gives (9,9) at FortyFive, and
		/// (-10,8) gives (-9,9) at OneThirtyFive.
		/// </summary>
		public virtual BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out PDFVectorDataSnapAngle pSnapAngle)
		{
			float num = pPoint.X - pStartPoint.X;
			float num2 = pPoint.Y - pStartPoint.Y;
			float num3 = Math.Abs(num / ((num2 != 0f) ? num2 : 1E-09f));
			if ((double)num3 < 0.5)
			{
				pSnapAngle = PDFVectorDataSnapAngle.Zero;
				return new BBPointF(pStartPoint.X, pPoint.Y);
			}
			if ((double)num3 > 2.0)
			{
				pSnapAngle = PDFVectorDataSnapAngle.Ninety;
				return new BBPointF(pPoint.X, pStartPoint.Y);
			}
			// The dx>0, dy>0 branch sets its values and then falls through to the same final
			// formula as the case where both are negative, for example (-10,-8) giving (-9,-9).
			float num4 = 0f;
			if (num > 0f && num2 > 0f)
			{
				pSnapAngle = PDFVectorDataSnapAngle.FortyFive;
				num4 = (num + num2) / 2f;
			}
			else if (num < 0f && num2 > 0f)
			{
				pSnapAngle = PDFVectorDataSnapAngle.OneThirtyFive;
				num4 = (0f - num + num2) / 2f;
				return new BBPointF(pStartPoint.X - num4, pStartPoint.Y + num4);
			}
			if (num > 0f && num2 < 0f)
			{
				pSnapAngle = PDFVectorDataSnapAngle.OneThirtyFive;
				num4 = (num - num2) / 2f;
				return new BBPointF(pStartPoint.X + num4, pStartPoint.Y - num4);
			}
			pSnapAngle = PDFVectorDataSnapAngle.FortyFive;
			num4 = (num + num2) / 2f;
			return new BBPointF(pStartPoint.X + num4, pStartPoint.Y + num4);
		}

		/// <summary>
		/// Seeding with the end point means it is always inside the result, even for an empty list.
		/// The box is padded by 2 on each side: points (10,20) and (30,5) with end (15,15) give
		/// (8,3,24,19).
		/// </summary>
		protected BBRectangle GetBoundingBox(List<BBPoint> points, BBPoint pEndPoint)
		{
			int num = pEndPoint.X;
			int num2 = pEndPoint.Y;
			int num3 = pEndPoint.X;
			int num4 = pEndPoint.Y;
			foreach (BBPoint point in points)
			{
				num = ((num < point.X) ? num : point.X);
				num2 = ((num2 < point.Y) ? num2 : point.Y);
				num3 = ((num3 > point.X) ? num3 : point.X);
				num4 = ((num4 > point.Y) ? num4 : point.Y);
			}
			return new BBRectangle(num - 2, num2 - 2, Math.Abs(num3 - num) + 4, Math.Abs(num4 - num2) + 4);
		}

		protected BBRectangleF GetBoundingBox(List<BBPointF> points, BBPointF pEndPoint)
		{
			float num = pEndPoint.X;
			float num2 = pEndPoint.Y;
			float num3 = pEndPoint.X;
			float num4 = pEndPoint.Y;
			foreach (BBPointF point in points)
			{
				num = ((num < point.X) ? num : point.X);
				num2 = ((num2 < point.Y) ? num2 : point.Y);
				num3 = ((num3 > point.X) ? num3 : point.X);
				num4 = ((num4 > point.Y) ? num4 : point.Y);
			}
			return new BBRectangleF(num - 2f, num2 - 2f, Math.Abs(num3 - num) + 4f, Math.Abs(num4 - num2) + 4f);
		}

		/// <summary>
		/// Seeds with the extreme int values so the first point sets all four bounds, then pads by
		/// 2 on each side like the other overloads.
		/// </summary>
		protected BBRectangle GetBoundingBox(params BBPoint[] points)
		{
			int num = int.MaxValue;
			int num2 = int.MaxValue;
			int num3 = int.MinValue;
			int num4 = int.MinValue;
			foreach (BBPoint point in points)
			{
				num = ((num < point.X) ? num : point.X);
				num2 = ((num2 < point.Y) ? num2 : point.Y);
				num3 = ((num3 > point.X) ? num3 : point.X);
				num4 = ((num4 > point.Y) ? num4 : point.Y);
			}
			return new BBRectangle(num - 2, num2 - 2, Math.Abs(num3 - num) + 4, Math.Abs(num4 - num2) + 4);
		}

		/// <summary>
		/// Float form of the params overload, with the same extreme-value seeds and 2-unit padding.
		/// </summary>
		protected BBRectangleF GetBoundingBox(params BBPointF[] points)
		{
			float num = float.MaxValue;
			float num2 = float.MaxValue;
			float num3 = float.MinValue;
			float num4 = float.MinValue;
			foreach (BBPointF point in points)
			{
				num = ((num < point.X) ? num : point.X);
				num2 = ((num2 < point.Y) ? num2 : point.Y);
				num3 = ((num3 > point.X) ? num3 : point.X);
				num4 = ((num4 > point.Y) ? num4 : point.Y);
			}
			return new BBRectangleF(num - 2f, num2 - 2f, Math.Abs(num3 - num) + 4f, Math.Abs(num4 - num2) + 4f);
		}

		/// <summary>
		/// List form of the params overload, with the same seeding and padding.
		/// </summary>
		protected BBRectangle GetBoundingBox(List<BBPoint> points)
		{
			int num = int.MaxValue;
			int num2 = int.MaxValue;
			int num3 = int.MinValue;
			int num4 = int.MinValue;
			foreach (BBPoint point in points)
			{
				num = ((num < point.X) ? num : point.X);
				num2 = ((num2 < point.Y) ? num2 : point.Y);
				num3 = ((num3 > point.X) ? num3 : point.X);
				num4 = ((num4 > point.Y) ? num4 : point.Y);
			}
			return new BBRectangle(num - 2, num2 - 2, Math.Abs(num3 - num) + 4, Math.Abs(num4 - num2) + 4);
		}

		/// <summary>
		/// Float list form, with the same seeding and padding.
		/// </summary>
		protected BBRectangleF GetBoundingBox(List<BBPointF> points)
		{
			float num = float.MaxValue;
			float num2 = float.MaxValue;
			float num3 = float.MinValue;
			float num4 = float.MinValue;
			foreach (BBPointF point in points)
			{
				num = ((num < point.X) ? num : point.X);
				num2 = ((num2 < point.Y) ? num2 : point.Y);
				num3 = ((num3 > point.X) ? num3 : point.X);
				num4 = ((num4 > point.Y) ? num4 : point.Y);
			}
			return new BBRectangleF(num - 2f, num2 - 2f, Math.Abs(num3 - num) + 4f, Math.Abs(num4 - num2) + 4f);
		}

		/// <summary>
		/// Tests every segment of pPoints against every segment of pTestLine. A crossing at
		/// pLastVert or pFirstVert is ignored. When AllowCrossTouching is true, crossings at any of
		/// the four segment end points are ignored too, so only crossings inside both segments
		/// count.
		/// </summary>
		protected virtual bool LinesCross(List<BBPointF> pPoints, List<BBPointF> pTestLine, BBPointF pLastVert, BBPointF pFirstVert, bool pHasCurves = false)
		{
			bool allowCrossTouching = AllowCrossTouching;
			for (int i = 0; i < pPoints.Count - 1; i++)
			{
				for (int j = 0; j < pTestLine.Count - 1; j++)
				{
					if (GraphicUtil.LinesCross(pPoints[i], pPoints[i + 1], pTestLine[j], pTestLine[j + 1], out var point) && !GraphicUtil.ComparePoints(point, pLastVert) && !GraphicUtil.ComparePoints(point, pFirstVert) && (!allowCrossTouching || (!GraphicUtil.ComparePoints(point, pTestLine[j]) && !GraphicUtil.ComparePoints(point, pTestLine[j + 1]) && !GraphicUtil.ComparePoints(point, pPoints[i]) && !GraphicUtil.ComparePoints(point, pPoints[i + 1]))))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the four edges of the rectangle as two-point lines. Each alternate shape is
		/// flattened at medium tolerance and tested against every edge, and the first crossing
		/// returns true. The base AlternateCrossTestShapes is null, so here it returns false unless
		/// a subclass overrides it.
		/// </summary>
		protected virtual bool FilterRectangleF(float x1, float y1, float x2, float y2)
		{
			List<List<BBPointF>> list = new List<List<BBPointF>>();
			list.Add(new List<BBPointF>
			{
				new BBPointF(x1, y1),
				new BBPointF(x1, y2)
			});
			list.Add(new List<BBPointF>
			{
				new BBPointF(x1, y2),
				new BBPointF(x2, y2)
			});
			list.Add(new List<BBPointF>
			{
				new BBPointF(x2, y2),
				new BBPointF(x2, y1)
			});
			list.Add(new List<BBPointF>
			{
				new BBPointF(x2, y1),
				new BBPointF(x1, y1)
			});
			List<List<PolyPointItem>> alternateCrossTestShapes = AlternateCrossTestShapes;
			if (alternateCrossTestShapes != null)
			{
				foreach (List<PolyPointItem> item in alternateCrossTestShapes)
				{
					List<BBPointF> pts = GraphicUtil.FlattenCurve(item, CurveToleranceQuality.Medium);
					foreach (List<BBPointF> item2 in list)
					{
						// The flattened shape's own last and first vertices are passed as the
						// points whose crossings are ignored.
						if (LinesCross(pts, item2, pts[pts.Count - 1], pts[0]))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Corners in the same order as the edges built in FilterRectangleF.
		/// </summary>
		protected List<BBPointF> GetDraggedPoints(float x1, float y1, float x2, float y2)
		{
			return new List<BBPointF>
			{
				new BBPointF(x1, y1),
				new BBPointF(x1, y2),
				new BBPointF(x2, y2),
				new BBPointF(x2, y1)
			};
		}

		/// <summary>
		/// Returns false and leaves the temp annotation in place when it is already of
		/// AnnotationType. Otherwise it deletes any temp annotation from its page, keeping it in
		/// the replace map, clears the slot and returns true, including when there was none.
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
				tempAnnotation.Page.Annotations.Delete(tempAnnotation, pRemoveFromReplaceMap: false);
				Redline.Core.TempAnnotation = null;
			}
			return true;
		}

		/// <summary>
		/// Stops the timer on its first tick so the URL from Tag is launched only once.
		/// </summary>
		private void openUrlTimer_Tick(object sender, EventArgs e)
		{
			System.Windows.Forms.Timer timer = sender as System.Windows.Forms.Timer;
			timer.Stop();
			string pURL = timer.Tag as string;
			Revu.Application.LaunchURL(pURL);
		}
	}
}
