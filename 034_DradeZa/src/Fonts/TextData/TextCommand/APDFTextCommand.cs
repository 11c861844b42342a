/*
 * Represents one run of positioned glyphs whose neighbours are reached through Next and Previous.
 * After chars are appended with AddChar, RebuildCommand maps the run's ends through the subclass's
 * TextRenderMatrix to get page-space start and end points and a rotation. It then builds a
 * four-corner quad and a hit tester from the font's ascent and descent. That quad and hit tester
 * drive visibility checks, selection, point-to-char lookup and distance measurement. Line-length
 * and line-start searches walk the neighbour links, stopping at commands whose last char carries
 * an end-of-line or tab flag.
 */
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.Fonts.TextData.TextCommand
{
    /// <summary>
    /// Subclasses supply the matrices. TextRenderMatrix maps the char coordinates (Location,
    /// OffsetX, OffsetY, widths) into the space where start and end points, quads and hit tests
    /// live.
    /// </summary>
    public abstract class APDFTextCommand
    {
        #region Fields

        private const float BLOCK_DETECTION_BUFFER_V = 2.25f;
        private const float BLOCK_DETECTION_BUFFER_H = 4.5f;

        /// <summary>
        /// Links to the neighbouring commands, assigned through the internal setters. Every walk in
        /// this class stops when a link is null.
        /// </summary>
        protected APDFTextCommand m_oNext;
        protected APDFTextCommand m_oPrevious;

        internal AFontItem m_oFontItem;
        internal PDFTextData m_oTextData;
        protected float m_fRotation;
        /// <summary>
        /// Chars in text order. The flags on the last char (EndOfLine, Tab) mark the end of a line
        /// or section for the whole command.
        /// </summary>
        protected List<PDFTextChar> m_oChars;
        /// <summary>
        /// Stays null until BuildRegion or BuildRegionVertical runs. GetBounds, GetCommandHeight,
        /// GetDistanceFromPoint and CompareTextAndPosition all index it directly, so they need
        /// RebuildCommand to have run first.
        /// </summary>
        protected BBPointF[] m_oQuadPoints;
        /// <summary>
        /// While null, both IsVisible overloads report true for any input. It is rebuilt from the
        /// quad on each RebuildCommand.
        /// </summary>
        private IHitTester m_oHitTester;
        /// <summary>
        /// BBPointF.Empty until UpdateStartAndEnd runs. After that it holds the page-space ends of
        /// the baseline.
        /// </summary>
        protected BBPointF m_oStartPoint;
        protected BBPointF m_oEndPoint;

        #endregion

        #region Abstract Properties

        public abstract BBMatrix TextRenderMatrix
        {
            get;
        }

        public abstract BBMatrix TextPositionMatrix
        {
            get;
        }

        public abstract BBMatrix TM
        {
            get;
        }

        #endregion

        #region cstor

        /// <summary>
        /// Leaves the quad and hit tester unset. Callers add chars and call RebuildCommand before
        /// using any geometry members.
        /// </summary>
        internal APDFTextCommand(AFontItem pFontItem, PDFTextData pTextData)
        {
            m_oFontItem = pFontItem;
            m_oTextData = pTextData;
            m_oChars = new List<PDFTextChar>();
            m_oQuadPoints = null;
            m_oHitTester = null;
            m_oStartPoint = BBPointF.Empty;
            m_oEndPoint = BBPointF.Empty;

            m_oNext = null;
            m_oPrevious = null;
        }

        #endregion

        #region Properties

        #region public:
        public APDFTextCommand Next
        {
                get
                {
                    return m_oNext;
                }
                internal set
                {
                    m_oNext = value;
                }
            }

        public APDFTextCommand Previous
        {
            get
            {
                return m_oPrevious;
            }
            internal set
            {
                m_oPrevious = value;
            }
        }

        public virtual AFontItem FontItem
        {
            get
            {
                return m_oFontItem;
            }

        }

        public List<PDFTextChar> Chars
        {
            get
            {
                return m_oChars;
            }
        }

        public float Rotation
        {
            get
            {
                return m_fRotation;
            }
        }

        /// <summary>
        /// Read from the font item on every call. The switches below handle only Horizontal and
        /// Vertical; any other value leaves their outputs untouched.
        /// </summary>
        public WritingModeEnum WritingMode
        {
            get
            {
                return m_oFontItem.WritingMode;
            }
        }

        internal BBPointF[] QuadPoints
        {
            get
            {
                return m_oQuadPoints;
            }
        }
        #endregion
        #endregion

        #region Public Methods
        public bool IsVisible(BBPointF pPoint)
        {
            // The null-coalescing fallback makes a command with no hit tester count as visible
            // everywhere.
            return m_oHitTester?.HitTest(pPoint) ?? true;
        }

        public bool IsVisible(BBRectangleF pRect)
        {
            return m_oHitTester?.HitTest(pRect) ?? true;
        }

        /// <summary>
        /// Afterwards CanHitTest is false and every IsVisible call returns true, until
        /// RebuildCommand builds a new tester.
        /// </summary>
        public void ClearHitTester()
        {
            m_oHitTester = null;
        }

        public bool CanHitTest
        {
            get
            {
                return m_oHitTester != null;
            }
        }

        /// <summary>
        /// Merges this command's region into the given tester. It does nothing when this command
        /// has no tester yet.
        /// </summary>
        public void Union(IHitTester pHitTester)
        {
            if (m_oHitTester != null)
            {
                pHitTester.Union(m_oHitTester);
            }
        }

        public BBPointF StartPoint
        {
            get
            {
                return m_oStartPoint;
            }
        }

        public BBPointF EndPoint
        {
            get
            {
                return m_oEndPoint;
            }
        }

        public BBRectangleF GetBounds(float pBuffer)
        {
            // The box around all four quad corners, enlarged by pBuffer through Inflate on both
            // axes.
            BBRectangleF loCommandRect = GraphicUtil.FindBoundingBoxPoints(m_oQuadPoints);              
            loCommandRect.Inflate(pBuffer, pBuffer);
            return loCommandRect;
        }

        #endregion

        #region Properties

        public PDFTextData PDFTextData
        {
            get
            {
                return m_oTextData;
            }
        }

        public bool EndOfLine
        {
            get
            {
                // An empty command never ends a line. Otherwise the answer comes only from the
                // last char's flag.
                int liCount = m_oChars.Count;
                return liCount > 0 && m_oChars[liCount - 1].IsEOL;
            }
            internal set
            {
                int liCount = m_oChars.Count;
                if (liCount > 0)
                {
                    m_oChars[liCount - 1].SpecialType |= PDFTextChar.SpecialCharTypeEnu.EndOfLine;
                }
            }
        }

        /// <summary>
        /// The last char's Tab flag ends a section. The line walks below treat it the same as an
        /// end of line.
        /// </summary>
        public bool EndOfSection
        {
            get
            {
                int liCount = m_oChars.Count;
                return liCount > 0 && m_oChars[liCount - 1].IsTab;
            }
            internal set
            {
                int liCount = m_oChars.Count;
                if (liCount > 0)
                {
                    m_oChars[liCount - 1].SpecialType |= PDFTextChar.SpecialCharTypeEnu.Tab;
                }
            }
        }

        public bool LastCharSelected
        {
            get
            {
                int liCount = m_oChars.Count;
                return liCount > 0 && m_oChars[liCount - 1].Selected;
            }
        }

        /// <summary>
        /// Null rather than an exception when there are no chars. Last behaves the same way.
        /// </summary>
        public PDFTextChar First
        {
            get
            {
                if (m_oChars.Count == 0)
                {
                    return null;
                }
                return m_oChars[0];
            }
        }

        public PDFTextChar Last
        {
            get
            {
                int liCount = m_oChars.Count;
                if (liCount == 0)
                {
                    return null;
                }
                return m_oChars[liCount - 1];
            }
        }

        /// <summary>
        /// Walks back while the previous command does not end a line or section, then forward until
        /// a command ends one, or until Next is null. The length is measured from the first
        /// command's StartPoint to the last command's EndPoint. For example, start (100,0) and end
        /// (250,0) at rotation 0 give 150.
        /// </summary>
        public float CalculateLineLegth()
        {
            //find start of line
            APDFTextCommand loStart = this;
            while (loStart.Previous != null && !loStart.Previous.EndOfLine && !loStart.Previous.EndOfSection)
            {
                loStart = loStart.Previous;
            }

            //find end of line
            APDFTextCommand loEnd = this;
            while (!loEnd.EndOfLine && !loEnd.EndOfSection && loEnd.Next != null)
            {
                loEnd = loEnd.Next;
            }

            //Find the distance of our line
            float lfLength = 0;

            // The rotation of the first command stands for the whole line.
            if (BBMath.Equals(loStart.Rotation, 0))
            {
                lfLength = (float)(loEnd.EndPoint.X - loStart.StartPoint.X);
            }
            else
            {
                // Both points are projected onto the baseline direction (x·cos + y·sin), so only
                // the along-line distance counts. At 90° this reduces to the Y difference.
                double ldRadians = loStart.Rotation * Math.PI / 180;
                float lfCos = (float)Math.Cos(ldRadians);
                float lfSin = (float)Math.Sin(ldRadians);
                float lfPoint1 = (float)(loEnd.EndPoint.X * lfCos + loEnd.EndPoint.Y * lfSin);
                float lfPoint2 = (float)(loStart.StartPoint.X * lfCos + loStart.StartPoint.Y * lfSin);

                lfLength = lfPoint2 - lfPoint1;
            }

            return Math.Abs(lfLength);
        }

        /// <summary>
        /// Only applies when this command begins a line (Previous ends a line or section) and the
        /// writing is horizontal. It searches the preceding line for a command that itself starts a
        /// line and is aligned with this one. The start X, or the projected start on rotated text,
        /// must match within epsilon. The perpendicular gap must lie strictly between half and
        /// twice this command's height. For example, with height 10, a gap of 12 and an offset of
        /// 0.02, the candidate is returned; a gap of 4 is skipped.
        /// </summary>
        public APDFTextCommand FindPreviousMatchingLineStartCommand(double epsilon = 0.075f)
        {
            APDFTextCommand loPrevCmd = Previous;

            //Check for heighboring blocks
            if (loPrevCmd == null || (!loPrevCmd.EndOfLine && !loPrevCmd.EndOfSection))
            {
                return null;
            }

            //Check for forced typed text
            if (WritingMode != WritingModeEnum.Horizontal)
            {
                // could be that this type will not need this style of processing, so we can leave it as is
                return null;
            }

            // The first command visited always ends a line, so the count reaches 1 at once. The
            // next line break met means the search has left the immediately preceding line, and it
            // gives up.
            int loEOLCount = 0;

            while (loPrevCmd != null)
            {
                if (loPrevCmd.EndOfLine || loPrevCmd.EndOfSection)
                {
                    loEOLCount++;
                }

                //EOLs should be no less than two
                if (loEOLCount == 2)
                {
                    //No lines that start two lines back
                    return null;
                }

                // Lines with differing rotation are never matched.
                if (!BBMath.Equals(loPrevCmd.Rotation, Rotation))
                {
                    return null;
                }

                if (WritingMode != WritingModeEnum.Horizontal)
                {
                    // could be that this type will not need this style of processing, so we can leave it as is
                    return null;
                }

                //Double-check match
                float lfYSpacing = 0;
                float lfXOffset = 0;
                // Unrotated text compares raw coordinates. Rotated text projects both starts onto
                // the baseline direction for the offset and takes the perpendicular distance
                // between parallel lines for the spacing.
                if (BBMath.Equals(loPrevCmd.Rotation, 0))
                {

                    lfYSpacing = Math.Abs(StartPoint.Y - loPrevCmd.StartPoint.Y);
                    lfXOffset = StartPoint.X - loPrevCmd.StartPoint.X;
                }
                else
                {
                    double ldRadians = Rotation * Math.PI / 180;
                    float lfCos = (float)Math.Cos(ldRadians);
                    float lfSin = (float)Math.Sin(ldRadians);
                    float lfPoint2 = (float)(loPrevCmd.StartPoint.X * lfCos + loPrevCmd.StartPoint.Y * lfSin);

                    lfXOffset = (float)(StartPoint.X * lfCos + StartPoint.Y * lfSin) - lfPoint2;
                    lfYSpacing = GraphicUtil.DistanceBetweenParallelLines(loPrevCmd.StartPoint, StartPoint, EndPoint);
                }

                // Relies on this command's quad, so both it and the candidates must already be
                // rebuilt.
                var lfCommandHeight = GetCommandHeight();

                //Don't count two adjacent commands
                if (lfYSpacing > lfCommandHeight / 2 &&
                     BBMath.Equals(lfXOffset, 0, epsilon) &&
                    //check that the Y spacing is within reason
                    lfYSpacing < lfCommandHeight * 2 &&
                    (loPrevCmd.Previous == null || loPrevCmd.Previous.EndOfLine || loPrevCmd.Previous.EndOfSection))
                {
                    return loPrevCmd;
                }

                //Keep looking
                loPrevCmd = loPrevCmd.Previous;
            }
            // Reached only after walking past the first command in the chain, so the result here
            // is null.
            return loPrevCmd;
        }

        ///<summary>
        ///Find out if we are connected with our neighbours command (even though the text might not directly flow between.
        /// This may seem a bit wierd, but it is more desireable than just adding our text into a block region (which is potentialy
        /// the case if we are flowing text, but don't include some of the overlying links and txt fields into our calculations.
        ///</summary>
        public bool IsPreviousFlowText()
        {
            // Commands without chars are skipped. The check compares this command with the nearest
            // earlier command that holds text.
            APDFTextCommand loInter = Previous;
            while (loInter != null && loInter.Chars.Count == 0)
            {
                loInter = loInter.Previous;
            }

            if (loInter == null)
            {
                return false;
            }

            // Both rectangles are grown by twice this command's height. Commands separated by a
            // moderate gap therefore still count as connected.
            float lfHeight = (GetCommandHeight() * 2);
            return this.GetBounds(lfHeight).IntersectsWith(loInter.GetBounds(lfHeight));
        }

        /// <summary>
        /// Tries a chain of fallbacks, each used only when the one before is zero. First the font
        /// width for code 32 (space), then the average width divided by 1000. For a PDFFontItem it
        /// then tries the PDF font's MissingWidth. Other font items go straight to pDefault.
        /// </summary>
        public float GetSpaceWidth(float pDefault)
        {
            float lfSpaceWidth = m_oFontItem.GetWidth(32);  // Space
            if (BBMath.IsZero(lfSpaceWidth))
            {
                lfSpaceWidth = m_oFontItem.AverageWidth / 1000;
                if (BBMath.IsZero(lfSpaceWidth))
                {
                    PDFFontItem loPDFFontItem = m_oFontItem as PDFFontItem;
                    if (loPDFFontItem != null)
                    {
                        lfSpaceWidth = loPDFFontItem.PDFFont.MissingWidth;
                        if (BBMath.IsZero(lfSpaceWidth))
                        {
                            lfSpaceWidth = pDefault;
                        }
                    }
                    else
                    {
                        lfSpaceWidth = pDefault;
                    }
                }
            }
            return lfSpaceWidth;
        }

        /// <summary>
        /// Prefers the font bounding box's top and bottom and falls back to Ascent and Descent when
        /// a value is exactly zero. Values are divided by 1000 and then measured in page space by
        /// transforming vertical offsets from the origin. For example, ascent 0.8 and descent -0.2
        /// under a scale of 12 give 9.6 and -2.4.
        /// </summary>
        public void GetAscentDescent(out float pAscent, out float pDescent)
        {
            float lfAscent = m_oFontItem.BBoxUpperRightY;
            if (lfAscent == 0)
            {
                lfAscent = m_oFontItem.Ascent;
            }

            float lfDescent = m_oFontItem.BBoxLowerLeftY;
            if (lfDescent == 0)
            {
                lfDescent = m_oFontItem.Descent;
            }

            lfAscent = lfAscent / 1000;
            lfDescent = lfDescent / 1000;

            BBPointF[] loPoints = new BBPointF[]
            {
                new BBPointF(0, 0),
                new BBPointF(0, lfAscent),
                new BBPointF(0, lfDescent)
            };

            GraphicUtil.TransformPoints(TextRenderMatrix, loPoints);
            pAscent = GraphicUtil.LineLength(loPoints[0], loPoints[1]);
            pDescent = GraphicUtil.LineLength(loPoints[0], loPoints[2]);
            // Line lengths lose their sign, so the shorter of the two results is made negative to
            // restore the below-baseline side.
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
        /// When the given rectangle misses this command's region, every char is deselected without
        /// per-char testing. Otherwise each char's position is mapped to page space and its
        /// Selected flag is set to the given tester's result.
        /// </summary>
        public void ProcessSelectedText(IHitTester pHitTester, BBRectangleF pRectangle)
        {
            if (!IsVisible(pRectangle))
            {
                foreach (PDFTextChar loChar in m_oChars)
                {
                    loChar.Selected = false;
                }
                return;
            }

            // A single one-element array is reused for every char's transform.
            BBPointF[] loPoints = new BBPointF[1];
            BBMatrix loMatrix = TextRenderMatrix;
            switch (m_oFontItem.WritingMode)
            {
                case WritingModeEnum.Horizontal:
                    foreach (PDFTextChar loChar in m_oChars)
                    {
                        loPoints[0] = loChar.Location;
                        GraphicUtil.TransformPoints(loMatrix, loPoints);
                        loChar.Selected = pHitTester.HitTest(loPoints[0]);
                    }
                    break;

                case WritingModeEnum.Vertical:
                    foreach (PDFTextChar loChar in m_oChars)
                    {
                        // Vertical runs test only the char's Y position along the column, with X
                        // fixed at 0.
                        loPoints[0] = new BBPointF(0, loChar.Location.Y);
                        GraphicUtil.TransformPoints(loMatrix, loPoints);
                        loChar.Selected = pHitTester.HitTest(loPoints[0]);
                    }
                    break;
            }
        }

        //pForce, if the command is not visible, do we still get the char...
        public PDFTextChar FindChar(BBPointF pLocation, bool pForce, out bool pPhantom)
        {
            pPhantom = false;
            // Precedence groups this as (!pForce && !IsVisible) || empty, so an empty command
            // returns null even when forced.
            if (!pForce && !IsVisible(pLocation) || m_oChars.Count == 0)
            {
                return null;
            }

            // Inverting a clone leaves the matrix obtained from TextRenderMatrix unaltered.
            BBMatrix loMatrix = TextRenderMatrix.Clone();
            loMatrix.Invert();

            BBPointF[] loPoints = new BBPointF[] { pLocation };
            GraphicUtil.TransformPoints(loMatrix, loPoints);
            pLocation = loPoints[0];

            float lfDelta;
            switch (m_oFontItem.WritingMode)
            {
                case WritingModeEnum.Horizontal:
                    lfDelta = 0;
                    // Positions accumulate as Spacing before each char and DeltaX after it. A char
                    // is chosen once the point lies left of its midpoint. For example, with two
                    // chars of width and DeltaX 10 and no spacing, X = 14 passes char 0's midpoint
                    // at 5 and stops at char 1's midpoint at 15.
                    for (int i = 0; i < m_oChars.Count; i++)
                    {
                        PDFTextChar loChar = m_oChars[i];
                        lfDelta += loChar.Spacing;

                        if (pLocation.X < lfDelta + loChar.Width / 2)
                        {
                            if (i > 0)
                            {
                                PDFTextChar loPrevChar = m_oChars[i - 1];
                                if (loPrevChar.AllowsCursorToBeAfter)
                                {
                                    // This is the right edge of the previous char. When the point
                                    // is closer to that edge than to the current char's start, the
                                    // previous char is returned as a phantom, meaning a caret
                                    // placed after it.
                                    float lfPrevDelta = lfDelta - loPrevChar.DeltaX - loChar.Spacing + loPrevChar.Width;
                                    float lfPrevDist = pLocation.X - lfPrevDelta;
                                    float lfCharDist = lfDelta - pLocation.X;
                                    if (lfPrevDist < lfCharDist)
                                    {
                                        pPhantom = true;
                                        return loPrevChar;
                                    }
                                }
                            }
                            return loChar;
                        }

                        lfDelta += loChar.DeltaX;
                    }

                    // Past every char: the last char is returned. It is flagged as a phantom only
                    // when the command ends a line or section.
                    pPhantom = EndOfLine || EndOfSection;
                    return m_oChars[m_oChars.Count - 1];

                case WritingModeEnum.Vertical:
                    //Note:  We aren't currently checking for phantom chars here.
                    foreach (PDFTextChar loChar in m_oChars)
                    {
                        PDFTextCharVertical loVChar = loChar as PDFTextCharVertical;
                        // Returns the first char whose vertical midpoint lies below the point's Y.
                        if (pLocation.Y > loVChar.OffsetY + loVChar.Height / 2)
                        {
                            return loChar;
                        }
                    }
                    pPhantom = EndOfLine;
                    return m_oChars[m_oChars.Count - 1];

                default:
                    return null;
            }
        }

        /// <summary>
        /// Takes the minimum of four edge distances around the quad. pPreferred is true when the
        /// point's perpendicular foot falls within edge 1–2 or edge 3–0, which are the sides
        /// joining the corners built at each end of the baseline. This holds no matter which edge
        /// gave the minimum.
        /// </summary>
        public float GetDistanceFromPoint(BBPointF pLocation, out bool pPreferred)
        {
            bool lbPref1, lbPref2, lbPref3, lbPref4;

            float lfDist = Math.Min(Math.Min(Math.Min(
                GetComplexDistance(pLocation, m_oQuadPoints[0], m_oQuadPoints[1], out lbPref1),
                GetComplexDistance(pLocation, m_oQuadPoints[1], m_oQuadPoints[2], out lbPref2)),
                GetComplexDistance(pLocation, m_oQuadPoints[2], m_oQuadPoints[3], out lbPref3)),
                GetComplexDistance(pLocation, m_oQuadPoints[3], m_oQuadPoints[0], out lbPref4));

            pPreferred = lbPref2 || lbPref4;
            return lfDist;
        }

        //Determines the distance from the line, if the "normal" to the line is within the length of the line return
        //the length of the normal, otherwise return the shortest distance to one of the end points
        private float GetComplexDistance(BBPointF pLocation, BBPointF pCorner1, BBPointF pCorner2, out bool pPreferred)
        {
            // The foot lies on the segment when it is closer to the midpoint than half the
            // segment's length. For example, on (0,0)–(10,0) the point (4,3) has foot (4,0) and
            // returns 3. The point (13,4) has foot (13,0), 8 from the midpoint, and returns the
            // distance to (10,0), which is 5.
            BBPointF loMidPoint = GraphicUtil.MidPoint(pCorner1, pCorner2);
            float lfLength = GraphicUtil.LineLength(pCorner1, pCorner2) / 2;
            BBPointF loNormal = GraphicUtil.GetNormalOnLine(pCorner1, pCorner2, pLocation);
            if (GraphicUtil.LineLength(loNormal, loMidPoint) < lfLength)
            {
                pPreferred = true;
                return GraphicUtil.LineLength(pLocation, loNormal);
            }
            else
            {
                pPreferred = false;
                return (float)Math.Min(GraphicUtil.LineLength(pLocation, pCorner1), GraphicUtil.LineLength(pLocation, pCorner2));
            }
        }

        #endregion

        #region Text Highlight Stuff

        /// <summary>
        /// Turns char references into an index range with an exclusive end. A begin char not found
        /// in the list becomes index 0. A null or unknown end char becomes -1, meaning through the
        /// last char. An end at index 0 is an empty range and leaves every output zero or Empty.
        /// </summary>
        internal void GetTextMetrics(PDFTextChar pBegin, PDFTextChar pEnd, out BBPointF pStartPoint, out BBPointF pEndPoint, out float pAscent, out float pDescent)
        {
            pStartPoint = BBPointF.Empty;
            pEndPoint = BBPointF.Empty;
            pAscent = 0;
            pDescent = 0;

            int liCount = m_oChars.Count;
            if (liCount == 0)
            {
                return;
            }

            int liStart = -1, liEnd = -1, liIndex;

            liIndex = m_oChars.IndexOf(pBegin);
            if (liIndex >= 0)
            {
                liStart = liIndex;
            }
            else
            {
                liStart = 0;
            }

            if (pEnd != null)
            {
                liIndex = m_oChars.IndexOf(pEnd);
                if (liIndex == 0)
                {
                    return;
                }
                if (liIndex > 0)
                {
                    liEnd = liIndex;
                }
            }

            GetTextMetrics(liCount, liStart, liEnd, out pStartPoint, out pEndPoint, out pAscent, out pDescent);
        }

        /// <summary>
        /// Measures only the first contiguous run of selected chars. For example, the flags F T T F
        /// T give start 1 and exclusive end 3, and char 4 is ignored. With nothing selected the
        /// outputs stay zero or Empty.
        /// </summary>
        internal void GetSelectedTextMetrics(out BBPointF pStartPoint, out BBPointF pEndPoint, out float pAscent, out float pDescent)
        {
            pStartPoint = BBPointF.Empty;
            pEndPoint = BBPointF.Empty;
            pAscent = 0;
            pDescent = 0;

            int liCount = m_oChars.Count;
            if (liCount == 0)
            {
                return;
            }

            int liStart = -1, liEnd = -1;
            for (int i = 0; i < liCount; i++)
            {
                if (m_oChars[i].Selected)
                {
                    if (liStart == -1)
                    {
                        liStart = i;
                    }
                }
                else if (liStart != -1)
                {
                    liEnd = i;
                    break;
                }
            }

            if (liStart == -1)
            {
                return;
            }

            GetTextMetrics(liCount, liStart, liEnd, out pStartPoint, out pEndPoint, out pAscent, out pDescent);
        }

        /// <summary>
        /// Outputs page-space start and end points plus signed ascent and descent for the char
        /// range. pEndIndex is exclusive, or -1 for through the last char.
        /// </summary>
        private void GetTextMetrics(int pCount, int pStartIndex, int pEndIndex, out BBPointF pStartPoint, out BBPointF pEndPoint, out float pAscent, out float pDescent)
        {
            pStartPoint = BBPointF.Empty;
            pEndPoint = BBPointF.Empty;
            pAscent = 0;
            pDescent = 0;

            // A whole horizontal command reuses the cached start and end points instead of
            // recomputing them.
            if (pStartIndex == 0 && pEndIndex == -1 && m_oFontItem.WritingMode == WritingModeEnum.Horizontal)
            {
                GetAscentDescent(out pAscent, out pDescent);
                pStartPoint = m_oStartPoint;
                pEndPoint = m_oEndPoint;
                return;
            }

            switch (m_oFontItem.WritingMode)
            {
                case WritingModeEnum.Horizontal:
                    GetAscentDescent(out pAscent, out pDescent);

                    // The range starts at the first char's location and ends at the right edge
                    // (OffsetX + Width) of the last included char, on the baseline at y 0.
                    BBPointF loStart = m_oChars[pStartIndex].Location;
                    BBPointF loEnd;
                    if (pEndIndex == -1)
                    {
                        PDFTextChar loChar = m_oChars[pCount - 1];
                        loEnd = new BBPointF(loChar.OffsetX + loChar.Width, 0);
                    }
                    else if (pEndIndex > 0)
                    {
                        PDFTextChar loChar = m_oChars[pEndIndex - 1];
                        loEnd = new BBPointF(loChar.OffsetX + loChar.Width, 0);
                    }
                    else
                    {
                        loEnd = m_oChars[pEndIndex].Location;
                    }

                    BBPointF[] loPoints = new BBPointF[] { loStart, loEnd };
                    GraphicUtil.TransformPoints(TextRenderMatrix, loPoints);

                    pStartPoint = loPoints[0];
                    pEndPoint = loPoints[1];

                    break;

                case WritingModeEnum.Vertical:
                    // The top of the start char is the furthest from the start
                    BBPointF loDescent = new BBPointF(0, ((PDFTextCharVertical)m_oChars[pStartIndex]).OffsetY);

                    // The offset of the end char is where our top should be
                    BBPointF loTop;
                    if (pEndIndex == -1)
                    {
                        PDFTextCharVertical loChar = (PDFTextCharVertical)m_oChars[pCount - 1];
                        loTop = new BBPointF(0, loChar.OffsetY + loChar.Height);
                    }
                    else
                    {
                        PDFTextCharVertical loChar = (PDFTextCharVertical)m_oChars[pEndIndex];
                        loTop = new BBPointF(0, loChar.OffsetY);
                    }

                    // Turns -1 into a concrete last index for the X scan below.
                    pEndIndex = pEndIndex == -1 ? pCount - 1 : pEndIndex;

                    // The diff in the X from the left most to the right most char is our ascent
                    float lfMinX = float.MaxValue;
                    float lfMaxX = float.MinValue;
                    for (int i = pStartIndex; i <= pEndIndex; i++)
                    {
                        PDFTextChar lxChar = m_oChars[i];
                        float lfOffset = lxChar.OffsetX;

                        if (lfOffset < lfMinX)
                        {
                            lfMinX = lfOffset;
                        }

                        if (lxChar.Width > lfMaxX)
                        {
                            lfMaxX = lxChar.Width;
                        }
                    }

                    BBPointF[] loPoints2 = new BBPointF[]
                    {
                new BBPointF(0, 0),
                new BBPointF(lfMinX, 0),
                new BBPointF(lfMaxX, 0),
                loDescent,
                loTop
                    };

                    GraphicUtil.TransformPoints(TextRenderMatrix, loPoints2);
                    //vertical commands are in reverse of 'normal' command (thus 1 = 1 - 0)
                    pDescent = -GraphicUtil.LineLength(loPoints2[0], loPoints2[1]);
                    pAscent = GraphicUtil.LineLength(loPoints2[0], loPoints2[2]) + pDescent;

                    pStartPoint = loPoints2[3];
                    pEndPoint = loPoints2[4];

                    break;
            }
        }

        /// <summary>
        /// Only appends. Start and end points, quad and hit tester stay stale until RebuildCommand
        /// is called.
        /// </summary>
        internal void AddChar(PDFTextChar pChar)
        {
            m_oChars.Add(pChar);
        }

        /// <summary>
        /// Order matters: the region builders read the start and end points and rotation that
        /// UpdateStartAndEnd just stored. A writing mode other than Horizontal or Vertical keeps
        /// the previous quad.
        /// </summary>
        internal void RebuildCommand(bool pInitialize)
        {
            UpdateStartAndEnd(pInitialize);

            switch (m_oFontItem.WritingMode)
            {
                case WritingModeEnum.Horizontal:
                    BuildRegion(m_oStartPoint, m_oEndPoint);
                    break;

                case WritingModeEnum.Vertical:
                    BuildRegionVertical(m_oStartPoint, m_oEndPoint);
                    break;
            }
        }

        /// <summary>
        /// With pInitialize set, the chars' Previous and Next links are first re-threaded in list
        /// order. The baseline ends are then computed in char space and transformed, and rotation
        /// is taken in degrees from the start point toward the end point.
        /// </summary>
        public void UpdateStartAndEnd(bool pInitialize)
        {
            int liCount = m_oChars.Count;

            PDFTextChar loLastChar = null;
            PDFTextChar loFirstChar = null;

            if (liCount > 0)
            {
                loFirstChar = m_oChars[0];
                loLastChar = m_oChars[liCount - 1];

                if (pInitialize)
                {
                    // Restitch the chars
                    PDFTextChar loPrev = null;
                    foreach (PDFTextChar loChars in m_oChars)
                    {
                        loChars.Previous = loPrev;
                        if (loPrev != null)
                        {
                            loPrev.Next = loChars;
                        }
                        loPrev = loChars;
                    }
                }
            }

            switch (m_oFontItem.WritingMode)
            {
                case WritingModeEnum.Horizontal:
                    float lfLastCharOffset = (loLastChar != null) ? loLastChar.OffsetX : 0;
                    float lfLastCharDeltaX = (loLastChar != null) ? loLastChar.DeltaX : 0;
                    float lfFirstCharSpacing = (loFirstChar != null) ? loFirstChar.Spacing : 0;
                    // A lone char starts at the origin rather than after its own spacing.
                    if ((loFirstChar == loLastChar) && (lfFirstCharSpacing != 0))
                    {
                        lfFirstCharSpacing = 0;
                    }

                    BBPointF loStart = new BBPointF(lfFirstCharSpacing, 0);
                    // For example, first-char spacing 2, last OffsetX 30 and DeltaX 6 give (2,0)
                    // to (38,0) before transformation.
                    BBPointF loEnd = new BBPointF(lfFirstCharSpacing + lfLastCharOffset + lfLastCharDeltaX, 0);

                    BBPointF[] loPoints = new BBPointF[] { loStart, loEnd };
                    GraphicUtil.TransformPoints(TextRenderMatrix, loPoints);

                    m_oStartPoint = loPoints[0];
                    m_oEndPoint = loPoints[1];
                    // Coincident ends, as with an empty command, have no direction, so rotation is
                    // set to 0 instead of taking an angle.
                    if (m_oStartPoint == m_oEndPoint)
                    {
                        m_fRotation = 0;
                    }
                    else
                    {
                        m_fRotation = (float)(GraphicUtil.CircleATan(m_oStartPoint, m_oEndPoint) * 180 / Math.PI);
                    }
                    break;

                case WritingModeEnum.Vertical:
                    BBPointF loStart1 = new BBPointF(0, 0);
                    PDFTextCharVertical lpLastChar = loLastChar as PDFTextCharVertical;
                    float lfLastCharOffsetY = (lpLastChar != null) ? lpLastChar.OffsetY : 0;
                    float lfLastCharHeight = (lpLastChar != null) ? lpLastChar.Height : 0;
                    // Vertical runs start at the origin and end at the top of the last char
                    // (OffsetY + Height). An empty command collapses to the origin.
                    BBPointF loEnd1 = new BBPointF(0, lfLastCharOffsetY + lfLastCharHeight);

                    BBPointF[] loPoints1 = new BBPointF[] { loStart1, loEnd1 };
                    GraphicUtil.TransformPoints(TextRenderMatrix, loPoints1);

                    m_oStartPoint = loPoints1[0];
                    m_oEndPoint = loPoints1[1];
                    m_fRotation = (float)(GraphicUtil.CircleATan(m_oStartPoint, m_oEndPoint) * 180 / Math.PI);
                    break;
            }
        }

        #endregion

        #region Data Building
        /// <summary>
        /// Corners 0 and 3 are both built from the start point, one on the descent side and one on
        /// the ascent side, so their separation is the full text height. Unrotated text uses only
        /// the Y difference.
        /// </summary>
        public float GetCommandHeight()
        {
            if (BBMath.IsZero(m_fRotation))
            {
                return Math.Abs(m_oQuadPoints[0].Y - m_oQuadPoints[3].Y);
            }
            else
            {
                return GraphicUtil.LineLength(m_oQuadPoints[0], m_oQuadPoints[3]);
            }
        }

        /// <summary>
        /// Builds the quad around the baseline. Corners 0 and 1 lie on the descent side and corners
        /// 3 and 2 on the ascent side. Corners 0 and 3 come from the start point, 1 and 2 from the
        /// end point.
        /// </summary>
        private void BuildRegion(BBPointF pStartPoint, BBPointF pEndPoint)
        {
            float lfAscent, lfDescent;
            GetAscentDescent(out lfAscent, out lfDescent);

            m_oQuadPoints = new BBPointF[4];
            // With no baseline direction, the offsets are applied straight along page Y.
            if (pStartPoint.Equals(pEndPoint))
            {
                m_oQuadPoints[0] = pStartPoint + new BBPointF(0, lfAscent);
                m_oQuadPoints[1] = pStartPoint + new BBPointF(0, lfDescent);

                m_oQuadPoints[2] = pEndPoint + new BBPointF(0, lfAscent);
                m_oQuadPoints[3] = pEndPoint + new BBPointF(0, lfDescent);
            }
            else
            {
                // End-point corners are measured along the reversed line, and their offsets carry
                // the opposite sign to their start-point partners.
                m_oQuadPoints[0] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -lfDescent);
                m_oQuadPoints[1] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, lfDescent);
                m_oQuadPoints[2] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, lfAscent);
                m_oQuadPoints[3] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -lfAscent);
            }

            // Replaces any earlier tester, so visibility always follows the latest quad.
            m_oHitTester = WinHitTestFactory.CreatePointsHitTester(m_oQuadPoints);
        }
        /// <summary>
        /// Concatenates each char's Unicode in list order and builds a new string on every read. It
        /// is empty when there are no chars.
        /// </summary>
        public string Text
        {
            get
            {
                string lsText= string.Empty;
                foreach (PDFTextChar loChar in this.Chars)
                {
                    lsText += loChar.Unicode;
                }

                return lsText;
            }
        }
        /// <summary>
        /// The column's thickness comes from the smallest char X offset and the largest char width,
        /// both mapped to page-space lengths. Corners are then offset perpendicular to the vertical
        /// baseline, as in BuildRegion.
        /// </summary>
        private void BuildRegionVertical(BBPointF pStartPoint, BBPointF pEndPoint)
        {
            float lfMinXValue = float.MaxValue;
            float lfMaxWidthValue = float.MinValue;
            foreach (PDFTextChar loChar in m_oChars)
            {
                float lfOffsetX = loChar.OffsetX;
                if (lfOffsetX < lfMinXValue)
                {
                    lfMinXValue = lfOffsetX;
                }

                float lfCharWidth = loChar.Width;
                if (lfCharWidth > lfMaxWidthValue)
                {
                    lfMaxWidthValue = lfCharWidth;
                }
            }

            BBPointF[] loPoints = new BBPointF[]
           {
                new BBPointF(0, 0),
                new BBPointF(lfMinXValue, 0),
                new BBPointF(lfMaxWidthValue, 0),
           };

            GraphicUtil.TransformPoints(TextRenderMatrix, loPoints);
            float lfAscent = GraphicUtil.LineLength(loPoints[0], loPoints[1]);
            float lfDescent = GraphicUtil.LineLength(loPoints[0], loPoints[2]) - lfAscent;

            m_oQuadPoints = new BBPointF[4];
            m_oQuadPoints[0] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, lfAscent);
            m_oQuadPoints[1] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, -lfAscent);
            m_oQuadPoints[2] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, lfDescent);
            m_oQuadPoints[3] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -lfDescent);

            m_oHitTester = WinHitTestFactory.CreatePointsHitTester(m_oQuadPoints);
        }
        #endregion

        #region Command Comparison

        /// <summary>
        /// Commands match only when they share the same font item instance and the same char codes,
        /// every quad corner agrees within 0.5, and rotations differ by less than 0.01 degrees.
        /// Both commands need built quads.
        /// </summary>
        internal bool CompareTextAndPosition(APDFTextCommand pNextCommand)
        {
            //this seems to be more reliable, if the font items are the same, we can assume
            //that the string only need compare the text and position.
            return object.ReferenceEquals(m_oFontItem, pNextCommand.FontItem) &&
                    CharsAreSame(pNextCommand.Chars) &&
                    CompareQuadPoints(pNextCommand.QuadPoints) &&
                    Math.Abs(m_fRotation - pNextCommand.Rotation) < 0.01;
        }

        /// <summary>
        /// The tolerance applies to each axis separately. A corner off by 0.4 in X and 0.4 in Y
        /// still matches.
        /// </summary>
        private bool CompareQuadPoints(BBPointF[] pPoints)
        {
            //Check quad corner points
            for (int x = 0; x < m_oQuadPoints.Length; x++)
            {
                if ((Math.Abs(m_oQuadPoints[x].X - pPoints[x].X) > .5) ||
                     (Math.Abs(m_oQuadPoints[x].Y - pPoints[x].Y) > .5))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares only the Char value position by position. For example, "ab" against "ac" fails
        /// at index 1, and differing counts fail at once.
        /// </summary>
        private bool CharsAreSame(List<PDFTextChar> pChars)
        {
            if (m_oChars.Count != pChars.Count)
            {
                return false;
            }

            return !m_oChars.Where((t, i) => t.Char != pChars[i].Char).Any();
        }

        #endregion
    }
}
