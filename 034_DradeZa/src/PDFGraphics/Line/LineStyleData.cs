using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Line.Components;
using DradeZa.PDFGraphics.Line.Iterators;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Line
{
    /// <summary>
    /// Stores all line rendering data for a linestyle
    /// </summary>
    public class LineStyleData : IEnumerable<LineData>
    {
        #region Constants
        internal const string KEY_LINE = "Line";
        internal const string KEY_SCALE_WIDTH_LINE_WIDTH = "ScaleWithLineWidth";

        private static readonly string KEY_GRAPHICS_STATE_NAME = "BBGS_LINE";
        #endregion

        #region Private Data

        #region Data
        private List<LineData> m_oLines;
        private Boolean m_bScaleWithLineWidth;
        #endregion

        #endregion

        #region Constructor
        public LineStyleData()
        {
            m_oLines = new List<LineData>();
            m_bScaleWithLineWidth = false;
        }

        /// <summary>
        /// Used when reading a saved style back from a PDF array, whose layout is an optional
        /// leading bool followed by one array per line.
        /// </summary>
        internal LineStyleData(Document pDoc, PDFArray pArray)
        {
            m_oLines = new List<LineData>();
            Parse(pDoc, pArray);
        }

        internal LineStyleData(XElement pXel)
        {
            m_oLines = new List<LineData>();
            Parse(pXel);
        }

        /// <summary>
        /// Deep copy: each line is cloned, so editing the copy never alters the source style's
        /// lines.
        /// </summary>
        internal LineStyleData(LineStyleData pCopyFrom)
        {
            m_oLines = new List<LineData>();
            foreach (LineData oLine in pCopyFrom.m_oLines)
            {
                m_oLines.Add(oLine.Clone());
            }
            m_bScaleWithLineWidth = pCopyFrom.m_bScaleWithLineWidth;
        }
        #endregion Constructor

        #region Internal Methods

        /// <summary>
        /// Encodes this line style data into a form which we can save
        /// </summary>
        internal PDFArray Encode()
        {
            // The scale flag always goes first; the array parser treats a leading PDFBool as that
            // flag and reads every later entry as a line.
            PDFArray oRes = new PDFArray();
            oRes.Add(m_bScaleWithLineWidth);
            foreach (LineData oLine in m_oLines)
            {
                oRes.Add(oLine.Encode());
            }
            return oRes;
        }

        /// <summary>
        /// Draws the preview of this linedata by drawing it on the borders of a rectangle
        /// </summary>
        public void DrawPreview(APDFGraphics pGraphics, BBColor pForeColor, BBRectangleF pRectangle, BBPointF p1, BBPointF p2, int pLineIndex)
        {

            try
            {
                pGraphics.PushGS(GSCloneEnum.Matrix);
                pGraphics.IntersectClip(pRectangle);
                // Scale is capped at 2, so a tiny style never draws larger than twice its real
                // size in the preview.
                float fScale = 2.0f;
                bool bScalePassedIn = true;
                List<LineData> oLinesToDraw;
                // A negative index previews every line at its own offset; a valid index previews
                // just that line, centred on the path, because its offset is not applied.
                if (pLineIndex < 0)
                {
                    oLinesToDraw = m_oLines;
                }
                else
                {
                    bScalePassedIn = false;
                    oLinesToDraw = new List<LineData>();
                    oLinesToDraw.Add(m_oLines[pLineIndex]);
                }
                //Mapping from pdf space to stylepreview space:
                //  Width maps fairly easily, just search for the max width, as everything else centers around this line.
                //  Height doesn't map so aswell, as we have 2 values here. The vertical extents of the linedata and the vertical offsets of the actual line components themselves. 
                //      We need to cater to the worst case values from both of these values, so we map that worst case to the height of the rectangle. With the worst case leaving us
                //      10% above and below in the extent maps.
                float fWidth = 0;
                float fHeight = 0;
                float fMinY = 0, fMaxY = 0;
                foreach (LineData oData in oLinesToDraw)
                {
                    float fMinYEx = oData.Offset;
                    float fMaxYEx = oData.Offset;
                    float fLocalWidth = 0;
                    foreach (ALineComponent oTrace in oData)
                    {
                        fLocalWidth += oTrace.Width;
                        float fMinYLocal = oTrace.MinY + oData.Offset;
                        float fMaxYLocal = oTrace.MaxY + oData.Offset;
                        if (fMinYLocal < fMinYEx)
                        {
                            fMinYEx = fMinYLocal;
                        }
                        if (fMaxYLocal > fMaxYEx)
                        {
                            fMaxYEx = fMaxYLocal;
                        }
                    }
                    if (fLocalWidth > fWidth)
                    {
                        fWidth = fLocalWidth;
                    }
                    if (fMinYEx < fMinY)
                    {
                        fMinY = fMinYEx;
                    }
                    if (fMaxYEx > fMaxY)
                    {
                        fMaxY = fMaxYEx;
                    }
                }
                // Height is symmetric about the path, since the preview line sits in the middle of
                // the rectangle. Example: extents from -3 to 5 give a height of 10.
                fHeight = Math.Max(Math.Abs(fMinY), Math.Abs(fMaxY)) * 2;
                if (BBMath.IsZero(fWidth))
                {
                    if (BBMath.IsZero(fHeight))
                    {
                        fScale = 2.0f;
                    }
                    else
                    {
                        // 0.8 leaves 10% of the rectangle free above and below. Example: a 50 high
                        // rectangle and a height of 10 give a scale of 4, which is then capped to
                        // 2.
                        fScale = pRectangle.Height * 0.8f / fHeight;
                    }
                }
                else if (BBMath.IsZero(fHeight))
                {
                    fScale = pRectangle.Width / fWidth;
                }
                else
                {
                    fScale = Math.Min(pRectangle.Width / fWidth, pRectangle.Height * 0.8f / fHeight);
                }
                if (fScale > 2.0f)
                {
                    fScale = 2.0f;
                }

                //Finally we can draw!
                using (IPDFPen oPen = pGraphics.CreatePen(pForeColor, 2.0f))
                {
                    foreach (LineData oData in oLinesToDraw)
                    {
                        float fVerticalDistance = 0.0f;
                        if (bScalePassedIn)
                        {
                            fVerticalDistance = oData.Offset * fScale;
                        }
                        // The two ends are pushed in opposite directions because the line runs
                        // reversed, so both points land on the same side.
                        BBPointF bp1 = GraphicUtil.GetNormalFromLine(p1, p2, -fVerticalDistance);
                        BBPointF bp2 = GraphicUtil.GetNormalFromLine(p2, p1, fVerticalDistance);

                        DrawPreview(pGraphics, oPen, bp1, bp2, oData, fScale);
                    }
                    // The using block disposes the pen again; the explicit call before it just
                    // releases it earlier.
                    oPen.Dispose();
                    return;
                }
            }
            finally
            {
                pGraphics.PopGS();
            }
        }

        /// <summary>
        /// Renders the preview of a linedata at a given height offset.
        /// </summary>
        private void DrawPreview(APDFGraphics pGraphics, IPDFPen pPen, BBPointF p1, BBPointF p2, LineData pLine, float pScale)
        {
            // A line with no components previews as a plain solid stroke.
            if (pLine.Count == 0)
            {
                pGraphics.DrawLine(pPen, p1, p2);
                return;
            }
            else
            {
                float fLength = 0.0f;
                foreach (var oCompTemp in pLine)
                {
                    fLength += oCompTemp.Width;
                }

                // If every component has zero width, the component cycle below would never move
                // along the line and would loop forever, so nothing is drawn.
                if (BBMath.IsZero(fLength))
                {
                    return;
                }
                LineIterator oLineIt = new LineIterator(p1, p2);
                Int32 iCurrentComp = 0;
                BBPointF oLeftOverPt = p1;

                while (true)
                {
                    var oCurrentComp = pLine[iCurrentComp];

                    float fFootPrint = oCurrentComp.Width * pScale;
                    // A zero width component is drawn at a single point and takes up no length.
                    if (BBMath.IsZero(fFootPrint))
                    {
                        oCurrentComp.DrawPreview(pGraphics, pPen, oLeftOverPt, oLeftOverPt, pScale);
                    }
                    else
                    {
                        BBPointF[] oPts;
                        float fActualDistance;
                        oLineIt.TryGetNext(fFootPrint, out oPts, out fActualDistance);
                        if (oPts == null)
                        {
                            break;
                        }
                        BBPointF fLastPt = oPts[oPts.Length - 1];
                        oCurrentComp.DrawPreview(pGraphics, pPen, oLeftOverPt, fLastPt, pScale);
                        oLeftOverPt = fLastPt;

                        // The iterator returned less than was asked for, which means the preview
                        // line has run out.
                        if (fActualDistance < fFootPrint)
                        {
                            break;
                        }
                    }
                    iCurrentComp = (iCurrentComp + 1);
                    // Components repeat cyclically until the line is used up.
                    iCurrentComp = iCurrentComp % pLine.Count;
                }
            }
        }

        /// <summary>
        /// Works out how far the style reaches on each side of the path. The reach on each side
        /// includes at least half the border width. A clockwise path swaps the two sides.
        /// </summary>
        internal void GetBorderOffsets(Boolean pClockWise, float pBorderWidth, out float pBorderA, out float pBorderB)
        {
            pBorderA = pBorderWidth / 2.0f;
            pBorderB = pBorderWidth / 2.0f;
            if (m_oLines.Count > 0)
            {
                float fMinY = Single.MaxValue;
                float fMaxY = Single.MinValue;
                foreach (LineData oLine in m_oLines)
                {
                    if (oLine.Offset < fMinY)
                    {
                        fMinY = oLine.Offset;
                    }
                    if (oLine.Offset > fMaxY)
                    {
                        fMaxY = oLine.Offset;
                    }
                }
                // When all offsets lie on one side, the other side's extent is clamped to the path
                // itself (0), so it still gets half the border width. Example: offsets -4 and -2
                // give a min of -4 and a max of 0.
                if (fMinY < 0.0f && fMaxY < 0.0f)
                {
                    fMaxY = 0.0f;
                }
                if (fMinY > 0.0f && fMaxY > 0.0f)
                {
                    fMinY = 0.0f;
                }

                float fScale = m_bScaleWithLineWidth ? pBorderWidth : 1.0f;

                // The scale never drops below 0.1, so a very thin or zero border width cannot
                // collapse the offsets to nothing. The same clamp is used in Render and DrawCurve.
                if (fScale < 0.1f)
                {
                    fScale = 0.1f;
                }

                fMinY *= fScale;
                fMaxY *= fScale;

                // Example: a border width of 2, an unscaled min of -4 and a max of 0 give pBorderA
                // = 5 and pBorderB = 1.
                fMinY -= pBorderA;
                fMaxY += pBorderB;
                pBorderA = Math.Abs(fMinY);
                pBorderB = Math.Abs(fMaxY);

                if (pClockWise)
                {
                    float fTemp = pBorderA;
                    pBorderA = pBorderB;
                    pBorderB = fTemp;
                }
            }
        }

        /// <summary>
        /// Renders this LineStyle to the given formobject with a color and width
        /// </summary>
        internal void Render(Int32 pPageRotation, FormObject pFormObject, PDFContentBuilder pPCB, List<PolyPointItem> pPoints, Boolean pClosed, BBColor pColor, float pLineWidth, float pOpacity, float pFillOpacity)
        {
            Boolean bCleanUp = false;
            // Only the stroke opacity is written into the state, but a fill opacity below 1 still
            // makes the state get applied.
            if (pOpacity < 1.0f || pFillOpacity < 1.0f)
            {
                bCleanUp = true;
                pPCB.Push();
                PDFExtendedGraphicsState oGraphicsState = pFormObject.GetExtendedGraphicsState(KEY_GRAPHICS_STATE_NAME);
                oGraphicsState.AlphaFill = pOpacity;
                oGraphicsState.AlphaStroke = pOpacity;
                pPCB.SetGraphicsState(KEY_GRAPHICS_STATE_NAME);
            }
            else
            {
                // At full opacity, any graphics state left by an earlier semi-transparent render
                // is removed, so it cannot keep making this form object transparent.
                if (pFormObject.GetResource("ExtGState", KEY_GRAPHICS_STATE_NAME) is PDFDictionary)
                {
                    pFormObject.SetResourcePtr("ExtGState", KEY_GRAPHICS_STATE_NAME, null);
                }
            }


            float fScale = m_bScaleWithLineWidth ? pLineWidth : 1.0f;

            if (fScale < 0.1f)
            {
                fScale = 0.1f;
            }
            foreach (LineData oLine in m_oLines)
            {

                //Offset the path if required, and pass it to an actual line drawer function
                List<PolyPointItem> oCurtPoints = pPoints;
                if (!BBMath.IsZero(oLine.Offset))
                {
                    // The offset is negated so that positive offsets land on the side the
                    // component geometry expects. The offset path is rebuilt for each line, and
                    // pPoints itself is left as it is.
                    oCurtPoints = CurveOffsetter.OffsetPath2(pPoints, -oLine.Offset * fScale, pPCB, pClosed);
                }
                DrawCurve(pPageRotation, pFormObject, pPCB, oCurtPoints, pClosed, oLine, pColor, pLineWidth);
            }
            if (bCleanUp)
            {
                pPCB.Pop();
            }
        }

        private void DrawCurve(Int32 pPageRotation, FormObject pFormObject, PDFContentBuilder pPCB, List<PolyPointItem> pPoints, Boolean pClosed, LineData pDash, BBColor pColor, float pLineWidth)
        {

            //If the pDash is null or empty just draw the pPoints as straight up as possible
            if (pDash == null || pDash.Count == 0)
            {
                if (pPoints.Count > 1)
                {
                    PolyPointItem pLast = pPoints[0];
                    pPCB.MoveTo(pLast.Point);
                    //We have lines
                    for (Int32 i = 1; i < pPoints.Count; i++)
                    {
                        PolyPointItem pCur = pPoints[i];
                        // When only one side has a control point, the point itself stands in for
                        // the missing one, so a single sided handle still gives a cubic curve.
                        if (pLast.HasControlPointNext && pCur.HasControlPointPrev)
                        {
                            pPCB.CurveTo(pLast.ControlPointNext, pCur.ControlPointPrev, pCur.Point);
                        }
                        else if (!pLast.HasControlPointNext && pCur.HasControlPointPrev)
                        {
                            pPCB.CurveTo(pLast.Point, pCur.ControlPointPrev, pCur.Point);
                        }
                        else if (pLast.HasControlPointNext && !pCur.HasControlPointPrev)
                        {
                            pPCB.CurveTo(pLast.ControlPointNext, pCur.Point, pCur.Point);
                        }
                        else
                        {
                            pPCB.LineTo(pCur.Point);
                        }
                        pLast = pCur;
                        continue;
                    }
                    if (pClosed)
                    {
                        PolyPointItem pCur = pPoints[0];
                        if (pCur.HasControlPointPrev)
                        {
                            if (pLast.HasControlPointNext)
                            {
                                pPCB.CurveTo(pLast.ControlPointNext, pCur.ControlPointPrev, pCur.Point);
                            }
                            else
                            {
                                pPCB.CurveTo(pLast.Point, pCur.ControlPointPrev, pCur.Point);
                            }
                        }
                        else
                        {
                            // A closing segment with no control points needs no explicit edge,
                            // because ClosePath draws that straight edge.
                            if (pLast.HasControlPointNext)
                            {
                                pPCB.CurveTo(pLast.ControlPointNext, pCur.Point, pCur.Point);
                            }
                        }
                        pPCB.ClosePath();
                    }
                    pPCB.Stroke();
                    return;
                }
            }
            else
            {
                float fScale = m_bScaleWithLineWidth ? pLineWidth : 1.0f;
                if (fScale < 0.1f)
                {
                    fScale = 0.1f;
                }

                //First initalize all the line styles
                Boolean bHasFillers = false;
                foreach (var oItem in pDash)
                {
                    // Every component is initialised before any geometry is written, since Flush
                    // later emits what was gathered during the walk.
                    oItem.Init(pFormObject);
                    if (oItem.RequiresFillColor)
                    {
                        bHasFillers = true;
                    }
                }

                if (bHasFillers)
                {
                    pPCB.Push();
                    pPCB.SetFillRGB(pColor);
                }

                //Keeping track of what element of the Dash we are currently writing
                int iCurrentDashIndex = 0;
                //Holds how much space we have left in the dash from what our previous component didn't take up
                float fLeftOverDash = 0f;

                if (pPoints.Count > 1)
                {
                    //Holds the a couple of geometry runs to write at one time
                    List<LineRunLengthItem> oCurrentGeometry = new List<LineRunLengthItem>();


                    PolyPointItem pLast = pPoints[0];
                    BBPointF fLastPt = pPoints[0].Point;

                    ASegIterator oLine = null;
                    Boolean bIsFirst = true;


                    for (int i = 1; i < pPoints.Count; i++)
                    {

                        PolyPointItem pCur = pPoints[i];

                        ProccessDrawSegment(pPCB, ref pLast, pCur, pDash, ref oCurrentGeometry, ref oLine,
                            ref fLastPt, ref iCurrentDashIndex, ref fLeftOverDash, ref bIsFirst, pClosed, fScale);
                    }

                    if (pClosed)
                    {
                        PolyPointItem pCur = pPoints[0];

                        ProccessDrawSegment(pPCB, ref pLast, pCur, pDash, ref oCurrentGeometry, ref oLine,
                            ref fLastPt, ref iCurrentDashIndex, ref fLeftOverDash, ref bIsFirst, pClosed, fScale);
                    }

                    // Anything still held in the running path after the last segment is written as
                    // the final dash, with pIsLast set to true.
                    ALineComponent oCurrentComp = pDash[iCurrentDashIndex];
                    // The angle falls back to 0 only when no segment iterator was created.
                    float fAngle = oLine != null ? oLine.CurrentAngle : 0;

                    BBPointF oJunk;
                    ProcessWriteDash(pPCB, pDash, ref oCurrentComp, ref iCurrentDashIndex, fLastPt, oCurrentGeometry, fAngle, false, true, pClosed, fScale, out oJunk);

                }
                // This stroke covers the plain path segments written so far; component specific
                // output comes from Flush.
                pPCB.Stroke();

                //Flush all the dashes
                foreach (var oItem in pDash)
                {
                    // Flush runs after Stroke, so each component's own output is written once,
                    // with the same scale used during layout.
                    oItem.Flush(pPageRotation, pFormObject, pPCB, pColor, pClosed, fScale);
                }



                if (bHasFillers)
                {
                    pPCB.Pop();
                }

            }
        }

        //Process to drawing a segment by writing the appropiate dashes
        private void ProccessDrawSegment(
                PDFContentBuilder pPCB,
                ref PolyPointItem pLast, PolyPointItem pCur,
                LineData pDash,
                ref List<LineRunLengthItem> pRunningPath,
                ref ASegIterator pIter,
                ref BBPointF pLastPt,
                ref int pDashIndex,
                ref float pLeftOverDash,
                ref Boolean pIsFirst,
                Boolean pClosed,
                float pScale)
        {
            pPCB.ExtendBoundingBox(pLast.Point);
            pPCB.ExtendBoundingBox(pCur.Point);

            //Process the point into a bezier curve or if its a straight line just into a line
            if (pLast.HasControlPointNext || pCur.HasControlPointPrev)
            {
                pIter = new CurveIterator(
                    pLast.Point,
                    pLast.ControlPointNext,
                    pCur.ControlPointPrev,
                    pCur.Point);

                pPCB.ExtendBoundingBox(pLast.ControlPointNext);
                pPCB.ExtendBoundingBox(pCur.ControlPointPrev);
            }
            else
            {
                pIter = new LineIterator(pLast.Point, pCur.Point);
            }

            //We need to fit the left over dash into this segment first
            float fActualDistance;
            BBPointF[] oPts;

            // A dash that was cut short in the previous segment is finished first, so dashes run
            // continuously across segment joins.
            if (pLeftOverDash > 0.0f)
            {
                if (pIter.TryGetNext(pLeftOverDash, out oPts, out fActualDistance))
                {
                    // Some of the dash is still unfinished, so the rest carries over to the next
                    // segment.
                    pLeftOverDash = pLeftOverDash - fActualDistance;

                    ALineComponent oCurrentComp = pDash[pDashIndex];

                    //We have aleftover dash that we need to add to close the hole
                    pRunningPath.Add(new LineRunLengthItem(fActualDistance, oPts));

                    if (pLeftOverDash > 0.0f)
                    {
                        //We dont have to write this out yet, finish this iteration
                        pLast = pCur;
                        return;
                    }
                    else
                    {
                        BBPointF oLastPt;
                        //We do have to write this out
                        ProcessWriteDash(pPCB, pDash, ref oCurrentComp, ref pDashIndex, pLastPt, pRunningPath, pIter.CurrentAngle, pIsFirst, false, pClosed, pScale, out oLastPt);
                        // The dash index always advances with wraparound, so component order
                        // cycles through the LineData.
                        pDashIndex = pDashIndex + 1;
                        pDashIndex = pDashIndex % pDash.Count;
                        pLastPt = oLastPt;
                        pRunningPath = new List<LineRunLengthItem>();
                        pIsFirst = false;
                    }
                }
                else
                {
                    //We didn't get far enough along this segment to finish the dash we are working on.
                    pLast = pCur;
                    return;
                }
            }



            //We are out of left over dash, hop into the loop
            int iZeroWidthCount = 0;
            while (true)
            {
                //Get the next dash we want to write
                ALineComponent oCurrentComp = pDash[pDashIndex];

                //Precompute the width of this component and make sure its sane
                float fWidth = oCurrentComp.Width * pScale;

                // With zero width the component does not take up path length. A null running path
                // is passed, so ProcessWriteDash cannot use it to recover an end point.
                if (BBMath.IsZero(fWidth))
                {
                    //The component has no width, just write it immediately
                    BBPointF oLastPt;
                    ProcessWriteDash(pPCB, pDash, ref oCurrentComp, ref pDashIndex, pLastPt, null, pIter.CurrentAngle, pIsFirst, false, pClosed, pScale, out oLastPt);
                    pDashIndex = pDashIndex + 1;
                    pDashIndex = pDashIndex % pDash.Count;
                    pRunningPath = new List<LineRunLengthItem>();
                    pIsFirst = false;
                    // A full cycle of zero-width components never moves along the segment.
                    if (++iZeroWidthCount >= pDash.Count)
                        break;
                    continue;
                }

                //Construct a number of points that will be "Left o.. or right on" the actual line to fit this dash section
                if (!pIter.TryGetNext(fWidth, out oPts, out fActualDistance))
                {
                    //All done
                    break;
                }
                //Push back these points as our running path for this iteration because we currently need them in writing out the current dash

                pRunningPath.Add(new LineRunLengthItem(fActualDistance, oPts));

                //The distance we were able to create is more than enough to finish this dash
                if (fActualDistance >= fWidth)
                {

                    //Finally write this dash out
                    BBPointF oLastPt;
                    ProcessWriteDash(pPCB, pDash, ref oCurrentComp, ref pDashIndex, pLastPt, pRunningPath, pIter.CurrentAngle, pIsFirst, false, pClosed,  pScale,  out oLastPt);
                    pDashIndex = pDashIndex + 1;
                    pDashIndex = pDashIndex % pDash.Count;
                    pLastPt = oLastPt;
                    pRunningPath = new List<LineRunLengthItem>();
                    pIsFirst = false;
                    iZeroWidthCount = 0;
                }
                else
                {
                    //The distance we were able to create is not enough to finish this dash.
                    //A vertically centered dash that doesn't fit completely into this segment is not written out;
                    //instead we join to the end of the segment, otherwise we
                    //save the left over dash and mark down how much we still need.
                    if (oCurrentComp.IsVerticallyCentered)
                    {
                        pPCB.MoveTo(pLastPt);
                        pPCB.LineTo(pCur.Point);
                        pRunningPath = new List<LineRunLengthItem>();

                        pLast = pCur;
                        pLastPt = pCur.Point;
                        pLeftOverDash = 0.0f;
                        return;
                    }

                    // Example: with a width of 10 and only 6 left in the segment, 4 carries over
                    // into the next segment.
                    pLeftOverDash = fWidth - fActualDistance;

                    //We are done the current segment.
                    pLast = pCur;
                    return;
                }
            }

            //We are done with this segement
            pLast = pCur;
        }

        //Handles writing a dash & figuring out its refernce if this dash does not fit in the current running path
        private void ProcessWriteDash(PDFContentBuilder pPCB,
                LineData pDash,
                ref ALineComponent pCurDash,
                ref int pDashIndex,
                BBPointF pLastPt,
                List<LineRunLengthItem> pRunningPath,
                float pAngle,
                Boolean pIsFirst,
                Boolean pIsLast,
                Boolean pClosed,
                float pScale,
                out BBPointF pNewLast)
        {
            //We attempt to write out the current dash from the last point along the running path.
            //If it fails, we step back to the previous dash and try again, until we come back around
            //to the dash we started with.
            ALineComponent oStartComp = pCurDash;
            while (!pCurDash.TryWrite(pPCB, pLastPt, pRunningPath, pAngle, pIsFirst, pIsLast, pClosed, pScale, out pNewLast))
            {
                //If it wasn't successful we move on to the previous dash
                //We do this repeatedly to accomodate for all cases of the dash requirement for this particular run
                pDashIndex = pDashIndex - 1;
                if (pDashIndex < 0)
                {
                    pDashIndex = pDashIndex + pDash.Count;
                }
                pCurDash = pDash[pDashIndex];

                // The comparison is by reference, so the walk stops after at most one full cycle.
                // If the same component instance appears twice, the walk stops early.
                if (pCurDash == oStartComp)
                {
                    if (pRunningPath != null)
                    {
                        //All the flags got set to failed to write, so just figure out the last pt were it should be
                        LineRunLengthItem oItem = pRunningPath[pRunningPath.Count - 1];
                        pNewLast = oItem.Points[oItem.Points.Length - 1];
                    }
                    return;
                }
            }
        }
        #endregion

        #region Private Methods
        private void Parse(Document pDoc, PDFArray pArray)
        {
            m_oLines.Clear();
            m_bScaleWithLineWidth = false;
            if (pArray.Length > 0)
            {
                Int32 iCurIndex = 0;
                // A leading bool is optional. Without one, the flag defaults to false and parsing
                // starts from index 0.
                PDFBool pBoolFirst = pArray[0] as PDFBool;
                if (pBoolFirst != null)
                {
                    m_bScaleWithLineWidth = pBoolFirst.Value;
                    iCurIndex = 1;
                }
                else
                {
                    m_bScaleWithLineWidth = false;
                }


                for (int i = iCurIndex; i < pArray.Length; i++)
                {
                    // Entries may be indirect references and are resolved first. Anything that is
                    // not an array is skipped without an error.
                    PDFArray pCurItem = pDoc.GetXRefItem(pArray[i]) as PDFArray;
                    if (pCurItem != null)
                    {
                        LineData pDash = new LineData(pCurItem);
                        m_oLines.Add(pDash);
                    }
                }
            }
        }

        private void Parse(XElement pXel)
        {
            m_oLines.Clear();

            var oAtr = pXel.Attribute(KEY_SCALE_WIDTH_LINE_WIDTH);
            // A missing attribute means false. A value other than true or false makes
            // Boolean.Parse throw.
            m_bScaleWithLineWidth = oAtr != null ? Boolean.Parse(oAtr.Value) : false;

            foreach (XElement oLineEl in pXel.Elements(KEY_LINE))
            {
                LineData oLineData = new LineData(oLineEl);
                m_oLines.Add(oLineData);
            }
        }

        internal void Save(XmlWriter pXmlWriter)
        {
            // This must be called while an element is open, because the attribute is written
            // before any child Line elements.
            pXmlWriter.WriteAttributeString(KEY_SCALE_WIDTH_LINE_WIDTH, m_bScaleWithLineWidth.ToString());
            foreach (LineData oLineData in m_oLines)
            {
                pXmlWriter.WriteStartElement(KEY_LINE);
                oLineData.Save(pXmlWriter);
                pXmlWriter.WriteEndElement();
            }
        }

        public LineStyleData Clone()
        {
            return new LineStyleData(this);
        }
        #endregion

        #region Public Properties

        public Boolean ScaleWithLineWidth
        {
            get { return m_bScaleWithLineWidth; }
            set { m_bScaleWithLineWidth = value; }
        }

        public int Count
        {
            get { return m_oLines.Count; }
        }

        public LineData this[int pIndex] { get { return m_oLines[pIndex]; } }
        #endregion

        #region Public Methods

        public IEnumerator<LineData> GetEnumerator()
        {
            foreach (var oItem in m_oLines)
            {
                yield return oItem;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (var oItem in m_oLines)
            {
                yield return oItem;
            }
        }

        public int IndexOf(LineData pLineData)
        {
            return m_oLines.IndexOf(pLineData);
        }

        /// <summary>
        /// Updates the vertical offset of a given line data
        /// </summary>
        public void UpdateOffset(LineData pLineData, float pOffset)
        {
            // Changing an offset requires re-sorting, so offsets must be set through here rather
            // than on the LineData directly.
            pLineData.SetOffset(pOffset);
            SortLines();
        }

        /// <summary>
        /// Creates a new line with a given vertial offset and adds it to this line style
        /// </summary>
        public LineData Add(float pOffset)
        {
            LineData pLineData = new LineData(pOffset);
            m_oLines.Add(pLineData);
            SortLines();
            return pLineData;
        }

        /// <summary>
        /// Deletes a given linedata from this linestyle
        /// </summary>
        public void Delete(LineData pLineData)
        {
            // Removing a line leaves the rest still sorted, so no re-sort is needed.
            m_oLines.Remove(pLineData);
        }
        #endregion

        #region Internal Methods
        private void SortLines()
        {
            m_oLines.Sort((x, y) => { return x.Offset.CompareTo(y.Offset); });
        }

        public List<String> LineStyleText
        {
            get
            {
                List<String> oRet = new List<string>();
                // Lines with no components are skipped and add no strings.
                foreach (LineData oData in this.Where(s=> s.Count != 0))
                {
                    oRet.AddRange(oData.Strings);
                }
                return oRet;
            }
        }
        #endregion
    }
}
