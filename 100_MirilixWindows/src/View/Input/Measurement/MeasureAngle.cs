/*
 * Runs an interactive three-point angle measurement on the document canvas. Each single left click
 * adds a vertex through the base segment interaction. Once three points exist, SelectPolygon
 * either adds a permanent angle annotation to the active page or only checks the page scale,
 * inside one annotation batch that is always ended or cancelled. While the user works, Paint draws
 * the live angle text and calls UpdateInteractionData, which picks a display case and pushes one
 * formatted string into the data display. A temporary annotation built by BuildTempAnnotation
 * carries the Measure used for the live figures, and inflated screen rectangles are invalidated to
 * erase the ghost drawing when no annotation is made.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Redline.View.Input.Measurement;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.View.Input.Measurement
{
	using Redline = Mirilix.Framework.Redline;
	/// <summary>
	/// The overrides below ask the base interaction for exactly three points, an open shape that
	/// may cross itself, no curves, and no double-click to finish.
	/// </summary>
	public class MeasureAngle : MeasureSegmentsInteraction, IAddAnnotation
	{
		/// <summary>
		/// Chosen by DetermineMeasureDataInteractionState and consumed by UpdateInteractionData;
		/// that method never returns Unrecognized, so only the default branch would handle it.
		/// </summary>
		private enum MeasureDataDisplayCase
		{
			DefaultNull,
			SelectWithScale,
			SelectWithoutScale,
			LingeringGhostAnnotation,
			PostAnnotationCreation,
			Unrecognized
		}

		/// <summary>
		/// Created once for angle display, bound again to the current canvas and input manager in
		/// Init and Restore, and reset when another interaction takes over.
		/// </summary>
		private MeasureInteractionDisplay _dataDisplay;

		/// <summary>
		/// Source of the angle shown in the PostAnnotationCreation case; cleared in Init and on
		/// view switch so an annotation from another view is not reported.
		/// </summary>
		private AnnotationMeasureAngle _lastCreatedAnnotation;

		/// <summary>
		/// Screen-space box around the last completed ghost shape; Empty means Reset has nothing to
		/// invalidate.
		/// </summary>
		private BBRectangleF _lastPlacedBBox = BBRectangleF.Empty;

		protected override bool AllowSelfIntersection => true;

		protected override bool AllowCurves => false;

		protected override bool AllowUnclosed => true;

		protected override int PointCountRequired => 3;

		protected override bool CanDoubleClickToEnd => false;

		protected override bool InvertShift => false;

		public override bool DrawViewportsInDrawBuffer => _measurementCreationContext.HighlightViewports;

		public override string Message => CoreLoc.Translated.StrMeasureAngleMsg;

		public bool ShowTempAnnotationInProperties => true;

		public MeasureAngle(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IMeasurementCreationContextModel pCreationContextModel)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, pCreationContextModel)
		{
			_dataDisplay = new MeasureInteractionDisplay(MeasurementDisplayType.Angle);
			// _lastPlacedBBox is still Empty here, so Reset skips the invalidate and only runs the
			// base reset.
			Reset();
		}

		public override void Init()
		{
			base.Init();
			_dataDisplay.Init(base.ActiveDocumentCanvas, base.InputManager);
			_lastCreatedAnnotation = null;
			_lastPlacedBBox = BBRectangleF.Empty;
		}

		public override void Reset()
		{
			// Erases the last ghost before forgetting it; the int casts truncate, so X 12.7
			// becomes 12, and the 30-unit inflation covers the lost fraction.
			if (_lastPlacedBBox != BBRectangleF.Empty)
			{
				base.ActiveDocumentCanvas.Invalidate(new Rectangle((int)_lastPlacedBBox.X, (int)_lastPlacedBBox.Y, (int)_lastPlacedBBox.Width, (int)_lastPlacedBBox.Height));
			}
			_lastPlacedBBox = BBRectangleF.Empty;
			base.Reset();
		}

		public override void Restore()
		{
			base.Restore();
			_dataDisplay.Init(base.ActiveDocumentCanvas, base.InputManager);
		}

		public override void OnBeforeViewSwitch(DocumentView pDocumentView)
		{
			base.OnBeforeViewSwitch(pDocumentView);
			((IRefreshView)Redline.Core).DoViewRefresh(pDocumentView);
		}

		public override void OnViewSwitch(DocumentView pDocumentView)
		{
			base.OnViewSwitch(pDocumentView);
			_dataDisplay.OnViewSwitch(pDocumentView);
			// The annotation and box belong to the old view; keeping them would let Reset
			// invalidate a rectangle in the wrong coordinates.
			_lastCreatedAnnotation = null;
			_lastPlacedBBox = BBRectangleF.Empty;
			((IRefreshView)Redline.Core).DoViewRefresh(pDocumentView);
		}

		public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
		{
			base.OnBeforeInteractionModeSwitch(pNewMode, pPush);
			// Switching back to this same interaction keeps the display; only a different mode
			// clears it.
			if (pNewMode != this)
			{
				_dataDisplay.Reset();
			}
		}

		public override void MouseDownLeft(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			// A double click arrives with Clicks of 2 and would otherwise add an extra vertex;
			// only single clicks count.
			if (e.Clicks != 1)
			{
				return;
			}
			base.MouseDownLeft(e, pAnnotation);
			// When the third point is placed and no annotation will be made, its screen bounding
			// box is stored so a later Reset can erase the ghost.
			if (m_oPDFVerts.Count == 3 && !_measurementCreationContext.MakeAnnotation)
			{
				List<BBPointF> list = new List<BBPointF>();
				foreach (PolyPointItem mOPDFVert in m_oPDFVerts)
				{
					list.Add(mOPDFVert.Point);
				}
				BBRectangleF bBRectangleF = base.ActiveDocumentCanvas.PDFToScreen(GraphicUtil.FindBoundingBoxPoints(list));
				bBRectangleF.Inflate(30f, 30f);
				_lastPlacedBBox = bBRectangleF;
			}
			UpdateInteractionData();
		}

		/// <summary>
		/// Only the ghost path needs this: the placed points plus the cursor are boxed and
		/// invalidated so the rubber-band lines and text redraw as the mouse moves.
		/// </summary>
		protected override void MousePointUpdated(BBPointF pPDFMousePoint)
		{
			if (!_measurementCreationContext.MakeAnnotation)
			{
				List<BBPointF> list = new List<BBPointF>();
				foreach (PolyPointItem mOPDFVert in m_oPDFVerts)
				{
					list.Add(mOPDFVert.Point);
				}
				list.Add(pPDFMousePoint);
				BBRectangleF bBRectangleF = base.ActiveDocumentCanvas.PDFToScreen(GraphicUtil.FindBoundingBoxPoints(list));
				bBRectangleF.Inflate(30f, 30f);
				base.ActiveDocumentCanvas.Invalidate(new Rectangle((int)bBRectangleF.X, (int)bBRectangleF.Y, (int)bBRectangleF.Width, (int)bBRectangleF.Height));
			}
		}

		/// <summary>
		/// With points placed, completion is tested first, then whether a scale exists at the first
		/// point on the active page; with no points, an active annotation means one was just
		/// created.
		/// </summary>
		private MeasureDataDisplayCase DetermineMeasureDataInteractionState(List<BBPointF> currentPDFVerts)
		{
			if (currentPDFVerts.Count > 0)
			{
				if (IsComplete)
				{
					return MeasureDataDisplayCase.LingeringGhostAnnotation;
				}
				BBPointF pointPDF = currentPDFVerts[0];
				if (Redline.Core.RevuContextModel.ActiveScaleModel.FindScaleAt(Redline.Core.RevuContextModel.ActiveDocumentContextModel.ActivePageModel, pointPDF) == null)
				{
					return MeasureDataDisplayCase.SelectWithoutScale;
				}
				return MeasureDataDisplayCase.SelectWithScale;
			}
			if (base.ActiveDocumentCanvas.DocumentContext.ActiveAnnotation == null)
			{
				return MeasureDataDisplayCase.DefaultNull;
			}
			return MeasureDataDisplayCase.PostAnnotationCreation;
		}

		private void UpdateInteractionData()
		{
			// Works on a cloned list so later clicks cannot change the points while the case is
			// evaluated.
			List<BBPointF> currentPDFVerts = ClonePDFVerts().Select((PolyPointItem x) => x.Point).ToList();
			Measure measureDefinition = (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure;
			float pDegrees = 0f;
			MeasureDataDisplayCase measureDataDisplayCase = MeasureDataDisplayCase.DefaultNull;
			// Without a temp Measure the case stays DefaultNull and the display shows an empty
			// string.
			if (measureDefinition != null)
			{
				measureDataDisplayCase = DetermineMeasureDataInteractionState(currentPDFVerts);
			}
			switch (measureDataDisplayCase)
			{
			case MeasureDataDisplayCase.DefaultNull:
			case MeasureDataDisplayCase.SelectWithoutScale:
				_dataDisplay.UpdateData(new string[1] { "" });
				break;
			case MeasureDataDisplayCase.SelectWithScale:
				// One point gives no angle, so NaN leads to an empty string; two points use the
				// mouse as the third; otherwise the first three placed points are used.
				if (currentPDFVerts.Count == 1)
				{
					pDegrees = float.NaN;
				}
				else if (currentPDFVerts.Count == 2)
				{
					pDegrees = GraphicUtil.AngleScaled(currentPDFVerts[0], currentPDFVerts[1], PDFMousePoint, measureDefinition);
				}
				else
				{
					pDegrees = GraphicUtil.AngleScaled(currentPDFVerts[0], currentPDFVerts[1], currentPDFVerts[2], measureDefinition);
				}
				if (!float.IsNaN(pDegrees))
				{
					_dataDisplay.UpdateData(new string[1] { measureDefinition.FormatAngleScaled(pDegrees) });
				}
				else
				{
					_dataDisplay.UpdateData(new string[1] { "" });
				}
				break;
			case MeasureDataDisplayCase.LingeringGhostAnnotation:
				// Reads the first three placed points, the same as the three-point scaled case.
				pDegrees = GraphicUtil.AngleScaled(currentPDFVerts[0], currentPDFVerts[1], currentPDFVerts[2], measureDefinition);
				if (!float.IsNaN(pDegrees))
				{
					_dataDisplay.UpdateData(new string[1] { measureDefinition.FormatAngleScaled(pDegrees) });
				}
				else
				{
					_dataDisplay.UpdateData(new string[1] { "" });
				}
				break;
			case MeasureDataDisplayCase.PostAnnotationCreation:
			{
				AnnotationMeasureAngle lastCreatedAnnotation = _lastCreatedAnnotation;
				// With no remembered annotation this case leaves the display unchanged rather than
				// clearing it.
				if (lastCreatedAnnotation == null)
				{
					break;
				}
				// Uses the created annotation's own Measure and stored angle, not the temp
				// annotation's.
				measureDefinition = lastCreatedAnnotation.Measure;
				pDegrees = lastCreatedAnnotation.GetAngleScaled();
				if (!float.IsNaN(pDegrees))
				{
					_dataDisplay.UpdateData(new string[1] { measureDefinition.FormatAngleScaled(pDegrees) });
				}
				else
				{
					_dataDisplay.UpdateData(new string[1] { "" });
				}
				break;
			}
			default:
				_dataDisplay.UpdateData(new string[1] { "" });
				break;
			}
		}

		protected async override void SelectPolygon(List<PolyPointItem> pPDFPoints)
		{
			// Returns before any batch is opened, so fewer than three points leaves nothing to
			// cancel.
			if (pPDFPoints.Count < 3)
			{
				return;
			}
			DocumentContext documentContext;
			if ((documentContext = base.ActiveDocumentCanvas.DocumentContext) == null)
			{
				return;
			}
			// Read once before the await below, so this pass keeps one decision even if the
			// context changes during the scale check.
			bool makeAnnotation = _measurementCreationContext.MakeAnnotation;
			Document currentDocument = base.ActiveDocumentCanvas.DocumentContext.Document;
			// From here every path ends in either End or Cancel on this batch, including the
			// failed scale check and any exception.
			BatchAnnotationManager.Begin(currentDocument, CoreLoc.Translated.StrAddMarkup, base.ActiveDocumentCanvas.DocumentContext.GetPagePosition());
			try
			{
				AnnotationMarkup annotationMarkup = Redline.Core.TempAnnotation as AnnotationMarkup;
				AnnotationMeasureAngle annotationMeasureAngle = annotationMarkup as AnnotationMeasureAngle;
				// A non-null snapshot makes the created annotation get a fresh Measure built from
				// its scales and precision instead of the temp one.
				PageScaleSnapshot oldPageScaleSnapshot = SetTempMeasure();
				// Saved so the scale check is made at the first clicked point.
				BBPointF pPoint = m_oPDFVerts[0].Point;
				if (makeAnnotation)
				{
					annotationMeasureAngle = Redline.Core.ActivePage.Annotations.Add(AnnotationTypeEnu.MeasureAngle, Redline.Core.TempAnnotation as AnnotationMeasureAngle) as AnnotationMeasureAngle;
					annotationMeasureAngle.Points = pPDFPoints;
					// A blank or whitespace-only subject is ignored, but a non-blank one is stored
					// untrimmed; the label below follows the same rule.
					if (_measurementCreationContext.UseSubject && !string.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim()))
					{
						annotationMeasureAngle.Subject = _measurementCreationContext.Subject;
					}
					if (_measurementCreationContext.UseLabel && !string.IsNullOrEmpty(_measurementCreationContext.Label?.Trim()))
					{
						annotationMeasureAngle.Label = _measurementCreationContext.Label;
					}
					if (oldPageScaleSnapshot != null)
					{
						Measure newMeasure = new Measure(Redline.Core.ActiveDocument);
						Measure measure = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;
						// Distance comes from the snapshot's XScale and area from its YScale;
						// units are matched from the temp measure's units against the known unit
						// lists.
						MeasureDefinition distanceMeasureDefinition = MeasureParser.MeasureDefinitionFromScale(oldPageScaleSnapshot.XScale, oldPageScaleSnapshot.Precision);
						MeasureDefinition areaMeasureDefinition = MeasureParser.MeasureDefinitionFromScale(oldPageScaleSnapshot.YScale, oldPageScaleSnapshot.Precision);
						Measure.PopulateMeasure(newMeasure, distanceMeasureDefinition, areaMeasureDefinition, MeasureUnitHelper.FindMatchingUnit(measure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits), MeasureUnitHelper.FindMatchingUnit(measure.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits), MeasureUnitHelper.FindMatchingUnit(measure.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));
						newMeasure.Rebuild();
						annotationMeasureAngle.Measure = newMeasure;
					}
					if (annotationMeasureAngle.Measure != null && !annotationMeasureAngle.Measure.HasAngleFormat)
					{
						// Default angle format whose second argument is ten to the distance
						// precision, so a precision of 2 gives 100.
						annotationMeasureAngle.Measure.SetAngleFormat(1f, (int)Math.Pow(10, annotationMeasureAngle.Measure.RawDistancePrecision));
					}
					annotationMeasureAngle.ReformatMeasure(false);
					annotationMeasureAngle.Rebuild();
					_lastCreatedAnnotation = annotationMeasureAngle;
					// Runs before the new annotation becomes active, so the ghost box is dropped
					// first.
					Reset();
					documentContext.ActiveAnnotation = annotationMeasureAngle;
					Redline.Core.DoViewRefresh(annotationMeasureAngle.Document);
					AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(annotationMeasureAngle), annotationMeasureAngle, "AddMarkupWithLineStyle");
				}
				bool pChanged = false;
				// Limits the check to the active page at the first clicked point.
				CheckScaleOnPageModel scaleChecker = ScaleCheckerFactory.CreateLimitedPages(Redline.Core.ActivePage, pPoint, true, base.InputManager);
				bool scaleChecked = await scaleChecker.CheckScale(false, false);
				pChanged = scaleChecker.WasScaleUpdated;
				// Logged both when the check fails and when it changed the scale.
				if (!scaleChecked || pChanged)
				{
					UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.UserActions, "SetScale.FromMeasuring");
				}
				// A failed check cancels the batch opened above and returns to the default
				// interaction.
				if (!scaleChecked)
				{
					BatchAnnotationManager.Cancel(currentDocument);
					base.InputManager.SetDefaultInteraction();
					return;
				}
				// When no annotation is made, this variable still holds the temp annotation from
				// the cast at the start, so a scale change re-measures that annotation with the
				// new active scale.
				if (pChanged && annotationMeasureAngle != null)
				{
					annotationMeasureAngle.Edit();
					ActiveScaleModel currentScale = Redline.Core.RevuContextModel.ActiveScaleModel;
					MeasureDefinition distanceMeasureDefinition2 = MeasureParser.MeasureDefinitionFromScale(currentScale.XScale, currentScale.Precision);
					MeasureDefinition areaMeasureDefinition2 = MeasureParser.MeasureDefinitionFromScale(currentScale.YScale, currentScale.Precision);
					Measure measure2 = new Measure(annotationMeasureAngle.Document);
					Measure measure3 = annotationMarkup.Measure;
					// Units again come from the temp annotation's Measure, so the rebuilt measure
					// keeps the units the user had chosen.
					Measure.PopulateMeasure(measure2, distanceMeasureDefinition2, areaMeasureDefinition2, MeasureUnitHelper.FindMatchingUnit(measure3.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits), MeasureUnitHelper.FindMatchingUnit(measure3.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits), MeasureUnitHelper.FindMatchingUnit(measure3.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));
					measure2.Rebuild();
					annotationMeasureAngle.Measure = measure2;
					if (!annotationMeasureAngle.Measure.HasAngleFormat)
					{
						annotationMeasureAngle.Measure.SetAngleFormat(1f, (int)Math.Pow(10, annotationMeasureAngle.Measure.RawDistancePrecision));
					}
					annotationMeasureAngle.ReformatMeasure(false);
					annotationMeasureAngle.Rebuild();
					Redline.Core.DoViewRefresh(annotationMeasureAngle.Document);
				}
				// The undo label names the annotation when one exists, otherwise it reads as a
				// page scale change; with neither creation nor change, the batch is cancelled.
				if (makeAnnotation || pChanged)
				{
					if (annotationMeasureAngle.LabelReferencesColumns)
					{
						annotationMeasureAngle.EditReformatMeasureRebuild();
					}
					BatchAnnotationManager.End(currentDocument, (annotationMeasureAngle != null) ? string.Format(CoreLoc.Translated.StrAddX, annotationMeasureAngle.DisplayText) : CoreLoc.Translated.StrSetPageScale, AnnotationImages.GetImage(annotationMeasureAngle));
				}
				else
				{
					BatchAnnotationManager.Cancel(currentDocument);
				}
			}
			catch
			{
				// Any exception inside the try only cancels the batch; since the method is async
				// void, nothing is rethrown to the caller.
				BatchAnnotationManager.Cancel(currentDocument);
			}
		}

		public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			base.Paint(pDocumentCanvas, pGraphics);
			// Only the current interaction draws the live angle, though the base paint always
			// runs.
			if (base.InputManager.CurrentInteraction != this)
			{
				return;
			}
			// Refreshes the temp measure on every paint so the live figure follows the current
			// scale.
			SetTempMeasure();
			Measure measureDefinition = (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure;
			// Needs two placed points and a measure; with two points the mouse position supplies
			// the third.
			if (m_oPDFVerts.Count > 1 && measureDefinition != null)
			{
				float pDegrees = 0f;
				List<BBPointF> vertices = new List<BBPointF>
				{
					m_oPDFVerts[0].Point,
					m_oPDFVerts[1].Point
				};
				if (m_oPDFVerts.Count == 2)
				{
					pDegrees = GraphicUtil.AngleScaled(m_oPDFVerts[0].Point, m_oPDFVerts[1].Point, PDFMousePoint, measureDefinition);
					vertices.Add(PDFMousePoint);
				}
				else
				{
					pDegrees = GraphicUtil.AngleScaled(m_oPDFVerts[0].Point, m_oPDFVerts[1].Point, m_oPDFVerts[2].Point, measureDefinition);
					vertices.Add(m_oPDFVerts[2].Point);
				}
				if (!float.IsNaN(pDegrees))
				{
					BBRectangleF bBRectangleF = GraphicUtil.FindBoundingBoxPoints(vertices);
					// Text is anchored at the centre of the three points' box, for example left
					// 10, top 20, width 40, height 60 gives (30, 50) before conversion to screen.
					BBPointF bBPointF = base.ActiveDocumentCanvas.PDFToScreen(new BBPointF(bBRectangleF.Left + bBRectangleF.Width / 2f, bBRectangleF.Top + bBRectangleF.Height / 2f));
					// Stores the drawn text area in the base field _textRect.
					_textRect = MeasurementInteractionTextRenderHelper.DrawAngleText(pGraphics, bBPointF, measureDefinition, pDegrees);
				}
			}
			// Runs on every paint, even with fewer than two points, so the data display follows
			// the interaction state.
			UpdateInteractionData();
		}

		void IAddAnnotation.BuildTempAnnotation()
		{
			bool flag = false;
			// A new temp angle annotation with a caption and a default measure is created only
			// when the check allows it; flag records that a rebuild is needed.
			if (CheckCleanTempAnnotation<AnnotationMeasureAngle>())
			{
				AnnotationMeasureAngle annotationMeasureAngle = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.MeasureAngle, null) as AnnotationMeasureAngle;
				Redline.Core.TempAnnotation = annotationMeasureAngle;
				if (annotationMeasureAngle != null)
				{
					annotationMeasureAngle.Caption = true;
					Measure measure = new Measure(Redline.Core.TempDocument);
					// Default base and target units and precision, with both scale strings "0";
					// the area and unit arguments are left null.
					Measure.PopulateMeasure(measure, new MeasureDefinition(MeasureUnitHelper.DefaultBaseUnit, MeasureUnitHelper.DefaultTargetUnit, "0", "0", MeasureUnitHelper.DefaultPrecision), null, null, null, null);
					measure.Rebuild();
					annotationMeasureAngle.Measure = measure;
					flag = true;
				}
			}
			// Subject and label from the creation context apply only when no Tool Chest item is
			// selected.
			if ((Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest).SelectedItem == null)
			{
				AnnotationMarkup annotationMarkup = Redline.Core.TempAnnotation as AnnotationMarkup;
				if (_measurementCreationContext.UseSubject && !string.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim()))
				{
					annotationMarkup.Subject = _measurementCreationContext.Subject;
				}
				if (_measurementCreationContext.UseLabel && !string.IsNullOrEmpty(_measurementCreationContext.Label?.Trim()))
				{
					annotationMarkup.Label = _measurementCreationContext.Label;
				}
				// Triggers a rebuild when either Use flag is on and either text is non-blank, even
				// if that text was not the one assigned above.
				if (_measurementCreationContext.UseSubject || _measurementCreationContext.UseLabel)
				{
					if (!string.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim()) || !string.IsNullOrEmpty(_measurementCreationContext.Label?.Trim()))
					{
						flag = true;
					}
				}
			}
			// A single rebuild covers both a new temp annotation and any changed subject or label.
			if (flag)
			{
				Redline.Core.TempAnnotation.Rebuild();
			}
		}
	}
}
