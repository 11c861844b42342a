/*
 * Runs an interactive perimeter measurement on a document canvas, where the user either drags a
 * rectangle or clicks polygon vertices. When the base class hands over the finished points,
 * SelectPolygon either writes them back into an annotation being resumed or creates a new
 * perimeter annotation inside a batch, checks the page scale and rebuilds the measure if the scale
 * changed. A temporary annotation on the temp page, prepared by BuildTempAnnotation and
 * SetTempMeasure, supplies the Measure used for every live length. Paint draws the running length
 * text and then UpdateInteractionData classifies the current state and pushes angle, width, height
 * or length strings to a MeasureInteractionDisplay. _lastCreationType and _lastCreatedAnnotation
 * remember the latest shape so its values stay visible after it is finished; Init and view
 * switches clear them.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Framework;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Measurement;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Types.Core.Measurements;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Redline.View.Input.Measurement;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.View.Input.Measurement
{
    using Redline = Mirilix.Framework.Redline;
    public class MeasurePerimeter : MeasureSegmentsInteraction, IAddAnnotation
    {
        #region fields
        /// <summary>
        /// Type passed to Annotations.Add both when the temp annotation is built and when the real
        /// one is created; the constructor sets MeasurePerimeter, and being protected it lets a
        /// derived interaction create another type through the same code.
        /// </summary>
        protected AnnotationTypeEnu _annotationType;

        /// <summary>
        /// Non-null only while an existing annotation is being extended after SetResumePDFVertices;
        /// SelectPolygon uses it to choose between updating that annotation and creating a new one,
        /// and Reset clears it.
        /// </summary>
        private AnnotationMeasurePerimeter _annotationMeasurePerimeterResume;

        /// <summary>
        /// Shows three value strings plus a label set; it is bound to the canvas on Init, Restore
        /// and view switch, and reset when another interaction takes over.
        /// </summary>
        private MeasureInteractionDisplay _dataDisplay;
        /// <summary>
        /// Latest annotation returned by CreatePerimeterMeasurement; UpdateInteractionData reads
        /// its points and measure in the post-creation cases, because Reset has by then cleared the
        /// working vertices.
        /// </summary>
        private AnnotationMeasurePerimeter _lastCreatedAnnotation;

        /// <summary>
        /// How the latest shape was drawn; it picks the rectangle or polygon flavour of the
        /// lingering-ghost and post-creation display cases, and None leads the lingering-ghost
        /// check to Unrecognized.
        /// </summary>
        private CreationType _lastCreationType = CreationType.None;

        private enum CreationType
        {
            Rectangle,
            Polygon,
            None,
        }
        #endregion

        /// <summary>
        /// displayType decides what the display presents and defaults to Perimeter; the display is
        /// created first so later calls on _dataDisplay have an instance.
        /// </summary>
        public MeasurePerimeter(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IMeasurementCreationContextModel pCreationContextModel, MeasurementDisplayType displayType = MeasurementDisplayType.Perimeter)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, pCreationContextModel)
        {
            _dataDisplay = new MeasureInteractionDisplay(displayType);
            Reset();
            _annotationType = AnnotationTypeEnu.MeasurePerimeter;
            _annotationMeasurePerimeterResume = null;
        }

        /// <summary>
        /// The resume target is cleared before the base reset so the next SelectPolygon creates a
        /// new annotation instead of editing the previous one.
        /// </summary>
        public override void Reset()
        {
            _annotationMeasurePerimeterResume = null;
            base.Reset();
        }

        /// <summary>
        /// Accepting unclosed point lists lets a perimeter finish as an open polyline.
        /// </summary>
        protected override bool AllowUnclosed
        {
            get { return true; }
        }

        /// <summary>
        /// Edges are allowed to cross one another.
        /// </summary>
        protected override bool AllowSelfIntersection
        {
            get { return true; }
        }

        public override string Message
        {
            get { return CoreLoc.Translated.StrMeasurePerimeterMsg; }
        }

        /// <summary>
        /// The larger margin of 26 is used when the total segment length is drawn as well,
        /// otherwise 16.
        /// </summary>
        protected override float InvalidateInflator
        {
            get { return (ShowTotalSegmentLength ? 26f : 16f); }
        }

        #region init
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Binds the display to the current canvas and input manager and forgets any earlier
            // shape, so no stale values are shown when the tool starts.
            _dataDisplay.Init(ActiveDocumentCanvas, InputManager);
            _lastCreationType = CreationType.None;
            _lastCreatedAnnotation = null;
        }

        /// <summary>
        /// Restores this instance.
        /// </summary>
        public override void Restore()
        {
            base.Restore();

            // Unlike Init, Restore keeps _lastCreatedAnnotation and only clears the creation type.
            _dataDisplay.Init(ActiveDocumentCanvas, InputManager);
            _lastCreationType = CreationType.None;
        }


        public override void OnBeforeViewSwitch(DocumentView pDocumentView)
        {
            base.OnBeforeViewSwitch(pDocumentView);

            ((IRefreshView)Redline.Core).DoViewRefresh(pDocumentView);
        }

        /// <summary>
        /// The display is rebound to the new view and the last creation forgotten, so post-creation
        /// values from the previous view are not shown in this one.
        /// </summary>
        public override void OnViewSwitch(DocumentView pDocumentView)
        {
            base.OnViewSwitch(pDocumentView);
            _dataDisplay.OnViewSwitch(pDocumentView);
            _lastCreationType = CreationType.None;
            _lastCreatedAnnotation = null;

            ((IRefreshView)Redline.Core).DoViewRefresh(pDocumentView);
        }

        /// <summary>
        /// Called before a change in interaction mode
        /// </summary>
        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            base.OnBeforeInteractionModeSwitch(pNewMode, pPush);

            // The display is cleared only when a different interaction is taking over; switching
            // to this same mode leaves it as it is.
            if (pNewMode != this)
            {
                _dataDisplay?.Reset();
            }
        }

        #endregion
        #region create
        /// <summary>
        /// Adds a perimeter annotation to the active page, then sets points, measure, subject,
        /// label, intent and caption, stores the formatted scaled perimeter in Contents, rebuilds
        /// and selects it. Returns null without adding anything when the creation context says not
        /// to make annotations or there is no document context. The Reset near the end clears the
        /// working vertices, so _lastCreatedAnnotation is what keeps the shape's values available
        /// to the display afterwards.
        /// </summary>
        public AnnotationMeasurePerimeter CreatePerimeterMeasurement(List<PolyPointItem> pPDFPoints,
            PolylineMeasureIntentEnum pIntent, Measure measureToUse, bool pHideCaption = false,
            bool allowMeasureTabSubjAndLabel = true)
        {
            // No drag mode means the points came from a rectangle drag; any other drag mode counts
            // as clicked polygon vertices. This is set before the early returns, so it is recorded
            // even when nothing is created.
            if (m_eDragMode == PolyDragModeEnum.None)
                _lastCreationType = CreationType.Rectangle;
            else
                _lastCreationType = CreationType.Polygon;

            var cnv = ActiveDocumentCanvas;

            // With annotation creation off only a repaint happens; SelectPolygon then falls back
            // to the temp annotation.
            if (!_measurementCreationContext.MakeAnnotation)
            {
                cnv.Invalidate();
                return null;
            }

            DocumentContext ctxt = cnv.DocumentContext;
            if (ctxt == null)
                return null;

            // The temp annotation is handed to Add together with the type, and the result is cast
            // to a perimeter annotation.
            AnnotationMeasurePerimeter ann = cnv.DocumentContext.ActivePage.Annotations.Add(
                _annotationType,
                Redline.Core.TempAnnotation as AnnotationMeasurePerimeter) as AnnotationMeasurePerimeter;

            // Annotation Properties
            ann.Points = pPDFPoints;

            // Measure
            if (measureToUse != null)
            {
                // When no measure is passed, the annotation keeps the measure it received from
                // Add, which the Contents line below formats with.
                ann.Measure = new Measure(Redline.Core.ActiveDocument, measureToUse);
            }

            // Callers can skip the creation context's subject and label entirely; otherwise each
            // is applied only when its Use flag is set.
            if (allowMeasureTabSubjAndLabel)
            {
                if (_measurementCreationContext.UseSubject)
                {
                    ann.Subject = _measurementCreationContext.Subject;
                }

                if (_measurementCreationContext.UseLabel)
                {
                    ann.Label = _measurementCreationContext.Label;
                }
            }

            ann.MeasureIntent = pIntent;

            if (pHideCaption)
            {
                ann.Caption = false;
            }

            // Contents gets the scaled perimeter formatted by the annotation's own measure;
            // ReformatMeasure and Rebuild then bring the annotation's display up to date.
            ann.Contents = ann.Measure.FormatDistanceScaled(ann.GetPerimeterScaled());
            ann.ReformatMeasure(false, false);
            ann.Rebuild();

            _lastCreatedAnnotation = ann;
            // Reset runs after the annotation is remembered; making it the active annotation is
            // what DetermineMeasureDataInteractionState later reads as the post-creation state.
            Reset();

            ctxt.ActiveAnnotation = ann;
            ((IRefreshView)Redline.Core).DoViewRefresh(ann.Document, GraphicsUtil.RefreshFlags.All);

            // Analytics

            CreateMeasurePerimeterLogAnalytics(ann);

            return ann;
        }

        /// <summary>
        /// Chooses one category from the annotation type and intent, tracks the matched line style,
        /// then records events. The polyline category records a single event and returns; the
        /// others record the addition plus one event each when segment values are shown, when
        /// rise/drop is positive, and when the points span more than one viewport.
        /// </summary>
        private void CreateMeasurePerimeterLogAnalytics(AnnotationMeasurePerimeter pPerimeterAnn)
        {
            AnalyticsCategory category;

            // The polylength subtype is tested first, so it always gets the arc-length category
            // whatever its intent.
            if (pPerimeterAnn is AnnotationMeasurePolylength)
            {
                category = AnalyticsCategory.MarkupMeasureArcLength;
            }
            else
            {
                category = (pPerimeterAnn.MeasureIntent == PolylineMeasureIntentEnum.MeasurePerimeter)
                    ? AnalyticsCategory.MarkupMeasurePerimeter
                    : AnalyticsCategory.MarkupMeasurePolyline;
            }

            Helpers.AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(pPerimeterAnn), pPerimeterAnn, "AddMarkupWithLineStyle");

            // Added
            if(category == AnalyticsCategory.MarkupMeasurePolyline) 
            {
                Analytics.EventTrack(category, "PolylineAdded");
                return;
            }

            Analytics.EventTrack(category, "MeasurementAdded");
            if (pPerimeterAnn.ShowSegmentValues)
            {
                Analytics.EventTrack(category, "ShowSegmentsApplied");
            }
            if (pPerimeterAnn.RiseDrop > 0)
            {
                Analytics.EventTrack(category, "RiseDropValueApplied");
            }
            if (!IsWithinSingleViewport(pPerimeterAnn))
            {
                Analytics.EventTrack(category, "SpansOutsideViewport");
            }
        }

        /// <summary>
        /// Collects the viewport found at each point and returns false as soon as two different
        /// results have been seen. Example: points A and B in viewport V1 and C in V2 return false
        /// at C. An empty point list, or points that all give the same result, returns true.
        /// </summary>
        private bool IsWithinSingleViewport(AnnotationMeasurePerimeter annotation)
        {
            var viewports = new HashSet<ViewPort>();
            foreach (PolyPointItem point in annotation.Points)
            {
                var currentViewPort = Redline.Core.ActivePage.ViewPortAtPoint(point.Point);
                if (!viewports.Contains(currentViewPort))
                {
                    viewports.Add(currentViewPort);
                }
                if (viewports.Count > 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The analytics service is fetched from the utilities factory on every access.
        /// </summary>
        private IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();

        /// <summary>
        /// Sums scaled lengths of consecutive vertex pairs with the annotation's measure and leaves
        /// out the closing edge from last back to first. Example: vertices (0,0), (3,0), (3,4) with
        /// a 1:1 measure give 3 + 4 = 7, not the 12 of the closed triangle. Zero or one vertex
        /// gives 0. Being virtual, a derived interaction can change how the total is formed.
        /// </summary>
        public virtual float CalculatePolyPerimeter(IList<PolyPointItem> pVertices, AnnotationMeasurePerimeter pAnnotation)
        {
            float fPerimeter = 0;
            for (int i = 0; i < pVertices.Count - 1; i++)
            {
                fPerimeter += GraphicUtil.LineLengthScaled(pVertices[i], pVertices[i + 1],
                                                           pAnnotation.Measure);
            }
            return fPerimeter;
        }
        #endregion

        /// <summary>
        /// States chosen by DetermineMeasureDataInteractionState; each maps to one branch of
        /// UpdateInteractionData that decides which of the three data strings are filled and which
        /// label set is used.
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
            Unrecognized,
        }

        /// <summary>
        /// The order of tests matters: a non-empty vertex list wins over a selected annotation, and
        /// IsComplete is checked before the drag mode, so a finished ghost is never reported as an
        /// in-progress selection. Scale presence is looked up at one page point per mode. With
        /// vertices present, incomplete, a drag mode set and a float mode other than Line, no
        /// branch returns and the result is Unrecognized.
        /// </summary>
        private MeasureDataDisplayCase DetermineMeasureDataInteractionState(List<PolyPointItem> currentPDFVerts)
        {
            // There are two polygon modes: rectangle and polygon
            // In rectangle mode, without a finished annotation, width, height, and length are displayed
            // Once a rectangle is created another ghost is made in its place. Width, height, and length are still displayed
            // In polygon mode, without a finished annotation, angle and length are displayed
            // Once a polygon is created, another ghost is made where the first ghost is, size is kept after the ghost is created

            if (currentPDFVerts.Count > 0) // Started making a new annotation
            {
                if (IsComplete) // Lingering ghost annotation
                {
                    if (_lastCreationType == CreationType.Rectangle)
                    {
                        return MeasureDataDisplayCase.LingeringGhostRectangleAnnotation;
                    }
                    else if (_lastCreationType == CreationType.Polygon)
                    {
                        return MeasureDataDisplayCase.LingeringGhostPolygonAnnotation;
                    }
                    else
                    {
                        return MeasureDataDisplayCase.Unrecognized;
                    }
                }

                if (m_eDragMode == PolyDragModeEnum.None)
                {
                    // The lookup point takes the smaller X and larger Y of the first vertex and
                    // the mouse; first vertex (10,50) with mouse (30,20) gives (10,50).
                    var rectangleSelectPoint = new BBPointF(Math.Min(currentPDFVerts[0].Point.X, PDFMousePoint.X),
                                                            Math.Max(currentPDFVerts[0].Point.Y, PDFMousePoint.Y));

                    var scaleModel = Redline.Core.RevuContextModel.ActiveScaleModel.FindScaleAt(Redline.Core.RevuContextModel.ActiveDocumentContextModel.ActivePageModel, rectangleSelectPoint);
                    if (scaleModel == null)
                    {
                        return MeasureDataDisplayCase.RectangleSelectWithoutScale;
                    }
                    else
                    {
                        return MeasureDataDisplayCase.RectangleSelectWithScale;
                    }
                }
                else if(m_eFloatMode == PolyFloatModeEnum.Line)
                {
                    // Polygon mode looks up the scale at the first placed vertex.
                    var polygonSelectPoint = currentPDFVerts[0].Point;

                    var scaleModel = Redline.Core.RevuContextModel.ActiveScaleModel.FindScaleAt(Redline.Core.RevuContextModel.ActiveDocumentContextModel.ActivePageModel, polygonSelectPoint);
                    if (scaleModel == null)
                    {
                        return MeasureDataDisplayCase.PolygonSelectWithoutScale;
                    }
                    else
                    {
                        return MeasureDataDisplayCase.PolygonSelectWithScale;
                    }
                }
            }
            else if (ActiveDocumentCanvas.DocumentContext.ActiveAnnotation != null) // Not making an annotation, but a recently added annotation is selected
            {
                // Any selected annotation leads here, and any creation type other than Rectangle,
                // None included, gives the polygon case; the values shown come from
                // _lastCreatedAnnotation, not from the selected annotation.
                if (_lastCreationType == CreationType.Rectangle)
                {
                    return MeasureDataDisplayCase.PostRectangleSelectAnnotationCreation;
                }
                else
                {
                    return MeasureDataDisplayCase.PostPolygonSelectAnnotationCreation;
                }
            }
            else // Not making an annotation, not selecting an annotation
            {
                return MeasureDataDisplayCase.DefaultNull;
            }

            return MeasureDataDisplayCase.Unrecognized;
        }

        /// <summary>
        /// Works on a clone of the working vertices, classifies the state and takes the Measure
        /// from the temp annotation; in the post-creation cases points and measure come from
        /// _lastCreatedAnnotation instead, and nothing is updated when that is null. Without a
        /// measure the display is left unchanged. Each branch passes three strings and a label set
        /// index: 1 for the rectangle cases, 0 for the polygon and blank cases.
        /// </summary>
        private void UpdateInteractionData()
        {
            List<PolyPointItem> currentPDFVerts = ClonePDFVerts();
            MeasureDataDisplayCase caseType = DetermineMeasureDataInteractionState(currentPDFVerts);

            int numVticies = currentPDFVerts.Count;
            var temporaryAnnotationPerimeter = Redline.Core.TempAnnotation as AnnotationMeasurePerimeter;
            Measure measure = temporaryAnnotationPerimeter?.Measure;

            if (caseType == MeasureDataDisplayCase.PostPolygonSelectAnnotationCreation || caseType == MeasureDataDisplayCase.PostRectangleSelectAnnotationCreation)
            {
                if (_lastCreatedAnnotation == null)
                {
                    return;
                }

                temporaryAnnotationPerimeter = _lastCreatedAnnotation;
                measure = temporaryAnnotationPerimeter.Measure;
                currentPDFVerts = temporaryAnnotationPerimeter.Points;
                numVticies = temporaryAnnotationPerimeter.Points.Count;
            }

            if (measure == null)
            {
                return;
            }

            switch (caseType)
            {
                case MeasureDataDisplayCase.DefaultNull:
                    _dataDisplay.UpdateLabels(0);
                    _dataDisplay.UpdateData(new string[] { "", "", "" });
                    break;
                // The four sides run from the first vertex to the mouse corner: the vertical side,
                // the horizontal one, then the two returning sides. Example: first vertex (0,0),
                // mouse (4,3), 1:1 measure gives height 3, width 4, total 3 + 4 + 3 + 4 = 14.
                case MeasureDataDisplayCase.RectangleSelectWithScale:
                    // Calculate and show the dimensions of the selected area 
                    var lastPointToHeight = GraphicUtil.LineLengthScaled(currentPDFVerts[0], new PolyPointItem(currentPDFVerts[0].Point.X, PDFMousePoint.Y), measure);
                    var effectiveWidth = GraphicUtil.LineLengthScaled(new PolyPointItem(currentPDFVerts[0].Point.X, PDFMousePoint.Y), PDFMousePoint, measure);
                    var totalLength = effectiveWidth + lastPointToHeight;
                    totalLength += GraphicUtil.LineLengthScaled(PDFMousePoint, new BBPointF(PDFMousePoint.X, currentPDFVerts[0].Point.Y), measure);
                    totalLength += GraphicUtil.LineLengthScaled(new PolyPointItem(PDFMousePoint.X, currentPDFVerts[0].Point.Y), currentPDFVerts[0], measure);
                    _dataDisplay.UpdateLabels(1);
                    _dataDisplay.UpdateData(new string[] { measure.FormatDistanceScaled(effectiveWidth), measure.FormatDistanceScaled(lastPointToHeight), measure.FormatDistanceScaled(totalLength) });
                    break;
                // Without a scale the rectangle label set is still shown but every value is blank.
                case MeasureDataDisplayCase.RectangleSelectWithoutScale:
                    _dataDisplay.UpdateLabels(1);
                    _dataDisplay.UpdateData(new string[] { "", "", "" });
                    break;
                // The angle is measured in screen space at the last vertex, between the vector
                // back to the previous vertex and the vector to the mouse. The middle value is the
                // live edge from last vertex to mouse, and the total adds that edge to the open
                // perimeter of the placed vertices.
                case MeasureDataDisplayCase.PolygonSelectWithScale:
                    float fAngle = 0;
                    // Point length is distance between the last point on screen and the mouse
                    float fPointLength;
                    // Polygon length is distance between the last placed vertex and the mouse, plus the length of all other lines the polygon is comprised 
                    float fPolygonLength;
                    if (numVticies > 1)
                    {
                        var effectiveScreenVertex = ActiveDocumentCanvas.PDFToScreen(currentPDFVerts[numVticies - 1].Point);
                        fAngle = GraphicUtil.VectorAngle(ActiveDocumentCanvas.PDFToScreen(currentPDFVerts[numVticies - 2].Point) - effectiveScreenVertex,
                                                         ScreenMousePoint - effectiveScreenVertex);
                    }
                    else
                    {
                        // This is how we determine the initial angle/first vertex position
                        var effectiveScreenVertex = ActiveDocumentCanvas.PDFToScreen(currentPDFVerts[numVticies - 1].Point);
                        // With only one vertex there is no previous edge, so the reference vector
                        // points 10 screen units along +Y from that vertex.
                        fAngle = GraphicUtil.VectorAngle(new BBPointF(effectiveScreenVertex.X, effectiveScreenVertex.Y + 10) - effectiveScreenVertex,
                                                         ScreenMousePoint - effectiveScreenVertex);
                    }
                    fPointLength = GraphicUtil.LineLengthScaled(LastPDFVert, PDFMousePoint, measure);
                    fPolygonLength = CalculatePolyPerimeter(currentPDFVerts, temporaryAnnotationPerimeter);
                    fPolygonLength += fPointLength;
                    _dataDisplay.UpdateLabels(0);
                    _dataDisplay.UpdateData(new string[] { measure.FormatAngleScaled(fAngle), measure.FormatDistanceScaled(fPointLength), measure.FormatDistanceScaled(fPolygonLength) });
                    break;
                // Same angle computation as the scaled case; the two length strings stay blank
                // because there is no scale.
                case MeasureDataDisplayCase.PolygonSelectWithoutScale:
                    float fWitoutScaleAngle = 0;
                    if (numVticies > 1)
                    {
                        var effectiveScreenVertex = ActiveDocumentCanvas.PDFToScreen(
                            currentPDFVerts[numVticies - 1].Point);
                        fWitoutScaleAngle = GraphicUtil.VectorAngle(
                            ActiveDocumentCanvas.PDFToScreen(currentPDFVerts[numVticies - 2].Point) - effectiveScreenVertex,
                            ScreenMousePoint - effectiveScreenVertex);
                    }
                    else
                    {
                        var effectiveScreenVertex = ActiveDocumentCanvas.PDFToScreen(currentPDFVerts[numVticies - 1].Point);
                        fWitoutScaleAngle = GraphicUtil.VectorAngle(new BBPointF(effectiveScreenVertex.X, effectiveScreenVertex.Y + 10) - effectiveScreenVertex,
                                                         ScreenMousePoint - effectiveScreenVertex);
                    }
                    _dataDisplay.UpdateLabels(0);
                    _dataDisplay.UpdateData(new string[] { measure.FormatAngleScaled(fWitoutScaleAngle), "", "" });
                    break;
                // Width and height come from the bounding box of the vertices, measured along
                // axis-aligned lines through 0 so only the extent counts. The modulo wraps the
                // last index to 0 so the closing edge is included: the four corners of a 4 by 3
                // box give 4, 3 and 14.
                case MeasureDataDisplayCase.LingeringGhostRectangleAnnotation:
                    float ghostStartX = currentPDFVerts.Min(x => x.Point.X);
                    float ghostStartY = currentPDFVerts.Min(x => x.Point.Y);
                    float ghostEndX = currentPDFVerts.Max(x => x.Point.X);
                    float ghostEndY = currentPDFVerts.Max(x => x.Point.Y);
                    float heightToStart = GraphicUtil.LineLengthScaled(new BBPointF(0, ghostStartY), new BBPointF(0, ghostEndY), measure);
                    float widthToStart = GraphicUtil.LineLengthScaled(new BBPointF(ghostStartX, 0), new BBPointF(ghostEndX, 0), measure);
                    float ghostTotalLength = 0;
                    for(int i = 0; i < currentPDFVerts.Count; i++)
                    {
                        ghostTotalLength += GraphicUtil.LineLengthScaled(currentPDFVerts[i], currentPDFVerts[(i + 1) % numVticies], measure);
                    }
                    _dataDisplay.UpdateLabels(1);
                    _dataDisplay.UpdateData(new string[] { measure.FormatDistanceScaled(widthToStart), measure.FormatDistanceScaled(heightToStart), measure.FormatDistanceScaled(ghostTotalLength) });
                    break;
                // Only the total is shown, computed as the open perimeter of the vertices without
                // the closing edge, using the temp annotation's measure.
                case MeasureDataDisplayCase.LingeringGhostPolygonAnnotation:
                    float ghostArea = CalculatePolyPerimeter(currentPDFVerts, temporaryAnnotationPerimeter);
                    _dataDisplay.UpdateLabels(0);
                    _dataDisplay.UpdateData(new string[] { "", "", measure.FormatDistanceScaled(ghostArea) });
                    break;
                // Same bounding-box width, height and closed perimeter as the ghost rectangle, but
                // taken from the created annotation's points and measure.
                case MeasureDataDisplayCase.PostRectangleSelectAnnotationCreation:
                    float rectangleCreationStartX = currentPDFVerts.Min(x => x.Point.X);
                    float rectangleCreationStartY = currentPDFVerts.Min(x => x.Point.Y);
                    float rectangleCreationEndX = currentPDFVerts.Max(x => x.Point.X);
                    float rectangleCreationEndY = currentPDFVerts.Max(x => x.Point.Y);
                    float rectangleCreationHeightToStart = GraphicUtil.LineLengthScaled(new BBPointF(0, rectangleCreationStartY), new BBPointF(0, rectangleCreationEndY), measure);
                    float rectangleCreationWidthToStart = GraphicUtil.LineLengthScaled(new BBPointF(rectangleCreationStartX, 0), new BBPointF(rectangleCreationEndX, 0), measure);
                    float rectangleCreationTotalLength = 0;
                    for (int i = 0; i < currentPDFVerts.Count; i++)
                    {
                        rectangleCreationTotalLength += GraphicUtil.LineLengthScaled(currentPDFVerts[i], currentPDFVerts[(i + 1) % numVticies], measure);
                    }
                    _dataDisplay.UpdateLabels(1);
                    _dataDisplay.UpdateData(new string[] { measure.FormatDistanceScaled(rectangleCreationWidthToStart), measure.FormatDistanceScaled(rectangleCreationHeightToStart), measure.FormatDistanceScaled(rectangleCreationTotalLength) });
                    break;
                // Only the created annotation's open perimeter is shown; the line below indexes
                // the last two vertices, so this case needs at least two points.
                case MeasureDataDisplayCase.PostPolygonSelectAnnotationCreation:
                    float lastPointLength = GraphicUtil.LineLengthScaled(currentPDFVerts[numVticies - 2].Point, currentPDFVerts[numVticies - 1].Point, measure);
                    float fMeasuredLength = CalculatePolyPerimeter(currentPDFVerts, temporaryAnnotationPerimeter);
                    _dataDisplay.UpdateLabels(0);
                    _dataDisplay.UpdateData(new string[] { "", "", measure.FormatDistanceScaled(fMeasuredLength) });
                    break;
                // Unrecognized and any other case blank all three values with label set 0.
                default:
                    _dataDisplay.UpdateLabels(0);
                    _dataDisplay.UpdateData(new string[] { "", "", "" });
                    break;
            }
        }

        /// <summary>
        /// Two paths. Resuming writes the working vertices back into the recorded annotation and
        /// returns to the default interaction; note it reads m_oPDFVerts, not pPDFPoints. Otherwise
        /// creation runs inside a batch that is either ended with a description or cancelled. The
        /// await on the scale check means the remainder runs after the check completes, with the
        /// batch still open in the meantime.
        /// </summary>
        protected override async void SelectPolygon(List<PolyPointItem> pPDFPoints)
        {
            if (_annotationMeasurePerimeterResume != null)
            {
                #region trim points
                // These points are stored relative to the first node, let's get it back to what we need
                List<PolyPointItem> lltTempPDFVerts = new List<PolyPointItem>();
                foreach (PolyPointItem ppiVertex in m_oPDFVerts)
                {
                    PolyPointItem ppi2 = ppiVertex.Clone();
                    // ProcessPoints applies BackThroughTheAAMatrix of the resumed annotation to
                    // each point of the cloned vertex.
                    ppi2.ProcessPoints(pPoint => _annotationMeasurePerimeterResume.BackThroughTheAAMatrix(pPoint));
                    lltTempPDFVerts.Add(ppi2);
                }
                #endregion

                _annotationMeasurePerimeterResume.Points = lltTempPDFVerts;
                // The annotation is re-anchored on its first control point, reformatted, marked
                // edited and rebuilt before the view refresh.
                _annotationMeasurePerimeterResume.SetFirstControlPointAsAnchor();
                _annotationMeasurePerimeterResume.ReformatMeasure(false, false);
                _annotationMeasurePerimeterResume.Edit();
                _annotationMeasurePerimeterResume.Rebuild();

                // The document is captured before Reset, because Reset nulls
                // _annotationMeasurePerimeterResume and the refresh below would otherwise have no
                // annotation to read it from.
                var docResume = _annotationMeasurePerimeterResume.Document;
                Reset();
                ((IRefreshView)Redline.Core).DoViewRefresh(docResume, GraphicsUtil.RefreshFlags.All);
                _annotationMeasurePerimeterResume = null;

                InputManager.SetDefaultInteraction();
            }
            else
            {
                Document curDoc = ActiveDocumentCanvas.DocumentContext.Document;
                BatchAnnotationManager.Begin(curDoc, CoreLoc.Translated.StrAddMarkup,
                                    ActiveDocumentCanvas.DocumentContext.GetPagePosition());
                try
                {
                    // The temp measure is prepared first, because its Measure is handed to the
                    // creation call on the next line.
                    SetTempMeasure();
                    var perimeter = CreatePerimeterMeasurement(pPDFPoints, PolylineMeasureIntentEnum.MeasurePerimeter,
                        (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure, false);
                    if (perimeter == null)
                    {
                        // With no annotation created, the temp annotation is used instead so the
                        // scale update below still has a perimeter to apply to.
                        perimeter = Redline.Core.TempAnnotation as AnnotationMeasurePerimeter;
                    }

                    // The temp annotation's Measure later supplies the distance, area and volume
                    // units for a rebuilt measure.
                    var cachedTempAnnotation = Redline.Core.TempAnnotation as AnnotationMarkup;

                    bool bScaleWasUpdated = false;

                    // The scale is checked at the first point of the shape, so pPDFPoints must
                    // hold at least one point here.
                    var scaleChecker = ScaleCheckerFactory.CreateLimitedPages(Redline.Core.ActivePage, pPDFPoints[0].Point, true, this.InputManager);
                    bool okToProceed = await scaleChecker.CheckScale(false, false);
                    bScaleWasUpdated = scaleChecker.WasScaleUpdated;

                    // Page-scale analytics are recorded when the check was declined or the scale
                    // changed.
                    if ((okToProceed == false) || (bScaleWasUpdated == true))
                    {
                        UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.PageScale, "SetScale.FromMeasuring");
                    }

                    // A declined check ends the whole operation: the batch is cancelled with no
                    // End recorded and the default interaction is restored.
                    if (!okToProceed)
                    {
                        BatchAnnotationManager.Cancel(curDoc);
                        InputManager.SetDefaultInteraction();
                        return;
                    }

                    // After a scale change, a fresh Measure is built from the active scale's X and
                    // Y definitions and precision, while the distance, area and volume units of
                    // the cached temp measure are matched against the known unit lists; the
                    // perimeter then gets the new measure, is reformatted and rebuilt so its
                    // values reflect the new scale.
                    if (bScaleWasUpdated && (perimeter != null))
                    {
                        // Don't track this edit in last edited, as it has no real visible effect on the measurement,
                        // this is to fix a quirk of how we switch scale setting for a new measurement
                        perimeter.Edit();
                        // CRDNLPC-1283 - refresh the measurement with the updated scale (and label) and precision
                        ActiveScaleModel scale = Redline.Core.RevuContextModel.ActiveScaleModel;
                        MeasureDefinition measureX = MeasureParser.MeasureDefinitionFromScale(scale.XScale, scale.Precision);
                        MeasureDefinition measureY = MeasureParser.MeasureDefinitionFromScale(scale.YScale, scale.Precision);
                        Measure ms = new Measure(perimeter.Document);
                        Measure cachedMeasure = cachedTempAnnotation.Measure;
                        Measure.PopulateMeasure(
                            ms,
                            measureX,
                            measureY,
                            MeasureUnitHelper.FindMatchingUnit(cachedMeasure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits),
                            MeasureUnitHelper.FindMatchingUnit(cachedMeasure.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits),
                            MeasureUnitHelper.FindMatchingUnit(cachedMeasure.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));
                        ms.Rebuild();
                        perimeter.Measure = ms;
                        perimeter.ReformatMeasure(false, false);
                        perimeter.Rebuild();
                        ((IRefreshView)Redline.Core).DoViewRefresh(perimeter.Document, GraphicsUtil.RefreshFlags.All);
                    }

                    // The batch is ended when an annotation was made or the scale changed, so a
                    // scale change alone is still recorded; its title uses the perimeter's display
                    // text, or the set-page-scale text when the perimeter is null.
                    if (_measurementCreationContext.MakeAnnotation || bScaleWasUpdated)
                    {
                        // A label that references columns is edited, reformatted and rebuilt once
                        // more before the batch is ended.
                        if (perimeter.LabelReferencesColumns)
                        {
                            perimeter.EditReformatMeasureRebuild();
                        }

                        BatchAnnotationManager.End(curDoc,
                            perimeter != null
                            ? string.Format(CoreLoc.Translated.StrAddX, perimeter.DisplayText)
                            : CoreLoc.Translated.StrSetPageScale,
                            AnnotationImages.GetImage(perimeter));
                    }
                    else
                    {
                        BatchAnnotationManager.Cancel(curDoc);
                    }
                }
                catch
                {
                    BatchAnnotationManager.Cancel(curDoc);
                }
            }
        }

        /// <summary>
        /// After the base paint, and only while this is the current interaction with at least one
        /// vertex, it computes the two screen points that place the length text and the lengths for
        /// the in-progress shape, then refreshes the data display.
        /// </summary>
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            base.Paint(pDocumentCanvas, pGraphics);

            #region draw Seg Lengths
            // Returning here also skips UpdateInteractionData, so the display is not updated while
            // another interaction is current.
            if (InputManager.CurrentInteraction != this)
                return;
            int numVticies =  m_oPDFVerts.Count;
            if (numVticies > 0)
            {
                #region get Screen points, set temp measure
                // SetTempMeasure returns the page scale snapshot; text is drawn only when both the
                // snapshot and the temp measure are non-null.
                PageScaleSnapshot lltCurrentPageScale = SetTempMeasure();
                Measure msrScale = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;

                BBPointF secondToLastPoint = BBPointF.Empty;
                BBPointF lastPoint = BBPointF.Empty;
                float fSum = 0;
                float fDistanc = 0;

                // Polygon mode: in Line float mode the text sits on the edge from the last vertex
                // to the mouse and the sum adds that live edge to the placed open perimeter;
                // otherwise, with two or more vertices, it sits on the last placed edge with a
                // zero segment length.
                if (m_eDragMode != PolyDragModeEnum.None)
                {
                    float lastLength = 0;
                    if (m_eFloatMode == PolyFloatModeEnum.Line)
                    {
                        if (numVticies > 0)
                        {
                            secondToLastPoint = LastScreenVert;
                            lastPoint = ScreenMousePoint;
                            // The edge from the last vertex to the mouse is measured whenever a
                            // scale is available.
                            if (msrScale != null)
                            {
                                lastLength = GraphicUtil.LineLengthScaled(m_oPDFVerts[numVticies - 1], PDFMousePoint, msrScale);
                            }
                        }
                    }
                    else if (numVticies > 1)
                    {
                        secondToLastPoint = GetScreenVert(numVticies - 2);
                        lastPoint = GetScreenVert(numVticies - 1);
                    }
                    fDistanc = lastLength;
                    fSum = CurrentPerimeter() + lastLength;
                }
                else
                {
                    // Rectangle mode: the text points are the two corners with the smaller screen
                    // Y, from larger X to smaller X, and the distance is the full four-sided
                    // perimeter computed the same way as in UpdateInteractionData.
                    secondToLastPoint = new BBPointF(Math.Max(ScreenMousePoint.X, LastScreenVert.X), Math.Min(ScreenMousePoint.Y, LastScreenVert.Y));
                    lastPoint = new BBPointF(Math.Min(ScreenMousePoint.X, LastScreenVert.X), Math.Min(ScreenMousePoint.Y, LastScreenVert.Y));

                    // Measure distance from mouse to start of shape
                    float fWidth = GraphicUtil.LineLengthScaled(new PolyPointItem(m_oPDFVerts[0].Point.X, PDFMousePoint.Y), PDFMousePoint, msrScale);
                    float fHeight = GraphicUtil.LineLengthScaled(m_oPDFVerts[0], new PolyPointItem(m_oPDFVerts[0].Point.X, PDFMousePoint.Y), msrScale);
                    fDistanc = fWidth + fHeight;
                    fDistanc += GraphicUtil.LineLengthScaled(PDFMousePoint, new BBPointF(PDFMousePoint.X, m_oPDFVerts[0].Point.Y), msrScale);
                    fDistanc += GraphicUtil.LineLengthScaled(new PolyPointItem(PDFMousePoint.X, m_oPDFVerts[0].Point.Y), m_oPDFVerts[0], msrScale);

                    fSum = fDistanc;
                }
                #endregion
                #region set segment length text
                if (!secondToLastPoint.IsEmpty && !lastPoint.IsEmpty)
                {
                    if (msrScale != null && lltCurrentPageScale != null)
                    {
                        // With the total shown, the segment length is drawn and the sum goes in as
                        // the second value; otherwise the sum is drawn alone with 0. The returned
                        // end point is kept in m_oTotalSegmentLengthEndPoint.
                        float valueToDisplay = ShowTotalSegmentLength ? fDistanc : fSum;
                        float totalSegmentLength = ShowTotalSegmentLength ? fSum : 0;
                        m_oTotalSegmentLengthEndPoint = MeasurementInteractionTextRenderHelper.DrawDistanceText(pGraphics, secondToLastPoint, lastPoint, msrScale, valueToDisplay, totalSegmentLength);
                    }
                }
                #endregion
            }
            #endregion

            UpdateInteractionData();
        }

        /// <summary>
        /// Open perimeter of the working vertices using the temp annotation's measure; zero or one
        /// vertex gives 0.
        /// </summary>
        protected virtual float CurrentPerimeter()
        {
            Measure msr = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;

            float f = 0;

            for (int i = 0; i < m_oPDFVerts.Count - 1; i++)
                f += GraphicUtil.LineLengthScaled(m_oPDFVerts[i], m_oPDFVerts[i + 1], msr);

            return f;
        }

        /// <summary>
        /// The display is refreshed right after the base handles the click, so a newly placed
        /// vertex or completed shape shows up without waiting for the next Paint.
        /// </summary>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseDownLeft(e, pAnnotation);
            UpdateInteractionData();
        }

        /// <summary>
        /// When CheckCleanTempAnnotation returns true, a perimeter annotation is created on the
        /// temp page and given caption, label, intent options, a blank default Measure and a depth
        /// unit; it is then passed to Add as the source for the new TempAnnotation and deleted. If
        /// the Tool Chest has no selected item, non-blank subject and label from the creation
        /// context are applied. A single Rebuild at the end runs only when something was set.
        /// </summary>
        public void BuildTempAnnotation(PolylineMeasureIntentEnum pIntent)
        {
            bool bRebuild = false;
            if (CheckCleanTempAnnotation<AnnotationMeasurePerimeter>())
            {
                AnnotationMeasurePerimeter ammp = Redline.Core.TempPage.Annotations.Add(_annotationType, null) as AnnotationMeasurePerimeter;

                if (ammp != null)
                {
                    ammp.Caption = true;
                    ammp.ShowLabel = true;
                    // The sketch-to-scale intent gets its own subject, no caption and orange
                    // colour.
                    if (pIntent == PolylineMeasureIntentEnum.PolylineSketchToScale)
                    {
                        ammp.MeasureIntent = PolylineMeasureIntentEnum.PolylineSketchToScale;
                        ammp.Subject = CoreLoc.Translated.StrFeaturePolylineSketchToScale;
                        ammp.Caption = false;
                        ammp.Color = BBColor.BB_ORANGE;
                    }

                    // CRDNLPC-1195 - update the measure's base unit to match the number format of
                    // the currently displayed scale setup, even when we have a blank measure.
                    Measure ms = new Measure(Redline.Core.TempDocument);
                    // The measure uses the default base and target units, default precision and
                    // the default area unit, with no Y definition and no volume unit.
                    Measure.PopulateMeasure(ms,
                        new MeasureDefinition(
                            MeasureUnitHelper.DefaultBaseUnit,
                            MeasureUnitHelper.DefaultTargetUnit,
                            "0",
                            "0",
                            MeasureUnitHelper.DefaultPrecision),
                        null,
                        null,
                        MeasureUnitHelper.DefaultAreaUnit,
                        null);
                    ms.Rebuild();
                    ammp.Measure = ms;

                    // CRDNLPC-1308 - update the depth unit to match the precision of the current scale
                    AMeasureUnitItem firstUnit = Redline.Core.RevuContextModel?.ActiveScaleModel?.XScale?.TargetUnit?.FirstMeasureUnit;
                    if (firstUnit == null)
                    {
                        firstUnit = MeasureUnitHelper.DefaultTargetUnit.FirstMeasureUnit;
                    }
                    ammp.DepthUnit = ammp.Measure.CreateNumberFormatChain(firstUnit.Conversion, firstUnit.Unit,
                        MeasureUnitHelper.DefaultPrecision.PrecisionDecimalAlternate);

                    ammp.Rebuild();
                }

                // The configured annotation is the source for the real temp annotation, so the
                // intermediate one is deleted right after.
                Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(_annotationType, ammp);
                bRebuild = true;
                Redline.Core.TempPage.Annotations.Delete(ammp, false);
            }

            // The Tool Chest tab is looked up by its key; creation-context subject and label are
            // applied only when nothing is selected there.
            if ((Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest).SelectedItem == null)
            {
                AnnotationMarkup ammNote = Redline.Core.TempAnnotation as AnnotationMarkup;

                if (_measurementCreationContext.UseSubject)
                {
                    if (!string.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim()))
                    {
                        ammNote.Subject = _measurementCreationContext.Subject;
                    }
                }

                if (_measurementCreationContext.UseLabel)
                {
                    if (!string.IsNullOrEmpty(_measurementCreationContext.Label?.Trim()))
                    {
                        ammNote.Label = _measurementCreationContext.Label;
                    }
                }

                // A rebuild is requested when a Use flag is on and the subject or label holds
                // non-whitespace text.
                if (_measurementCreationContext.UseSubject || _measurementCreationContext.UseLabel)
                {
                    if (!string.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim()) || !string.IsNullOrEmpty(_measurementCreationContext.Label?.Trim()))
                    {
                        bRebuild = true;
                    }
                }
            }

            if (bRebuild)
                Redline.Core.TempAnnotation.Rebuild();
        }

        /// <summary>
        /// Defaults to the plain perimeter intent.
        /// </summary>
        public void BuildTempAnnotation()
        {
            BuildTempAnnotation(PolylineMeasureIntentEnum.MeasurePerimeter);
        }

        public bool ShowTempAnnotationInProperties
        {
            get { return true; }
        }

        /// <summary>
        /// True only in Line float mode, when the temp annotation is a perimeter that shows segment
        /// values and at least two vertices have been placed.
        /// </summary>
        private bool ShowTotalSegmentLength
        {
            get
            {
                var perimeterAnnotation = Redline.Core.TempAnnotation as AnnotationMeasurePerimeter;
                return m_eFloatMode == PolyFloatModeEnum.Line
                       && perimeterAnnotation != null
                       && perimeterAnnotation.ShowSegmentValues
                       && m_oPDFVerts.Count > 1;
            }
        }

        /// <summary>
        /// Prepares resumption: the given list becomes the working vertex list itself, float mode
        /// is forced to Line, and the target annotation is recorded so SelectPolygon updates it
        /// instead of creating one. The temp annotation gets a Measure built from the target's
        /// measure so live lengths use its scale; TempAnnotation must already exist, and a later
        /// Reset clears the resume target.
        /// </summary>
        public void SetResumePDFVertices(List<PolyPointItem> pVertices, AnnotationMeasurePerimeter pAnnotationMeasurePerimeter, int pResumePointIndex)
        {
            m_oPDFVerts = pVertices;
            m_eFloatMode = PolyFloatModeEnum.Line;
            _annotationMeasurePerimeterResume = pAnnotationMeasurePerimeter;

            var ms = new Measure(Redline.Core.TempDocument, pAnnotationMeasurePerimeter.Measure);
            ms.Rebuild();
            (Redline.Core.TempAnnotation as AnnotationMarkup).Measure = ms;
        }
    }
}
