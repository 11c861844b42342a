/*
 * Models one space: a region on a PDF page backed by a PDF dictionary that holds a title, child
 * spaces, a closed outline, an RGB colour and an opacity. A space is either loaded from an
 * existing dictionary, where Parse reads every entry and builds the kid tree recursively, or
 * created empty with defaults that reach the dictionary only when Rebuild runs. CachePath derives
 * the rectangle flag, the two bounding boxes and the hit-tester reset from the point list, so it
 * must run after every path change. Hit, intersection and containment tests use those boxes to
 * reject early and only then flatten curves into polygons. Kid changes go through AddSpace,
 * AddKid, DeleteKid and Drop, each of which rewrites the dictionary and raises a document-level
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;
using DradeZa.Util.Clipping;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Spaces
{
    /// <summary>
    /// A node in a tree of spaces. Enumerating it yields only its direct kids, in stored order;
    /// AllSpaces gives the whole subtree.
    /// </summary>
    public class Space : IEnumerable<Space>
    {
        #region Constants

        /// <summary>
        /// Dictionary keys shared by Parse and Rebuild. KEY_SPACE is not a key: it is the name
        /// Rebuild stores under Type.
        /// </summary>
        private const String KEY_TYPE = "Type";
        private const String KEY_TITLE = "Title";
        private const String KEY_PARENT = "Parent";
        private const String KEY_KIDS = "Kids";
        private const String KEY_PATH = "Path";
        /// <summary>
        /// "C" holds at least three numbers, red, green and blue, each scaled 0 to 1. "CA" holds
        /// the opacity as a single number.
        /// </summary>
        private const String KEY_COLOR = "C";
        private const String KEY_OPACITY = "CA";
        private const String KEY_SPACE = "Space";

        #endregion

        #region Member Variables

        private Document m_oDoc;
        private Page m_oPage;
        /// <summary>
        /// Backing dictionary for this space. Edits to Title, Color, Opacity, Path or kids stay in
        /// the fields until Rebuild copies them here.
        /// </summary>
        private PDFDictionary m_oDict;
        /// <summary>
        /// Null means the space sits directly on the page. DeleteInternal and ValidateNewPath
        /// branch on this.
        /// </summary>
        private Space m_oParent;
        private String m_sTitle;
        private List<Space> m_oKids;
        private BBColor m_oColor;
        private float m_fOpacity;
        /// <summary>
        /// Anchor points in drawing order. The segment from the last point back to the first is
        /// implied and is not stored as an extra point.
        /// </summary>
        private List<PolyPointItem> m_oPath;
        /// <summary>
        /// Box of the flattened outline, with control points left out. Contains and the
        /// intersection tests use this one.
        /// </summary>
        private BBRectangleF m_oBBox;
        /// <summary>
        /// Box over every anchor and control point, which can be larger than m_oBBox for curves.
        /// InSelectionRegion uses it because control handles may be picked outside the outline.
        /// </summary>
        private BBRectangleF m_oBBoxWithControlPoints;
        /// <summary>
        /// Set only by CachePath. When true, several tests answer from the bounding box alone and
        /// skip the polygon work.
        /// </summary>
        private Boolean m_bIsRectangle;
        /// <summary>
        /// Built lazily by InSelectionRegion for a single scale. It is thrown away when the scale
        /// changes or CachePath runs.
        /// </summary>
        private IHitTester m_oHitTester;
        private Single m_fCachedHitTesterScale;
        /// <summary>
        /// Picks which notification Rebuild raises. Loaded spaces start true and get "edited"; new
        /// spaces start false, so their first Rebuild raises "added" and then sets the flag.
        /// </summary>
        private Boolean m_bAdded;
        private Boolean m_bHasBeenEdited;
        #endregion

        #region Space

        internal Space(Document pDoc, Page pPage, PDFDictionary pDict) : this(pDoc, pPage, pDict, null)
        {

        }

        /// <summary>
        /// Wraps an existing dictionary. Parse builds kid spaces recursively, passing this as their
        /// parent, so building the root loads the whole tree.
        /// </summary>
        public Space(Document pDoc, Page pPage, PDFDictionary pDict, Space pParent)
        {
            m_oDoc = pDoc;
            m_oPage = pPage;
            m_oDict = pDict;
            m_oParent = pParent;

            m_bAdded = true;
            m_bIsRectangle = false;
            m_bHasBeenEdited = false;

            m_oHitTester = null;
            m_fCachedHitTesterScale = 0;

            Selected = false;

            // A dictionary with no cross-reference entry yet is handed to the document first. Kids
            // and parents later refer to each other through PDFXRefPtr.
            if (PDFXRefPtr == null) {
                m_oDoc.Add(m_oDict);
            }

            // Parse ends with CachePath, so the bounding boxes and the rectangle flag are ready
            // once construction finishes.
            Parse();
        }

        internal Space(Document pDoc, Page pPage) : this(pDoc, pPage, (Space)null)
        {

        }

        /// <summary>
        /// Creates an empty space with no path and no kids. Parse and CachePath are not called, so
        /// the dictionary stays empty and the boxes stay at their defaults until Path is assigned
        /// and Rebuild runs.
        /// </summary>
        internal Space(Document pDoc, Page pPage, Space pParent)
        {
            m_oDoc = pDoc;
            m_oPage = pPage;
            m_oDict = new PDFDictionary();
            m_oParent = pParent;
            m_oPath = new List<PolyPointItem>();
            m_oKids = new List<Space>();
            m_bIsRectangle = false;
            m_bAdded = false;
            m_bHasBeenEdited = false;

            m_oHitTester = null;
            m_fCachedHitTesterScale = 0;

            // These defaults match Parse's fallbacks: blue and an opacity of 0.1.
            m_oColor = BBColor.Blue;
            m_fOpacity = 0.1f;
            Selected = false;

            m_oDoc.Add(m_oDict);
        }

        #endregion

        #region Properties

        public String Key
        {
            get
            {
                return m_oDict.Key;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Serialises a clone of the dictionary, so it reflects the state as of the last Rebuild,
        /// not unsaved field edits. Kids can be stripped, and the path can be shifted without
        /// touching this space: each point is cloned before Offset. For example, offset (10, 0)
        /// turns point (5, 5) into (15, 5) in the output while m_oPath keeps (5, 5).
        /// </summary>
        public string GetData(Boolean pIncludeKids, Single xOffset, Single yOffset)
        {
            if (m_oDict == null)
            {
                return String.Empty;
            }

            PDFDictionary oDict = m_oDict.Clone() as PDFDictionary;

            // Only the clone loses Kids; m_oDict keeps it.
            if (!pIncludeKids && m_oDict.ContainsKey(KEY_KIDS))
            {
                oDict.Remove(KEY_KIDS);
            }

            // With a zero offset the stored Path entry is used as is. With a non-zero offset it is
            // re-encoded from m_oPath, so in that case unsaved path edits do appear.
            if (xOffset != 0 || yOffset != 0)
            {
                List<PolyPointItem> lstDiffPoints = m_oPath.Select<PolyPointItem, PolyPointItem>(ppi =>
                {
                    PolyPointItem clonedPPI = ppi.Clone();
                    clonedPPI.Offset(xOffset, yOffset);
                    return clonedPPI;
                }).ToList<PolyPointItem>();

                oDict[KEY_PATH] = EncodePath(lstDiffPoints);
            }

            return oDict.ToPDFString();
        }

        #endregion

        #region Properties

        public Document Document
        {
            get
            {
                return m_oDoc;
            }
        }

        public Page Page
        {
            get
            {
                return m_oPage;
            }
            set
            {
                m_oPage = value;
            }
        }

        /// <summary>
        /// The setter changes only this reference. The parent's kid list and the stored Parent
        /// entry change only through AddKid, DeleteKid and Rebuild.
        /// </summary>
        public Space Parent
        {
            get
            {
                return m_oParent;
            }
            internal set
            {
                m_oParent = value;
            }
        }

        public String Title
        {
            get
            {
                return m_sTitle;
            }
            set
            {
                m_sTitle = value;
            }
        }

        public BBColor Color
        {
            get
            {
                return m_oColor;
            }
            set
            {
                m_oColor = value;
            }
        }

        /// <summary>
        /// The actual opacity value is stored as a floating point number between 0.0 and 1.0.
        /// </summary>
        public Single Opacity
        {
            get
            {
                return m_fOpacity;
            }
            set
            {
                m_fOpacity = value;
            }
        }

        /// <summary>
        /// Recomputed only by CachePath. Changing the points inside Path without calling CachePath
        /// leaves it stale.
        /// </summary>
        public Boolean IsRectangle
        {
            get
            {
                return m_bIsRectangle;
            }
        }

        /// <summary>
        /// The cross-reference index of the dictionary, or null when it has no cross-reference
        /// entry.
        /// </summary>
        public int? ID
        {
            get
            {
                return this.PDFXRefPtr?.Index;
            }
        }

        public String FullTitle
        {
            get
            {
                return GetFullTitle(false);
            }
        }

        public override string ToString()
        {
            return GetFullTitle(true);
        }

        /// <summary>
        /// Walks from this space up through each parent, putting each ancestor's title in front
        /// with a dash. For example, grandparent "A", parent "B" and this "C" give "A-B-C". The
        /// page prefix turns the zero-based Page.Index into a one-based number, so index 2 gives
        /// the resource page label, " 3 : " and then the titles.
        /// </summary>
        public String GetFullTitle(bool pPrependPage)
        {
            String sTitle = String.Empty;

            Space oParent = this;
            while (oParent != null)
            {
                sTitle = String.IsNullOrEmpty(sTitle) ? Title : oParent.Title + "-" + sTitle;
                oParent = oParent.Parent;
            }
            
            if(pPrependPage)
            {
                sTitle = Resources.StrPage + " " + (Page.Index + 1) + " : " + sTitle;
            }

            return sTitle;
        }

        /// <summary>
        /// Depth-first pre-order list: this space first, then each kid's subtree in kid order. It
        /// is rebuilt on every read.
        /// </summary>
        public List<Space> AllSpaces
        {
            get
            {
                List<Space> lstSpaces = new List<Space>() { this };
                foreach (Space oSpace in this)
                {
                    lstSpaces.AddRange(oSpace.AllSpaces);
                }

                return lstSpaces;
            }
        }

        /// <summary>
        /// The getter returns the live list. Changing its points in place needs a CachePath call
        /// afterwards, as OffsetPath does; the setter calls it itself.
        /// </summary>
        public List<PolyPointItem> Path
        {
            get
            {
                return m_oPath;
            }
            set
            {
                m_oPath = value;
                CachePath();
            }
        }

        public Boolean HasBeenEdited
        {
            get
            {
                return m_bHasBeenEdited;
            }
            set
            {
                m_bHasBeenEdited = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Moves each point with PolyPointItem.Offset in place and then refreshes the cached boxes
        /// and hit tester. A null path returns with nothing changed.
        /// </summary>
        public void OffsetPath(Single pOffsetX, Single pOffsetY)
        {
            if (m_oPath == null)
            {
                return;
            }

            foreach (PolyPointItem p in m_oPath)
            {
                p.Offset(pOffsetX, pOffsetY);
            }

            CachePath();
        }

        /// <summary>
        /// Returns a bounding box of not including control points.
        /// </summary>
        public BBRectangleF BBox
        {
            get
            {
                return m_oBBox;
            }
        }

        /// <summary>
        /// Returns a bounding box of including control points.
        /// </summary>
        public BBRectangleF BBoxWithControlPoints
        {
            get
            {
                return m_oBBoxWithControlPoints;
            }
        }

        /// <summary>
        /// Draw reads this: when pDrawSelected is false, a selected space and all of its kids are
        /// skipped.
        /// </summary>
        public Boolean Selected
        {
            get;
            set;
        }

        /// <summary>
        /// The box is grown by 0.0015 on each side so points on an edge are not lost to float
        /// rounding. A rectangle needs only the box test. Any other shape also has to pass
        /// GraphicUtil.Contains against the real outline.
        /// </summary>
        public Boolean Contains(BBPointF pPoint)
        {
            BBRectangleF rFudgeBounds = m_oBBox;
            rFudgeBounds.Inflate(0.0015f,0.0015f);
            
            if (rFudgeBounds.Contains(pPoint))
            {
                if (m_bIsRectangle)
                {
                    return true;
                }
                
                if (GraphicUtil.Contains(m_oPath, pPoint))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A point is selectable when it is inside the shape or near its outline. Steps, cheapest
        /// first: reject if outside the control-point box grown by the selection radius; accept if
        /// Contains holds; otherwise test against a stroked outline. For example, scale 8 is capped
        /// to 5, giving a radius of CONTROL_POINT_SELECTION_RADIUS / 5, while scale 2 gives radius
        /// / 2.
        /// </summary>
        public Boolean InSelectionRegion(BBPointF pPoint, Single pScale)
        {
            // Cap the selection scale at 5.0f. Any greater and we lose the ability to select second order
            // spaces due to the control points overlapping on those spaces.
            Single selectionScale = Math.Min(pScale, 5.0f);
            
            // The selection radius gets into unnecessarily small regions when zooming in past a few x.
            Single desiredRadius = ControlPoint.CONTROL_POINT_SELECTION_RADIUS * (1.0f / selectionScale);

            BBRectangleF rFudgeBounds = m_oBBoxWithControlPoints;
            rFudgeBounds.Inflate(desiredRadius, desiredRadius);
            
            if (!rFudgeBounds.Contains(pPoint))
            {
                return false;
            }

            if (Contains(pPoint))
            {
                return true;
            }

            // Check if our HitTester is a valid representation of this space...
            if (m_oHitTester == null || !BBMath.Equals(pScale, m_fCachedHitTesterScale))
            {
                m_fCachedHitTesterScale = pScale;

                if (m_oHitTester != null)
                {
                    m_oHitTester.Dispose();
                    m_oHitTester = null;
                }

                m_oHitTester = WinHitTestFactory.CreateEmpty();
                
                // Flattened as a closed outline. In the loop below, the modulo pairs the last
                // point with the first so the closing edge is stroked too.
                List<BBPointF> tList = GraphicUtil.FlattenCurve(m_oPath, CurveToleranceQuality.NORMAL, true);
                for (int i = 0; i < tList.Count; i++)
                {
                    BBPointF p0 = tList[i];
                    BBPointF p1 = tList[(i + 1) % tList.Count];
                    m_oHitTester.UnionLine(p0, p1, 0, pScale);
                }                
            }

            if (m_oHitTester.HitTest(pPoint))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tests this space, shifted by the offset, against pSpace where it stands. Two rectangles
        /// are compared as boxes. Any other pairing is checked with the boxes grown by 1 unit, and
        /// if those overlap, with both outlines flattened into polygons.
        /// </summary>
        public Boolean IntersectsWithSpace(Space pSpace, Single pOffsetX, Single pOffsetY)
        {
            if (m_bIsRectangle && pSpace.m_bIsRectangle)
            {
                BBRectangleF rIntersection = m_oBBox;
                rIntersection.Offset(pOffsetX, pOffsetY);

                rIntersection.Intersect(pSpace.m_oBBox);

                // A zero width or height means the boxes only touch along an edge, and that does
                // not count as an intersection.
                if (BBMath.IsZero(rIntersection.Width) || BBMath.IsZero(rIntersection.Height))
                {
                    return false;
                }

                return true;
            }

            BBRectangleF rOutterBounds = m_oBBox;
            rOutterBounds.Offset(pOffsetX, pOffsetY);
            // The grown box only serves to reject early. The polygon test below decides the
            // result.
            rOutterBounds.Inflate(1, 1);

            if (!rOutterBounds.IntersectsWith(pSpace.m_oBBox))
            {
                return false;
            }

            // Current space is a polygon, flatten it into a list of points to use in my Polygon type.
            List<BBPointF> lstPoints = GraphicUtil.FlattenCurve(m_oPath, CurveToleranceQuality.NORMAL, true);
            // The offset is applied to the flattened copy, so m_oPath itself never moves.
            for (int i = 0; i < lstPoints.Count; i++)
            {
                BBPointF oPoint = lstPoints[i];
                lstPoints[i] = new BBPointF(oPoint.X + pOffsetX, oPoint.Y + pOffsetY);
            }
            
            Polygon pTest1 = new Polygon(lstPoints);
            
            // Create a polygon from the 'intersecting with' space..
            Polygon pTest2 = new Polygon(GraphicUtil.FlattenCurve(pSpace.m_oPath, CurveToleranceQuality.NORMAL, true));
            
            // Polygon intersection test.
            if (pTest2.IntersectsWith(pTest1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if this space completely surrounds the 'encompassed' space using
        /// the provided offset.
        /// </summary>
        public Boolean EnclosesSpace(Space pSpace, Single pOffsetX, Single pOffsetY)
        {
            return InsideOfSpace(pSpace, this, -pOffsetX, -pOffsetY);
        }

        /// <summary>
        /// Returns true if this space is contained inside of the 'encompassing' space using the provided offset.
        /// </summary>
        public Boolean InsideOfSpace(Space pSpace, Single pOffsetX, Single pOffsetY)
        {
            return InsideOfSpace(this, pSpace, pOffsetX, pOffsetY);
        }

        /// <summary>
        /// The offset moves the first argument only. The result says whether that shifted first
        /// shape lies within the second. The parameter names are reversed compared with that
        /// reading.
        /// </summary>
        private static Boolean InsideOfSpace(Space pOuter, Space pInner, Single pOuterOffsetX, Single pOuterOffsetY)
        {
            if (pOuter.IsRectangle && pInner.IsRectangle)
            {
                // The bounding rectangle is a rect, so we can optimize this further..
                BBRectangleF rTest = pOuter.BBox;
                rTest.Offset(pOuterOffsetX, pOuterOffsetY);
                rTest.Intersect(pInner.BBox);

                // Enlarge by the offset and see if the size matches the outerSpace size.
                rTest.Offset(-pOuterOffsetX, -pOuterOffsetY);
                if (GraphicUtil.ComparePoints(pOuter.BBox.Location, rTest.Location))
                {
                    if (GraphicUtil.CompareSize(pOuter.BBox.Size, rTest.Size))
                    {
                        return true;
                    }
                }

                return false;
            }

            // See if the bounding boxes even intersect..
            BBRectangleF rOutterBounds = pOuter.BBox;
            rOutterBounds.Offset(pOuterOffsetX, pOuterOffsetY);

            // Disjoint boxes cannot contain one another, so the outline comparison is skipped.
            if (!rOutterBounds.IntersectsWith(pInner.BBox))
            {
                return false;
            }
            
            return GraphicUtil.Contains(pOuter.Path, pInner.Path, pOuterOffsetX, pOuterOffsetY);
        }

        #endregion

        #region IEnumerable

        /// <summary>
        /// Number of direct kids only; AllSpaces covers the whole subtree.
        /// </summary>
        public int Count
        {
            get
            {
                return m_oKids.Count;
            }
        }

        /// <summary>
        /// Indexes the direct kids with List bounds checking, so a bad index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Space this[Int32 pIndex]
        {
            get
            {
                return m_oKids[pIndex];
            }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Taken from the dictionary. It is null until the dictionary has a cross-reference entry,
        /// and then ID is null too.
        /// </summary>
        public PDFXRefPtr PDFXRefPtr
        {
            get
            {
                return m_oDict.PDFXRefPtr;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Must run after any change to the points. For a rectangle, one box over the anchors
        /// serves for both boxes. Otherwise m_oBBox comes from the flattened curve, the shape
        /// actually drawn, and the control box is a running min/max over every anchor and control
        /// point.
        /// </summary>
        public void CachePath()
        {
            m_bIsRectangle = GraphicUtil.IsRectangle(m_oPath);
            
            if (m_bIsRectangle)
            {
                m_oBBox = GraphicUtil.FindBoundingBoxPoints(m_oPath);
                m_oBBoxWithControlPoints = m_oBBox;
            }
            else
            {
                List<BBPointF> lstPoints = GraphicUtil.FlattenCurve(m_oPath, CurveToleranceQuality.NORMAL, true);
                m_oBBox = GraphicUtil.FindBoundingBoxPoints(lstPoints);

                // The sentinels make the first point set both minimum and maximum. With no points
                // they stay put, giving a box at float.MaxValue with a negative width and height
                // that overflows to negative infinity.
                Single minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;

                foreach (PolyPointItem ppItem in m_oPath)
                {
                    ProcessFindBounding(ppItem.Point, ref minX, ref minY, ref maxX, ref maxY);

                    if (ppItem.HasControlPointPrev)
                    {
                        ProcessFindBounding(ppItem.ControlPointPrev, ref minX, ref minY, ref maxX, ref maxY);
                    }

                    if (ppItem.HasControlPointNext)
                    {
                        ProcessFindBounding(ppItem.ControlPointNext, ref minX, ref minY, ref maxX, ref maxY);
                    }
                }

                m_oBBoxWithControlPoints = new BBRectangleF(minX, minY, maxX - minX, maxY - minY);
            }

            // The hit tester was built from the old outline. Disposing it and zeroing the scale
            // forces InSelectionRegion to build a new one.
            if (m_oHitTester != null)
            {
                m_oHitTester.Dispose();
                m_oHitTester = null;
            }

            m_fCachedHitTesterScale = 0;
        }

        /// <summary>
        /// The four checks are independent rather than else-if, so a single point can update both
        /// the minimum and the maximum on an axis.
        /// </summary>
        private void ProcessFindBounding(BBPointF pPoint, ref Single pMinX, ref Single pMinY, ref Single pMaxX, ref Single pMaxY)
        {
            if (pPoint.X < pMinX)
            {
                pMinX = pPoint.X;
            }

            if (pPoint.Y < pMinY)
            {
                pMinY = pPoint.Y;
            }

            if (pPoint.X > pMaxX)
            {
                pMaxX = pPoint.X;
            }

            if (pPoint.Y > pMaxY)
            {
                pMaxY = pPoint.Y;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each entry goes through GetXRefItem before its type is checked. A missing or wrongly
        /// typed entry falls back: an empty title, no kids, an empty path, blue, and an opacity of
        /// 0.1.
        /// </summary>
        private void Parse()
        {
            PDFString oStringTitle = m_oDoc.GetXRefItem(m_oDict[KEY_TITLE]) as PDFString;
            m_sTitle = oStringTitle != null ? new PDFTextString(oStringTitle).Value : String.Empty;

            m_oKids = new List<Space>();

            PDFArray oArrayKids = m_oDoc.GetXRefItem(m_oDict[KEY_KIDS]) as PDFArray;
            if (oArrayKids != null)
            {
                foreach (PDFObject oKid in oArrayKids)
                {
                    PDFDictionary oDict = m_oDoc.GetXRefItem(oKid) as PDFDictionary;

                    // Kid entries that are not dictionaries are skipped. So are entries naming
                    // this space or an ancestor, so a cyclic Kids array cannot recurse forever.
                    if (oDict != null && !IsSelfOrAncestor(oDict))
                    {
                        Space oSpace = new Space(m_oDoc, m_oPage, oDict, this);
                        m_oKids.Add(oSpace);
                    }
                }
            }

            // We want our bounding rectangle to not have been initialized.
            m_oBBox = BBRectangle.Empty;

            PDFArray oPathArr = m_oDoc.GetXRefItem(m_oDict[KEY_PATH]) as PDFArray;
            m_oPath = DecodePath(m_oDoc, oPathArr);

            PDFArray oColour = m_oDoc.GetXRefItem(m_oDict[KEY_COLOR]) as PDFArray;
            // Only the first three elements are read. Each is scaled from 0–1 to 0–255, and
            // Convert.ToInt32 rounds halves to even, so 0.5 × 255 = 127.5 becomes 128. Values
            // outside 0–1 are passed to FromArgb without clamping.
            if (oColour != null && oColour.Length >= 3 &&
                oColour[0] is PDFNumber && oColour[1] is PDFNumber && oColour[2] is PDFNumber)
            {
                m_oColor = BBColor.FromArgb(
                    Convert.ToInt32(((PDFNumber)oColour[0]).ValueFloat * 255),
                    Convert.ToInt32(((PDFNumber)oColour[1]).ValueFloat * 255),
                    Convert.ToInt32(((PDFNumber)oColour[2]).ValueFloat * 255)
                );
            }
            else
            {
                m_oColor = BBColor.Blue;
            }

            PDFNumber oOpacity = m_oDoc.GetXRefItem(m_oDict[KEY_OPACITY]) as PDFNumber;
            m_fOpacity = (oOpacity != null) ? oOpacity.ValueFloat : 0.1f; // The default opacity is roughly 10%.

            CachePath();
        }

        /// <summary>
        /// Walks from this space through each parent. A dictionary matches if it is the same object
        /// or has the same cross-reference index, so a copy pointing at the same PDF object is
        /// caught as well.
        /// </summary>
        private Boolean IsSelfOrAncestor(PDFDictionary pDict)
        {
            for (Space oSpace = this; oSpace != null; oSpace = oSpace.m_oParent)
            {
                if (ReferenceEquals(oSpace.m_oDict, pDict))
                {
                    return true;
                }

                if (oSpace.PDFXRefPtr != null && pDict.PDFXRefPtr != null && oSpace.PDFXRefPtr.Index == pDict.PDFXRefPtr.Index)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true for an empty array. DecodePath then drops that entry because its length is
        /// neither 2 nor 6.
        /// </summary>
        private static Boolean AllNumbers(PDFArray pArr)
        {
            for (Int32 i = 0; i < pArr.Length; i++)
            {
                if (!(pArr[i] is PDFNumber))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Writes every in-memory field back into the dictionary after marking its root object as
        /// edited. Kids and Parent are stored as cross-reference pointers, so those objects need
        /// PDFXRefPtr values by now. A path of fewer than two points removes Path. Colour is
        /// divided by 255, so R = 51 is stored as 0.2.
        /// </summary>
        public void Rebuild()
        {
            m_oDoc.Edit(m_oDict.PDFXRefPtrRoot);

            m_oDict[KEY_TYPE] = new PDFName(KEY_SPACE, false);
            if (String.IsNullOrEmpty(m_sTitle))
            {
                m_oDict.Remove(KEY_TITLE);
            }
            else
            {
                m_oDict[KEY_TITLE] = (new PDFTextString(m_sTitle)).Encode();
            }

            if (m_oKids.Count > 0)
            {
                PDFArray oKidsArr = new PDFArray();
                foreach (Space oKid in m_oKids)
                {
                    oKidsArr.Add(oKid.PDFXRefPtr);
                }

                m_oDict[KEY_KIDS] = oKidsArr;
            }
            else
            {
                m_oDict.Remove(KEY_KIDS);
            }

            if (m_oParent != null)
            {
                m_oDict[KEY_PARENT] = m_oParent.PDFXRefPtr;
            }
            else
            {
                m_oDict.Remove(KEY_PARENT);
            }

            PDFArray oPathArr = EncodePath(m_oPath);
            if (oPathArr != null)
            {
                m_oDict[KEY_PATH] = oPathArr;
            }
            else
            {
                m_oDict.Remove(KEY_PATH);
            }

            PDFArray oArrayColor = new PDFArray();
            oArrayColor.Add(new PDFNumberFloat(m_oColor.R / 255f));
            oArrayColor.Add(new PDFNumberFloat(m_oColor.G / 255f));
            oArrayColor.Add(new PDFNumberFloat(m_oColor.B / 255f));

            m_oDict[KEY_COLOR] = oArrayColor;
            m_oDict[KEY_OPACITY] = new PDFNumberFloat(m_fOpacity);

            m_oHitTester = null;

            // The first Rebuild of a new space raises "added" and flips the flag. Every later one
            // raises "edited".
            if (m_bAdded)
            {
                m_oDoc.Documents.DoSpaceEdited(this);
            }
            else
            {
                m_bAdded = true;
                m_oDoc.Documents.DoSpaceAdded(this);
            }
        }

        /// <summary>
        /// Adds an empty child with the default colour and opacity and no path, then rebuilds this
        /// space so Kids lists it. The child is not rebuilt here: its dictionary stays empty and no
        /// "added" notification fires until its own Rebuild runs.
        /// </summary>
        public Space AddSpace()
        {
            m_oDoc.Edit(PDFXRefPtr);
            Space oSpace = new Space(m_oDoc, m_oPage, this);
            m_oKids.Add(oSpace);

            Rebuild();

            return oSpace;
        }

        /// <summary>
        /// Removes the kid from the list and rebuilds this space so Kids drops its reference. A
        /// space that is not a kid leaves the list unchanged but still triggers a rebuild.
        /// </summary>
        internal void DeleteKid(Space pSpace, Boolean pRebuild = true)
        {
            m_oDoc.Edit(PDFXRefPtr);
            m_oKids.Remove(pSpace);

            Rebuild();
        }

        /// <summary>
        /// The kid's Parent is not changed here. Set it through the internal Parent setter so the
        /// kid's own Rebuild writes the right Parent entry.
        /// </summary>
        internal void AddKid(Space pSpace)
        {
            m_oDoc.Edit(PDFXRefPtr);
            m_oKids.Add(pSpace);

            Rebuild();
        }

        #endregion

        /// <summary>
        /// Yields the kids through List enumeration. Adding or removing kids while enumerating
        /// throws InvalidOperationException, so DeleteKid or AddKid must not run inside such a loop
        /// over the same space.
        /// </summary>
        public IEnumerator<Space> GetEnumerator()
        {
            foreach (Space oSpace in m_oKids)
            {
                yield return oSpace;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (Space oSpace in m_oKids)
            {
                yield return oSpace;
            }
        }

        #region Deletion

        /// <summary>
        /// Detaches first, from the page for a top-level space or from its parent otherwise, so the
        /// parent's Rebuild stops referencing this object before Drop deletes it.
        /// </summary>
        internal void DeleteInternal(Boolean pDrop)
        {
            if (m_oParent == null)
            {
                m_oPage.DeleteSpaceInternal(this);
            }
            else
            {
                m_oParent.DeleteKid(this);
            }

            if (pDrop)
            {
                Drop();
            }
        }

        /// <summary>
        /// Deletes this object, then each kid's subtree. This space's "deleted" notification fires
        /// only after all its descendants have raised theirs.
        /// </summary>
        private void Drop()
        {
            m_oDoc.Delete(PDFXRefPtr);
            foreach (Space oSpace in m_oKids)
            {
                oSpace.Drop();
            }

            m_oPage.Document.Documents.DoSpaceDeleted(this);
        }

        #endregion

        #region Encoding and Decoding

        /// <summary>
        /// Output format: the first entry is [x y]. Each later point adds [x y] for a straight
        /// segment, or [c1x c1y c2x c2y x y] when either end has a control point. A curved closing
        /// segment back to the first point is appended as a last 6-number entry; a straight one is
        /// not written. Fewer than two points returns null.
        /// </summary>
        internal static PDFArray EncodePath(List<PolyPointItem> pPath)
        {
            if (pPath.Count > 1)
            {
                PDFArray oPathArr = new PDFArray();

                PolyPointItem oFirst = pPath[0];
                PolyPointItem previous = oFirst;
                oPathArr.Add(new PDFArray(new PDFObject[] {
                    new PDFNumberFloat(oFirst.Point.X),
                    new PDFNumberFloat(oFirst.Point.Y)
                }));

                for (Int32 i = 1; i < pPath.Count; i++)
                {
                    PolyPointItem oPPI = pPath[i];

                    // When only one side has a control point, the other side's ControlPointNext or
                    // ControlPointPrev property is still written as it stands.
                    if (previous.HasControlPointNext || oPPI.HasControlPointPrev)
                    {
                        BBPointF c1 = previous.ControlPointNext;
                        BBPointF c2 = oPPI.ControlPointPrev;
                        PDFArray oArr = new PDFArray();

                        oArr.Add(c1.X);
                        oArr.Add(c1.Y);
                        oArr.Add(c2.X);
                        oArr.Add(c2.Y);
                        oArr.Add(oPPI.Point.X);
                        oArr.Add(oPPI.Point.Y);

                        oPathArr.Add(oArr);
                    }
                    else
                    {
                        oPathArr.Add(new PDFArray(new PDFObject[] {
                            new PDFNumberFloat(oPPI.Point.X),
                            new PDFNumberFloat(oPPI.Point.Y)
                        }));
                    }

                    previous = oPPI;
                    if (i == pPath.Count - 1)
                    {
                        // Need to do this for both the first and last points in case the last point curves
                        // back to the initial point.
                        if (oPPI.HasControlPointNext || oFirst.HasControlPointPrev)
                        {
                            BBPointF c1 = oPPI.ControlPointNext;
                            BBPointF c2 = oFirst.ControlPointPrev;
                            PDFArray oArr = new PDFArray();

                            oArr.Add(c1.X);
                            oArr.Add(c1.Y);
                            oArr.Add(c2.X);
                            oArr.Add(c2.Y);
                            oArr.Add(oFirst.Point.X);
                            oArr.Add(oFirst.Point.Y);

                            oPathArr.Add(oArr);
                        }
                    }
                }

                return oPathArr;
            }

            return null;
        }

        /// <summary>
        /// Reverse of EncodePath. Fewer than two entries, or a first entry that is not at least two
        /// numbers, yields an empty list. Later entries that are not arrays of numbers, or not 2 or
        /// 6 long, are skipped. A 6-number entry sets the next control point of the previous point
        /// and the previous control point of the new one.
        /// </summary>
        internal static List<PolyPointItem> DecodePath(Document pDoc, PDFArray pArray)
        {
            List<PolyPointItem> lstDecoded = new List<PolyPointItem>();

            if (pArray != null && pArray.Length > 1)
            {
                // There is no reason for there to be fewer than 2 points.

                PDFArray oArr = pDoc.GetXRefItem(pArray[0]) as PDFArray;
                if (oArr == null || oArr.Length < 2 || !(oArr[0] is PDFNumber) || !(oArr[1] is PDFNumber))
                {
                    return lstDecoded;
                }

                PolyPointItem oFirst = new PolyPointItem(((PDFNumber)oArr[0]).ValueFloat, ((PDFNumber)oArr[1]).ValueFloat);
                PolyPointItem previous = oFirst;
                lstDecoded.Add(oFirst);

                for (Int32 i = 1; i < pArray.Length; i++)
                {
                    oArr = pDoc.GetXRefItem(pArray[i]) as PDFArray;
                    if (oArr == null || !AllNumbers(oArr))
                    {
                        continue;
                    }

                    switch (oArr.Length)
                    {
                        case 2:
                            {
                                PolyPointItem oPPI = new PolyPointItem(((PDFNumber)oArr[0]).ValueFloat, ((PDFNumber)oArr[1]).ValueFloat);

                                // The final point is redundant.
                                if (i == pArray.Length - 1 && GraphicUtil.ComparePoints(oPPI.Point, oFirst.Point))
                                {
                                    continue;
                                }

                                previous = oPPI;
                                lstDecoded.Add(oPPI);

                                break;
                            }
                        case 6:
                            {
                                BBPointF c1 = new BBPointF(((PDFNumber)oArr[0]).ValueFloat, ((PDFNumber)oArr[1]).ValueFloat);
                                BBPointF c2 = new BBPointF(((PDFNumber)oArr[2]).ValueFloat, ((PDFNumber)oArr[3]).ValueFloat);
                                PolyPointItem oPPI = new PolyPointItem(((PDFNumber)oArr[4]).ValueFloat, ((PDFNumber)oArr[5]).ValueFloat);

                                // A curved final entry that ends on the first point is
                                // EncodePath's closing segment. Its control points go to the last
                                // decoded point and the first point instead of adding a duplicate
                                // point.
                                if (i == pArray.Length - 1 && GraphicUtil.ComparePoints(oPPI.Point, oFirst.Point))
                                {
                                    // Don't re-add the last point, just wrap instead.
                                    previous.ControlPointNext = c1;
                                    oFirst.ControlPointPrev = c2;
                                }
                                else
                                {
                                    previous.ControlPointNext = c1;
                                    oPPI.ControlPointPrev = c2;
                                    previous = oPPI;

                                    lstDecoded.Add(oPPI);
                                }

                                break;
                            }
                    }
                }
            }

            return lstDecoded;
        }

        #endregion

        #region Space Validation

        /// <summary>
        /// Checks a point already placed in pPoints by validating the open three-point run of
        /// previous, new and next, with wrap-around at the ends. For example, with 5 points and
        /// index 4 the run is points 3, 4 and 0. An empty list throws.
        /// </summary>
        public Boolean ValidateNewPoint(List<PolyPointItem> pPoints, Int32 pNewPointIndex)
        {
            // Create my new path to determine whether or not my new point would cause the space to self touch.
            PolyPointItem oPrevPoint = null, oNextPoint = null;

            // Get my newSpace and whether the ValidateNewPoint index is valid.
            PolyPointItem oNewPoint = pPoints[pNewPointIndex];
            
            if(pNewPointIndex == 0)
            {
                oPrevPoint = pPoints[pPoints.Count - 1];
            }
            else
            {
                oPrevPoint = pPoints[pNewPointIndex - 1];
            }
            
            if(pNewPointIndex == pPoints.Count - 1)
            {
                oNextPoint = pPoints[0];
            }
            else
            {
                oNextPoint = pPoints[pNewPointIndex + 1];
            }

            // Verify that the three points (prev, new, next) don't self-cross.
            return ValidateNewPath(new List<PolyPointItem>() { oPrevPoint, oNewPoint, oNextPoint }, false);
        }

        /// <summary>
        /// Returns true only when the path does not cross itself or any neighbouring outline. Fewer
        /// than two points are rejected. So are two plain anchors, because flattening adds nothing
        /// to check for them; with control points the curve may bend and is checked like any longer
        /// path.
        /// </summary>
        public Boolean ValidateNewPath(List<PolyPointItem> pNewPath, Boolean pEncloseNewPath = true)
        {
            // Need to ensure that this new path does not self-cross.
            int iLeng = pNewPath.Count;
            switch (iLeng)
            {
                case 0:
                case 1:
                    return false; // not possible

                case 2:
                    // if there are no control points and count==2 then in a place where an intersection could occur.
                    //: Go through to bezier path check to see if it cares.
                    Boolean bAllAnchors = true;
                    foreach (PolyPointItem ppi in pNewPath)
                    {
                        if (ppi.HasControlPoints)
                        {
                            bAllAnchors = false;
                            break;
                        }
                    }

                    if (bAllAnchors)
                    {
                        return false; // the line can not cross itself, regardless of where the lines are located
                    }

                    break;
            }

            // pEncloseNewPath decides whether the flattened list gets its closing edge.
            // ValidateNewPoint passes false so only its two new edges are tested.
            List<BBPointF> lstFlatNewPath = GraphicUtil.FlattenCurve(pNewPath, CurveToleranceQuality.NORMAL, pEncloseNewPath);
            if (CheckInternalCrossing(lstFlatNewPath))
            {
                return false;
            }

            // Check to see if the newPath, or anyone inside my space objects, touch the new space.
            List<List<BBPointF>> lstOfLstPoints = new List<List<BBPointF>>();
            
            // A top-level space is checked against every other space in Page.Spaces. A nested one
            // is checked against its parent's outline and its siblings. In both cases its own kids
            // are added below.
            if (Parent == null)
            {
                // Need to find all my near space points..
                foreach (Space oSpace in this.Page.Spaces)
                {
                    // don't test yourself...
                    if (oSpace != this)
                    {
                        lstOfLstPoints.Add(GraphicUtil.FlattenCurve(oSpace.Path, CurveToleranceQuality.NORMAL));
                    }
                }
            }
            else
            {
                lstOfLstPoints.Add(GraphicUtil.FlattenCurve(Parent.Path, CurveToleranceQuality.NORMAL));
                foreach (Space oSpace in Parent)
                {
                    // don't test yourself..
                    if (oSpace != this)
                    {
                        lstOfLstPoints.Add(GraphicUtil.FlattenCurve(oSpace.Path, CurveToleranceQuality.NORMAL));
                    }
                }
            }

            // Also check my kids for intersections
            foreach (Space oSpace in this)
            {
                lstOfLstPoints.Add(GraphicUtil.FlattenCurve(oSpace.Path, CurveToleranceQuality.NORMAL));
            }

            for (Int32 i = 0; i < lstOfLstPoints.Count; i++)
            {
                if (CheckMultipleCrossing(lstFlatNewPath, lstOfLstPoints[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Tests every pair of edges, with the modulo joining the last point to the first.
        /// Neighbouring edges share a vertex, so a crossing exactly at an end of edge a is ignored;
        /// any other crossing counts. The cost grows with the square of the point count.
        /// </summary>
        private static Boolean CheckInternalCrossing(List<BBPointF> pPoints)
        {
            BBPointF oIntersection;
            Int32 iCount = pPoints.Count;
            for (Int32 a = 0; a < iCount; a++)
            {
                for (Int32 b = a + 1; b < iCount; b++)
                {
                    if (GraphicUtil.LinesCross(pPoints[a], pPoints[(a + 1) % iCount], pPoints[b], pPoints[(b + 1) % iCount], out oIntersection))
                    {
                        if (oIntersection != pPoints[a] && oIntersection != pPoints[(a + 1) % iCount])
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks to see if the line segments on one shape cross the line segments on another.
        /// </summary>
        private static Boolean CheckMultipleCrossing(List<BBPointF> pPoints1, List<BBPointF> pPoints2)
        {
            for (Int32 i = 0; i < pPoints1.Count; i++)
            {
                for (Int32 j = 0; j < pPoints2.Count; j++)
                {
                    BBPointF L1P1 = pPoints1[i];
                    BBPointF L1P2 = pPoints1[(i + 1) % pPoints1.Count];

                    BBPointF L2P1 = pPoints2[j];
                    BBPointF L2P2 = pPoints2[(j + 1) % pPoints2.Count];

                    BBPointF oIntersection;
                    if (GraphicUtil.LinesCross(L1P1, L1P2, L2P1, L2P2, out oIntersection))
                    {
                        if (!GraphicUtil.ComparePoints(oIntersection, L1P1) && !GraphicUtil.ComparePoints(oIntersection, L1P2) &&
                            !GraphicUtil.ComparePoints(oIntersection, L2P1) && !GraphicUtil.ComparePoints(oIntersection, L2P2))
                        {
                            if (!GraphicUtil.IsColiniear(L1P1, L1P2, L2P1, L2P2))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Builds a graphics path of cubic segments or lines. When only one end of a segment has a
        /// control point, the other end's anchor stands in for the missing control. The closing
        /// segment is added only when one of its ends is curved. Fewer than two points give an
        /// empty path.
        /// </summary>
        private static DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath SpaceToPath(APDFGraphics g, List<PolyPointItem> pPoints)
        {
            DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath oPath = g.CreateGraphicsPath();

            if (pPoints.Count > 1)
            {
                PolyPointItem oPrevPoint = pPoints[0];
                for (Int32 i = 1; i < pPoints.Count; i++)
                {
                    PolyPointItem oPPI = pPoints[i];
                    if (oPrevPoint.HasControlPointNext && oPPI.HasControlPointPrev)
                    {
                        oPath.AddBezier(oPrevPoint.Point, oPrevPoint.ControlPointNext, oPPI.ControlPointPrev, oPPI.Point);
                    }
                    else if (!oPrevPoint.HasControlPointNext && oPPI.HasControlPointPrev)
                    {
                        oPath.AddBezier(oPrevPoint.Point, oPrevPoint.Point, oPPI.ControlPointPrev, oPPI.Point);
                    }
                    else if (oPrevPoint.HasControlPointNext && !oPPI.HasControlPointPrev)
                    {
                        oPath.AddBezier(oPrevPoint.Point, oPrevPoint.ControlPointNext, oPPI.Point, oPPI.Point);
                    }
                    else
                    {
                        oPath.AddLine(oPrevPoint.Point, oPPI.Point);
                    }

                    oPrevPoint = oPPI;
                }
                
                // last one needs to bridge to the start
                PolyPointItem oStartPoint = pPoints[0];
                if (oStartPoint.HasControlPointPrev)
                {
                    if (oPrevPoint.HasControlPointNext)
                    {
                        oPath.AddBezier(oPrevPoint.Point, oPrevPoint.ControlPointNext, oStartPoint.ControlPointPrev, oStartPoint.Point);
                    }
                    else
                    {
                        oPath.AddBezier(oPrevPoint.Point, oPrevPoint.Point, oStartPoint.ControlPointPrev, oStartPoint.Point);
                    }
                }
                else if (oPrevPoint.HasControlPointNext)
                {
                    oPath.AddBezier(oPrevPoint.Point, oPrevPoint.ControlPointNext, oStartPoint.Point, oStartPoint.Point);
                }
            }

            return oPath;
        }

        /// <summary>
        /// Fills the outline with Color at the space's opacity, then draws each kid inside the same
        /// graphics-state pair, each with its own nested pair. An empty path returns before the
        /// kids, so kids of an empty parent are not drawn.
        /// </summary>
        public Boolean Draw(APDFGraphics g, BBRectangleF pRectangle, Single pScale, Single pBaseScale, Boolean pDrawSelected = true)
        {
            if (!pDrawSelected && Selected)
            {
                return true;
            }

            if (Path.Count == 0)
            {
                return true;
            }

            Boolean bVisible = true;
            try
            {
                g.InitializeGS(pScale);
                DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath oPath = SpaceToPath(g, Path);

                // Update our drawing color and opacity.
                g.SetTransparencyState(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal, 255, (Byte)(Opacity * 255));
                g.DoTransparencyChange();

                // Fill the path.
                g.FillColor = m_oColor;
                g.FillPath(oPath);

                oPath.Dispose();

                foreach (Space oKid in m_oKids)
                {
                    bVisible |= oKid.Draw(g, pRectangle, pScale, pBaseScale, pDrawSelected);
                }
            }
            finally
            {
                // Runs even when drawing throws, so the full-alpha reset and the FinalizeGS
                // matching InitializeGS always happen.
                g.SetTransparencyState(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal, 255, 255);
                g.FinalizeGS();
            }

            return bVisible;
        }
        
        #region Find All Helpers

        /// <summary>
        /// Finds the first descendant, depth-first in kid order, whose BBox equals rect exactly.
        /// This space itself is never returned, and a subtree is skipped when its box does not
        /// contain rect.
        /// </summary>
        public Space FindSpace(BBRectangleF rect)
        {
            if (!this.BBox.Contains(rect))
            {
                return null;
            }

            foreach (Space space in this)
            {
                if (space.BBox == rect)
                {
                    return space;
                }

                Space childSpace = space.FindSpace(rect);
                if (childSpace != null)
                {
                    return childSpace;
                }
            }

            return null;
        }
        #endregion
    }
}
