/*
 * Holds one path-painting or clipping command together with its geometry, and rewrites it so that
 * redacted areas are no longer painted. Redact compares the path's bounding box with the redaction
 * areas and with the current clip rectangle. A fully covered path is dropped, or, for a clip
 * operator, replaced with a tiny clip path by CreateClipPath. A partly covered path is cut with
 * Polygon.Clip or Polyline.Clip. CreateClipPathCmd splits fill-and-stroke operators into this item
 * as the fill and a new stroke item, wrapped in a ParseCommandItemInsertCmds that takes this
 * item's slot in the list. ValidateDuplicate then turns the clipped GraphicsPath back into m, l
 * and h subcommands.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.Consts;
using DradeZa.Fonts;
using DradeZa.Util;
using DradeZa.Util.Clipping;


namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    internal class ParseCommandItemPath : ParseCommandItemShape
    {
        /// <summary>
        /// The path's geometry. It is null once the path has been discarded, or when the
        /// constructor found it outside the include region; null makes Redact skip every cutting
        /// step.
        /// </summary>
        private GraphicsPath m_oPath;
        /// <summary>
        /// A copy of the transform, used by every clip call. It is only set when an include region
        /// was given, so items built with a null region keep it null; this includes the stroke
        /// items made in CreateClipPathCmd.
        /// </summary>
        private Matrix m_oCM;

        public GraphicsPath Path
        {
            get {   return m_oPath;}
        }

        #region Start - Constructors for ParseCommandItemPath

        /// <summary>
        /// The bounding box is the path's bounds under pCM. With an include region, the path and a
        /// clone of the transform are kept only if some part of that box is visible in the region;
        /// otherwise m_oPath stays null. With no region, the path is kept but no transform is
        /// stored.
        /// </summary>
        public ParseCommandItemPath(int              pCmd,
                                    GraphicsPath     pPath,
                                    Matrix           pCM,
                                    Region           pIncludeRegion ) :
            base(pCmd, pPath.GetBounds(pCM))
        {
            m_oPath = null;
            if(pIncludeRegion != null)
            {
                if(pIncludeRegion.IsVisible(m_oBBox))
                {
                    m_oPath = pPath;
                    m_oCM = (Matrix) pCM.Clone();
                }
            }
            else
            {
                m_oPath = pPath;
            }
        }

        #endregion  End - Constructors for ParseCommandItemPath

        /// <summary>
        /// True for W and W*, the two clipping operators.
        /// </summary>
        internal Boolean IsClipPath()
        {
            return m_iCmd == 'W' || m_iCmd == PDFOperator.Wstar;
        }

        /// <summary>
        /// Judges from the subcommand count and operators alone, not from the coordinates. One or
        /// two subcommands need an re. Four to six need an m or l followed by lines; five allow a
        /// closing h last, and six require it. Any other count gives false, so a five-segment path
        /// of curves is not a rectangle.
        /// </summary>
        internal Boolean IsRectanglePath()
        {

            switch(m_oSubCmds.Count)
            {
                case 1:
                    return (m_oSubCmds[0].Command == PDFOperator.re);
                case 2:
                    return (m_oSubCmds[0].Command == PDFOperator.re ||
                            m_oSubCmds[1].Command == PDFOperator.re);
                case 4:
                    return (m_oSubCmds[0].Command == 'm' || m_oSubCmds[0].Command == 'l') &&
                                m_oSubCmds[1].Command == 'l' &&
                                m_oSubCmds[2].Command == 'l' &&
                                m_oSubCmds[3].Command == 'l';
                case 5:
                    return (m_oSubCmds[0].Command == 'm' || m_oSubCmds[0].Command == 'l') &&
                                m_oSubCmds[1].Command == 'l' &&
                                m_oSubCmds[2].Command == 'l' &&
                                m_oSubCmds[3].Command == 'l' &&
                                (m_oSubCmds[4].Command == 'l' ||
                                 m_oSubCmds[4].Command == 'h');
                case 6:
                    return (m_oSubCmds[0].Command == 'm' || m_oSubCmds[0].Command == 'l') &&
                                m_oSubCmds[1].Command == 'l' &&
                                m_oSubCmds[2].Command == 'l' &&
                                m_oSubCmds[3].Command == 'l' &&
                                m_oSubCmds[4].Command == 'l' &&
                                m_oSubCmds[5].Command == 'h';
                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs in three stages: redaction areas that wholly cover the box, then the clip
        /// rectangle, then cutting of partly covered paths. The n operator, which ends a path
        /// without painting, is never made droppable here.
        /// </summary>
        internal override void Redact(  List<ParseCommandItem>     pCmdList,
                                        int                         pCmdIndex,
                                        List<RedactItem>            pRedactList,
                                        RectangleF                  pClipRect)
        {
            bool                bIntersects = false;
            bool                bContained  = false;

            // bIntersects only records whether some redaction area overlaps the box; once it is
            // true, later areas are tested only for containment.
            if(pRedactList != null && pRedactList.Count != 0)
            {
                foreach(RedactItem reditem in pRedactList)
                {
                    if(reditem.Contains(m_oBBox))
                    {
                        // A covered path paints nothing visible, so its geometry is discarded.
                        // Clip operators are kept because they change the clip for later painting;
                        // when the area asks for it through ProcessClipDrop, the clip is replaced
                        // with a near-empty one. The n operator is kept because it ends the path
                        // object that a preceding W applies to.
                        m_oPath = null;

                        if(m_iCmd == 'W' || m_iCmd == PDFOperator.Wstar)
                        {
                            if(reditem.ProcessClipDrop)
                            {
                                CreateClipPath(pClipRect);
                            }
                        }
                        else if(m_iCmd != PDFOperator.n)
                        {
                            m_bDroppable = true;
                        }
                        return;
                    }
                    else if(!bIntersects)
                    {
                        bIntersects = reditem.IntersectsWith(m_oBBox);
                    }
                }
            }

            if(!pClipRect.IsEmpty)
            {
                bContained = pClipRect.IntersectsWith(m_oBBox);
                if(!bContained)
                {
                    // Outside the clip rectangle the path cannot show. Here clip operators are
                    // replaced by a near-empty clip unconditionally, unlike in the redaction case
                    // above.
                    m_oPath = null;

                    if(m_iCmd == 'W' || m_iCmd == PDFOperator.Wstar)
                    {
                        CreateClipPath(pClipRect);
                    }
                    else if(m_iCmd != PDFOperator.n)
                    {
                        m_bDroppable = true;
                    }
                    return;
                }
                else if(pClipRect.Contains(m_oBBox))
                {
                    // Wholly inside the clip rectangle, so only a redaction cut can be needed.
                    if(!bIntersects)
                        return;
                    // Clearing bContained skips the clip-rectangle cut below, which could not
                    // change a path that already lies inside the rectangle.
                    bContained = false;
                }
            }

            // Reached only when the box overlaps something without being wholly covered. For
            // example, a box that overlaps one redaction area and lies wholly inside the clip
            // rectangle arrives with bIntersects true and bContained false.
            if(m_oPath != null)
            {
                if(bIntersects)
                {
                    // Each overlapping area is cut in turn. A fill-and-stroke operator is split on
                    // the first overlap, and CreateClipPathCmd sets m_iCmd to the fill operator.
                    // With a second overlapping area, a 'b' has therefore become 'f', and that
                    // area is cut by the fill case below.
                    foreach(RedactItem reditem in pRedactList)
                    {
                        if(reditem.IntersectsWith(m_oBBox))
                        {
                            switch(m_iCmd)
                            {
                                // A path ended with n paints nothing, so it is left untouched and
                                // its subcommands are not rebuilt.
                                case PDFOperator.n:
                                    return;
                                case 'b':
                                    // b closes, fills and strokes, so it becomes f plus the
                                    // closing stroke s; B does not close and becomes F plus S. The
                                    // slot now holds the wrapper, so the list length stays the
                                    // same.
                                    pCmdList[pCmdIndex] = CreateClipPathCmd('f', 's', reditem.PolygonClip);
                                    break;
                                case 'B':
                                    pCmdList[pCmdIndex] = CreateClipPathCmd('F', 'S', reditem.PolygonClip);
                                    break;
                                // Both even-odd fill-and-stroke operators become f* with a closing
                                // stroke s.
                                case PDFOperator.Bstar:
                                case PDFOperator.bstar:
                                    pCmdList[pCmdIndex] = CreateClipPathCmd(PDFOperator.fstar, 's', reditem.PolygonClip);
                                    break;
                                case 'F':
                                case 'W':
                                case 'f':
                                case PDFOperator.Wstar:
                                case PDFOperator.fstar:
                                    // Fill and clip paths keep only the area outside the redaction
                                    // polygon.
                                    m_oPath = Polygon.Clip( m_oPath,
                                                        m_oCM,
                                                        reditem.PolygonClip,
                                                        PolygonClipModeEnu.AMinusB);
                                    break;
                                case 'S':
                                case 's':
                                    // Stroked paths are cut as polylines, so open line segments
                                    // survive as lines instead of being closed into areas.
                                    m_oPath = Polyline.Clip(m_oPath,
                                                        m_oCM,
                                                        reditem.PolygonClip,
                                                        PolylineClipModeEnu.Subtraction);
                                    break;
                            }
                        }
                    }
                }

                // bContained can only be true here when the box crosses the clip rectangle's edge.
                if(bContained && m_oPath != null)
                {
                    switch(m_iCmd)
                    {
                        case PDFOperator.n:
                            return;
                        case 'W':
                        case PDFOperator.Wstar:
                            // A clip path is narrowed to the clip rectangle. A null result drops
                            // the item, while an empty path turns it into a near-empty clip
                            // through CreateClipPath.
                            m_oPath = Polygon.Clip( m_oPath,
                                                m_oCM,
                                                Polygon.FromRectangle(pClipRect),
                                                PolygonClipModeEnu.Intersection);
                            if(m_oPath == null)
                            {
                                m_bDroppable = true;
                                return;
                            }
                            else if(m_oPath.PointCount == 0)
                            {
                                CreateClipPath(pClipRect);
                                return;
                            }
                            break;
                        case 'b':
                            // The command is split into fill and stroke parts, each cut to the
                            // inside of the clip rectangle.
                            pCmdList[pCmdIndex] = CreateClipPathCmd('f', 's', pClipRect);
                            break;
                        case 'B':
                            pCmdList[pCmdIndex] = CreateClipPathCmd('F', 'S', pClipRect);
                            break;
                        case PDFOperator.Bstar:
                        case PDFOperator.bstar:
                            pCmdList[pCmdIndex] = CreateClipPathCmd(PDFOperator.fstar, 's', pClipRect);
                            break;
                        case 'F':
                        case 'f':
                        case PDFOperator.fstar:
                            m_oPath = Polygon.Clip( m_oPath,
                                                m_oCM,
                                                Polygon.FromRectangle(pClipRect),
                                                PolygonClipModeEnu.Intersection);
                            break;
                        case 'S':
                        case 's':
                            m_oPath = Polyline.Clip(    m_oPath,
                                                    m_oCM,
                                                    Polygon.FromRectangle(pClipRect),
                                                    PolylineClipModeEnu.Intersection);
                            break;
                    }
                }

                // Any cut or split has changed m_oPath, so its subcommands are rebuilt; when
                // neither flag is set, the parsed subcommands stay as they are.
                if(bContained || bIntersects )
                {
                    ValidateDuplicate();
                }
            }
        }

        /// <summary>
        /// Splits a fill-and-stroke command at a clip rectangle. The stroke part is the polyline of
        /// a cloned path inside the rectangle, held in a new path item with pStrokeCmd. This item
        /// keeps the polygon area inside the rectangle and takes pFillCmd. The wrapper lists the
        /// fill before the stroke, the order in which the original operator paints. When no stroke
        /// part results, only this item is wrapped.
        /// </summary>
        private ParseCommandItemInsertCmds CreateClipPathCmd(int pFillCmd, int pStrokeCmd, RectangleF pClipRect)
        {
            if(m_oPath != null)
            {
                GraphicsPath strokePath = Polyline.Clip(    m_oPath.Clone() as GraphicsPath,
                                                            m_oCM,
                                                            DradeZa.Util.Clipping.Polygon.FromRectangle(pClipRect),
                                                            DradeZa.Util.Clipping.PolylineClipModeEnu.Intersection);
                if(strokePath != null)
                {
                    // A null include region keeps strokePath without a transform;
                    // ValidateDuplicate builds the new item's m, l and h subcommands from it.
                    ParseCommandItemPath tempStrokeItem = new ParseCommandItemPath(pStrokeCmd,  strokePath,
                                                                                    m_oCM, null);
                    tempStrokeItem.ValidateDuplicate();
                    m_oPath = Polygon.Clip( m_oPath,
                                        m_oCM,
                                        Polygon.FromRectangle(pClipRect),
                                        PolygonClipModeEnu.Intersection);
                    m_iCmd = pFillCmd;
                    return new ParseCommandItemInsertCmds(this, tempStrokeItem);
                }
            }
            m_oPath = Polygon.Clip( m_oPath,
                                m_oCM,
                                Polygon.FromRectangle(pClipRect),
                                PolygonClipModeEnu.Intersection);
            m_iCmd = pFillCmd;
            return new ParseCommandItemInsertCmds(this);
        }

        /// <summary>
        /// Same split for a redaction polygon, keeping the parts outside it: Subtraction for the
        /// stroke and AMinusB for the fill.
        /// </summary>
        private ParseCommandItemInsertCmds CreateClipPathCmd(int pFillCmd, int pStrokeCmd, Polygon pClipRect)
        {
            GraphicsPath strokePath = Polyline.Clip(m_oPath.Clone() as GraphicsPath,
                    m_oCM,
                    pClipRect,
                    PolylineClipModeEnu.Subtraction);

            if(strokePath == null)
            {
                m_oPath = Polygon.Clip( m_oPath,
                        m_oCM,
                        pClipRect,
                        PolygonClipModeEnu.AMinusB);
                m_iCmd = pFillCmd;
                return new ParseCommandItemInsertCmds(this);
            }

            ParseCommandItemPath tempStrokeItem = new ParseCommandItemPath(pStrokeCmd, strokePath, m_oCM , null);


            tempStrokeItem.ValidateDuplicate();
            m_oPath = Polygon.Clip( m_oPath,
                    m_oCM,
                    pClipRect,
                    PolygonClipModeEnu.AMinusB);

            m_iCmd = pFillCmd;

            return new ParseCommandItemInsertCmds(this, tempStrokeItem);
        }

        /// <summary>
        /// Replaces the subcommands with one tiny closed triangle, so the clip operator leaves
        /// almost nothing visible. Nothing happens when no transform was kept.
        /// </summary>
        private void CreateClipPath(RectangleF pClipRect)
        {
            if(m_oCM == null)
            {
                return;
            }

            m_oSubCmds.Clear();

            //We have a problem if we use the rectangle points directly to make
            //the path of the clip rect since we have to use cm matrix that may
            //have different scale in x and y - To make up with this we find the
            //position of the orginal points in device space and position
            //them the inverse way. That is make a rectangle in device space
            //and use the inverse of the cm to make them into user space values.
            Matrix tempInvMatrix = m_oCM;
            // The clip rectangle's corner and two points 0.001 away from it in x and in y form the
            // triangle. They are mapped through the inverted transform back into the path's own
            // coordinates. For a corner at (100, 50), the points before mapping are (100, 50),
            // (99.999, 50) and (100, 49.999).
            tempInvMatrix.Invert();
            PointF[] points = new PointF[]  {
                pClipRect.Location,
                new PointF(pClipRect.Location.X-.001f, pClipRect.Location.Y),
                new PointF(pClipRect.Location.X, pClipRect.Location.Y-.001f)
            };

            tempInvMatrix.TransformPoints(points);

            // The m, two l and h subcommands give one closed subpath.
            m_oSubCmds.Add(new ParseCommandItem('m',
                new string[] {  PDFUtil.PDFNumtoStr(points[0].X),
                                PDFUtil.PDFNumtoStr(points[0].Y)}));
            m_oSubCmds.Add(new ParseCommandItem('l',
                new string[] {  PDFUtil.PDFNumtoStr(points[1].X),
                                PDFUtil.PDFNumtoStr(points[1].Y)}));
            m_oSubCmds.Add(new ParseCommandItem('l',
                new string[] {  PDFUtil.PDFNumtoStr(points[2].X),
                                PDFUtil.PDFNumtoStr(points[2].Y)}));
            m_oSubCmds.Add(new ParseCommandItem('h'));
        }

        /// <summary>
        /// Marks the item droppable when no path or no points remain; otherwise it rewrites the
        /// operator and rebuilds the subcommands from m_oPath's points.
        /// </summary>
        private void ValidateDuplicate()
        {
            if(m_bDroppable || m_oPath == null || m_oPath.PointCount == 0 )
            {
                Droppable = true;
                return;
            }

            // Each fill or clip operator moves to its even-odd variant. Under the even-odd rule,
            // an area enclosed by an even number of subpaths, such as a hole left by AMinusB,
            // stays unpainted whatever its winding direction. s becomes S because closed subpaths
            // now end in an explicit h.
            switch(m_iCmd)
            {
                case 'b': m_iCmd = PDFOperator.bstar; break;
                case 'B': m_iCmd = PDFOperator.Bstar; break;
                case 'F':
                case 'f': m_iCmd = PDFOperator.fstar; break;
                case 'W': m_iCmd = PDFOperator.Wstar; break;
                case 's': m_iCmd = 'S'; break;
            }

            PointF[]    arrPoints;
            byte[]      arrTypes;
            PointF      ptCurr;

            // PathPoints and PathTypes are parallel arrays, with one type byte per point.
            arrPoints   = m_oPath.PathPoints;
            arrTypes    = m_oPath.PathTypes;

            List<ParseCommandItem>   listCmds = new List<ParseCommandItem>();
            ParseCommandItem cmd;

            for(int iCnt = 0; iCnt < arrPoints.Length; iCnt++)
            {
                ptCurr = arrPoints[iCnt];
                // Only start and line points produce commands: Start gives m, Line gives l, and a
                // line that closes its subpath gives l then h. Bezier points and type 2, closed or
                // not, add nothing, and so does any other type byte.
                switch(arrTypes[iCnt])
                {
                    case 2:
                        break;
                    case (byte) PathPointType.Bezier:
                        break;
                    case ((byte)PathPointType.CloseSubpath | 2) :
                        break;
                    case ((byte)PathPointType.CloseSubpath | (byte)PathPointType.Bezier) :
                        break;
                    case ((byte)PathPointType.Start) :
                        cmd = new ParseCommandItem('m', new string []
                                {   PDFUtil.PDFNumtoStr(ptCurr.X),
                                    PDFUtil.PDFNumtoStr(ptCurr.Y)
                                        });
                        listCmds.Add(cmd);
                        break;
                    case ((byte)PathPointType.Line) :
                        cmd = new ParseCommandItem('l', new string []
                                {   PDFUtil.PDFNumtoStr(ptCurr.X),
                                    PDFUtil.PDFNumtoStr(ptCurr.Y)
                                        });
                        listCmds.Add(cmd);
                        break;
                    case ((byte)PathPointType.Line | (byte)PathPointType.CloseSubpath) :
                        cmd = new ParseCommandItem('l', new string []
                                {   PDFUtil.PDFNumtoStr(ptCurr.X),
                                    PDFUtil.PDFNumtoStr(ptCurr.Y)
                                        });
                        listCmds.Add(cmd);
                        cmd = new ParseCommandItem('h');
                        listCmds.Add(cmd);
                        break;
                }
            }

            // For example, a closed rectangle of four points (Start, Line, Line, Line with
            // CloseSubpath) gives m, l, l, l, h.
            AddSubCmdList(listCmds);
        }
    }
} // end namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
