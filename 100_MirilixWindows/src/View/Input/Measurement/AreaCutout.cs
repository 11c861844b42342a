/*
 * Lets the user draw a polygon or rectangle inside an existing area measurement and add it to that
 * measurement as a cutout. While no shape is being drawn, mouse movement picks the eligible area
 * annotation under the cursor, and its outline and existing cutouts are cached as paths for
 * painting and crossing tests. A left click on a valid point starts the base class's shape
 * drawing, and BeginGettingLine fixes the target. SelectPolygon receives the finished shape,
 * checks the scale and writes the cutout inside an annotation batch. Every paint also refreshes a
 * live readout of lengths, angles, areas or volumes, chosen by whether the user is hovering or
 * drawing and by the target's measure intent.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies.HitTesters;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Types.Core.Measurements;
using Mirilix.Core.Localization;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Framework.View.Input.Select;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa.Dependencies;

namespace Mirilix.Windows.View.Input.Measurement
{
    using Redline = Mirilix.Framework.Redline;
    using RefreshFlags = Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags;

    /// <summary>
    /// The base class handles the placing of vertices or rectangle corners. This subclass limits
    /// where a shape may start and which points are accepted, and it turns the completed shape into
    /// a cutout of m_oAnnArea.
    /// </summary>
    public class AreaCutout : SelectPolyOrRectangle
	{
        /// <summary>
        /// Chooses the readout layout. The Potential cases mean a target is under the cursor but no
        /// shape is being drawn on it yet. The Mid cases mean a shape is being drawn, split by area
        /// or volume intent and by polygon or rectangle input.
        /// </summary>
        private enum MeasureDataDisplayCase
        {
            DefaultNull,
            PotentialAreaHover,
            PotentialVolumeHover,
            MidAreaRectangleSelection,
            MidAreaPolygonSelection,
            MidVolumeRectangleSelection,
            MidVolumePolygonSelection,
            Unrecognized
        }

        /// <summary>
        /// Set only by BeginGettingLine once a target is found and cleared by Reset. While it is
        /// true, MouseMove stops re-picking the target, so the area being cut cannot change while
        /// the shape is drawn.
        /// </summary>
        private bool m_bInProgress;

        /// <summary>
        /// The area annotation under the cursor or being cut, or null when there is none. Painting,
        /// crossing tests, point validation and the readout all read it.
        /// </summary>
        private AnnotationMeasureArea m_oAnnArea;

        /// <summary>
        /// Per annotation, a list of paths in which index 0 is the outline and each later entry is
        /// one existing cutout, all passed through ThroughTheAAMatrix. Reset empties it, so paths
        /// are rebuilt from the annotation's current geometry after a cutout is added.
        /// </summary>
        private Dictionary<AnnotationMeasureArea, List<List<PolyPointItem>>> m_oPointCache;

        private readonly IMeasurementCreationContextModel _measurementCreationContext;

        private MeasureInteractionDisplay _dataDisplay;

        /// <summary>
        /// Holds the target at the last left mouse down. When it differs from m_oAnnArea, the
        /// readout shows the hover state instead of the drawing state.
        /// </summary>
        private AnnotationMeasureArea _lastSelectedAnnotation;

        #region Constructor

        public AreaCutout(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IMeasurementCreationContextModel pCreationContextModel)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_oAnnArea = null;
            m_oPointCache = new Dictionary<AnnotationMeasureArea, List<List<PolyPointItem>>>();
            _measurementCreationContext = pCreationContextModel;
            _dataDisplay = new MeasureInteractionDisplay(MeasurementDisplayType.PolygonCutout);
            // Reset clears m_oPointCache, so it must run after the dictionary is created on the
            // lines above.
            Reset();
        }

        #endregion


        #region AInteraction Members

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Null flags give false, so the tool is available only when the document allows
            // commenting.
            return pDocSecurityFlags?.CanComment ?? false;
        }

        public override void Reset()
        {
            m_bInProgress = false;
            m_oAnnArea = null;
            // Dropping the cached paths forces GetAnnAreaPoints to rebuild them from the
            // annotations on the next lookup.
            m_oPointCache.Clear();

            base.Reset();
        }

        public override void Init()
        {
            base.Init();
            // Binds the readout to the current canvas, and forgets the last clicked target so the
            // first readout is a hover state.
            _dataDisplay.Init(ActiveDocumentCanvas, InputManager);
            _lastSelectedAnnotation = null;
        }

        public override void Restore()
        {
            base.Restore();
            // Restore rebinds the readout but keeps _lastSelectedAnnotation, unlike Init.
            _dataDisplay.Init(ActiveDocumentCanvas, InputManager);
        }

        public override void OnViewSwitch(DocumentView pDocumentView)
        {
            base.OnViewSwitch(pDocumentView);

            _dataDisplay.OnViewSwitch(pDocumentView);
            // After a view switch the old target no longer counts as clicked, so the readout falls
            // back to the hover case.
            _lastSelectedAnnotation = null;
        }

        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            base.OnBeforeInteractionModeSwitch(pNewMode, pPush);
            // The readout is cleared only when a different mode takes over. Re-entering this same
            // mode leaves it as it is.
            if (pNewMode != this)
            {
                _dataDisplay.Reset();
            }
        }

		public override Cursor Cursor
		{
			get
			{
				return CursorManager.CrossHair;
			}
		}



        /// <summary>
        /// Clicks start a cutout shape instead of selecting annotations.
        /// </summary>
        public override bool AllowAnnotationSelection => false;

        public override bool SupportSnapToContent
        {
            get { return true; }
        }

        public override bool SupportSnapToGrid
        {
            get { return true; }
        }


        protected override bool AllowCrossTouching
        {
            get { return true; }
        }

        public override bool DrawViewportsInDrawBuffer => _measurementCreationContext.HighlightViewports;

        protected virtual bool InvertShift => true;

        /// <summary>
        /// When InvertShift is on, the reported Shift state is XORed with the SnapOrthogonal
        /// setting. For example, with SnapOrthogonal true, Shift released reads as pressed and
        /// Shift held reads as released. With SnapOrthogonal false, the real state passes through
        /// unchanged.
        /// </summary>
        protected override bool SHIFTDown => InvertShift ? base.SHIFTDown ^ _measurementCreationContext.SnapOrthogonal : base.SHIFTDown;

		#endregion


		#region Select Poly Members

		/// <summary>
		/// Gives the base class the target's outline and cutout paths to test the drawn shape
		/// against. The indexer expects an entry for m_oAnnArea, which FindArea and DoPaint create
		/// through GetAnnAreaPoints.
		/// </summary>
		protected override List<List<PolyPointItem>> AlternateCrossTestShapes 
			=> m_oAnnArea == null ? null : m_oPointCache[m_oAnnArea];

		/// <summary>
		/// Before a shape is started, each move re-picks the target and shows the Denied cursor
		/// when none is found. The canvas is invalidated only when the target changes, not on every
		/// move. The base handler runs in every case.
		/// </summary>
		public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			if (!m_bInProgress)
			{
				BBPointF oPoint = pDocumentCanvas.ScreenToPDF( e.Location.ToBB() );
				Cursor oCursor = CursorManager.Denied;
				AnnotationMeasureArea oOrigAnnArea = m_oAnnArea;
				m_oAnnArea = FindArea(pDocumentCanvas, oPoint, m_oPointCache);
				if (m_oAnnArea != null)
					oCursor = CursorManager.CrossHair;
				InputManager.SetDocumentViewCursor(oCursor);

				if (oOrigAnnArea != m_oAnnArea)
					pDocumentCanvas.Invalidate();
			}

			base.MouseMove(pDocumentCanvas, e, pAnnotation);
		}

		/// <summary>
		/// Walks the active page's annotations from last to first and returns the first eligible
		/// area whose cached outline contains the point. An area is eligible when it is unlocked,
		/// not read-only, not hidden and not NoView, and it is either unfiltered or filtered while
		/// MarkupDimFraction is above zero. A point inside one of an area's existing cutouts skips
		/// that area and the search continues with earlier annotations. Cache entries are filled as
		/// a side effect. The result is null when there is no active page or no match.
		/// </summary>
		public static AnnotationMeasureArea FindArea(DocumentCanvas pDocumentCanvas, BBPointF pPDFPoint, Dictionary<AnnotationMeasureArea, List<List<PolyPointItem>>> pPointCache)
		{
			Page oPage = pDocumentCanvas.DocumentContext.ActivePage;
			if (oPage != null)
			{
				PageAnnotations oAnnotations = oPage.Annotations;
				for (int i = oAnnotations.Count - 1; i >= 0; i--)
				{
					var oAnnMA = oAnnotations[i] as AnnotationMeasureArea;
					if (oAnnMA != null && 
						oAnnMA.Locked == false && 
						oAnnMA.ReadOnly == false && 
						oAnnMA.Hidden == false && 
						!oAnnMA.NoView &&
						(oAnnMA.Filtered == false || APreferences.Keg.MarkupDimFraction > 0f))
					{
						List<List<PolyPointItem>> oPoints = GetAnnAreaPoints(oAnnMA, pPointCache);
						// Only path 0, the outline, is tested for containment here. The cutouts
						// are checked separately through CutoutRegions.
						if (oPoints != null && GraphicUtil.Contains(oPoints[0], pPDFPoint))
						{
							bool bCutout = false;
							foreach (IHitTester oPoly in oAnnMA.CutoutRegions)
							{
								if (oPoly.HitTest(pPDFPoint))
								{
									bCutout = true;
									break;
								}
							}

							if (!bCutout)
								return oAnnMA;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns true when the target supports cutouts and contains the point. Otherwise it
		/// returns false if any annotation on the page contains the point and either does not
		/// support cutouts or is not the target. It returns true when no annotation covers the
		/// point. With no page or no target, it returns false.
		/// </summary>
		private bool IsValidCutoutPoint(DocumentCanvas pDocumentCanvas, BBPointF pPDFPoint)
		{
			Page oPage = pDocumentCanvas.DocumentContext.ActivePage;
			if (oPage == null || m_oAnnArea == null)
				return false;

			if (m_oAnnArea.SupportsCutouts && m_oAnnArea.Contains(pPDFPoint))
				return true;

			foreach (Annotation oAnn in oPage.Annotations)
			{
				if (oAnn.Contains(pPDFPoint) && (!oAnn.SupportsCutouts || oAnn != m_oAnnArea))
				{
					return false;
				}
			}

			return true;
		}


		/// <summary>
		/// On a cache miss, builds the outline path first and then one path per cutout, so index 0
		/// is always the outline. A null cache means the paths are rebuilt on every call and never
		/// stored. An empty cache is treated the same as a missing key.
		/// </summary>
		private static List<List<PolyPointItem>> GetAnnAreaPoints(AnnotationMeasureArea pAnnArea, Dictionary<AnnotationMeasureArea, List<List<PolyPointItem>>> pPointCache)
		{
			List<List<PolyPointItem>> oPoints;
			if (pPointCache == null || 
				pPointCache.Count == 0 || 
				!pPointCache.TryGetValue(pAnnArea, out oPoints))
			{
				oPoints = new List<List<PolyPointItem>>();

				List<PolyPointItem> oPolyPts = pAnnArea.Points;
				List<PolyPointItem> oPathPoints = new List<PolyPointItem>();
				foreach (PolyPointItem oPoint in oPolyPts)
				{
					// The point is cloned before ProcessPoints runs, and the transformed clone,
					// not the annotation's own point, is added to the path.
					PolyPointItem oPointClone = oPoint.Clone();
					oPointClone.ProcessPoints(pPoint => pAnnArea.ThroughTheAAMatrix(pPoint));
					oPathPoints.Add(oPointClone);
				}
				oPoints.Add(oPathPoints);

				if (pAnnArea.Cutouts != null)
				{
					foreach (List<PolyPointItem> oPath in pAnnArea.Cutouts)
					{
						oPathPoints = new List<PolyPointItem>();
						foreach (PolyPointItem oPoint in oPath)
						{
							PolyPointItem oPointClone = oPoint.Clone();
							oPointClone.ProcessPoints(pPt => pAnnArea.ThroughTheAAMatrix(pPt));
							oPathPoints.Add(oPointClone);
						}
						oPoints.Add(oPathPoints);
					}
				}

				if (pPointCache != null)
					pPointCache[pAnnArea] = oPoints;
			}

			return oPoints;
		}

		/// <summary>
		/// pPoint is a screen point and is converted before the target is re-picked. Returning
		/// false refuses to start a shape when there is no document context or no area under the
		/// point. Returning true freezes the target for MouseMove.
		/// </summary>
		protected override bool BeginGettingLine(BBPointF pPoint)
		{
			DocumentContext context = Redline.Core.ActiveDocumentContext;
			if (context == null)
				return false;
			DocumentCanvas oDocCanvas = context.DocumentCanvas as DocumentCanvas;
			BBPointF oPointPDF = oDocCanvas.ScreenToPDF(pPoint);
			m_oAnnArea = FindArea(oDocCanvas, oPointPDF, m_oPointCache);

			if (m_oAnnArea == null)
				return false;	

			m_bInProgress = true;

			return true;
		}

		/// <summary>
		/// Runs after the base class completes a shape. The edit happens inside a batch labelled
		/// with the cutout string and after a scale check that may interact with the user. A failed
		/// check cancels the batch and returns to the default interaction. Any exception is
		/// reported and cancels the batch. After the edit, the state is reset but the target is
		/// kept, so it stays highlighted. A full view refresh follows.
		/// </summary>
		protected override async void SelectPolygon(List<PolyPointItem> pPoints)
		{
			Document curDoc = null;
            if (m_oAnnArea != null)
            {
                curDoc = m_oAnnArea.Document;
                try
                {
                    BatchAnnotationManager.Begin(curDoc, CoreLoc.Translated.StrCutout, Redline.Core.ActiveDocumentContext.GetPagePosition());
                    var cachedAnnArea = m_oAnnArea;
                    // The scale check is limited to the active page and uses the shape's first
                    // vertex as its location.
                    var scaleChecker = ScaleCheckerFactory.CreateLimitedPages(Redline.Core.ActivePage, pPoints[0].Point, true, InputManager);
                    bool result = await scaleChecker.CheckScale(false, false);
                    // An analytics event is recorded when the scale check fails or changes the
                    // scale.
                    if (!result || scaleChecker.WasScaleUpdated)
                    {
                        UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.Scale, "SetScale.FromMeasuring");
                    }
                    if (!result)
                    {
                        BatchAnnotationManager.Cancel(curDoc);
                        InputManager.SetDefaultInteraction();
                        return;
                    }
                    //We need to refetch the original annotation because lots of things can happen between here and the LoadFileInt call on the scale checker
                    m_oAnnArea = cachedAnnArea;

                    // The edit order is: open the edit, pass the points through
                    // BackThroughTheAAMatrix, call CreateCutouts before Cutouts is used, append
                    // the shape, and then refresh the cutout data, the measure text and the
                    // rebuilt appearance.
                    m_oAnnArea.Edit();
                    m_oAnnArea.BackThroughTheAAMatrix(pPoints);
                    m_oAnnArea.CreateCutouts();

                    m_oAnnArea.Cutouts.Add(pPoints);

                    m_oAnnArea.UpdateDictionaryWithCutouts();
                    m_oAnnArea.UpdateCutoutPoints(BBPointF.Empty, BBPointF.Empty);
                    m_oAnnArea.ReformatMeasure(false, false);
                    m_oAnnArea.Rebuild();

                    _analytics.EventTrack(AnalyticsCategory.Measurement, "PolygonCutoutAdded");

                    // An extra EditReformatMeasureRebuild pass runs only when the label references
                    // a formula custom column that uses the Area, Volume or Measurement variable.
                    if (m_oAnnArea.LabelReferencesFormulaCustomColumnWithVariable("Area") || m_oAnnArea.LabelReferencesFormulaCustomColumnWithVariable("Volume") || m_oAnnArea.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                    {
                        m_oAnnArea.EditReformatMeasureRebuild();
                    }

                    BatchAnnotationManager.End(curDoc);
                }
                catch (Exception oEx)
                {
                    PDFUtil.Report.Err(oEx);
                    BatchAnnotationManager.Cancel(curDoc);
                }
            }
            // Reset sets m_oAnnArea to null, so the target is saved here and restored after Reset.
            // curDoc stays null when there was no target.
            var oAnnArea = m_oAnnArea;
            
            Reset();
   
			m_oAnnArea = oAnnArea;

			((IRefreshView)Redline.Core).DoViewRefresh(curDoc, RefreshFlags.All);
		}

		/// <summary>
		/// Adds the outline and every cutout to one graphics path and fills it with Alternate
		/// (even-odd) mode. A point inside both the outline and one cutout is enclosed twice, so
		/// the cutout area is left unfilled. The brush is Transparent, and the path is disposed
		/// only when points were found.
		/// </summary>
		public static void DoPaint(AnnotationMeasureArea pAnnotationMeasureArea, DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics, Dictionary<AnnotationMeasureArea, List<List<PolyPointItem>>> pPointCache)
		{
			if (pAnnotationMeasureArea != null)
			{
				List<List<PolyPointItem>> oPoints = GetAnnAreaPoints(pAnnotationMeasureArea, pPointCache);
				IPDFGraphicsPath oPath = pGraphics.CreateGraphicsPath();
				if (oPoints != null)
				{
					for (int i = 0; i < oPoints.Count; i++)
						SelectPolyOrRectangle.UpdateGraphicsPathFromPoints(oPoints[i], pDocumentCanvas, oPath);
					oPath.FillMode = PDFFillMode.Alternate;

					pGraphics.FillPath(pGraphics.CreateBrush(PDFColors.Transparent), oPath);
					oPath.Dispose();
				}
			}
		}

		/// <summary>
		/// Highlights the target first, then lets the base class draw the shape in progress on top.
		/// The readout is refreshed on every paint.
		/// </summary>
		public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			DoPaint(m_oAnnArea, pDocumentCanvas, pGraphics, m_oPointCache);
            base.Paint(pDocumentCanvas, pGraphics);

            UpdateDataDisplay();
		}

        /// <summary>
        /// The hover state is returned when the target is not the one last clicked or no vertices
        /// are placed yet. This guarantees at least one vertex in the Mid cases. Line float mode
        /// means polygon input, and Rectangle drag mode means rectangle input. Any other
        /// combination is Unrecognized. MeasureVolume intent selects the volume variants.
        /// </summary>
        private MeasureDataDisplayCase DetermineMeasureDataInteractionState(List<PolyPointItem> pdfVerts)
        {
            if (m_oAnnArea == null) return MeasureDataDisplayCase.DefaultNull;

            if (m_oAnnArea != _lastSelectedAnnotation || pdfVerts.Count == 0)
            {
                if (m_oAnnArea.MeasureIntent == PolygonMeasureIntentEnum.MeasureVolume)
                {
                    return MeasureDataDisplayCase.PotentialVolumeHover;
                }
                return MeasureDataDisplayCase.PotentialAreaHover;
            }

            if (m_oAnnArea.MeasureIntent == PolygonMeasureIntentEnum.MeasureVolume)
            {
                if (m_eFloatMode == PolyFloatModeEnum.Line)
                {
                    return MeasureDataDisplayCase.MidVolumePolygonSelection;
                }
                else if (m_eDragMode == PolyDragModeEnum.Rectangle)
                {
                    return MeasureDataDisplayCase.MidVolumeRectangleSelection;
                }
                return MeasureDataDisplayCase.Unrecognized;
            } else
            {
                if (m_eFloatMode == PolyFloatModeEnum.Line)
                {
                    return MeasureDataDisplayCase.MidAreaPolygonSelection;
                }
                else if (m_eDragMode == PolyDragModeEnum.Rectangle)
                {
                    return MeasureDataDisplayCase.MidAreaRectangleSelection;
                }
                return MeasureDataDisplayCase.Unrecognized;
            }
        }

        /// <summary>
        /// Builds the four readout fields for the current state. With no target or no measure, the
        /// state stays DefaultNull. The slope factor stays 1 without a target, and every area shown
        /// is divided by it. pdfVerts comes from ClonePDFVerts, and the polygon cases append the
        /// mouse point to that list.
        /// </summary>
        private void UpdateDataDisplay()
        {
            List<PolyPointItem> pdfVerts = ClonePDFVerts();

            Measure oAnnMeasure = m_oAnnArea?.Measure;
            MeasureDataDisplayCase currState = MeasureDataDisplayCase.DefaultNull;
            if (oAnnMeasure != null)
            {
                currState = DetermineMeasureDataInteractionState(pdfVerts);
            }

            double pitchRunSlopeFactor = 1;
            if (m_oAnnArea != null)
            {
                pitchRunSlopeFactor = MeasurementHelpers.GetSlopePitchFactor(m_oAnnArea.SlopeType, m_oAnnArea.Slope, m_oAnnArea.PitchRun);
            }

            switch (currState)
            {
                case MeasureDataDisplayCase.DefaultNull:
                    //Clear Data Display here
                    _dataDisplay.UpdateLabels(MeasurementDisplayModeEnum.None);
                    // Four empty fields blank the readout.
                    _dataDisplay.UpdateData(new[] { "", "", "", ""});
                    break;

                // Sums the length (flag true) and area of the target's stored cutouts, not the
                // cached transformed paths. For example, cutouts of area 100 and 50 with a slope
                // factor of 1.25 give 150 / 1.25 = 120 before FormatArea.
                case MeasureDataDisplayCase.PotentialAreaHover:
                    float cutoutPostPreCombinedLength = 0;
                    float cutoutPostPreCombinedArea = 0;

                    if (m_oAnnArea?.Cutouts != null)
                    {
                        foreach (List<PolyPointItem> cutoutPoints in m_oAnnArea.Cutouts)
                        {
                            cutoutPostPreCombinedLength += GraphicUtil.GetLength(cutoutPoints, true);
                            cutoutPostPreCombinedArea += GraphicUtil.GetArea(cutoutPoints);
                        }
                    }

                    cutoutPostPreCombinedArea = (float)(cutoutPostPreCombinedArea / pitchRunSlopeFactor);

                    _dataDisplay.UpdateLabels(MeasurementDisplayModeEnum.None);
                    _dataDisplay.UpdateData(new[] { "", "", oAnnMeasure.FormatDistance(cutoutPostPreCombinedLength),
                        oAnnMeasure.FormatArea(cutoutPostPreCombinedArea) });
                    break;

                // Uses the same cutout sums as the area hover. The depth value is Depth ×
                // TargetUnitConversion ÷ the conversion of the unit matching the depth unit. For
                // example, depth 2, conversion 12 and unit conversion 3 give 8. The area and this
                // value go to FormatVolume.
                case MeasureDataDisplayCase.PotentialVolumeHover:
                    
                    float cutoutPostCombinedArea = 0;                    
                    float cutoutPostCurrLength = 0;
                    float cutoutPostCurrVol = 0;

                    if (m_oAnnArea != null)
                    {
                        if (m_oAnnArea.Cutouts != null)
                        {
                            foreach(List<PolyPointItem> cutoutPoints in m_oAnnArea.Cutouts)
                            {
                                cutoutPostCurrLength += GraphicUtil.GetLength(cutoutPoints, true);
                                cutoutPostCombinedArea += GraphicUtil.GetArea(cutoutPoints);
                            }
                        }

                        cutoutPostCombinedArea = (float)(cutoutPostCombinedArea / pitchRunSlopeFactor);

                        float depth = m_oAnnArea.Depth;
                        MeasureUnit unit = MeasureUnitHelper.DefaultTargetUnit;
                        float conversion = 0;
                        conversion = m_oAnnArea.Depth;
                        unit = MeasureUnitHelper.FindMatchingUnit(m_oAnnArea.GetCulturallyInvariantDepthUnit(), MeasureUnitHelper.TargetMeasureUnits);
                        conversion = m_oAnnArea.Measure.TargetUnitConversion;
                        cutoutPostCurrVol = (depth * conversion / unit.FirstMeasureUnit.Conversion);
                    }

                    _dataDisplay.UpdateLabels(MeasurementDisplayModeEnum.AreaVolume);
                    _dataDisplay.UpdateData(new[] { "", "", oAnnMeasure.FormatDistance(cutoutPostCurrLength),
                        oAnnMeasure.FormatVolume(cutoutPostCombinedArea, cutoutPostCurrVol) });
                    break;

                // The count is taken before the mouse point is appended, so it covers placed
                // vertices only. The area is that of the closed polygon including the mouse point,
                // scaled by the measure.
                case MeasureDataDisplayCase.MidAreaPolygonSelection:
                    int pdfVertCount = pdfVerts.Count; 

                    var mouse = PDFMousePoint;
                    pdfVerts.Add(new PolyPointItem(mouse));

                    float area = (float)(GraphicUtil.GetAreaScaled(pdfVerts, oAnnMeasure) / pitchRunSlopeFactor);

                    float angle = 0;

                    // With two or more placed vertices, the angle at the last vertex is measured
                    // between the previous vertex and the mouse, in screen coordinates. With one
                    // vertex, the reference is a point 10 pixels below it on screen.
                    if (pdfVertCount > 1)
                    {
                        var projectedPoint = ActiveDocumentCanvas.PDFToScreen(pdfVerts[pdfVertCount - 1].Point);
                        angle = GraphicUtil.VectorAngle(ActiveDocumentCanvas.PDFToScreen(pdfVerts[pdfVertCount - 2].Point) - projectedPoint, ScreenMousePoint - projectedPoint);
                    } else
                    {
                        var projectedPoint = ActiveDocumentCanvas.PDFToScreen(pdfVerts[pdfVertCount - 1].Point);
                        angle = GraphicUtil.VectorAngle(new BBPointF(projectedPoint.X, projectedPoint.Y + 10) - projectedPoint, ScreenMousePoint - projectedPoint);
                    }

                    float currSegmentLength = GraphicUtil.LineLengthScaled(LastPDFVert, PDFMousePoint, oAnnMeasure);
                    
                    float totalLength = 0;

                    // The total is the placed segments, plus the live segment to the mouse, plus
                    // the closing segment back to the first vertex. For example, vertices (0,0)
                    // and (3,0) with the mouse at (3,4) give 3 + 4 + 5 = 12 before scaling.
                    for (int i = 0; i < pdfVertCount - 1; i++)
                    {
                        totalLength += GraphicUtil.LineLengthScaled(pdfVerts[i], pdfVerts[i + 1], oAnnMeasure);
                    }

                    totalLength += currSegmentLength;
                    totalLength += GraphicUtil.LineLengthScaled(PDFMousePoint, FirstPDFVert, oAnnMeasure);

                    _dataDisplay.UpdateLabels(MeasurementDisplayModeEnum.None);
                    _dataDisplay.UpdateData(new[] { oAnnMeasure.FormatAngleScaled(angle), oAnnMeasure.FormatDistanceScaled(currSegmentLength),
                        oAnnMeasure.FormatDistanceScaled(totalLength), oAnnMeasure.FormatAreaScaled(area) });
                    break;
                // pdfVerts[0] is the anchor corner and the mouse is the opposite corner. For
                // example, an anchor at (0,0) and the mouse at (4,3) give a vertical side
                // portraitLength = 3, a horizontal side currLength = 4, a perimeter of 4 + 3 + 3 +
                // 4 = 14 and an area of 12 divided by the slope factor. These values are unscaled
                // and formatted with the plain Format methods.
                case MeasureDataDisplayCase.MidAreaRectangleSelection:
                    var portrait = new List<PolyPointItem>()
                    {
                        pdfVerts[0],
                        new PolyPointItem(pdfVerts[0].Point.X, PDFMousePoint.Y),
                        new PolyPointItem(PDFMousePoint),
                        new PolyPointItem(PDFMousePoint.X, pdfVerts[0].Point.Y),
                     };

                    float area2 = (float)(GraphicUtil.GetArea(portrait) / pitchRunSlopeFactor);

                    float portraitLength = GraphicUtil.LineLength(pdfVerts[0], new PolyPointItem(pdfVerts[0].Point.X, PDFMousePoint.Y));
                    float currLength = GraphicUtil.LineLength(new PolyPointItem(pdfVerts[0].Point.X, PDFMousePoint.Y), PDFMousePoint);
                    float combinedLength = currLength + portraitLength;
                    combinedLength += GraphicUtil.LineLength(new PolyPointItem(PDFMousePoint.X, pdfVerts[0].Point.Y), PDFMousePoint);
                    combinedLength += GraphicUtil.LineLength(new PolyPointItem(PDFMousePoint.X, pdfVerts[0].Point.Y), pdfVerts[0]);

                    _dataDisplay.UpdateLabels(MeasurementDisplayModeEnum.Dims);
                    _dataDisplay.UpdateData(new[] { oAnnMeasure.FormatDistance(currLength), oAnnMeasure.FormatDistance(portraitLength),
                        oAnnMeasure.FormatDistance(combinedLength), oAnnMeasure.FormatArea(area2) });
                    break;
                // Uses the same vertex, angle and closing-segment logic as the area polygon case,
                // but with unscaled lengths and area. The depth-derived value is computed as in
                // the volume hover.
                case MeasureDataDisplayCase.MidVolumePolygonSelection:
                    int pdfVertCountMvp = pdfVerts.Count;

                    var mouseMvp = PDFMousePoint;
                    pdfVerts.Add(new PolyPointItem(mouseMvp));

                    float areaMvp = (float)(GraphicUtil.GetArea(pdfVerts) / pitchRunSlopeFactor);

                    var depthMvp = m_oAnnArea.Depth;

                    MeasureUnit unitMvp = MeasureUnitHelper.DefaultTargetUnit;
                    float conversionMvp = 0;
                    conversionMvp = m_oAnnArea.Depth;
                    unitMvp = MeasureUnitHelper.FindMatchingUnit(m_oAnnArea.GetCulturallyInvariantDepthUnit(), MeasureUnitHelper.TargetMeasureUnits);
                    conversionMvp = m_oAnnArea.Measure.TargetUnitConversion;
                    var volMvp = (depthMvp * conversionMvp / unitMvp.FirstMeasureUnit.Conversion);


                    float angleMvp = 0;

                    if (pdfVertCountMvp > 1)
                    {
                        var projectedPoint = ActiveDocumentCanvas.PDFToScreen(pdfVerts[pdfVertCountMvp - 1].Point);
                        angleMvp = GraphicUtil.VectorAngle(ActiveDocumentCanvas.PDFToScreen(pdfVerts[pdfVertCountMvp - 2].Point) - projectedPoint, ScreenMousePoint - projectedPoint);
                    }
                    else
                    {
                        var projectedPoint = ActiveDocumentCanvas.PDFToScreen(pdfVerts[pdfVertCountMvp - 1].Point);
                        angleMvp = GraphicUtil.VectorAngle(new BBPointF(projectedPoint.X, projectedPoint.Y + 10) - projectedPoint, ScreenMousePoint - projectedPoint);
                    }

                    float currSegmentLengthMvp = GraphicUtil.LineLength(LastPDFVert, PDFMousePoint);

                    float totalLengthMvp = 0;

                    for (int i = 0; i < pdfVertCountMvp - 1; i++)
                    {
                        totalLengthMvp += GraphicUtil.LineLength(pdfVerts[i], pdfVerts[i + 1]);
                    }

                    totalLengthMvp += currSegmentLengthMvp;
                    totalLengthMvp += GraphicUtil.LineLength(PDFMousePoint, FirstPDFVert);

                    _dataDisplay.UpdateLabels(MeasurementDisplayModeEnum.AreaVolume);
                    _dataDisplay.UpdateData(new[] { oAnnMeasure.FormatAngleScaled(angleMvp), oAnnMeasure.FormatDistance(currSegmentLengthMvp),
                        oAnnMeasure.FormatDistance(totalLengthMvp), oAnnMeasure.FormatVolume(areaMvp, volMvp) });

                    break;

                // Uses the rectangle corners and sides as in the area rectangle case, plus the
                // depth-derived value, shown with DimsAreaVolume labels.
                case MeasureDataDisplayCase.MidVolumeRectangleSelection:
                    var portraitMvr = new List<PolyPointItem>()
                    {
                        pdfVerts[0],
                        new PolyPointItem(pdfVerts[0].Point.X, PDFMousePoint.Y),
                        new PolyPointItem(PDFMousePoint),
                        new PolyPointItem(PDFMousePoint.X, pdfVerts[0].Point.Y),
                     };

                    float areaMvr = (float)(GraphicUtil.GetArea(portraitMvr) / pitchRunSlopeFactor);

                    var depthMvr = m_oAnnArea.Depth;

                    MeasureUnit unitMvr = MeasureUnitHelper.DefaultTargetUnit;
                    float conversionMvr = 0;
                    conversionMvr = m_oAnnArea.Depth;
                    unitMvr = MeasureUnitHelper.FindMatchingUnit(m_oAnnArea.GetCulturallyInvariantDepthUnit(), MeasureUnitHelper.TargetMeasureUnits);
                    conversionMvr = m_oAnnArea.Measure.TargetUnitConversion;
                    var volMvr = (depthMvr * conversionMvr / unitMvr.FirstMeasureUnit.Conversion);


                    float portraitLengthMvr = GraphicUtil.LineLength(pdfVerts[0], new PolyPointItem(pdfVerts[0].Point.X, PDFMousePoint.Y));
                    float currLengthMvr = GraphicUtil.LineLength(new PolyPointItem(pdfVerts[0].Point.X, PDFMousePoint.Y), PDFMousePoint);
                    float combinedLengthMvr = currLengthMvr + portraitLengthMvr;
                    combinedLengthMvr += GraphicUtil.LineLength(new PolyPointItem(PDFMousePoint.X, pdfVerts[0].Point.Y), PDFMousePoint);
                    combinedLengthMvr += GraphicUtil.LineLength(new PolyPointItem(PDFMousePoint.X, pdfVerts[0].Point.Y), pdfVerts[0]);

                    _dataDisplay.UpdateLabels(MeasurementDisplayModeEnum.DimsAreaVolume);
                    _dataDisplay.UpdateData(new[] { oAnnMeasure.FormatDistance(currLengthMvr), oAnnMeasure.FormatDistance(portraitLengthMvr),
                        oAnnMeasure.FormatDistance(combinedLengthMvr), oAnnMeasure.FormatVolume(areaMvr, volMvr) });
                    break;
                // Reached for Unrecognized. The labels are cleared.
                default:
                    _dataDisplay.UpdateLabels(MeasurementDisplayModeEnum.None);
                    _dataDisplay.UpdateData(new[] { "", "", ""});
                    break;
            }
        }

        /// <summary>
        /// A shape with only straight edges is never reported as crossing here. The base test runs
        /// only when curves are present.
        /// </summary>
        protected override bool LinesCross( List<BBPointF> pPoints, List<BBPointF> pTestLine, BBPointF pLastVert, BBPointF pFirstVert, bool pHasCurves = false)
		{
			//want to allow crossing lines with cutouts to avoid melding a cutout with its parent annotation
			if (pHasCurves == false)
				return false;
			else
				return base.LinesCross( pPoints, pTestLine, pLastVert, pFirstVert, pHasCurves );
		}

        /// <summary>
        /// The base class sees the click only when IsValidCutoutPoint accepts it, so an invalid
        /// start point is ignored. The hovered target is recorded as clicked in either case, which
        /// lets the readout switch to a drawing state once vertices exist.
        /// </summary>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas oDocCanvas = ActiveDocumentCanvas;
            BBPointF oPointPDF = oDocCanvas.ScreenToPDF(e.Location.ToBB());
            if (IsValidCutoutPoint(oDocCanvas, oPointPDF))
            {
                base.MouseDownLeft(e, pAnnotation);
            }
            _lastSelectedAnnotation = m_oAnnArea;
            UpdateDataDisplay();
        }

        /// <summary>
        /// Returning true rejects the point. The base filter runs first, then the target's own
        /// cutout-point check.
        /// </summary>
        protected override bool FilterLastPoint(BBPointF pPDFEndPoint)
        {
            if (base.FilterLastPoint(pPDFEndPoint)) return true;

            return !m_oAnnArea.IsValidCutoutPoint(pPDFEndPoint);
        }

        /// <summary>
        /// Returning true rejects the dragged rectangle. The base filter runs first, then the
        /// target checks the rectangle's corners from GetDraggedPoints as a cutout.
        /// </summary>
        protected override bool FilterRectangleF(float x1, float y1, float x2, float y2)
        {
            if (base.FilterRectangleF(x1, y1, x2, y2)) return true;

            List<BBPointF> oDraggedPointsPDF = GetDraggedPoints(x1, y1, x2, y2);
            bool bIsException;
            return !((AnnotationMarkup)m_oAnnArea).IsValidCutout(false, oDraggedPointsPDF, out bIsException);
        }

        #endregion
    }
}
