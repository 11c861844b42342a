/*
 * Converts lengths between PDF points and the unit chosen in preferences, picks a ruler painter
 * for that unit, and snaps pointer positions to the grid, to page content or to markup. Each snap
 * entry point first rounds the point to the grid when grid snapping is on, then asks the active
 * page for a content snap and, if that fails, a markup snap. The result is kept in the m_bLastSnap
 * flags and points. DrawSnapContentWidget, GetSnapContentWidgetRegion and LastSnapPDFPoint read
 * that state, so a snap call has to come before drawing for the marker to match it. When
 * invalidation is requested, the old and new marker regions are merged and invalidated once, in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using BBPoint = Mirilix.Core.Graphics.BBPoint;
using BBPointF = Mirilix.Core.Graphics.BBPointF;
using BBRectangle = Mirilix.Core.Graphics.BBRectangle;
using BBRectangleF = Mirilix.Core.Graphics.BBRectangleF;

namespace Mirilix.Windows.Support.Units
{
    /// <summary>
    /// Snap state lives on the instance and not per canvas, so consecutive calls made with
    /// different DocumentCanvas objects read and overwrite the same last-snap fields.
    /// </summary>
    public class UnitsManager : IAppUnitConverter, IGridSnapper
    {
        /// <summary>
        /// True when the latest snap landed on page content. TrySnapContentOrMarkup clears
        /// m_bLastSnapAnnot whenever it sets this, and the reverse, so at most one of the two is
        /// set at a time.
        /// </summary>
        private bool m_bLastSnapContent = false;
        /// <summary>
        /// PDF-space position of the last content snap; it is only meaningful while
        /// m_bLastSnapContent is true.
        /// </summary>
        private BBPointF m_oLastSnapContentPDFPoint = BBPointF.Empty;
        /// <summary>
        /// Set when the page reports the content snap as an endpoint; DrawSnapContentWidget then
        /// fills the marker box with the highlight colour.
        /// </summary>
        private bool m_bLastSnapContentEndPoint = false;
        /// <summary>
        /// True when the latest snap landed on markup rather than content.
        /// </summary>
        private bool m_bLastSnapAnnot = false;
        /// <summary>
        /// PDF-space position of the last markup snap, read while m_bLastSnapAnnot is true.
        /// </summary>
        private BBPointF m_oLastSnapAnnotPDFPoint = BBPointF.Empty;
        /// <summary>
        /// Assist points returned with a markup snap; each becomes a dashed line from the snap
        /// point when drawn, and a box in the invalidation region.
        /// </summary>
        private List<BBPointF> m_oLastSnapAnnotAssists = null;
        /// <summary>
        /// Extra candidate points forwarded to each markup snap attempt until
        /// ClearAdditionalSnapPoints or Reset sets this back to null.
        /// </summary>
        private List<PolyPointItem> m_oAdditionalSnapPoints = null;
        /// <summary>
        /// PDF-space result of the most recent grid rounding, overwritten on each grid snap;
        /// LastSnapPDFPoint falls back to it when no content or markup snap is active.
        /// </summary>
        private BBPointF m_oLastSnapGridPDFPoint = BBPointF.Empty;

        /// <summary>
        /// Supplies the CTRL key state that bypasses snapping, and the current interaction's
        /// markup-snap override and snap type.
        /// </summary>
        private readonly InputManager _inputManager;

        /// <summary>
        /// PDF user space has 72 points per inch; ConvertFromInches multiplies by this before
        /// applying a unit multiplier.
        /// </summary>
        public const int POINTS_PER_INCH = 72;
        public const float CM_PER_INCH = 2.54f;
        public const float MM_PER_INCH = 25.4f;
        /// <summary>
        /// Each multiplier turns a length in points into the named unit: a pica is 12 points and an
        /// inch 72, so 144 points times IN_MULT is 2 inches; CM_MULT is 2.54/72 and MM_MULT is
        /// 25.4/72.
        /// </summary>
        public const float PT_MULT = 1f;
        public const float PC_MULT = 1f / 12f;
        public const float IN_MULT = 1f / 72f;
        public const float CM_MULT = 0.035277776f;
        public const float MM_MULT = 0.35277778f;

        public UnitsManager(InputManager inputManager)
        {
            _inputManager = inputManager;
        }

        #region Ruler methods
        /// <summary>
        /// Uses the unit currently set in preferences; the overload further down maps units to
        /// painter types.
        /// </summary>
        internal IRulerPainter CreateRulerPainter(Ruler pRuler)
        {
            return CreateRulerPainter(APreferences.Keg.ApplicationUnits, pRuler);
        }
        #endregion

        #region perspective conversion

        /// <summary>
        /// Content wins over markup, and markup over grid; the grid point is Empty when no grid
        /// rounding has run since Reset or ClearLastSnapGridPoint.
        /// </summary>
        public BBPointF LastSnapPDFPoint
        {
            get
            {
                if (m_bLastSnapContent)
                {
                    return m_oLastSnapContentPDFPoint;
                }
                else if (m_bLastSnapAnnot)
                {
                    return m_oLastSnapAnnotPDFPoint;
                }

                return m_oLastSnapGridPDFPoint;
            }
        }

        /// <summary>
        /// Decimal inches get the imperial painter, centimetres and millimetres share the metric
        /// one, and points, picas and any other unit fall through to the print painter.
        /// </summary>
        internal IRulerPainter CreateRulerPainter(UnitsEnu pUnits, Ruler pRuler)
        {
            switch (pUnits)
            {
                case UnitsEnu.InchDecimal:
                    return new ImperialPainter(pRuler);
                case UnitsEnu.CentiMeters:
                case UnitsEnu.MilliMeters:
                    return new MetricPainter(pRuler);
                case UnitsEnu.Points:
                case UnitsEnu.Picas:
                default:
                    return new PrintPainter(pRuler);
            }
        }

        public UnitsEnu ApplicationUnits
        {
            get { return APreferences.Keg.ApplicationUnits; }
        }

        public string ApplicationUnitsName
        {
            get { return APreferences.UnitsEnuToString(APreferences.Keg.ApplicationUnits); }
        }

        public string GetApplicationUnitName(UnitsEnu pType)
        {
            return APreferences.UnitsEnuToString(pType);
        }

        /// <summary>
        /// Goes through points: with millimetres selected, 2 inches becomes 144 points and then 144
        /// × 0.35277778 ≈ 50.8 mm.
        /// </summary>
        public float ConvertFromInches(float pValueInches)
        {
            float multiplier = GetUnitMultiplier();
            return pValueInches * POINTS_PER_INCH * multiplier;
        }

        public float GetUnitMultiplier()
        {
            return GetUnitMultiplier(APreferences.Keg.ApplicationUnits);
        }

        /// <summary>
        /// Any unit not listed here, InchDecimal included, uses IN_MULT, so unknown units behave as
        /// inches.
        /// </summary>
        public float GetUnitMultiplier(UnitsEnu pUnits)
        {
            switch (pUnits)
            {
                case UnitsEnu.CentiMeters: return CM_MULT;
                case UnitsEnu.MilliMeters: return MM_MULT;
                case UnitsEnu.Points: return PT_MULT;
                case UnitsEnu.Picas: return PC_MULT;
                default: return IN_MULT;
            }
        }

        /// <summary>
        /// Multiplies by the multiplier for the current unit; 36 points shown in picas is 36 × 1/12
        /// = 3.
        /// </summary>
        public float ConvertPointsToUnits(float pPoints)
        {
            return pPoints * GetUnitMultiplier(APreferences.Keg.ApplicationUnits);
        }

        public float ConvertPointsToUnits(UnitsEnu pUnits, float pPoints)
        {
            return pPoints * GetUnitMultiplier(pUnits);
        }

        /// <summary>
        /// Inverse of ConvertPointsToUnits: dividing by the multiplier turns 2 cm into 2 /
        /// 0.035277776 ≈ 56.7 points. Every value GetUnitMultiplier returns is nonzero, so the
        /// division is defined.
        /// </summary>
        public float ConvertUnitsToPoints(float pUnits)
        {
            return pUnits / GetUnitMultiplier(APreferences.Keg.ApplicationUnits);
        }

        /// <summary>
        /// Same division, but with an explicit unit instead of the preference.
        /// </summary>
        public float ConvertUnitsToPoints(UnitsEnu pUnits, float pValue)
        {
            return pValue / GetUnitMultiplier(pUnits);
        }
        #endregion

        #region Snap Methods
        /// <summary>
        /// The marker area is fetched and invalidated before the flags are cleared, because
        /// GetSnapContentWidgetRegion reads those flags and would find nothing to cover afterwards.
        /// </summary>
        public void Reset(DocumentCanvas pDocumentCanvas)
        {
            if (m_bLastSnapContent || m_bLastSnapAnnot)
            {
                pDocumentCanvas.Invalidate(GetSnapContentWidgetRegion(pDocumentCanvas));

                m_bLastSnapContent = false;
                m_oLastSnapContentPDFPoint = BBPointF.Empty;
                m_bLastSnapContentEndPoint = false;
                m_bLastSnapAnnot = false;
                m_oLastSnapAnnotPDFPoint = BBPointF.Empty;
                m_oLastSnapAnnotAssists = null;
                m_oAdditionalSnapPoints = null;
            }
            // The grid point is cleared even when no content or markup snap was active, so
            // LastSnapPDFPoint returns Empty afterwards.
            m_oLastSnapGridPDFPoint = BBPointF.Empty;
        }

        /// <summary>
        /// Draws nothing unless a content or markup snap is recorded. Content snaps get a small box
        /// with a crosshair at the rounded screen position; markup snaps get dashed lines to their
        /// assist points. Smoothing is raised to high quality for each part and restored after it.
        /// </summary>
        public void DrawSnapContentWidget(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (m_bLastSnapContent)
            {
                // PDF coordinates are mapped to the screen and rounded to whole pixels so the box
                // and crosshair sit on pixel boundaries.
                BBPoint oLastSnapPoint = BBPoint.Round(pDocumentCanvas.PDFToScreen(m_oLastSnapContentPDFPoint));
                //A little offset is needed to align the center of the snap point rect to the center of the lines
                oLastSnapPoint.X++;
                oLastSnapPoint.Y++;
                // The box is 2 × SNAP_POINT_RADIUS on each side and starts one radius left of and
                // above the offset point, which puts that point at its centre.
                BBRectangle oSnapPointRect = new BBRectangle(oLastSnapPoint.X - PDFVectorData.SNAP_POINT_RADIUS,
                                                               oLastSnapPoint.Y - PDFVectorData.SNAP_POINT_RADIUS,
                                                               PDFVectorData.SNAP_POINT_RADIUS * 2, PDFVectorData.SNAP_POINT_RADIUS * 2);

                // The caller's smoothing mode is saved here and put back at the end of this
                // branch.
                PDFSmoothingMode eOldSmoothingMode = pGraphics.SmoothingMode;
                pGraphics.SmoothingMode = PDFSmoothingMode.HighQuality;

                // Rectangle background
                BBRectangle outlineRect = oSnapPointRect;
                // Shrinking by one pixel on each side keeps the black outline just inside the
                // snap-coloured edges drawn later.
                outlineRect.Inflate(-1, -1);
                IPDFPen oOutlinePen = pGraphics.CreatePen(PDFColors.Black);
                pGraphics.DrawRectangle(oOutlinePen, outlineRect);
                ((IDisposable)oOutlinePen).Dispose();
                // Endpoint snaps also fill the whole box with the highlight colour; this is drawn
                // after the black outline and before the coloured edges and crosshair.
                if (m_bLastSnapContentEndPoint)
                {
                    IPDFBrush oHighlightBrush = pGraphics.CreateBrush(PDFColors.Highlight);
                    pGraphics.FillRectangle(oHighlightBrush, oSnapPointRect);
                    ((IDisposable)oHighlightBrush).Dispose();
                }

                //  Lines draw into corners
                //  Draws the rectangle then the inside crosshairs using the snap color
                IPDFPen oPen = pGraphics.CreatePen(APreferences.Keg.SnapColor, 1f);

                // Rectangle
                pGraphics.DrawLine(oPen, (oSnapPointRect.Left - 1) , oSnapPointRect.Top, oSnapPointRect.Right, oSnapPointRect.Top);
                // The right, bottom and left edges follow the top one and close the box in the
                // snap colour. The top edge starts one pixel left of the box corner.
                pGraphics.DrawLine(oPen, oSnapPointRect.Right, oSnapPointRect.Top, oSnapPointRect.Right, oSnapPointRect.Bottom);
                pGraphics.DrawLine(oPen, oSnapPointRect.Right, oSnapPointRect.Bottom, oSnapPointRect.Left, oSnapPointRect.Bottom);
                pGraphics.DrawLine(oPen, oSnapPointRect.Left, oSnapPointRect.Bottom, oSnapPointRect.Left, oSnapPointRect.Top);

                // Crosshair
                pGraphics.DrawLine(oPen, oLastSnapPoint.X, oLastSnapPoint.Y - PDFVectorData.SNAP_POINT_RADIUS,
                                         oLastSnapPoint.X, oLastSnapPoint.Y - 2);
                // The crosshair arms run from the box edge toward the centre and stop short of it.
                // The upper and left arms stop two pixels away and the right and lower arms one
                // pixel away, so the snapped pixel itself stays uncovered.
                pGraphics.DrawLine(oPen, oLastSnapPoint.X + 1, oLastSnapPoint.Y,
                                        oLastSnapPoint.X + PDFVectorData.SNAP_POINT_RADIUS, oLastSnapPoint.Y);
                pGraphics.DrawLine(oPen, oLastSnapPoint.X, oLastSnapPoint.Y + 1,
                                        oLastSnapPoint.X, oLastSnapPoint.Y + PDFVectorData.SNAP_POINT_RADIUS);
                pGraphics.DrawLine(oPen, oLastSnapPoint.X - 2, oLastSnapPoint.Y,
                                             oLastSnapPoint.X - PDFVectorData.SNAP_POINT_RADIUS, oLastSnapPoint.Y);
                ((IDisposable)oPen).Dispose();

                // Restores the smoothing mode saved at the start of the content branch.
                pGraphics.SmoothingMode = eOldSmoothingMode;
            }
            // Runs independently of the content branch; TrySnapContentOrMarkup never leaves both
            // flags set.
            if (m_bLastSnapAnnot)
            {
                PDFSmoothingMode eOldSmoothingMode = pGraphics.SmoothingMode;
                pGraphics.SmoothingMode = PDFSmoothingMode.HighQuality;
                BBPoint oLastSnapPoint = BBPoint.Round(pDocumentCanvas.PDFToScreen(m_oLastSnapAnnotPDFPoint));
                IPDFPen pen = pGraphics.CreatePen(APreferences.Keg.SnapColor, 1f);
                // A dash pattern of 3 on and 2 off sets assist lines apart from the solid content
                // marker.
                pen.SetDashPattern(new float[] { 3, 2 }, 0, 0);
                // Each assist point gets one dashed line from the snapped markup point.
                foreach (BBPointF oPoint in m_oLastSnapAnnotAssists)
                {
                    BBPoint oTmp = BBPoint.Round(pDocumentCanvas.PDFToScreen(oPoint));

                    pGraphics.DrawLine(pen, oLastSnapPoint, oTmp);
                }
                ((IDisposable)pen).Dispose();

                pGraphics.SmoothingMode = eOldSmoothingMode;
            }
       }

        /// <summary>
        /// Returns the screen area the current marker occupies, or null when there is no content
        /// snap and no markup snap with assists. The callers in this class dispose the returned
        /// Region after invalidating it.
        /// </summary>
        public Region GetSnapContentWidgetRegion(DocumentCanvas pDocumentCanvas)
        {
            Region oWidgetRegion = null;

            if (m_bLastSnapContent)
            {
                // The box is built the same way as in DrawSnapContentWidget, but without the
                // one-pixel centring offset.
                BBPoint oLastSnapPoint = BBPoint.Round(pDocumentCanvas.PDFToScreen(m_oLastSnapContentPDFPoint));
                BBRectangle oSnapPointRect = new BBRectangle(oLastSnapPoint.X - PDFVectorData.SNAP_POINT_RADIUS, oLastSnapPoint.Y - PDFVectorData.SNAP_POINT_RADIUS,
                                                               PDFVectorData.SNAP_POINT_RADIUS * 2, PDFVectorData.SNAP_POINT_RADIUS * 2);
                // navigate xor fatline
                oSnapPointRect.Inflate(2, 2);
                // After growing two pixels on each side, a radius of r yields a square of 2r + 4
                // pixels. This covers the one-pixel offset and the edge lines drawn on the box
                // border.
                oWidgetRegion = new Region(oSnapPointRect.ToGDI());
            }
            // For markup, one bounding box is built per assist line and the boxes are unioned into
            // a single region.
            if (m_bLastSnapAnnot && m_oLastSnapAnnotAssists != null)
            {
                BBPoint oLastSnapPoint = BBPoint.Round(pDocumentCanvas.PDFToScreen(m_oLastSnapAnnotPDFPoint));
                foreach (BBPointF oPoint in m_oLastSnapAnnotAssists)
                {
                    BBPoint oTmp = BBPoint.Round(pDocumentCanvas.PDFToScreen(oPoint));

                    // need to add 1 in each direction since region provided is raster+next pixel, raster+next pixel
                    BBRectangle bounds = GraphicUtil.FindBoundingBoxPoints(new BBPoint[] { oLastSnapPoint, oTmp });
                    // A line from (10,10) to (30,10) with radius r gets a box from (9 − r, 9 − r)
                    // to (31 + r, 11 + r), so line ends and dash edges fall inside it.
                    bounds.Inflate(PDFVectorData.SNAP_POINT_RADIUS + 1, PDFVectorData.SNAP_POINT_RADIUS + 1);

                    // The first box creates the region and later boxes are unioned into it, so the
                    // result stays null only if there are no assists and no content snap.
                    if (oWidgetRegion == null)
                    {
                        oWidgetRegion = new Region(bounds.ToGDI());
                    }
                    else
                    {
                        oWidgetRegion.Union(bounds.ToGDI());
                    }
                }
            }
            return oWidgetRegion;
        }

        /// <summary>
        /// True when either kind of snapping is enabled by preference or override; callers still
        /// need their own allow flags.
        /// </summary>
        private bool SnapToContentOrMarkup => (SnapToContent || SnapToMarkup);

        /// <summary>
        /// Content snapping counts as on when the preference is set or the application-wide
        /// override is.
        /// </summary>
        private bool SnapToContent => APreferences.Keg.SnapToContent || Revu.Application.SnapToContentOverride;

        /// <summary>
        /// Markup snapping counts as on when the preference is set or the current interaction's
        /// override is.
        /// </summary>
        private bool SnapToMarkup => APreferences.Keg.SnapToMarkup || _inputManager.CurrentInteraction.SnapToMarkupOverride;

        /// <summary>
        /// The snap type comes from the current interaction and is passed straight to the page's
        /// markup snap.
        /// </summary>
        private SnapData.SnapTypeEnum SnapType => _inputManager.CurrentInteraction.SnapToMarkupType;

        /// <summary>
        /// Only the reference is stored. Changes the caller later makes to the list are seen by the
        /// following markup snaps.
        /// </summary>
        public void SetAdditionalSnapPoints(List<PolyPointItem> pPoints)
        {
            m_oAdditionalSnapPoints = pPoints;
        }

        public void ClearAdditionalSnapPoints()
        {
            m_oAdditionalSnapPoints = null;
        }

        /// <summary>
        /// Makes LastSnapPDFPoint return Empty until the next grid rounding, unless a content or
        /// markup snap is active.
        /// </summary>
        public void ClearLastSnapGridPoint()
        {
            m_oLastSnapGridPDFPoint = BBPointF.Empty;
        }

        /// <summary>
        /// Grid spacing is stored in application units and converted here to points; a 0.5 inch
        /// spacing becomes 0.5 / (1/72) = 36 points.
        /// </summary>
        public float GridSpacingInPoints => ConvertUnitsToPoints(APreferences.Keg.GridSpacing);

        /// <summary>
        /// For callers that do not need the centre flag, which is discarded.
        /// </summary>
        private bool TrySnapContentOrMarkup(Page pPage, bool pAllowSnapToContent, bool pAllowSnapToMarkup, BBPointF pPoint, BBPointF pGridPoint, PDFVectorDataSnapAngle pSnapAngle, int pDocRotation, float pScale, float pBaseScale)
        {
            bool dummy;
            return TrySnapContentOrMarkup(pPage, pAllowSnapToContent, pAllowSnapToMarkup, pPoint, pGridPoint, pSnapAngle, pDocRotation, pScale, pBaseScale, out dummy);
        }

        /// <summary>
        /// Content is tried before markup, so a content hit wins even where markup would also
        /// match. Each kind needs both its preference and the caller's allow flag. On a hit, only
        /// the matching flag stays set and its point is stored. On a miss, no field is changed, so
        /// callers clear the flags themselves.
        /// </summary>
        private bool TrySnapContentOrMarkup(Page pPage, bool pAllowSnapToContent, bool pAllowSnapToMarkup, BBPointF pPoint, BBPointF pGridPoint, PDFVectorDataSnapAngle pSnapAngle, int pDocRotation, float pScale, float pBaseScale, out bool pIsCenter, BBPointF pCenterPoint = default(BBPointF))
        {
            bool allowContentSnap = SnapToContent && pAllowSnapToContent;
            bool allowMarkupSnap = SnapToMarkup && pAllowSnapToMarkup;
            // True only when markup snapping is allowed and the interaction's snap type is
            // Endpoint; it is forwarded to the content snap attempt.
            bool showCenterAfterAlignment = allowMarkupSnap && SnapType == SnapData.SnapTypeEnum.Endpoint;
            pIsCenter = false;

            // The permission is passed as an argument rather than tested here, so the page's
            // content snap is called even when content snapping is off.
            if (pPage.TrySnapContent(pPoint, pSnapAngle, allowContentSnap, showCenterAfterAlignment, pDocRotation, pScale, pBaseScale, out var pt, out var isEndPoint))
            {
                // Clearing the other flag keeps the one-kind-at-a-time rule that LastSnapPDFPoint
                // and the drawing code depend on.
                m_bLastSnapAnnot = false; // we can't have both currently
                m_bLastSnapContent = true;
                m_oLastSnapContentPDFPoint = pt;
                m_bLastSnapContentEndPoint = isEndPoint;
                return true;
            }

            // Runs only after the content attempt fails. It hands the page the snap type, the
            // angle, the extra snap points, the raw and grid-rounded points, the scale and the
            // optional centre point.
            if (allowMarkupSnap && pPage.TrySnapAnnotation(SnapType, pSnapAngle, m_oAdditionalSnapPoints, pPoint, pGridPoint, pScale, out pt, out var assists, out pIsCenter, pCenterPoint))
            {
                m_bLastSnapContent = false; // we can't have both currently
                m_bLastSnapAnnot = true;
                m_oLastSnapAnnotPDFPoint = pt;
                // The assist list replaces the previous one and is what the dashed lines and
                // region are built from.
                m_oLastSnapAnnotAssists = assists;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Grid-only snap in PDF space, with no angle constraint, no content or markup snapping,
        /// and no repaint.
        /// </summary>
        public BBPointF GetSnapPointPDF(DocumentCanvas pDocumentCanvas, BBPointF pPoint)
        {
            return GetSnapPointPDF(pDocumentCanvas, pPoint, PDFVectorDataSnapAngle.None, false, false, false);
        }

        /// <summary>
        /// No angle constraint; the caller chooses content and markup snapping and whether the
        /// marker area is repainted.
        /// </summary>
        public BBPointF GetSnapPointPDF(DocumentCanvas pDocumentCanvas, BBPointF pPoint, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate)
        {
            return GetSnapPointPDF(pDocumentCanvas, pPoint, PDFVectorDataSnapAngle.None, pAllowSnapContent, pAllowSnapToMarkup, pInvalidate);
        }

        /// <summary>
        /// Like the previous overload, but also reports whether the markup snap picked a centre
        /// point.
        /// </summary>
        public BBPointF GetSnapPointPDF(DocumentCanvas pDocumentCanvas, BBPointF pPoint, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate, out bool pIsCenter, BBPointF pCenterPoint = default(BBPointF))
        {
            return GetSnapPointPDF(pDocumentCanvas, pPoint, PDFVectorDataSnapAngle.None, pAllowSnapContent, pAllowSnapToMarkup, pInvalidate, out pIsCenter, pCenterPoint);
        }

        /// <summary>
        /// The marker area is captured before snapping so the old marker gets repainted. After a
        /// hit, the new area is merged in. The finally block invalidates and disposes the merged
        /// region even on the early return.
        /// </summary>
        public BBPointF GetSnapPointPDF(DocumentCanvas pDocumentCanvas, BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate, out bool pIsCenter, BBPointF pCenterPoint = default(BBPointF))
        {
            pIsCenter = false;
            Region oWidgetRegion = null;
            if (pInvalidate)
            {
                oWidgetRegion = GetSnapContentWidgetRegion(pDocumentCanvas);
            }
            try
            {
                DocumentContext oDocContext = pDocumentCanvas.DocumentContext;
                // An early return still runs the finally block, so with pInvalidate the old marker
                // area is repainted while the snap state stays as it was.
                if (oDocContext == null || _inputManager.CTRLDown)
                {
                    return pPoint;
                }

                Page ePage = oDocContext.ActivePage;

                // Computed first because it is both the fallback result and an input to the markup
                // snap; it equals pPoint when grid snapping is off or there is no active page.
                BBPointF ptGridPoint = GetGridSnapPointPDF(pPoint, ePage);

                if ((pAllowSnapContent || pAllowSnapToMarkup) && SnapToContentOrMarkup)
                {
                    // The scale passed on is the document scale times Redline.BaseScaleX, and the
                    // base scale is also passed on its own.
                    if (TrySnapContentOrMarkup(ePage, pAllowSnapContent, pAllowSnapToMarkup, pPoint, ptGridPoint, pSnapAngle, oDocContext.Rotation, oDocContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX, out pIsCenter, pCenterPoint))
                    {
                        if (pInvalidate)
                        {
                            Region oNewWidgetRegion = GetSnapContentWidgetRegion(pDocumentCanvas);
                            if (oWidgetRegion == null)
                            {
                                oWidgetRegion = oNewWidgetRegion;
                            }
                            else
                            {
                                // The new region is merged into the old one and released right
                                // away; the old one is disposed in the finally block.
                                oWidgetRegion.Union(oNewWidgetRegion);
                                oNewWidgetRegion.Dispose();
                            }
                        }
                        // After a hit exactly one flag is set, so this picks whichever kind
                        // TrySnapContentOrMarkup stored.
                        if (m_bLastSnapContent)
                        {
                            return m_oLastSnapContentPDFPoint;
                        }
                        else
                        {
                            return m_oLastSnapAnnotPDFPoint;
                        }
                    }
                }

                // On a miss both flags are cleared. LastSnapPDFPoint then falls back to the grid
                // point and the marker is no longer drawn, while the finally block still repaints
                // where it was.
                m_bLastSnapContent = false;
                m_bLastSnapAnnot = false;
                return ptGridPoint;
            }
            finally
            {
                if (pInvalidate)
                {
                    if (oWidgetRegion != null)
                    {
                        pDocumentCanvas.Invalidate(oWidgetRegion);
                        oWidgetRegion.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the overload above, but without reporting the centre flag.
        /// </summary>
        public BBPointF GetSnapPointPDF(DocumentCanvas pDocumentCanvas, BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate)
        {
            Region oWidgetRegion = null;
            if (pInvalidate)
            {
                oWidgetRegion = GetSnapContentWidgetRegion(pDocumentCanvas);
            }
            try
            {
                DocumentContext oDocContext = pDocumentCanvas.DocumentContext;
                if (oDocContext == null || _inputManager.CTRLDown)
                {
                    return pPoint;
                }

                Page ePage = oDocContext.ActivePage;

                BBPointF ptGridPoint = GetGridSnapPointPDF(pPoint, ePage);

                if ((pAllowSnapContent || pAllowSnapToMarkup) && SnapToContentOrMarkup)
                {
                    if (TrySnapContentOrMarkup(ePage, pAllowSnapContent, pAllowSnapToMarkup, pPoint, ptGridPoint, pSnapAngle, oDocContext.Rotation, oDocContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX))
                    {
                        if (pInvalidate)
                        {
                            Region oNewWidgetRegion = GetSnapContentWidgetRegion(pDocumentCanvas);
                            if (oWidgetRegion == null)
                            {
                                oWidgetRegion = oNewWidgetRegion;
                            }
                            else
                            {
                                oWidgetRegion.Union(oNewWidgetRegion);
                                oNewWidgetRegion.Dispose();
                            }
                        }
                        if (m_bLastSnapContent)
                        {
                            return m_oLastSnapContentPDFPoint;
                        }
                        else
                        {
                            return m_oLastSnapAnnotPDFPoint;
                        }
                    }
                }

                m_bLastSnapContent = false;
                m_bLastSnapAnnot = false;
                return ptGridPoint;
            }
            finally
            {
                if (pInvalidate)
                {
                    if (oWidgetRegion != null)
                    {
                        pDocumentCanvas.Invalidate(oWidgetRegion);
                        oWidgetRegion.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Grid-only rectangle snap with no repaint.
        /// </summary>
        public BBRectangleF GetSnapRectanglePDF(DocumentCanvas pDocumentCanvas, BBRectangleF pRectangle)
        {
            return GetSnapRectanglePDF(pDocumentCanvas, pRectangle, false, false, false);
        }

        public BBRectangleF GetSnapRectanglePDF(DocumentCanvas pDocumentCanvas, BBRectangleF pRectangle,
                                                bool pAllowSnapContent, bool pAllowSnapToMarkup, bool pInvalidate)
        {
            // Checked here as well as inside GetSnapPointPDF, so the rectangle comes back
            // unchanged instead of being rebuilt from two unsnapped corners.
            if (pDocumentCanvas.DocumentContext == null || _inputManager.CTRLDown)
            {
                return pRectangle;
            }
            // The location and the opposite corner are snapped separately, each through the full
            // grid, content and markup sequence.
            BBPointF uiStartPoint = GetSnapPointPDF(pDocumentCanvas, pRectangle.Location, pAllowSnapContent, pAllowSnapToMarkup, pInvalidate);
            BBPointF uiEndPoint = GetSnapPointPDF(pDocumentCanvas, new BBPointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height),
                                                  pAllowSnapContent, pAllowSnapToMarkup, pInvalidate);
            // The flags show only the second corner's snap. With grid snapping off and no content
            // or markup hit on that corner, the caller's rectangle is returned even if the first
            // corner moved.
            if (!APreferences.Keg.SnapToGrid && !m_bLastSnapContent && !m_bLastSnapAnnot)
            {
                return pRectangle;
            }
            // Min and Abs keep the size positive when the snapped far corner ends up above or left
            // of the start: snapped corners (6,6) and (0,0) give a rectangle at (0,0) sized 6 × 6.
            float minX = Math.Min(uiStartPoint.X, uiEndPoint.X);
            float minY = Math.Min(uiStartPoint.Y, uiEndPoint.Y);

            return new BBRectangleF(minX, minY, Math.Abs(uiStartPoint.X - uiEndPoint.X), Math.Abs(uiStartPoint.Y - uiEndPoint.Y));
        }

        //,also rounds to nearest grid point
        public BBPoint GetSnapPointScreen(DocumentCanvas pDocumentCanvas, BBPoint pPoint)
        {
            return GetSnapPointScreen(pDocumentCanvas, pPoint, false, false, false);
        }

        /// <summary>
        /// Rounds in screen pixels instead of PDF space. It finds the on-screen size of one grid
        /// cell from the scaled page width, moves the grid origin for rotation, rounds each axis to
        /// the nearest cell, and then tries content or markup snapping as the PDF overloads do.
        /// </summary>
        public BBPoint GetSnapPointScreen(DocumentCanvas pDocumentCanvas, BBPoint pPoint, bool pAllowSnapContent,
                                               bool pAllowSnapToMarkup, bool pInvalidate)
        {
            Region oWidgetRegion = null;
            if (pInvalidate)
            {
                oWidgetRegion = GetSnapContentWidgetRegion(pDocumentCanvas);
            }
            try
            {
                DocumentContext oDocContext = pDocumentCanvas.DocumentContext;
                if (oDocContext == null || _inputManager.CTRLDown)
                {
                    return pPoint;
                }

                BBPoint newPoint = pPoint;
                if (APreferences.Keg.SnapToGrid)
                {
                    // The scaled width and height are the page's size on screen, and the screen
                    // offset is the origin that cell positions are measured from.
                    float fDocScaledWidth = oDocContext.GetScaledWidth();   // Screen size
                    float fDocScaledHeight = oDocContext.GetScaledHeight();
                    float fOffsetX = oDocContext.ScreenOffset.X;
                    float fOffsetY = oDocContext.ScreenOffset.Y;
                    float fLongSide, fShortSide;

                    // At 90 and 270 degrees the page height runs along screen X, so fLongSide is
                    // the page dimension that lines up with the scaled width rather than the
                    // larger one.
                    switch (oDocContext.Rotation % 360)
                    {
                        case 90:
                        case 270:
                            fLongSide = oDocContext.ActivePage.Height;
                            fShortSide = oDocContext.ActivePage.Width;
                            break;
                        default:
                            fLongSide = oDocContext.ActivePage.Width;
                            fShortSide = oDocContext.ActivePage.Height;
                            break;
                    }

                    float fUnitSpace = GridSpacingInPoints;

                    float fGrids = fLongSide / fUnitSpace;
                    float fShortSideGrids = fShortSide / fUnitSpace;
                    // Screen size of one cell is the scaled width divided by the cell count along
                    // it. A 612-point width at 36-point spacing gives 17 cells, and at 1224 pixels
                    // wide each cell is 72 pixels. The Y axis uses the same cell size.
                    float fScreenGridHolder = fDocScaledWidth / (fLongSide / fUnitSpace); // size of grid in screen

                    // Get the difference for the side that is *not* being gridded
                    float fDifference = fDocScaledWidth - ( (int)(fGrids) * fScreenGridHolder );
                    // These are the leftovers past the last whole cell on each side. 612 points at
                    // 36-point spacing leaves none, while 620 points gives about 17.22 cells,
                    // leaving about 0.22 of a cell.
                    float fShortSideDifference = fDocScaledHeight - ( (int)(fShortSideGrids) * fScreenGridHolder );

                    // At 0 degrees nothing moves. 90 and 180 move the horizontal origin by the
                    // leftover, and 180 and 270 move the vertical origin by the short-side
                    // leftover.
                    switch (oDocContext.Rotation % 360)
                    {
                        case 90:
                            fOffsetX += fDifference; break;
                        case 180:
                            fOffsetX += fDifference;
                            fOffsetY += fShortSideDifference; break;
                        case 270:
                            fOffsetY += fShortSideDifference; break;
                    }

                    int nX;
                    // Rounds to the nearest cell: half a cell is added, or subtracted when the
                    // point lies before the origin, because the int cast truncates toward zero.
                    // With 72-pixel cells and origin 10, X = 120 gives (110 + 36) / 72 ≈ 2.03, so
                    // index 2 and 154. X = 0 gives (−10 − 36) / 72 ≈ −0.64, so index 0 and 10.
                    if (pPoint.X > fOffsetX)
                    {
                        nX = (int)((int)(((pPoint.X  - fOffsetX + (fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetX);
                    }
                    else
                    {
                        nX = (int)((int)(((pPoint.X - fOffsetX + (-fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetX);
                    }
                    int nY;
                    if (pPoint.Y > fOffsetY)
                    {
                        nY = (int)((int)(((pPoint.Y  - fOffsetY + (fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetY);
                    }
                    else
                    {
                        nY = (int)((int)(((pPoint.Y - fOffsetY + (-fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetY);
                    }
                    newPoint = new BBPoint(nX, nY);
                    // The snapped pixel is converted to PDF and stored as the grid fallback for
                    // LastSnapPDFPoint.
                    m_oLastSnapGridPDFPoint = pDocumentCanvas.ScreenToPDF((BBPointF)newPoint);
                }
                if ((pAllowSnapContent || pAllowSnapToMarkup) && SnapToContentOrMarkup)
                {
                    Page ePage = oDocContext.ActivePage;
                    // Content and markup snapping use the raw pointer position converted to PDF,
                    // with the grid-rounded position as the second point, and no angle constraint.
                    if (TrySnapContentOrMarkup(ePage, pAllowSnapContent, pAllowSnapToMarkup, pDocumentCanvas.ScreenToPDF((BBPointF)pPoint), pDocumentCanvas.ScreenToPDF((BBPointF)newPoint), PDFVectorDataSnapAngle.None, oDocContext.Rotation, oDocContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX))
                    {
                        if (pInvalidate)
                        {
                            Region oNewWidgetRegion = GetSnapContentWidgetRegion(pDocumentCanvas);
                            if (oWidgetRegion == null)
                            {
                                oWidgetRegion = oNewWidgetRegion;
                            }
                            else
                            {
                                oWidgetRegion.Union(oNewWidgetRegion);
                                oNewWidgetRegion.Dispose();
                            }
                        }
                        // The stored PDF point is mapped back to the screen and rounded to whole
                        // pixels.
                        if (m_bLastSnapContent)
                        {
                            return BBPoint.Round(pDocumentCanvas.PDFToScreen(m_oLastSnapContentPDFPoint));
                        }
                        return BBPoint.Round(pDocumentCanvas.PDFToScreen(m_oLastSnapAnnotPDFPoint));
                    }
                }

                // On a miss the grid-rounded pixel is returned, which equals pPoint when grid
                // snapping is off.
                m_bLastSnapContent = false;
                m_bLastSnapAnnot = false;
                return newPoint;
            }
            finally
            {
                if (pInvalidate)
                {
                    if (oWidgetRegion != null)
                    {
                        pDocumentCanvas.Invalidate(oWidgetRegion);
                        oWidgetRegion.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Grid-only variant for fractional screen points, with no repaint.
        /// </summary>
        public BBPointF GetSnapPointScreen(DocumentCanvas pDocumentCanvas, BBPointF pPoint)
        {
            return GetSnapPointScreen(pDocumentCanvas, pPoint, false, false, false);
        }

        /// <summary>
        /// Same arithmetic as the integer overload, but only the cell index is truncated and the
        /// resulting coordinates keep their fraction.
        /// </summary>
        public BBPointF GetSnapPointScreen(DocumentCanvas pDocumentCanvas, BBPointF pPoint, bool pAllowSnapContent,
                                           bool pAllowSnapToMarkup, bool pInvalidate)
        {
            Region oWidgetRegion = null;
            if (pInvalidate)
            {
                oWidgetRegion = GetSnapContentWidgetRegion(pDocumentCanvas);
            }
            try
            {
                DocumentContext oDocContext = pDocumentCanvas.DocumentContext;
                if (oDocContext == null || _inputManager.CTRLDown)
                {
                    return pPoint;
                }

                BBPointF newPoint = pPoint;
                if (APreferences.Keg.SnapToGrid)
                {
                    float fDocScaledWidth = oDocContext.GetScaledWidth();   // Screen size
                    float fDocScaledHeight = oDocContext.GetScaledHeight();
                    float fOffsetX = oDocContext.ScreenOffset.X;
                    float fOffsetY = oDocContext.ScreenOffset.Y;
                    float fLongSide, fShortSide;

                    switch (oDocContext.Rotation % 360)
                    {
                        case 90:
                        case 270:
                            fLongSide = oDocContext.ActivePage.Height;
                            fShortSide = oDocContext.ActivePage.Width;
                            break;
                        default:
                            fLongSide = oDocContext.ActivePage.Width;
                            fShortSide = oDocContext.ActivePage.Height;
                            break;
                    }

                    float fUnitSpace = GridSpacingInPoints;

                    float fGrids = fLongSide / fUnitSpace;
                    float fShortSideGrids = fShortSide / fUnitSpace;
                    float fScreenGridHolder = fDocScaledWidth / (fLongSide / fUnitSpace); // size of grid in screen

                    // Get the difference for the side that is *not* being gridded
                    float fDifference = fDocScaledWidth - ((int)(fGrids) * fScreenGridHolder);
                    float fShortSideDifference = fDocScaledHeight - ((int)(fShortSideGrids) * fScreenGridHolder);

                    switch (oDocContext.Rotation % 360)
                    {
                        case 90:
                            fOffsetX += fDifference; break;
                        case 180:
                            fOffsetX += fDifference;
                            fOffsetY += fShortSideDifference; break;
                        case 270:
                            fOffsetY += fShortSideDifference; break;
                    }

                    float nX;
                    if (pPoint.X > fOffsetX)
                    {
                        // With 72.4-pixel cells, origin 10.3 and index 2, this gives 155.1, where
                        // the integer overload would give 155.
                        nX = (int)(((pPoint.X - fOffsetX + (fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetX;
                    }
                    else
                    {
                        nX = (int)(((pPoint.X - fOffsetX + (-fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetX;
                    }
                    float nY;
                    if (pPoint.Y > fOffsetY)
                    {
                        nY = (int)(((pPoint.Y - fOffsetY + (fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetY;
                    }
                    else
                    {
                        nY = (int)(((pPoint.Y - fOffsetY + (-fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetY;
                    }
                    newPoint = new BBPointF(nX, nY);
                    // Stores the grid fallback in PDF space, as the integer overload does.
                    m_oLastSnapGridPDFPoint = pDocumentCanvas.ScreenToPDF(newPoint);
                }
                if ((pAllowSnapContent || pAllowSnapToMarkup) && SnapToContentOrMarkup)
                {
                    Page ePage = oDocContext.ActivePage;
                    if (TrySnapContentOrMarkup(ePage, pAllowSnapContent, pAllowSnapToMarkup, pDocumentCanvas.ScreenToPDF(pPoint), pDocumentCanvas.ScreenToPDF(newPoint), PDFVectorDataSnapAngle.None, oDocContext.Rotation, oDocContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX))
                    {
                        if (pInvalidate)
                        {
                            Region oNewWidgetRegion = GetSnapContentWidgetRegion(pDocumentCanvas);
                            if (oWidgetRegion == null)
                            {
                                oWidgetRegion = oNewWidgetRegion;
                            }
                            else
                            {
                                oWidgetRegion.Union(oNewWidgetRegion);
                                oNewWidgetRegion.Dispose();
                            }
                        }
                        if (m_bLastSnapContent)
                        {
                            // The stored PDF point is mapped back to the screen without rounding.
                            return (BBPointF)pDocumentCanvas.PDFToScreen(m_oLastSnapContentPDFPoint);
                        }
                        return (BBPointF)pDocumentCanvas.PDFToScreen(m_oLastSnapAnnotPDFPoint);
                    }
                }

                m_bLastSnapContent = false;
                m_bLastSnapAnnot = false;
                return newPoint;
            }
            finally
            {
                if (pInvalidate)
                {
                    if (oWidgetRegion != null)
                    {
                        pDocumentCanvas.Invalidate(oWidgetRegion);
                        oWidgetRegion.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Fractional screen variant that also reports the centre flag. The flag stays false unless
        /// the markup snap sets it.
        /// </summary>
        public BBPointF GetSnapPointScreen(DocumentCanvas pDocumentCanvas, BBPointF pPoint, bool pAllowSnapContent,
            bool pAllowSnapToMarkup, bool pInvalidate, out bool pIsCenter, BBPointF pCenterPoint = default(BBPointF))
        {
            pIsCenter = false;
            Region oWidgetRegion = null;

            if (pInvalidate)
            {
                oWidgetRegion = GetSnapContentWidgetRegion(pDocumentCanvas);
            }

            try
            {
                DocumentContext oDocContext = pDocumentCanvas.DocumentContext;

                if (oDocContext == null || _inputManager.CTRLDown)
                {
                    return pPoint;
                }

                BBPointF newPoint = pPoint;

                if (APreferences.Keg.SnapToGrid)
                {
                    float fDocScaledWidth = oDocContext.GetScaledWidth();   // Screen size
                    float fDocScaledHeight = oDocContext.GetScaledHeight();
                    float fOffsetX = oDocContext.ScreenOffset.X;
                    float fOffsetY = oDocContext.ScreenOffset.Y;
                    float fLongSide, fShortSide;

                    switch (oDocContext.Rotation % 360)
                    {
                        case 90:
                        case 270:
                            fLongSide = oDocContext.ActivePage.Height;
                            fShortSide = oDocContext.ActivePage.Width;
                            break;
                        default:
                            fLongSide = oDocContext.ActivePage.Width;
                            fShortSide = oDocContext.ActivePage.Height;
                            break;
                    }

                    float fUnitSpace = this.GridSpacingInPoints;

                    float fGrids = fLongSide / fUnitSpace;
                    float fShortSideGrids = fShortSide / fUnitSpace;
                    // Same cell size as the other screen overloads; both axes step by this value.
                    float fScreenGridHolder = fDocScaledWidth / (fLongSide / fUnitSpace); // size of grid in screen

                    // Get the difference for the side that is *not* being gridded
                    float fDifference = fDocScaledWidth - ((int)(fGrids) * fScreenGridHolder);
                    float fShortSideDifference = fDocScaledHeight - ((int)(fShortSideGrids) * fScreenGridHolder);

                    switch (oDocContext.Rotation % 360)
                    {
                        case 90:
                            fOffsetX += fDifference;
                            break;
                        case 180:
                            fOffsetX += fDifference;
                            fOffsetY += fShortSideDifference;
                            break;
                        case 270:
                            fOffsetY += fShortSideDifference;
                            break;
                    }

                    float nX;
                    if (pPoint.X > fOffsetX)
                    {
                        nX = (int)(((pPoint.X - fOffsetX + (fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetX;
                    }
                    else
                    {
                        nX = (int)(((pPoint.X - fOffsetX + (-fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetX;
                    }
                    float nY;
                    if (pPoint.Y > fOffsetY)
                    {
                        nY = (int)(((pPoint.Y - fOffsetY + (fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetY;
                    }
                    else
                    {
                        nY = (int)(((pPoint.Y - fOffsetY + (-fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetY;
                    }
                    newPoint = new BBPointF(nX, nY);
                    m_oLastSnapGridPDFPoint = pDocumentCanvas.ScreenToPDF(newPoint);
                }

                if ((pAllowSnapContent || pAllowSnapToMarkup) && SnapToContentOrMarkup)
                {
                    Page ePage = oDocContext.ActivePage;
                    // Unlike the other screen overloads, this call passes the centre point on and
                    // gets the centre flag back.
                    if (TrySnapContentOrMarkup(ePage, pAllowSnapContent, pAllowSnapToMarkup, pDocumentCanvas.ScreenToPDF(pPoint), pDocumentCanvas.ScreenToPDF(newPoint), PDFVectorDataSnapAngle.None, oDocContext.Rotation, oDocContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX, out pIsCenter, pCenterPoint))
                    {
                        if (pInvalidate)
                        {
                            Region oNewWidgetRegion = GetSnapContentWidgetRegion(pDocumentCanvas);

                            if (oWidgetRegion == null)
                            {
                                oWidgetRegion = oNewWidgetRegion;
                            }
                            else
                            {
                                oWidgetRegion.Union(oNewWidgetRegion);
                                oNewWidgetRegion.Dispose();
                            }
                        }
                        if (m_bLastSnapContent)
                        {
                            // The point comes back in screen coordinates and is not rounded.
                            return pDocumentCanvas.PDFToScreen(m_oLastSnapContentPDFPoint);
                        }
                        return pDocumentCanvas.PDFToScreen(m_oLastSnapAnnotPDFPoint);
                    }
                }

                m_bLastSnapContent = false;
                m_bLastSnapAnnot = false;
                // On a miss both flags are already cleared, and the grid-rounded point, or pPoint
                // if grid snapping is off, is returned.
                return newPoint;
            }
            finally
            {
                if (pInvalidate)
                {
                    if (oWidgetRegion != null)
                    {
                        pDocumentCanvas.Invalidate(oWidgetRegion);
                        oWidgetRegion.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Grid-only snap of a mouse event, with no repaint.
        /// </summary>
        public MouseEventArgs GetSnapPointScreen(DocumentCanvas pDocumentCanvas, MouseEventArgs e)
        {
            return GetSnapPointScreen(pDocumentCanvas, e, false, false, false);
        }

        /// <summary>
        /// Returns a new MouseEventArgs at the snapped location, copying button, clicks and delta.
        /// The original event object comes back when nothing moves it.
        /// </summary>
        public MouseEventArgs GetSnapPointScreen(DocumentCanvas pDocumentCanvas, MouseEventArgs e, bool pAllowSnapContent,
                                                 bool pAllowSnapMarkup, bool pInvalidate)
        {
            Region oWidgetRegion = null;
            if (pInvalidate)
            {
                oWidgetRegion = GetSnapContentWidgetRegion(pDocumentCanvas);
            }
            try
            {
                DocumentContext oDocContext = pDocumentCanvas.DocumentContext;
                if (oDocContext == null || _inputManager.CTRLDown)
                {
                    return e;
                }

                // Starts from the event location, so without grid snapping the content or markup
                // snap still gets the raw position as its grid point.
                BBPoint newPoint = e.Location.ToBB();
                if (APreferences.Keg.SnapToGrid)
                {
                    float fDocScaledWidth = oDocContext.GetScaledWidth();   // Screen size
                    float fDocScaledHeight = oDocContext.GetScaledHeight();
                    float fOffsetX = oDocContext.ScreenOffset.X;
                    float fOffsetY = oDocContext.ScreenOffset.Y;
                    float fLongSide, fShortSide;

                    switch (oDocContext.Rotation % 360)
                    {
                        case 90:
                        case 270:
                            fLongSide = oDocContext.ActivePage.Height;
                            fShortSide = oDocContext.ActivePage.Width;
                            break;
                        default:
                            fLongSide = oDocContext.ActivePage.Width;
                            fShortSide = oDocContext.ActivePage.Height;
                            break;
                    }

                    float fUnitSpace = GridSpacingInPoints;

                    float fGrids = fLongSide / fUnitSpace;
                    float fShortSideGrids = fShortSide / fUnitSpace;
                    float fScreenGridHolder = fDocScaledWidth / (fLongSide / fUnitSpace); // size of grid in screen

                    // Get the difference for the side that is *not* being gridded
                    float fDifference = fDocScaledWidth - ((int)(fGrids) * fScreenGridHolder);
                    float fShortSideDifference = fDocScaledHeight - ((int)(fShortSideGrids) * fScreenGridHolder);

                    switch (oDocContext.Rotation % 360)
                    {
                        case 90:
                            fOffsetX += fDifference; break;
                        case 180:
                            fOffsetX += fDifference;
                            fOffsetY += fShortSideDifference; break;
                        case 270:
                            fOffsetY += fShortSideDifference; break;
                    }

                    int nX;
                    if (e.X > fOffsetX)
                    {
                        // Same rounding as the integer BBPoint overload, using the event's X and
                        // Y.
                        nX = (int)((int)(((e.X - fOffsetX + (fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetX);
                    }
                    else
                    {
                        nX = (int)((int)(((e.X - fOffsetX + (-fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetX);
                    }
                    int nY;
                    if (e.Y > fOffsetY)
                    {
                        nY = (int)((int)(((e.Y - fOffsetY + (fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetY);
                    }
                    else
                    {
                        nY = (int)((int)(((e.Y - fOffsetY + (-fScreenGridHolder / 2)) / fScreenGridHolder)) * fScreenGridHolder + fOffsetY);
                    }
                    newPoint = new BBPoint(nX, nY);
                    // The grid-rounded pixel is stored in PDF space as the fallback for
                    // LastSnapPDFPoint.
                    m_oLastSnapGridPDFPoint = pDocumentCanvas.ScreenToPDF(newPoint);
                }
                if ((pAllowSnapContent || pAllowSnapMarkup) && SnapToContentOrMarkup)
                {
                    Page ePage = oDocContext.ActivePage;
                    // The raw event position goes to the content and markup snap as a fractional
                    // point and the grid-rounded pixel as the second point.
                    if (TrySnapContentOrMarkup(ePage, pAllowSnapContent, pAllowSnapMarkup, pDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y)), pDocumentCanvas.ScreenToPDF((BBPointF)newPoint), PDFVectorDataSnapAngle.None, oDocContext.Rotation, oDocContext.Scale * Redline.BaseScaleX, Redline.BaseScaleX))
                    {
                        if (pInvalidate)
                        {
                            Region oNewWidgetRegion = GetSnapContentWidgetRegion(pDocumentCanvas);
                            if (oWidgetRegion == null)
                            {
                                oWidgetRegion = oNewWidgetRegion;
                            }
                            else
                            {
                                oWidgetRegion.Union(oNewWidgetRegion);
                                oNewWidgetRegion.Dispose();
                            }
                        }
                        BBPoint oTmp;
                        if (m_bLastSnapContent)
                        {
                            // The snapped PDF point is turned back into a whole-pixel screen
                            // location for the new event.
                            oTmp = BBPoint.Round(pDocumentCanvas.PDFToScreen(m_oLastSnapContentPDFPoint));

                            return new MouseEventArgs(e.Button, e.Clicks, oTmp.X, oTmp.Y, e.Delta);
                        }

                        oTmp = BBPoint.Round(pDocumentCanvas.PDFToScreen(m_oLastSnapAnnotPDFPoint));
                        return new MouseEventArgs(e.Button, e.Clicks, oTmp.X, oTmp.Y, e.Delta);
                    }
                }

                m_bLastSnapContent = false;
                m_bLastSnapAnnot = false;
                // Without grid snapping newPoint still equals the event location, so the original
                // event is returned instead of a copy.
                return APreferences.Keg.SnapToGrid ? new MouseEventArgs(e.Button, e.Clicks, newPoint.X, newPoint.Y, e.Delta) : e;
            }
            finally
            {
                if (pInvalidate)
                {
                    if (oWidgetRegion != null)
                    {
                        pDocumentCanvas.Invalidate(oWidgetRegion);
                        oWidgetRegion.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Scales a PDF rectangle into application units and measures Y down from the page height
        /// instead of up from the bottom as in PDF space. On a 792-point page in inches, Y = 72
        /// becomes (792 − 72) / 72 = 10; width and height are only scaled.
        /// </summary>
        public BBRectangleF GetPDFToUnits(Page pPage, BBRectangleF pRectangle)
        {
            float unitMult = GetUnitMultiplier();
            float x = pRectangle.X * unitMult;
            float y = (pPage.Height - pRectangle.Y) * unitMult;
            float width = pRectangle.Width * unitMult;
            float height = pRectangle.Height * unitMult;
            return new BBRectangleF(x, y, width, height);
        }

        /// <summary>
        /// Public grid-only PDF snap. Clearing both flags makes LastSnapPDFPoint report the grid
        /// point and stops the content or markup marker from being drawn.
        /// </summary>
        public BBPointF GetGridSnapPointPDF(IDocumentCanvasCore pDocumentCanvas, BBPointF pPoint)
        {
            var newPoint = GetGridSnapPointPDF(pPoint, pDocumentCanvas.DocumentContext.ActivePage);
            m_bLastSnapContent = false;
            m_bLastSnapAnnot = false;
            return newPoint;
        }

        /// <summary>
        /// Rounds a PDF point to the grid in page space. Grid lines are spaced GridSpacingInPoints
        /// apart and measured from the crop box origin plus an offset chosen by the page's
        /// rotation. The point is returned unchanged without an active page, while CTRL is down, or
        /// with grid snapping off.
        /// </summary>
        private BBPointF GetGridSnapPointPDF(BBPointF pPoint, Page pActivePage)
        {
            if (pActivePage == null || _inputManager.CTRLDown)
            {
                return pPoint;
            }
            BBPointF newPoint = pPoint;
            if (APreferences.Keg.SnapToGrid)
            {
                float unitSpacingInPoints = GridSpacingInPoints;
                float x;
                float y;
                float offsetX;
                float offsetY;

                var rect = pActivePage.CropBox;
                // The offsets put grid lines at whole spacings measured back from the page height
                // or width. At 0 degrees, a 800-point height with 36-point spacing gives 800 − 22
                // × 36 − 36 = −28, so lines fall at 800, 764 and so on above the crop box origin.
                // At 90 degrees the crop box origin is used directly.
                switch(pActivePage.Rotate % 360)
                {
                    case 0:
                        var height = pActivePage.Height;
                        offsetX = 0;
                        offsetY = height - (int)(height / unitSpacingInPoints) * unitSpacingInPoints - unitSpacingInPoints;
                        break;
                    case 90:
                        offsetX = 0;
                        offsetY = 0;
                        break;
                    case 180:
                        var width = pActivePage.Width;
                        // At 180 degrees only X is measured back from the width; Y stays at the
                        // crop box origin.
                        offsetX = width - (int)(width / unitSpacingInPoints) * unitSpacingInPoints - unitSpacingInPoints;
                        offsetY = 0;
                        break;
                    case 270:
                        var width2 = pActivePage.Width;
                        height = pActivePage.Height;
                        // At 270 degrees both axes are measured back from the page size.
                        offsetX = width2 - (int)(width2 / unitSpacingInPoints) * unitSpacingInPoints - unitSpacingInPoints;
                        offsetY = height - (int)(height / unitSpacingInPoints) * unitSpacingInPoints - unitSpacingInPoints;
                        break;
                    // Other rotations use the crop box origin unshifted; the x and y set here are
                    // overwritten just below.
                    default:
                        x = 0;
                        y = 0;
                        offsetX = 0;
                        offsetY = 0;
                        break;
                }
                // Adds half a cell and truncates, with no separate branch for points before the
                // origin. With 36-point spacing and no offsets, X = 50 gives 68 / 36 ≈ 1.89, so
                // 36, and X = 55 gives 73 / 36 ≈ 2.03, so 72.
                x = (int)(((pPoint.X - rect.X - offsetX + (unitSpacingInPoints / 2)) / unitSpacingInPoints)) * unitSpacingInPoints + offsetX + rect.X;
                y = (int)(((pPoint.Y - rect.Y - offsetY + (unitSpacingInPoints / 2)) / unitSpacingInPoints)) * unitSpacingInPoints + offsetY + rect.Y;
                newPoint = new BBPointF(x, y);
                // Stored so LastSnapPDFPoint can fall back to it; callers in this class clear the
                // content and markup flags when the grid point is their result.
                m_oLastSnapGridPDFPoint = newPoint;
            }
            return newPoint;
        }
        #endregion
    }
}
