/*
 * Holds a list of LineData runs, each drawn parallel to the path at its own offset, plus a flag
 * that makes offsets and component widths scale with the pen width. Instances are loaded from a
 * PDF array (an optional leading bool, then one array per line) or from XML, and are written back
 * to both forms. DrawPreview fits all lines, or a single line, into a rectangle for on-screen
 * display. Generate writes PDF content: for each LineData it offsets the path and then either
 * strokes it plainly or walks each segment with an iterator. In the second case it hands the cut
 * pieces to the line components, whose TryWrite emits output, and Flush runs after the stroke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Line.Components;
using DradeZa.PDFGraphics.Line.Iterators;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Line
{
    public class LineStyleData : ICloneable, IEnumerable<LineData>, IEnumerable
    {
        /// <summary>
        /// Name of the extended graphics state resource that carries fill and stroke alpha for this
        /// style.
        /// </summary>
        private static readonly string kGSKey = "BBGS_LINE";

        private List<LineData> fList;
        /// <summary>
        /// When true, Generate and GetBorderOverlap multiply offsets and component widths by the
        /// pen or border width, clamped to at least 0.1. Otherwise the factor is 1.
        /// </summary>
        private bool fScaleWithLineWidth; 

        public LineStyleData()
        {
            fList = new List<LineData>();
            fScaleWithLineWidth = false;
        }
        /// <summary>
        /// The scale flag is set inside Init from the array's optional leading bool.
        /// </summary>
        internal LineStyleData(Document pDoc, PDFArray pArray)
        {
            fList = new List<LineData>();
            Init(pDoc, pArray);
        }
        internal LineStyleData(XmlNode pNode)
        {
            fList = new List<LineData>();
            Init(pNode);
        }
        /// <summary>
        /// Makes a deep copy: each LineData is cloned, so edits to the copy do not reach the source
        /// list.
        /// </summary>
        internal LineStyleData(LineStyleData pCopyFrom)
        {
            fList = new List<LineData>();
            foreach (LineData lData in pCopyFrom.fList)
                fList.Add(lData.Clone() as LineData);
            fScaleWithLineWidth = pCopyFrom.fScaleWithLineWidth;
        }

        #region Read / Write

        /// <summary>
        /// Writes the flag as the first element, then one array per line. Init(Document, PDFArray)
        /// reads this layout back.
        /// </summary>
        internal PDFArray Serialize()
        {
            PDFArray lArray = new PDFArray();

            lArray.Add(fScaleWithLineWidth);
            foreach (var lLineData in this.fList)
            {
                lArray.Add(lLineData.Serialize());
            }

            return lArray;
        }
        #endregion

        #region Draw
        /// <summary>
        /// A negative pLineIndex previews every line at its offset. Otherwise only that line is
        /// previewed, with its offset ignored so it stays on p1–p2. The caller's clip is restored
        /// at the end.
        /// </summary>
        public void DrawPreview(Graphics pGraphics, Color pForeColor, RectangleF pRectangle, PointF p1, PointF p2, int pLineIndex)
        {
            Region oldClip = pGraphics.Clip;
            Region clip = new Region(pRectangle);
            pGraphics.Clip = clip;

            float xScale = 2;
            bool previewScaleWithLineWidth = true;
            List<LineData> lineDataArray;
            if (pLineIndex < 0)
            {
                lineDataArray = fList;
            }
            else
            {
                previewScaleWithLineWidth = false;
                lineDataArray = new List<LineData>();
                lineDataArray.Add(fList[pLineIndex]);
            }
            // Measures the longest pattern and the vertical extent of all components including
            // offsets. minY and maxY start at 0, so the centre line is always inside the extent.
            float maxLenght = 0;
            float minY = 0;
            float maxY = 0;
            foreach (LineData lineData in lineDataArray)
            {
                float minLineheight = lineData.Offset;
                float maxLineheight = lineData.Offset;
                float curLength = 0;
                foreach (ALineComponent component in lineData)
                {
                    curLength += component.Width;
                    float componentTopY = component.MinY + lineData.Offset;
                    float componentBottomY = component.MaxY + lineData.Offset;
                    if (componentTopY < minLineheight)
                        minLineheight = componentTopY;
                    if (componentBottomY > maxLineheight)
                        maxLineheight = componentBottomY;
                }
                if (curLength > maxLenght)
                    maxLenght = curLength;
                if (minLineheight < minY)
                    minY = minLineheight;
                if (maxLineheight > maxY)
                    maxY = maxLineheight;
            }
            // The height is made symmetric about the centre line. For example, minY -3 and maxY 1
            // give 6.
            float totalLineHeight = Math.Max(Math.Abs(minY), Math.Abs(maxY)) * 2;
            // Picks a scale that fits the pattern length into the width and the height into 80% of
            // the rectangle, with fallbacks when either is zero. For example, a 100x20 rectangle,
            // length 40 and height 6 give min(2.5, 2.67) = 2.5, which the cap below reduces to 2.
            if (maxLenght.CompareFloat(0))
            {
                if (totalLineHeight.CompareFloat(0))
                {
                    xScale = 2;
                }
                else
                {
                    xScale = pRectangle.Height * 0.8f / totalLineHeight;
                }
            }
            else if (totalLineHeight.CompareFloat(0))
            {
                xScale = pRectangle.Width / maxLenght;
            }
            else
            {
                xScale = Math.Min(pRectangle.Width / maxLenght, pRectangle.Height * 0.8f / totalLineHeight);
            }

            if (xScale > 2)
            {
                xScale = 2;
            }

            
            Pen p = new Pen(pForeColor, 2);

            foreach (LineData lineData in lineDataArray)
            {
                float offset = 0;
                // previewScaleWithLineWidth is false only for single-line previews, which
                // therefore keep offset 0.
                if (previewScaleWithLineWidth)
                {
                    offset = lineData.Offset * xScale;
                }
                PointF start = p1.GetNormalFromLine(p2, -offset);
                PointF end = p2.GetNormalFromLine(p1, offset);
                DrawLine(pGraphics, p, start, end, lineData, xScale);
            }
            p.Dispose();
            pGraphics.Clip = oldClip;
            clip.Dispose();
        }
        /// <summary>
        /// A LineData with no components draws a plain line. Otherwise the pattern repeats along
        /// p1–p2: each component takes Width*pScaleX of the line from the iterator. A zero-width
        /// component is drawn at a single point without advancing along the line.
        /// </summary>
        private void DrawLine(Graphics pGraphics, Pen pPen, PointF p1, PointF p2, LineData pLineData, float pScaleX)
        {
            if (pLineData.Count == 0)
            {
                pGraphics.DrawLine(pPen, p1, p2);
            }
            else
            {
                float aPatternLength = 0;
                foreach (ALineComponent aComponent in pLineData)
                {
                    aPatternLength += aComponent.Width;
                }
                // If every component has zero width, nothing would ever advance the iterator and
                // the loop below would never end, so the method returns without drawing.
                if (aPatternLength.CompareFloat(0))
                    return;

                LineIterator aIterator = new LineIterator(p1, p2);

                int aPatternIndex = 0;
                PointF aStart = p1;
                while (true)
                {
                    ALineComponent aComponent = pLineData[aPatternIndex];
                    float aLenght = aComponent.Width * pScaleX;
                    if (aLenght.CompareFloat(0))
                    {
                        aComponent.DrawPreview(pGraphics, pPen, aStart, aStart, pScaleX);
                    }
                    else
                    {
                        PointF[] aPoints;
                        float rLength;
                        aIterator.TryGetNext(aLenght, out aPoints, out rLength);
                        if (aPoints == null)
                            break;

                        PointF aEnd = aPoints[aPoints.Length - 1];
                        aComponent.DrawPreview(pGraphics, pPen, aStart, aEnd, pScaleX);
                        aStart = aEnd;
                        // A shorter piece than requested means the line ended inside this
                        // component. That piece has already been drawn, so drawing stops.
                        if (rLength < aLenght)
                            break;
                    }

                    aPatternIndex++;
                    aPatternIndex = aPatternIndex % pLineData.Count;
                }
            }
        }
        #endregion

        #region Generate

        /// <summary>
        /// Computes how far the styled line reaches on each side of the path. It starts at half the
        /// border width per side and adds the scaled offset range. For example, offsets -2 and 3
        /// with border 4 and no scaling give L = |-2-2| = 4 and R = 3+2 = 5; pReversed swaps the
        /// two. An empty list leaves half the width on each side.
        /// </summary>
        internal void GetBorderOverlap(bool pReversed, float pBorderWidth, out float pStyleR, out float pStyleL)
        {
            pStyleR = pBorderWidth / 2.0f;
            pStyleL = pBorderWidth / 2.0f;
            if (fList.Count > 0)
            {
                float lMin = float.MaxValue;
                float lMax = float.MinValue;
                foreach (LineData lLineData in fList)
                {
                    if (lLineData.Offset < lMin)
                        lMin = lLineData.Offset;
                    if (lLineData.Offset > lMax)
                        lMax = lLineData.Offset;
                }
                // When all offsets lie on one side, the range is stretched to include 0, so the
                // centre line's half width is still counted. For example, offsets 1 and 3 give
                // lMin 0.
                if (lMin < 0 && lMax < 0)
                    lMax = 0;
                else if (lMin > 0 && lMax > 0)
                    lMin = 0;

                float lXScale = fScaleWithLineWidth ? pBorderWidth : 1.0f;
                if (lXScale < 0.1f)
                    lXScale = 0.1f;
                lMin *= lXScale;
                lMax *= lXScale;
                lMin -= pStyleL;
                lMax += pStyleR;
                pStyleL = Math.Abs(lMin);
                pStyleR = Math.Abs(lMax);
                if ( pReversed )
                {
                    float temp = pStyleL;
                    pStyleL = pStyleR;
                    pStyleR = temp;
                }
            }
        }
        /// <summary>
        /// With alpha below 1, the transparency state is set inside Push/Pop around all lines. Each
        /// LineData with a non-zero offset gets its own path, offset by -Offset*scale, before the
        /// per-line Generate runs.
        /// </summary>
        internal void Generate(Page pPage, FormObject pForm, PDFContentBuilder pBuilder, List<PolyPointItem> pPoints, bool pCloed, Color pColor, float pPenWidth, float pAlphaFill, float pAlphaStroke)
        {
            bool lAlpha = false;
            if (pAlphaFill < 1.0f || pAlphaStroke < 1.0f)
            {
                lAlpha = true;
                pBuilder.Push();
                PDFExtendedGraphicsState lExtGS = pForm.GetExtendedGraphicsState(kGSKey);
                lExtGS.AlphaFill = pAlphaFill;
                lExtGS.AlphaStroke = pAlphaStroke;
                pBuilder.SetGraphicsState(kGSKey);
            }
            else if (pForm.Get("ExtGState", kGSKey) is PDFDictionary)
            {
                pForm.Set("ExtGState", kGSKey, null);
            }
            float lXScale = fScaleWithLineWidth ? pPenWidth : 1.0f;
            if (lXScale < 0.1f)
                lXScale = 0.1f;
            foreach (LineData lLineData in fList)
            {
                List<PolyPointItem> lPoints = pPoints;
                if (!lLineData.Offset.CompareFloat(0))
                {
                    lPoints = CurveOffsetter.OffsetPath2(pPoints, -lLineData.Offset * lXScale, pBuilder, pCloed);
                }
                Generate(pPage, pForm, pBuilder, lPoints, pCloed, lLineData, pColor, pPenWidth);
            }
            if (lAlpha)
                pBuilder.Pop();
        }
        /// <summary>
        /// A LineData that is null or empty strokes the path directly. When only one side of a
        /// segment has a control point, the anchor point stands in for the missing one in CurveTo.
        /// Closing adds a curve only if a control point exists; otherwise ClosePath supplies the
        /// straight closing edge.
        /// </summary>
        private void Generate(Page pPage, FormObject pForm, PDFContentBuilder pBuilder, List<PolyPointItem> pPoints, bool pCloed, LineData pLineData, Color pColor, float pPenWidth)
        {
            if (pLineData == null || pLineData.Count == 0)
            {
                if (pPoints.Count > 1)
                {
                    var lLeft = pPoints[0];
                    pBuilder.MoveTo(lLeft.Point);
                    for (int i = 1; i < pPoints.Count; i++)
                    {
                        var lRight = pPoints[i];
                        if (lLeft.HasControlPointNext && lRight.HasControlPointPrev)
                        {
                            pBuilder.CurveTo(lLeft.ControlPointNext, lRight.ControlPointPrev, lRight.Point);
                        }
                        else if (!lLeft.HasControlPointNext && lRight.HasControlPointPrev)
                        {
                            pBuilder.CurveTo(lLeft.Point, lRight.ControlPointPrev, lRight.Point);
                        }
                        else if (lLeft.HasControlPointNext && !lRight.HasControlPointPrev)
                        {
                            pBuilder.CurveTo(lLeft.ControlPointNext, lRight.Point, lRight.Point);
                        }
                        else
                        {
                            pBuilder.LineTo(lRight.Point);
                        }
                        lLeft = lRight;
                    }
                    if (pCloed)
                    {
                        var lRight = pPoints[0];
                        if (lRight.HasControlPointPrev)
                        {
                            if (lLeft.HasControlPointNext)
                            {
                                pBuilder.CurveTo(lLeft.ControlPointNext, lRight.ControlPointPrev, lRight.Point);
                            }
                            else
                            {
                                pBuilder.CurveTo(lLeft.Point, lRight.ControlPointPrev, lRight.Point);
                            }
                        }
                        else
                        {
                            if (lLeft.HasControlPointNext)
                            {
                                pBuilder.CurveTo(lLeft.ControlPointNext, lRight.Point, lRight.Point);
                            }
                        }
                        pBuilder.ClosePath();
                    }
                    pBuilder.Stroke();
                }
            }
            else
            {
                float lXScale = fScaleWithLineWidth ? pPenWidth : 1.0f;
                if (lXScale < 0.1f)
                    lXScale = 0.1f;
                bool lNeedsFill = false;
                // Every component is given the form through Init before any writing. If any
                // component needs a fill colour, the stroke colour is set as fill inside a pushed
                // state that is popped at the end.
                foreach (var lRunComponent in pLineData)
                {
                    lRunComponent.Init(pForm);
                    if (lRunComponent.RequiresFillColor)
                        lNeedsFill = true;
                }
                if (lNeedsFill)
                {
                    pBuilder.Push();
                    pBuilder.SetFillRGB(pColor);
                }

                // State carried across segments by ref: the current component index, the length
                // still owed to a component that crosses a segment end, the pieces gathered for
                // it, the end point of the last written component, and whether anything has been
                // written yet.
                if (pPoints.Count > 1)
                {
                    List<LineRunLengthItem> lPoints = new List<LineRunLengthItem>();
                    var lLeft = pPoints[0];
                    PointF lEnd = pPoints[0].Point;
                    ASegIterator lIterator = null;
                    bool lFirst = true;
                    int lPatternIndex = 0;
                    float lLeftOverLength = 0;
                    for(int i = 1; i < pPoints.Count; ++i)
                    {
                        aGenerate(pBuilder, ref lLeft, pPoints[i], pLineData, ref lPoints, ref lIterator, ref lEnd, ref lPatternIndex, ref lLeftOverLength, ref lFirst, pCloed, lXScale);
                    }
                    if (pCloed)
                    {
                        aGenerate(pBuilder, ref lLeft, pPoints[0], pLineData, ref lPoints, ref lIterator, ref lEnd, ref lPatternIndex, ref lLeftOverLength, ref lFirst, pCloed, lXScale);
                    }
                    // After the last segment, the pending component is written with pLast set,
                    // using the pieces gathered so far. This way a component cut off at the end of
                    // the path still gets output.
                    ALineComponent lComponent = pLineData[lPatternIndex];
                    float lInitAngle = (lIterator != null) ? lIterator.CurrentAngle : 0;
                    aGenerate(pBuilder, pLineData, ref lComponent, ref lPatternIndex, lEnd, lPoints, lInitAngle, false, true, pCloed, lXScale, out lEnd);
                }
                pBuilder.Stroke();
                // Flush runs after Stroke, so components can add output of their own once the path
                // has been stroked.
                foreach (var lComponent in pLineData)
                {
                    lComponent.Flush(pPage, pForm, pBuilder, pColor, pCloed, lXScale);
                }
                if (lNeedsFill)
                    pBuilder.Pop();
            }
        }
        /// <summary>
        /// Handles one segment. It builds a curve iterator if either end has a control point and a
        /// line iterator otherwise, and extends the bounding box with the points and control points
        /// used. It first completes any component carried over from the previous segment, then
        /// writes components until the segment runs out. Every exit sets pLeft to pRight.
        /// </summary>
        private void aGenerate(PDFContentBuilder pBuilder, ref PolyPointItem pLeft, PolyPointItem pRight, LineData pLineData, ref List<LineRunLengthItem> pPoints, ref ASegIterator pIterator, ref PointF pEnd, ref int pPatternIndex, ref float pLeftOverLength, ref bool pFirst, bool pCloed, float pScale)
        {
            pBuilder.ExtendBoundingBox(pLeft.Point);
            pBuilder.ExtendBoundingBox(pRight.Point);
            if (pLeft.HasControlPointNext || pRight.HasControlPointPrev)
            {
                pIterator = new CurveIterator(pLeft.Point, pLeft.ControlPointNext, pRight.ControlPointPrev, pRight.Point);
                pBuilder.ExtendBoundingBox(pLeft.ControlPointNext);
                pBuilder.ExtendBoundingBox(pRight.ControlPointPrev);
            }
            else
            {
                pIterator = new LineIterator(pLeft.Point, pRight.Point);
            }
            float rLength;
            PointF[] aPoints;
            if (pLeftOverLength > 0)
            {
                if (pIterator.TryGetNext(pLeftOverLength, out aPoints, out rLength))
                {
                    pLeftOverLength -= rLength;
                    ALineComponent lComponent = pLineData[pPatternIndex];
                    pPoints.Add(new LineRunLengthItem(rLength, aPoints));
                    // The segment was shorter than the remainder, so the component stays open for
                    // the next segment.
                    if (pLeftOverLength > 0)
                    {
                        pLeft = pRight;
                        return;
                    }
                    PointF rEnd;
                    aGenerate(pBuilder, pLineData, ref lComponent, ref pPatternIndex, pEnd, pPoints, pIterator.CurrentAngle, pFirst, false, pCloed, pScale, out rEnd);
                    pPatternIndex++;
                    pPatternIndex = pPatternIndex % pLineData.Count;
                    pEnd = rEnd;
                    pPoints = new List<LineRunLengthItem>();
                    pFirst = false;
                }
                else
                {
                    pLeft = pRight;
                    return;
                }
            }

            int lZeroCount = 0;
            while (true)
            {
                ALineComponent lComponent = pLineData[pPatternIndex];
                float aLenght = lComponent.Width * pScale;
                if (aLenght.CompareFloat(0))
                {
                    PointF rEnd;
                    // A zero-width component is written with no pieces at the current end point
                    // and angle. pEnd does not move.
                    aGenerate(pBuilder, pLineData, ref lComponent, ref pPatternIndex, pEnd, null, pIterator.CurrentAngle, pFirst, false, pCloed, pScale, out rEnd);
                    pPatternIndex++;
                    pPatternIndex = pPatternIndex % pLineData.Count;
                    pPoints = new List<LineRunLengthItem>();
                    pFirst = false;
                    // A full cycle of zero-width parts never moves along the segment.
                    if (++lZeroCount >= pLineData.Count)
                        break;

                }
                else 
                {
                    // A false result means this segment is used up. pLeftOverLength stays as it
                    // was and no pieces were added, so the same component starts fresh on the next
                    // segment.
                    if (!pIterator.TryGetNext(aLenght, out aPoints, out rLength))
                        break;
                    pPoints.Add(new LineRunLengthItem(rLength, aPoints));
                
                    // The component crosses the segment end. The missing length is stored, and the
                    // pieces stay in pPoints to be finished by the next segment or by the final
                    // call in Generate.
                    if (rLength < aLenght)
                    {
                        pLeftOverLength = aLenght - rLength;
                        pLeft = pRight;
                        return;
                    }
                    else
                    {
                        PointF rEnd;
                        aGenerate(pBuilder, pLineData, ref lComponent, ref pPatternIndex, pEnd, pPoints, pIterator.CurrentAngle, pFirst, false, pCloed, pScale, out rEnd);
                        pPatternIndex++;
                        pPatternIndex = pPatternIndex % pLineData.Count;
                        pEnd = rEnd;
                        pPoints = new List<LineRunLengthItem>();
                        pFirst = false;
                        lZeroCount = 0;
                    }
                }
            }
            pLeft = pRight;
        }
        /// <summary>
        /// If a component refuses to write, earlier components (wrapping around the list) are tried
        /// with the same pieces. For example, with three components a failure at index 0 tries 2,
        /// then 1, and stops on returning to 0. pPatternIndex is ref, so the caller continues after
        /// whichever component wrote.
        /// </summary>
        private void aGenerate(PDFContentBuilder pBuilder, LineData pLineData, ref ALineComponent pStartComponent, ref int pPatternIndex, PointF pStart, List<LineRunLengthItem> pPoints, float pInitAngle, bool pFirst, bool pLast, bool pCloed, float pScale, out PointF pEnd)
        {
            ALineComponent lInitialComponent = pStartComponent;
            while (!pStartComponent.TryWrite(pBuilder, pStart, pPoints, pInitAngle, pFirst, pLast, pCloed, pScale, out pEnd))
            {
                pPatternIndex--;
                if (pPatternIndex < 0)
                    pPatternIndex = pPatternIndex + pLineData.Count;
                pStartComponent = pLineData[pPatternIndex];
                if (pStartComponent == lInitialComponent)
                {
                    // When no component wrote and pieces exist, pEnd becomes the last point of the
                    // last piece, so the next component starts where this stretch ended.
                    if (pPoints != null)
                    {
                        LineRunLengthItem aLastPoint = pPoints[pPoints.Count - 1];
                        pEnd = aLastPoint.Points[aLastPoint.Points.Length - 1];
                    }
                    break;
                }
            }
        }

        #endregion

        #region Read / Write

        /// <summary>
        /// A leading PDFBool is optional; without one the flag stays false and line arrays start at
        /// index 0. Entries that do not dereference to an array are skipped.
        /// </summary>
        private void Init(Document pDoc, PDFArray pArray)
        {
            fList.Clear();
            this.fScaleWithLineWidth = false;
            if (pArray.Length > 0)
            {
                int startIndex = 0;
                PDFBool swl = pArray[0] as PDFBool;
                if (swl != null)
                {
                    this.fScaleWithLineWidth = swl.Value;
                    startIndex = 1;
                }
                else
                    this.fScaleWithLineWidth = false;

                for (int i = startIndex; i < pArray.Length; i++)
                {
                    PDFArray lLine = pDoc.DereferenceArray(pArray[i]) as PDFArray;
                    if (lLine != null)
                    {
                        LineData lLineData = new LineData(lLine);
                        fList.Add(lLineData);
                    }
                }
            }
        }
        private void Init(XmlNode pNode)
        {
            fList.Clear();

            XmlNode lScaleNode = pNode.Attributes.GetNamedItem("ScaleWithLineWidth");
            // A missing attribute gives false. bool.Parse throws on text other than true or false.
            this.fScaleWithLineWidth = lScaleNode != null ? bool.Parse(lScaleNode.Value) : false;

            var lLineNodes = pNode.SelectNodes("Line");
            foreach (XmlNode nNode in lLineNodes)
            {
                LineData lData = new LineData(nNode);
                fList.Add(lData);
            }
        }
        /// <summary>
        /// Writes an attribute, so the caller must already have opened the element. Each line
        /// becomes a child "Line" element, which is the form Init(XmlNode) reads.
        /// </summary>
        internal void Serialize(XmlTextWriter pWriter)
        {
            pWriter.WriteAttributeString("ScaleWithLineWidth", fScaleWithLineWidth.ToString());
            foreach (LineData nLineData in fList)
            {
                pWriter.WriteStartElement("Line");
                nLineData.Serialize(pWriter);
                pWriter.WriteEndElement();
            }
        }
        public object Clone()
        {
            return new LineStyleData(this);
        }
        #endregion

        #region IList

        public bool ScaleWithLineWidth
        {
            get { return fScaleWithLineWidth; }
            set { fScaleWithLineWidth = value; }
        }
        public int Count
        {
            get { return fList.Count; }
        }
        public LineData this[int pIndex]
        {
            get { return fList[pIndex]; }
        }
        public IEnumerator<LineData> GetEnumerator()
        {
            foreach (LineData nLineData in fList)
            {
                yield return nLineData;
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (LineData nLineData in fList)
            {
                yield return nLineData;
            }
        }

        public int IndexOf(LineData pLineData)
        {
            return fList.IndexOf(pLineData);
        }
        /// <summary>
        /// Add and UpdateOffset re-sort by offset. Lists loaded from PDF or XML keep their stored
        /// order until one of them is called.
        /// </summary>
        public void UpdateOffset(LineData pLineData, float pOffset)
        {
            pLineData.ChangeOffset(pOffset);
            Sort();
        }
        public LineData Add(float pOffset)
        {
            LineData lLineData = new LineData(pOffset);
            fList.Add(lLineData);
            Sort();
            return lLineData;
        }
        public void Delete(LineData pLineData)
        {
            fList.Remove(pLineData);
        }
        private void Sort()
        {
            // List.Sort is not stable, so lines with equal offsets may swap places.
            fList.Sort(delegate(LineData pLeft, LineData pRight)
            {
                return pLeft.Offset.CompareTo(pRight.Offset);
            });
        }
        #endregion
    }
}
