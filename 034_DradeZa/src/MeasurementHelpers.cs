/*
 * Draws and edits the length captions of measurement annotations and holds the geometry helpers
 * those annotations share. AddSegments walks the segments of a polyline or polygon: it formats
 * each scaled length into a clone of the rich text, positions and rotates it with
 * UpdateTextPosition, and then either strokes the segment with a gap around the text or collects
 * the pieces into runs for a custom line style. The segment text offsets are a list with one entry
 * per segment, padded with empty points. The Rebuild and Update methods convert that list to and
 * from a flat dictionary array of index, x and y triples. The drag helpers find which caption or
 * segment text is under the pointer and build the matrix used while it moves. The rest are
 * standalone calculations: ellipse area, line-style extents, offsets along a line and the slope
 * factor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Collections;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Line;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Util.Clipping;
using Mirilix.Types.Core.Enums;

namespace DradeZa
{
    public static class MeasurementHelpers
    {
        /// <summary>
        /// Adds segments to an annotation.
        /// </summary>
        /// <param name="pSegmentTextOffset">Offset for the text list to align where in the point list we need to start.  Essentially if it's closed this needs to be -1</param>
        public static void AddSegments(List<PolyPointItem> pPoints, PDFContentBuilder pPcb, FormObject pFo, int pSegmentTextOffset, Measure pMeasure, PDFRichText pRichText, List<BBPointF> pSegmentTextOffsets, AnnotationPolyBase pAnnotationPolyBase, bool pAlignOnSegment, float pLeaderLengthTextGapper, int pLastPointIndex, CustomLineStyleDrawInfo pCustomLineStyleDrawInfo, bool pAlreadyRenderedRichText)
        {
            // Starts with a single empty run; AddLines appends pieces to the last run and opens a
            // new one at each text gap, so each run is one unbroken stretch of line.
            pCustomLineStyleDrawInfo.Lines = new List<List<PolyPointItem>>();
            pCustomLineStyleDrawInfo.Lines.Add(new List<PolyPointItem>());

            List<PolyPointItem> polyPoints = new List<PolyPointItem>();
            bool hasCurves = HasCurves(pPoints);
            // Segment i joins point i to point i + 1. When i reaches the last point it joins back
            // to point 0, which is how a closed shape gets its closing segment.
            for (int i = 0; i < pLastPointIndex; i++)
            {
                polyPoints.Add(pPoints[i]);
                PolyPointItem j = i == pPoints.Count - 1 ? pPoints[0] : pPoints[i + 1];//if the shape is closed we need to grab the first point
                polyPoints.Add(j);
                // The length is measured on a two-point list holding only this segment, so each
                // caption shows its own segment and not the running total.
                float distScaled = GraphicUtil.GetLengthScaled(polyPoints, false, pMeasure);
                string displayString = pMeasure?.FormatDistanceScaled(distScaled);
                // A fresh clone for each segment keeps pRichText unchanged and stops one segment's
                // text from being carried into the next.
                PDFRichText clone = (PDFRichText)pRichText.Clone();

                clone.LoadFlatText(displayString);
                // The layout rectangle is unbounded so GetPreferredSize reports the natural size
                // of the text, with breaks only at line returns.
                BBRectangleF pRectangle = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
                var renderer = new PCBRTRenderer(clone, pRectangle, pPcb, ARTRenderer.DisplayModeEnu.LeaderLine);
                BBSizeF size = renderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
                // Shifts the box by half of the font descent relative to its ascent, scaled to the
                // text height. For example, a descent of -200, a BBoxUpperRightY of 800 and a
                // height of 20 give 200 / 800 / 2 × 20 = 2.5.
                float descentAdjustment = (float)Math.Abs(clone.Body.FontItem.Descent) / clone.Body.FontItem.BBoxUpperRightY / 2;
                descentAdjustment *= size.Height;
                BBPointF captionOffset = GetSegmentTextOffset(i + pSegmentTextOffset, pSegmentTextOffsets);
                // UpdateTextPosition pushes the graphics state and applies the text matrix to
                // pPcb, so the returned box is in the text's own rotated space. The out values
                // tell AddLines where the text crosses the segment.
                BBRectangleF textBox = UpdateTextPosition(pPoints[i], j, size, pPcb, descentAdjustment, captionOffset, pAnnotationPolyBase, pAlignOnSegment, out bool intersects, out bool isBetween, out float gap, out BBPointF midpoint);
                clone.Render(renderer, pFo, textBox, !pAlreadyRenderedRichText);
                // Balances the Push done in UpdateTextPosition, including its early return, so the
                // next segment starts from an untransformed state.
                pPcb.Pop();
                // Segment lines are only drawn for straight shapes; curved shapes are only given
                // their captions here.
                if (!hasCurves)
                {
                    AddLines(polyPoints, size, pPcb, intersects, isBetween, captionOffset, gap, textBox, midpoint, pAlignOnSegment, pLeaderLengthTextGapper, pCustomLineStyleDrawInfo);
                }
                polyPoints.Clear();
            }
            if (pCustomLineStyleDrawInfo.LineStyleData != null && !hasCurves)
            {
                CleanupCustomLineStyleLines(pCustomLineStyleDrawInfo);
                // The run is drawn as a closed shape only if it is one unbroken run holding every
                // point. For example, a closed square yields 4 segments × 2 points = 8 points,
                // which deduplicate to 4 and so match pPoints.Count when no caption broke the
                // line.
                bool shape = pCustomLineStyleDrawInfo.IsClosed && pCustomLineStyleDrawInfo.Lines.Count == 1 && pCustomLineStyleDrawInfo.Lines[0].Count == pPoints.Count;
                foreach (List<PolyPointItem> line in pCustomLineStyleDrawInfo.Lines)
                {
                    pCustomLineStyleDrawInfo.LineStyleData.Render(pCustomLineStyleDrawInfo.PageRotation, pCustomLineStyleDrawInfo.FormObject, pPcb, line, shape, pCustomLineStyleDrawInfo.Color, pCustomLineStyleDrawInfo.LineWidth, pCustomLineStyleDrawInfo.Opacity, pCustomLineStyleDrawInfo.FillOpacity);
                }
            }
        }

        /// <summary>
        /// Merges and deduplicates the runs collected by AddLines before they are rendered with a
        /// custom line style.
        /// </summary>
        private static void CleanupCustomLineStyleLines(CustomLineStyleDrawInfo pCustomLineStyleDrawInfo)
        {
            int count = pCustomLineStyleDrawInfo.Lines.Count;
            // On a closed shape the first run, which starts at point 0, continues the last run
            // that wraps around to point 0. Appending it to the last run and dropping it joins the
            // two into one stretch.
            if (pCustomLineStyleDrawInfo.IsClosed && count > 1)
            {
                pCustomLineStyleDrawInfo.Lines[count - 1].AddRange(pCustomLineStyleDrawInfo.Lines[0].ToList());
                pCustomLineStyleDrawInfo.Lines.RemoveAt(0);
            }

            // Each segment adds both of its endpoints, so adjacent segments repeat their shared
            // point. Keeping only the first point with a given Point value removes those repeats,
            // along with any other point that repeats within the run.
            for (int i = 0; i < pCustomLineStyleDrawInfo.Lines.Count; i++)
            {
                List<PolyPointItem> uniquePts = new List<PolyPointItem>();
                foreach (PolyPointItem pt1 in pCustomLineStyleDrawInfo.Lines[i])
                {
                    bool found = false;
                    foreach (PolyPointItem pt2 in uniquePts)
                    {
                        if (pt2.Point.Equals(pt1.Point))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        uniquePts.Add(pt1);
                    }
                }

                pCustomLineStyleDrawInfo.Lines[i] = uniquePts;
            }
        }

        /// <summary>
        /// Returns the user's drag offset for a segment's text, or a default point when there is no
        /// list or the list is shorter than the index.
        /// </summary>
        private static BBPointF GetSegmentTextOffset(int pIndex, List<BBPointF> pSegmentTextOffsets)
        {
            if (pSegmentTextOffsets != null && pSegmentTextOffsets.Count > pIndex)
            {
                return pSegmentTextOffsets[pIndex];
            }

            return new BBPointF();
        }

        /// <summary>
        /// Updates the text's matrix position.
        /// </summary>
        /// <param name="pPpi1">The first point on the line segment</param>
        /// <param name="pPpi2">The second point on the line segment</param>
        /// <param name="pTextSize">The size of the text</param>
        /// <param name="pPcb">The pcb of the graphics being generated</param>
        /// <param name="pDescentAdjustment">The digits adjustment to make the 'midpoint' correct</param>
        /// <param name="pCaptionOffset">Optional parameter of the offset of the text if dragged by the user</param>
        /// <param name="pAnnotationPolyBase">Annotation to get the rotation from if we want the text to go vertical.</param>
        /// <param name="pAlignOnSegment">should the text align on the segemnt or (if false) flat with the page</param>
        /// <param name="pTextIntersectsLine">Does the text intersects the line segment</param>
        /// <param name="pTextContainsLine">is the line segment inside of the text box</param>
        /// <param name="pTextGap">How big of a gap in the line is needed (This limits the scope to one gap currently)</param>
        /// <param name="pMidPoint">The midpoint of where the line crosses the text box</param>
        /// <returns>The text bounding box</returns>
        private static BBRectangleF UpdateTextPosition(PolyPointItem pPpi1, PolyPointItem pPpi2, BBSizeF pTextSize, PDFContentBuilder pPcb, float pDescentAdjustment, BBPointF pCaptionOffset, AnnotationPolyBase pAnnotationPolyBase, bool pAlignOnSegment, out bool pTextIntersectsLine, out bool pTextContainsLine, out float pTextGap, out BBPointF pMidPoint)
        {
            // The out values are set before anything else so that the early return below leaves
            // them as "no intersection, no gap".
            pTextIntersectsLine = pTextContainsLine = false;
            pTextGap = 0;
            pMidPoint = BBPointF.Empty;
            // The push comes before the early return, so the caller's Pop is always matched.
            pPcb.Push();
            if (!pAnnotationPolyBase.TryGetSnappedCaptionData(pPpi1, pPpi2, out float angle, out BBPointF center))
            {
                return BBRectangleF.Empty;
            }

            // Centres the box on the snapped caption point, with the descent adjustment applied to
            // its vertical position.
            float y = center.Y - pTextSize.Height / 2f + pDescentAdjustment;
            BBRectangleF textBox = new BBRectangleF(center.X - pTextSize.Width/2f, y, pTextSize.Width, pTextSize.Height);

            BBPointF centerPoint = GraphicUtil.FindCenter(textBox); // this may not be the true center but it's an approx at least
            BBMatrix mat = BBMatrix.Identity;
            mat.Translate(pCaptionOffset.X, pCaptionOffset.Y);
            // Text follows the segment angle only when alignment is requested and the angle is a
            // number. Otherwise it is rotated by the annotation's rotation plus the page rotation
            // about the same centre.
            if (!float.IsNaN(angle) & pAlignOnSegment)
            {
                mat.RotateAt(angle, center);
            }
            else
            {
                mat.RotateAt(pAnnotationPolyBase.Rotation + pAnnotationPolyBase.Page.Rotate, center);
            }

            // Corners are taken after the matrix is applied, so the intersection tests and
            // bounding box use the text as it appears on the page.
            BBPointF[] corners = GetTextCorners(mat, centerPoint, textBox);

            Polygon textBoxPoly = new Polygon(new List<BBPointF> {corners[0], corners[1], corners[2], corners[3]});
            Polygon linePoly = new Polygon(new List<BBPointF> { pPpi1.Point, pPpi2.Point });

            // We need to test for both because, for example, if the text is centered on the line segment, they will have the same start and end point.
            pTextIntersectsLine = textBoxPoly.FindAllIntersections(linePoly);
            pTextContainsLine = textBoxPoly.Contains(linePoly);

            // With page-aligned text the segment crosses the box at some angle, so the gap is
            // taken from the actual chord between the two crossing points. Segment-aligned text
            // leaves pTextGap at 0, and AddLines then uses the text width.
            if (!pAlignOnSegment)
            {
                if (GraphicUtil.LineCornersIntersect(corners, pPpi1.Point, pPpi2.Point, out BBPointF p1, out BBPointF p2))
                {
                    pTextGap = GraphicUtil.LineLength(p1, p2);
                    pMidPoint= GraphicUtil.MidPoint(p1, p2);
                }

            }

            // Grows the builder's bounding box to include the rotated text, which can reach beyond
            // the segment's own points.
            foreach (var corner in corners)
            {
                pPcb.ExtendBoundingBox(corner);
            }

            // The matrix is applied to the content stream last, after all calculations on the
            // unrotated textBox.
            pPcb.TransformMatrix(mat);
            return textBox;
        }
        /// <summary>
        /// Maps the four corners of the text box through the matrix and returns them as a new
        /// array, leaving pTextBox unchanged.
        /// </summary>
        private static BBPointF[] GetTextCorners(BBMatrix pMatrix, BBPointF pCaptionCenterPoint, BBRectangleF pTextBox)
        {
            var textCenter = new[] { pCaptionCenterPoint };
            pMatrix.TransformPoints(textCenter);

            var corners = GraphicUtil.RectangleFToPointFArray(pTextBox);
            pMatrix.TransformPoints(corners);
            return corners;

        }

        /// <summary>
        /// Adds any internal lines
        /// </summary>
        /// <param name="pPoints">The points of the measurement</param>
        /// <param name="pTextSize">The size of the text</param>
        /// <param name="pPcb">The pcb of the graphics being generated</param>
        /// <param name="pTextIntersectsLine">Does the text intersects the line segment</param>
        /// <param name="pTextContainsLine">is the line segment inside of the text box</param>
        /// <param name="pTextOffset">Optional parameter of the offset of the text if dragged by the user</param>
        /// <param name="pTextGap">How big of a gap in the line is needed (This limits the scope to one gap currently)</param>
        private static void AddLines(List<PolyPointItem> pPoints, BBSizeF pTextSize, PDFContentBuilder pPcb, bool pTextIntersectsLine, bool pTextContainsLine, BBPointF pTextOffset, float pTextGap, BBRectangleF pTextBox, BBPointF pMidPoint, bool pAlignOnSegment, float pLeaderLengthTextGapper, CustomLineStyleDrawInfo pCustomLineStyleDrawInfo)
        {
            // Curved segments are skipped entirely; any point with control points means nothing is
            // drawn or collected.
            if (pPoints.Find(item => item.HasControlPoints) != null)
            {
                return;
            }
            // Text that does not cross the segment leaves the segment whole. It is either appended
            // to the current run or stroked straight away.
            if (!pTextIntersectsLine)
            {
                if (pCustomLineStyleDrawInfo?.LineStyleData != null)
                {
                    pCustomLineStyleDrawInfo.Lines[pCustomLineStyleDrawInfo.Lines.Count - 1].AddRange(new List<PolyPointItem>{
                        new PolyPointItem(pPoints[0].Point), 
                        new PolyPointItem(pPoints[1].Point) 
                    });
                }
                else
                {
                    pPcb.MoveTo(pPoints[0].Point);
                    pPcb.LineTo(pPoints[1].Point);
                    pPcb.Stroke();
                }
                return;
            }
            // Uses the chord length found by UpdateTextPosition. When that is zero
            // (segment-aligned text, or no crossing found) it falls back to the text width.
            float gap = BBMath.Equals(pTextGap,0) ? pTextSize.Width : pTextGap;
            // Aligned text sits at the segment midpoint moved by the drag offset. Page-aligned
            // text uses the midpoint of the chord where the segment crosses the box.
            BBPointF midpoint = pAlignOnSegment ? GraphicUtil.MidPoint(pPoints[0].Point, pPoints[1].Point) + pTextOffset : pMidPoint;

            // lWidth is the length of the piece from the first point: the distance to the text
            // centre, minus half the gap, minus the extra spacing. For a 100-unit segment with the
            // text centred at 50, a gap of 20 and spacing of 2, it is 50 − 10 − 2 = 38.
            float lWidth = GraphicUtil.LineLength(pPoints[0], midpoint) - gap / 2.0f - pLeaderLengthTextGapper;
            float maxLengthOfLineStyleParts = 0.0f;
            if (pCustomLineStyleDrawInfo?.LineStyleData != null)
            {
                maxLengthOfLineStyleParts = GetLineStyleMaxLength(pCustomLineStyleDrawInfo.LineStyleData);
                // Custom line-style parts have length, so half of the longest part is also removed
                // to keep a drawn part from reaching into the text.
                lWidth -= maxLengthOfLineStyleParts / 2.0f;
            }
            // If the text reaches past the first point (distance from the other end plus half the
            // gap exceeds the segment length), the first piece is set to zero length.
            if (GraphicUtil.LineLength(midpoint, pPoints[1].Point) + gap / 2f > GraphicUtil.LineLength(pPoints[0], pPoints[1]))
            {
                lWidth = 0;
            }

            BBPointF start = GraphicUtil.GetLineIndent(pPoints[0].Point, pPoints[1].Point, -lWidth);
            
            if (pCustomLineStyleDrawInfo?.LineStyleData != null)
            {                
                // The first piece ends the current run. A new empty run is opened so the piece
                // after the text starts a separate stretch.
                pCustomLineStyleDrawInfo.Lines[pCustomLineStyleDrawInfo.Lines.Count - 1].AddRange(new List<PolyPointItem>(){
                    new PolyPointItem(pPoints[0].Point), new PolyPointItem(start) });
                pCustomLineStyleDrawInfo.Lines.Add(new List<PolyPointItem>());
            }
            else
            {                
                pPcb.MoveTo(pPoints[0].Point);
                pPcb.LineTo(start);
                pPcb.Stroke();
            }
            
            // The same calculation is made from the second point, giving the piece between the
            // text and the segment's end.
            lWidth = GraphicUtil.LineLength(pPoints[1], midpoint) - gap / 2.0f - pLeaderLengthTextGapper;

            if (pCustomLineStyleDrawInfo?.LineStyleData != null)
            {
                lWidth -= maxLengthOfLineStyleParts / 2.0f;
            }

            if (GraphicUtil.LineLength(midpoint, pPoints[0].Point) + gap / 2f > GraphicUtil.LineLength(pPoints[0], pPoints[1]))
            {
                lWidth = 0;
            }
            
            start = GraphicUtil.GetLineIndent(pPoints[1].Point, pPoints[0].Point, -lWidth);
            
            if (pCustomLineStyleDrawInfo?.LineStyleData != null)
            {
                List<PolyPointItem> points = new List<PolyPointItem>(){ 
                    new PolyPointItem(start), new PolyPointItem(pPoints[1].Point) };
                int last = pCustomLineStyleDrawInfo.Lines.Count;
                // The second piece only goes into a freshly opened empty run. The next segment
                // then appends to that same run, continuing the line.
                if (last != 0 && pCustomLineStyleDrawInfo.Lines[last - 1].IsNullOrEmpty())
                {
                    pCustomLineStyleDrawInfo.Lines[last - 1].AddRange(points.ToList());
                }
            }
            else
            {
                pPcb.MoveTo(pPoints[1].Point);
                pPcb.LineTo(start);
                pPcb.Stroke();
            }
        }

        /// <summary>
        /// Rebuilds the caption offset
        /// </summary>
        /// <param name="pCaptionOffset">the new offset</param>
        /// <param name="pDictionary">the dictionary of the annotation</param>
        /// <param name="pCO">the key for the caption offset dictionary entry.</param>
        public static void RebuildCaptionOffset(BBPointF pCaptionOffset, PDFDictionary pDictionary, string pCO)
        {
            
            // An empty offset removes the key instead of writing an array of zeros, so a caption
            // that was never dragged leaves no entry.
            if (!pCaptionOffset.IsEmpty)
            {
                PDFArray point = new PDFArray();
                point.Add(pCaptionOffset.X);
                point.Add(pCaptionOffset.Y);
                pDictionary[pCO] = point;
            }
            else
            {
                pDictionary.Remove(pCO);
            }

        }
        /// <summary>
        /// Writes only the non-empty segment offsets as a flat array of index, x, y triples. For
        /// example, offsets [empty, (3, 4)] become [1, 3, 4]. The key is removed when nothing would
        /// be written.
        /// </summary>
        public static void RebuildDictionarySegmentTextOffsets(List<BBPointF> pSegmentTextOffsets, PDFDictionary pDictionary, string pSO)
        {
            if (pSegmentTextOffsets == null || pSegmentTextOffsets.Count == 0)
            {
                pDictionary.Remove(pSO);
                return;
            }

            PDFArray segs = new PDFArray();
            for (int i = 0; i < pSegmentTextOffsets.Count; i++)
            {
                BBPointF point = GetSegmentTextOffset(pSegmentTextOffsets, i);
                if (!point.IsEmpty)
                {
                    segs.Add(i);
                    segs.Add(point.X);
                    segs.Add(point.Y);
                }
            }
            if (segs.Length > 0)
            {
                pDictionary[pSO] = segs;
            }
            else
            {
                pDictionary.Remove(pSO);
            }
        }

        /// <summary>
        /// Same lookup as GetSegmentTextOffset above, with the parameters in the opposite order: a
        /// default point for a null or too-short list.
        /// </summary>
        private static BBPointF GetSegmentTextOffset(List<BBPointF> pSegmentTextOffsets, int pIndex)
        {
            if (pSegmentTextOffsets != null && pSegmentTextOffsets.Count > pIndex)
            {
                return pSegmentTextOffsets[pIndex];
            }
            return new BBPointF();
        }

        /// <summary>
        /// Reads the triple array written by RebuildDictionarySegmentTextOffsets back into the
        /// list, growing it as needed. Nothing changes when the key does not resolve to an array.
        /// </summary>
        public static void UpdateSegmentTextOffsets(Document pDoc, PDFDictionary pDictionary, string pSO, ref List<BBPointF> pSegmentTextOffsets)
        {
            PDFArray segmentOffsets = pDoc.GetXRefItem(pDictionary[pSO]) as PDFArray;
            if (segmentOffsets == null)
            {
                return;
            }
            BBPointF pt = new BBPointF();
            for (int i = 0; i < segmentOffsets.Length - 1; i += 3)
            {
                int segment = ((segmentOffsets[i] as PDFNumber).ValueInt);
                pt.X = ((segmentOffsets[i + 1] as PDFNumber).ValueFloat);
                pt.Y = ((segmentOffsets[i + 2] as PDFNumber).ValueFloat);
                SetSegmentTextOffset(segment, pt, ref pSegmentTextOffsets);
            }
        }

        /// <summary>
        /// Grows the list first so the index is valid, then stores the offset at that segment's
        /// position.
        /// </summary>
        private static void SetSegmentTextOffset(int pIndex, BBPointF pTextOffset, ref List<BBPointF> pSegmentTextOffsets)
        {
            ResizeSegmentTextOffsets(pIndex, ref pSegmentTextOffsets);
            pSegmentTextOffsets[pIndex] = pTextOffset;
        }

        /// <summary>
        /// Creates the list when it is null and pads it with default points until it holds pIndex +
        /// 1 entries. The ref parameter lets a newly created list reach the caller.
        /// </summary>
        private static void ResizeSegmentTextOffsets(int pIndex, ref List<BBPointF> pSegmentTextOffsets)
        {
            if (pSegmentTextOffsets == null)
            {
                pSegmentTextOffsets = new List<BBPointF>();
            }
            while (pIndex + 1 > pSegmentTextOffsets.Count)
            {
                pSegmentTextOffsets.Add(new BBPointF());
            }
        }

        /// <summary>
        /// Dragging segment text adds the movement to that segment's stored offset, so repeated
        /// drags accumulate. Dragging the main caption replaces the caption offset.
        /// </summary>
        public static void UpdateTextOffset(BBPointF pTextOffset, bool pIsDraggingSegmentText, int pMouseSegmentIndex, ref List<BBPointF> pSegmentTextOffsets, ref BBPointF pCaptionOffset)
        {
            if (pIsDraggingSegmentText)
            {
                BBPointF current = GetSegmentTextOffset(pSegmentTextOffsets, pMouseSegmentIndex);
                BBPointF newOffset = current + pTextOffset;
                SetSegmentTextOffset(pMouseSegmentIndex, newOffset, ref pSegmentTextOffsets);
            }
            else
            {
                pCaptionOffset = pTextOffset;
            }
        }
        /// <summary>
        /// An index of -1 means the last entry. Without pDelete a non-empty offset is reset to
        /// empty and the list keeps its length. With pDelete the entry is removed, so later entries
        /// move down by one to match a removed segment.
        /// </summary>
        public static void RemoveSegmentTextOffset(int pIndex, bool pDelete, ref List<BBPointF> pSegmentTextOffsets)
        {
            if (pSegmentTextOffsets == null)
            {
                return;
            }
            int index = pIndex == -1 ? pSegmentTextOffsets.Count - 1 : pIndex;
            if (!pDelete && index >= 0 && GetSegmentTextOffset(pSegmentTextOffsets, index) != BBPointF.Empty)
            {
                SetSegmentTextOffset(index, BBPointF.Empty, ref pSegmentTextOffsets);
            }
            else if (pDelete && pSegmentTextOffsets != null && index >= 0 && pSegmentTextOffsets.Count > index)
            {
                pSegmentTextOffsets.RemoveAt(index);
            }
        }

        /// <summary>
        /// Pads to pIndex + 1 entries and then inserts, so the list grows by one more. For example,
        /// an empty list with index 2 becomes four empty entries.
        /// </summary>
        public static void InsertEmptySegmentTextOffset(int pIndex, ref List<BBPointF> pSegmentTextOffsets)
        {
            ResizeSegmentTextOffsets(pIndex, ref pSegmentTextOffsets);
            pSegmentTextOffsets.Insert(pIndex, BBPointF.Empty);
        }
        /// <summary>
        /// Clones the quad points so that mapping them through the annotation matrix does not alter
        /// the command's own points.
        /// </summary>
        private static BBRectangleF GetBounds(APDFTextCommand pCmd, Annotation pAnnotation)
        {
            var pt = (BBPointF[])pCmd.QuadPoints.Clone();
            pAnnotation.ThroughTheAAMatrix(pt);
            return GraphicUtil.FindBoundingBoxPoints(pt);
        }
        /// <summary>
        /// Finds the text command under the point. pMouseSegmentIndex stays -1 for the main caption
        /// and is otherwise a segment number.
        /// </summary>
        public static void UpdateDragCommand(BBPointF pPdfPoint, PDFRichText pRichText, PDFTextData pTextData, Annotation pAnnotation, List<string> pLineStyleText, ref APDFTextCommand pMouseTextCommand, ref int pMouseSegmentIndex)
        {
            pMouseSegmentIndex = -1;
            int index = 0;
            // The caption's lines, split on carriage returns, are counted so the caption's
            // commands can be told apart from the segment texts that follow them.
            var displayText = pRichText.GetFlatText().Split(new[] { '\r' });
            var showCaption = true;
            if (pAnnotation is AnnotationMeasureArea measureArea) showCaption = measureArea.Caption;
            if (pAnnotation is AnnotationMeasurePerimeter perimeter) showCaption = perimeter.Caption;
            for (APDFTextCommand cmd = pTextData?.FirstCommand; cmd != null; cmd = cmd.Next)
            {
                BBRectangleF bounds = GetBounds(cmd, pAnnotation);
                if (cmd.CanHitTest && bounds.Contains(pPdfPoint))
                {
                    if (!showCaption)
                    {
                        // With no caption shown, every hit-testable command is segment text, so
                        // the count is the segment index.
                        pMouseSegmentIndex = index;
                    }
                    else if (index >= displayText.Length)
                    {
                        // With a caption, the first displayText.Length hit-testable commands are
                        // caption lines. For example, with a two-line caption a hit on the fourth
                        // such command (index 3) is segment 1, while hits on index 0 or 1 leave
                        // -1.
                        pMouseSegmentIndex = index - displayText.Length;
                    }

                    pMouseTextCommand = cmd;
                    break;
                }
                //Something weird with the detection of multiple different breaks, this is hacky but works for what we need.
                if (cmd.CanHitTest)
                {
                    index++;
                }
            }
        }
        /// <summary>
        /// Picks the rich text to show while dragging. Text that matches a whole caption line drags
        /// the full rich text; any other text is dragged as a clone holding only that text, which
        /// is also stored in pMouseText.
        /// </summary>
        public static void UpdateMouseText(PDFTextData pTextData, APDFTextCommand pMouseTextCommand, PDFRichText pRichText, ref PDFRichText pDragRichText, ref string pMouseText)
        {
            var selectedText = string.Empty;
            if (pTextData != null)
            {
                selectedText = pTextData.GetText(pCommand => pMouseTextCommand == pCommand, pChar => true, false);
            }

            if (!string.IsNullOrEmpty(selectedText))
            {
                var list = new List<string>(pRichText.GetFlatText().Split(new[] { '\r' }));
                if (list.Find(token => token == selectedText) != null)
                {
                    pDragRichText = pRichText;
                }
                else
                {
                    pDragRichText = (PDFRichText)pRichText.Clone();
                    pDragRichText.LoadFlatText(selectedText);
                    pMouseText = selectedText;
                }
            }
        }

        /// <summary>
        /// Index -1 means the main caption, whose stored position is mapped through the annotation
        /// matrix. Segment text starts from the centre of its command's bounds.
        /// </summary>
        public static BBPointF GetDragCaptionPosition(int pMouseSegmentIndex, Annotation pAnnotation, BBPointF pCaptionPosition, APDFTextCommand pMouseTextCommand)
        {
            if (pMouseSegmentIndex == -1)
            {
                return pAnnotation.ThroughTheAAMatrix(pCaptionPosition);
            }
            else
            {
                BBRectangleF textBoundingBox = GetBounds(pMouseTextCommand, pAnnotation);
                return textBoundingBox.CenterPoint;
            }
        }
        /// <summary>
        /// Only for segment text: removes the command's translation and the page rotation, inverts
        /// the rest, and applies the result about pNewCapPos. The translate, prepend and
        /// translate-back steps keep that point fixed.
        /// </summary>
        public static void UpdateDraggingMatrixWithRotation(BBPointF pNewCapPos, bool pIsDraggingSegmentText, APDFTextCommand pMouseTextCommand, Page pPage, BBMatrix pMatrix)
        {
            if (!pIsDraggingSegmentText)
            {
                return;
            }
            var tmp = pMouseTextCommand.TextPositionMatrix.Clone();
            tmp.TranslationVector = new BBPointF(0, 0);
            tmp.Rotate(-pPage.Rotate);
            tmp.Invert();
            // An identity inverse would not change anything, so the matrix is left as is.
            if (!tmp.IsIdentity)
            {

                pMatrix.Translate(pNewCapPos.X, pNewCapPos.Y);
                pMatrix.MultiplyPrepend(tmp);
                pMatrix.Translate(-pNewCapPos.X, -pNewCapPos.Y);
            }
        }

        /// <summary>
        /// Averages the midpoints of the left and right edges, which gives the centre of the
        /// rectangle.
        /// </summary>
        public static BBPointF CenterPoint(BBRectangleF pRectangle)
        {
            var p1 = GraphicUtil.MidPoint(new BBPointF(pRectangle.Left, pRectangle.Top), new BBPointF(pRectangle.Left, pRectangle.Bottom));
            var p2 = GraphicUtil.MidPoint(new BBPointF(pRectangle.Right, pRectangle.Top), new BBPointF(pRectangle.Right, pRectangle.Bottom));
            return GraphicUtil.MidPoint(p1, p2);
        }

        /// <summary>
        /// Returns 0 when there is no measure. Otherwise the semi-axes run from the centre to the
        /// top-edge and right-edge midpoints, rotated with the ellipse and scaled; semi-axes of 5
        /// and 10 give π × 5 × 10 ≈ 157.08.
        /// </summary>
        public static float GetEllipseAreaScaled(BBRectangleF pEllipseRect, float pRotation, Measure pMeasure)
        {
            if (pMeasure == null)
            {
                return 0f;
            }
            var centerPoint = CenterPoint(pEllipseRect);

            var r1 = GraphicUtil.MidPoint(new BBPointF(pEllipseRect.Left, pEllipseRect.Top), new BBPointF(pEllipseRect.Right, pEllipseRect.Top));
            var r2 = GraphicUtil.MidPoint(new BBPointF(pEllipseRect.Right, pEllipseRect.Top), new BBPointF(pEllipseRect.Right, pEllipseRect.Bottom));
            var points = new[] { r1, r2 };
            var matrix = BBMatrix.Identity;
            matrix.RotateAt(pRotation, centerPoint);
            matrix.TransformPoints(points);

            float a = GraphicUtil.LineLengthScaled(centerPoint, points[0], pMeasure);
            float b = GraphicUtil.LineLengthScaled(centerPoint, points[1], pMeasure);

            return (float)(Math.PI * a * b);
        }

        /// <summary>
        /// Returns true at the first point with a control point on either side, and false for an
        /// empty list.
        /// </summary>
        public static bool HasCurves(List<PolyPointItem> pPoints)
        {
            bool hasCurves = false;
            foreach (var pt in pPoints)
            {
                hasCurves = pt.HasControlPointNext || pt.HasControlPointPrev;
                if (hasCurves)
                {
                    break;
                }
            }

            return hasCurves;
        }

        /// <summary>
        /// Checks to see if any annotations are measure annotations that need scale
        /// </summary>
        /// <param name="annotations">Annotations to check for measure type</param>
        /// <returns>Returns if any measurement annotation needs to have a scale set</returns>
        public static bool DoAnnotationsRequireScale(IEnumerable<Annotation> annotations)
        {
            foreach (Annotation annotation in annotations)
            {
                // Count annotations are excluded because only other measure annotations need a
                // scale.
                if ((annotation as AnnotationMarkup)?.IsMeasure == true && !(annotation is AnnotationMeasureCount))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsAnyAnnotationOutsideOfViewports(Annotation[] pAnnotations, List<ViewPort> pViewports)
        {
            foreach (var annotation in pAnnotations)
            {
                // A measure markup with no viewport is counted as outside the viewports.
                if (annotation is AnnotationMarkup markup && markup.IsMeasure && markup.GetAnnotationViewPort() == null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the length of the longest component in any part, or 0 for null or empty style
        /// data.
        /// </summary>
        public static float GetLineStyleMaxLength(LineStyleData pLineData)
        {
            float length = 0;
            if (pLineData != null)
            {
                foreach (var part in pLineData)
                {
                    foreach (var comp in part)
                    {
                        if (comp.Length > length)
                        {
                            length = comp.Length;
                        }
                    }
                }
            }
            return length;
        }

        /// <summary>
        /// Parts with no components add their Offset as is. Other parts add the larger absolute
        /// MinY or MaxY of their components. The result is the largest value found, starting from
        /// 0.
        /// </summary>
        public static float GetLineStyleMaxYOffset(LineStyleData pLineData)
        {
            if (pLineData == null)
            {
                return 0;
            }
            float maxY = 0;
            foreach (var part in pLineData)
            {
                if (part.Count == 0)
                {
                    if (part.Offset > maxY)
                    {
                        maxY = part.Offset;
                    }
                }
                else
                {
                    foreach (var comp in part)
                    {
                        float abs = System.Math.Abs(comp.MinY);
                        if (abs > maxY)
                        {
                            maxY = abs;
                        }
                        abs = System.Math.Abs(comp.MaxY);
                        if (abs > maxY)
                        {
                            maxY = abs;
                        }
                    }
                }
            }
            return maxY;
        }

        /// <summary>
        /// Without a line style the caption moves by half the border width. With one, the move is
        /// the border width times (largest style y extent plus border width), and it takes the sign
        /// of the caption offset's Y. For example, a width of 2 and extent 3 give 2 × 5 = 10, or
        /// −10 for a negative offset.
        /// </summary>
        public static BBPointF GetCaptionAdjustmentForLinewidth(BBPointF pCaptionOffset, BBSizeF pTextSize, float pBorderWidth, LineStyleData pLineStyle)
        {
            if (pLineStyle == null)
            {
                return new BBPointF(0, pBorderWidth / 2.0f);
            }
            float sign = 1;
            BBPointF adj = new BBPointF();
            if (pCaptionOffset.Y < 0)
            {
                sign = -1;
            }
            float maxY = GetLineStyleMaxYOffset(pLineStyle) + pBorderWidth;
            adj.Y = pBorderWidth * maxY;
            adj.Y *= sign;
            return adj;
        }

        /// <summary>
        /// Returns a vector along the line from p1 to p2 whose length is pIndent plus the width of
        /// pPoly after rotating it by the line angle. For example, angle 0, indent 2 and width 8
        /// give (10, 0). pPoly is transformed in place, and a NaN angle returns a default point.
        /// </summary>
        public static BBPointF GetPolygonOffsetAlongLine(BBPointF p1, BBPointF p2, Polygon pPoly, float pIndent = 0)
        {
            float a = GraphicUtil.CircleATan(p1, p2);
            if (float.IsNaN(a))
            {
                return new BBPointF();
            }
            BBMatrix rot = BBMatrix.Rotation(a);
            float x = pIndent;
            if (pPoly != null)
            {
                pPoly.Transform(rot);
                BBRectangleF bounds = pPoly.GetBounds();
                x += bounds.Width;
            }
            float cos = x * (float)System.Math.Cos(a);
            float sin = x * (float)System.Math.Sin(a);
            return new BBPointF(cos, sin);
        }

        /// <summary>
        /// Clears hit testing from every text command whose text exactly matches one of the line
        /// style's texts. Nothing changes when there is no text data or no line-style text.
        /// </summary>
        public static void RemoveLineStyleTextHitTesters(LineStyleData pLineStyleData, PDFTextData pTextData)
        {
            if (pTextData == null)
            {
                return;
            }
            var strings = pLineStyleData?.LineStyleText;
            if (strings == null || strings.Count == 0)
            {
                return;
            }

            for (APDFTextCommand cmd = pTextData.FirstCommand; cmd != null; cmd = cmd.Next)
            {
                if (strings.Any(t => string.Compare(t, cmd.Text) == 0))
                {
                    cmd.ClearHitTester();
                }
            }
        }

        /// <summary>
        /// Returns the cosine of the slope angle. Pitch uses atan(slope / run), so 3 over 4 gives
        /// 0.8. Angle is in degrees, so 60 gives 0.5. Percent reduces to atan(slope / 100), so 100
        /// gives about 0.7071.
        /// </summary>
        public static double GetSlopePitchFactor(SlopeTypeEnum pSlopeType, float pSlope, float pPitchRun)
        {
            // A zero slope, a zero run in the Pitch or Percent case, or an unhandled type all give
            // angle 0 and a factor of 1.
            if (pSlope == 0)
            {
                return 1;
            }

            double angle = 0;
            if (pSlopeType == SlopeTypeEnum.Pitch)
            {
                angle = pPitchRun != 0 ? System.Math.Atan(pSlope / pPitchRun) : 0;
            }
            else if (pSlopeType == SlopeTypeEnum.Angle)
            {
                angle = pSlope * System.Math.PI / 180.0;
            }
            else if (pSlopeType == SlopeTypeEnum.Percent)
            {
                double rise = (pPitchRun * pSlope / 100.0);
                angle = pPitchRun != 0 ? System.Math.Atan(rise / pPitchRun) : 0;
            }

            return System.Math.Cos(angle);
        }
    }
}
