/*
 * Drives the interactive area and volume measuring tool. Mouse and key events collect polygon or
 * rectangle vertices through the base segment interaction. Paint draws a live caption on the
 * canvas and feeds a side panel with width, height, perimeter, angle and area or volume. A
 * finished shape becomes an AnnotationMeasureArea on the active page through SelectPolygon and
 * CreateAreaMeasurement. Each mouse move runs UpdateCutoutPoints to track cutouts of existing area
 * measurements under the mouse, so a click over one fills it with new measurements instead of
 * starting a shape. Analytics are logged per created measurement, and a cutout fill is counted
 * once per click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Framework.View.Input.Select;
using WinExtentions = Mirilix.WinExtentions;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Redline.View.Input.Measurement;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.View.Input.Measurement
{
	using Redline = Mirilix.Framework.Redline;
	using PDF = DradeZa;
	/// <summary>
	/// Extends the segment measuring interaction. One instance measures either areas or volumes,
	/// fixed by the constructor flag. It is also the IAddAnnotation source for the temporary
	/// annotation that holds the tool's properties.
	/// </summary>
	public class MeasureArea : MeasureSegmentsInteraction, IAddAnnotation
	{
		/// <summary>
		/// Records whether the last shape passed to CreateAreaMeasurement was dragged as a
		/// rectangle or drawn as a polygon. It is None before the first creation and after Init,
		/// Restore or a view switch.
		/// </summary>
		private enum CreationType
		{
			Rectangle,
			Polygon,
			None
		}

		/// <summary>
		/// Panel states chosen by DetermineMeasureDataInteractionState. Each case decides which
		/// values UpdateInteractionData computes, and whether the rectangle labels
		/// (UpdateLabels(1)) or the polygon labels (UpdateLabels(0)) are shown.
		/// </summary>
		private enum MeasureDataDisplayCase
		{
			DefaultNull,
			RectangleSelectWithScale,
			RectangleSelectWithoutScale,
			PolygonSelectWithScale,
			PolygonSelectWithoutScale,
			LingeringGhostRectangleAnnotation,
			LingeringGhostPolygonAnnotation,
			PostRectangleSelectAnnotationCreation,
			PostPolygonSelectAnnotationCreation,
			Unrecognized
		}

		/// <summary>
		/// True for the volume tool. It selects the display type, the measure intent passed on
		/// creation, and the depth multiplication in both the panel and the canvas caption.
		/// </summary>
		private readonly bool _isVolume;

		private CreationType _lastCreationType = CreationType.None;

		/// <summary>
		/// Last mouse position in PDF coordinates. It is kept so that a Shift press or release can
		/// recompute cutouts without waiting for a new mouse event.
		/// </summary>
		private BBPointF _pdfPoint;

		/// <summary>
		/// Vertex lists, in transformed page coordinates, of the hovered cutouts that no area
		/// measurement fills yet. The list is non-empty only while the mouse is over an eligible
		/// cutout.
		/// </summary>
		private List<List<PolyPointItem>> _cutoutPoints;

		private MeasureInteractionDisplay _dataDisplay;

		/// <summary>
		/// Number of cutouts in the current fill click whose analytics event is still pending. The
		/// fill is logged once and then this is set to 0.
		/// </summary>
		private int _numFilledCutoutsToLog;

		/// <summary>
		/// Cutout measurements still to be created by the current fill click. While this is above
		/// 0, a new annotation is not made active and the per-measurement analytics are skipped.
		/// </summary>
		private int _remainingCutoutsToAdd;

		/// <summary>
		/// Most recent annotation created by this tool. The panel reads it in the post-creation
		/// states, when no vertices are being drawn.
		/// </summary>
		private AnnotationMeasureArea _lastCreatedAnnotation;

		public MeasureArea(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, bool pVolume, IMeasurementCreationContextModel pCreationContextModel)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, pCreationContextModel)
		{
			// The display type is chosen once here to match the volume flag, which cannot change
			// later.
			_dataDisplay = new MeasureInteractionDisplay((!pVolume) ? MeasurementDisplayType.Area : MeasurementDisplayType.Volume);
			_isVolume = pVolume;
			_cutoutPoints = new List<List<PolyPointItem>>();
			_pdfPoint = BBPointF.Empty;
			// The Reset override only creates the cutout list when it is null and otherwise keeps
			// its contents, so the list is never null after construction.
			Reset();
		}

		/// <summary>
		/// Binds the panel to the current canvas and forgets the last creation. With
		/// _lastCreatedAnnotation cleared, UpdateInteractionData returns early in the post-creation
		/// states, so an annotation made before Init is never shown in the panel.
		/// </summary>
		public override void Init()
		{
			base.Init();
			_dataDisplay.Init(ActiveDocumentCanvas, InputManager);
			_lastCreationType = CreationType.None;
			_lastCreatedAnnotation = null;
		}

		/// <summary>
		/// Same as Init, except that _lastCreatedAnnotation is kept.
		/// </summary>
		public override void Restore()
		{
			base.Restore();
			_dataDisplay.Init(ActiveDocumentCanvas, InputManager);
			_lastCreationType = CreationType.None;
		}

		public override void OnBeforeViewSwitch(DocumentView pDocumentView)
		{
			base.OnBeforeViewSwitch(pDocumentView);
			Redline.Core.DoViewRefresh(pDocumentView);
		}

		/// <summary>
		/// Moves the panel to the new view and drops the creation state tied to the previous one
		/// before refreshing the new view.
		/// </summary>
		public override void OnViewSwitch(DocumentView pDocumentView)
		{
			base.OnViewSwitch(pDocumentView);
			_dataDisplay.OnViewSwitch(pDocumentView);
			_lastCreationType = CreationType.None;
			_lastCreatedAnnotation = null;
			Redline.Core.DoViewRefresh(pDocumentView);
		}

		/// <summary>
		/// The panel is cleared only when a different interaction replaces this one. Switching to
		/// this same interaction keeps its values.
		/// </summary>
		public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
		{
			base.OnBeforeInteractionModeSwitch(pNewMode, pPush);
			if (pNewMode != this)
			{
				_dataDisplay?.Reset();
			}
		}

		public override void Reset()
		{
			if (_cutoutPoints == null)
			{
				_cutoutPoints = new List<List<PolyPointItem>>();
			}
			base.Reset();
		}

		public override string Message => CoreLoc.Translated.StrMeasureAreaMsg;

		public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			base.MouseUpLeft(e, pAnnotation);
		}

		/// <summary>
		/// A click with no vertices placed, while unfilled cutouts are hovered, fills every held
		/// cutout. Each vertex list is copied into m_oPDFVerts and finished as a separate
		/// measurement. Any other click goes to the base drawing logic and then refreshes the
		/// panel.
		/// </summary>
		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
			if (HoveringOverCutout())
			{
				// The loop walks a copy, so any change FinishDrawing makes to _cutoutPoints cannot
				// break the enumeration.
				List<List<PolyPointItem>> list = new List<List<PolyPointItem>>(_cutoutPoints);
				// Example: with two cutouts both counters start at 2. The first area or volume
				// creation logs the fill events and zeroes the log count. Each such creation
				// lowers the remaining count by one, reaching 0 after the second.
				_numFilledCutoutsToLog = (_remainingCutoutsToAdd = list.Count);
				foreach (List<PolyPointItem> item in list)
				{
					m_oPDFVerts = new List<PolyPointItem>(item);
					FinishDrawing();
				}
			}
			else
			{
				base.MouseDownLeft(e, pAnnotation);
				UpdateInteractionData();
			}
			// In measure-only mode nothing is added to the page, so the canvas is repainted to
			// show the current temporary shape.
			if (!_measurementCreationContext.MakeAnnotation)
			{
				activeDocumentCanvas.Invalidate();
			}
		}

		/// <summary>
		/// Adds an area annotation to the active page, based on the temporary annotation. It then
		/// applies the points, the given measure, the caption, the measure tab subject and label,
		/// the intent and the rotation, and rebuilds the annotation. It returns null without adding
		/// anything when the context is measure-only or the canvas has no document context.
		/// </summary>
		public AnnotationMeasureArea CreateAreaMeasurement(List<PolyPointItem> pPDFPoints, PolygonMeasureIntentEnum pIntent, float pRotation, Measure measureToUse, bool pHideCaption = false, bool allowMeasureTabSubjAndLabel = true)
		{
			// The creation type is recorded before the early returns, so the panel can still pick
			// the rectangle or polygon states in measure-only mode.
			if (m_eDragMode == PolyDragModeEnum.Rectangle)
			{
				_lastCreationType = CreationType.Rectangle;
			}
			else
			{
				_lastCreationType = CreationType.Polygon;
			}
			DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
			if (!_measurementCreationContext.MakeAnnotation)
			{
				activeDocumentCanvas.Invalidate();
				return null;
			}
			DocumentContext documentContext = activeDocumentCanvas.DocumentContext;
			if (documentContext == null)
			{
				return null;
			}
			AnnotationMeasureArea annotationMeasureArea = Redline.Core.ActivePage.Annotations.Add(AnnotationTypeEnu.MeasureArea, Redline.Core.TempAnnotation as AnnotationMeasureArea) as AnnotationMeasureArea;
			annotationMeasureArea.Points = pPDFPoints;
			// With a null measureToUse, the measure the annotation received from Add is left as it
			// is.
			if (measureToUse != null)
			{
				annotationMeasureArea.Measure = new Measure(Redline.Core.ActiveDocument, measureToUse);
			}
			if (pHideCaption)
			{
				annotationMeasureArea.Caption = false;
			}
			if (allowMeasureTabSubjAndLabel)
			{
				// Subject or label text that is blank or only whitespace is ignored, even when its
				// checkbox is on.
				if (_measurementCreationContext.UseSubject && !string.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim()))
				{
					annotationMeasureArea.Subject = _measurementCreationContext.Subject;
				}
				if (_measurementCreationContext.UseLabel && !string.IsNullOrEmpty(_measurementCreationContext.Label?.Trim()))
				{
					annotationMeasureArea.Label = _measurementCreationContext.Label;
				}
			}
			annotationMeasureArea.MeasureIntent = pIntent;
			// A zero rotation is not assigned, so the annotation keeps the rotation it already
			// has.
			if ((double)pRotation != 0.0)
			{
				annotationMeasureArea.Rotation = pRotation;
			}
			annotationMeasureArea.ReformatMeasure();
			annotationMeasureArea.Rebuild();
			_lastCreatedAnnotation = annotationMeasureArea;
			// Reset runs only after the annotation has taken pPDFPoints.
			Reset();
			// During a cutout fill the remaining count is still above 0 here, so the filled
			// measurements do not replace the active annotation.
			if (_remainingCutoutsToAdd == 0)
			{
				documentContext.ActiveAnnotation = annotationMeasureArea;
			}
			Redline.Core.DoViewRefresh(annotationMeasureArea.Document);
			// Analytics run last, after the annotation has its final intent, measure and
			// measurement types.
			CreateMeasureAreaLogAnalytics(annotationMeasureArea);
			return annotationMeasureArea;
		}

		/// <summary>
		/// True only when no vertex has been placed and at least one unfilled cutout is held. Once
		/// drawing starts, cutouts no longer count as hovered.
		/// </summary>
		private bool HoveringOverCutout()
		{
			if (m_oPDFVerts.Count == 0)
			{
				return _cutoutPoints.Count > 0;
			}
			return false;
		}

		private IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();

		/// <summary>
		/// Maps the intent to an analytics category. Intents not listed stay kNone and log only the
		/// line style. Sketch-to-scale intents log one named event. Area and volume creations that
		/// belong to a cutout fill log the fill once per click. All other area and volume creations
		/// log the measurement plus one event for each applied option.
		/// </summary>
		private void CreateMeasureAreaLogAnalytics(AnnotationMeasureArea pArea)
		{
			AnalyticsCategory analyticsCategory = AnalyticsCategory.kNone;
			string action = null;
			switch (pArea.MeasureIntent)
			{
			case PolygonMeasureIntentEnum.MeasureArea:
				analyticsCategory = AnalyticsCategory.kMarkupAreaCircled;
				break;
			case PolygonMeasureIntentEnum.MeasureVolume:
				analyticsCategory = AnalyticsCategory.kMarkupVolume;
				break;
			case PolygonMeasureIntentEnum.SketchToScaleEllipse:
				analyticsCategory = AnalyticsCategory.kEditSetScaleToMarkup;
				action = "EllipseAdded";
				break;
			case PolygonMeasureIntentEnum.SketchToScalePolygon:
				analyticsCategory = AnalyticsCategory.kEditSetScaleToMarkup;
				action = "PolygonAdded";
				break;
			case PolygonMeasureIntentEnum.SketchToScaleRectangle:
				analyticsCategory = AnalyticsCategory.kEditSetScaleToMarkup;
				action = "RectangleAdded";
				break;
			}
			// Line style tracking runs for every intent, before the category check.
			AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(pArea), pArea, "AddMarkupWithLineStyle");
			if (analyticsCategory == AnalyticsCategory.kNone)
			{
				return;
			}
			if (analyticsCategory == AnalyticsCategory.kEditSetScaleToMarkup)
			{
				Analytics.EventTrack(analyticsCategory, action);
				return;
			}
			if (_remainingCutoutsToAdd > 0)
			{
				if (_numFilledCutoutsToLog > 0)
				{
					// ToString("F") yields the enum member name, so a volume fill gives
					// "AutofillWithkMarkupVolume".
					action = "AutofillWith" + analyticsCategory.ToString("F");
					// The first event carries the number of cutouts filled. The second gets a
					// SHIFT prefix when more than one cutout was filled at once, which can only
					// come from the Shift path in UpdateCutoutPoints.
					Analytics.EventTrack(AnalyticsCategory.kEditCutout, action, _numFilledCutoutsToLog);
					if (_numFilledCutoutsToLog > 1)
					{
						action = "SHIFT" + action;
					}
					Analytics.EventTrack(AnalyticsCategory.kEditCutout, action);
					_numFilledCutoutsToLog = 0;
				}
				// Returning here skips the per-measurement events for every measurement of a fill.
				_remainingCutoutsToAdd--;
				return;
			}
			Analytics.EventTrack(analyticsCategory, "MeasurementAdded");
			if (pArea.ShowSegmentValues)
			{
				Analytics.EventTrack(analyticsCategory, "ShowSegmentsApplied");
			}
			if (pArea.Slope > 0f)
			{
				Analytics.EventTrack(analyticsCategory, "SlopeValueApplied");
			}
			// MeasurementTypes is a bit mask, so the width and height flags are tested
			// independently.
			if ((pArea.MeasurementTypes & (uint)Mirilix.Types.Core.Enums.MeasurementTypesEnu.Width) != 0)
			{
				Analytics.EventTrack(analyticsCategory, "ShowWidthCaptionApplied");
			}
			if ((pArea.MeasurementTypes & (uint)Mirilix.Types.Core.Enums.MeasurementTypesEnu.Height) != 0)
			{
				Analytics.EventTrack(analyticsCategory, "ShowHeightCaptionApplied");
			}
			if (!IsWithinSingleViewport(pArea))
			{
				Analytics.EventTrack(analyticsCategory, "SpansOutsideViewport");
			}
		}

		/// <summary>
		/// Collects the distinct viewport results for the annotation's vertices. It returns false
		/// as soon as a second distinct result appears. An annotation with no points returns true.
		/// </summary>
		private bool IsWithinSingleViewport(AnnotationMeasureArea annotation)
		{
			HashSet<ViewPort> hashSet = new HashSet<ViewPort>();
			foreach (PolyPointItem point in annotation.Points)
			{
				ViewPort item = Redline.Core.ActivePage.ViewPortAtPoint(point.Point);
				if (!hashSet.Contains(item))
				{
					hashSet.Add(item);
				}
				if (hashSet.Count > 1)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Picks the panel state. With no vertices, it returns a post-creation state when any
		/// annotation is active, or DefaultNull otherwise. With a completed shape, it returns a
		/// ghost state chosen by the last creation type. While a rectangle is being dragged or a
		/// line is floating, it returns a with-scale or without-scale case, depending on whether a
		/// page scale is found at the rectangle corner or at the first vertex.
		/// </summary>
		private MeasureDataDisplayCase DetermineMeasureDataInteractionState(List<PolyPointItem> currentPDFVerts)
		{
			if (currentPDFVerts.Count <= 0)
			{
				// Any active annotation leads to a post-creation state here, not only one created
				// by this tool.
				if (ActiveDocumentCanvas.DocumentContext.ActiveAnnotation == null)
				{
					return MeasureDataDisplayCase.DefaultNull;
				}
				if (_lastCreationType == CreationType.Rectangle)
				{
					return MeasureDataDisplayCase.PostRectangleSelectAnnotationCreation;
				}
				return MeasureDataDisplayCase.PostPolygonSelectAnnotationCreation;
			}
			// A completed shape with no recorded creation type gives Unrecognized, which blanks
			// the panel.
			if (IsComplete)
			{
				if (_lastCreationType == CreationType.Rectangle)
				{
					return MeasureDataDisplayCase.LingeringGhostRectangleAnnotation;
				}
				if (_lastCreationType == CreationType.Polygon)
				{
					return MeasureDataDisplayCase.LingeringGhostPolygonAnnotation;
				}
				return MeasureDataDisplayCase.Unrecognized;
			}
			if (m_eDragMode == PolyDragModeEnum.Rectangle)
			{
				// The scale is looked up at the point with the smaller X and the larger Y of the
				// start vertex and the mouse. Example: start (10,50) and mouse (30,20) give
				// (10,50).
				BBPointF point = new BBPointF(Math.Min(currentPDFVerts[0].Point.X, PDFMousePoint.X), Math.Max(currentPDFVerts[0].Point.Y, PDFMousePoint.Y));
				if (Redline.Core.RevuContextModel.ActiveScaleModel.FindScaleAt(Redline.Core.RevuContextModel.ActiveDocumentContextModel.ActivePageModel, point) == null)
				{
					return MeasureDataDisplayCase.RectangleSelectWithoutScale;
				}
				return MeasureDataDisplayCase.RectangleSelectWithScale;
			}
			if (m_eFloatMode == SelectPolyOrRectangle.PolyFloatModeEnum.Line)
			{
				BBPointF point2 = currentPDFVerts[0].Point;
				if (Redline.Core.RevuContextModel.ActiveScaleModel.FindScaleAt(Redline.Core.RevuContextModel.ActiveDocumentContextModel.ActivePageModel, point2) == null)
				{
					return MeasureDataDisplayCase.PolygonSelectWithoutScale;
				}
				return MeasureDataDisplayCase.PolygonSelectWithScale;
			}
			return MeasureDataDisplayCase.Unrecognized;
		}

		/// <summary>
		/// Computes the panel values for the state from DetermineMeasureDataInteractionState and
		/// pushes them to the display as four strings. While drawing, the values come from the
		/// temporary annotation and the current vertices. After creation, they come from the last
		/// created annotation. Without a measure nothing is pushed, so the panel keeps its previous
		/// values.
		/// </summary>
		private void UpdateInteractionData()
		{
			// In the polygon case, list gets the mouse point appended. It comes from ClonePDFVerts
			// and not from m_oPDFVerts itself.
			List<PolyPointItem> list = ClonePDFVerts();
			MeasureDataDisplayCase measureDataDisplayCase = DetermineMeasureDataInteractionState(list);
			float depth = 0f;
			float volumeFactor = 0f;
			double slopeFactor = 1.0;
			bool hasSlope = false;
			AnnotationMarkup annotationMarkup = Redline.Core.TempAnnotation as AnnotationMarkup;
			// After creation, the slope and depth are taken from the created annotation instead of
			// the temporary one.
			if (measureDataDisplayCase == MeasureDataDisplayCase.PostPolygonSelectAnnotationCreation || measureDataDisplayCase == MeasureDataDisplayCase.PostRectangleSelectAnnotationCreation)
			{
				annotationMarkup = _lastCreatedAnnotation;
			}
			if (annotationMarkup != null)
			{
				// Every area and volume figure below is divided by this factor, and slopeFactor stays 1.0
				// when there is no annotation. When a slope is set, the length fields show "-"
				// because flat lengths would not match the sloped area.
				slopeFactor = MeasurementHelpers.GetSlopePitchFactor(annotationMarkup.SlopeType, annotationMarkup.Slope, annotationMarkup.PitchRun);
				hasSlope = annotationMarkup.Slope != 0f;
			}
			if (_isVolume)
			{
				MeasureUnit measureUnit = MeasureUnitHelper.DefaultTargetUnit;
				float targetUnitConversion = 0f;
				if (annotationMarkup != null)
				{
					depth = annotationMarkup.Depth;
					// Falls back to the default target unit when the depth unit matches none of
					// the target units.
					measureUnit = (MeasureUnitHelper.FindMatchingUnit(annotationMarkup.GetCulturallyInvariantDepthUnit(), MeasureUnitHelper.TargetMeasureUnits) ?? measureUnit);
					targetUnitConversion = annotationMarkup.Measure.TargetUnitConversion;
				}
				// The volume multiplier is depth converted to the measure's target unit. For
				// example, depth 2 with TargetUnitConversion 12 and a depth-unit conversion of 1
				// gives 24. targetUnitConversion stays 0 with no annotation, which makes the volume 0.
				volumeFactor = depth * targetUnitConversion / measureUnit.FirstMeasureUnit.Conversion;
			}
			// count keeps the number of placed vertices before the mouse point is appended. In the
			// polygon case, list[count - 1] is therefore the last placed vertex and list[count] is
			// the mouse point.
			int count = list.Count;
			AnnotationMeasureArea lastCreatedAnnotation = _lastCreatedAnnotation;
			// While drawing, the measure comes from the temporary annotation. The post-creation
			// branch below replaces it with the created annotation's measure.
			Measure measure = (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure;
			if (measureDataDisplayCase == MeasureDataDisplayCase.PostPolygonSelectAnnotationCreation || measureDataDisplayCase == MeasureDataDisplayCase.PostRectangleSelectAnnotationCreation)
			{
				// A post-creation state with no remembered annotation, such as after Init, leaves
				// the panel unchanged.
				if (lastCreatedAnnotation == null)
				{
					return;
				}
				measure = lastCreatedAnnotation.Measure;
				list = lastCreatedAnnotation.Points;
				count = lastCreatedAnnotation.Points.Count;
			}
			if (measure == null)
			{
				return;
			}
			switch (measureDataDisplayCase)
			{
			case MeasureDataDisplayCase.DefaultNull:
				_dataDisplay.UpdateLabels(0);
				_dataDisplay.UpdateData("", "", "", "");
				break;
			case MeasureDataDisplayCase.RectangleSelectWithScale:
			{
				// Rectangle from the first vertex to the mouse. Height runs along the first
				// vertex's X up to the mouse Y, and width runs along the mouse Y up to the mouse
				// X. The perimeter adds the two remaining sides, so each edge is scaled on its own
				// and differing X and Y scales are respected.
				float area = GraphicUtil.GetAreaScaled(list[0].Point, PDFMousePoint, measure);
				// A zero depth forces the volume to 0 instead of multiplying by a possibly
				// non-zero volumeFactor.
				if (_isVolume && BBMath.IsZero(depth))
				{
					area = 0f;
				}
				else if (_isVolume)
				{
					area *= volumeFactor;
				}
				area = (float)((double)area / slopeFactor);
				float height = GraphicUtil.LineLengthScaled(list[0], new PolyPointItem(list[0].Point.X, PDFMousePoint.Y), measure);
				float width = GraphicUtil.LineLengthScaled(new PolyPointItem(list[0].Point.X, PDFMousePoint.Y), PDFMousePoint, measure);
				float perimeter = width + height;
				perimeter += GraphicUtil.LineLengthScaled(PDFMousePoint, new BBPointF(PDFMousePoint.X, list[0].Point.Y), measure);
				perimeter += GraphicUtil.LineLengthScaled(new PolyPointItem(PDFMousePoint.X, list[0].Point.Y), list[0], measure);
				_dataDisplay.UpdateLabels(1);
				// Rectangle field order is width, height, perimeter, then area or volume. When a
				// slope is set, only the area or volume is shown.
				_dataDisplay.UpdateData(hasSlope ? "-" : measure.FormatDistanceScaled(width), hasSlope ? "-" : measure.FormatDistanceScaled(height), hasSlope ? "-" : measure.FormatDistanceScaled(perimeter), _isVolume ? measure.FormatVolumeScaled(area) : measure.FormatAreaScaled(area));
				break;
			}
			// Without a scale, the rectangle labels are shown but every value is blank.
			case MeasureDataDisplayCase.RectangleSelectWithoutScale:
				_dataDisplay.UpdateLabels(1);
				_dataDisplay.UpdateData("", "", "", "");
				break;
			case MeasureDataDisplayCase.PolygonSelectWithScale:
			{
				BBPointF bBPointF = PDFMousePoint;
				// The mouse point is appended as a closing vertex, so the area includes the
				// segment being drawn.
				list.Add(new PolyPointItem(bBPointF));
				float area = GraphicUtil.GetAreaScaled(list, measure);
				if (_isVolume && BBMath.IsZero(depth))
				{
					area = 0f;
				}
				else if (_isVolume)
				{
					area *= volumeFactor;
				}
				area = (float)((double)area / slopeFactor);
				float value = 0f;
				// Angle at the last placed vertex, measured in screen space, between the previous
				// edge and the line to the mouse. With a single vertex, the reference vector
				// points straight down on screen, because screen Y grows downward.
				if (count > 1)
				{
					bBPointF = ActiveDocumentCanvas.PDFToScreen(list[count - 1].Point);
					value = GraphicUtil.VectorAngle(ActiveDocumentCanvas.PDFToScreen(list[count - 2].Point) - bBPointF, ScreenMousePoint - bBPointF);
				}
				else
				{
					bBPointF = ActiveDocumentCanvas.PDFToScreen(list[count - 1].Point);
					value = GraphicUtil.VectorAngle(new BBPointF(bBPointF.X, bBPointF.Y + 10f) - bBPointF, ScreenMousePoint - bBPointF);
				}
				// segmentLength is the edge being drawn, from the last vertex to the mouse. The
				// perimeter adds the placed edges, that edge, and the closing edge back to the
				// first vertex. Example: vertices A and B with the mouse at M give AB + BM + MA.
				float segmentLength = GraphicUtil.LineLengthScaled(LastPDFVert, PDFMousePoint, measure);
				float perimeter = 0f;
				for (int i = 0; i < count - 1; i++)
				{
					perimeter += GraphicUtil.LineLengthScaled(list[i], list[i + 1], measure);
				}
				perimeter += segmentLength;
				perimeter += GraphicUtil.LineLengthScaled(PDFMousePoint, FirstPDFVert, measure);
				_dataDisplay.UpdateLabels(0);
				// Polygon field order is angle, current segment, perimeter, then area or volume.
				_dataDisplay.UpdateData(measure.FormatAngleScaled(value), hasSlope ? "-" : measure.FormatDistanceScaled(segmentLength), hasSlope ? "-" : measure.FormatDistanceScaled(perimeter), _isVolume ? measure.FormatVolumeScaled(area) : measure.FormatAreaScaled(area));
				break;
			}
			// Without a scale, only the angle is shown, since it needs no scale.
			case MeasureDataDisplayCase.PolygonSelectWithoutScale:
			{
				float value2 = 0f;
				if (count > 1)
				{
					BBPointF bBPointF3 = ActiveDocumentCanvas.PDFToScreen(list[count - 1].Point);
					value2 = GraphicUtil.VectorAngle(ActiveDocumentCanvas.PDFToScreen(list[count - 2].Point) - bBPointF3, ScreenMousePoint - bBPointF3);
				}
				else
				{
					BBPointF bBPointF2 = ActiveDocumentCanvas.PDFToScreen(list[count - 1].Point);
					value2 = GraphicUtil.VectorAngle(new BBPointF(bBPointF2.X, bBPointF2.Y + 10f) - bBPointF2, ScreenMousePoint - bBPointF2);
				}
				_dataDisplay.UpdateLabels(0);
				_dataDisplay.UpdateData(measure.FormatAngleScaled(value2), "", "", "");
				break;
			}
			case MeasureDataDisplayCase.LingeringGhostRectangleAnnotation:
			{
				float area = GraphicUtil.GetAreaScaled(list, measure);
				if (_isVolume && BBMath.IsZero(depth))
				{
					area = 0f;
				}
				else if (_isVolume)
				{
					area *= volumeFactor;
				}
				area = (float)((double)area / slopeFactor);
				// Width and height come from the bounding box of the vertices. They are measured
				// along separate horizontal and vertical lines, so the X and Y scales are applied
				// independently.
				float val = list.Min((PolyPointItem x) => x.Point.X);
				float val2 = list.Min((PolyPointItem x) => x.Point.Y);
				float val3 = list.Max((PolyPointItem x) => x.Point.X);
				float val4 = list.Max((PolyPointItem x) => x.Point.Y);
				float height = GraphicUtil.LineLengthScaled(new BBPointF(0f, val2), new BBPointF(0f, val4), measure);
				float width = GraphicUtil.LineLengthScaled(new BBPointF(val, 0f), new BBPointF(val3, 0f), measure);
				float perimeter = 0f;
				// The modulo closes the loop, so the last vertex connects back to list[0].
				for (int j = 0; j < list.Count; j++)
				{
					perimeter += GraphicUtil.LineLengthScaled(list[j], list[(j + 1) % count], measure);
				}
				_dataDisplay.UpdateLabels(1);
				_dataDisplay.UpdateData(hasSlope ? "-" : measure.FormatDistanceScaled(width), hasSlope ? "-" : measure.FormatDistanceScaled(height), hasSlope ? "-" : measure.FormatDistanceScaled(perimeter), _isVolume ? measure.FormatVolumeScaled(area) : measure.FormatAreaScaled(area));
				break;
			}
			// The ghost polygon shows only the perimeter and the area or volume, with blank angle
			// and segment fields.
			case MeasureDataDisplayCase.LingeringGhostPolygonAnnotation:
			{
				float area = GraphicUtil.GetAreaScaled(list, measure);
				if (_isVolume && BBMath.IsZero(depth))
				{
					area = 0f;
				}
				else if (_isVolume)
				{
					area *= volumeFactor;
				}
				area = (float)((double)area / slopeFactor);
				float value3 = 0f;
				for (int k = 0; k < list.Count; k++)
				{
					value3 += GraphicUtil.LineLengthScaled(list[k], list[(k + 1) % count], measure);
				}
				_dataDisplay.UpdateLabels(0);
				_dataDisplay.UpdateData("", "", hasSlope ? "-" : measure.FormatDistanceScaled(value3), _isVolume ? measure.FormatVolumeScaled(area) : measure.FormatAreaScaled(area));
				break;
			}
			// Same computation as the ghost rectangle, but list and count hold the created
			// annotation's points.
			case MeasureDataDisplayCase.PostRectangleSelectAnnotationCreation:
			{
				float area = GraphicUtil.GetAreaScaled(list, measure);
				if (_isVolume && BBMath.IsZero(depth))
				{
					area = 0f;
				}
				else if (_isVolume)
				{
					area *= volumeFactor;
				}
				area = (float)((double)area / slopeFactor);
				float val5 = list.Min((PolyPointItem x) => x.Point.X);
				float val6 = list.Min((PolyPointItem x) => x.Point.Y);
				float val7 = list.Max((PolyPointItem x) => x.Point.X);
				float val8 = list.Max((PolyPointItem x) => x.Point.Y);
				float height = GraphicUtil.LineLengthScaled(new BBPointF(0f, val6), new BBPointF(0f, val8), measure);
				float width = GraphicUtil.LineLengthScaled(new BBPointF(val5, 0f), new BBPointF(val7, 0f), measure);
				float value4 = 0f;
				for (int l = 0; l < list.Count; l++)
				{
					value4 += GraphicUtil.LineLengthScaled(list[l], list[(l + 1) % count], measure);
				}
				_dataDisplay.UpdateLabels(1);
				_dataDisplay.UpdateData(hasSlope ? "-" : measure.FormatDistanceScaled(width), hasSlope ? "-" : measure.FormatDistanceScaled(height), hasSlope ? "-" : measure.FormatDistanceScaled(value4), _isVolume ? measure.FormatVolumeScaled(area) : measure.FormatAreaScaled(area));
				break;
			}
			// Same as the ghost polygon, using the created annotation's points and measure.
			case MeasureDataDisplayCase.PostPolygonSelectAnnotationCreation:
			{
				float area = GraphicUtil.GetAreaScaled(list, measure);
				if (_isVolume && BBMath.IsZero(depth))
				{
					area = 0f;
				}
				else if (_isVolume)
				{
					area *= volumeFactor;
				}
				area = (float)((double)area / slopeFactor);
				float perimeter = 0f;
				for (int m = 0; m < list.Count; m++)
				{
					perimeter += GraphicUtil.LineLengthScaled(list[m], list[(m + 1) % count], measure);
				}
				_dataDisplay.UpdateLabels(0);
				_dataDisplay.UpdateData("", "", hasSlope ? "-" : measure.FormatDistanceScaled(perimeter), _isVolume ? measure.FormatVolumeScaled(area) : measure.FormatAreaScaled(area));
				break;
			}
			case MeasureDataDisplayCase.Unrecognized:
				_dataDisplay.UpdateLabels(0);
				_dataDisplay.UpdateData("", "", "", "");
				break;
			}
		}

		/// <summary>
		/// Receives the finished vertices and runs inside one batch, so the addition is committed
		/// or cancelled as a unit. It builds a measure from the page scale snapshot, or clears the
		/// temporary measure when there is no snapshot, and creates the annotation. It then awaits
		/// a scale check at the first vertex. If the check fails, the batch is cancelled and the
		/// default interaction is restored. If the check set a new scale, the annotation gets a
		/// measure rebuilt from the new active scale. The batch ends when an annotation is made or
		/// a scale was set; otherwise it is cancelled, and an exception also cancels it.
		/// </summary>
		protected override async void SelectPolygon(List<PolyPointItem> pPDFPoints)
		{
			PDF.Document curDoc = ActiveDocumentCanvas.DocumentContext.Document;
			BatchAnnotationManager.Begin(curDoc, CoreLoc.Translated.StrAddMarkup, ActiveDocumentCanvas.DocumentContext.GetPagePosition());
			try
			{
				Measure measure = null;
				// A non-null snapshot supplies the X and Y scales and the precision. The distance,
				// area and volume units come from the temporary annotation's measure.
				PageScaleSnapshot pageScaleSnapshot = SetTempMeasure();
				if (pageScaleSnapshot != null)
				{
					measure = new Measure(Redline.Core.ActiveDocument);
					Measure measure2 = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;
					MeasureDefinition pXDefinition = MeasureParser.MeasureDefinitionFromScale(pageScaleSnapshot.XScale, pageScaleSnapshot.Precision);
					MeasureDefinition pYDefinition = MeasureParser.MeasureDefinitionFromScale(pageScaleSnapshot.YScale, pageScaleSnapshot.Precision);
					Measure.PopulateMeasure(measure, pXDefinition, pYDefinition, MeasureUnitHelper.FindMatchingUnit(measure2.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits), MeasureUnitHelper.FindMatchingUnit(measure2.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits), MeasureUnitHelper.FindMatchingUnit(measure2.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));
					measure.Rebuild();
				}
				else
				{
					measure = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;
					// With no snapshot, the temporary measure has its X format cleared and its Y
					// format removed before it is used for creation.
					measure?.SetXFormat(0f, "", false, 0);
					measure?.ClearYFormat();
					measure?.Rebuild();
				}
				// The measure tab subject and label are not applied on this path, because
				// allowMeasureTabSubjAndLabel is false.
				AnnotationMeasureArea area = CreateAreaMeasurement(pPDFPoints, _isVolume ? PolygonMeasureIntentEnum.MeasureVolume : PolygonMeasureIntentEnum.MeasureArea, 0f, measure, pHideCaption: false, allowMeasureTabSubjAndLabel: false);
				if (area == null)
				{
					// In measure-only mode nothing is created, so the later steps work on the
					// temporary annotation instead.
					area = (Redline.Core.TempAnnotation as AnnotationMeasureArea);
				}
				// Captured before the await. Its measure supplies the units if the measure has to
				// be rebuilt after a scale change.
				AnnotationMarkup cachedTempAnnotation = Redline.Core.TempAnnotation as AnnotationMarkup;
				bool newScaleSet = false;
				CheckScaleOnPageModel scaleChecker = ScaleCheckerFactory.CreateLimitedPages(Redline.Core.ActivePage, pPDFPoints[0].Point, true, InputManager);
				bool scaleChecked = await scaleChecker.CheckScale();
				newScaleSet = scaleChecker.WasScaleUpdated;
				// The set-scale event is tracked when the check was declined or when it changed
				// the scale.
				if (!scaleChecked || newScaleSet)
				{
					UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.kEditSetScale, "SetScale.FromMeasuring");
				}
				if (!scaleChecked)
				{
					BatchAnnotationManager.Cancel(curDoc);
					InputManager.SetDefaultInteraction();
					return;
				}
				if (newScaleSet && area != null)
				{
					// Edit is called before the measure is replaced. ReformatMeasure and Rebuild
					// then apply the new scale to the caption and appearance.
					area.Edit();
					ActiveScaleModel activeScaleModel = Redline.Core.RevuContextModel.ActiveScaleModel;
					MeasureDefinition pXDefinition2 = MeasureParser.MeasureDefinitionFromScale(activeScaleModel.XScale, activeScaleModel.Precision);
					MeasureDefinition pYDefinition2 = MeasureParser.MeasureDefinitionFromScale(activeScaleModel.YScale, activeScaleModel.Precision);
					Measure measure3 = new Measure(area.Document);
					Measure measure4 = cachedTempAnnotation.Measure;
					Measure.PopulateMeasure(measure3, pXDefinition2, pYDefinition2, MeasureUnitHelper.FindMatchingUnit(measure4.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits), MeasureUnitHelper.FindMatchingUnit(measure4.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits), MeasureUnitHelper.FindMatchingUnit(measure4.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));
					measure3.Rebuild();
					area.Measure = measure3;
					area.ReformatMeasure();
					area.Rebuild();
					Redline.Core.DoViewRefresh(area.Document);
				}
				if (_measurementCreationContext.MakeAnnotation || newScaleSet)
				{
					if (area.LabelReferencesColumns)
					{
						area.EditReformatMeasureRebuild();
					}
					// The batch is named after the annotation's display text, or after the
					// set-page-scale string when area is null.
					BatchAnnotationManager.End(curDoc, (area != null) ? string.Format(CoreLoc.Translated.StrAddX, area.DisplayText) : CoreLoc.Translated.StrSetPageScale, AnnotationImages.GetImage(area));
					return;
				}
				BatchAnnotationManager.Cancel(curDoc);
			}
			catch
			{
				BatchAnnotationManager.Cancel(curDoc);
			}
		}

		/// <summary>
		/// Draws a dash-dot line from the mouse to the first vertex to preview how the polygon will
		/// close. It draws only while this is the current interaction, and it disposes the pen
		/// afterwards.
		/// </summary>
		protected override void DrawClosingLine(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			if (InputManager.CurrentInteraction != this)
			{
				return;
			}
			BBPointF point = PDFMousePoint;
			BBPointF point2 = m_oPDFVerts[0].Point;
			BBPointF start = pDocumentCanvas.PDFToScreen(point);
			BBPointF finish = pDocumentCanvas.PDFToScreen(point2);
			IPDFPen pDFPen = pGraphics.CreatePen(BBColor.Black);
			pDFPen.SetDashPattern(PDFDashStyle.PDFDashStyleDashDotDashDot);
			pGraphics.DrawLine(pDFPen, start, finish);
			pDFPen.Dispose();
		}

		public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			// Stored so that HandleShiftKey can recompute cutouts at the last known position.
			_pdfPoint = pDocumentCanvas.ScreenToPDF(WinExtentions.ToBB(e.Location));
			// A copy is taken because UpdateCutoutPoints clears or adds to _cutoutPoints in place.
			List<List<PolyPointItem>> previousCutout = new List<List<PolyPointItem>>(_cutoutPoints);
			UpdateCutoutPoints(pDocumentCanvas, _pdfPoint);
			Cursor cursor = HoveringOverCutout() ? CursorManager.Fill : CursorManager.Measure;
			InputManager.SetDocumentViewCursor(cursor);
			// The canvas is repainted only when the number of held cutouts changes. For example,
			// moving from one cutout to empty space goes from 1 to 0.
			if (previousCutout.Count != _cutoutPoints.Count)
			{
				pDocumentCanvas.Invalidate();
			}
			base.MouseMove(pDocumentCanvas, e, pAnnotation);
		}

		/// <summary>
		/// Shades all held cutouts light gray in a single path, and only while no vertex has been
		/// placed. Paint calls it before base painting, so the base drawing lands on top of it.
		/// </summary>
		private void FillCutout(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			if (m_oPDFVerts.Count == 0)
			{
				IPDFGraphicsPath pDFGraphicsPath = pGraphics.CreateGraphicsPath();
				foreach (List<PolyPointItem> cutoutPoint in _cutoutPoints)
				{
					SelectPolyOrRectangle.UpdateGraphicsPathFromPoints(cutoutPoint, pDocumentCanvas, pDFGraphicsPath);
				}
				pGraphics.FillPath(pGraphics.CreateBrush(PDFColors.LightGray), pDFGraphicsPath);
				pDFGraphicsPath.Dispose();
			}
		}

		/// <summary>
		/// Draws the cutout fill and the base shape. Then, only for the current interaction, it
		/// draws the live area or volume caption at the shape's centre, refreshes the panel, and
		/// draws the total segment length text when that option is enabled.
		/// </summary>
		public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			FillCutout(pDocumentCanvas, pGraphics);
			base.Paint(pDocumentCanvas, pGraphics);
			if (InputManager.CurrentInteraction != this)
			{
				return;
			}
			// Called before reading the temporary annotation's measure.
			SetTempMeasure();
			Measure measure = (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure;
			if (measure != null)
			{
				float area = 0f;
				BBPointF empty = BBPointF.Empty;
				// A rectangle uses the start vertex and the mouse. A floating line adds the mouse
				// point to the placed vertices. Otherwise only the placed vertices are used.
				if (m_eDragMode == PolyDragModeEnum.Rectangle)
				{
					area = GraphicUtil.GetAreaScaled(m_oPDFVerts[0].Point, PDFMousePoint, measure);
					BBRectangleF bBRectangleF = GraphicUtil.FindBoundingBoxPoints(m_oPDFVerts[0].Point, PDFMousePoint);
					empty = ActiveDocumentCanvas.PDFToScreen(new BBPointF(bBRectangleF.Left + bBRectangleF.Width / 2f, bBRectangleF.Top + bBRectangleF.Height / 2f));
				}
				else if (m_eFloatMode == SelectPolyOrRectangle.PolyFloatModeEnum.Line)
				{
					BBPointF point = PDFMousePoint;
					List<PolyPointItem> pointList = ClonePDFVerts();
					pointList.Add(new PolyPointItem(point));
					area = GraphicUtil.GetAreaScaled(pointList, measure);
				}
				else
				{
					area = GraphicUtil.GetAreaScaled(m_oPDFVerts, measure);
				}
				// A caption is drawn only for a positive area.
				if (area > 0f)
				{
					// Only the rectangle case sets a centre, so the other cases use the centre of
					// the placed vertices' bounding box.
					if (empty.IsEmpty)
					{
						BBRectangleF bBRectangleF2 = GraphicUtil.FindBoundingBoxPoints(m_oPDFVerts);
						empty = ActiveDocumentCanvas.PDFToScreen(new BBPointF(bBRectangleF2.Left + bBRectangleF2.Width / 2f, bBRectangleF2.Top + bBRectangleF2.Height / 2f));
					}
					float depth = 0f;
					if (_isVolume)
					{
						MeasureUnit measureUnit;
						float targetUnitConversion;
						if (Redline.Core.TempAnnotation is AnnotationMarkup annotationMarkup)
						{
							depth = annotationMarkup.Depth;
							// Unlike the panel, there is no fallback here when the depth unit
							// matches none of the target units.
							measureUnit = MeasureUnitHelper.FindMatchingUnit(annotationMarkup.GetCulturallyInvariantDepthUnit(), MeasureUnitHelper.TargetMeasureUnits);
							targetUnitConversion = annotationMarkup.Measure.TargetUnitConversion;
						}
						else
						{
							depth = 0f;
							measureUnit = MeasureUnitHelper.DefaultTargetUnit;
							targetUnitConversion = 0f;
						}
						float volumeFactor = depth * targetUnitConversion / measureUnit.FirstMeasureUnit.Conversion;
						// volumeFactor/depth is the unit factor per unit of depth. For example, depth 2
						// with volumeFactor 24 scales the area by 12, and DrawVolumeText is given the
						// depth separately. A zero depth shows 0 and avoids division by zero.
						area = ((!BBMath.IsZero(depth)) ? (area * (volumeFactor / depth)) : 0f);
						_textRect = MeasurementInteractionTextRenderHelper.DrawVolumeText(pGraphics, empty, measure, area, depth);
					}
					else
					{
						_textRect = MeasurementInteractionTextRenderHelper.DrawAreaText(pGraphics, empty, measure, area);
					}
				}
			}
			// The panel is refreshed on every paint of the active tool, not only on clicks.
			UpdateInteractionData();
			int count = m_oPDFVerts.Count;
			// The total length text is drawn only with no drag mode, at least one vertex, the
			// ShowTotalSegmentLength option on, and a measure available.
			if (m_eDragMode == PolyDragModeEnum.None && count > 0 && ShowTotalSegmentLength && measure != null)
			{
				// The last segment runs from the last vertex to the mouse. The total adds it to
				// the length of the placed vertices; for example, 3 m placed plus 1 m to the mouse
				// gives 4 m.
				float lengthOfLastSegment = GraphicUtil.GetLengthScaled(new BBPointF[2]
				{
					m_oPDFVerts[m_oPDFVerts.Count - 1].Point,
					PDFMousePoint
				}, false, measure);
				float lengthScaled = GraphicUtil.GetLengthScaled(m_oPDFVerts, false, measure);
				float lengthOfAllSegments = lengthScaled + lengthOfLastSegment;
				m_oTotalSegmentLengthEndPoint = MeasurementInteractionTextRenderHelper.DrawDistanceText(pGraphics, LastScreenVert, ScreenMousePoint, measure, lengthOfLastSegment, lengthOfAllSegments);
			}
		}

		/// <summary>
		/// A cutout counts as filled when some area measurement has the same number of vertices and
		/// every cutout vertex equals one of that measurement's points, in any order. Example: a
		/// square cutout matches a measurement with the same four corners listed in another order.
		/// A measurement with five points never matches a four-point cutout.
		/// </summary>
		private bool IsCutoutFilledWithMeasurement(List<List<PolyPointItem>> pAreaMeasurementPoints, List<PolyPointItem> pCutoutPoints)
		{
			bool result = false;
			foreach (List<PolyPointItem> pAreaMeasurementPoint in pAreaMeasurementPoints)
			{
				if (pAreaMeasurementPoint.Count != pCutoutPoints.Count)
				{
					continue;
				}
				result = true;
				foreach (PolyPointItem pCutoutPoint in pCutoutPoints)
				{
					bool hasMatch = false;
					foreach (PolyPointItem item in pAreaMeasurementPoint)
					{
						if (item.Point == pCutoutPoint.Point)
						{
							hasMatch = true;
						}
					}
					if (!hasMatch)
					{
						result = false;
					}
				}
				if (result)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Clones each point and passes it through the annotation's ThroughTheAAMatrix. Cutouts and
		/// measurement outlines are therefore compared in the same transformed coordinates.
		/// </summary>
		private List<PolyPointItem> ProcessPoints(AnnotationMeasureArea pAnnotationMeasureArea, List<PolyPointItem> pPoints)
		{
			List<PolyPointItem> list = new List<PolyPointItem>();
			foreach (PolyPointItem pPoint in pPoints)
			{
				PolyPointItem polyPointItem = pPoint.Clone();
				polyPointItem.ProcessPoints((BBPointF pPt) => pAnnotationMeasureArea.ThroughTheAAMatrix(pPt));
				list.Add(polyPointItem);
			}
			return list;
		}

		/// <summary>
		/// Transforms one cutout and adds it to pCutoutPoints only when no area measurement on the
		/// page already fills it.
		/// </summary>
		private void AddCutoutPoints(AnnotationMeasureArea pAnnotationMeasureArea, int pCutoutIndex, List<List<PolyPointItem>> pAreaMeasurementPoints, List<List<PolyPointItem>> pCutoutPoints)
		{
			List<PolyPointItem> list = ProcessPoints(pAnnotationMeasureArea, pAnnotationMeasureArea.Cutouts[pCutoutIndex]);
			if (!IsCutoutFilledWithMeasurement(pAreaMeasurementPoints, list))
			{
				pCutoutPoints.Add(list);
			}
		}

		private void AddAreaMeasurementPoints(AnnotationMeasureArea pAnnotationMeasureArea, List<List<PolyPointItem>> pAreaMeasurementPoints)
		{
			List<PolyPointItem> item = ProcessPoints(pAnnotationMeasureArea, pAnnotationMeasureArea.Points);
			pAreaMeasurementPoints.Add(item);
		}

		/// <summary>
		/// Collects the transformed outline of every area measurement on the page, including locked
		/// or hidden ones, as candidates for filling a cutout.
		/// </summary>
		private void GetAllAreaMeasurementPoints(PDF.Page pPage, List<List<PolyPointItem>> areaMeasurementPoints)
		{
			foreach (Annotation annotation in pPage.Annotations)
			{
				if (annotation is AnnotationMeasureArea pAnnotationMeasureArea)
				{
					AddAreaMeasurementPoints(pAnnotationMeasureArea, areaMeasurementPoints);
				}
			}
		}

		/// <summary>
		/// Finds the eligible area measurements whose cutout region contains the point. On a hit,
		/// and only while no cutouts are held, it adds that cutout, or with Shift all of that
		/// measurement's cutouts, skipping filled ones. When no region is hit, the held list is
		/// cleared.
		/// </summary>
		private void UpdateCutoutPoints(DocumentCanvas pDocumentCanvas, BBPointF pPDFPoint)
		{
			PDF.Page activePage = pDocumentCanvas.DocumentContext.ActivePage;
			if (activePage == null)
			{
				return;
			}
			List<List<PolyPointItem>> list = new List<List<PolyPointItem>>();
			bool isOverCutout = false;
			foreach (Annotation annotation in activePage.Annotations)
			{
				// Skips non-area annotations, locked, read-only, hidden and no-view ones, and
				// filtered ones unless markup dimming is on. It also skips any annotation whose
				// cutout outlines and regions differ in count, since index i must address both
				// lists.
				if (!(annotation is AnnotationMeasureArea annotationMeasureArea) || annotation.CutoutRegions == null || annotationMeasureArea.Locked || annotationMeasureArea.ReadOnly || annotationMeasureArea.Hidden || annotationMeasureArea.NoView || (annotationMeasureArea.Filtered && !(APreferences.Keg.MarkupDimFraction > 0f)) || annotationMeasureArea.Cutouts == null || annotationMeasureArea.Cutouts.Count != annotationMeasureArea.CutoutRegions.Count)
				{
					continue;
				}
				for (int i = 0; i < annotationMeasureArea.CutoutRegions.Count; i++)
				{
					if (!annotationMeasureArea.CutoutRegions[i].HitTest(pPDFPoint))
					{
						continue;
					}
					// The page's measurement outlines are gathered once, on the first hit, and
					// reused for later hits.
					if (list.Count == 0)
					{
						GetAllAreaMeasurementPoints(activePage, list);
					}
					// A non-empty list is kept while the mouse stays over cutouts. It changes only
					// after the mouse leaves them or after HandleShiftKey clears it.
					if (_cutoutPoints.Count == 0)
					{
						if (SHIFTDown)
						{
							for (int j = 0; j < annotationMeasureArea.CutoutRegions.Count; j++)
							{
								AddCutoutPoints(annotationMeasureArea, j, list, _cutoutPoints);
							}
						}
						else
						{
							AddCutoutPoints(annotationMeasureArea, i, list, _cutoutPoints);
						}
					}
					isOverCutout = true;
					// Stops at the first hit region of this annotation. Later annotations are
					// still tested, and they can add cutouts only while the list is still empty.
					break;
				}
			}
			if (!isOverCutout && _cutoutPoints.Count > 0)
			{
				_cutoutPoints.Clear();
			}
		}

		/// <summary>
		/// Creates the temporary area annotation that holds the tool's properties when
		/// CheckCleanTempAnnotation reports that one is needed. It sets the intent, subject and
		/// colour per intent, a default unscaled measure, and a depth unit taken from the active
		/// scale. When no tool chest item is selected, it then applies the measure tab subject and
		/// label. It rebuilds once at the end if anything changed.
		/// </summary>
		public void BuildTempAnnotation(PolygonMeasureIntentEnum pIntent)
		{
			bool needsRebuild = false;
			if (CheckCleanTempAnnotation<AnnotationMeasureArea>())
			{
				AnnotationMeasureArea annotationMeasureArea = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.MeasureArea, null) as AnnotationMeasureArea;
				// The en-US culture defaults to pitch/run slope entry, and all other cultures use the
				// grade.
				annotationMeasureArea.SlopeType = ((Application.CurrentCulture.Name == "en-US") ? SlopeTypeEnum.Pitch : SlopeTypeEnum.Grade);
				annotationMeasureArea.Caption = true;
				annotationMeasureArea.ShowLabel = true;
				switch (pIntent)
				{
				case PolygonMeasureIntentEnum.MeasureArea:
					// For the volume tool, the area intent becomes the volume intent with the
					// volume subject.
					if (_isVolume)
					{
						annotationMeasureArea.MeasureIntent = PolygonMeasureIntentEnum.MeasureVolume;
						annotationMeasureArea.Subject = AnnotationPolygon.MEASUREMENT_VOLUME;
					}
					else
					{
						annotationMeasureArea.MeasureIntent = PolygonMeasureIntentEnum.MeasureArea;
						annotationMeasureArea.Subject = AnnotationPolygon.MEASUREMENT_AREA;
					}
					break;
				// All three sketch-to-scale intents hide the caption and use orange.
				case PolygonMeasureIntentEnum.SketchToScaleEllipse:
					annotationMeasureArea.MeasureIntent = pIntent;
					annotationMeasureArea.Subject = CoreLoc.Translated.StrFeatureEllipseSketchToScale;
					annotationMeasureArea.Caption = false;
					annotationMeasureArea.Color = BBColor.BB_ORANGE;
					break;
				case PolygonMeasureIntentEnum.SketchToScalePolygon:
					annotationMeasureArea.MeasureIntent = pIntent;
					annotationMeasureArea.Subject = CoreLoc.Translated.StrFeaturePolygonSketchToScale;
					annotationMeasureArea.Caption = false;
					annotationMeasureArea.Color = BBColor.BB_ORANGE;
					break;
				case PolygonMeasureIntentEnum.SketchToScaleRectangle:
					annotationMeasureArea.MeasureIntent = pIntent;
					annotationMeasureArea.Subject = CoreLoc.Translated.StrFeatureRectangleSketchToScale;
					annotationMeasureArea.Caption = false;
					annotationMeasureArea.Color = BBColor.BB_ORANGE;
					break;
				default:
					annotationMeasureArea.MeasureIntent = pIntent;
					annotationMeasureArea.Subject = AnnotationPolygon.MEASUREMENT_AREA;
					break;
				}
				Measure measure = new Measure(Redline.Core.TempDocument);
				// Default measure with only an X definition, plus the default area and volume
				// units.
				Measure.PopulateMeasure(measure, new MeasureDefinition(MeasureUnitHelper.DefaultBaseUnit, MeasureUnitHelper.DefaultTargetUnit, "0", "0", MeasureUnitHelper.DefaultPrecision), null, null, MeasureUnitHelper.DefaultAreaUnit, MeasureUnitHelper.DefaultVolumeUnit);
				measure.Rebuild();
				annotationMeasureArea.Measure = measure;
				// The depth unit follows the active scale's target unit, or the default target
				// unit when any link in that chain is null.
				AMeasureUnitItem aMeasureUnitItem = Redline.Core.RevuContextModel?.ActiveScaleModel?.XScale?.TargetUnit?.FirstMeasureUnit;
				if (aMeasureUnitItem == null)
				{
					aMeasureUnitItem = MeasureUnitHelper.DefaultTargetUnit.FirstMeasureUnit;
				}
				annotationMeasureArea.DepthUnit = annotationMeasureArea.Measure.CreateNumberFormatChain(aMeasureUnitItem.Conversion, aMeasureUnitItem.Unit, MeasureUnitHelper.DefaultPrecision.PrecisionDecimalAlternate);
				annotationMeasureArea.SetAreaOrVolumeMeasurementType();
				annotationMeasureArea.Rebuild();
				// The built annotation is added again as the template for the stored
				// TempAnnotation. The first instance is then deleted from the temporary page.
				Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.MeasureArea, annotationMeasureArea);
				needsRebuild = true;
				Redline.Core.TempPage.Annotations.Delete(annotationMeasureArea);
			}
			// Subject and label overrides are applied only when no tool chest item is selected.
			if ((Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest).SelectedItem == null)
			{
				AnnotationMarkup annotationMarkup2 = Redline.Core.TempAnnotation as AnnotationMarkup;
				if (_measurementCreationContext.UseSubject && !string.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim()))
				{
					annotationMarkup2.Subject = _measurementCreationContext.Subject;
				}
				if (_measurementCreationContext.UseLabel && !string.IsNullOrEmpty(_measurementCreationContext.Label?.Trim()))
				{
					annotationMarkup2.Label = _measurementCreationContext.Label;
				}
				// Triggers a rebuild when either checkbox is on and either text is non-blank.
				if ((_measurementCreationContext.UseSubject || _measurementCreationContext.UseLabel) && (!string.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim()) || !string.IsNullOrEmpty(_measurementCreationContext.Label?.Trim())))
				{
					needsRebuild = true;
				}
			}
			if (needsRebuild)
			{
				Redline.Core.TempAnnotation.Rebuild();
			}
		}

		/// <summary>
		/// Parameterless entry point that uses the area intent; BuildTempAnnotation turns it into
		/// the volume intent for the volume tool.
		/// </summary>
		public void BuildTempAnnotation()
		{
			BuildTempAnnotation(PolygonMeasureIntentEnum.MeasureArea);
		}

		public bool ShowTempAnnotationInProperties => true;

		/// <summary>
		/// True only while a line is floating, at least two vertices are placed, and the temporary
		/// area annotation has segment values enabled.
		/// </summary>
		private bool ShowTotalSegmentLength
		{
			get
			{
				AnnotationMeasureArea annotationMeasureArea = Redline.Core.TempAnnotation as AnnotationMeasureArea;
				if (m_eFloatMode == SelectPolyOrRectangle.PolyFloatModeEnum.Line && annotationMeasureArea != null && annotationMeasureArea.ShowSegmentValues)
				{
					return m_oPDFVerts.Count > 1;
				}
				return false;
			}
		}

		/// <summary>
		/// Uses a fixed inflation while the total segment length text is shown, and the base value
		/// otherwise.
		/// </summary>
		protected override float InvalidateInflator
		{
			get
			{
				if (!ShowTotalSegmentLength)
				{
					return base.InvalidateInflator;
				}
				return 26f;
			}
		}

		/// <summary>
		/// Clears the held cutouts first, because UpdateCutoutPoints adds only to an empty list.
		/// The last mouse position is reused, so pressing or releasing Shift switches at once
		/// between one cutout and all of the measurement's cutouts.
		/// </summary>
		private void HandleShiftKey()
		{
			DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
			_cutoutPoints.Clear();
			UpdateCutoutPoints(activeDocumentCanvas, _pdfPoint);
		}

		/// <summary>
		/// Releasing Shift re-evaluates the cutouts; every other key goes to the base handler.
		/// </summary>
		public override void KeyUp(KeyEventArgs e)
		{
			if (e.KeyData == Keys.ShiftKey)
			{
				HandleShiftKey();
			}
			else
			{
				base.KeyUp(e);
			}
		}

		/// <summary>
		/// A Shift press is handled here and reported as handled. Key repeat while Shift is held
		/// rebuilds the list each time.
		/// </summary>
		public override bool KeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.ShiftKey)
			{
				HandleShiftKey();
				return true;
			}
			return base.KeyDown(e);
		}
	}
}
