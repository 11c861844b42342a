using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Util;

namespace DradeZa.Fonts.TextData.TextCommand
{
    /// <summary>
    /// Command tag in a PDF.
    /// </summary>
    public abstract class APDFTextCommand
    {
        #region Variables

        /// <summary>
        /// Next Tag.
        /// </summary>
        protected APDFTextCommand m_oNext;

        /// <summary>
        /// Previous Tag.
        /// </summary>
        protected APDFTextCommand m_oPrevious;

        /// <summary>
        /// Font information.
        /// </summary>
        internal AFontItem m_oFontItem;

        /// <summary>
        /// Text Data for this command.
        /// </summary>
        internal PDFTextData m_oTextData;

        /// <summary>
        /// Rotation.
        /// </summary>
        protected float m_fRotation;

        /// <summary>
        /// Characters.
        /// </summary>
        protected List<PDFTextChar> m_oChars;

        /// <summary>
        /// Quad Points. Corners of where the text block should be defined.
        /// </summary>
        protected PointF[] m_oQuadPoints;

        /// <summary>
        /// Region where the text command exists.
        /// </summary>
        private Region m_oRegion;

        /// <summary>
        /// Start point.
        /// </summary>
        protected PointF m_oStartPoint;

        /// <summary>
        /// End point.
        /// </summary>
        protected PointF m_oEndPoint;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pFontItem">Font.</param>
        /// <param name="pTextData">Text associated with this command.</param>
        internal APDFTextCommand(AFontItem pFontItem, PDFTextData pTextData)
        {
            // The constructor leaves the quad points and region null; FinalizeStructure must run
            // before IsVisible, FindChar, GetBounds, GetDistanceFromPoint or GetHeight, which read
            // them without a check.
            m_oFontItem = pFontItem;
            m_oTextData = pTextData;
            m_oChars = new List<PDFTextChar>();
            m_oQuadPoints = null;
            m_oRegion = null;
            m_oStartPoint = PointF.Empty;
            m_oEndPoint = PointF.Empty;

            m_oNext = null;
            m_oPrevious = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Text Matrix.
        /// </summary>
        public abstract Matrix TextMatrix { get; }

        /// <summary>
        /// Next command.
        /// </summary>
        public APDFTextCommand Next
        {
            get { return m_oNext; }
            internal set { m_oNext = value; }
        }

        /// <summary>
        /// Previous command.
        /// </summary>
        public APDFTextCommand Previous
        {
            get { return m_oPrevious; }
            internal set { m_oPrevious = value; }
        }

        /// <summary>
        /// Font Information.
        /// </summary>
        public virtual AFontItem FontItem
        {
            get { return m_oFontItem; }
            // Always throws here, so a font can only be replaced through an override of this
            // property.
            set { throw new Exception("Not supported outside of Edit mode"); }
        }

        /// <summary>
        /// Characters.
        /// </summary>
        public List<PDFTextChar> Chars
        {
            get { return m_oChars; }
        }

        /// <summary>
        /// Rotation.
        /// </summary>
        public float Rotation
        {
            get { return m_fRotation; }
        }

        /// <summary>
        /// Writing Mode.
        /// </summary>
        public WritingModeEnum WritingMode
        {
            get { return m_oFontItem.WritingMode; }
        }

        /// <summary>
        /// Points describing where this text is in relation to the rest of the page.
        /// </summary>
        internal PointF[] QuadPoints
        {
            get { return m_oQuadPoints; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Whether or not a point is in this command.
        /// </summary>
        /// <param name="pPoint">Point.</param>
        /// <returns>If the point is inside this command.</returns>
        public bool IsVisible(PointF pPoint)
        {
            return m_oRegion.IsVisible(pPoint);
        }

        /// <summary>
        /// Whether or not a rectangle is in or intersects this command.
        /// </summary>
        /// <param name="pRect">Rectangle.</param>
        /// <returns>If the rectangle is inside or intersects this command.</returns>
        public bool IsVisible(RectangleF pRect)
        {
            return m_oRegion.IsVisible(pRect);
        }

        /// <summary>
        /// Unions the given region with the region of the current command.
        /// </summary>
        /// <param name="pRegion">Region to union.</param>
        public void Union(Region pRegion)
        {
            pRegion.Union(m_oRegion);
        }

        /// <summary>
        /// Start point of the first character.
        /// </summary>
        public PointF StartPoint
        {
            get { return m_oStartPoint; }
        }

        /// <summary>
        /// End point of the last character.
        /// </summary>
        public PointF EndPoint
        {
            get { return m_oEndPoint; }
        }

        /// <summary>
        /// Returns the bounding box based on the quad points and the given buffer.
        /// </summary>
        /// <param name="pBuffer">Buffer.</param>
        /// <returns>Bounding box.</returns>
        public RectangleF GetBounds(float pBuffer)
        {
            var oRect = GraphicUtil.FindBoundingBoxPoints(m_oQuadPoints);
            oRect.Inflate(pBuffer, pBuffer);
            return oRect;
        }

        /// <summary>
        /// The Text Data associated with this command.
        /// </summary>
        public PDFTextData PDFTextData
        {
            get { return m_oTextData; }
        }

        /// <summary>
        /// Whether or not this command is the end of a line and not ending in a space.
        /// </summary>
        public bool EndOfLine
        {
            get
            {
                var iCount = m_oChars.Count;
                // Reads the EndOfLine flag only on the last character; an empty command never
                // reports end of line.
                return (iCount > 0 &&
                        (m_oChars[iCount - 1].SpecialType & PDFTextChar.SpecialCharTypeEnu.EndOfLine) ==
                        PDFTextChar.SpecialCharTypeEnu.EndOfLine);
            }
            internal set
            {
                var iCount = m_oChars.Count;
                // On an empty command the setter does nothing, so the flag cannot be stored until
                // a character exists.
                if (iCount > 0)
                {
                    var oChar = m_oChars[iCount - 1];
                    // Ors the flag in, keeping any other special-type bits already set on the
                    // character.
                    oChar.SpecialType = oChar.SpecialType | 
                        PDFTextChar.SpecialCharTypeEnu.EndOfLine;
                }
            }
        }

        /// <summary>
        /// Whether or not the last character is selected.
        /// This is used when there is selected text and more text has been added in that range.
        /// </summary>
        public bool LastCharSelected
        {
            get
            {
                var iCount = m_oChars.Count;
                return (iCount > 0 && m_oChars[iCount - 1].Selected);
            }
        }

        /// <summary>
        /// First character.
        /// </summary>
        public PDFTextChar First
        {
            get
            {
                var iCount = m_oChars.Count;
                if (iCount == 0)
                {
                    return null;
                }
                return m_oChars[0];
            }
        }

        /// <summary>
        /// Last character.
        /// </summary>
        public PDFTextChar Last
        {
            get
            {
                var iCount = m_oChars.Count;
                if (iCount == 0)
                {
                    return null;
                }
                return m_oChars[iCount - 1];
            }
        }

        /// <summary>
        /// Calculate the width of a space character.
        /// </summary>
        /// <param name="pDefault">Default if a width isn't found.</param>
        /// <returns>Width of space.</returns>
        public float GetSpaceWidth(float pDefault)
        {
            // Falls back in order: width of character 32, then the average width, then the
            // descendant's missing width for PDFFontItem, then pDefault. Each step is taken only
            // when the previous value compares equal to zero.
            var fWidth = m_oFontItem.GetWidth(32); // space
            if (PDFUtil.CompareFloat(fWidth, 0.0f))
            {
                // AverageWidth is held in thousandths, so 500 gives a space width of 0.5.
                fWidth = m_oFontItem.AverageWidth / 1000; // .Average is given as *1000
                if (PDFUtil.CompareFloat(fWidth, 0.0f))
                {
                    var oDocType = m_oFontItem as PDFFontItem;
                    if (oDocType != null)
                    {
                        fWidth = oDocType.Descendant.MissingWidth;
                        if (PDFUtil.CompareFloat(fWidth, 0.0f))
                        {
                            fWidth = pDefault;
                        }
                    }
                    else
                    {
                        fWidth = pDefault;
                    }
                }
            }

            return fWidth;
        }

        /// <summary>
        /// Calculates the ascent and descent.
        /// </summary>
        /// <param name="pAscent">Ascent in relation to the global coordinate system.</param>
        /// <param name="pDescent">Descent in relation to the global coordinate system.</param>
        public void GetAscentDescent(out float pAscent, out float pDescent)
        {
            // A zero bounding-box value counts as absent and the font's Ascent or Descent is used
            // instead; a real zero edge is treated the same way.
            var fAsc = m_oFontItem.BBoxUpperRightY;
            if (fAsc == 0)
            {
                fAsc = m_oFontItem.Ascent;
            }
            var fDesc = m_oFontItem.BBoxLowerLeftY;
            if (fDesc == 0)
            {
                fDesc = m_oFontItem.Descent;
            }
            // Glyph units are scaled to text space before the matrix is applied; an ascent of 750
            // becomes 0.75, which a 12 point text matrix turns into about 9 units.
            fAsc = fAsc/1000; // Adobe uses a glyph space of 1000. Our screen measurements are with a point of 1.0
            fDesc = fDesc/1000; // Adobe uses a glyph space of 1000. Our screen measurements are with a point of 1.0
            var oPoints = new[] {new PointF(0.0f, 0.0f), new PointF(0.0f, fAsc), new PointF(0.0f, fDesc)};
            GraphicUtil.TransformPoints(this.TextMatrix, oPoints);

            // Lengths are unsigned, so the sign is restored afterwards: the larger of the two
            // stays positive and the smaller is negated. With lengths 9 and 2.6 the result is
            // ascent 9 and descent -2.6, whatever the sign of the font's descent.
            pAscent = GraphicUtil.LineLength(oPoints[0], oPoints[1]);
            pDescent = GraphicUtil.LineLength(oPoints[0], oPoints[2]);

            if (pAscent > pDescent)
            {
                pDescent = -pDescent;
            }
            else
            {
                pAscent = -pAscent;
            }
        }

        /// <summary>
        /// Checks to see if any text in this command is within the given region.
        /// </summary>
        /// <param name="pRegion">Region the text is within.</param>
        /// <param name="pRectangle">Rectangle the region is given.</param>
        public void ProcessSelectedText(Region pRegion, RectangleF pRectangle)
        {
            // A command missed entirely by the selection rectangle clears every character, so
            // stale selection from an earlier pass never survives.
            var bVisible = this.IsVisible(pRectangle);
            if (bVisible == false)
            {
                foreach (var oChar in m_oChars)
                {
                    oChar.Selected = false;
                }
                return;
            }

            var oPoints = new PointF[1];
            var oTextMatrix = this.TextMatrix;
            switch (m_oFontItem.WritingMode)
            {
                case WritingModeEnum.Horizontal:
                    {
                        foreach (var oChar in m_oChars)
                        {
                            // Each character is tested by its origin in page space, so a character
                            // counts as selected only when its start point falls inside the
                            // region.
                            oPoints[0] = oChar.Location;
                            GraphicUtil.TransformPoints(oTextMatrix, oPoints);
                            oChar.Selected = pRegion.IsVisible(oPoints[0]);
                        }
                        break;
                    }
                case WritingModeEnum.Vertical:
                    {
                        foreach (var oChar in m_oChars)
                        {
                            // In vertical mode only the Y offset is used and X is pinned to the
                            // column's baseline, so the horizontal placement of a glyph does not
                            // affect selection.
                            oPoints[0] = new PointF(0, oChar.Location.Y);
                            GraphicUtil.TransformPoints(oTextMatrix, oPoints);
                            oChar.Selected = pRegion.IsVisible(oPoints[0]);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the char associated with this location. This command must be visible at that position, 
        /// unless pForce is true.
        /// </summary>
        /// <remarks>This method is performance sensative. There could be several commands being hit tested.
        ///  Return as soon as we know it isn't visible, or we have found our match.</remarks>
        /// <param name="pLocation">Location.</param>
        /// <param name="pForce">Whether or not to force using this location or to check if it is contained.</param>
        /// <param name="pPhantom">Whether or not the caller should have the phantom space.</param>
        /// <returns>Text character.</returns>
        public PDFTextChar FindChar(PointF pLocation, bool pForce, out bool pPhantom)
        {
            pPhantom = false;
            // An empty command returns null even when forced, which keeps the index arithmetic
            // below in range.
            if ((pForce == false && IsVisible(pLocation) == false) || m_oChars.Count == 0)
            {
                return null;
            }

            // The location is mapped back into text space so it can be compared with character
            // offsets directly; the clone keeps the shared TextMatrix from being inverted in
            // place.
            var oInvertTextMatrix = this.TextMatrix.Clone();
            oInvertTextMatrix.Invert();

            var oPoints = new[] { pLocation };
            GraphicUtil.TransformPoints(oInvertTextMatrix, oPoints);
            oInvertTextMatrix.Dispose();
            pLocation = oPoints[0];
            switch (m_oFontItem.WritingMode)
            {
                case WritingModeEnum.Horizontal:
                {
                    // fSpacing accumulates each character's Spacing plus the previous DeltaX,
                    // giving the running start of the current character in text space.
                    float fSpacing = 0;
                    for (var iIndex = 0; iIndex < m_oChars.Count; iIndex++)
                    {
                        var oChar = m_oChars[iIndex];
                        fSpacing += oChar.Spacing;
                        // A hit on the left half of a glyph selects that glyph; the right half
                        // falls through to the next one, so the returned character is the one the
                        // caret should precede.
                        if (pLocation.X < fSpacing + (oChar.Width / 2))
                        {
                            if (iIndex > 0)
                            {
                                var oPrevious = m_oChars[iIndex - 1];
                                if ((oPrevious.SpecialType & PDFTextChar.SpecialCharTypeEnu.EndOfLine) ==
                                    PDFTextChar.SpecialCharTypeEnu.EndOfLine)
                                {
                                    // Start of the phantom space after an end-of-line character:
                                    // the right edge of the previous glyph. The point goes to the
                                    // phantom space when it lies nearer that edge than to the
                                    // start of this character.
                                    var fStartChar = fSpacing - oPrevious.DeltaX - oChar.Spacing + oPrevious.Width;
                                    var fDist = pLocation.X - fStartChar;
                                    var fNextChar = fSpacing - pLocation.X;
                                    
                                    // Selecting phantom space since we are closer to it than this character.
                                    if (fDist < fNextChar)
                                    {
                                        pPhantom = true;
                                        return oPrevious;
                                    }
                                }
                            }
                            return oChar;
                        }
                        fSpacing += oChar.DeltaX;
                    }

                    // Last character.
                    pPhantom = EndOfLine;
                    return m_oChars[m_oChars.Count - 1];
                }
                case WritingModeEnum.Vertical:
                    {
                        foreach (PDFTextCharVertical oChar in m_oChars)
                        {
                            // Vertical text runs downward with decreasing Y, so the first
                            // character whose midpoint lies below the point is the one hit. The
                            // cast fails unless every character in a vertical command is a
                            // PDFTextCharVertical.
                            if (pLocation.Y > (oChar.OffsetY + (oChar.Height / 2)))
                            {
                                return oChar;
                            }
                        }

                        // Last character.
                        pPhantom = EndOfLine;
                        return m_oChars[m_oChars.Count - 1];
                    }
            }
            // Reached only for a writing mode neither case handles; both handled cases return
            // before this point.
            oInvertTextMatrix.Dispose();
            return null;
        }

        /// <summary>
        /// The distance of the given point to this command based on it's current QuadPoints.
        /// </summary>
        /// <param name="pLocation">Location.</param>
        /// <param name="pPreferred">If this location calls for the end or start of a command.</param>
        /// <returns>Distance.</returns>
        public float GetDistanceFromPoint(PointF pLocation, out bool pPreferred)
        {
            bool bPrefFirst, bPrefSecond, bPrefThird, bPrefFourth;
            // Edges are walked in quad order 0-1, 1-2, 2-3, 3-0; the smallest distance wins.
            var fDistFirst = CalculateDistanceFromPoint(pLocation, m_oQuadPoints[0], m_oQuadPoints[1],
                                                        out bPrefFirst);
            fDistFirst = Math.Min(fDistFirst, CalculateDistanceFromPoint(pLocation, m_oQuadPoints[1],
                                                                         m_oQuadPoints[2], out bPrefSecond));
            fDistFirst = Math.Min(fDistFirst, CalculateDistanceFromPoint(pLocation, m_oQuadPoints[2],
                                                                         m_oQuadPoints[3], out bPrefThird));
            fDistFirst = Math.Min(fDistFirst, CalculateDistanceFromPoint(pLocation, m_oQuadPoints[3],
                                                                         m_oQuadPoints[0], out bPrefFourth));

            // Preferred is true when the point projects onto edge 1-2 or 3-0, the two ends of the
            // run, whether or not that edge gave the minimum.
            pPreferred = (bPrefSecond || bPrefFourth) ? true : false;
            return fDistFirst;
        }

        /// <summary>
        /// Calculates one of the values of GetDisanceFromPoint.
        /// </summary>
        /// <param name="pLocation">Location.</param>
        /// <param name="pFirst">First Point.</param>
        /// <param name="pSecond">Second Point.</param>
        /// <param name="pPreferred">Whether or not this is a closer match.</param>
        /// <returns>Distance.</returns>
        private float CalculateDistanceFromPoint(PointF pLocation, PointF pFirst, PointF pSecond, out bool pPreferred)
        {
            var oMidPoint = GraphicUtil.MidPoint(pFirst, pSecond);
            var fDistOrigToMid = (GraphicUtil.LineLength(pFirst, pSecond)/2);
            // When the foot of the perpendicular lies inside the segment the perpendicular
            // distance is used; otherwise the distance to the nearer endpoint is. For a segment of
            // length 10, a foot 3 from the midpoint is inside and one 6 away is not.
            var oNormal = GraphicUtil.GetNormalOnLine(pFirst, pSecond, pLocation);

            var fDistNormalToMid = GraphicUtil.LineLength(oNormal, oMidPoint);
            if (fDistNormalToMid < fDistOrigToMid)
            {
                pPreferred = true;
                return GraphicUtil.LineLength(pLocation, oNormal);
            }

            pPreferred = false;
            return Math.Min(GraphicUtil.LineLength(pLocation, pFirst), GraphicUtil.LineLength(pLocation, pSecond));
        }

        /// <summary>
        /// Offset Chars.
        /// </summary>
        /// <param name="pStartChar">Starting character.</param>
        /// <param name="pEndChar">Ending character, not including.</param>
        /// <param name="pStart">Offset of the first included char.</param>
        /// <param name="pEnd">Offset of the last char that is not included.</param>
        /// <param name="pAscent">Ascent.</param>
        /// <param name="pDescent">Descent.</param>
        internal void OffsetChars(PDFTextChar pStartChar, PDFTextChar pEndChar, out PointF pStart, out PointF pEnd, 
                                  out float pAscent, out float pDescent)
        {
            pStart = PointF.Empty;
            pEnd = PointF.Empty;
            pAscent = 0;
            pDescent = 0;

            var iCount = m_oChars.Count;
            if (iCount == 0)
            {
                return;
            }
            var iStart = -1;
            var iEnd = -1;
            
            // Since we are taking a chunk out of the middle of the text, set the start to 0 if we are actually
            // including the start char.
            var iOffset = m_oChars.IndexOf(pStartChar);
            // A start character not in this command means the selection began earlier, so the span
            // starts at index 0.
            if (iOffset >= 0)
            {
                iStart = iOffset;
            }
            else
            {
                iStart = 0;
            }

            if (pEndChar != null)
            {
                iOffset = m_oChars.IndexOf(pEndChar);
                // An end character at index 0 excludes everything, so all outputs stay empty.
                if (iOffset == 0) // Selection is from 0 to 0.(No charactesr)
                {
                    return;
                }
                // An end character not found leaves iEnd at -1, which means the span runs to the
                // last character.
                if (iOffset > 0)
                {
                    iEnd = iOffset;
                }
            }

            OffsetChars(iCount, iStart, iEnd, out pStart, out pEnd, out pAscent, out pDescent);
        }

        /// <summary>
        /// Gets the Ascent and Descent of the selected chars.
        /// </summary>
        /// <param name="oStart">Start of text.</param>
        /// <param name="oEnd">End of text.</param>
        /// <param name="pAscent">Ascent.</param>
        /// <param name="pDescent">Descent.</param>
        internal void OffsetSelectedChars(out PointF oStart, out PointF oEnd,
                                          out float pAscent, out float pDescent)
        {
            oStart = PointF.Empty;
            oEnd = PointF.Empty;
            pAscent = 0;
            pDescent = 0;

            var iCount = m_oChars.Count;
            if (iCount == 0)
            {
                return;
            }
            var iStart = -1;
            var iEnd = -1;

            // Only the first contiguous run of selected characters is measured; a later run after
            // a gap is ignored.
            for (var iIndex = 0; iIndex < iCount; iIndex++)
            {
                var oChar = m_oChars[iIndex];
                if (oChar.Selected)
                {
                    if (iStart == -1)
                    {
                        iStart = iIndex;
                    }
                }
                else if (iStart != -1)
                {
                    iEnd = iIndex;
                    break;
                }
            }

            if (iStart == -1) // nothing selected.
            {
                return;
            }
            
            OffsetChars(iCount, iStart, iEnd, out oStart, out oEnd, out pAscent, out pDescent);
        }

        /// <summary>
        /// Return the ascent, descent and offsets based on the given selection.
        /// </summary>
        /// <param name="iCount">Number of characters.</param>
        /// <param name="iStart">Index of the first included character.</param>
        /// <param name="iEnd">Index of the first excluded character, or -1 for the end.</param>
        /// <param name="pStart">Start point.</param>
        /// <param name="pEnd">End point.</param>
        /// <param name="pAscent">Ascent.</param>
        /// <param name="pDescent">Descent.</param>
        private void OffsetChars(int iCount, int iStart, int iEnd, out PointF pStart, out PointF pEnd, 
                                 out float pAscent, out float pDescent)
        {
            pStart = PointF.Empty;
            pEnd = PointF.Empty;
            pAscent = 0;
            pDescent = 0;

            // The whole horizontal run reuses the start and end points computed in
            // FinalizeStructure instead of transforming again.
            if (iStart == 0 && iEnd == -1 && m_oFontItem.WritingMode == WritingModeEnum.Horizontal)
            {
                GetAscentDescent(out pAscent, out pDescent);
                pStart = m_oStartPoint;
                pEnd = m_oEndPoint;

                return;
            }

            switch (m_oFontItem.WritingMode)
            {
                case WritingModeEnum.Horizontal:
                    {
                        // Use the Start and End Point to calculate the rotation + translation from the matrix.
                        GetAscentDescent(out pAscent, out pDescent);

                        // Ends are built in text space on the baseline and transformed together,
                        // so rotation and translation come from the matrix.
                        PointF oStart = m_oChars[iStart].Location, oEnd;
                        if (iEnd == -1)
                        {
                            var oEndChar = m_oChars[iCount - 1];
                            // The end is the right edge of the last included glyph, OffsetX plus
                            // Width; a glyph at 4 with width 0.6 ends at 4.6.
                            oEnd = new PointF(oEndChar.OffsetX + oEndChar.Width, 0);
                        }
                        else if (iEnd > 0)
                        {
                            var oEndChar = m_oChars[iEnd - 1];
                            oEnd = new PointF(oEndChar.OffsetX + oEndChar.Width, 0);
                        } 
                        else
                        {
                            // Reached only when iEnd is 0, which the public callers never pass, so
                            // the end point is the first character's origin.
                            oEnd = m_oChars[iEnd].Location;
                        }

                        var oPoints = new[] {oStart, oEnd};
                        GraphicUtil.TransformPoints(TextMatrix, oPoints);
                        pStart = oPoints[0];
                        pEnd = oPoints[1];

                        break;
                    }
                case WritingModeEnum.Vertical:
                    {
                        // Get the Start based on the current coordinates.
                        var oStart = new PointF(0, ((PDFTextCharVertical)m_oChars[iStart]).OffsetY);
                        PointF oEnd;
                        if (iEnd == -1)
                        {
                            var oChar = (PDFTextCharVertical) m_oChars[iCount - 1];
                            oEnd = new PointF(0, oChar.OffsetY + oChar.Height);
                        }
                        else
                        {
                            // Unlike horizontal mode, iEnd here names the first excluded character
                            // and its top Y offset becomes the end point.
                            var oChar = (PDFTextCharVertical) m_oChars[iEnd];
                            oEnd = new PointF(0, oChar.OffsetY);
                        }

                        // For the width we need to pass across the largest width and the widest (more negative) offset.
                        iEnd = iEnd == -1 ? iCount - 1 : iEnd;
                        // Starting from the float extremes ensures the first character sets both
                        // values; iStart is never past iEnd here, so the loop always runs at least
                        // once.
                        var fX = float.MaxValue;
                        var fWidth = float.MinValue;
                        for (var iIndex = iStart; iIndex <= iEnd; iIndex++)
                        {
                            var oChar = m_oChars[iIndex];
                            var fTempX = oChar.OffsetX;
                            if (fTempX < fX)
                            {
                                fX = fTempX;
                            }
                            if (oChar.Width > fWidth)
                            {
                                fWidth = oChar.Width;
                            }
                        }
                        var oPoints = new[] {new PointF(0, 0), new PointF(fX, 0), new PointF(fWidth, 0), oStart, oEnd};
                        GraphicUtil.TransformPoints(TextMatrix, oPoints);
                        
                        // The extent across the column comes from the minimum X offset and the
                        // maximum width measured from the origin; the smaller X is taken as a
                        // negative descent and the ascent is the width reach above it.
                        pDescent = -GraphicUtil.LineLength(oPoints[0], oPoints[1]);
                        pAscent = GraphicUtil.LineLength(oPoints[0], oPoints[2]) + pDescent;
                        pStart = oPoints[3];
                        pEnd = oPoints[4];

                        break;
                    }
            }
        }

        /// <summary>
        /// Add a character to the chars collection.
        /// </summary>
        /// <param name="pChar">Char.</param>
        internal void AddTextChar(PDFTextChar pChar)
        {
            m_oChars.Add(pChar);
        }

        /// <summary>
        /// Finalize the structure. Not the end tag.
        /// </summary>
        /// <param name="pNext">Do we need to walk the list and build the next/previous for the characters.</param>
        internal void FinalizeStructure(bool pNext)
        {
            // Characters are linked to each other only when pNext is set; otherwise their Next and
            // Previous are left as they were.
            var iCount = m_oChars.Count;
            PDFTextChar oLast = null; // Last char in this command.
            
            if (iCount > 0)
            {
                oLast = m_oChars[iCount - 1];

                // Build the doubly linked list.
                if (pNext)
                {
                    PDFTextChar oPrevious = null;
                    foreach (var oChar in m_oChars)
                    {
                        oChar.Previous = oPrevious;
                        if (oPrevious != null)
                        {
                            oPrevious.Next = oChar;
                        }
                        oPrevious = oChar;
                    }
                }
            }

            switch (m_oFontItem.WritingMode)
            {
                case WritingModeEnum.Horizontal:
                    {
                        // With no characters both end points map to the origin, which gives a zero
                        // rotation and a degenerate quad.
                        var fLastX = oLast != null ? oLast.OffsetX : 0.0f;
                        var fLastSpacing = oLast != null ? oLast.DeltaX : 0.0f;
                        var oPointStart = new PointF(0.0f, 0.0f);
                        // The end is the last character's offset plus its advance, so trailing
                        // spacing counts toward the run length.
                        var oPointEnd = new PointF(fLastX + fLastSpacing, 0.0f);
                        var oPoints = new[] { oPointStart, oPointEnd };
                        GraphicUtil.TransformPoints(TextMatrix, oPoints);
                        m_oStartPoint = oPoints[0];
                        m_oEndPoint = oPoints[1];
                        
                        // Calculate the rotation with the points.
                        if (m_oStartPoint == m_oEndPoint)
                        {
                            m_fRotation = 0.0f;
                        }
                        else
                        {
                            // Rotation is kept in degrees, derived from the page-space baseline; a
                            // run rising at 45 degrees gives 45.
                            m_fRotation = (float)(GraphicUtil.CircleATan(m_oStartPoint, m_oEndPoint) * (180 / Math.PI));
                        }
                        // Quad points and region are rebuilt from scratch each call, so
                        // FinalizeStructure must be rerun after characters change.
                        CalculateHorizontalRect(m_oStartPoint, m_oEndPoint);
                        
                        break;
                    }
                case WritingModeEnum.Vertical:
                    {
                        var oPointStart = new PointF(0.0f, 0.0f);
                        var oLastVert = oLast as PDFTextCharVertical;
                        var fOffsetY = oLastVert != null ? oLastVert.OffsetY : 0.0f;
                        var fHeight = oLastVert != null ? oLastVert.Height : 0.0f;
                        var oPointEnd = new PointF(0.0f, fOffsetY + fHeight);
                        var oPoints = new[] { oPointStart, oPointEnd };
                        GraphicUtil.TransformPoints(TextMatrix, oPoints);
                        m_oStartPoint = oPoints[0];
                        m_oEndPoint = oPoints[1];

                        // Calculate the rotation with the points.
                        m_fRotation = (float)(GraphicUtil.CircleATan(m_oStartPoint, m_oEndPoint) * (180 / Math.PI));
                        
                        CalculateVerticalRect(m_oStartPoint, m_oEndPoint);
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the height of the quad points.
        /// </summary>
        /// <returns>Height.</returns>
        internal float GetHeight()
        {
            // For an unrotated run the vertical gap between corners 0 and 3 is exact and cheaper
            // than a full line length.
            if (PDFUtil.CompareFloat(m_fRotation, 0.0f))
            {
                return Math.Abs(m_oQuadPoints[0].Y - m_oQuadPoints[3].Y);
            }
            return GraphicUtil.LineLength(m_oQuadPoints[0], m_oQuadPoints[3]);
        }

        /// <summary>
        /// Calculates the horizontal slide.
        /// </summary>
        /// <param name="pStart">Start point.</param>
        /// <param name="pEnd">End point.</param>
        private void CalculateHorizontalRect(PointF pStart, PointF pEnd)
        {
            float fAsc, fDesc;
            GetAscentDescent(out fAsc, out fDesc);
            m_oQuadPoints = new PointF[4];
            // Corners are offset perpendicular to the baseline, by the descent at 0 and 1 and by
            // the ascent at 2 and 3, giving 0 start-bottom, 1 end-bottom, 2 end-top, 3 start-top.
            // GetHeight and GetDistanceFromPoint depend on this order.
            m_oQuadPoints[0] = GraphicUtil.GetNormalFromLine(pStart, pEnd, -fDesc);
            m_oQuadPoints[1] = GraphicUtil.GetNormalFromLine(pEnd, pStart, fDesc);
            m_oQuadPoints[2] = GraphicUtil.GetNormalFromLine(pEnd, pStart, fAsc);
            m_oQuadPoints[3] = GraphicUtil.GetNormalFromLine(pStart, pEnd, -fAsc);

            var oPath = new GraphicsPath();
            // AddLines followed by CloseFigure closes the quad, so the region covers the whole
            // box.
            oPath.AddLines(m_oQuadPoints);
            oPath.CloseFigure();

            if (m_oRegion != null)
            {
                m_oRegion.Dispose();
            }
            m_oRegion = new Region(oPath);
            // Region copies the path geometry, so the path can be disposed immediately.
            oPath.Dispose();
        }

        /// <summary>
        /// Calculates the vertical slide.
        /// </summary>
        /// <param name="pStart">Start point.</param>
        /// <param name="pEnd">End point.</param>
        private void CalculateVerticalRect(PointF pStart, PointF pEnd)
        {
            // On an empty command the extremes stay at float.MaxValue and float.MinValue and flow
            // into the transform unchanged.
            var fMinOffsetX = float.MaxValue;
            var fMaxWidth = float.MinValue;
            foreach (var oChar in m_oChars)
            {
                if (oChar.OffsetX < fMinOffsetX)
                {
                    fMinOffsetX = oChar.OffsetX;
                }
                if (oChar.Width > fMaxWidth)
                {
                    fMaxWidth = oChar.Width;
                }
            }

            var oPoints = new[] { new PointF(0.0f, 0.0f), new PointF(fMinOffsetX, 0.0f), new PointF(fMaxWidth, 0.0f) };
            GraphicUtil.TransformPoints(TextMatrix, oPoints);
            var fAsc = GraphicUtil.LineLength(oPoints[0], oPoints[1]);
            // Here fDesc is the column reach beyond fAsc; for a minimum offset of -0.5 and a
            // maximum width of 1 in text space, fAsc is 0.5 and fDesc 0.5 before the matrix scales
            // them.
            var fDesc = GraphicUtil.LineLength(oPoints[0], oPoints[2]) - fAsc;

            m_oQuadPoints = new PointF[4];
            m_oQuadPoints[0] = GraphicUtil.GetNormalFromLine(pStart, pEnd, fAsc);
            m_oQuadPoints[1] = GraphicUtil.GetNormalFromLine(pEnd, pStart, -fAsc);
            m_oQuadPoints[2] = GraphicUtil.GetNormalFromLine(pEnd, pStart, fDesc);
            m_oQuadPoints[3] = GraphicUtil.GetNormalFromLine(pStart, pEnd, -fDesc);

            var oPath = new GraphicsPath();
            oPath.AddLines(m_oQuadPoints);
            oPath.CloseFigure();

            if (m_oRegion != null)
            {
                m_oRegion.Dispose();
            }
            m_oRegion = new Region(oPath);
            oPath.Dispose();
        }

        #endregion
    }
}
