/*
 * Builds and edits the measurement captions drawn along polyline and polygon segments, and keeps
 * their dragged positions in the PDF dictionaries. AddSegments walks the segments; for each one it
 * formats the scaled length into a clone of the rich text, places and rotates the text box with
 * UpdateTextPosition, and then either strokes the segment or collects its pieces into runs for a
 * custom line style with AddLines. The caption offset and the per-segment text offsets are turned
 * into PDF arrays and read back by the Rebuild and Update methods, and the mouse-drag helpers use
 * them. The remaining members compute ellipse area, slope factors and line-style extents, and
 * rebuild measures whose labels refer to columns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Text;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Line;
using DradeZa.PDFGraphics.Line.Components;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Util.Clipping;
using Mirilix.Types.Core.Enums;

namespace DradeZa
{
   /// <summary>
   /// Stateless helpers; every piece of state lives in the arguments, the passed PDFContentBuilder
   /// and the CustomLineStyleDrawInfo.
   /// </summary>
   public static class MeasurementHelpers
   {
      /// <summary>
      /// Labels segment i (from point i to point i+1) for each i below pLastPointIndex. When i is
      /// the last point, the segment wraps back to point 0, which closes the shape.
      /// pSegmentTextOffset shifts the index used to look up per-segment offsets. For straight
      /// segments, lines are stroked or gathered into pCustomLineStyleDrawInfo.Lines. When a line
      /// style is set, those runs are rendered together once every segment is done.
      /// </summary>
      public static void AddSegments(List<PolyPointItem> pPoints, PDFContentBuilder pPcb, FormObject pFo, int pSegmentTextOffset, Measure pMeasure, PDFRichText pRichText, List<BBPointF> pSegmentTextOffsets, AnnotationPolyBase pAnnotationPolyBase, bool pAlignOnSegment, float pLeaderLengthTextGapper, int pLastPointIndex, CustomLineStyleDrawInfo pCustomLineStyleDrawInfo, bool pAlreadyRenderedRichText)
      {
         // We start a new list of lines to split the line by custom line style.
         pCustomLineStyleDrawInfo.Lines = new List<List<PolyPointItem>>();
         // AddLines always appends to the last list in Lines, so at least one list must exist
         // before the first segment.
         pCustomLineStyleDrawInfo.Lines.Add(new List<PolyPointItem>()); // No line style text for the first segment.

         // Reused buffer holding just the two endpoints of the current segment; it is cleared at
         // the end of each pass.
         List<PolyPointItem> pts = new List<PolyPointItem>();
         // If any point has a control point, no segment lines are drawn and no line-style runs are
         // rendered; only the length labels are produced.
         bool hasCurves = HasCurves(pPoints);

         for (int i = 0; i < pLastPointIndex; i++)
         {
            pts.Add(pPoints[i]);
            // Wraps to the first point when i is the final index, so passing pPoints.Count as
            // pLastPointIndex also labels the closing segment.
            PolyPointItem end = i == pPoints.Count - 1 ? pPoints[0] : pPoints[i + 1];
            pts.Add(end); //we only render two points at a time.

            // Length of only this two-point segment, scaled through the measure; a null pMeasure
            // leaves formattedString null.
            float length = GraphicUtil.GetLengthScaled(pts, false, pMeasure);
            string formattedString = pMeasure?.FormatDistanceScaled(length);

            // Each segment gets its own clone, so loading the flat text does not change the
            // caller's rich text.
            PDFRichText rt = pRichText.Clone();
            rt.LoadFlatText(formattedString);

            // This rectangle spans the whole float range, so the renderer does not clip the label.
            BBRectangleF clip = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);

            PCBRTRenderer renderer = new PCBRTRenderer(rt, clip, pPcb, ARTRenderer.DisplayModeEnu.LeaderLine);
            BBSizeF size = renderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);

            // Shifts the box by half the descent as a share of the font bbox height, scaled to the
            // text height. Example: descent -200, BBoxUpperRightY 800 and height 10 give 200/800/2
            // = 0.125, times 10 = 1.25.
            float descentAdjustment = Math.Abs(rt.Body.FontItem.Descent) / rt.Body.FontItem.BBoxUpperRightY / 2;
            descentAdjustment *= size.Height;

            // Offsets are indexed by the shifted segment index; a missing entry yields
            // BBPointF.Empty, which means no offset.
            BBPointF captionOffset = GetSegmentTextOffset(i + pSegmentTextOffset, pSegmentTextOffsets);

            bool textIntersectsLine, textContainsLine;
            float textGap;
            BBPointF textMidPoint;

            // Pushes a graphics state and sets the rotation transform on pPcb, so the text
            // rendered next is positioned and turned. The out values say how the box crosses the
            // segment, and AddLines uses them to cut a gap.
            BBRectangleF textBox = UpdateTextPosition(
               pPoints[i],
               end,
               size,
               pPcb,
               descentAdjustment,
               captionOffset,
               pAnnotationPolyBase,
               pAlignOnSegment,
               out textIntersectsLine,
               out textContainsLine,
               out textGap,
               out textMidPoint
               );

            // The last argument is negated, so text that the caller has already rendered is not
            // rendered a second time.
            rt.Render(renderer, pFo, textBox, !pAlreadyRenderedRichText);
            // Must follow Render: UpdateTextPosition pushes on every path, including its early
            // return. Without this pop the rotation would also apply to the segment lines and to
            // later labels.
            pPcb.Pop(); // Pop off pPcb.Push in UpdateTextPosition.

            if (!hasCurves)
            {
               // Called after the pop, so the lines are drawn in page space rather than in the
               // rotated text space.
               AddLines(pts, size, pPcb, textIntersectsLine, textContainsLine, captionOffset, textGap, textBox, textMidPoint, pAlignOnSegment, pLeaderLengthTextGapper, pCustomLineStyleDrawInfo);
            }

            pts.Clear();
         }

         // finish the line style stuff
         if (pCustomLineStyleDrawInfo.LineStyleData != null && !hasCurves)
         {
            // Joins the wrap-around run of a closed shape and removes repeated points before
            // rendering.
            CleanupCustomLineStyleLines(pCustomLineStyleDrawInfo);

            // True only when the shape is closed and no label split any segment. In that case the
            // one run holds every point, so the style is also drawn between the last and first
            // point.
            bool renderBetweenEndPoints = pCustomLineStyleDrawInfo.IsClosed && pCustomLineStyleDrawInfo.Lines.Count == 1 && pCustomLineStyleDrawInfo.Lines[0].Count == pPoints.Count;

            foreach (List<PolyPointItem> ppis in pCustomLineStyleDrawInfo.Lines)
            {
               // Each run is rendered separately, so the style restarts after every gap that a
               // label cut.
               pCustomLineStyleDrawInfo.LineStyleData.Render(pCustomLineStyleDrawInfo.PageRotation, pCustomLineStyleDrawInfo.FormObject, pPcb, ppis, renderBetweenEndPoints,
                  pCustomLineStyleDrawInfo.Color, pCustomLineStyleDrawInfo.LineWidth, pCustomLineStyleDrawInfo.Opacity, pCustomLineStyleDrawInfo.FillOpacity);
            }
         }
      }

      /// <summary>
      /// Works on Lines after AddSegments has filled them; changes the list in place.
      /// </summary>
      private static void CleanupCustomLineStyleLines(CustomLineStyleDrawInfo pCustomLineStyleDrawInfo)
      {
         // Holds the count, not the last index; it is only used as Count - 1 below.
         int lastLineIndex = pCustomLineStyleDrawInfo.Lines.Count;

         // if it's a closed area then we weld lines together when there are more than 1 and the first
         // segment has parts I found that the first segment in one area and the last segment in the area
         if (pCustomLineStyleDrawInfo.IsClosed && lastLineIndex > 1)
         {
            // move the first line onto the end of the last line
            pCustomLineStyleDrawInfo.Lines[lastLineIndex - 1].AddRange(pCustomLineStyleDrawInfo.Lines[0].ToList());
            // After the first run is appended to the last one, removing it leaves a single run
            // that goes across the start point.
            pCustomLineStyleDrawInfo.Lines.RemoveAt(0);
         }

         // a point will appear twice in a line if it had both curve points so remove the second point occurance
         for (int i = 0; i < pCustomLineStyleDrawInfo.Lines.Count; i++)
         {
            // Keeps the first occurrence of each point coordinate anywhere in the run, not only
            // adjacent duplicates; the order of first occurrences is kept.
            List<PolyPointItem> distinctList = new List<PolyPointItem>();

            foreach (PolyPointItem ppi in pCustomLineStyleDrawInfo.Lines[i])
            {
               bool found = false;
               foreach (PolyPointItem item in distinctList)
               {
                  if (item.Point.Equals(ppi.Point))
                  {
                     found = true;
                     break;
                  }
               }
               if (!found)
               {
                  distinctList.Add(ppi);
               }
            }
            pCustomLineStyleDrawInfo.Lines[i] = distinctList;
         }
      }

      /// <summary>
      /// Returns Empty for a null list or an index past the end, so segments without a stored
      /// offset need no entry.
      /// </summary>
      private static BBPointF GetSegmentTextOffset(int pIndex, List<BBPointF> pSegmentTextOffsets)
      {
         if (pSegmentTextOffsets != null && pSegmentTextOffsets.Count > pIndex)
         {
            return pSegmentTextOffsets[pIndex];
         }

         return BBPointF.Empty;
      }

      /// <summary>
      /// Returns the text box in unrotated coordinates centered on the snapped caption point. The
      /// rotation and caption offset go into pPcb's transform rather than into the box. The out
      /// parameters describe how the rotated box relates to the segment from pPpi1 to pPpi2.
      /// </summary>
      private static BBRectangleF UpdateTextPosition(PolyPointItem pPpi1, PolyPointItem pPpi2, BBSizeF pTextSize, PDFContentBuilder pPcb, float pDescentAdjustment, BBPointF pCaptionOffset, AnnotationPolyBase pAnnotationPolyBase, bool pAlignOnSegment, out bool pTextIntersectsLine, out bool pTextContainsLine, out float pTextGap, out BBPointF pMidPoint)
      {
         pTextIntersectsLine = pTextContainsLine = false;
         pTextGap = 0;
         pMidPoint = BBPointF.Empty;
         // When no snapped caption data is available, the outs keep their neutral values and an
         // empty box is returned.
         if (!pAnnotationPolyBase.TryGetSnappedCaptionData(pPpi1, pPpi2, out float captionRotation, out BBPointF captionCenterPoint))
         {
            // Pushed even on failure because AddSegments always pops after rendering.
            pPcb.Push();
            return BBRectangleF.Empty;
         }

         // Calculate the top left and bottom right coordinates of the text box
         float top = captionCenterPoint.Y - pTextSize.Height / 2 + pDescentAdjustment;
         // Example: center (50, 20), size 30×10 and descent adjustment 1.25 give the box x 35, y
         // 16.25, width 30, height 10.
         BBRectangleF textBox = new BBRectangleF(captionCenterPoint.X - pTextSize.Width / 2, top, pTextSize.Width, pTextSize.Height);

         pPcb.Push();

         BBPointF center = GraphicUtil.FindCenter(textBox);

         BBMatrix matrix = BBMatrix.Identity;
         // The translation is added first, so the offset moves the label as part of the same
         // matrix that rotates it about the caption center.
         matrix.Translate(pCaptionOffset.X, pCaptionOffset.Y);

         // Follows the segment angle only when aligning is requested and the angle is a number.
         // Otherwise the label uses the annotation rotation plus the page rotation.
         if (!float.IsNaN(captionRotation) && pAlignOnSegment)
         {
            matrix.RotateAt(captionRotation, captionCenterPoint);
         }
         else
         {
            matrix.RotateAt((float)(pAnnotationPolyBase.Rotation + pAnnotationPolyBase.Page.Rotate), captionCenterPoint);
         }

         // 0 - TopLeft, 1 - TopRight, 2 - BottomLeft, 3 - BottomRight
         BBPointF[] corners = GetTextCorners(matrix, center, textBox);
            
         Polygon textBoxPolygon = new Polygon(new List<BBPointF>{ corners[0], corners[1], corners[2], corners[3] });
         Polygon linePolygon = new Polygon(new List<BBPointF> { pPpi1.Point, pPpi2.Point });
         // Test on the rotated corners, so a turned label is compared with the segment as it
         // actually sits.
         pTextIntersectsLine = textBoxPolygon.FindAllIntersections(linePolygon);
         pTextContainsLine = textBoxPolygon.Contains(linePolygon);

         // Only for labels that are not aligned: the points where the segment crosses the box
         // edges give the gap length and its middle. AddLines then cuts the gap there instead of
         // at the segment midpoint.
         if (!pAlignOnSegment && GraphicUtil.LineCornersIntersect(corners, pPpi1.Point, pPpi2.Point, out BBPointF p1, out BBPointF p2))
         {
            pTextGap = GraphicUtil.LineLength(p1, p2);
            pMidPoint = GraphicUtil.MidPoint(p1, p2);
         }

         // Grows the builder's bounding box by the rotated corners, so the whole turned label lies
         // inside it.
         foreach (BBPointF p in corners)
         {
            pPcb.ExtendBoundingBox(p);
         }

         pPcb.TransformMatrix(matrix);
         return textBox;
      }

      /// <summary>
      /// Maps the four corners of the unrotated box through the matrix; the order of the result
      /// comes from GraphicUtil.RectangleFToPointFArray.
      /// </summary>
      private static BBPointF[] GetTextCorners(BBMatrix pMatrix, BBPointF pCaptionCenterPoint, BBRectangleF pTextBox)
      {
         BBPointF[] transformedCaption = new[]{ pCaptionCenterPoint };
         pMatrix.TransformPoints(transformedCaption);

         BBPointF[] corners = GraphicUtil.RectangleFToPointFArray(pTextBox);

         pMatrix.TransformPoints(corners);

         return corners;
      }

      /// <summary>
      /// Draws one segment, or adds it to the current line-style run, leaving a gap where the label
      /// sits. Segments with control points are skipped. Each gapped segment yields a piece from
      /// pPoints[0] up to the gap and a piece from pPoints[1] back to it. With a line style, an
      /// empty run is opened between the two pieces.
      /// </summary>
      private static void AddLines(List<PolyPointItem> pPoints, BBSizeF pTextSize, PDFContentBuilder pPcb, bool pTextIntersectsLine, bool pTextContainsLine, BBPointF pTextOffset, float pTextGap, BBRectangleF pTextBox,
         BBPointF pMidPoint, bool pAlignOnSegment, float pLeaderLengthTextGapper, CustomLineStyleDrawInfo pCustomLineStyleDrawInfo)
      {
         // no lines for curves
         // ED-412
         if (pPoints.Find(item => item.HasControlPoints) != null)
         {
            return;
         }

         // The label does not cross the segment, so the whole segment is drawn unbroken.
         if (!pTextIntersectsLine)
         {
            if (pCustomLineStyleDrawInfo?.LineStyleData != null)
            {
               // Appended to the open run, so consecutive segments without gaps form one
               // continuous run.
               pCustomLineStyleDrawInfo.Lines[pCustomLineStyleDrawInfo.Lines.Count - 1].AddRange(new List<PolyPointItem>
               {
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

         // put one line up to the rect and another line from the rect
         float textLength = BBMath.Equals(pTextGap, 0) ? pTextSize.Width : pTextGap;
         // For aligned text, the gap is centered on the segment midpoint moved by the caption
         // offset. Otherwise it is centered on the middle of the crossing found in
         // UpdateTextPosition.
         BBPointF pointOnSegment = pAlignOnSegment ? GraphicUtil.MidPoint(pPoints[0].Point, pPoints[1].Point) + pTextOffset : pMidPoint;
         // Distance from the start to the gap center, less half the gap and the extra spacing.
         // Example: segment 100 long, gap center at 50, textLength 20 and spacing 2 give 50 - 10 -
         // 2 = 38.
         float length = GraphicUtil.LineLength(pPoints[0], pointOnSegment) - textLength / 2 - pLeaderLengthTextGapper;

         float lineStyleLength = 0f;
         if (pCustomLineStyleDrawInfo?.LineStyleData != null)
         {
            // if a line has a line style applied to it then we need to take some length out of it.
            lineStyleLength = GetLineStyleMaxLength(pCustomLineStyleDrawInfo.LineStyleData);
            // Half the longest style component is removed from each side. Example: component
            // length 6 turns 38 into 35.
            length -= lineStyleLength / 2;
         }

         // If half the gap reaches past the start point from the gap center, no first piece is
         // drawn. Example: gap center 95 from the end, half gap 10, segment 100: 105 > 100, so the
         // length becomes 0.
         if (GraphicUtil.LineLength(pointOnSegment, pPoints[1].Point) + textLength / 2 > GraphicUtil.LineLength(pPoints[0], pPoints[1]))
         {
            length = 0;
         }

         // newEnd is taken along the pPoints[0] → pPoints[1] direction from the start point, using
         // the length computed above.
         BBPointF newEnd = GraphicUtil.GetLineIndent(pPoints[0].Point, pPoints[1].Point, -length);

         if (pCustomLineStyleDrawInfo?.LineStyleData != null)
         {
            pCustomLineStyleDrawInfo.Lines[pCustomLineStyleDrawInfo.Lines.Count - 1].AddRange(new List<PolyPointItem>
            {
               new PolyPointItem(pPoints[0].Point),
               new PolyPointItem(newEnd)
            });

            // Starts a new run, so the second piece is not joined to the first one across the gap.
            pCustomLineStyleDrawInfo.Lines.Add(new List<PolyPointItem>()); // For line style text.
         }
         else
         {
            pPcb.MoveTo(pPoints[0].Point);
            pPcb.LineTo(newEnd);
            pPcb.Stroke();
         }


         // The same calculation mirrored for the piece that runs from the segment end back toward
         // the gap.
         length = GraphicUtil.LineLength(pPoints[1], pointOnSegment) - textLength / 2 - pLeaderLengthTextGapper;
         if (pCustomLineStyleDrawInfo?.LineStyleData != null)
         {
            length -= lineStyleLength / 2;
         }
         if (GraphicUtil.LineLength(pointOnSegment, pPoints[0].Point) + textLength / 2 > GraphicUtil.LineLength(pPoints[0], pPoints[1]))
         {
            length = 0;
         }
         newEnd = GraphicUtil.GetLineIndent(pPoints[1].Point, pPoints[0].Point, -length);

         if (pCustomLineStyleDrawInfo?.LineStyleData != null)
         {
            List<PolyPointItem> ppis = new List<PolyPointItem>
            {
               new PolyPointItem(newEnd),
               new PolyPointItem(pPoints[1].Point)
            };

            int lastLineIndex = pCustomLineStyleDrawInfo.Lines.Count;

            // The second piece goes into the empty run opened above, so it begins the run that the
            // next segment continues.
            if (lastLineIndex != 0 && pCustomLineStyleDrawInfo.Lines[lastLineIndex - 1].IsNullOrEmpty())
            {
               pCustomLineStyleDrawInfo.Lines[lastLineIndex - 1].AddRange(ppis.ToList());
               return;
            }
         }
         else
         {
            pPcb.MoveTo(pPoints[1].Point);
            pPcb.LineTo(newEnd);
            pPcb.Stroke();
         }
      }

      /// <summary>
      /// Writes the caption offset as a two-number array [x y] under key pCO. An Empty offset
      /// removes the key instead of storing zeros.
      /// </summary>
      public static void RebuildCaptionOffset(BBPointF pCaptionOffset, PDFDictionary pDictionary, string pCO)
      {
         if (!pCaptionOffset.IsEmpty)
         {
            PDFArray pdfCO = new PDFArray();
            pdfCO.Add(pCaptionOffset.X);
            pdfCO.Add(pCaptionOffset.Y);
            pDictionary[pCO] = pdfCO;
            return;
         }

         pDictionary.Remove(pCO);
      }

      /// <summary>
      /// Stores only the non-empty offsets, as flat triples of index, x and y. Example: offsets
      /// [Empty, (3,4)] are written as [1 3 4]. If nothing remains, the key is removed.
      /// </summary>
      public static void RebuildDictionarySegmentTextOffsets(List<BBPointF> pSegmentTextOffsets, PDFDictionary pDictionary, string pSO)
      {
         if (pSegmentTextOffsets == null || pSegmentTextOffsets.Count == 0)
         {
            pDictionary.Remove(pSO);
            return;
         }

         PDFArray pdfSO = new PDFArray();
         for (int i = 0; i < pSegmentTextOffsets.Count; i++)
         {
            BBPointF textOffset = GetSegmentTextOffset(pSegmentTextOffsets, i);
            if (textOffset.IsEmpty)
            {
               continue;
            }

            pdfSO.Add(i);
            pdfSO.Add(textOffset.X);
            pdfSO.Add(textOffset.Y);
         }

         if (pdfSO.Length > 0)
         {
            pDictionary[pSO] = pdfSO;
            return;
         }

         pDictionary.Remove(pSO);
      }

      /// <summary>
      /// Same lookup as the other overload with the arguments swapped; Empty stands for "no
      /// offset".
      /// </summary>
      private static BBPointF GetSegmentTextOffset(List<BBPointF> pSegmentTextOffsets, int pIndex)
      {
         if (pSegmentTextOffsets != null && pSegmentTextOffsets.Count > pIndex)
         {
            return pSegmentTextOffsets[pIndex];
         }

         return BBPointF.Empty;
      }

      /// <summary>
      /// Reads back the triples written by RebuildDictionarySegmentTextOffsets. GetXRefItem
      /// resolves the entry, and nothing happens unless it is an array. Any triple that is not all
      /// numbers, or has a negative index, is skipped. A trailing incomplete triple is ignored by
      /// the loop bound.
      /// </summary>
      public static void UpdateSegmentTextOffsets(Document pDoc, PDFDictionary pDictionary, string pSO, ref List<BBPointF> pSegmentTextOffsets)
      {
         if (!(pDoc.GetXRefItem(pDictionary[pSO]) is PDFArray pdfSO))
         {
            return;
         }

         BBPointF tempPoint = new BBPointF();
         for (int i = 0; i + 2 < pdfSO.Length; i += 3)
         {
            if (!(pdfSO[i] is PDFNumber indexNumber) || !(pdfSO[i + 1] is PDFNumber xNumber) || !(pdfSO[i + 2] is PDFNumber yNumber))
            {
               continue;
            }

            int index = indexNumber.ValueInt;
            if (index < 0)
            {
               continue;
            }

            tempPoint.X = xNumber.ValueFloat;
            tempPoint.Y = yNumber.ValueFloat;

            // Grows the list as needed, so sparse indices such as 5 fill the gaps below them with
            // default points.
            SetSegmentTextOffset(index, tempPoint, ref pSegmentTextOffsets);
         }
      }

      /// <summary>
      /// Creates or extends the list before writing, so any non-negative index can be set.
      /// </summary>
      private static void SetSegmentTextOffset(int pIndex, BBPointF pTextOffset, ref List<BBPointF> pSegmentTextOffsets)
      {
         ResizeSegmentTextOffsets(pIndex, ref pSegmentTextOffsets);
         pSegmentTextOffsets[pIndex] = pTextOffset;
      }

      /// <summary>
      /// Pads with default points until Count is at least pIndex + 1. Example: index 3 on a
      /// one-item list adds three items. A null list is replaced, which is why the list is passed
      /// by ref.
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
      /// When a segment label is dragged, the movement is added to that segment's stored offset, so
      /// repeated drags add up. When the caption is dragged, pTextOffset replaces the caption
      /// offset.
      /// </summary>
      public static void UpdateTextOffset(BBPointF pTextOffset, bool pIsDraggingSegmentText, int pMouseSegmentIndex, ref List<BBPointF> pSegmentTextOffsets, ref BBPointF pCaptionOffset)
      {
         if (pIsDraggingSegmentText)
         {
            BBPointF tempPoint = GetSegmentTextOffset(pSegmentTextOffsets, pMouseSegmentIndex) + pTextOffset;
            SetSegmentTextOffset(pMouseSegmentIndex, tempPoint, ref pSegmentTextOffsets);
         }
         else
         {
            pCaptionOffset = pTextOffset;
         }
      }

      /// <summary>
      /// An index of -1 means the last entry. Without pDelete, the entry is reset to Empty and
      /// keeps its slot, so later segments keep their indices. With pDelete, the entry is removed
      /// and later offsets shift down by one.
      /// </summary>
      public static void RemoveSegmentTextOffset(int pIndex, bool pDelete, ref List<BBPointF> pSegmentTextOffsets)
      {
         if (pSegmentTextOffsets == null)
         {
            return;
         }

         int segIndex = pIndex == -1 ? pSegmentTextOffsets.Count - 1 : pIndex;
         if (!pDelete && segIndex >= 0 && GetSegmentTextOffset(pSegmentTextOffsets, segIndex) != BBPointF.Empty)
         {
            SetSegmentTextOffset(segIndex, BBPointF.Empty, ref pSegmentTextOffsets);
         }
         else if (pDelete && pSegmentTextOffsets != null && segIndex >= 0 && pSegmentTextOffsets.Count > segIndex)
         {
            pSegmentTextOffsets.RemoveAt(segIndex);
         }
      }

      /// <summary>
      /// Pads to pIndex + 1 first and then inserts, so the list ends up one longer than the
      /// padding. Example: index 2 on an empty list pads to 3 entries, then inserts, giving 4.
      /// </summary>
      public static void InsertEmptySegmentTextOffset(int pIndex, ref List<BBPointF> pSegmentTextOffsets)
      {
         ResizeSegmentTextOffsets(pIndex, ref pSegmentTextOffsets);
         pSegmentTextOffsets.Insert(pIndex, BBPointF.Empty);
      }

      /// <summary>
      /// Bounding box of a text command's quad points after the annotation's AA matrix. The array
      /// is cloned first, so the command's own quad points are left as they are.
      /// </summary>
      private static BBRectangleF GetBounds(APDFTextCommand pCmd, Annotation pAnnotation)
      {
         BBPointF[] quadPoints = (BBPointF[])pCmd.QuadPoints.Clone();
         pAnnotation.ThroughTheAAMatrix(quadPoints);
         return GraphicUtil.FindBoundingBoxPoints(quadPoints);
      }

      /// <summary>
      /// Finds the hit-testable text command under pPdfPoint and sets pMouseTextCommand.
      /// pMouseSegmentIndex stays -1 when the hit belongs to the caption. For measure markup, the
      /// first tokens of the flat text, split on carriage returns, belong to the caption, and
      /// segment indices count from the hits after them. Example: a two-line caption with a hit on
      /// the fourth hit-testable command (index 3) gives segment 1.
      /// </summary>
      public static void UpdateDragCommand(BBPointF pPdfPoint, PDFRichText pRichText, PDFTextData pTextData, Annotation pAnnotation, List<string> pLineStyleText, ref APDFTextCommand pMouseTextCommand, ref int pMouseSegmentIndex)
      {
         pMouseSegmentIndex = -1;
         int textTokenIndex = 0;
         string[] tokens = pRichText.GetFlatText().Split('\r');
         // Area and perimeter annotations take this flag from their Caption property; every other
         // annotation counts as measure markup.
         bool isMeasureMarkup = true;
         if (pAnnotation is AnnotationMeasureArea annotationMeasureArea)
         {
            isMeasureMarkup = annotationMeasureArea.Caption;
         }
         if (pAnnotation is AnnotationMeasurePerimeter annotationMeasurePerimeter)
         {
            isMeasureMarkup = annotationMeasurePerimeter.Caption;
         }
         for (APDFTextCommand textCommand = pTextData?.FirstCommand; textCommand != null; textCommand = textCommand.Next)
         {
            BBRectangleF bounds = GetBounds(textCommand, pAnnotation);
            if (textCommand.CanHitTest && bounds.Contains(pPdfPoint))
            {
               if(isMeasureMarkup == false)
               {
                  pMouseSegmentIndex = textTokenIndex;
               }
               else
               {
                  if (textTokenIndex >= tokens.Length)
                  {
                     pMouseSegmentIndex = textTokenIndex - tokens.Length;
                  }
               }

               pMouseTextCommand = textCommand;
               return;
            }
            // Only hit-testable commands are counted, so the count lines up with the lines of the
            // rich text.
            if (textCommand.CanHitTest)
            {
               textTokenIndex++;
            }
         }
      }

      /// <summary>
      /// Leaves pDragRichText and pMouseText unchanged when no text is selected.
      /// </summary>
      public static void UpdateMouseText(PDFTextData pTextData, APDFTextCommand pMouseTextCommand, PDFRichText pRichText, ref PDFRichText pDragRichText, ref string pMouseText)
      {
         string selectedText = string.Empty;
         if (pTextData != null)
         {
            // Collects the characters of only the command under the mouse.
            selectedText = pTextData.GetText(pCommand => pMouseTextCommand == pCommand, pChar => true, false);
         }
         if (!string.IsNullOrEmpty(selectedText))
         {
            List<string> tokens = new List<string>(pRichText.GetFlatText().Split('\r'));

            // if this is an existing segment or spot value then reuse the rich text, otherwise render the text on a new segment or the spot
            if (tokens.Find(token => token == selectedText) != null)
            {
               // The selected text is one of the existing lines, so the original rich text is
               // shared rather than copied.
               pDragRichText = pRichText;
            }
            else
            {
               pDragRichText = pRichText.Clone();
               pDragRichText.LoadFlatText(selectedText);
               pMouseText = selectedText;
            }
         }
      }

      [SuppressMessage("Maintainability", "CA1508:Avoid dead conditional code")]
      public static BBPointF GetDragCaptionPosition(int pMouseSegmentIndex, Annotation pAnnotation, BBPointF pCaptionPosition, APDFTextCommand pMouseTextCommand)
      {
         //if we are dragging the caption
         if (pMouseSegmentIndex == -1)
         {
            //Because the caption position is checked against the pPdfPoint which is converted to through the AA
            //the caption position needs to also be converted
            //We must not modify this if we get it out of SegmentTextOffsets as that would modify the offset rather then setting it
            return pAnnotation.ThroughTheAAMatrix(pCaptionPosition);
         }

         // A segment label is tracked by the center of its transformed text bounds, which are
         // already in the same space as the mouse point.
         return GetBounds(pMouseTextCommand, pAnnotation).CenterPoint;
      }

      /// <summary>
      /// Only applies while a segment label is dragged; the caption drag leaves pMatrix unchanged.
      /// </summary>
      [SuppressMessage("Maintainability", "CA1508:Avoid dead conditional code")]
      public static void UpdateDraggingMatrixWithRotation(BBPointF pNewCapPos, bool pIsDraggingSegmentText, APDFTextCommand pMouseTextCommand, Page pPage, BBMatrix pMatrix)
      {
         if (!pIsDraggingSegmentText)
         {
            return;
         }

         // Keeps only the rotation part of the text's matrix, without the page rotation, and
         // inverts it, so a drag can be undone back into the text's unrotated frame.
         BBMatrix matrix = pMouseTextCommand.TextPositionMatrix.Clone();
         matrix.TranslationVector = new BBPointF(0f, 0f);
         matrix.Rotate(-pPage.Rotate);
         matrix.Invert();

         if (matrix.IsIdentity)
         {
            return;
         }

         // Translating in, prepending and translating back makes the inverse rotation pivot on the
         // new caption position rather than on the origin.
         pMatrix.Translate(pNewCapPos.X, pNewCapPos.Y);
         pMatrix.MultiplyPrepend(matrix);
         pMatrix.Translate(-pNewCapPos.X, -pNewCapPos.Y);
      }

      /// <summary>
      /// Average of the left-edge midpoint and the right-edge midpoint, which is the rectangle
      /// center.
      /// </summary>
      public static BBPointF CenterPoint(BBRectangleF pRectangle)
      {
         BBPointF mid1 = GraphicUtil.MidPoint(new BBPointF(pRectangle.Left, pRectangle.Top), new BBPointF(pRectangle.Left, pRectangle.Bottom));
         BBPointF mid2 = GraphicUtil.MidPoint(new BBPointF(pRectangle.Right, pRectangle.Top), new BBPointF(pRectangle.Right, pRectangle.Bottom));
         return GraphicUtil.MidPoint(mid1, mid2);
      }

      /// <summary>
      /// Area of an ellipse inscribed in pEllipseRect, turned by pRotation: π times the two scaled
      /// semi-axes. It returns 0 without a measure. Example before scaling: a 10×6 rectangle gives
      /// semi-axes 3 and 5, so π·3·5 ≈ 47.1.
      /// </summary>
      public static float GetEllipseAreaScaled(BBRectangleF pEllipseRect, float pRotation, Measure pMeasure)
      {
         if (pMeasure == null)
         {
            return 0;
         }

         BBPointF center = CenterPoint(pEllipseRect);

         //Find the radii using the midpoints of the top and right edges
         BBPointF radiusA = GraphicUtil.MidPoint(new BBPointF(pEllipseRect.Left, pEllipseRect.Top), new BBPointF(pEllipseRect.Right, pEllipseRect.Top));
         BBPointF radiusB = GraphicUtil.MidPoint(new BBPointF(pEllipseRect.Right, pEllipseRect.Top), new BBPointF(pEllipseRect.Right, pEllipseRect.Bottom));
         BBPointF[] pts = new BBPointF[] { radiusA, radiusB };
         BBMatrix rotationMatrix = BBMatrix.Identity;
         // Turns the two edge midpoints about the center, so the semi-axes match the rotated
         // ellipse; the measure may scale x and y differently.
         rotationMatrix.RotateAt(pRotation, center);
         rotationMatrix.TransformPoints(pts);

         //Find the scaled radius and at units. Units do not have to be the same
         float width = GraphicUtil.LineLengthScaled(center, pts[0], pMeasure);
         float height = GraphicUtil.LineLengthScaled(center, pts[1], pMeasure);
         return (float)(Math.PI * width * height);
      }

      /// <summary>
      /// False for an empty list; stops at the first point with either control point.
      /// </summary>
      public static bool HasCurves(List<PolyPointItem> pPoints)
      {
         bool hasCurves = false;
         foreach (PolyPointItem ppi in pPoints)
         {
            hasCurves = ppi.HasControlPointNext || ppi.HasControlPointPrev;
            if (hasCurves)
            {
               break;
            }
         }
         return hasCurves;
      }

      /// <summary>
      /// Count annotations are excluded, since only the other measure types are taken to need a
      /// scale.
      /// </summary>
      public static bool DoAnnotationsRequireScale(IEnumerable<Annotation> annotations)
      {
         foreach (Annotation annot in annotations)
         {
            if ((annot as AnnotationMarkup)?.IsMeasure == true && !(annot is AnnotationMeasureCount))
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// True as soon as one measure markup has no viewport.
      /// </summary>
      public static bool IsAnyAnnotationOutsideOfViewports(Annotation[] pAnnotations, List<ViewPort> pViewports)
      {
         foreach (Annotation annot in pAnnotations)
         {
            if (annot is AnnotationMarkup markup && markup.IsMeasure == true && markup.GetAnnotationViewPort() == null)
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Largest component Length across all line data; 0 for a null style or one without
      /// components.
      /// </summary>
      public static float GetLineStyleMaxLength(LineStyleData pLineData)
      {
         float maxLength = 0;
         if (pLineData != null)
         {
            foreach (LineData lineData in pLineData)
            {
               foreach (ALineComponent component in lineData)
               {
                  if (component.Length > maxLength)
                  {
                     maxLength = component.Length;
                  }
               }
            }
         }

         return maxLength;
      }

      /// <summary>
      /// Largest distance from the line that any part of the style reaches. Text-only entries use
      /// their Offset, and components use |MinY| and |MaxY|. The start value of 0 means negative
      /// Offsets never win.
      /// </summary>
      public static float GetLineStyleMaxYOffset(LineStyleData pLineData)
      {
         if (pLineData == null)
         {
            return 0;
         }

         float offset = 0;
         foreach (LineData lineData in pLineData)
         {
            // In this case the line data is just Text.
            if (lineData.Count == 0)
            {
               if (lineData.Offset > offset)
               {
                  offset = lineData.Offset;
               }
               continue;
            }

            // Figure out the max MinY and MaxY for any line component.
            foreach (ALineComponent component in lineData)
            {
               float componentOffset = Math.Abs(component.MinY);
               if (componentOffset > offset)
               {
                  offset = componentOffset;
               }

               componentOffset = Math.Abs(component.MaxY);
               if (componentOffset > offset)
               {
                  offset = componentOffset;
               }
            }
         }

         return offset;
      }

      /// <summary>
      /// Without a line style, the caption moves half the border width in y. With a style, the
      /// shift is the border width times (max style offset + border width), and it points down when
      /// the caption offset is negative. Example: border 2, max offset 3 and caption offset y -1
      /// give -(2·5) = -10.
      /// </summary>
      public static BBPointF GetCaptionAdjustmentForLinewidth(BBPointF pCaptionOffset, BBSizeF pTextSize, float pBorderWidth, LineStyleData pLineStyle)
      {
         // if no LineStyleData, then just add the offset for the line width
         if (pLineStyle == null)
         {
            return new BBPointF(0, pBorderWidth / 2);
         }

         int pos = 1;
         BBPointF offset = new BBPointF();
         if (pCaptionOffset.Y < 0)
         {
            pos = -1;
         }

         // Now take into account the Style offset.
         float normalizedStyleOffset = (GetLineStyleMaxYOffset(pLineStyle) + pBorderWidth);
         offset.Y = pBorderWidth * normalizedStyleOffset;
         offset.Y *= pos;
         return offset;
      }

      /// <summary>
      /// Vector along the direction p1 → p2 whose length is pIndent plus the width of the polygon's
      /// bounds after rotation by that angle. Example: angle 0, indent 2 and width 8 give (10, 0).
      /// Coincident points give a NaN angle and a zero vector.
      /// </summary>
      public static BBPointF GetPolygonOffsetAlongLine(BBPointF p1, BBPointF p2, Polygon pPoly, float pIndent = 0)
      {
         float lLineATan = GraphicUtil.CircleATan(p1, p2);
         if (float.IsNaN(lLineATan))
         {
            return new BBPointF();
         }

         BBMatrix m = BBMatrix.Rotation(lLineATan);
         float length = pIndent;
         if (pPoly != null)
         {
            pPoly.Transform(m);
            BBRectangleF bounds = pPoly.GetBounds();
            length += bounds.Width;
         }

         float x = length * (float)Math.Cos(lLineATan);
         float y = length * (float)Math.Sin(lLineATan);

         return new BBPointF(x, y);
      }

      /// <summary>
      /// Calls ClearHitTester on every text command whose text compares equal to one of the style's
      /// text strings. Nothing happens when there is no text data or no style text.
      /// </summary>
      public static void RemoveLineStyleTextHitTesters(LineStyleData pLineStyleData, PDFTextData pTextData)
      {
         if (pTextData == null)
         {
            return;
         }

         List<string> lineStyleText = pLineStyleData?.LineStyleText;

         if (lineStyleText == null || lineStyleText.Count == 0)
         {
            return;
         }

         APDFTextCommand cmd = pTextData.FirstCommand;
         while (cmd != null)
         {
            if (lineStyleText.Any(t => String.Compare(t, cmd.Text) == 0))
            {
               cmd.ClearHitTester();
            }

            cmd = cmd.Next;
         }
      }

      /// <summary>
      /// Multiplier equal to the cosine of the slope angle, computed from each of three slope
      /// notations. Pitch: 6 over run 12 gives atan(0.5) ≈ 26.57°, cos ≈ 0.894. Degree: 60 gives
      /// 0.5. Grade: 100% gives 45°, ≈ 0.707. A zero slope, a zero run or any other slope type
      /// gives 1.
      /// </summary>
      public static double GetSlopePitchFactor(SlopeTypeEnum pSlopeType, float pSlope, float pPitchRun)
      {
         if (pSlope == 0)
         {
            return 1;
         }
         double ratio = 0;
         if (pSlopeType == SlopeTypeEnum.Pitch)
         {
            ratio = pPitchRun != 0 ? Math.Atan(pSlope / pPitchRun) : 0;
         }
         else if (pSlopeType == SlopeTypeEnum.Degree)
         {
            //convert the angle from degrees into radians
            ratio = pSlope * Math.PI / 180;
         }
         else if (pSlopeType == SlopeTypeEnum.Grade)
         {
            //convert rise run ratio into degrees. Percent is expressed in rise X per 100 units rather than 1 unit
            double rise = pPitchRun * pSlope / 100;
            ratio = pPitchRun != 0 ? Math.Atan(rise / pPitchRun) : 0;
         }
         return Math.Cos(ratio);
      }

      /// <summary>
      /// Enumerates all markup annotations on each page in the document and updates the measurements to reference
      /// the column with the new name. If this changes the indent then the appearance streams of the measure are rebuilt.
      /// </summary>
      public static bool UpdateMeasurementsThatReferenceColumn(Document pDoc, string pColumnSerializationKey)
      {
         // Every method in this group does nothing and returns false or returns early unless
         // angle-bracket column syntax is enabled.
         if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax || pDoc == null)
         {
            return false;
         }

         bool changedMeasures = false;
         // Every page is visited even after a change is found, so all matching measures get
         // rebuilt.
         foreach (Page page in pDoc.DocCatalog.Pages)
         {
            if (UpdateMeasurementsThatReferenceColumn(page, pColumnSerializationKey))
            {
               changedMeasures = true;
            }
         }

         return changedMeasures;
      }

      /// <summary>
      /// Enumerates all markup annotations on the page and updates the measurements to reference the column
      /// with the new name; if this changes the indent then the appearance streams of
      /// the measure are rebuilt. Returns true if there was a change
      /// </summary>
      public static bool UpdateMeasurementsThatReferenceColumn(Page pPage, string pColumnSerializationKey)
      {
         if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax || pPage == null)
         {
            return false;
         }

         bool updatedAnnotation = false;
         // The annotations are loaded before they are enumerated, so markups that have not been
         // read yet are also checked.
         pPage.Annotations.Load(false, true);
         foreach (Annotation annotation in pPage.Annotations)
         {
            if (annotation is AnnotationMarkup markup && markup.LabelReferencesColumn(pColumnSerializationKey))
            {
               markup.EditReformatMeasureRebuild();
               updatedAnnotation = true;
            }
         }

         return updatedAnnotation;
      }

      /// <summary>
      /// Enumerates all markup annotations on the page and updates the spacenames to match 
      /// with the new name; if this changes the indent then the appearance streams of
      /// the measure are rebuilt. Returns true if there was a change
      /// </summary>
      /// <param name="pPage">Page to be checked for annotations</param>
      /// <returns>Boolean of whether or not changes have been found</returns>
      public static bool UpdateSpaceNamesInCaptions(Page pPage)
      {
         if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax || pPage == null)
         {
            return false;
         }

         bool updatedAnnotation = false;
         pPage.Annotations.Load(false, true);
         foreach (Annotation annotation in pPage.Annotations)
         {
            // Space names are handled as the column key "Space".
            if (annotation is AnnotationMarkup markup && markup.LabelReferencesColumn("Space"))
            {
               markup.UpdateSpaceNameInCaption();
               updatedAnnotation = true;
            }
         }

         return updatedAnnotation;
      }

      /// <summary>
      /// Enumerates all markup annotations, returns true if any of them reference a measureable column in their label 
      /// </summary>
      public static bool MeasurementsReferenceAnyColumn(Page pPage)
      {
         if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax || pPage == null)
         {
            return false;
         }

         pPage.Annotations.Load(false, true);
         // Stops at the first markup whose label refers to any column.
         var column = pPage.Annotations.FirstOrDefault(a => a is AnnotationMarkup markup && markup.LabelReferencesColumns);
         return column != null;
      }

      /// <summary>
      /// Enumerates all markup annotations on the page and updates the measurements to reference
      /// the column with the new name; if this changes the indent then the appearance streams of
      /// the measure are rebuilt. Returns true if there was a change
      /// </summary>
      public static bool UpdateMeasurementsThatReferenceAnyColumn(Page pPage)
      {
         if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax || pPage == null)
         {
            return false;
         }

         bool updatedAnnotation = false;
         pPage.Annotations.Load(false, true);
         foreach (Annotation annotation in pPage.Annotations)
         {
            if (annotation is AnnotationMarkup markup && markup.LabelReferencesColumns)
            {
               markup.EditReformatMeasureRebuild();
               updatedAnnotation = true;
            }
         }

         return updatedAnnotation;
      }

      /// <summary>
      /// Goes through the specified markups; if any of them reference the column with the new name then that markup will recalculate
      /// its measurement, which will cause the caption to be updated as well
      /// </summary>
      public static void UpdateMeasurementsThatReferenceColumn(List<AnnotationMarkup> pAnnotationMarkups, string pColumnSerializationKey)
      {
         // Null or empty lists are ignored; only markups whose label names this column are
         // rebuilt.
         if (!APreferences.Keg.EnableAngleBracketColumnNameSyntax || pAnnotationMarkups.IsNullOrEmpty())
         {
            return;
         }

         foreach (AnnotationMarkup markup in pAnnotationMarkups)
         {
            if (markup.LabelReferencesColumn(pColumnSerializationKey))
            {
               markup.EditReformatMeasureRebuild();
            }
         }
      }
   }
}
