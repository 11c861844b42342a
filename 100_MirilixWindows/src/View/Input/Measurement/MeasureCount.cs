#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Utilities;
using MeasureCountStyleEnum = DradeZa.Annotations.MeasureCountStyleEnum;
using Mirilix.Framework.Support.Annotations;

#endregion

namespace Mirilix.Windows.View.Input.Measurement
{
	using Redline = Mirilix.Framework.Redline;
	/// <summary>
	/// Measure Count interaction mode.
	/// </summary>
	public class MeasureCount : AInteraction, IAddAnnotation
	{
		#region Member Variables
		private List<BBPointF> m_oPDFCenters = null;
		private AnnotationMeasureCount m_oResumeCount = null;
		private Annotation m_oCachedTempAnnotation = null;
		protected bool m_bIsToolchestPropertiesMode = false;

		protected const string KEY_ALERT_AUTO_SPLIT_BY_SPACE = "AlertAutomaticSplitCountBySpace";

		private bool _isFromToolchest = false;

		private readonly IMeasurementCreationContextModel _measurementCreationContext;
		private readonly ActiveScaleModel _activeScaleModel;

		private PageScaleSnapshot _placedScale;

		private MeasureInteractionDisplay _dataDisplay;

		#endregion

		#region Properties
		private IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();

		private BBPointF _lastScreenPoint = BBPointF.Empty;
		private BBRectangleF _lastRegion = BBRectangle.Empty;

		/// <summary>
		/// Instantiates a new instance of the Measure Count interaction.
		/// </summary>
		public MeasureCount(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IMeasurementCreationContextModel pMeasurementsModel, ActiveScaleModel pActiveScaleModel)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			_measurementCreationContext = pMeasurementsModel;
			_activeScaleModel = pActiveScaleModel;
			m_oPDFCenters = new List<BBPointF>();
			m_oResumeCount = null;
			m_oCachedTempAnnotation = null;
			m_bIsToolchestPropertiesMode = false;
			_dataDisplay = new MeasureInteractionDisplay(MeasurementDisplayType.Count);
		}

		private MeasureDefinition GetXMeasureDefinition()
		{
			return MeasureParser.MeasureDefinitionFromScale(_activeScaleModel?.XScale ?? DefaultPresetScales.DefaultScale,
				_activeScaleModel?.Precision ?? MeasureUnitHelper.DefaultPrecision);
		}

		private MeasureDefinition GetYMeasureDefinition()
		{
			if (_activeScaleModel?.YScale == null)
				return null;
			return MeasureParser.MeasureDefinitionFromScale(_activeScaleModel.YScale,
				_activeScaleModel.Precision ?? MeasureUnitHelper.DefaultPrecision);
		}

		private void UpdateTempAnnotationMeasure()
		{
			var tempMeasure = (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure;
			if (tempMeasure != null)
			{
				var xMeasureDefinition = GetXMeasureDefinition();
				var yMeasureDefinition = GetYMeasureDefinition();
				var distanceUnit = MeasureUnitHelper.FindMatchingUnit(tempMeasure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits);
				var areaUnit = MeasureUnitHelper.FindMatchingUnit(tempMeasure?.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits) ?? MeasureUnitHelper.DefaultAreaUnit;
				var volumeUnit = MeasureUnitHelper.FindMatchingUnit(tempMeasure?.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits) ?? MeasureUnitHelper.DefaultVolumeUnit;
				Measure.PopulateMeasure(tempMeasure, xMeasureDefinition, yMeasureDefinition, distanceUnit, areaUnit, volumeUnit);
				tempMeasure.Rebuild();
				Redline.Core.TempAnnotation.Rebuild();
			}
		}

		private void OnActiveScaleModelChanged(Object sender, PropertyChangedEventArgs e)
		{
			UpdateTempAnnotationMeasure();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Validate the security conditions for the mode.
		/// </summary>
		/// <param name="pDocSecurityFlags">The security flags to check.</param>
		/// <returns>If the security conditions are met.</returns>
		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			return (true); //No Security check.
		}

		/// <summary>
		/// Initialize the mode. Called when a new tool is selected.
		/// </summary>
		public override void Init()
		{
			// The listener is attached once per Init, replacing any earlier one, and detached when
			// leaving for another mode, which keeps the preview measure following scale changes.
			_activeScaleModel.PropertyChanged -= OnActiveScaleModelChanged;
			_activeScaleModel.PropertyChanged += OnActiveScaleModelChanged;
			_dataDisplay.Init(ActiveDocumentCanvas, InputManager);
			base.Init();
		}


		/// <summary>
		/// Called when the cancel gesture has been made.
		/// </summary>
		public override void Restore()
		{
			base.Restore();
			_dataDisplay.Init(ActiveDocumentCanvas, InputManager);
		}

		/// <summary>
		/// Called before the a view is about to switch. Performs any pre processing.
		/// </summary>
		/// <param name="pDocumentView">The view that is about to be switched to.</param>
		public override void OnBeforeViewSwitch(DocumentView pDocumentView)
		{
			base.OnBeforeViewSwitch(pDocumentView);
			Redline.Core.DoViewRefresh(pDocumentView);
		}

		/// <summary>
		/// Called after the view changes. Performs any post processing.
		/// </summary>
		/// <param name="pDocumentView">The view that was switched to.</param>
		public override void OnViewSwitch(DocumentView pDocumentView)
		{
			base.OnViewSwitch(pDocumentView);
			_dataDisplay.OnViewSwitch(pDocumentView);
			Redline.Core.DoViewRefresh(pDocumentView);
		}


		/// <summary>
		/// Set count to resume.
		/// </summary>
		public AnnotationMeasureCount ResumeCount
		{
			set
			{
				m_oResumeCount = value;
				if (m_oResumeCount != null)
				{
					_measurementCreationContext.Subject = m_oResumeCount.Subject;
					_measurementCreationContext.Label = m_oResumeCount.Label;
					m_oCachedTempAnnotation = ResumeCount;
				}
			}
			get { return m_oResumeCount; }
		}

		/// <summary>
		/// Gets whether annotation selection is allowed.
		/// </summary>
		public override bool AllowAnnotationSelection => false;

		/// <summary>
		/// True if the interaction should draw viewports in buffer
		/// </summary>
		public override bool DrawViewportsInDrawBuffer => _measurementCreationContext.HighlightViewports;

		/// <summary>
		/// Gets the cursor for the interaction.
		/// </summary>
		public override Cursor Cursor => CursorManager.Measure;

		/// <summary>
		/// Called before an interaction mode switch occurs.
		/// </summary>
		/// <param name="pNewMode">The new mode.</param>
		/// <param name="pPush">True if the mode is being pushed.</param>
		public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
		{
			// Switching back to this same count mode finishes the pending count and starts fresh.
			// Any other mode unhooks the scale listener that Init added.
			if (pNewMode.Key == "Measure.Count")
			{
				Reset();
				Redline.Core.ActiveDocumentCanvas.Refresh();
			}
			else
			{
				_activeScaleModel.PropertyChanged -= OnActiveScaleModelChanged;
			}
			if (!ReferenceEquals(pNewMode, this))
			{
				_dataDisplay.Reset();
			}
			if ((InputManager.CurrentInteraction.Key == "Measure.Count") && (this.m_oPDFCenters.Count > 0))
			{
				((IRefreshView)Redline.Core).DoViewRefresh(Redline.Core.ActiveDocument, Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.Annotations);
			}
		}

		/// <summary>
		/// Reset data.
		/// </summary>
		public override void Reset()
		{
			//Create count if segments are pending.
			if ((this.m_oPDFCenters.Count > 0) && _measurementCreationContext.MakeAnnotation)
			{
				this.CreateCount();
				((IRefreshView)Redline.Core).DoViewRefresh(Redline.Core.ActiveDocument, Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.Annotations);
			}

			m_oResumeCount = null;
			m_oCachedTempAnnotation = null;

			m_oPDFCenters.Clear();
			_lastScreenPoint = BBPointF.Empty;
			_lastRegion = BBRectangleF.Empty;
			_isFromToolchest = false;
			_placedScale = null;

			base.Reset();
		}

		/// <summary>
		/// Called before the active page is changed.
		/// </summary>
		/// <param name="pDocumentContext">The active context.</param>
		public override void OnBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
		{
			// Cache so we don't clear it by restoring.
			var temp = this.m_oCachedTempAnnotation;
			this.Reset();
			this.m_oCachedTempAnnotation = temp; // Put us back on the correct page.
		}

		/// <summary>
		/// Called before the active document context is changed. To be used when the context picture is the same.
		/// </summary>
		/// <param name="pDocumentContextOld"></param>
		/// <param name="pDocumentContextNew"></param>
		public override void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld, DocumentContext pDocumentContextNew)
		{
			// Cache so we don't clear it by restoring.
			var temp = this.m_oCachedTempAnnotation;
			this.Reset();
			this.m_oCachedTempAnnotation = temp; // Put us back on the correct page.
		}

		/// <summary>
		/// Create the count, including polylines.
		/// </summary>
		public List<Annotation> CreateCount()
		{
			var oContext = this.ActiveDocumentCanvas.DocumentContext;
			if (oContext == null) return new List<Annotation>();

			var oDocument = oContext.Document;
			var oDestPage = oContext.ActivePage;
			AnnotationMeasureCount oCount = null;

			var sSubject = "";
			var bspacedCounts = false;
			var processedList = new List<Annotation>();

			try
			{
				this.BatchAnnotationManager.Begin(oDocument, "", oContext.GetPagePosition());

				if (this.m_oResumeCount != null)
				{
					processedList.Add(this.m_oResumeCount);
					var groupChildren =
						m_oResumeCount.GetGroupChildren();
					if (groupChildren != null
                        && groupChildren.Count > 0)
					{
                        foreach (var child in groupChildren)
                        {
                            processedList.Add(child);
                        }
					}
				}

				string statDataString = null;
				var chosenStyle = MeasureCountStyleEnum.Checkmark;
				if (this.m_oResumeCount != null)
				{
					// Resuming a count, so get the style settings from the annotation.
					statDataString = this.m_oResumeCount.GetData(true, false);
					chosenStyle = this.m_oResumeCount.CountStyle;
				}
				else if (m_oCachedTempAnnotation is AnnotationMeasureCount)
				{
					// Don't add the default measurements if it's coming from the tool chest.
					bspacedCounts = m_bIsToolchestPropertiesMode;
					statDataString = this.m_oCachedTempAnnotation.GetData(true, false);
					chosenStyle = (this.m_oCachedTempAnnotation as AnnotationMeasureCount).CountStyle;
				}

				// Create counts.
				foreach (var center in m_oPDFCenters)
				{
					// statDataString is only set when resuming or when the cached temp annotation
					// is a count. Without either, every center is skipped and no count is created.
					if (statDataString != null)
					{
						// Create the new Count.
						var oLastAnnotation = oDestPage.Annotations.Add(AnnotationTypeEnu.MeasureCount) as AnnotationMeasureCount;
						oLastAnnotation.SetData(statDataString, false, false);

						// Set the count style.
						if (chosenStyle == MeasureCountStyleEnum.Custom)
						{
							oLastAnnotation.StampCenter = center;
						}
						else
						{
							oLastAnnotation.Center = center;
						}

						// Set the Measurements.
						if (!bspacedCounts)
						{
							// Adjust Resume Data
							this.SetMeasurements(oLastAnnotation);
						}

						// Rebuild and reformat
						oLastAnnotation.ReformatMeasure(false, false);
						oLastAnnotation.Rebuild();

						processedList.Add(oLastAnnotation);
					} // Create new count.
				} // For each center.

				var listsToGroup = new List<List<Annotation>>();

				// processedList holds the resumed count and its group children first, then one new
				// annotation per clicked center. Index 0 is the resumed count when resuming,
				// otherwise the first new count. If nothing was resumed and statDataString stayed
				// null, no annotation was added and this indexing throws; the finally block still
				// ends the batch.
				oCount = processedList[0] as AnnotationMeasureCount;
				sSubject = oCount.Subject;

				// Splitting by space gives one group per distinct Space value, including the
				// resumed count's own children. For example, five markers over two spaces give two
				// groups, with NumCounts 3 and 2, instead of a single group of 5.
				if (APreferences.Keg.SplitCountBySpace)
				{
					// Group by original space
					listsToGroup =
						processedList.GroupBy(o => (o as AnnotationMeasureCount).Space)
							.Select(g => g.ToList())
							.ToList();
				}
				else
				{
					listsToGroup.Add(processedList);
				}

				foreach (var group in listsToGroup)
				{
					// Grouping has to happen before the parent is read, because group[0] becomes
					// the parent whose GetGroupChildren is iterated below.
					Annotation.GroupAnnotations(group);

					//get parent count
					oCount = group[0] as AnnotationMeasureCount;
					if (oCount != null)
					{
						oCount.Edit();
						// PreviousSpace records the space at the time of grouping, so a later
						// change of Space can be compared against it.
						oCount.PreviousSpace = oCount.Space;
						oCount.NumCounts = group.Count;
						// Without a caption, the visible contents show the total for the group,
						// and every child carries the same number so each marker reads the same.
						if (oCount.Caption == false)
						{
							oCount.Contents = group.Count.ToString();
						}
						oCount.Rebuild();

						foreach (var uAnnot in oCount.GetGroupChildren())
						{
							var oTmpCount = uAnnot as AnnotationMeasureCount;
							if (oTmpCount != null)
							{
								oTmpCount.Edit();
								oTmpCount.NumCounts = group.Count;
								if (oTmpCount.Caption == false)
								{
									oTmpCount.Contents = group.Count.ToString();
								}
								// Children inherit the parent's subject and label so the whole
								// group lists as one count.
								oTmpCount.Subject = oCount.Subject;
								oTmpCount.Label = oCount.Label;
								oTmpCount.PreviousSpace = uAnnot.Space;
								oTmpCount.Rebuild();
							}
						}
					}
				}

				// Only fresh, non-custom counts become the dynamic default. A resumed count would
				// otherwise overwrite the default with an existing annotation's settings.
				if (Revu.Application.DynamicDefault && chosenStyle != MeasureCountStyleEnum.Custom && ResumeCount == null)
				{
					Revu.Application.DefaultsManager.SetDefaultAnnotation(oCount);
				}

				// oCount here is the parent of the last group processed, so when the count is
				// split by space, analytics describe only that group.
				CreateCountLogAnalytics(oCount, m_oResumeCount != null);
			}
			finally
			{
				// The cleanup runs even if creation throws. It clears the pending centers so the
				// same markers are never created twice, and it always closes the batch opened by
				// Begin.
				this.m_oResumeCount = null;
				this.m_oCachedTempAnnotation = null;
				this.m_oPDFCenters.Clear();

				// The undo entry is named after the subject captured from processedList[0]. That
				// subject is empty if failure came before it was read.
				this.BatchAnnotationManager.End(oDocument, string.Format(CoreLoc.Translated.StrAddX,
					sSubject),
					AnnotationImages.GetImage(oCount));
				Redline.Core.RebuildMarkupList();
			}

			return processedList;
		}

		private enum MeasureDataDisplayCase
		{
			DefaultNull,
			Select,
			Unrecognized
		}

		private MeasureDataDisplayCase DetermineMeasureDataInteractionState()
		{
			// The total shown is the resumed count's existing markers plus the clicks still
			// pending. For example, resuming 4 and clicking 2 shows 6.
			var numCounts = +(m_oResumeCount?.NumCounts ?? 0) + m_oPDFCenters.Count;
			if (numCounts > 0) return MeasureDataDisplayCase.Select;

			return MeasureDataDisplayCase.DefaultNull;
		}

		private void UpdateInteractionData()
		{
			var activeCase = DetermineMeasureDataInteractionState();

			switch (activeCase)
			{
				case MeasureDataDisplayCase.DefaultNull:
					_dataDisplay.UpdateData(new[] {""});
					break;
				case MeasureDataDisplayCase.Select:
					var anumCounts = m_oResumeCount?.NumCounts ?? 0;
					_dataDisplay.UpdateData(new[] {(anumCounts +m_oPDFCenters.Count).ToString()});
					break;
				default:
					_dataDisplay.UpdateData(new [] {""});
					break;
			}
		}


		private void CreateCountLogAnalytics(AnnotationMeasureCount pMeasureCount, bool pIsResumingCount)
		{
			// Count Created/Resumed
			if (pIsResumingCount)
			{
				Analytics.EventTrack(AnalyticsCategory.Measure,
					pMeasureCount.CountStyle == MeasureCountStyleEnum.Custom ? "CustomCountResumed" : "CountResumed");
			}
			else
			{
				Analytics.EventTrack(AnalyticsCategory.Measure,
					pMeasureCount.CountStyle == MeasureCountStyleEnum.Custom ? "CustomCountCreated" : "CountCreated");

				// Show Caption
				if (pMeasureCount.Caption)
				{
					Analytics.EventTrack(AnalyticsCategory.Measure, "ShowCaptionApplied");
				}

				// Depth
				if (pMeasureCount.Depth > 0f)
				{
					// A depth of exactly 8 on a non-custom count is not reported, so only a value
					// other than that one is tracked. The 0.01 tolerance absorbs float rounding.
					if (pMeasureCount.CountStyle == MeasureCountStyleEnum.Custom || Math.Abs(pMeasureCount.Depth - 8) > 0.01f)
					{
						Analytics.EventTrack(AnalyticsCategory.Measure, "DepthValueApplied");
					}
				}

				// Width
				if (pMeasureCount.Width > 0f)
				{
					Analytics.EventTrack(AnalyticsCategory.Measure, "WidthValueApplied");
				}

				// Height
				if (pMeasureCount.Height > 0f)
				{
					Analytics.EventTrack(AnalyticsCategory.Measure, "HeightValueApplied");
				}
			}

			// Crosses viewport
			if (!IsWithinSingleViewport(pMeasureCount))
			{
				_analytics.EventTrack(AnalyticsCategory.Measure, "SpansOutsideViewport");
			}
		}

		/// <summary>
		/// The center of the parent and of each child is mapped to the viewport under it. The
		/// method returns false as soon as two distinct viewports are seen, and a group with no
		/// children is always within one viewport.
		/// </summary>
		private bool IsWithinSingleViewport(AnnotationMeasureCount annotation)
		{
			var viewports = new HashSet<ViewPort>();
			var viewport = Redline.Core.ActivePage.ViewPortAtPoint(annotation.Center);
			if (!viewports.Contains(viewport))
			{
				viewports.Add(viewport);
			}

			var childCounts =
				((AnnotationMarkup)annotation).GetGroupChildren()
					.Where(x => (x is AnnotationMeasureCount))
					.Cast<AnnotationMeasureCount>();
			foreach (var childCount in childCounts)
			{
				viewport = Redline.Core.ActivePage.ViewPortAtPoint(childCount.Center);
				if (!viewports.Contains(viewport))
				{
					viewports.Add(viewport);
				}

				if (viewports.Count > 1)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Called on a key down event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		/// <returns>Return if the key down has been handled.</returns>
		public override bool KeyDown(KeyEventArgs e)
		{
			// Return finishes the count by way of Reset, which creates the pending markers. The
			// cached temp annotation is put back afterward so the next markers keep the same
			// style, since Reset clears it.
			if ((e.KeyData == Keys.Return) && (this.m_oPDFCenters.Count != 0))
			{
				var cachedTemp = m_oCachedTempAnnotation;
				try
				{
					this.Reset();
					((IRefreshView)Redline.Core).DoViewRefresh(Redline.Core.ActiveDocument, Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.Annotations);
				}
				finally
				{
					m_oCachedTempAnnotation = cachedTemp;
				}
				return true;
			}

			// Backspace is consumed even when nothing is pending, so it never reaches the base
			// handler.
			if (e.KeyData == Keys.Back)
			{
				if (m_oPDFCenters.Count > 0)
				{
					m_oPDFCenters.RemoveAt(m_oPDFCenters.Count - 1);
					ActiveDocumentCanvas.Invalidate();
				}
				return true;
			}

			return base.KeyDown(e);
		}

		/// <summary>
		/// Intercept the Undo key. Return True to stop AppHost's Undo code.
		/// </summary>
		public override bool InterceptUndo()
		{
			// Only pending clicks are undone here. Returning false hands undo back to the
			// application, for example once every marker has been removed.
			if (this.m_oPDFCenters.Count > 0)
			{
				m_oPDFCenters.RemoveAt(m_oPDFCenters.Count - 1);
				ActiveDocumentCanvas.Invalidate();
				return (true);
			}

			return (false);
		}

		/// <summary>
		/// Intercept undo redo.
		/// </summary>
		public override bool InterceptsUndoRedo
		{
			get { return (true); }
		}

		/// <summary>
		/// Return whether undo is possible and what to show.
		/// </summary>
		public override UndoRedoRetVal CanUndo
		{
			get
			{
				return (UndoRedoRetVal.Yes);
			}
		}

		/// <summary>
		/// Return whether redo is possible and what to show.
		/// </summary>
		public override UndoRedoRetVal CanRedo
		{
			get
			{
				return (UndoRedoRetVal.Default);
			}
		}

		/// <summary>
		/// Called when the mouse leaves the view.
		/// </summary>
		/// <param name="pControl">The view control.</param>
		public override void OnMouseLeave(Control pControl)
		{
			_lastScreenPoint = BBPointF.Empty;
			this.ActiveDocumentCanvas.Invalidate(BBRectangle.Round(_lastRegion).ToGDI());
			_lastRegion = BBRectangleF.Empty;
			base.OnMouseLeave(pControl);
		}

		/// <summary>
		/// Called on the mouse move.
		/// </summary>
		/// <param name="pDocumentCanvas">The document canvas.</param>
		/// <param name="e">The mouse event arguments.</param>
		/// <param name="pAnnotation">The selected annotation If any in the PDF coordinate system.</param>
		public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			_lastScreenPoint = e.Location.ToBB();

			// Only update a specific smaller portion.
			var oldRegion = _lastRegion;

			var screen = pDocumentCanvas.ScreenToPDF(e.Location.ToBB());

			// The cached temp annotation must already be a count here, because the cast is
			// dereferenced without a null check.
			if ((this.m_oCachedTempAnnotation as AnnotationMeasureCount).CountStyle != MeasureCountStyleEnum.Custom)
			{
				var screenBounds = GraphicUtil.FindBoundingBoxPoints(this.BuildPoints(screen));
				_lastRegion = pDocumentCanvas.PDFToScreen(screenBounds);
			}
			else
			{
				// Find the bounds of this temp annotation.
				var count = ((this.m_oCachedTempAnnotation) as AnnotationMeasureCount);

				var screenBounds = new BBRectangleF(
					screen.X - count.Rect.Width / 2.0f,
					screen.Y - count.Rect.Height / 2.0f,
					count.Rect.Width,
					count.Rect.Height);

				_lastRegion = pDocumentCanvas.PDFToScreen(screenBounds);
			}

			// The region is inflated by 2 pixels, and the union with the previous region is
			// redrawn, so the old preview is erased along with the antialiased edges of the new
			// one.
			_lastRegion.Inflate(2, 2);

			var bounds = BBRectangleF.Union(oldRegion, _lastRegion);
			pDocumentCanvas.Invalidate(BBRectangle.Round(bounds).ToGDI());
			base.MouseMove(pDocumentCanvas, e, pAnnotation);
		}

		/// <summary>
		/// Called on the mouse down event.
		/// </summary>
		/// <param name="e">The mouse event.</param>
		/// <param name="pAnnotation">The selected annotation If any in the PDF coordinate system.</param>
		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			var oCanvas = this.ActiveDocumentCanvas;
			var oDocument = oCanvas.DocumentContext.Document;

			var pdfPoint = oCanvas.ScreenToPDF(e.Location.ToBB());

			m_oPDFCenters.Add(pdfPoint);

			var measurementCreationContext = Redline.Core.RevuContextModel;
			var newMeasure = new Measure(Redline.Core.TempDocument);
			var sourceMeasure = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;

			// The scale is taken from the first placed marker, not the latest one, so the whole
			// count measures with one scale. When no scale is found at that point, the default 1:1
			// preset is used.
			_placedScale = measurementCreationContext.ActiveScaleModel.FindScaleAt(measurementCreationContext.ActiveDocumentContextModel.ActivePageModel, m_oPDFCenters[0])
				?? new PageScaleSnapshot(DefaultPresetScales.DefaultScale, null, MeasureUnitHelper.DefaultPrecision);

			// On the first click of a tool chest count, a new temp annotation is cloned from the
			// current one. It carries the clicked point and replaces the temp annotation. The
			// cache is only updated if it was already set.
			if (_isFromToolchest && (this.m_oPDFCenters.Count == 1))
			{
				var justInCaseTemp = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.MeasureCount, Redline.Core.TempAnnotation) as AnnotationMeasureCount;
				justInCaseTemp?.Points.Add(new PolyPointItem(pdfPoint));

				Redline.Core.TempAnnotation = justInCaseTemp;
				if (m_oCachedTempAnnotation != null)
				{
					m_oCachedTempAnnotation = Redline.Core.TempAnnotation;
				}
			}

			// some unit manipulation
			var xDefinition = MeasureParser.MeasureDefinitionFromScale(_placedScale.XScale, _placedScale.Precision);
			var yDefinition = MeasureParser.MeasureDefinitionFromScale(_placedScale.YScale, _placedScale.Precision);

			// When the source measure's units are not recognized, the area and volume units fall
			// back to the defaults. The distance unit has no fallback.
			var distanceUnit = MeasureUnitHelper.FindMatchingUnit(sourceMeasure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits);
			var areaUnit = MeasureUnitHelper.FindMatchingUnit(sourceMeasure?.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits) ?? MeasureUnitHelper.DefaultAreaUnit;
			var volumeUnit = MeasureUnitHelper.FindMatchingUnit(sourceMeasure?.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits) ?? MeasureUnitHelper.DefaultVolumeUnit;

			Measure.PopulateMeasure(newMeasure, xDefinition, yDefinition, distanceUnit, areaUnit, volumeUnit);
			newMeasure.Rebuild();

			(Redline.Core.TempAnnotation as AnnotationMarkup).Measure = newMeasure;

			(Redline.Core.TempAnnotation as AnnotationMarkup)?.ReformatMeasure(false, false);
			Redline.Core.TempAnnotation.Rebuild();

			// This check comes after the temp measure update, so a missing active page still
			// leaves the click recorded and the measure rebuilt.
			if (this.ActiveDocumentCanvas.DocumentContext.ActivePage == null)
			{
				return;
			}

			// Update data
			if ((this.m_oCachedTempAnnotation as AnnotationMeasureCount).CountStyle == MeasureCountStyleEnum.Custom)
			{
				if (ResumeCount == null)
				{
					var toolChest = Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;
					if (toolChest == null)
					{
						return;
					}
					var selected = toolChest.SelectedItem;
					if (selected != null)
					{
						// This is a stamp from the toolchest, so get the list of custom stamps.
						var customs = toolChest.SelectedItem.CopyItem.CopyItemItems[0].getData();
					}
					else
					{
						// Interaction mode, but not resume count.
						this.m_oCachedTempAnnotation = Redline.Core.TempAnnotation;
						Redline.Core.TempAnnotation.GetData();
					}
				}
				else
				{
					// Resuming count.
					this.m_oCachedTempAnnotation.GetData();
				}
			}
			else
			{
				((IRefreshView)Redline.Core).DoViewRefresh(oCanvas.DocumentContext.Document, Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.Annotations);
			}

			UpdateInteractionData();
		}

		/// <summary>
		/// Called to paint the mode.
		/// </summary>
		/// <param name="pDocumentCanvas">The document canvas.</param>
		/// <param name="pGraphics">The PDF graphics.</param>
		public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			if (pDocumentCanvas == null || pGraphics == null)
				return;

			// The list is copied so that adding the hover preview point never changes the stored
			// centers.
			var uCenters = new List<BBPointF>(m_oPDFCenters);

			// Check the last point and see whether it's in the current page.
			if (_lastScreenPoint != BBPointF.Empty)
			{
				uCenters.Add(pDocumentCanvas.ScreenToPDF(_lastScreenPoint));
			}

			foreach (var center in uCenters)
			{
				var count = (this.m_oCachedTempAnnotation as AnnotationMeasureCount);
				if (count == null || count.CountStyle != MeasureCountStyleEnum.Custom)
				{
					var points = this.BuildPoints(center);
					for (var i = 0; i < points.Count; i++)
					{
						points[i] = pDocumentCanvas.PDFToScreen(points[i]);
					}

					var oPath = pGraphics.CreateGraphicsPath();
					oPath.AddLines(points.ToArray());

					// Use BBColor.Red if m_oCachedTempAnnotation is null.
					var rgbColor = BBColor.Red;
					var opacity = 1.0f;
					if (this.m_oResumeCount != null)
					{
						rgbColor = this.m_oResumeCount.Color;
						opacity = this.m_oResumeCount.Opacity;
					}
					else if (count != null)
					{
						rgbColor = count.Color;
						opacity = count.Opacity;
					}

					var uBrush = pGraphics.CreateBrush(BBColor.FromArgb((int)(255 * opacity), rgbColor));
					pGraphics.FillPath(uBrush, oPath);
					uBrush.Dispose();
					oPath.Dispose();
				}
				else
				{
					// The vertical base scale multiplied by the zoom gives screen units per PDF
					// unit. The Y axis is negated below because PDF Y points up.
					var scale = Redline.BaseScaleY * Redline.Core.ActiveDocumentContext.Scale;
					var pageRotation = Redline.Core.ActiveDocumentContext.ActivePageRotation % 360;

					var countRect = (this.m_oCachedTempAnnotation as AnnotationMeasureCount).Rect;

					var loc = count.Location;
					var transform = pGraphics.Transform;
					var relative = center - loc;
					var centeringCorrection = new BBPointF(relative.X - countRect.Width / 2.0f, relative.Y - countRect.Height / 2.0f);

					// For rotated pages, the origin moves to the corner of the stamp that now lies
					// at the top left, and the width and height swap in the centering offset. For
					// example, at 90 degrees X is shifted by Height/2. An origin with a zero
					// coordinate is left unshifted.
					if (pageRotation > 0)
					{
						// Apply rotation to the graphics transform
						switch (pageRotation)
						{
							case 90:
								{
									if (loc.X != 0 && loc.Y != 0)
									{
										loc = new BBPointF(count.Location.X + countRect.Height, count.Location.Y);
									}
									relative = center - loc;
									centeringCorrection = new BBPointF(relative.X + countRect.Height / 2.0f, relative.Y - countRect.Width / 2.0f);
									break;
								}
							case 180:
								{
									if (loc.X != 0 && loc.Y != 0)
									{
										loc = new BBPointF(loc.X + countRect.Width, loc.Y + countRect.Height);
									}
									relative = center - loc;
									centeringCorrection = new BBPointF(relative.X + countRect.Width / 2.0f, relative.Y + countRect.Height / 2.0f);
									break;
								}
							case 270:
								{
									if (loc.X != 0 && loc.Y != 0)
									{
										loc = new BBPointF(count.Location.X, count.Location.Y + countRect.Width);
									}
									relative = center - loc;
									centeringCorrection = new BBPointF(relative.X - countRect.Height / 2.0f, relative.Y + countRect.Width / 2.0f);
									break;
								}
						}
					}
					var adjusted = pDocumentCanvas.PDFToScreen(centeringCorrection);
					pGraphics.TranslateTransform(adjusted.X, adjusted.Y);
					pGraphics.ScaleTransform(scale, -scale);

					//Undo the page rotation, so the resumed count doesn't appear upside-down. Bug#4844
					if(ResumeCount != null) pGraphics.RotateTransform(-1 * pageRotation);

					// The scale will be applied beyond the transform for the buffer cache, so we need to unscale this.
					var tempRequest = new Mirilix.Core.Application.Rendering.RenderServices.AnnotationRenderServiceRequest()
                                        {
                                            RequestType = Mirilix.Core.Application.Rendering.RenderRequestType.Markups,
                                            Annotation = (this.m_oCachedTempAnnotation as AnnotationMeasureCount),
                                            Graphics = pGraphics,
                                            Scale = scale,
                                            BaseScale = Redline.BaseScaleX
                                        };
					Revu.Application.RenderService.ProcessAnnotationRenderRequestImmediately(tempRequest);
					// The saved transform is restored so the next marker and later painting are
					// not drawn under the translation, scale and rotation applied here.
					pGraphics.Transform = transform;
				}
			}

			UpdateInteractionData();
		}

		private List<BBPointF> BuildPoints(BBPointF pCenter)
		{
			var scale = 1.0f;
			var destCountStyle = default(MeasureCountStyleEnum);

			var oCount = this.m_oCachedTempAnnotation as AnnotationMeasureCount;
			if (oCount != null)
			{
				// When there is no cached count, the scale is 1 and the enum default style is
				// used.
				scale = oCount.Scale;
				destCountStyle = oCount.CountStyle;
			}

			// Use m_oCachedTempAnnotation for shape. But have to pass in tempDocument for spaces to be the right size.
			return AnnotationMeasureCount.BuildPoints(destCountStyle, pCenter, scale, (short)Redline.Core.ActivePage.Rotate, null);
		}

		/// <summary>
		/// Build the temp annotation.
		/// </summary>
		public void BuildTempAnnotation()
		{
			// If just starting.
			if (this.CheckCleanTempAnnotation<AnnotationMeasureCount>())
			{
				// Create temp annotation to be used across all temp javascript points.
				var newCount = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.MeasureCount, null) as AnnotationMeasureCount;

				//default scale 1:1
				var uMeasure = new Measure(Redline.Core.TempDocument);
				// A new temp count starts with a 1:1 default measure. The real scale is applied
				// once a point is placed.
				var defaultDefinition = MeasureParser.MeasureDefinitionFromScale(DefaultPresetScales.DefaultScale,
					MeasureUnitHelper.DefaultPrecision);
				Measure.PopulateMeasure(uMeasure, defaultDefinition, null, null, MeasureUnitHelper.DefaultAreaUnit, MeasureUnitHelper.DefaultVolumeUnit);
				uMeasure.Rebuild();

				newCount.Measure = uMeasure;
				// The depth unit follows the active X scale's first target unit, with the default
				// target unit used when no scale is active.
				var distance = Redline.Core.RevuContextModel?.ActiveScaleModel?.XScale?.TargetUnit?.FirstMeasureUnit ?? MeasureUnitHelper.DefaultTargetUnit.FirstMeasureUnit;

				newCount.DepthUnit = newCount.Measure.CreateNumberFormatChain(distance.Conversion, distance.Unit, MeasureUnitHelper.DefaultPrecision.PrecisionDecimalAlternate);
				Redline.Core.TempAnnotation = newCount;

				newCount.SetSubject();
				newCount.ShowLabel = true;

				newCount.ReformatMeasure(false, false);
			}

			var toolChest = Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;
			var isToolChestSelection = toolChest.SelectedItem != null;
			// Subject and label from the creation context are applied only outside tool chest
			// selections and only when they are non-blank. Tool chest items keep their own values.
			if (!isToolChestSelection)
			{
				var tempAnnotationMarkup = Redline.Core.TempAnnotation as AnnotationMarkup;
				if (_measurementCreationContext.UseSubject && (!String.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim())))
				{
					tempAnnotationMarkup.Subject = _measurementCreationContext.Subject;
				}

				if (_measurementCreationContext.UseLabel && (!String.IsNullOrEmpty(_measurementCreationContext.Label?.Trim())))
				{
					tempAnnotationMarkup.Label = _measurementCreationContext.Label;
				}
			}
			else
			{
				this._isFromToolchest = true;
			}

			m_oCachedTempAnnotation = Redline.Core.TempAnnotation;

			m_oCachedTempAnnotation.ReformatMeasure(false,false);

			m_oCachedTempAnnotation.Rebuild();
		}

		/// <summary>
		/// Determines whether the current adding item should be shown in the property manager.
		/// </summary>
		public bool ShowTempAnnotationInProperties
		{
			get
			{
				return true;
			}
		}

		private void SetMeasurements(AnnotationMeasureCount pCount)
		{
			Measure measure = null;
			// The measure is copied from the resumed count first, then from the cached temp
			// annotation, then from the count itself. Each count gets its own Measure instance, so
			// a later edit never alters a shared one.
			if (this.m_oResumeCount != null)
			{
				measure = this.m_oResumeCount.Measure;
			}
			else if (this.m_oCachedTempAnnotation != null)
			{
				measure = (this.m_oCachedTempAnnotation as AnnotationMarkup).Measure;
			}
			else // Just in case for updating height and width.
			{
				measure = pCount.Measure;
			}

			pCount.Measure = new Measure(pCount.Document, measure);
			// NumCounts here is only the number of new centers. The group total is set afterward
			// in CreateCount.
			pCount.NumCounts = m_oPDFCenters.Count;

			// Set width and height
			var width = (this.m_oCachedTempAnnotation as AnnotationMeasureCount).Width;
			var height = (this.m_oCachedTempAnnotation as AnnotationMeasureCount).Height;
			pCount.Width = width;
			pCount.Height = height;
		}
		#endregion
	}
}
