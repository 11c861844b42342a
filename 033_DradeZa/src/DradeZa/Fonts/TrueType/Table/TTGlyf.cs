/*
 * Decodes glyph outlines from a TrueType glyf table into GDI+ paths and into other glyph builders.
 * Callers pass a glyph's start and end offsets within the table, such as those from
 * TTFont.GetGlyphOffsets; equal offsets mean an empty glyph. ReadGlyph turns a simple glyph into
 * point lists, and a composite into the merged, transformed points of its components, running
 * composite instructions through the font's interpreter when required. GetGlyf builds and caches a
 * path in em units from those points. All methods share one read stream and seek before reading,
 * restoring the position wherever a nested read interrupts a record.
 */
using Mirilix.Fonts.TrueType.Table.Instructions;
using DradeZa.Util;
using DradeZa.Fonts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Mirilix.Fonts.TrueType.Table
{
    internal class TTGlyf : ATTTable
    {
        /// <summary>
        /// Keyed by glyph offset in the table, so glyph indices that share an offset share one
        /// path. Only successfully read, non-empty glyphs are stored.
        /// </summary>
        private Dictionary<int, TTGPGlyph> m_oGlyphCache;
        /// <summary>
        /// Offsets of composite glyphs whose components are being read. A component that leads back
        /// to one of them makes the read fail instead of recursing without end.
        /// </summary>
        private HashSet<int> m_oGlyphsInProgress = new HashSet<int>();
        private int m_nTableOffset;
        private float m_fUnitsPerEm;
        private TTFont m_oFont;

        public TTGlyf(TTFont pTTFont, TTReadStream pReadStream, TTFont.TDE pTde, int pUnitsPerEm)
            : base(pReadStream, pTde)
        {
            this.m_oFont = pTTFont;
            this.m_oGlyphCache = new Dictionary<int, TTGPGlyph>();
            this.m_nTableOffset = (int)pTde.Offset;
            this.m_fUnitsPerEm = (float)pUnitsPerEm;
        }

        /// <summary>
        /// Adds to pIndexList every glyph index reachable through composite components from the
        /// given glyph, including nested composites. An explicit stack and a visited set of offsets
        /// replace recursion, so shared or cyclic references are processed once each. Empty glyphs
        /// are skipped, and simple glyphs add nothing.
        /// </summary>
        public void ProcessFindCompositeGlyphs(int pOffset, int pEndOffset, HashSet<int> pIndexList)
        {
            Stack<KeyValuePair<int, int>> pending = new Stack<KeyValuePair<int, int>>();
            HashSet<int> visited = new HashSet<int>();
            pending.Push(new KeyValuePair<int, int>(pOffset, pEndOffset));
            while (pending.Count > 0)
            {
                KeyValuePair<int, int> glyph = pending.Pop();
                if (glyph.Key == glyph.Value || !visited.Add(glyph.Key))
                    continue;
                this.ProcessCompositeComponents(glyph.Key, pIndexList, pending);
            }
        }

        /// <summary>
        /// Reads a glyph's component records when its contour count is negative. Each component
        /// index is added to pIndexList and the component's offsets are pushed for later
        /// processing. Each record is read only far enough to step past its arguments and
        /// transform; a simple glyph returns right after its contour count.
        /// </summary>
        private void ProcessCompositeComponents(int pOffset, HashSet<int> pIndexList, Stack<KeyValuePair<int, int>> pPending)
        {
            this.m_oTTStream.Position = (long)(this.m_nTableOffset + pOffset);
            short contourCount = this.m_oTTStream.ReadShort();
            if ((int)contourCount >= 0)
                return;
            int bboxIndex = 0;
            while (bboxIndex < 4)
            {
                this.m_oTTStream.ReadShort();
                ++bboxIndex;
            }
            TTGlyf.CompositeFlag compositeFlag;
            do
            {
                ushort pFlagShort = this.m_oTTStream.ReadUShort();
                compositeFlag = new TTGlyf.CompositeFlag(pFlagShort);
                ushort pIndex = this.m_oTTStream.ReadUShort();
                if (!pIndexList.Contains((int)pIndex))
                    pIndexList.Add((int)pIndex);
                // GetGlyphOffsets runs between reading the index and reading the arguments. The
                // saved position lets this record resume exactly after the index, wherever that
                // call leaves the shared stream.
                long position = this.m_oTTStream.Position;
                int componentOffset;
                int componentEndOffset;
                if (this.m_oFont.GetGlyphOffsets((int)pIndex, out componentOffset, out componentEndOffset))
                    pPending.Push(new KeyValuePair<int, int>(componentOffset, componentEndOffset));
                this.m_oTTStream.Position = position;
                // Arguments are either two 16-bit words or two bytes, per the flag. At most one
                // transform form follows, made of one, two or four 2.14 values.
                if (compositeFlag.Arg1And2AreWords)
                {
                    this.m_oTTStream.ReadShort();
                    this.m_oTTStream.ReadShort();
                }
                else
                {
                    this.m_oTTStream.ReadByte();
                    this.m_oTTStream.ReadByte();
                }
                if (compositeFlag.WeHaveAScale)
                    this.m_oTTStream.ReadF2Dot14();
                else if (compositeFlag.WeHaveAnXAndYScale)
                {
                    this.m_oTTStream.ReadF2Dot14();
                    this.m_oTTStream.ReadF2Dot14();
                }
                else if (compositeFlag.WeHaveATwoByTwo)
                {
                    this.m_oTTStream.ReadF2Dot14();
                    this.m_oTTStream.ReadF2Dot14();
                    this.m_oTTStream.ReadF2Dot14();
                    this.m_oTTStream.ReadF2Dot14();
                }
            }
            while (compositeFlag.MoreComponents);
        }

        /// <summary>
        /// Decodes the glyph at pOffset into contours and coordinates. It returns false for an
        /// empty glyph, or for a composite whose component cannot be located or refers back to a
        /// glyph being read. Simple glyphs return font-unit points exactly as stored, while
        /// composites return points rebuilt from 26.6 pixel values. pFlags holds one flag byte per
        /// point, and AddContour uses its bit 0 to mark on-curve points.
        /// </summary>
        private bool ReadGlyph(int pIndex, int pOffset, int pEndOffset, out short pContourNum, out short pXMin, out short pYMin, out short pXMax, out short pYMax, out int pPointNum, out ushort[] pEndPoints, out List<byte> pFlags, out short[] pX, out short[] pY, out bool pHasInstructions)
        {
            pContourNum = (short)0;
            pXMin = (short)0;
            pYMin = (short)0;
            pXMax = (short)0;
            pYMax = (short)0;
            pPointNum = 0;
            pEndPoints = (ushort[])null;
            pFlags = (List<byte>)null;
            pX = (short[])null;
            pY = (short[])null;
            pHasInstructions = false;
            if (pOffset == pEndOffset)
                return false;
            pEndOffset += this.m_nTableOffset;
            this.m_oTTStream.Position = (long)(this.m_nTableOffset + pOffset);
            pContourNum = this.m_oTTStream.ReadShort();
            pXMin = this.m_oTTStream.ReadShort();
            pYMin = this.m_oTTStream.ReadShort();
            pXMax = this.m_oTTStream.ReadShort();
            pYMax = this.m_oTTStream.ReadShort();
            pFlags = new List<byte>();
            // A non-negative contour count marks a simple glyph; a negative count marks a
            // composite.
            if ((int)pContourNum >= 0)
            {
                pEndPoints = new ushort[(int)pContourNum];
                int contourIndex = 0;
                while (contourIndex < (int)pContourNum)
                {
                    pEndPoints[contourIndex] = this.m_oTTStream.ReadUShort();
                    ++contourIndex;
                }
                // Simple-glyph instructions are skipped and only their presence is reported. A
                // composite uses that to decide whether to run its own instructions.
                ushort instructionLength = this.m_oTTStream.ReadUShort();
                this.m_oTTStream.ReadBytes(instructionLength);
                pHasInstructions = (int)instructionLength > 0;
                pPointNum = 0;
                if ((int)pContourNum > 0)
                {
                    byte pointFlag;
                    do
                    {
                        pointFlag = (byte)this.m_oTTStream.ReadByte();
                        pFlags.Add(pointFlag);
                        ++pPointNum;
                        // Flag bit 3 means the next byte is a repeat count for this flag. Example:
                        // the bytes 0x01, 0x09, 3 expand to five points, one with 0x01 and four
                        // with 0x09.
                        if (((int)pointFlag & 8) == 8)
                        {
                            byte repeatCount = (byte)this.m_oTTStream.ReadByte();
                            int repeatIndex = 0;
                            while (repeatIndex < (int)repeatCount)
                            {
                                pFlags.Add(pointFlag);
                                ++pPointNum;
                                ++repeatIndex;
                            }
                        }
                    }
                    while ((int)pEndPoints[(int)pContourNum - 1] >= pPointNum);
                }
                pX = new short[pPointNum];
                pY = new short[pPointNum];
                int xPointIndex = 0;
                while (xPointIndex < pPointNum)
                {
                    byte pointFlag = pFlags[xPointIndex];
                    // Flag bit 1 marks a one-byte x delta, with bit 4 as its sign (set means
                    // positive). Without bit 1, bit 4 means the delta is zero; otherwise a signed
                    // 16-bit delta follows. Deltas are summed into absolute values. Example:
                    // one-byte positive deltas 10 and 5 give 10 and 15.
                    bool isShort = ((int)pointFlag & 2) == 2;
                    bool isSameOrPositive = ((int)pointFlag & 16) == 16;
                    if (!isShort && isSameOrPositive)
                    {
                        if (xPointIndex != 0)
                            pX[xPointIndex] = (short)0;
                    }
                    else
                    {
                        short delta;
                        if (isShort)
                        {
                            delta = (short)(byte)this.m_oTTStream.ReadByte();
                            if (!isSameOrPositive)
                                delta *= (short)-1;
                        }
                        else
                            delta = this.m_oTTStream.ReadShort();
                        pX[xPointIndex] = delta;
                    }
                    if (xPointIndex != 0)
                        pX[xPointIndex] += pX[xPointIndex - 1];
                    ++xPointIndex;
                }
                int yPointIndex = 0;
                while (yPointIndex < pPointNum)
                {
                    byte pointFlag = pFlags[yPointIndex];
                    // Y follows the same scheme, using bits 2 and 5.
                    bool isShort = ((int)pointFlag & 4) == 4;
                    bool isSameOrPositive = ((int)pointFlag & 32) == 32;
                    if (!isShort && isSameOrPositive)
                    {
                        if (yPointIndex != 0)
                            pY[yPointIndex] = (short)0;
                    }
                    else
                    {
                        short delta;
                        if (isShort)
                        {
                            delta = (short)(byte)this.m_oTTStream.ReadByte();
                            if (!isSameOrPositive)
                                delta *= (short)-1;
                        }
                        else
                            delta = this.m_oTTStream.ReadShort();
                        pY[yPointIndex] = delta;
                    }
                    if (yPointIndex != 0)
                        pY[yPointIndex] += pY[yPointIndex - 1];
                    ++yPointIndex;
                }
            }
            else
            {
                // Composite branch: each component glyph is read in turn and transformed into
                // pixel space with the font's scale. Its points, flags and shifted end points are
                // appended to the combined lists.
                TTGlyf.CompositeFlag compositeFlag = (TTGlyf.CompositeFlag)null;
                List<int> xCoords = new List<int>();
                List<int> yCoords = new List<int>();
                List<ushort> ushortList = new List<ushort>();
                pContourNum = (short)0;
                float fontScale = this.m_oFont.GetScale();
                bool componentsHaveInstructions = false;
                do
                {
                    ushort pFlagShort = this.m_oTTStream.ReadUShort();
                    compositeFlag = new TTGlyf.CompositeFlag(pFlagShort);
                    ushort componentIndex = this.m_oTTStream.ReadUShort();
                    long position = this.m_oTTStream.Position;
                    int componentOffset;
                    int componentEndOffset;
                    if (!this.m_oFont.GetGlyphOffsets((int)componentIndex, out componentOffset, out componentEndOffset))
                        return false;
                    // Refusing a component at this glyph's own offset, or at any offset still
                    // being read, stops cycles between composites.
                    if (componentOffset == pOffset || this.m_oGlyphsInProgress.Contains(componentOffset))
                        return false;
                    short contourNum;
                    short xMin;
                    short yMin;
                    short xMax;
                    short yMax;
                    int pointNum;
                    ushort[] endPoints;
                    List<byte> flags;
                    short[] xs;
                    short[] ys;
                    bool hasInstructions;
                    bool componentRead;
                    // This glyph is marked in progress only for the nested read, and the finally
                    // block removes the mark even when that read throws.
                    this.m_oGlyphsInProgress.Add(pOffset);
                    try
                    {
                        componentRead = this.ReadGlyph((int)componentIndex, componentOffset, componentEndOffset, out contourNum, out xMin, out yMin, out xMax, out yMax, out pointNum, out endPoints, out flags, out xs, out ys, out hasInstructions);
                    }
                    finally
                    {
                        this.m_oGlyphsInProgress.Remove(pOffset);
                    }
                    // An empty or unreadable component adds no points or contours, but the
                    // composite continues with its next component.
                    if (!componentRead)
                    {
                        contourNum = (short)0;
                        pointNum = 0;
                        endPoints = new ushort[0];
                        flags = new List<byte>();
                    }
                    if (hasInstructions)
                        componentsHaveInstructions = true;
                    this.m_oTTStream.Position = position;
                    short arg1;
                    short arg2;
                    // Arguments are two words or two signed bytes. Only when they are x and y
                    // values do they become an offset, scaled to pixels; otherwise no offset is
                    // applied.
                    if (compositeFlag.Arg1And2AreWords)
                    {
                        arg1 = this.m_oTTStream.ReadShort();
                        arg2 = this.m_oTTStream.ReadShort();
                    }
                    else
                    {
                        arg1 = (short)(sbyte)this.m_oTTStream.ReadByte();
                        arg2 = (short)(sbyte)this.m_oTTStream.ReadByte();
                    }
                    float offsetX = 0.0f;
                    float offsetY = 0.0f;
                    if (compositeFlag.ArgsAreXYValues)
                    {
                        offsetX = (float)arg1 * fontScale;
                        offsetY = (float)arg2 * fontScale;
                    }
                    float xScale = 1f;
                    float yScale = 1f;
                    float scale01 = 0.0f;
                    float scale10 = 0.0f;
                    // The transform is one scale for both axes, separate x and y scales, or a full
                    // 2 by 2 matrix read in the order xScale, scale01, scale10, yScale.
                    if (compositeFlag.WeHaveAScale)
                    {
                        xScale = this.m_oTTStream.ReadF2Dot14();
                        yScale = xScale;
                    }
                    else if (compositeFlag.WeHaveAnXAndYScale)
                    {
                        xScale = this.m_oTTStream.ReadF2Dot14();
                        yScale = this.m_oTTStream.ReadF2Dot14();
                    }
                    else if (compositeFlag.WeHaveATwoByTwo)
                    {
                        xScale = this.m_oTTStream.ReadF2Dot14();
                        scale01 = this.m_oTTStream.ReadF2Dot14();
                        scale10 = this.m_oTTStream.ReadF2Dot14();
                        yScale = this.m_oTTStream.ReadF2Dot14();
                    }
                    // Each point becomes x' = xScale*x + scale10*y + dx and y' = scale01*x +
                    // yScale*y + dy in pixels, stored as 26.6. Example: with xScale 0.5, no other
                    // terms and a font scale of 1, x 200 gives 100.
                    for (int pointIndex = 0; pointIndex < pointNum; ++pointIndex)
                    {
                        float pointX = (float)xs[pointIndex] * fontScale;
                        float pointY = (float)ys[pointIndex] * fontScale;
                        xCoords.Add(FixedPoint.FloatToF26Dot6(xScale * pointX + scale10 * pointY + offsetX));
                        yCoords.Add(FixedPoint.FloatToF26Dot6(scale01 * pointX + yScale * pointY + offsetY));
                    }
                    // End points are shifted by the points already collected, before pPointNum
                    // grows, so they index the combined list. Example: after a 5-point first
                    // component, a second component's end point 2 becomes 7.
                    foreach (ushort endPoint in endPoints)
                        ushortList.Add((ushort)((uint)endPoint + (uint)pPointNum));
                    pPointNum += pointNum;
                    pContourNum = (short)((int)pContourNum + (int)contourNum);
                    pFlags.AddRange((IEnumerable<byte>)flags);
                }
                while (compositeFlag.MoreComponents);
                // Only the last component's flags are checked. The composite's own instructions
                // run only when no component had instructions of its own.
                if (compositeFlag.WeHaveInstructions && !componentsHaveInstructions)
                {
                    pHasInstructions = true;
                    ushort pNumInstructions = this.m_oTTStream.ReadUShort();
                    byte[] instructions = this.m_oTTStream.ReadBytes(pNumInstructions);
                    // Two extra points are appended after the real ones, both at y 0 with flag 0.
                    // The first is the horizontal origin, xMin minus the left side bearing; the
                    // second is that origin plus the advance width. Example: xMin 50, bearing 20
                    // and advance 600 give 30 and 630 font units.
                    TTFont.LongHorMetric metric = this.m_oFont.GetLongHorMetric(pIndex);
                    int originX = (int)pXMin - (int)metric.LeftSideBearing;
                    xCoords.Add(FixedPoint.FloatToF26Dot6((float)originX * fontScale));
                    xCoords.Add(FixedPoint.FloatToF26Dot6((float)(originX + (int)metric.AdvanceWidth) * fontScale));
                    yCoords.Add(0);
                    yCoords.Add(0);
                    pFlags.Add((byte)0);
                    pFlags.Add((byte)0);
                    GlyfData pGlyfData = new GlyfData(xCoords, yCoords, pFlags, (int)pContourNum, ushortList);
                    this.m_oFont.GetInterpreter().Run(instructions, (int)pNumInstructions, Interpreter.ProgramEnum.Glyf, pGlyfData);
                }
                // Only the first pPointNum entries are converted back, leaving out the two
                // appended points. Each value goes from 26.6 to pixels, is divided by the scale
                // and is truncated to a short.
                pEndPoints = ushortList.ToArray();
                pX = new short[pPointNum];
                pY = new short[pPointNum];
                int index = 0;
                while (index < pPointNum)
                {
                    pX[index] = (short)((double)FixedPoint.F26Dot6ToFloat(xCoords[index]) / (double)fontScale);
                    pY[index] = (short)((double)FixedPoint.F26Dot6ToFloat(yCoords[index]) / (double)fontScale);
                    ++index;
                }
            }
            return true;
        }

        // The glyph in the caller's builder's kind (TTFont passes the renderer's or the 3D text's builder): the
        // GDI+ outline read above is kept as it is where the builder takes it, otherwise its lines and Beziers
        // are replayed into the builder.
        public IGlyph GetGlyf(IGlyphBuilder pBuilder, int pIndex, int pOffset, int pEndOffset)
        {
            IGlyph glyph = this.GetGlyf(pIndex, pOffset, pEndOffset);
            if (pBuilder == null || (glyph != null && pBuilder.Validate(glyph)))
                return glyph;
            // A null glyph, or one that is not a TTGPGlyph, gives the builder's empty glyph.
            TTGPGlyph ttgpGlyph = glyph as TTGPGlyph;
            if (ttgpGlyph == null)
                return pBuilder.EmptyGlyph;
            // The clone is read and disposed here, so the cached glyph's own path is left
            // unchanged.
            using (GraphicsPath path = (GraphicsPath)((DradeZa.PDFGraphicsWin.GDI.PDFGraphicsPathGDI)ttgpGlyph.GraphicsPath).GraphicsPath.Clone())
            {
                if (path.PointCount == 0)
                    return pBuilder.EmptyGlyph;
                // In PathTypes, the low three bits give 0 for a figure start, 1 for a line point
                // and 3 for a Bezier point, and bit 0x80 marks the point that closes a figure.
                // Each line or Bezier starts at the previous point.
                PointF[] points = path.PathPoints;
                byte[] types = path.PathTypes;
                pBuilder.Initialize();
                pBuilder.SetFillMode(path.FillMode == FillMode.Winding ? GlyphFillMode.Winding : GlyphFillMode.Alternate);
                for (int i = 0; i < points.Length; i++)
                {
                    int type = types[i] & 0x07;
                    if (type == 1 && i > 0)
                        pBuilder.AddLine(points[i - 1].X, points[i - 1].Y, points[i].X, points[i].Y);
                    else if (type == 3 && i > 0 && i + 2 < points.Length)
                    {
                        pBuilder.AddBezier(points[i - 1].X, points[i - 1].Y, points[i].X, points[i].Y, points[i + 1].X, points[i + 1].Y, points[i + 2].X, points[i + 2].Y);
                        // A Bezier uses three points, so the index skips the two extra ones. The
                        // close check below then looks at the curve's last point.
                        i += 2;
                    }
                    if ((types[i] & 0x80) != 0)
                        pBuilder.CloseFigure();
                }
                return pBuilder.Build();
            }
        }

        /// <summary>
        /// Builds, or returns from the cache, the GDI+ outline of the glyph at pOffset. Empty
        /// glyphs return the shared empty glyph and are never cached. A failed read returns null
        /// and is tried again on the next call.
        /// </summary>
        public IGlyph GetGlyf(int pIndex, int pOffset, int pEndOffset)
        {
            if (pOffset == pEndOffset)
                return GPGlyph.EMPTY_GLYPH;
            TTGPGlyph ttgpGlyph;
            if (!this.m_oGlyphCache.TryGetValue(pOffset, out ttgpGlyph))
            {
                short pContourNum;
                short pXMin;
                short pYMin;
                short pXMax;
                short pYMax;
                int pPointNum;
                ushort[] pEndPoints;
                List<byte> pFlags;
                short[] pX;
                short[] pY;
                bool pHasInstructions;
                if (this.ReadGlyph(pIndex, pOffset, pEndOffset, out pContourNum, out pXMin, out pYMin, out pXMax, out pYMax, out pPointNum, out pEndPoints, out pFlags, out pX, out pY, out pHasInstructions))
                {
                    GraphicsPath path = new GraphicsPath();
                    path.FillMode = FillMode.Winding;
                    int pStart = 0;
                    int pSize = 0;
                    int index = 0;
                    int pointIndex = 0;
                    // Points are grouped by the end point list: when the point index reaches the
                    // current end point, the points since the previous end become one closed
                    // figure. Example: end points 3 and 7 give contours of points 0 to 3 and 4 to
                    // 7.
                    while (pointIndex < pPointNum)
                    {
                        ++pSize;
                        if (pointIndex == pPointNum || pointIndex == (int)pEndPoints[index])
                        {
                            this.AddContour(pX, pY, pFlags, path, pStart, pSize);
                            path.CloseFigure();
                            pStart = pointIndex + 1;
                            pSize = 0;
                            ++index;
                        }
                        ++pointIndex;
                    }
                    // Bounds are font units converted to a 1000-unit em: xMin 1024 with 2048 units
                    // per em gives 500.
                    ttgpGlyph = new TTGPGlyph(path, (int)((float)pXMin / this.m_fUnitsPerEm * 1000f), (int)((float)pYMin / this.m_fUnitsPerEm * 1000f), (int)((float)pXMax / this.m_fUnitsPerEm * 1000f), (int)((float)pYMax / this.m_fUnitsPerEm * 1000f));
                    this.m_oGlyphCache[pOffset] = ttgpGlyph;
                }
            }
            return (IGlyph)ttgpGlyph;
        }

        /// <summary>
        /// Draws one contour of pSize points starting at pStart, stepping cyclically so the last
        /// point connects back to the first. Between two on-curve points a line is added unless
        /// they coincide. An off-curve point is a quadratic control, and between two off-curve
        /// points their midpoint serves as an implied on-curve point. A one-point contour adds
        /// nothing.
        /// </summary>
        private void AddContour(short[] pX, short[] pY, List<byte> pFlags, GraphicsPath pPath, int pStart, int pSize)
        {
            int index = 0;
            PointF pointF = PointF.Empty;
            int pointCount = pSize;
            while (index < pointCount)
            {
                int curIndex = pStart + index % pSize;
                int nextIndex = pStart + (index + 1) % pSize;
                if (curIndex == nextIndex)
                    return;
                PointF curPoint = this.ToPoint(pX[curIndex], pY[curIndex]);
                PointF followingPoint = this.ToPoint(pX[nextIndex], pY[nextIndex]);
                // If the first point is off-curve, the contour starts at the last point when that
                // point is on-curve, otherwise at the midpoint of the last and first points. In
                // that case the walk is shortened by one step.
                if (index == 0)
                {
                    if (((int)pFlags[curIndex] & 1) == 1)
                        pointF = curPoint;
                    else
                    {
                        int lastIndex = pStart + pSize - 1;
                        PointF lastPoint = this.ToPoint(pX[lastIndex], pY[lastIndex]);
                        pointF = ((int)pFlags[lastIndex] & 1) != 1 ? new PointF((float)(((double)curPoint.X + (double)lastPoint.X) / 2.0), (float)(((double)curPoint.Y + (double)lastPoint.Y) / 2.0)) : lastPoint;
                        --pointCount;
                    }
                }
                if (((int)pFlags[curIndex] & 1) == 1)
                {
                    if (((int)pFlags[nextIndex] & 1) == 1)
                    {
                        if (!GraphicUtil.ComparePoints(new Mirilix.Core.Graphics.BBPointF(pointF.X, pointF.Y), new Mirilix.Core.Graphics.BBPointF(followingPoint.X, followingPoint.Y)))
                            pPath.AddLine(pointF, followingPoint);
                        pointF = followingPoint;
                        ++index;
                    }
                    else
                    {
                        int afterNextIndex = pStart + (index + 2) % pSize;
                        PointF nextPoint = this.ToPoint(pX[afterNextIndex], pY[afterNextIndex]);
                        // On, off, on gives one quadratic curve ending at the second on-curve
                        // point. On, off, off ends the curve at the midpoint of the two off-curve
                        // points. Either way two steps are consumed.
                        if (((int)pFlags[afterNextIndex] & 1) == 1)
                        {
                            this.AddQuadraticCurve(pPath, pointF, followingPoint, nextPoint);
                            pointF = nextPoint;
                        }
                        else
                        {
                            PointF midPoint = new PointF((float)(((double)followingPoint.X + (double)nextPoint.X) / 2.0), (float)(((double)followingPoint.Y + (double)nextPoint.Y) / 2.0));
                            this.AddQuadraticCurve(pPath, pointF, followingPoint, midPoint);
                            pointF = midPoint;
                        }
                        index += 2;
                    }
                }
                else
                {
                    // The current point is off-curve here. It becomes the control of a curve to
                    // the next on-curve point, or to the midpoint with the next off-curve point.
                    if (((int)pFlags[nextIndex] & 1) == 1)
                    {
                        this.AddQuadraticCurve(pPath, pointF, curPoint, followingPoint);
                        pointF = followingPoint;
                    }
                    else
                    {
                        PointF midPoint = new PointF((float)(((double)curPoint.X + (double)followingPoint.X) / 2.0), (float)(((double)curPoint.Y + (double)followingPoint.Y) / 2.0));
                        this.AddQuadraticCurve(pPath, pointF, curPoint, midPoint);
                        pointF = midPoint;
                    }
                    ++index;
                }
            }
        }

        /// <summary>
        /// Disposes each cached glyph; the cache entries themselves remain.
        /// </summary>
        public void Dispose()
        {
            foreach (int index in this.m_oGlyphCache.Keys)
            {
                IGlyph glyph = (IGlyph)this.m_oGlyphCache[index];
                glyph.Dispose();
                glyph = (IGlyph)null;
            }
        }

        /// <summary>
        /// Converts font units to em units, keeping y upward as in the font: x 512 with 2048 units
        /// per em gives 0.25.
        /// </summary>
        private PointF ToPoint(short pX, short pY)
        {
            return new PointF(pX / this.m_fUnitsPerEm, pY / this.m_fUnitsPerEm);
        }

        private float ToUnit(short pValue)
        {
            return pValue / this.m_fUnitsPerEm;
        }

        /// <summary>
        /// Raises a quadratic curve to a cubic one: each cubic control lies two thirds of the way
        /// from an end point toward the quadratic control. Example: start (0,0), control (3,3) and
        /// end (6,0) give controls (2,2) and (4,2).
        /// </summary>
        private void AddQuadraticCurve(GraphicsPath pPath, PointF pStart, PointF pControl, PointF pEnd)
        {
            PointF firstControl = new PointF(pStart.X + (float)(2.0 * (double)(pControl.X - pStart.X) / 3.0), pStart.Y + (float)(2.0 * (double)(pControl.Y - pStart.Y) / 3.0));
            PointF secondControl = new PointF(pControl.X + (pEnd.X - pControl.X) / 3f, pControl.Y + (pEnd.Y - pControl.Y) / 3f);
            pPath.AddBezier(pStart, firstControl, secondControl, pEnd);
        }

        /// <summary>
        /// Decodes the 16-bit flags word of one composite component record into one boolean per
        /// bit.
        /// </summary>
        internal class CompositeFlag
        {
            private ushort m_nFlags;
            private bool m_bArg1And2AreWords;
            private bool m_bArgsAreXYValues;
            private bool m_bRoundXYToGrid;
            private bool m_bWeHaveAScale;
            private bool m_bReserved;
            private bool m_bMoreComponents;
            private bool m_bWeHaveAnXAndYScale;
            private bool m_bWeHaveATwoByTwo;
            private bool m_bWeHaveInstructions;
            private bool m_bUseMyMetrics;

            public CompositeFlag(ushort pFlagShort)
            {
                this.m_nFlags = pFlagShort;
                this.ParseFlags();
            }

            /// <summary>
            /// Bits 0 to 9 map in order to the properties, and higher bits are ignored. Example:
            /// 0x0023 sets Arg1And2AreWords, ArgsAreXYValues and MoreComponents.
            /// </summary>
            private void ParseFlags()
            {
                this.m_bArg1And2AreWords = ((int)this.m_nFlags & 1) == 1;
                this.m_bArgsAreXYValues = ((int)this.m_nFlags & 2) == 2;
                this.m_bRoundXYToGrid = ((int)this.m_nFlags & 4) == 4;
                this.m_bWeHaveAScale = ((int)this.m_nFlags & 8) == 8;
                this.m_bReserved = ((int)this.m_nFlags & 16) == 16;
                this.m_bMoreComponents = ((int)this.m_nFlags & 32) == 32;
                this.m_bWeHaveAnXAndYScale = ((int)this.m_nFlags & 64) == 64;
                this.m_bWeHaveATwoByTwo = ((int)this.m_nFlags & 128) == 128;
                this.m_bWeHaveInstructions = ((int)this.m_nFlags & 256) == 256;
                this.m_bUseMyMetrics = ((int)this.m_nFlags & 512) == 512;
            }

            public bool Arg1And2AreWords
            {
                get
                {
                    return this.m_bArg1And2AreWords;
                }
            }

            public bool ArgsAreXYValues
            {
                get
                {
                    return this.m_bArgsAreXYValues;
                }
            }

            public bool RoundXYToGrid
            {
                get
                {
                    return this.m_bRoundXYToGrid;
                }
            }

            public bool WeHaveAScale
            {
                get
                {
                    return this.m_bWeHaveAScale;
                }
            }

            public bool Reserved
            {
                get
                {
                    return this.m_bReserved;
                }
            }

            public bool MoreComponents
            {
                get
                {
                    return this.m_bMoreComponents;
                }
            }

            public bool WeHaveAnXAndYScale
            {
                get
                {
                    return this.m_bWeHaveAnXAndYScale;
                }
            }

            public bool WeHaveATwoByTwo
            {
                get
                {
                    return this.m_bWeHaveATwoByTwo;
                }
            }

            public bool WeHaveInstructions
            {
                get
                {
                    return this.m_bWeHaveInstructions;
                }
            }

            public bool UseMyMetrics
            {
                get
                {
                    return this.m_bUseMyMetrics;
                }
            }
        }
    }
}
