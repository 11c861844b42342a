using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.PDFTypes;
using DradeZa.Consts;
using DradeZa.Util.Clipping;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    ////      Spec Notes: Section 4.5.4
    ////          should probably not be used on screen 264
    ////
    ////          This operator paints the current clipping region, is a shorthand for:
    ////
    ////          q re W n g cs cn {imagery} sh Q
    ////
    ////          shading dictionary - X resource
    ////              for my own purposes, maybe not theirs
    ////
    ////
    ////          q - save the current graphics state
    ////          re - append a rectangle to the current path as a complete subpath,
    ////              with lower-left corner {x, y} and dimensions {w,h}. the rectangle
    ////              forms a separate subpath.
    ////          (the operands x, y, w, h are numbers that represent a location in user space)
    ////
    ////          W - modify the current clipping path by intersecting it with the current path,
    ////              using the nonzero winding number rule.
    ////
    ////          n - End the path object without filling or stroking it.
    ////
    ////          g - Set the non-stroking color space to DeviceGray, and set the gray value
    ////              to gray.
    internal class ParseCommandItemShading : ParseCommandItemShape
    {
        //Temporial GraphicsPath added to hold the redacted areas of the clipping path just like
        //ParseCommandItemPath does with the CM matrix.  I don't actually need the matrix, since I
        //can assume it is also identity but we may as well not make the assumption in case something
        //in our assembler changes across an upgrade.
        private GraphicsPath m_oClipPath;

        /// <summary>
        /// The bounding box comes from the clip path with no matrix, so the path must already be in
        /// the same space as the redaction and clip rects.
        /// </summary>
        public ParseCommandItemShading(PDFBlock pResName, GraphicsPath pClipPath)
            :base(PDFOperator.sh, pClipPath.GetBounds(), new string[]{ pResName.ToString()})
        {
            m_oClipPath = pClipPath.Clone() as GraphicsPath;
        }

        /// <summary>
        /// Shading (sh) fills the whole current clip. It can only be kept or dropped, so overlaps
        /// are tested by clipping a private copy of the clip path, and the result is never written
        /// back.
        /// </summary>
        internal override void Redact(  List<ParseCommandItem>      pCmdList,
                                        int                         pCmdIndex,
                                        List<RedactItem>            pRedactList,
                                        RectangleF                  pClipRect)
        {
            bool                bIntersects = false;
            bool                bContained  = false;

            //Clip rects correspond to annotation rects or content stream clip rects, not redaction rects.  If a particular
            //image falls completely within the intersection of all of the annotation rects on the page or all of the current
            //q Q level clip regions, no redaction is necessary because the image will be cropped anyway and will have no
            //sensitive information visible outside of those regions.  This makes actually faster because I can ignore
            //comparisons to redaction rects that are outside of the current clipping scope.

            if(pRedactList != null && pRedactList.Count != 0)
            {
                foreach(RedactItem reditem in pRedactList)
                {
                    if(reditem.Contains(m_oBBox))
                    {
                        m_bDroppable = true;
                        m_oClipPath = null;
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
                    m_bDroppable = true;
                    m_oClipPath = null;
                    return;
                }
                else if(pClipRect.Contains(m_oBBox) && !bIntersects)
                {
                    return;
                }
            }

            // Each intersecting area is cut from the clip path in turn; the shading is dropped once
            // the areas together remove the whole clip path.
            if(bIntersects && m_oClipPath != null)
            {
                foreach(RedactItem reditem in pRedactList)
                {
                    if(reditem.IntersectsWith(m_oBBox))
                    {
                        using(Matrix identity = new Matrix())     //Should be identity
                        using(GraphicsPath path = Polygon.Clip(  m_oClipPath,
                                                            identity,
                                                            reditem.PolygonClip,
                                                            PolygonClipModeEnu.AMinusB))
                        {
                            if(m_bDroppable || path == null || path.PointCount == 0 )
                            {
                                m_bDroppable = true;
                                m_oClipPath = null;
                                return;
                            }
                            m_oClipPath = path.Clone() as GraphicsPath;
                        }
                    }
                }
            }

            if(bContained && m_oClipPath != null)
            {
                using(Matrix identity = new Matrix())     //Should be identity
                using(GraphicsPath shadingClipPath  =  Polygon.Clip(  m_oClipPath,
                                                                identity,
                                                                Polygon.FromRectangle(pClipRect),
                                                                PolygonClipModeEnu.Intersection))
                {
                    // If the clip-rect intersection is empty, the shading is dropped. Otherwise it
                    // is kept without change.
                    if(m_bDroppable || shadingClipPath == null || shadingClipPath.PointCount == 0)
                    {
                        m_bDroppable = true;
                        m_oClipPath = null;
                    }
                }
            }
        }
    }
}
