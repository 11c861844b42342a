/*
 * Keeps a text markup annotation's marked regions as a list of four-corner quads. ParseData reads
 * them from the dictionary's QuadPoints array, and RebuildData writes them back as a flat number
 * list. PositionNormalized, Normalize, MoveTo and MoveToBoundingBox change every quad's points in
 * place, set the cached hit-tester scale to NaN and call Rebuild. The next GetHitTester call then
 * compares that NaN against the requested scale before reusing the tester. AddQuadPoint builds a
 * quad from a baseline with ascent and descent, and subclasses draw their appearance from these
 * quads.
 */
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Class representing Text Markup annotation subtypes (Highlight, Underline, Squiggly, Strikeout)
    /// </summary>
    public class AnnotationTextMarkup : AnnotationMarkup
    {
        /// <summary>
        /// Dictionary key of the array holding eight numbers per quad, which are four x,y pairs in
        /// corner order 0 to 3.
        /// </summary>
        internal const string KEY_QUADPOINTS = "QuadPoints";

        /// <summary>
        /// This is the ratio for calculating square line caps with height in pixel/pt.
        /// </summary>
        public const float LINE_WIDTH_RATIO = 4f / 64.0f;

        /// <summary>
        /// The polygon representing the highlighted area. If this is null, then the textmarkup is constructed from the 
        /// Rect and used the old non-quadpoint approach.
        /// </summary>
#pragma warning disable 1591
        protected List<BBPointF[]> m_oQuadPoints;
        /// <summary>
        /// Cached tester; rebuilt when the requested scale changes or the quads have moved.
        /// </summary>
        protected IHitTester m_oHitTester;
        /// <summary>
        /// Scale that m_oHitTester was built for. GetHitTester compares each requested scale with
        /// this value using BBMath.Equals and rebuilds when they differ. Each edit method sets it
        /// to NaN after moving the quads.
        /// </summary>
        protected float m_fCachedHitTesterScale = 0f;
#pragma warning restore 1591

        /// <summary>
        /// Wraps an existing annotation dictionary; the quads are filled in later by ParseData.
        /// </summary>
        internal AnnotationTextMarkup(Page pParent, PDFDictionary pDict)
            : base(pParent, pDict)
        {
        }

        /// <summary>
        /// Creates a new annotation; m_oQuadPoints stays null until AddQuadPoint or ParseData
        /// creates the list.
        /// </summary>
        internal AnnotationTextMarkup(Page pParent)
            : base(pParent)
        {
        }

        /// <summary>
        /// QuadPoints is added to the data only when the IncludeDrawingData bit is set; otherwise
        /// only the base entries are collected.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
                GetDataItem(pDict, KEY_QUADPOINTS);

            return base.GetData(pDict, pGetDataFlgs);
        }

        internal override void SetData(PDFDictionary pDict)
        {
            // QuadPoints is applied on every call, before the base class applies its own entries.
            SetDataItem(pDict, KEY_QUADPOINTS);

            base.SetData(pDict);
        }

        /// <summary>
        /// Gets default text color for specific annotation.
        /// </summary>
#pragma warning restore 1591
        public virtual BBColor DefaultTextColor
        {
            // Subclasses override this, for example AnnotationUnderline returns green.
            get { return BBColor.Black; }
        }
        /// <summary>
        /// Adds a quad point based on the starting and ending points of a line and ascent/descent values.
        /// </summary>
        /// <param name="pStartPoint">Starting point of the line</param>
        /// <param name="pEndPoint">Ending point of the line</param>
        /// <param name="pAscent">The ascending height from the line</param>
        /// <param name="pDescent">The descending height from the line</param>
        public void AddQuadPoint(BBPointF pStartPoint, BBPointF pEndPoint, float pAscent, float pDescent)
        {
            // Creates the list lazily, so a freshly constructed annotation can take quads before
            // any parse.
            if (m_oQuadPoints == null)
                m_oQuadPoints = new List<BBPointF[]>();

            BBPointF[] temppoint = new BBPointF[4];

            // Corners 0 and 2 are offset from the start point, and 1 and 3 from the end point.
            // Corners 0 and 1 use the ascent, and 2 and 3 use the descent. The sign is negated
            // whenever the start and end arguments are swapped. AnnotationUnderline treats the 2–3
            // edge as the line to draw along.
            temppoint[2] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pDescent);
            temppoint[3] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, pDescent);
            temppoint[1] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, pAscent);
            temppoint[0] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pAscent);

            m_oQuadPoints.Add(temppoint);
        }

        public override bool IsTextMarkup
        {
            get { return true; }
        }

        /// <summary>
        /// Only color and opacity are offered as editable properties.
        /// </summary>
        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                return AnnotationPropertyEnu.Color
                    | AnnotationPropertyEnu.Opacity;
            }
        }

        public override void PositionNormalized(BBPointF pPoint, bool pMultiSelect)
        {
            Edit();
            int rotation = Page.Rotate;

            // The matrix combines a translation by pPoint with a rotation by the page's Rotate
            // value about m_rRectBox.Location, and is applied to every quad.
            BBMatrix matrix = BBMatrix.Identity;
            matrix.Translate(pPoint.X, pPoint.Y);
            matrix.RotateAt(rotation, m_rRectBox.Location);

            float[] elements = matrix.Elements;

            foreach (BBPointF[] points in m_oQuadPoints)
                GraphicUtil.TransformPoints(elements, points);

            m_fCachedHitTesterScale = float.NaN;
            Rebuild();
        }

        public override void Normalize(int pOriginalRotation,
            bool pMultiSelect)
        {
            // Only a positive original rotation takes the matrix path. Zero or a negative value
            // instead calls MoveTo(BBPoint.Empty), which shifts every quad by minus the rect's X
            // and Y. For example, with the rect at (50,100), every point moves by (-50,-100).
            if (pOriginalRotation > 0)
            {
                BBMatrix lTempMatrix = BBMatrix.Identity;
                BBPointF lCenter = GraphicUtil.FindCenter(m_rRectBox);
                lTempMatrix.RotateAt(-pOriginalRotation, lCenter);

                // inverse matrix just for rectangle translation
                BBPointF[] lRectCorners = new BBPointF[] {
                    m_rRectBox.Location,
                    new BBPointF(m_rRectBox.X + m_rRectBox.Width, m_rRectBox.Y + m_rRectBox.Height)
                };
                // Rotates two opposite rect corners about the rect centre, so that GetRectangle
                // yields the rotated rect whose X and Y drive the translation below.
                GraphicUtil.TransformPoints(lTempMatrix, lRectCorners); // rotate only
                BBRectangleF lNewRect = PDFRectangle.GetRectangle(lRectCorners[0], lRectCorners[1]);
                BBMatrix lInvMatrix = BBMatrix.Identity;
                // The quads are translated by the negated rotated-rect origin, combined with the
                // same rotation about the original centre.
                lInvMatrix.Translate(-lNewRect.X, -lNewRect.Y); // move to proper place
                lInvMatrix.RotateAt(-pOriginalRotation, lCenter); // and then apply rotation
                float[] lMatrixElements = lInvMatrix.Elements;
                foreach (BBPointF[] lPoints in m_oQuadPoints)
                    GraphicUtil.TransformPoints(lMatrixElements, lPoints);
                m_fCachedHitTesterScale = float.NaN;
                Rebuild();
            }
            else
                MoveTo(BBPoint.Empty, false, true);
        }

        public override void MoveTo(BBPointF pPoint,
            bool pMultiSelect, bool pMoveGroupCenter)
        {
            Edit();
            // The offset is the rect location minus the target, and it is subtracted from every
            // point, so the rect origin lands on pPoint. For example, with rect X at 100 and a
            // target of 40, the offset is 60 and a point at X 120 moves to 60.
            float lOffsetX = m_rRectBox.X - pPoint.X;
            float lOffsetY = m_rRectBox.Y - pPoint.Y;

            // The group centre shifts by the same offset, but only when asked to and only for a
            // grouped parent.
            if (pMoveGroupCenter && IsGroupedParent)
                m_pGroupCenter = new BBPointF(m_pGroupCenter.X - lOffsetX,
                                            m_pGroupCenter.Y - lOffsetY);

            foreach (BBPointF[] lPoints in m_oQuadPoints)
                for (int i = 0; i < lPoints.Length; i++)
                    lPoints[i] = new BBPointF(lPoints[i].X - lOffsetX, lPoints[i].Y - lOffsetY);

            m_fCachedHitTesterScale = float.NaN;
            Rebuild();
        }

        public override void MoveToBoundingBox(BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties = false)
        {
            Edit();
            // Each point is scaled about the group box origin and then shifted. For example, with
            // box X 10, scaleX 2, offset 5 and point X 20, the result is (20−10)·2+5+10 = 35.
            foreach (BBPointF[] lPoints in m_oQuadPoints)
                for (int i = 0; i < lPoints.Length; i++)
                    lPoints[i] = new BBPointF((lPoints[i].X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X,
                                            (lPoints[i].Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);
            m_fCachedHitTesterScale = float.NaN;
            Rebuild();
        }

        public override IHitTester GetHitTester(int pDocRotation, float pScale, float pBaseScale)
        {
            // Reuses the cached tester unless the requested scale differs from the one it was
            // built for.
            if (!BBMath.Equals(m_fCachedHitTesterScale, pScale))
                CreateHitTester(pScale, pBaseScale);
            return m_oHitTester;
        }

        /// <summary>
        /// Creates a hit tester for a text quad point annotation.
        /// </summary>
        /// <param name="pBaseScale">The base scale.</param>
        /// <param name="pScale">The current scale.</param>
        public virtual void CreateHitTester(float pScale, float pBaseScale)
        {
            // The scale is recorded before building, so a repeated request at the same scale
            // reuses the result even when it is null.
            m_fCachedHitTesterScale = pScale;
            if (m_oHitTester != null)
            {
                m_oHitTester.Dispose();
                m_oHitTester = null;
            }
            // A scale of zero or below leaves m_oHitTester null after the old tester is disposed,
            // so GetHitTester then returns null.
            if (pScale > 0)
                m_oHitTester = WinHitTestFactory.CreateQuadPointsHitTester(m_oQuadPoints, true);
        }

        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // Always starts from an empty list, so a missing or non-array QuadPoints entry yields
            // no quads.
            m_oQuadPoints = new List<BBPointF[]>();

            PDFArray lQuadPoints = (m_oDoc.GetXRefItem(m_oDict[KEY_QUADPOINTS]) as PDFArray);

            if (lQuadPoints != null)
            {
                // Reads whole groups of eight only, and drops fewer than eight trailing numbers.
                // For example, 18 numbers give two quads and the last 2 numbers are ignored.
                for (int iLength = lQuadPoints.Length, iQuadPoint = 0; iQuadPoint + 8 <= iLength; iQuadPoint += 8)
                {
                    BBPointF[] temppoints = new BBPointF[4];
                    bool lValid = true;

                    for (int j = 0; j < 4; j++)
                    {
                        // For group start 8 and corner 3, k is 14, so X and Y come from elements
                        // 14 and 15.
                        int k = j * 2 + iQuadPoint;

                        PDFNumber lX = lQuadPoints[k] as PDFNumber;
                        PDFNumber lY = lQuadPoints[k + 1] as PDFNumber;
                        // A single non-numeric entry skips its whole quad, while the remaining
                        // groups are still read.
                        if (lX == null || lY == null)
                        {
                            lValid = false;
                            break;
                        }

                        temppoints[j] = new BBPointF(lX.ValueFloat, lY.ValueFloat);
                    }

                    if (lValid)
                        m_oQuadPoints.Add(temppoints);
                }
            }
        }

        protected override void RebuildData()
        {
            // Flattens every quad into x,y pairs in corner order and replaces the dictionary entry
            // before the base rebuild. An empty list writes an empty array.
            PDFArray lQuadPoints = new PDFArray();

            foreach (BBPointF[] points in m_oQuadPoints)
                foreach (BBPointF p in points)
                {
                    lQuadPoints.Add(new PDFNumberFloat(p.X));
                    lQuadPoints.Add(new PDFNumberFloat(p.Y));
                }

            m_oDict[KEY_QUADPOINTS] = lQuadPoints;

            base.RebuildData();
        }
    }
}
